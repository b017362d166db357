/*
 * Signals a GATHER_STRENGTH command and carries nothing beyond the forced flag passed to the base.
 */
using System;
using UnityEngine;

/// <summary>
/// 描述聚集能量的技能
/// </summary>

public class ControlEventGatherStrength : ControlEventBase {
    public ControlEventGatherStrength(Boolean Forced) : base(Forced) { m_iInputId = CONTROL_INPUT.GATHER_STRENGTH; }
}
