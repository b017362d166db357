/*
 * The weak state of a beaten monster: the role stands and loops the event's action (the weakness
 * clip) for the event's lastTime; a repeated weakness event while it lasts keeps the running one.
 * The role falls when it leaves the ground; exit requests idle.
 */
using UnityEngine;

public class ControlStateWeakness : ControlStateBase
{
	private float m_fLastTime;

	public ControlStateWeakness(Role role, CharacterController control, ModControlMFS mcm)
		: base(role, control, mcm, CONTROL_STATE.WEAKNESS)
	{
	}

	public override bool Update()
	{
		if (!base.Update())
		{
			return false;
		}
		if (GameTime.time - m_fStateStartTime >= m_fLastTime)
		{
			return false;
		}
		CheckToFallingState();
		return true;
	}

	public override bool OnEnter(ControlEventBase ceb)
	{
		ControlEventWeakness weak = ceb as ControlEventWeakness;
		if (weak == null)
		{
			return false;
		}
		if (m_cControlMfs.CurrentState == this)
		{
			return true;
		}
		base.OnEnter(ceb);
		m_fLastTime = weak.lastTime;
		m_cAnimation.PlayAnimation(weak.ActIdx, WrapMode.Loop);
		return true;
	}

	public override void OnExit()
	{
		base.OnExit();
		m_cControlMfs.ChangeStateToIdle();
	}
}
