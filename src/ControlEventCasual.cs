/*
 * Carries a CASUAL command (idle fidget); it has no data besides its id.
 */
using System;

/// <summary>
/// 描述休闲动作
/// </summary>
public class ControlEventCasual : ControlEventBase
{
    public ControlEventCasual(Boolean Forced)
        : base(Forced)
    {
        m_iInputId = CONTROL_INPUT.CASUAL;
        m_bForced = Forced;
    }
}
