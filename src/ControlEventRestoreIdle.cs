/*
 * Signals a RESTORE_IDLE command and holds only its input id and the forced flag.
 */
using System;
using UnityEngine;

/// <summary>
/// 描述恢复空闲
/// </summary>
public class ControlEventRestoreIdle : ControlEventBase
{
    public ControlEventRestoreIdle(Boolean Forced)
        : base(Forced)
    {
        m_iInputId = CONTROL_INPUT.RESTORE_IDLE;
        m_bForced = Forced;
    }
}
