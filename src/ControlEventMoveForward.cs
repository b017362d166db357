/*
 * Carries a WALK_FORWARD command, either toward one target point or along an array of waypoints,
 * with an action index, a speed and a rotate flag. The two constructors exclude each other: the
 * point form leaves Path null, and the waypoint form leaves TargetPos at Vector3.zero. A consumer
 * can check Path for null to tell which form it has.
 */
using System;
using UnityEngine;

/// <summary>
/// 描述移动
/// </summary>

public class ControlEventMoveForward : ControlEventBase {
    private Vector3 m_vecTarget;
    private ACTION_INDEX m_actIdx;
    private float m_speed;
    private bool m_rotate;
    private Vector3[] path;

      public ControlEventMoveForward(Boolean Forced, Vector3 target, ACTION_INDEX act, float speed, bool rot)
            : base(Forced) {
        m_iInputId = CONTROL_INPUT.WALK_FORWARD;
        m_bForced = Forced;
        m_vecTarget = target;
        m_actIdx = act;
        m_rotate = rot;
        m_speed = speed;
    }

    // path使用路点数组代替target
    public ControlEventMoveForward(Boolean Forced, ACTION_INDEX act, float speed, bool rot,Vector3[] paths)
        : base(Forced)
    {
        m_iInputId = CONTROL_INPUT.WALK_FORWARD;
        m_bForced = Forced;
        m_actIdx = act;
        m_rotate = rot;
        m_speed = speed;
        // The caller's array is kept by reference, so later edits to it show through Path.
        path = paths;
    }


    public Vector3 TargetPos {
        get {
            return m_vecTarget;
        }
    }

    public ACTION_INDEX ActIdx {
        get {
            return m_actIdx;
        }
    }

    public float Speed {
        get {
            return m_speed;
        }
    }

    public bool Rotate {
        get {
            return m_rotate;
        }
    }
    public Vector3[] Path {
        get {
            return path;
        }
    }
}
