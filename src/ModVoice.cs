/*
 * The voice module of a role (MT_VOICE); the roles that speak create it (Npc.CreateModule).
 */
using UnityEngine;

public class ModVoice : Module
{
	public ModVoice(Role role) : base(role)
	{
		ModType = MODULE_TYPE.MT_VOICE;
	}
}
