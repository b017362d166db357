/*
 * Base for the trigger gates. Subclasses fill m_lstActions with event ids in Setting and run them
 * through EventActionManager, and some record the role that set them off in triggerRole. Its own
 * overrides only forward to the base.
 */
using System.Collections.Generic;
using UnityEngine;

public class SGMonoTrigger : StageGateMonoBase 
{
    protected Role triggerRole;

    protected List<int> m_lstActions = new List<int>();

    public override void Reset()
    {
        base.Reset();
    }

    public override void Load()
    {
        base.Load();
    }

    public override void Save()
    {
        base.Save();
    }

    public override void Setting(List<string> args)
    {
        base.Setting(args);
    }


    public override bool Excute()
    {
        if (!base.Excute())
    	{
    	    return false;
    	}
        return true;
    }

    public override bool Excute(StageGateTriggerArgs args)
    {
        if (!base.Excute(args))
    	{
    	    return false;
    	}
        return true;
    }   

}
