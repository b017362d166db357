/*
 * Carries an ATTACK command: a direction, the role attacked, the number of combo steps and the
 * index of the attack to start from.
 */
using System;
using UnityEngine;

/// <summary>
/// 描述普通攻击
/// </summary>
public class ControlEventAttack : ControlEventBase
{
    private Vector3 m_vecDir;
    private Role m_cTargetRole;
    private int m_iCount;
    private int m_iIndex;

    public ControlEventAttack(Boolean Forced, Vector3 dir, Role targetRole, int count, int index)
        : base(Forced)
    {
        m_iInputId = CONTROL_INPUT.ATTACK;
        m_bForced = Forced;
        m_vecDir = dir;
        m_cTargetRole = targetRole;
        m_iCount = count;
        m_iIndex = index;
    }

    public Vector3 Dir
    {
        get { return m_vecDir; }
    }

    public Role TargetRole
    {
        get { return m_cTargetRole; }
    }

    public int Count
    {
        get { return m_iCount; }
    }

    public int Index
    {
        get { return m_iIndex; }
    }
}
