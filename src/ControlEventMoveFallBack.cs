/*
 * Carries a FALL_BACK (knock-back) command: a target transform, a target position, an action
 * index, a speed and a distance. The longer overloads also take a duration and a minimum and
 * maximum distance. Each of the three constructors assigns every field it takes by itself. Fields
 * a constructor does not take keep their defaults, so LastTime, MinDistance and MaxDistance read 0
 * unless a longer overload was used.
 */
using System;
using UnityEngine;

// 控制角色击飞效果
public class ControlEventMoveFallBack : ControlEventBase
{
    private Transform m_fTarget;
    private Vector3 m_vecTargetPos;
    private ACTION_INDEX m_actIdf;
    private float m_fSpeed;
    private float m_fDistance;
    private float m_fLastTime;
    public float MinDistance { get; private set; }
    public float MaxDistance { get; private set; }
    /// <summary>
    /// Shortest form: LastTime, MinDistance and MaxDistance all stay 0.
    /// </summary>
    public ControlEventMoveFallBack(Boolean Forced, Transform target, Vector3 targetPos, ACTION_INDEX act, float speed, float dis)
        : base(Forced)
    {
        m_iInputId = CONTROL_INPUT.FALL_BACK;
        m_bForced = Forced;
        m_fTarget = target;
        m_vecTargetPos = targetPos;
        m_actIdf = act;
        m_fSpeed = speed;
        m_fDistance = dis;
    }
    
    /// <summary>
    /// Adds only lastTime; MinDistance and MaxDistance still read 0.
    /// </summary>
    public ControlEventMoveFallBack(Boolean Forced, Transform target, Vector3 targetPos, ACTION_INDEX act, float speed, float dis, float lastTime)
        : base(Forced)
    {
        m_iInputId = CONTROL_INPUT.FALL_BACK;
        m_bForced = Forced;
        m_fTarget = target;
        m_vecTargetPos = targetPos;
        m_actIdf = act;
        m_fSpeed = speed;
        m_fDistance = dis;
        m_fLastTime = lastTime;
    }
    /// <summary>
    /// Only this overload sets MinDistance and MaxDistance. Their setters are private, so the
    /// values cannot change after construction.
    /// </summary>
    public ControlEventMoveFallBack(Boolean Forced, Transform target, Vector3 targetPos, ACTION_INDEX act, float speed, float dis, float lastTime,float minDistance,float maxDistance)
        : base(Forced)
    {
        m_iInputId = CONTROL_INPUT.FALL_BACK;
        m_bForced = Forced;
        m_fTarget = target;
        m_vecTargetPos = targetPos;
        m_actIdf = act;
        m_fSpeed = speed;
        m_fDistance = dis;
        m_fLastTime = lastTime;
        this.MinDistance = minDistance;
        this.MaxDistance = maxDistance;
    }

    public float Distance {
        get {
            return m_fDistance;
        }
    }

    public Transform Target {
        get {
            return m_fTarget;
        }
    }

    public Vector3 TargetPos {
        get {
            return m_vecTargetPos;
        }
    }

    public ACTION_INDEX ActIdx {
        get {
            return m_actIdf;
        }
    }

    public float Speed {
        get {
            return m_fSpeed;
        }
    }

    public float LastTime {
        get {
            return m_fLastTime;
        }
    }
}
