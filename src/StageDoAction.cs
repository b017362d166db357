/*
 * Wraps one action built by CActionFactory from m_ActionType. Start creates it and loads its
 * settings from the text list m_ActionParam. Each do-command makes the triggering role its actor,
 * runs the action and fires OnDo.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("关卡2/简单/执行一个脚本")]
public class StageDoAction : StageState
{
    public const int StateDo = 0;
    public StageGateTriggerArgsCombine[] OnDo;
    
    public int m_ActionType = 0;
    private Action m_Action = null;
    public List<string> m_ActionParam = new List<string>();

    public override string GetGroup(string str)
    {
        return base.GetGroup("关卡2/简单/");
    }

    public override string GetTitle()
    {
        return "执行一个脚本";
    }

    public override Dictionary<string, int> GetCmds()
    {
        Dictionary<string, int> dicCmd = new Dictionary<string, int>();
        // No named commands are offered; callers must send StateDo (0) directly.
        return dicCmd;
    }

    protected override void Start()
    {
        m_Action = Singleton<CActionFactory>.GetInstance().Create(m_ActionType);
        // A read position passed by reference to TextRead; its final value is not used.
        int dummy = 0;
        if (m_Action != null)
        {
            m_Action.TextRead(m_ActionParam, ref dummy);
        }
        base.Start();
    }

    public override bool Excute(StageGateTriggerArgs args)
    {
        if (!base.Excute(args))
        {
            return false;
        }

        if (args.State == StateDo)
        {
            m_State = StateDo;
            if (m_Action != null)
            {
                // Without a triggering role, SetActor is not called and any actor set by an
                // earlier call stays in place.
                if (args != null && args.TriggerRole != null)
                {
                    m_Action.SetActor(new ActionEventNormal(args.TriggerRole));
                }
                m_Action.Do();
            }
            // OnDo fires even when the factory returned no action.
            StageExParam.ExParam(OnDo);
        }

        return true;
    }
}
