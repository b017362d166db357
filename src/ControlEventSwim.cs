/*
 * Carries a SWIM command: the point to swim to, the swim action and speed, whether the role turns
 * while moving, and the height of the water surface.
 */
using System;
using UnityEngine;

/// <summary>
/// 描述游泳
/// </summary>
public class ControlEventSwim : ControlEventBase
{
    private Vector3 m_vecTargetPos;
    private ACTION_INDEX m_eActIdx;
    private float m_fSpeed;
    private bool m_bRotate;
    private float m_fSwimHeight;

    public ControlEventSwim(Boolean Forced, Vector3 targetPos, ACTION_INDEX actIdx, float speed, bool rotate, float swimHeight)
        : base(Forced)
    {
        m_iInputId = CONTROL_INPUT.SWIM;
        m_bForced = Forced;
        m_vecTargetPos = targetPos;
        m_eActIdx = actIdx;
        m_fSpeed = speed;
        m_bRotate = rotate;
        m_fSwimHeight = swimHeight;
    }

    public Vector3 TargetPos
    {
        get { return m_vecTargetPos; }
    }

    public ACTION_INDEX ActIdx
    {
        get { return m_eActIdx; }
    }

    public float Speed
    {
        get { return m_fSpeed; }
    }

    public bool Rotate
    {
        get { return m_bRotate; }
    }

    public float SwimHeight
    {
        get { return m_fSwimHeight; }
    }
}
