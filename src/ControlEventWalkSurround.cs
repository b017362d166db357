/*
 * Carries a WALK_SURROUND command for circling a target. The target transform, AI attack data,
 * action index, speed and rotate flag are set once in the constructor.
 */
using System;
using UnityEngine;

// 持续切线环绕攻击
public class ControlEventWalkSurround : ControlEventBase {

    /// <summary>
    /// Public and not set by the constructor, so it stays null until a caller assigns it.
    /// </summary>
    public Vector3[] path;
  
    public ControlEventWalkSurround(Boolean Forced, Transform target, ACTION_INDEX act, float speed, bool rot, AiAttackData.Data aiData)
        : base(Forced) {

        m_iInputId = CONTROL_INPUT.WALK_SURROUND;
        Target = target;
        Data = aiData;
        ActionIndex = act;
        Speed = speed;
        EnableRotate = rot;

    }

    public Transform Target { get; private set; }
    public AiAttackData.Data Data { get; private set; }
    public ACTION_INDEX ActionIndex { get; private set; }
    public float Speed { get; private set; }
    public bool EnableRotate { get; private set; }
}
