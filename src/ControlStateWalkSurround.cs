/*
 * Circles a role in on the event's target: it runs half along the tangent and half toward the
 * target, on the side it already faces, at the event's speed (0: the role's own move speed),
 * looping the event's action and, with EnableRotate, facing the way it goes. It ends on the inner
 * ring of the AI data (InMaxRange; without data the role's prepare distance); a repeated surround
 * event while it runs keeps the running one. The role falls when it leaves the ground; exit
 * requests idle.
 */
using UnityEngine;

public class ControlStateWalkSurround : ControlStateBase
{
	private Transform m_cTarget;
	private float m_fSpeed;
	private float m_fRange;
	private float m_fSide;
	private bool m_bRotate;

	public ControlStateWalkSurround(Role role, CharacterController control, ModControlMFS mcm)
		: base(role, control, mcm, CONTROL_STATE.WALK_SURROUND)
	{
	}

	public override bool Update()
	{
		if (!base.Update())
		{
			return false;
		}
		if (m_cTarget == null)
		{
			return false;
		}
		Vector3 to = m_cTarget.position - m_cRole.GetPos();
		to.y = 0f;
		if (to.magnitude <= m_fRange)
		{
			return false;
		}
		to.Normalize();
		Vector3 dir = (to + Vector3.Cross(Vector3.up, to) * m_fSide).normalized;
		if (m_bRotate)
		{
			Transform trans = m_cRole.GetTrans();
			trans.rotation = Quaternion.RotateTowards(trans.rotation, Quaternion.LookRotation(dir), m_cRole.GetTurnSpeed() * GameTime.deltaTime);
		}
		m_cControl.Move(dir * m_fSpeed * GameTime.deltaTime);
		CheckToFallingState();
		return true;
	}

	public override bool OnEnter(ControlEventBase ceb)
	{
		ControlEventWalkSurround walk = ceb as ControlEventWalkSurround;
		if (walk == null || walk.Target == null)
		{
			return false;
		}
		if (m_cControlMfs.CurrentState == this)
		{
			return true;
		}
		base.OnEnter(ceb);
		m_cTarget = walk.Target;
		m_fSpeed = walk.Speed > 0f ? walk.Speed : m_cRole.GetMoveSpeed();
		m_fRange = walk.Data != null ? walk.Data.InMaxRange : m_cRole.GetPrepareDis();
		m_bRotate = walk.EnableRotate;
		Vector3 to = m_cTarget.position - m_cRole.GetPos();
		to.y = 0f;
		// The side of the tangent nearer the role's facing: right when it faces right of the target.
		m_fSide = Vector3.Dot(m_cRole.GetTrans().forward, Vector3.Cross(Vector3.up, to)) < 0f ? -1f : 1f;
		m_cAnimation.PlayAnimation(walk.ActionIndex, WrapMode.Loop);
		return true;
	}

	public override void OnExit()
	{
		base.OnExit();
		m_cControlMfs.ChangeStateToIdle();
	}
}
