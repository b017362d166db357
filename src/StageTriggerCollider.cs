/*
 * Reacts to the player entering, staying in and leaving a trigger volume by firing OnEnters,
 * OnStay or OnExits with the player as the role, and by raising the C# events. m_VieType sets how
 * it competes. Opp claims the global StageManagerTrigger slot, so only one Opp trigger reacts at a
 * time. Normal remembers the player's transform locally, so repeats are ignored until exit. Group
 * has no check, so every event fires. Excute switches between active and inactive, and going
 * inactive releases any claim; physics callbacks are ignored while disabled or inactive.
 */
using UnityEngine;

[AddComponentMenu("关卡2/简单/玩家进入触发")]
[RequireComponent(typeof(Collider))]
public class StageTriggerCollider : StageState
{
    public new const int StateActive = 0;
    public new const int StateDisactive = 1;
    public const int StateEnter = 2;
    public const int StateExit = 3;
    public const int StateStay = 4;

    public StageGateTriggerArgsCombine[] OnEnters;
    public StageGateTriggerArgsCombine[] OnExits;
    public StageGateTriggerArgsCombine[] OnStay;
    public StageGateTriggerArgsCombine[] OnActive;
    public StageGateTriggerArgsCombine[] OnDisactive;

    public event Callback EventOnEnters;
    public event Callback EventOnExits;

    public StageManagerTrigger.TriggerVieType m_VieType = StageManagerTrigger.TriggerVieType.Opp;

    /// <summary>
    /// Player transform recorded in Normal mode between enter and exit; a non-null value means the
    /// player counts as inside.
    /// </summary>
    private Transform m_Target = null;

    public override void Reset()
    {
        base.Reset();

        if (collider == null)
        {
            gameObject.AddComponent<BoxCollider>();
        }
        collider.isTrigger = true;

        if (rigidbody != null)
        {
            rigidbody.useGravity = false;
        }
    }

    public override bool Excute(StageGateTriggerArgs args)
    {
        if (!base.Excute(args)) //根据状态转换
        {
            return false;
        }

        if (args.State == StateActive && m_State != StateActive)
        {
            m_State = StateActive;
            StageExParam.ExParam(OnActive);
        }
        else if (args.State == StateDisactive && m_State != StateDisactive)
        {
            // Called directly so deactivation releases the Opp slot or clears m_Target; Unity also
            // calls it when the component is disabled.
            OnDisable();
            m_State = StateDisactive;
            StageExParam.ExParam(OnDisactive);
        }
        return true;
    }

    void OnDisable()
    {
        // Group mode keeps no claim, so there is nothing to release.
        if (m_VieType == StageManagerTrigger.TriggerVieType.Opp)
        {
            if (Singleton<StageManagerTrigger>.GetInstance().IsTrigger(this))
            {
                Singleton<StageManagerTrigger>.GetInstance().SetTrigger(null);
            }
        }
        else if (m_VieType == StageManagerTrigger.TriggerVieType.Normal)
        {
            if (m_Target != null)
            {                
                m_Target = null;
            }
        }
    }

    void To(int state)
    {
        if (state == StateEnter)
        {
            if (m_VieType == StageManagerTrigger.TriggerVieType.Opp)
            {
                // The slot is checked for any owner, this one included, so an enter while this
                // trigger already holds it does nothing.
                if (!Singleton<StageManagerTrigger>.GetInstance().IsEmpty())
                {
                    return;
                }
                else
                {
                    Singleton<StageManagerTrigger>.GetInstance().SetTrigger(this);
                }
            }
            else if (m_VieType == StageManagerTrigger.TriggerVieType.Normal)
            {
                if (m_Target != null)
                {
                    return;
                }
                // Player.Instance is non-null here because IsPlayer just matched it.
                m_Target = Player.Instance.GetTrans();
            }

            m_State = StateEnter;
            
            StageExParam.ExParam(OnEnters, Player.Instance);

            EventUtility.SafeDo(EventOnEnters);
        }
        else if (state == StateStay)
        {
            if (m_VieType == StageManagerTrigger.TriggerVieType.Opp)
            {
                // Trace in Opp mode: enter claims the slot and fires OnEnters, after which every
                // stay returns here; OnStay fires only when a stay arrives with the slot empty,
                // such as after another trigger released it.
                if (!Singleton<StageManagerTrigger>.GetInstance().IsEmpty())
                {
                    return;
                }
                else
                {
                    Singleton<StageManagerTrigger>.GetInstance().SetTrigger(this);
                }
            }
            else if (m_VieType == StageManagerTrigger.TriggerVieType.Normal)
            {
                if (m_Target != null)
                {
                    return;
                }
                m_Target = Player.Instance.GetTrans();
            }

            m_State = StateStay;

            StageExParam.ExParam(OnStay, Player.Instance);

            // Stay raises EventOnEnters; there is no separate stay event.
            EventUtility.SafeDo(EventOnEnters);
        }
        else if (state == StateExit)
        {
            if (m_VieType == StageManagerTrigger.TriggerVieType.Opp)
            {
                // Only the owner releases the slot, so an exit from a trigger that never claimed
                // it fires nothing.
                if (!Singleton<StageManagerTrigger>.GetInstance().IsTrigger(this))
                {
                    return;
                }
                Singleton<StageManagerTrigger>.GetInstance().SetTrigger(null);
            }
            else if (m_VieType == StageManagerTrigger.TriggerVieType.Normal)
            {
                if (m_Target == null)
                {
                    return;
                }
                m_Target = null;
            }

            m_State = StateExit;
            StageExParam.ExParam(OnExits, Player.Instance);

            EventUtility.SafeDo(EventOnExits);
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (!GetEnable())
        {
            return;
        }

        // Only the inactive state blocks; Enter, Stay, Exit and active states all pass.
        if (m_State == StateDisactive)
        {
            return;
        }

        if (IsPlayer(other.gameObject))
        {
            To(StateEnter);
        }
    }

    void OnTriggerStay(Collider other)
    {
        if (!GetEnable())
        {
            return;
        }

        if (m_State == StateDisactive)
        {
            return;
        }

        if (IsPlayer(other.gameObject))
        {
            To(StateStay);
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (!GetEnable())
        {
            return;
        }

        if (m_State == StateDisactive)
        {
            return;
        }

        if (IsPlayer(other.gameObject))
        {
            To(StateExit);
        }
    }

    public static bool IsPlayer(GameObject obj)
    {
        Role action = NS_RoleBaseFun.RoleBaseFun.GetRoleScriptFromGo(obj);
        if (action == null)
        {
            return false;
        }
        // Casting both sides to object makes this a plain reference comparison, bypassing any
        // overloaded == on Role.
        return ((object)action) == ((object)Player.Instance);
    }
}
