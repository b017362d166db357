/*
 * Each allowed args execution passes scriptType and value to Exec on the script manager of
 * GameData.Instance.
 */
using UnityEngine;
          
/// <summary>
/// 脚本关卡类
/// </summary>
[AddComponentMenu("关卡/关卡处理/执行一个脚本")]
public class SGMonoScript : StageGateMonoBase
{   
	public int scriptType;
	public int value;
    public override bool Excute(StageGateTriggerArgs args)
    {
        if(!base.Excute(args))
	    {
	        return false;
	    }
		GameData.Instance.ScrMan.Exec(scriptType,value);
        return true;
    }    
}
