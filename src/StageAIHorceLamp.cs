/*
 * Marquee-style stage state: its single command starts a cycle that lights each item in turn and
 * finally triggers one randomly chosen item. On activation it picks the target index according to
 * m_Type. A StageBevIntervalCount built with m_IntervalTime then calls OnActive for the lit item
 * and OnDisactive for all the others. When the count reaches m_MinLoop full rounds plus the target
 * index, the state switches to StateEnd and that item's OnAction fires. Update ticks the counter
 * only while the state is active.
 */
using UnityEngine;

[AddComponentMenu("关卡2/AI/跑马灯")]
public class StageAIHorceLamp : StageState
{
    public enum Type
    {
        None,

        /// <summary>
        /// 第一次的时候不会出现的项
        /// </summary>
        FirstNot,

        /// <summary>
        /// 连续两次不会重复
        /// </summary>
        EachDiff, 

        /// <summary>
        /// 第一次的时候不会出现的项，连续两次不会重复
        /// </summary>
        Both
    }

    [System.Serializable]
    public class Item
    {
        /// <summary>
        /// 循环激活时调用
        /// </summary>
        public StageGateTriggerArgsCombine[] OnActive;

        /// <summary>
        /// 循环解除激活时调用
        /// </summary>
        public StageGateTriggerArgsCombine[] OnDisactive;

        /// <summary>
        /// 选择的项激活
        /// </summary>
        public StageGateTriggerArgsCombine[] OnAction;
    }

    /// <summary>
    /// 循环激活
    /// </summary>
    public const int StateActive = 0;

    /// <summary>
    /// 使得其中一个激活
    /// </summary>
    public const int StateEnd = 1;

    /// <summary>
    /// 激活时调用
    /// </summary>
    public StageGateTriggerArgsCombine[] OnActive;

    /// <summary>
    /// 激活解除时调用
    /// </summary>
    public StageGateTriggerArgsCombine[] OnEnd;

    /// <summary>
    /// 所有项
    /// </summary>
    public Item[] m_Items;

    /// <summary>
    /// 随机类型 
    /// </summary>
    public Type m_Type;

    /// <summary>
    /// 循环激活 
    /// </summary>
    StageBevIntervalCount m_BevInterval;
    
    /// <summary>
    /// 间隔时间
    /// </summary>
    public float m_IntervalTime = 0;

    /// <summary>
    /// 首次不会出现的项 
    /// </summary>
    public int m_FirtNotIndex = -1;

    /// <summary>
    /// 上一次选中的项
    /// </summary>
    int m_LastSelect = -1;

    /// <summary>
    /// 是不是第一个
    /// </summary>
    bool m_IsFirst = true;

    /// <summary>
    /// 跑的最少圈数
    /// </summary>
    public int m_MinLoop = 3;

    public override string GetGroup(string str)
    {
        return base.GetGroup("关卡2/AI/");
    }

    public override string GetTitle()
    {
        return "跑马灯";
    }

    public override System.Collections.Generic.Dictionary<string, int> GetCmds()
    {
        System.Collections.Generic.Dictionary<string, int> cmds = new System.Collections.Generic.Dictionary<string, int>();
        // Only StateActive is exposed as a command; StateEnd is reached solely from the interval
        // callback.
        cmds.Add("激活", StateActive);
        return cmds;
    }

    public override void Reset()
    {
        base.Reset();
        // A negative m_MinLoop is clamped to zero, which makes the lamp stop on the target during
        // its first round.
        if (m_MinLoop < 0)
        {
            m_MinLoop = 0;
        }
    }

    public override bool Excute(StageGateTriggerArgs args)
    {
        if (!base.Excute(args))
        {
            return false;
        }

        // A second activation while a cycle is running is ignored; a new cycle can start only
        // after the state has left StateActive.
        if (args.State == StateActive && m_State != StateActive)
        {
            m_State = StateActive;

            // Default pick, used as is for None, and for FirstNot after its first activation; only
            // EachDiff and Both record m_LastSelect.
            int sel = UnityEngine.Random.Range(0, m_Items.Length);
            if (m_Type == Type.FirstNot)
            {
                if (m_IsFirst)
                {
                    // If m_Items has a single item equal to m_FirtNotIndex this loop never ends;
                    // EachDiff repeats the only item when there is one.
                    do
                    {
                        sel = UnityEngine.Random.Range(0, m_Items.Length);
                    }
                    while (sel == m_FirtNotIndex);
                    m_IsFirst = false;
                }
            }
            else if (m_Type == Type.EachDiff)
            {
                m_State = StateActive;
                do
                {
                    sel = UnityEngine.Random.Range(0, m_Items.Length);
                }
                while (m_LastSelect == sel && m_Items.Length > 1);
                m_LastSelect = sel;
            }
            else if (m_Type == Type.Both)
            {
                // On the first activation Both avoids both the previous pick and m_FirtNotIndex;
                // later activations only avoid repeating the previous pick.
                if (m_IsFirst)
                {
                    do
                    {
                        sel = UnityEngine.Random.Range(0, m_Items.Length);
                    }
                    while (m_LastSelect == sel || sel == m_FirtNotIndex);
                    m_LastSelect = sel;
                    m_IsFirst = false;
                }
                else
                {
                    do
                    {
                        sel = UnityEngine.Random.Range(0, m_Items.Length);
                    }
                    while (m_LastSelect == sel && m_Items.Length > 1);
                    m_LastSelect = sel;
                }
            }

            // Example with 4 items, m_MinLoop 3 and sel 2: each tick lights item count % 4, and at
            // count 3 * 4 + 2 = 14 it lights item 14 % 4 = 2, so the cycle ends on the lit item
            // sel. The same total is passed as the counter's third argument.
            m_BevInterval = new StageBevIntervalCount( m_IntervalTime, delegate(int count)
            {
                for (int i = 0; i < m_Items.Length; i++)
                {
                    if (i == count % m_Items.Length)
                    {
                        StageExParam.ExParam(m_Items[i].OnActive);
                    }
                    else
                    {
                        StageExParam.ExParam(m_Items[i].OnDisactive);
                    }
                }
                if (count == m_MinLoop * m_Items.Length + sel)
                {
                    m_State = StateEnd;
                    StageExParam.ExParam(m_Items[sel].OnAction);
                }
            },m_MinLoop*m_Items.Length+sel );
            // The overall OnActive list fires once here, right after the counter is started, not
            // on each tick.
            m_BevInterval.ChangeBev(StageBevIntervalCount.BevType.Start);

            //全部激活
            StageExParam.ExParam(OnActive);
            
        }

        return true;
    }

    public void Update()
    {
        // Once the callback sets StateEnd, Update stops ticking the counter.
        if (m_State == StateActive && m_BevInterval != null)
        {
            m_BevInterval.Update();
        }
    }
}
