/*
 * Carries a BACK_WEAPON command (sheathe the weapon); it has no data besides its id.
 */
using System;

/// <summary>
/// 描述收武器
/// </summary>
public class ControlEventBackWeapon : ControlEventBase
{
    public ControlEventBackWeapon(Boolean Forced)
        : base(Forced)
    {
        m_iInputId = CONTROL_INPUT.BACK_WEAPON;
        m_bForced = Forced;
    }
}
