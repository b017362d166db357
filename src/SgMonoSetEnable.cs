/*
 * Sets the enabled flag of each non-null target gate to enable, turning targets on or off without
 * touching their execution counts.
 */
using UnityEngine;
          
/// <summary>
/// 激活触发关卡
/// </summary>
[AddComponentMenu("关卡/关卡处理/激活关卡")]
public class SgMonoSetEnable : SGMonoBevBase<StageGateMonoBase>
{   
    public bool enable = true;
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
                ex.SetEnable(enable);
            }
        }
        return true;
    }    
}
