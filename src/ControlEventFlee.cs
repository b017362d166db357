/*
 * Packages a FLEE command: a direction, a target position, an action index, a speed, a distance
 * and a rotate flag. All are captured once in the constructor and exposed unchanged through
 * getters for whichever state consumes CONTROL_INPUT.FLEE.
 */
using System;
using UnityEngine;

/// <summary>
/// 描述逃离技能
/// </summary>

public class ControlEventFlee : ControlEventBase {
    
    private Vector3 m_hTargetPos;
    private ACTION_INDEX m_actIdh;
    private float m_hSpeed;
    private float m_fDistance;
    private Vector3 m_vecDir;
    private bool m_bRotate;

    /// <summary>
    /// Dir and targetPos are stored exactly as given: Dir is not normalized and the two are not
    /// checked against each other, so callers must pass values that agree.
    /// </summary>
    public ControlEventFlee(Boolean Forced, Vector3 Dir, Vector3 targetPos, ACTION_INDEX act, float speed, float dis, bool rotate)
            : base(Forced) {
        m_iInputId = CONTROL_INPUT.FLEE;
        m_bForced = Forced;
        m_vecDir = Dir;
        m_hTargetPos = targetPos;
        m_actIdh = act;
        m_hSpeed = speed;
        m_fDistance = dis;
        m_bRotate = rotate;
    }

    public bool BRotate {
        get {
            return m_bRotate;
        }
    }

    public Vector3 VecDir {
        get {
            return m_vecDir;
        }
    }

    public float Distance {
        get {
            return m_fDistance;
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
}
