/*
 * Carries a BE_CONTROLL command: the bind info of the role that carries or controls this one.
 */
using System;

/// <summary>
/// 描述被其他角色控制
/// </summary>
public class ControlEventBeControlled : ControlEventBase
{
    private BindRoleInfo m_cBRInfo;

    public ControlEventBeControlled(Boolean Forced, BindRoleInfo info)
        : base(Forced)
    {
        m_iInputId = CONTROL_INPUT.BE_CONTROLL;
        m_bForced = Forced;
        m_cBRInfo = info;
    }

    public BindRoleInfo BRInfo
    {
        get { return m_cBRInfo; }
    }
}
