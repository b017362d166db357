/*
 * Carries a ROLL command: the animation to play and a direction vector, stored as given and read
 * back through Ani and Dir.
 */
using UnityEngine;


public class ControlEventRoll : ControlEventBase {

    private ACTION_INDEX m_eAni;
    private Vector3 m_vecDir;

    public ControlEventRoll(bool Forced, ACTION_INDEX ani,Vector3 tmpDir)
            : base(Forced) {
        m_iInputId = CONTROL_INPUT.ROLL;
        m_bForced = Forced;
        m_eAni = ani;
        m_vecDir = tmpDir;
    }

    public ACTION_INDEX Ani {
        get {
            return m_eAni;
        }
    }

    public Vector3 Dir {
        get { return m_vecDir; }
    }
}
