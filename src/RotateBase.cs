/*
 * RotateBase holds the shared state for timed motions: the role, its animation module, the
 * CharacterController, a speed, an action, and a target transform, point or direction. Reset arms
 * it and Stop disarms it. Subclasses call the base Update first and continue only while it returns
 * true. RotateNormal turns the role toward m_vecRotate at m_fSpeed degrees per second, looping the
 * action animation while it turns.
 */
using UnityEngine;

public class RotateBase
{
	protected float m_fSpeed;
	protected Transform m_cTarget;
	protected Vector3 m_vecTarget;
	protected ACTION_INDEX m_eAction;
	protected bool m_bEnbale = false;
	protected Vector3 m_vecRotate;
    protected CharacterController m_cController;
    protected ModAnimation m_cAnimation;
    protected Role m_cRole;

    public const float DAMP_ANGLE = 0.3f;
    public const float NORMAL_ROTATE_SPEED = 200f;

	public RotateBase(Role role,CharacterController cc)
    {
        m_cRole = role;
        m_cAnimation = (ModAnimation)role.GetModule(MODULE_TYPE.MT_MOTION);
        m_cController = cc;
    }

	public bool Enable
	{
		get{return m_bEnbale;}
	}

	/// <summary>
	/// Returns false when stopped or when the role or controller is missing.
	/// </summary>
	public virtual bool Update()
	{
		if (!m_bEnbale)
		{
			return false;
		}

		if (m_cRole == null)
		{
			return false;
		}

		if (m_cController == null)
		{
			return false;
		}

		return true;
    }

	public virtual void Reset(ACTION_INDEX ai,float speed)
	{
		m_eAction = ai;
		m_fSpeed = speed;
		m_cTarget = null;
		m_vecTarget = Vector3.zero;
		m_vecRotate = Vector3.zero;
		m_bEnbale = true;
	}

	/// <summary>
	/// Parameterless form: the walk action at NORMAL_ROTATE_SPEED, with all targets cleared.
	/// </summary>
	public virtual void Reset()
	{
		m_eAction = ACTION_INDEX.AN_WALK;
		m_fSpeed = NORMAL_ROTATE_SPEED;
		m_cTarget = null;
		m_vecTarget = Vector3.zero;
		m_vecRotate = Vector3.zero;
		m_bEnbale = true;
	}

	public virtual void Stop()
	{
		m_bEnbale = false;
	}

	public virtual void SetTargetTrans(Transform target)
	{
		m_cTarget = target;
	}

	public virtual void SetTargetPos(Vector3 target)
	{
		m_vecTarget = target;
	}

	public virtual void SetRotateDir(Vector3 dir)
	{
		m_vecRotate = dir;
	}
}

public class RotateNormal : RotateBase
{
    public RotateNormal(Role role, CharacterController cc) : base(role, cc)
	{
	}

	public override bool Update()
	{
		if (!base.Update())
		{
			return false;
		}

		// With no direction set there is nothing to turn toward.
		if (m_vecRotate == Vector3.zero)
		{
			return false;
		}

		Quaternion q = Quaternion.LookRotation(m_vecRotate);
		// When the remaining angle fits in one frame's step, the rotation is set to the target and
		// the turn stops. For example, speed 200 at deltaTime 0.02 allows 4 degrees, so 3 degrees
		// left finishes the turn.
		if (Vector3.Angle(m_vecRotate, m_cRole.GetTrans().forward) <= GameTime.deltaTime * m_fSpeed)
		{
			m_cRole.GetTrans().rotation = q;
			Stop();
			return false;
		}
		m_cRole.GetTrans().rotation = Quaternion.RotateTowards(m_cRole.GetTrans().rotation, q, m_fSpeed * GameTime.deltaTime);

		if (!m_cAnimation.IsPlaying(m_eAction))
		{
			m_cAnimation.PlayAnimation(m_eAction, 1.0f, WrapMode.Loop, false, false);
		}

		return true;
	}

	public override void Reset(ACTION_INDEX ai, float speed)
	{
		base.Reset(ai, speed);
	}

	public override void Stop()
	{
		base.Stop ();
	}
}
