/*
 * Passes its args to Excute on each non-null target gate, so each target still applies its own
 * enabled flag and execution limit.
 */
using UnityEngine;

/// <summary>
/// 执行关卡者，触发关卡类，关卡执行不会执行它自身
/// </summary>
[AddComponentMenu("关卡/关卡处理/执行关卡")]
public class SGMonoSetEx : SGMonoBevBase<StageGateMonoBase>
{   
    public override bool Excute(StageGateTriggerArgs args)
    {
        if(!base.Excute(args))
	    {
	        return false;
	    }
        foreach(StageGateMonoBase ex in target)
        {
            if (ex != null)
            {
                ex.Excute(args);
            }
        }
        return true;
    }    
}
