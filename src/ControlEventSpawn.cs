/*
 * Signals a SPAWN command. The monster form also records a born behaviour id, which stays 0 in the
 * plain form.
 */
using UnityEngine;


class ControlEventSpawn : ControlEventBase {
    public ControlEventSpawn(bool Forced) : base(Forced) { m_iInputId = CONTROL_INPUT.SPAWN; m_bForced = Forced; }

    // 用于怪物
    public ControlEventSpawn(bool Forced,int bornBev) : base(Forced)
    {
        m_iInputId = CONTROL_INPUT.SPAWN; BornBevID = bornBev;
    }
    public int BornBevID { get; private set; }
}
