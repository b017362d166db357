/*
 * A role's jump, for both forms of ControlEventJump. The point-to-point form (Start, End,
 * JumpTime, JumpHeight: a jump zone, the jump key) flies the role with RoleJump from where it
 * stands to End in JumpTime, with the gravity that makes the arc JumpHeight high. The other form
 * (RotateY, SceneObjName) turns the role to RotateY and jumps it onto the named scene object with
 * RoleJump, or, when the scene has no such object, forward along the new facing with MoveJump at
 * the role's move speed. The state ends when the jump has landed, and exit requests idle.
 */
using UnityEngine;

public class ControlStateJump : ControlStateBase
{
	public const float DEFAULT_JUMP_TIME = 0.8f;
	public const float DEFAULT_JUMP_HEIGHT = 2f;

	private RoleJump m_cRoleJump;
	private MoveJump m_cMoveJump;
	private bool m_bRoleJump;

	public ControlStateJump(Role role, CharacterController control, ModControlMFS mcm)
		: base(role, control, mcm, CONTROL_STATE.JUMP)
	{
		m_cRoleJump = new RoleJump();
		m_cRoleJump.SetActor(role);
		m_cMoveJump = new MoveJump(role, control);
	}

	public override bool Update()
	{
		if (!base.Update())
		{
			return false;
		}
		return m_bRoleJump ? m_cRoleJump.Update() : m_cMoveJump.Update();
	}

	public override bool OnEnter(ControlEventBase ceb)
	{
		ControlEventJump jump = ceb as ControlEventJump;
		if (jump == null)
		{
			return false;
		}
		base.OnEnter(ceb);
		Transform trans = m_cRole.GetTrans();

		if (jump.SceneObjName == null)
		{
			Vector3 dir = jump.End - jump.Start;
			dir.y = 0f;
			if (dir != Vector3.zero)
			{
				trans.rotation = Quaternion.LookRotation(dir);
			}
			float time = jump.JumpTime > 0f ? jump.JumpTime : DEFAULT_JUMP_TIME;
			float height = jump.JumpHeight > 0f ? jump.JumpHeight : DEFAULT_JUMP_HEIGHT;
			// An arc of height h that lasts t needs a gravity of 8h/t².
			StartRoleJump(jump.End, time, 8f * height / (time * time));
			return true;
		}

		trans.rotation = Quaternion.Euler(0f, jump.RotateY, 0f);
		GameObject obj = GameObject.Find(jump.SceneObjName);
		if (obj != null)
		{
			StartRoleJump(obj.transform.position, DEFAULT_JUMP_TIME, 8f * DEFAULT_JUMP_HEIGHT / (DEFAULT_JUMP_TIME * DEFAULT_JUMP_TIME));
			return true;
		}
		m_bRoleJump = false;
		m_cMoveJump.Reset(DEFAULT_JUMP_HEIGHT, m_cRole.GetMoveSpeed(), trans.forward);
		return true;
	}

	private void StartRoleJump(Vector3 end, float time, float gravity)
	{
		m_bRoleJump = true;
		m_cRoleJump.Reset();
		m_cRoleJump.SetDampGravity(1f, 15f, gravity);
		m_cRoleJump.SetTargetPos(end, time);
	}

	public override void OnExit()
	{
		base.OnExit();
		StopJump();
		m_cControlMfs.ChangeStateToIdle();
	}

	public override bool Destory()
	{
		base.Destory();
		StopJump();
		return true;
	}

	private void StopJump()
	{
		if (m_bRoleJump)
		{
			m_cRoleJump.Quit();
		}
		else
		{
			m_cMoveJump.Stop();
		}
	}
}
