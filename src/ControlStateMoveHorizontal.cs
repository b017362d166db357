/*
 * Side-steps a role (the AI's left and right moves) with MoveHorizontal: the role keeps facing the
 * event's target and steps along its right at the event's speed (negative is left), looping the
 * event's action, so a standing target is circled. The step ends after the event's LastTime, or
 * at its Distance when one is given; a repeated step event while one runs keeps the running one,
 * so the AI's drawn duration holds. The role falls when it leaves the ground; exit requests idle.
 */
using UnityEngine;

public class ControlStateMoveHorizontal : ControlStateBase
{
	private MoveHorizontal m_cMove;
	private Transform m_cTarget;
	private float m_fLastTime;

	public ControlStateMoveHorizontal(Role role, CharacterController control, ModControlMFS mcm)
		: base(role, control, mcm, CONTROL_STATE.HORIZONTAL)
	{
		m_cMove = new MoveHorizontal(role, control);
	}

	public override bool Update()
	{
		if (!base.Update())
		{
			return false;
		}
		if (m_fLastTime > 0f && GameTime.time - m_fStateStartTime >= m_fLastTime)
		{
			return false;
		}
		if (m_cTarget != null)
		{
			Vector3 dir = m_cTarget.position - m_cRole.GetPos();
			dir.y = 0f;
			if (dir != Vector3.zero)
			{
				Transform trans = m_cRole.GetTrans();
				trans.rotation = Quaternion.RotateTowards(trans.rotation, Quaternion.LookRotation(dir), m_cRole.GetTurnSpeed() * GameTime.deltaTime);
			}
		}
		if (!m_cMove.Update())
		{
			return false;
		}
		CheckToFallingState();
		return true;
	}

	public override bool OnEnter(ControlEventBase ceb)
	{
		ControlEventMoveHorizontal move = ceb as ControlEventMoveHorizontal;
		if (move == null)
		{
			return false;
		}
		if (m_cControlMfs.CurrentState == this)
		{
			return true;
		}
		base.OnEnter(ceb);
		m_cTarget = move.Target;
		m_fLastTime = move.LastTime;
		m_cMove.Reset(move.ActIdx, move.Speed);
		m_cMove.SetDistance(move.Distance);
		m_cAnimation.PlayAnimation(move.ActIdx, WrapMode.Loop);
		return true;
	}

	public override void OnExit()
	{
		base.OnExit();
		m_cControlMfs.ChangeStateToIdle();
	}
}
