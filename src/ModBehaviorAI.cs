/*
 * The AI module of a monster or fighting NPC: runs the role's behaviour tree (BevTreeID) every
 * frame while it is enabled and not paused. Cut-scenes and being carried pause it (bPause); the
 * NPC code switches it off far from the player (Enable).
 */
using UnityEngine;

public class ModBehaviorAI : Module
{
	public bool Enable = true;
	public bool bPause = false;

	/// <summary>
	/// Seconds between two thinks of the tree.
	/// </summary>
	public float ThinkInterval = 0.1f;
	private float m_fLastThink = -1f;

	/// <summary>
	/// Runs one think of the role's behaviour tree; set by the AI part (BevAI) when it builds the
	/// role's tree.
	/// </summary>
	public System.Action<Role> Think;

	public ModBehaviorAI(Role role) : base(role)
	{
		ModType = MODULE_TYPE.MT_AI_BEHAVIOR;
	}

	public override bool Init()
	{
		if (Think == null)
			Think = BevAI.BevTreeRunner.Create(m_cRole);
		return true;
	}

	public override void Process()
	{
		if (!Enable || bPause || m_cRole == null || !m_cRole.isAlive())
			return;
		if (m_fLastThink >= 0f && GameTime.time - m_fLastThink < ThinkInterval)
			return;
		m_fLastThink = GameTime.time;
		if (Think != null)
			Think(m_cRole);
	}

	public override void Reset()
	{
		Enable = true;
		bPause = false;
		m_fLastThink = -1f;
	}
}
