/*
 * Carries an AI walk-ahead command: a target transform, AI attack data, an action index, a speed
 * and a rotate flag, all held in auto-properties with private setters.
 */
using System;
using UnityEngine;


public class ControlEventWalkAhead : ControlEventBase {
    public ControlEventWalkAhead(Boolean Forced, Transform target, ACTION_INDEX act, float speed, bool rot, AiAttackData.Data aiData) : base(Forced) {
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
