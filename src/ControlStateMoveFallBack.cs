/*
 * Takes a role back from the event's target with MoveBackForward. A negative speed (the AI's
 * fall-back) backs away facing the target; a positive one (the fall-back to a point) turns away
 * from it and runs. The event's action loops. The move ends after the event's LastTime, at its
 * Distance when one is given, or, with a MinDistance, once the role is that far from the target;
 * a repeated fall-back event while one runs keeps the running one. The role falls when it leaves
 * the ground; exit requests idle.
 */
using UnityEngine;

public class ControlStateMoveFallBack : ControlStateBase
{
	private MoveBackForward m_cMove;
	private Transform m_cTarget;
	private float m_fSpeed;
	private float m_fLastTime;
	private float m_fMinDistance;

	public ControlStateMoveFallBack(Role role, CharacterController control, ModControlMFS mcm)
		: base(role, control, mcm, CONTROL_STATE.FALL_BACK)
	{
		m_cMove = new MoveBackForward(role, control);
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
			if (m_fMinDistance > 0f && dir.magnitude >= m_fMinDistance)
			{
				return false;
			}
			if (dir != Vector3.zero)
			{
				// Backing away faces the target; running away turns its back on it at once, so
				// that no step goes toward it.
				m_cRole.GetTrans().rotation = Quaternion.LookRotation(m_fSpeed < 0f ? dir : -dir);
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
		ControlEventMoveFallBack move = ceb as ControlEventMoveFallBack;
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
		m_fSpeed = move.Speed;
		m_fLastTime = move.LastTime;
		m_fMinDistance = move.MinDistance;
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
