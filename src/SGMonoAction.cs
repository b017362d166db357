/*
 * Wraps one action object that CActionFactory builds from actionType. Start creates it and lets it
 * parse actionParam, and each allowed execution then calls its Do. The args overload first hands
 * the triggering role to the action as its actor.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 关卡生成，执行一个行为
/// </summary>
[AddComponentMenu("关卡/关卡处理/执行一个动作")]
public class SGMonoAction : StageGateMonoBase
{      
    public int actionType;    
    Action action;     
    public List<string> actionParam = new List<string>();   //行为参数
    
    protected override void Start()
    {
        // If the factory returns null, both Excute overloads still count the execution but do
        // nothing else.
        action = Singleton<CActionFactory>.GetInstance().Create(actionType);
        int iReadLm = 0;
        if (action != null)
        {
            action.TextRead(actionParam,ref iReadLm);
        }
    }

    public override bool Excute()
    {
        if(!base.Excute())
	    {
	        return false;
	    }
        if (action != null)
        {
            action.Do();
        }
        return true;
    }

    public override bool Excute(StageGateTriggerArgs args)
    {
        if(!base.Excute(args))
	    {
	        return false;
	    }
         if(action != null)
        {
		    if(args != null)
			   action.SetActor(new ActionEventNormal(args.TriggerRole));
            action.Do();
        }
        return true;
    }
    void OnDrawGizmos()
    {
        Gizmos.DrawIcon(transform.position, "ActionFlag.png");
    }
}
