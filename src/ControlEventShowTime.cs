/*
 * Carries a SHOWTIME command naming the animation index to play, read back through Ani; nothing
 * else is stored.
 */
using UnityEngine;

/// <summary>
/// 描述SHOW时间
/// </summary>

public class ControlEventShowTime : ControlEventBase {
    private ACTION_INDEX m_eAni;

    public ControlEventShowTime(bool Forced, ACTION_INDEX ani)
            : base(Forced) {
        m_iInputId = CONTROL_INPUT.SHOWTIME;
        m_bForced = Forced;
        m_eAni = ani;
    }

    public ACTION_INDEX Ani {
        get {
            return m_eAni;
        }
    }
}
