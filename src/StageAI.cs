/*
 * Two timer components driven by stage gate commands. The first fires its OnEnd handlers after one
 * delay. The second walks a list of items and fires each item's actions, with a gap after each
 * one. Both list only Activate (0) and Terminate (1) in GetCmds. Both change state in a private To
 * method, which also fires the matching handler arrays through StageExParam.ExParam. Both advance
 * time only from Update, and only while in the right state. The delay component builds its timer
 * object in Reset, and To then uses it.
 */
using UnityEngine;

#region StageAITimeAfter
/// <summary>
/// 延迟执行
/// </summary>
[AddComponentMenu("关卡2/AI/延迟执行")]
public class StageAITimeAfter : StageState
{
    /// <summary>
    /// StateEnd is not offered in GetCmds. Only the timer callback set up in Reset enters it; a
    /// StateEnd command sent to Excute falls through to the warning.
    /// </summary>
    protected const int StateEnd = 2;
    protected const int StateActive = 0;
    protected const int StateDisactive = 1;

    public StageGateTriggerArgsCombine[] OnActive;
    public StageGateTriggerArgsCombine[] OnDisactive;
    public StageGateTriggerArgsCombine[] OnEnd;

    /// <summary>
    /// Built in Reset and ticked from Update only while m_State is StateActive.
    /// </summary>
    public StageBevAfterAWhile m_BevAfter;
    /// <summary>
    /// Delay in seconds. It is handed to the timer and, when m_WithUI is set, to
    /// StageUI.ShowOnceKey on activation.
    /// </summary>
    public float m_AfterTime = 5;

    public bool m_WithUI = true;

    public override string GetGroup(string str)
    {
        return base.GetGroup("关卡2/AI/");
    }

    public override string GetTitle()
    {
        return "延迟执行";
    }

    public override System.Collections.Generic.Dictionary<string, int> GetCmds()
    {
        System.Collections.Generic.Dictionary<string, int> dic = new System.Collections.Generic.Dictionary<string, int>();
        dic.Add("激活", StateActive);
        dic.Add("终止", StateDisactive);
        return dic;
    }

    public override void Reset()
    {
        base.Reset();
        // The timer is rebuilt on each Reset, so a change to m_AfterTime takes effect only after
        // the next Reset. Its callback moves the component to StateEnd.
        m_BevAfter = new StageBevAfterAWhile(m_AfterTime, (time) =>
        {
            To(StateEnd);
        }, 
        StageBevAfterAWhile.BevType.None);
    }

    public override bool Excute(StageGateTriggerArgs args)
    {
        if (!base.Excute(args))
        {
            return false;
        }

        // Each branch requires the current state to differ. A repeated Activate or Terminate, or
        // any other value such as 2, falls through to the warning. The call still returns true
        // once the base check passes.
        if (args.State == StateActive && m_State != StateActive)
        {
            To(StateActive);
        }
        else if (args.State == StateDisactive && m_State != StateDisactive)
        {
            To(StateDisactive);
        }
        else
        {
            Debug.LogWarning(DU.Warning(gameObject + "##" + args.State));
        }
        return true;
    }

    void To(int state)
    {
        if (state == StateEnd)
        {
            // State and timer change before the OnEnd handlers are fired.
            m_State = StateEnd;
            m_BevAfter.ChangeBev(StageBevAfterAWhile.BevType.End);

            StageExParam.ExParam(OnEnd);
        }
        else if (state == StateActive)
        {
            if (m_WithUI)
            {
                // Shows a one-shot key UI with the same duration as the delay; Terminate hides it
                // again.
                StageUI.Instance.ShowOnceKey(m_AfterTime);
            }

            m_State = StateActive;
            m_BevAfter.ChangeBev(StageBevAfterAWhile.BevType.Start);

            StageExParam.ExParam(OnActive);
        }
        else if (state == StateDisactive)
        {
            if (m_WithUI)
            {
                StageUI.Instance.HideOnceKey();
            }

            m_State = StateDisactive;
            m_BevAfter.ChangeBev(StageBevAfterAWhile.BevType.None);

            StageExParam.ExParam(OnDisactive);
        }
    }

    void Update()
    {
        // Only StateActive advances the timer; in StateEnd or StateDisactive nothing is ticked.
        if (m_State == StateActive)
        {
            if (m_BevAfter != null)
            {
                m_BevAfter.Update();
            }
        }
    }
}
#endregion

#region StageAITimeInterval
/// <summary>
/// 间隔时间执行，间隔顺序总是先等待，后执行[要执行，先等]
/// </summary>
[AddComponentMenu("关卡2/AI/间隔时间执行")]
public class StageAITimeInterval : StageState
{
    protected const int StateActive = 0;
    protected const int StateDisactive = 1;
    /// <summary>
    /// StateEnd and StateTimeEnd are public and accepted by Excute, although GetCmds lists only
    /// Activate and Terminate.
    /// </summary>
    public const int StateEnd = 2;
    public const int StateTimeEnd = 3;

