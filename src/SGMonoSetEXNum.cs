/*
 * Sets maxExNum as the execution limit of each non-null target gate and resets its count; a value
 * of 0 or less leaves the target unlimited.
 */
using UnityEngine;
          
/// <summary>
/// 执行次数判断关卡
/// </summary>
[AddComponentMenu("关卡/关卡处理/设置关卡执行次数")]
public class SGMonoSetEXNum : SGMonoBevBase<StageGateMonoBase>
{
    public int maxExNum;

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
                ex.SetMaxExcuteNum(maxExNum);
            }
        }
        return true;
    }    
}
