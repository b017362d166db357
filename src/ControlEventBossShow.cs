/*
 * Carries a BOSS_SHOW command: the intro animation to play once.
 */
using System;

/// <summary>
/// 描述BOSS出场
/// </summary>
public class ControlEventBossShow : ControlEventBase
{
    private ACTION_INDEX m_eAni;

    public ControlEventBossShow(Boolean Forced, ACTION_INDEX ani)
        : base(Forced)
    {
        m_iInputId = CONTROL_INPUT.BOSS_SHOW;
        m_bForced = Forced;
        m_eAni = ani;
    }

    public ACTION_INDEX Ani
    {
        get { return m_eAni; }
    }
}
