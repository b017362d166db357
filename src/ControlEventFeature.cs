/*
 * Carries a FEATURE command for the character state machine. The constructor fixes a target
 * transform, a height, a distance and an action index once, and the state that handles the event
 * reads them back through read-only properties.
 */
using System;
using UnityEngine;

/// <summary>
/// 描述技能对目标的控制
/// </summary>

public class ControlEventFeature : ControlEventBase {
    
    private Transform m_target;
    private ACTION_INDEX m_actIdf;
    private float m_fHeight;
    private float m_fDis;
    
    public ControlEventFeature(Boolean Forced, Transform target, float height, float distance, ACTION_INDEX actIdx)
            : base(Forced) {

        // Tags the event with its input id so it identifies itself as FEATURE; every event in this
        // folder sets its own id the same way.
        m_iInputId = CONTROL_INPUT.FEATURE;
        m_bForced = Forced;
        m_target = target;
        m_fHeight = height;
        m_fDis = distance;
        m_actIdf = actIdx;
    }

    public Transform Target {
        get{
            return m_target;
        }
    }

    public float Distance{
        get{
            return m_fDis;
        }
    }

    public float Height {
        get{
            return m_fHeight;
        }
    }

    public ACTION_INDEX ActIdx {
		get{
			return m_actIdf;
		}
	}
}
