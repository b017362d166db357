/*
 * Base of the states of the role control state machine (ModControlMFS). A state belongs to one
 * role and is driven by the machine: OnEnter(event) when the machine switches to it (false means
 * the state refuses the event), EnterProcess right after a successful entry, Update every frame
 * (false means the state is over; the machine then calls OnExit, which picks the next state),
 * ExitProcess when the machine leaves it, and Destory when another state replaces it before it
 * ended (false means it cannot be replaced now).
 * IsFree marks a state that may already be cut by new input; IsLocked keeps other events out
 * until the locker releases it (forced events still pass). OverMethod is called by states that
 * reach their free point, so an input handler can queue the next action.
 */
using UnityEngine;

public class ControlStateBase
{
    public delegate void OverHandle(ControlStateBase state);

    public CONTROL_STATE m_eStateId;
    public Role m_cRole;
    public CharacterController m_cControl;
    public ModControlMFS m_cControlMfs;
    public ModAnimation m_cAnimation;
    public ModBehaviorAI modBevAi;

    /// <summary>
    /// GameTime.time of the last entry.
    /// </summary>
    public float m_fStateStartTime;

    public bool IsFree;
    public bool IsLocked;

    public OverHandle OverMethod;

    /// <summary>
    /// Downward probe used to refresh CharacterController.isGrounded before the falling check.
    /// </summary>
    private const float GROUND_PROBE = 0.1f;

    public ControlStateBase(Role role, CharacterController control, ModControlMFS mcm, CONTROL_STATE stateId)
    {
        m_cRole = role;
        m_cControl = control;
        m_cControlMfs = mcm;
        m_eStateId = stateId;
        if (role != null)
        {
            m_cAnimation = role.GetModule(MODULE_TYPE.MT_MOTION) as ModAnimation;
            modBevAi = role.GetModule(MODULE_TYPE.MT_AI_BEHAVIOR) as ModBehaviorAI;
        }
    }

    public CONTROL_STATE StateId
    {
        get { return m_eStateId; }
    }

    public virtual bool OnEnter(ControlEventBase ceb)
    {
        m_fStateStartTime = GameTime.time;
        IsFree = false;
        IsLocked = false;
        return true;
    }

    public virtual bool Update()
    {
        if (m_cRole == null || m_cRole.GetTrans() == null)
        {
            return false;
        }
        return true;
    }

    public virtual void OnExit()
    {
        IsFree = false;
        IsLocked = false;
    }

    public virtual bool Destory()
    {
        IsFree = false;
        IsLocked = false;
        return true;
    }

    public virtual void EnterProcess()
    {
    }

    public virtual void ExitProcess()
    {
    }

    /// <summary>
    /// Seconds, before the state becomes free, from which input for the next action is taken.
    /// </summary>
    public virtual float GetBeforTime()
    {
        return 0;
    }

    public void CallOverMethod()
    {
        if (OverMethod != null)
        {
            OverMethod(this);
        }
    }

    /// <summary>
    /// Sends the role into the falling state when its controller no longer stands on anything.
    /// </summary>
    public bool CheckToFallingState()
    {
        if (m_cControl == null || !m_cControl.enabled || m_cControlMfs == null)
        {
            return false;
        }

        m_cControl.Move(Vector3.down * GROUND_PROBE);
        if (m_cControl.isGrounded)
        {
            return false;
        }

        return m_cControlMfs.ChangeState(new ControlEventFalling(false));
    }
}
