/*
 * Carries a BUFF command: the animation index that the role loops while the buff holds it.
 */
using System;

/// <summary>
/// 描述BUFF状态(眩晕,冰冻等)
/// </summary>
public class ControlEventBuff : ControlEventBase
{
    private int m_iAni;

    public ControlEventBuff(Boolean Forced, int ani)
        : base(Forced)
    {
        m_iInputId = CONTROL_INPUT.BUFF;
        m_bForced = Forced;
        m_iAni = ani;
    }

    public int Ani
    {
        get { return m_iAni; }
    }
}
