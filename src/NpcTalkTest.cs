/*
 * Whether an NPC conversation is on screen. The talk panel (PanelManager) clears the flag when a
 * conversation ends.
 */
using UnityEngine;

public class NpcTalkTest : MonoBehaviour
{
	public static bool showTalk;
}
