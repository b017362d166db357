/*
 * Carries a PUSH command: a power value and the GameObject being pushed, both fixed at
 * construction.
 */
using UnityEngine;


/// <summary>
/// 描述推
/// </summary>

public class ControlEventPush : ControlEventBase {
    /// <summary>
    /// Returned unchanged through Power; no range is enforced.
    /// </summary>
    private float m_fPower;
    private GameObject m_cTargetObj;

    public ControlEventPush(bool force, float power, GameObject target)
        : base(force) {
        m_iInputId = CONTROL_INPUT.PUSH;
		m_fPower = power;
        m_cTargetObj = target;
    }

    public float Power {
        get { return m_fPower; }
    }

    public GameObject Target {
        get {
            return m_cTargetObj;
        }
    }
}
