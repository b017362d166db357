/*
 * Carries a HORIZONTAL (sideways move) command: a target transform, a target position, an action
 * index, a speed and a distance, plus a duration in the longer overload. Both constructors assign
 * the same fields, and LastTime reads 0 for events built without one.
 */
using System;
using UnityEngine;

// 控制角色横向移动
public class ControlEventMoveHorizontal : ControlEventBase {
    
    /// <summary>
    /// Stored next to m_hTargetPos; the constructors keep both as given and never derive one from
    /// the other.
    /// </summary>
    private Transform m_hTarget;
    private Vector3 m_hTargetPos;
    private ACTION_INDEX m_actIdh;
    private float m_hSpeed;
    private float m_fDistance;
    private float m_fLastTime;

    public ControlEventMoveHorizontal(Boolean Forced, Transform target, Vector3 targetPos, ACTION_INDEX act, float speed,float dis)
        : base(Forced) {
        m_iInputId = CONTROL_INPUT.HORIZONTAL;
        m_bForced = Forced;
        m_hTarget = target;
        m_hTargetPos = targetPos;
        m_actIdh = act;
        m_hSpeed = speed;
        m_fDistance = dis;
    }

    /// <summary>
    /// Same as the first overload except that it also records lastTime, which LastTime returns.
    /// </summary>
    public ControlEventMoveHorizontal(Boolean Forced, Transform target, Vector3 targetPos, ACTION_INDEX act, float speed,float dis, float lastTime)
        : base(Forced) {
        m_iInputId = CONTROL_INPUT.HORIZONTAL;
        m_bForced = Forced;
        m_hTarget = target;
        m_hTargetPos = targetPos;
        m_actIdh = act;
        m_hSpeed = speed;
        m_fDistance = dis;
        m_fLastTime = lastTime;
    }

    public float Distance {
        get {
            return m_fDistance;
        }
    }

    public Transform Target {
        get {
            return m_hTarget;
        }
    }

    public Vector3 TargetPos {
        get {
            return m_hTargetPos;
        }
    }

    public ACTION_INDEX ActIdx {
        get {
            return m_actIdh;
        }
    }

    public float Speed {
        get {
            return m_hSpeed;
        }
    }

    public float LastTime {
        get {
            return m_fLastTime;
        }
    }
}
