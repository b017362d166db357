/*
 * Each allowed execution runs every gate component on every target GameObject, passing the same
 * args.
 */
using UnityEngine;
          
/// <summary>
/// 执行关卡者，触发可以执行关卡的物体的关卡
/// </summary>
[AddComponentMenu("关卡/关卡处理/执行物体关卡组件")]
public class SGMonoSetExGO : SGMonoBevBase<GameObject>
{   
    public override bool Excute(StageGateTriggerArgs args)
    {
        if(!base.Excute(args))
	    {
	        return false;
	    }
        
        ExStageInGameObject(target,args);
        
        return true;
    }    
}
