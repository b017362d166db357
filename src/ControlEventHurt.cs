/*
 * Delivers a HURT command that wraps the FightInfo of the hit, read back through Info.
 */
using UnityEngine;

/// <summary>
/// 描述角色被击打
/// </summary>

public class ControlEventHurt : ControlEventBase {
    private FightInfo info;

    /// <summary>
    /// Public and not set by the constructor, so it stays null until a caller assigns it.
    /// </summary>
    public HurtRuleData.Data hutData;
    public ControlEventHurt(bool Forced, FightInfo Info):base(Forced)
    {
        m_iInputId = CONTROL_INPUT.HURT;
        m_bForced = Forced;
        info = Info;
    }

    public FightInfo Info {
        get {
            return info;
        }
    }
}
