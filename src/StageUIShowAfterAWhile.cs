/*
 * Countdown command that passes Active to StageUI.Instance.ShowOnceKey with m_Time and passes
 * Inactive to HideOnceKey.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("关卡2/显示/倒计时")]
public class StageUIShowAfterAWhile : StageState {
    public const int StateActive = 0;
    public const int StateDisactive = 1;
    public float m_Time;
	
	public override string GetGroup (string str){
		return base.GetGroup("关卡2/显示/");
	}
	public override string GetTitle ()
	{
		return "倒计时";
	}
	public override Dictionary<string, int> GetCmds ()
	{
		Dictionary<string, int> result = new Dictionary<string, int>();
        result.Add("显示", StateActive);
        result.Add("隐藏", StateDisactive);
		return result;
	}
    public override bool Excute(StageGateTriggerArgs args)
    {
		if (false == base.Excute(args))
			return false;

        // There is no change check here, so a repeated Active calls ShowOnceKey again, which
        // returns early while the button still exists.
        if (args.State == StateActive)
        {
			StageUI.Instance.ShowOnceKey(m_Time);
            m_State = StateActive;
		}
        else if (args.State == StateDisactive )
        {
			StageUI.Instance.HideOnceKey();
            m_State = StateDisactive;
        }
		
		return true;
    }
}
