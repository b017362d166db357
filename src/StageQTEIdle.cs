/*
 * Locks the player into QTE control without moving them, and can release the lock again.
 * Activation succeeds only if MFSToQTE accepts the switch. It also registers OnHurt, so that
 * damage feeds a StateBreak command back through Excute. A command is ignored when the component
 * is already in that state.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 进入该关卡状态 可来回转换
/// </summary>
[AddComponentMenu("关卡2/角色控制/进入关卡状态")]
public class StageQTEIdle : StageState {
    protected const int StateActive = 0;
    protected const int StateDisactive = 1;
    /// <summary>
    /// Not listed in GetCmds; OnHurt raises it.
    /// </summary>
    public const int StateBreak = 2;

    public StageGateTriggerArgsCombine[] OnActive;
    public StageGateTriggerArgsCombine[] OnDisactive;
    public StageGateTriggerArgsCombine[] OnBreak;
        
    public bool m_CanBeBreak = false;

    public override string GetGroup(string str)
    {
        return base.GetGroup("关卡2/角色控制/");
    }

    public override string GetTitle()
    {
        return "进入关卡状态";
    }
    public override Dictionary<string, int> GetCmds()
    {
        Dictionary<string, int> kv = new Dictionary<string, int>();
        kv.Add("进入锁定状态", StateActive);
        kv.Add("取消锁定", StateDisactive);
        return kv;
    }
    void OnHurt(System.Object sender, RoleHurtArgs e)
    {
        Excute(new StageGateTriggerArgs(null, StateBreak));
    }
    public override bool Excute(StageGateTriggerArgs args)
    {
        if (!base.Excute(args))
        {
            return false;
        }

        if (args.State == StateActive && m_State != StateActive)
        {
            // If the switch is refused, the state stays as it was and OnActive does not fire, so a
            // later activate can try again.
            if (StageRoleCtl.MFSToQTE(null, OnHurt))
            {
                m_State = StateActive;
                StageExParam.ExParam(OnActive);
            }
        }
        else if (args.State == StateDisactive && m_State != StateDisactive)
        {
            m_State = StateDisactive;
            StageRoleCtl.QTEToMFS();
            StageExParam.ExParam(OnDisactive);
        }
        else if (args.State == StateBreak && m_State != StateBreak)
        {
            // Without m_CanBeBreak the lock holds through damage, but OnBreak still fires. Since
            // m_State is not changed, it fires again on every hit.
            if (m_CanBeBreak)
            {
                m_State = StateBreak;
                StageRoleCtl.QTEToMFS();
            }

            StageExParam.ExParam(OnBreak);
        }
        return true;
    }
}
