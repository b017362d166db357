/*
 * Walks a role with MoveTarget, either to the target point of a ControlEventMoveForward or along
 * its waypoints (Path), one point after another, with the event's action, speed and rotate flag
 * (a speed of 0 means the role's own move speed). A new walk event while walking only changes the
 * target. The role falls when it leaves the ground; the walk ends at the target or the last
 * waypoint, and exit requests idle.
 */
using UnityEngine;

public class ControlStateWalkForward : ControlStateBase
{
	private MoveTarget m_cMove;

	private Vector3[] m_arrPath;
	private int m_iPathIndex;

	private ACTION_INDEX m_eAction;
	private float m_fSpeed;

	public ControlStateWalkForward(Role role, CharacterController control, ModControlMFS mcm)
		: base(role, control, mcm, CONTROL_STATE.WALK_FORWARD)
	{
		m_cMove = new MoveTarget(role, control);
	}

	public override bool Update()
	{
		if (!base.Update())
		{
			return false;
		}

		if (!m_cMove.Update())
		{
			// A reached waypoint hands over to the next one; the last one ends the walk.
			if (m_arrPath == null || m_iPathIndex >= m_arrPath.Length - 1)
			{
				return false;
			}
			m_cMove.Reset(m_eAction, m_fSpeed);
			m_cMove.SetTargetPos(m_arrPath[++m_iPathIndex]);
		}

		CheckToFallingState();
		return true;
	}

	public override bool OnEnter(ControlEventBase ceb)
	{
		ControlEventMoveForward move = ceb as ControlEventMoveForward;
		if (move == null)
		{
			return false;
		}
		base.OnEnter(ceb);

		m_eAction = move.ActIdx;
		m_fSpeed = move.Speed > 0f ? move.Speed : m_cRole.GetMoveSpeed();
		m_cMove.Reset(m_eAction, m_fSpeed);
		m_cMove.SwitchRotate(move.Rotate);

		m_arrPath = move.Path;
		m_iPathIndex = 0;
		if (m_arrPath != null)
		{
			if (m_arrPath.Length == 0)
			{
				return false;
			}
			m_cMove.SetTargetPos(m_arrPath[0]);
		}
		else
		{
			m_cMove.SetTargetPos(move.TargetPos);
		}
		return true;
	}

	public override void OnExit()
	{
		base.OnExit();
		m_cControlMfs.ChangeStateToIdle();
	}

	public override bool Destory()
	{
		base.Destory();
		m_cMove.Stop();
		return true;
	}
}
