/*
 * Base of every command sent to the role control state machine (ModControlMFS.ChangeState). An
 * event carries its input id, which tells the machine which state to enter, and a forced flag: a
 * forced event may replace a state that would otherwise refuse to be left (a locked or busy one).
 */
using System;

public class ControlEventBase
{
    public CONTROL_INPUT m_iInputId = CONTROL_INPUT.NONE;
    public Boolean m_bForced;

    public ControlEventBase(Boolean Forced)
    {
        m_bForced = Forced;
    }

    public CONTROL_INPUT InputId
    {
        get { return m_iInputId; }
    }

    public Boolean Forced
    {
        get { return m_bForced; }
    }
}
