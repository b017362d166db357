/*
 * Carries a WEAKNESS command: a duration and the action index to play while it lasts.
 */
using System;
using UnityEngine;

/// <summary>
/// 描述虚弱状态
/// 对角色持续施加效果
/// </summary>

class ControlEventWeakness : ControlEventBase {
   
    /// <summary>
    /// Public, so the duration can be changed after construction.
    /// </summary>
    public float lastTime;//持续时间
    private ACTION_INDEX m_actIdf;
    public ControlEventWeakness(Boolean Forced, float time, ACTION_INDEX act) : base(Forced) {
        m_iInputId = CONTROL_INPUT.WEAKNESS;
        lastTime = time;
        m_actIdf = act;
    }

    public ACTION_INDEX ActIdx
    {
        get
        {
            return m_actIdf;
        }
    }
}
