/*
 * Trigger volume that fires OnEnters and OnExits for the player, for objects listed in
 * m_TargetObjects, or for both, as m_Type chooses. With TakeType.OnlyOne it tracks which targets
 * are inside, firing enter only for the first arrival and exit only when the last one leaves. With
 * EveryOne, every qualifying enter and exit fires. Callbacks are ignored while the object is
 * disabled or inactive, and deactivation forgets tracked targets in OnlyOne mode.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Collider))]
[AddComponentMenu("关卡2/触发器/物体主角进入触发")]
public class StageTriggerTakeOP : StageState
{
    public const int StateActive = 0;
    public const int StateDisactive = 1;
    public const int StateEnter = 2;
    public const int StateExit = 3;
    public const int StateStay = 4;
    public List<GameObject> m_TargetObjects;
    public StageGateTriggerArgsCombine[] OnEnters;
    public StageGateTriggerArgsCombine[] OnExits;
    public StageGateTriggerArgsCombine[] OnActive;
    public StageGateTriggerArgsCombine[] OnDisactive;
    public enum TargetType
    {
        Player,
        Object,
        PlayerAndObject,
    }
    public enum TakeType
    {
        EveryOne,
        OnlyOne,
    }

    public TargetType m_Type= TargetType.PlayerAndObject;
    public TakeType m_TakeType = TakeType.OnlyOne;
    /// <summary>
    /// Targets currently inside; used only in OnlyOne mode.
    /// </summary>
    List<Transform> m_StayTarget = new List<Transform>();

    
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
            OnDisable();
            m_State = StateDisactive;
            StageExParam.ExParam(OnDisactive);
        }
        return true;
    }

    /// <summary>
    /// Unity also calls this when the component is disabled; in EveryOne mode nothing is tracked,
    /// so nothing is cleared.
    /// </summary>
    void OnDisable()
    {
        if (m_TakeType == TakeType.OnlyOne)
        {
            m_StayTarget.Clear();
        }
    }

    void To(int state, Transform target)
    {
        // In OnlyOne mode, A entering an empty list fires OnEnters; B entering is only recorded; A
        // leaving with B still inside fires nothing; B leaving empties the list and fires OnExits.
        if (state == StateEnter)
        {
            if (m_TakeType == TakeType.OnlyOne)
            {
                if (m_StayTarget.Count > 0)
                {
                    // A repeated enter from a target already inside adds nothing and fires
                    // nothing.
                    if (m_StayTarget.Contains(target))
                    {

                    }
                    else
                        m_StayTarget.Add(target);
                    return;
                }
                else
                    m_StayTarget.Add(target);
            }

            m_State = StateEnter;
            StageExParam.ExParam(OnEnters);
        }
        else if (state == StateExit)
        {
            if(m_TakeType == TakeType.OnlyOne)
            {
                // In OnlyOne mode an exit from a target that was never recorded is ignored.
                if(!m_StayTarget.Contains(target))
                {
                    return;
                }
                else
                    m_StayTarget.Remove(target);

                if (m_StayTarget.Count > 0)
                    return;
            }

            m_State = StateExit;
            StageExParam.ExParam(OnExits);
        }
    }

    /// <summary>
    /// The player check passes only when the role found on the collider's object is
    /// Player.Instance; the object check needs the exact GameObject that owns the collider.
    /// </summary>
    public bool CheckTarget(Transform tran)
    {
        if (m_Type == TargetType.Player || m_Type == TargetType.PlayerAndObject)
        {
            Role role = NS_RoleBaseFun.RoleBaseFun.GetRoleScriptFromGo(tran.gameObject);
            if (role != null)
            {
                if (role == Player.Instance)
                {
                    return true;
                }
            }
        }

        if (m_Type == TargetType.Object || m_Type == TargetType.PlayerAndObject)
        {
            if (m_TargetObjects.Contains(tran.gameObject))
                return true;
        }
        return false;
    }

    void OnTriggerEnter(Collider other)
    {
        if (false == GetEnable())
            return;
        if (m_State == StateDisactive)
            return;
        if (CheckTarget(other.transform))
        {
            To(StateEnter, other.transform);
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (false == GetEnable())
            return;
        if (m_State == StateDisactive)
            return;
        if (CheckTarget(other.transform))
        {
            To(StateExit, other.transform);
        }
    }
}
