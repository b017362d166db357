/*
 * Carries a ROTATE command: a target transform, a rotation speed and, in the longer overload, a
 * stop angle. All are fixed at construction.
 */
using System;
using UnityEngine;

class ControlEventRotate : ControlEventBase {

    private Transform m_cTarget;
    private float m_fSpeed;

    public ControlEventRotate(Boolean Forced, Transform trans, float speed)
        : base(Forced) {
        m_iInputId = CONTROL_INPUT.ROTATE;
        m_bForced = Forced;
        m_cTarget = trans;
        m_fSpeed = speed;
    }

    public ControlEventRotate(Boolean Forced, Transform trans, float speed,float stopAngle)
        : base(Forced) {
        m_iInputId = CONTROL_INPUT.ROTATE;
        m_bForced = Forced;
        m_cTarget = trans;
        m_fSpeed = speed;
        StopAngle = stopAngle;
    }

    /// <summary>
    /// The setter is private, and the value stays 0 when the shorter constructor is used.
    /// </summary>
    public float StopAngle { get; private set; }
    public Transform Target {
        get {
            return m_cTarget;
        }
    }

    public float Speed {
        get {
            return m_fSpeed;
        }
    }
}
