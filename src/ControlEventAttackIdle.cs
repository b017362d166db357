/*
 * Carries an ATTACK_IDLE command for a monster: the animation index to loop (0 means the default
 * combat idle), the transform to keep facing and how long the idle lasts.
 */
using System;
using UnityEngine;

/// <summary>
/// 描述战斗待机
/// </summary>
public class ControlEventAttackIdle : ControlEventBase
{
    private Transform m_target;
    private int m_iAniIndex;
    private float m_fLastTime;

    public ControlEventAttackIdle(Boolean Forced, Transform target, int aniIndex, float lastTime)
        : base(Forced)
    {
        m_iInputId = CONTROL_INPUT.ATTACK_IDLE;
        m_bForced = Forced;
        m_target = target;
        m_iAniIndex = aniIndex;
        m_fLastTime = lastTime;
    }

    public Transform Target
    {
        get { return m_target; }
    }

    public int AniIndex
    {
        get { return m_iAniIndex; }
    }

    public float LastTime
    {
        get { return m_fLastTime; }
    }
}
