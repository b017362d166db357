/*
 * Fires OnEnters and OnExits when colliders chosen by m_Type enter or leave this trigger volume.
 * m_Type enables up to three tests, run in the order player, layer, listed object, and the first
 * match decides the call to To. In OnlyOne mode m_Target holds the first matching entrant, so
 * later entrants fire nothing and only that same transform's exit fires OnExits. EveryOne fires
 * for each matching enter and exit. Handlers always receive Player.Instance as the role, whatever
 * entered.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("关卡2/简单/物体进入触发")]
[RequireComponent(typeof(Collider))]
public class StageTriggerColliderObj : StageState
{
    public new const int StateActive = 0;
    public new const int StateDisactive = 1;
    public const int StateEnter = 2;
    public const int StateExit = 3;

    /// <summary>
    /// OnlyOne lets a single tracked object own the trigger between its enter and exit; EveryOne
    /// tracks nothing.
    /// </summary>
    public enum TakeType
    {
        EveryOne,
        OnlyOne,
    }

    /// <summary>
    /// Combined names enable each listed test; the handlers below check membership case by case.
    /// </summary>
    public enum Type
    {
        All,
        Player,
        Layer,
        Object,
        PlayerAndLayer,
        LayerAndObject,
        PlayerAndObject,
        PlayerAndLayerAndObject,
    }


    public StageGateTriggerArgsCombine[] OnEnters;
    public StageGateTriggerArgsCombine[] OnExits;
    public StageGateTriggerArgsCombine[] OnActive;
    public StageGateTriggerArgsCombine[] OnDisactive;

    public event Callback EventOnEnters;
    public event Callback EventOnExits;

    public Type m_Type;

    /// <summary>
    /// Compared by equality with the entering GameObject's layer index, not as a bit mask.
    /// </summary>
    public int m_TargetLayer;
    /// <summary>
    /// Matched against the GameObject that owns the entering collider, not its parents.
    /// </summary>
    public List<GameObject> m_TargetObjects;
    public TakeType m_TakeType = TakeType.OnlyOne;
    /// <summary>
    /// Current owner in OnlyOne mode; cleared when that transform exits or on deactivation.
    /// </summary>
    public Transform m_Target = null;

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
        if (!base.Excute(args))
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
            m_State = StateDisactive;
            // Clearing the owner lets the first matching entrant after the next activation take
            // over.
            m_Target = null;
            StageExParam.ExParam(OnDisactive);
        }
        return true;
    }

    void To(int state, Transform target)
    {
        // The role handed to handlers is the player even when a layer or listed object triggered
        // the call.
        Role r = Player.Instance;

        if (state == StateEnter)
        {
            if (m_TakeType == TakeType.OnlyOne)
            {
                if (m_Target != null)
                {
                    return;
                }
                m_Target = target;
            }

            m_State = StateEnter;

            StageExParam.ExParam(OnEnters, r);

            EventUtility.SafeDo(EventOnEnters);
        }
        else if (state == StateExit)
        {
            if (m_TakeType == TakeType.OnlyOne)
            {
                if (m_Target == null)
                {
                    return;
                }
                // Example: A enters and becomes m_Target, B enters and is ignored, B exits and is
                // ignored, then A exits, m_Target is cleared and OnExits fires.
                if (m_Target == target)
                {
                    m_Target = null;
                }
                else
                {
                    return;
                }
            }

            m_State = StateExit;
            StageExParam.ExParam(OnExits, r);

            EventUtility.SafeDo(EventOnExits);
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (!GetEnable())
        {
            return;
        }

        if (m_State == StateDisactive)
        {
            return;
        }

        if (m_Type == Type.Player ||
            m_Type == Type.PlayerAndLayer ||
            m_Type == Type.PlayerAndObject ||
            m_Type == Type.PlayerAndLayerAndObject)
        {
            Role role = NS_RoleBaseFun.RoleBaseFun.GetRoleScriptFromGo(other.gameObject);
            if (role != null)
            {
                if ((object)role == (object)Player.Instance)
                {
                    To(StateEnter, role.GetTrans());
                    // Returning after a match means an entrant that passes several tests still
                    // calls To only once.
                    return;
                }
            }
        }

        if (m_Type == Type.Layer ||
            m_Type == Type.LayerAndObject ||
            m_Type == Type.PlayerAndLayer ||
            m_Type == Type.PlayerAndLayerAndObject)
        {
            // The player test has already run, so the player reaches this test only when the
            // player test is not enabled or found no player role.
            int layer = other.gameObject.layer;
            if (layer == m_TargetLayer)
            {
                To(StateEnter, other.transform);
                return;
            }
        }

        if (m_Type == Type.Object ||
            m_Type == Type.LayerAndObject ||
            m_Type == Type.PlayerAndObject ||
            m_Type == Type.PlayerAndLayerAndObject)
        {
            if (m_TargetObjects.Contains(other.gameObject))
            {

                To(StateEnter, other.transform);
                return;
            }
        }
    }

    void OnTriggerExit(Collider other)
    {
        // An exit while GetEnable is false is dropped, so in OnlyOne mode m_Target keeps its owner
        // until Excute deactivates.
        if (!GetEnable())
        {
            return;
        }

        if (m_State == StateDisactive)
        {
            return;
        }
        
        // The exit tests mirror the enter tests in the same order, so a collider normally reaches
        // To through the same branch it entered by.
        if (m_Type == Type.Player ||
            m_Type == Type.PlayerAndLayer ||
            m_Type == Type.PlayerAndObject ||
            m_Type == Type.PlayerAndLayerAndObject)
        {
            Role role = NS_RoleBaseFun.RoleBaseFun.GetRoleScriptFromGo(other.gameObject);
            if (role != null)
            {
                if ((object)role == (object)Player.Instance)
                {
                    // Exit passes role.GetTrans(), as enter does; in OnlyOne mode these must be
                    // the same transform or the exit is ignored.
                    To(StateExit, role.GetTrans());
                    return;
                }
            }
        }

        if (m_Type == Type.Layer ||
            m_Type == Type.LayerAndObject ||
            m_Type == Type.PlayerAndLayer ||
            m_Type == Type.PlayerAndLayerAndObject)
        {
            int layer = other.gameObject.layer;
            if (layer == m_TargetLayer)
            {
                To(StateExit, other.transform);
                return;
            }
        }

        if (m_Type == Type.Object ||
            m_Type == Type.LayerAndObject ||
            m_Type == Type.PlayerAndObject ||
            m_Type == Type.PlayerAndLayerAndObject)
        {
            if (m_TargetObjects.Contains(other.gameObject))
            {

                To(StateExit, other.transform);
                return;
            }
        }
    }
}