    public StageGateTriggerArgsCombine[] OnActive;
    public StageGateTriggerArgsCombine[] OnDisactive;
    public StageGateTriggerArgsCombine[] OnEnd;
    public StageGateTriggerArgsCombine[] OnTimeEnd;

    /// <summary>
    /// m_Time counts elapsed seconds toward m_AfterTime, the current gap. m_CurIndex is the next
    /// item to fire.
    /// </summary>
    float m_Time = 0;
    float m_AfterTime = 0;
    int m_CurIndex = 0;
    [System.Serializable]
    public class Item
    {
        public float m_AfterTime;
        public StageGateTriggerArgsCombine[] OnAction;
    }
    public Item[] m_Items;

    public override string GetGroup(string str)
    {
        return base.GetGroup("关卡2/AI/");
    }

    public override string GetTitle()
    {
        return "间隔时间执行";
    }

    public override System.Collections.Generic.Dictionary<string, int> GetCmds()
    {
        System.Collections.Generic.Dictionary<string, int> dic = new System.Collections.Generic.Dictionary<string, int>();
        dic.Add("激活", StateActive);
        dic.Add("终止", StateDisactive);
        return dic;
    }

    public override void Reset()
    {
        base.Reset();
    }

    public override bool Excute(StageGateTriggerArgs args)
    {
        if (!base.Excute(args))
        {
            return false;
        }

        // Activate and Terminate are ignored when the component is already in that state. End and
        // TimeEnd can be forced at any time, even repeatedly, and they cut the remaining schedule
        // short. Other values are ignored but still return true.
        if (args.State == StateActive && m_State != StateActive)
        {
            To(StateActive);
        }
        else if (args.State == StateDisactive && m_State != StateDisactive)
        {
            To(StateDisactive);
        }
        else if (args.State == StateEnd)
        {
            To(StateEnd);
        }
        else if (args.State == StateTimeEnd)
        {
            To(StateTimeEnd);
        }
        return true;
    }

    void To(int state)
    {
        if (state == StateActive)
        {
            m_State = StateActive;

            // Starting with a zero gap makes the first active Update fire item 0 at once.
            m_Time = 0;
            m_AfterTime = 0;
            m_CurIndex = 0;

            StageExParam.ExParam(OnActive);
        }
        else if (state == StateDisactive)
        {
            m_State = StateDisactive;

            StageExParam.ExParam(OnDisactive);
        }
        else if (state == StateEnd)
        {
            m_State = StateEnd;
            // For an empty list m_CurIndex becomes -1 and the gap 0, so the next Update moves
            // straight on to StateTimeEnd.
            m_CurIndex = m_Items.Length - 1;
            m_Time = 0;
            m_AfterTime = m_Items.Length > 0 ? m_Items[m_CurIndex].m_AfterTime : 0;

            StageExParam.ExParam(OnEnd);
        }
        else if (state == StateTimeEnd)
        {
            m_State = StateTimeEnd;

            m_CurIndex = m_Items.Length - 1;
            // Both counters become the last item's gap, so nothing is left to wait for. In
            // StateTimeEnd, Update does no work.
            m_Time = m_AfterTime = m_Items.Length > 0 ? m_Items[m_CurIndex].m_AfterTime : 0;

            StageExParam.ExParam(OnTimeEnd);
        }
    }

    protected void Update()
    {
        if (m_State == StateActive)
        {
            // With no items, OnEnd fires on the first active frame and OnTimeEnd one frame later.
            if (m_Items.Length < 1)
            {
                To(StateEnd);
                return;
            }

            // Trace with gaps {2, 3}: the first frame fires item 0 and sets the gap to 2. After 2
            // s item 1 fires, the gap becomes 3 and To(StateEnd) fires OnEnd. Then 3 s later
            // To(StateTimeEnd) fires OnTimeEnd.
            if (m_Time >= m_AfterTime)
            {
                StageExParam.ExParam(m_Items[m_CurIndex].OnAction);

                // Time is added only on frames that do not fire. Any overshoot past the gap is
                // dropped when m_Time resets.
                m_Time = 0;
                m_AfterTime = m_Items[m_CurIndex].m_AfterTime;
                // To(StateEnd) sets m_CurIndex to the last index. The increment below then leaves
                // it one past the end, which Update does not read in StateEnd.
                if (m_CurIndex >= m_Items.Length - 1)
                {
                    To(StateEnd);
                }
                m_CurIndex++;
            }
            else
            {
				m_Time += GameTime.deltaTime;
            }
        }
        else if (m_State == StateEnd)
        {
            if (m_Time >= m_AfterTime)
            {
                To(StateTimeEnd);
            }
            else
            {
				m_Time += GameTime.deltaTime;
            }
        }
    }
}
#endregion
