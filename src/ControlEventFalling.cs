/*
 * Carries a FALLING command; it has no data besides its id.
 */
using System;

/// <summary>
/// 描述下落
/// </summary>
public class ControlEventFalling : ControlEventBase
{
    public ControlEventFalling(Boolean Forced)
        : base(Forced)
    {
        m_iInputId = CONTROL_INPUT.FALLING;
        m_bForced = Forced;
    }
}
