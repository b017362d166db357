/*
 * On every allowed execution, flips the active state of each target GameObject, so active objects
 * are hidden and inactive ones are shown.
 */
using UnityEngine;
          
/// <summary>
/// 执行关卡者，触发可以执行关卡的物体的关卡
/// </summary>
[AddComponentMenu("关卡/关卡处理/激活物体")]
public class SGMonoActiveGO : SGMonoBevBase<GameObject>
{   
    
    public override bool Excute(StageGateTriggerArgs args)
    {
        if(!base.Excute(args))
	    {
	        return false;
	    }

        foreach(GameObject go in target)
        {
            go.SetActive(!go.activeSelf);
        }

        return true;
    }    
}
