/*
 * Base of the role movers driven by control states, AI and cut-scenes. A mover belongs to one role
 * and its CharacterController: Reset(action, speed) arms it, Update() moves the role one frame and
 * returns false once the move is over (or the mover was stopped), Stop() ends it. The base move
 * itself only applies gravity while m_bGravity is on; subclasses add their own motion on top.
 * The target (a transform or a point), the distance limit, the rotate switch and the jump height
 * are kept here for the subclasses that use them.
 */
using UnityEngine;

public class MoveBase
{
    /// <summary>
    /// Downward acceleration, in units per second², used while gravity is on.
    /// </summary>
    public const float GRAVITY = 17f;

    public Role m_cRole;
    public CharacterController m_cController;
    public ModAnimation m_cAnimation;

    public ACTION_INDEX m_eAction = ACTION_INDEX.AN_IDLE;
    public float m_fSpeed;
    /// <summary>
    /// Distance limit of the move; 0 means none.
    /// </summary>
    public float m_fDis;
    public float m_fJumpHeight;

    public Transform m_cTarget;
    public Vector3 m_vecTarget = Vector3.zero;

    public bool m_bEnbale;
    public bool m_bGravity = true;
    public bool m_bRotate = true;

    /// <summary>
    /// Falling speed gathered while gravity is on and the controller is in the air.
    /// </summary>
    protected float m_fFallSpeed;

    public MoveBase(Role role, CharacterController cc)
    {
        m_cRole = role;
        m_cController = cc;
        if (role != null)
        {
            m_cAnimation = role.GetModule(MODULE_TYPE.MT_MOTION) as ModAnimation;
        }
    }

    public virtual bool Update()
    {
        if (!m_bEnbale)
        {
            return false;
        }
        if (m_cRole == null || m_cController == null)
        {
            return false;
        }

        if (m_bGravity && m_cController.enabled)
        {
            if (m_cController.isGrounded)
            {
                m_fFallSpeed = 0;
            }
            m_fFallSpeed += GRAVITY * GameTime.deltaTime;
            m_cController.Move(Vector3.down * m_fFallSpeed * GameTime.deltaTime);
        }
        return true;
    }

    public virtual void Reset()
    {
        m_bEnbale = true;
        m_fFallSpeed = 0;
    }

    public virtual void Reset(ACTION_INDEX ai, float speed)
    {
        m_eAction = ai;
        m_fSpeed = speed;
        m_fDis = 0;
        Reset();
    }

    public virtual void Stop()
    {
        m_bEnbale = false;
    }

    public virtual void SetTargetPos(Vector3 target)
    {
        m_vecTarget = target;
        m_cTarget = null;
    }

    public virtual void SetTarget(Transform target)
    {
        m_cTarget = target;
    }

    public void SetDistance(float dis)
    {
        m_fDis = dis;
    }

    public void SwitchGravity(bool on)
    {
        m_bGravity = on;
        m_fFallSpeed = 0;
    }

    public void SwitchRotate(bool on)
    {
        m_bRotate = on;
    }

    public void SetJumpHeight(float height)
    {
        m_fJumpHeight = height;
    }
}
