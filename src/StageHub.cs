/*
 * Fans one incoming activate command out to the OnOut events. In Normal mode this happens every
 * time; in LimitNum mode only up to m_MaxExcNum times, counted since the last Reset.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("关卡2/简单/一对多转换")]
public class StageHub : StageState
{
    public enum HubType
    {
        Normal,
        LimitNum,
    }

    protected const int StateActive = 0;

    public HubType m_HubType;
    public int m_MaxExcNum = 1;
    private int m_ExcNum;
    public StageGateTriggerArgsCombine[] OnOut;
    public StageGateTriggerArgsCombine[] OnLastTime;

    public override string GetGroup(string str)
    {
        return base.GetGroup("关卡2/简单/");
    }
    public override string GetTitle()
    {
        return "一对多转换";
    }
    public override Dictionary<string, int> GetCmds()
    {
        Dictionary<string, int> dict = new Dictionary<string, int>();
        dict.Add("转换", StateActive);
        return dict;
    }

    public override void Reset()
    {
        base.Reset();
        m_ExcNum = 0;
    }

    public override bool Excute(StageGateTriggerArgs args)
    {
        if (!base.Excute(args))
        {
            return false;
        }
        if (args.State == StateActive)
        {
            // State is set before the limit check, so it reads active even when the call is
            // refused.
            m_State = StateActive;
            if (m_HubType == HubType.LimitNum)
            {
                // With m_MaxExcNum at 3, calls one and two fire OnOut, call three fires OnOut then
                // OnLastTime, and later calls return false. A limit of 0 or less refuses the first
                // call.
                if (m_ExcNum >= m_MaxExcNum)
                {
                    return false; 
                }
                m_ExcNum++;
                StageExParam.ExParam(OnOut);
                if(m_ExcNum >= m_MaxExcNum)
                {
                    StageExParam.ExParam(OnLastTime);
                    return true;
                }
            }
            else if (m_HubType == HubType.Normal)
            {
                StageExParam.ExParam(OnOut);
            }
        }
        return true;
    }
    
}
