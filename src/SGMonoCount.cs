/*
 * Counts allowed executions and, when the count reaches fullCount, runs every gate on
 * OnCountFullStage with the same args.
 */
using UnityEngine;
          
/// <summary>
/// 计数者，接收一定数量的参数后激活关卡
/// </summary>
[AddComponentMenu("关卡/关卡处理/计数器执行者")]
public class SGMonoCount : StageGateMonoBase
{
    public int fullCount;               //最大接受数量
    public bool loopCount;              //是否循环计数
    public GameObject[] OnCountFullStage;       //超过计数之后执行的关卡列表

    private int currentCount;               //当前参数数量

    public override bool Excute(StageGateTriggerArgs args)
    {
        if(!base.Excute(args))
	    {
	        return false;
	    }

        currentCount ++;
        // With fullCount 3 the third call fires. loopCount resets the count to 0, so the sixth
        // call fires again; without it the count passes 3 and never fires again. A fullCount of 0
        // or less never fires.
        if(fullCount > 0 && currentCount == fullCount)
        {
            StageGateMonoBase.ExStageInGameObject(OnCountFullStage,args);
            if (loopCount)
            {
                currentCount = 0;
            }
        }
        return true;
    }
}
