/*
 * Defines two commands that carry no data, IDLE and RESTORE_ATTACK_IDLE. Each only tags its input
 * id and records the forced flag, so the receiver can tell them apart by id alone.
 */
using System;
using UnityEngine;

/// <summary>
/// 描述空闲
/// </summary>

public class ControlEventIdle : ControlEventBase {
    public ControlEventIdle(Boolean Forced) : base(Forced) {
        m_iInputId = CONTROL_INPUT.IDLE;
        m_bForced = Forced;
    }
}

/// <summary>
/// 描述战斗待机
/// </summary>

public class ControlEventRestoreAttackIdle : ControlEventBase {

    public ControlEventRestoreAttackIdle(Boolean Forced):base(Forced) {
        m_iInputId = CONTROL_INPUT.RESTORE_ATTACK_IDLE;
        m_bForced = Forced;
    }
}
