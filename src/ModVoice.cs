/*
 * The voice module of a role: plays the role's voice lines (sound table ids) at its position,
 * one at a time.
 */
using UnityEngine;

public class ModVoice : Module
{
	private float m_fLastVoiceTime = -100f;
	public float MinInterval = 1f;

	public ModVoice(Role role) : base(role)
	{
		ModType = MODULE_TYPE.MT_VOICE;
	}

	/// <summary>
	/// Plays voice soundId unless another voice started less than MinInterval ago.
	/// </summary>
	public bool PlayVoice(int soundId)
	{
		if (soundId <= 0 || m_cRole == null || GameTime.time - m_fLastVoiceTime < MinInterval)
			return false;
		m_fLastVoiceTime = GameTime.time;
		SingletonMono<AudioManager>.GetInstance().PlaySound(SoundType.dubSound, m_cRole.GetPos(), soundId, false);
		return true;
	}
}
