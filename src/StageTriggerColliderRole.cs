/*
 * Trigger volume that reports roles passing StageTriggerMonsterDie.CheckType for m_Type and
 * m_OrgType. Each trigger callback passes its collider to To, which keeps the set of roles inside
 * in m_Targets. The first time a role is seen, by enter or by stay, OnEnters and EventOnEnters
 * fire, and a stay also fires OnStay. An exit fires OnExits and EventOnExits only for a tracked
 * role. Deactivation clears the set, and callbacks are ignored while the object is disabled or
 * inactive.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Collider))]
[AddComponentMenu("关卡2/触发器/角色进入触发")]
public class StageTriggerColliderRole : StageState
{
    public const int StateActive = 0;
    public const int StateDisactive = 1;
    public const int StateEnter = 2;
    public const int StateExit = 3;
    public const int StateStay = 4;
    public StageGateTriggerArgsCombine[] OnEnters;
    public StageGateTriggerArgsCombine[] OnExits;      
    public StageGateTriggerArgsCombine[] OnStay;
    public StageGateTriggerArgsCombine[] OnActive;
    public StageGateTriggerArgsCombine[] OnDisactive;
    public StageTriggerMonsterDie.Type m_Type;
    public ORG_TYPE m_OrgType;
    List<Transform> m_Targets = new List<Transform>();

    public event Callback EventOnEnters;
    public event Callback EventOnExits;

    /// <summary>
    /// Adds a BoxCollider when none is present, makes the collider a trigger, and turns off gravity
    /// on any attached Rigidbody.
    /// </summary>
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
        if (false == base.Excute(args))
            return false;

        if (args.State == StateActive && m_State != StateActive)
        {
            m_State = StateActive;
            StageExParam.ExParam(OnActive);
        }
        else if (args.State == StateDisactive && m_State != StateDisactive)
        {
            // Forgetting tracked roles means roles still inside register as entering again through
            // OnTriggerStay after reactivation.
            OnDisable();
            m_State = StateDisactive;
            StageExParam.ExParam(OnDisactive);
        }
        return true;
    }

    /// <summary>
    /// Unity also calls this when the component is disabled, so tracked roles are dropped then too.
    /// </summary>
    void OnDisable()
    {
        m_Targets.Clear();
    }

    void To(Collider other, int state)
    {
        if (other == null)
            return;
        Role role = NS_RoleBaseFun.RoleBaseFun.GetRoleScriptFromGo(other.gameObject);
        if (role == null)
        {
            return;
        }

        if (!StageTriggerMonsterDie.CheckType(role, m_Type, m_OrgType))
            return;


        // A stay from an untracked role counts as an enter, which picks up roles that were already
        // inside when the set was cleared.
        if (state == StateEnter || state == StateStay)
        {
            if (!m_Targets.Contains(other.transform))
            {
                m_Targets.Add(other.transform);

                // m_State becomes StateEnter or StateExit here, so a later Active command is no
                // longer ignored and fires OnActive again.
                m_State = StateEnter;
                StageExParam.ExParam(OnEnters, role);
                if (EventOnEnters != null)
                    EventOnEnters();
            }
            if (state == StateStay)
            {
                StageExParam.ExParam(OnStay, role);
            }
        }
        else if (state == StateExit)
        {
            if (m_Targets.Contains(other.transform))
            {
                m_Targets.Remove(other.transform);

                m_State = StateExit;
                StageExParam.ExParam(OnExits, role);
                if (EventOnExits != null)
                    EventOnExits();
            }
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (false == GetEnable())
            return;
        if (m_State == StateDisactive)
            return;

        To(other, StateEnter);
    }

    void OnTriggerStay(Collider other)
    {
        if (false == GetEnable())
            return;
        if (m_State == StateDisactive)
            return;

        To(other, StateStay);
    }
    void OnTriggerExit(Collider other)
    {
        if (false == GetEnable())
            return;
        if (m_State == StateDisactive)
            return;

        To(other, StateExit);
    }
}
