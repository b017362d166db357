/*
 * Stage state that, on its single command, runs the OnAction of m_SelectCount distinct entries
 * chosen at random and then fires OnActive. Each pick is drawn from a shrinking copy of m_Items
 * and mapped back to its original index through a second copy, so the FirstNot and EachDiff rules
 * compare original indices. m_State also serves as a first-activation flag for FirstNot and Both.
 * m_LastSelect carries the last original index between picks and between activations.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("关卡2/AI/随机选择执行")]
public class StageAIRandom : StageState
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
        /// 选择的项激活
        /// </summary>
        public StageGateTriggerArgsCombine[] OnAction;
    }

    protected const int StateActive = 0;
    /// <summary>
    /// 激活时调用
    /// </summary>
    public StageGateTriggerArgsCombine[] OnActive;

    /// <summary>
    /// 所有项
    /// </summary>
    public Item[] m_Items;

    /// <summary>
    /// 随机类型 
    /// </summary>
    public Type m_Type;

    /// <summary>
    /// 最后选中的items数量 
    /// </summary>
    public int m_SelectCount = 1;

    /// <summary>
    /// 首次不会出现的项 
    /// </summary>
    public int m_FirtNotIndex = -1;

    /// <summary>
    /// 上一次选中的项
    /// </summary>
    int m_LastSelect = -1;

    public override string GetGroup(string str)
    {
        return base.GetGroup("关卡2/AI/");
    }

    public override string GetTitle()
    {
        return "随机选择执行";
    }

    public override System.Collections.Generic.Dictionary<string, int> GetCmds()
    {
        System.Collections.Generic.Dictionary<string, int> cmds = new System.Collections.Generic.Dictionary<string, int>();
        cmds.Add("激活", StateActive);
        return cmds;
    }

    public override void Reset()
    {
        base.Reset();
        // Caps the selection count at the number of items, so m_Items must be assigned before
        // Reset. With a count of zero or less no item runs, but OnActive still fires.
        if (m_SelectCount > m_Items.Length)
        {
            m_SelectCount = m_Items.Length;
        }
    }

    public override bool Excute(StageGateTriggerArgs args)
    {
        if (!base.Excute(args))
        {
            return false;
        }

        if (args.State == StateActive)
        {
            // saveList loses each chosen entry so one activation never runs the same entry twice,
            // while srcList stays whole so IndexOf returns original indices. Item declares no
            // Equals, so IndexOf matches by reference.
            List<Item> saveList = new List<Item>(m_Items);
            List<Item> srcList = new List<Item>(m_Items);
            for (int i = 0; i < m_SelectCount; i++)
            {
                // Default pick, kept for None and for FirstNot after the first activation.
                int sel = UnityEngine.Random.Range(0, saveList.Count);
                int srcIndex;
                if (m_Type == Type.FirstNot)
                {
                    // m_State is set to 1 after the first activation, so FirstNot applies
                    // only to the first activation.
                    if (m_State != 1)
                    {
                        do
                        {
                            sel = UnityEngine.Random.Range(0, saveList.Count);
                            srcIndex = srcList.IndexOf(saveList[sel]);
                        }
                        while (srcIndex == m_FirtNotIndex && saveList.Count > 1);
                        m_State = 0;
                    }

                }
                else if (m_Type == Type.EachDiff)
                {
                    // Because m_LastSelect is updated on each pick and that pick is then removed,
                    // within one activation only the first pick is really constrained. Example:
                    // with items A, B, C and a last pick of B, the first pick rerolls until it
                    // gets A or C.
                    m_State = 0;
                    do
                    {
                        sel = UnityEngine.Random.Range(0, saveList.Count);
                        srcIndex = srcList.IndexOf(saveList[sel]);
                    }
                    while (m_LastSelect == srcIndex && saveList.Count > 1);
                    m_LastSelect = srcIndex;
                }
                else if (m_Type == Type.Both)
                {
                    if (m_State != 1)
                    {
                        do
                        {
                            sel = UnityEngine.Random.Range(0, saveList.Count);
                            srcIndex = srcList.IndexOf(saveList[sel]);
                        }
                        while ((m_LastSelect == srcIndex || srcIndex == m_FirtNotIndex) && saveList.Count > 1);
                        m_LastSelect = srcIndex;
                        m_State = 0;
                    }
                    else
                    {
                        do
                        {
                            sel = UnityEngine.Random.Range(0, saveList.Count);
                            srcIndex = srcList.IndexOf(saveList[sel]);
                        }
                        while (m_LastSelect == srcIndex && saveList.Count > 1);
                        m_LastSelect = srcIndex;
                    }
                }
                StageExParam.ExParam(saveList[sel].OnAction);
                // Removed after running, so later picks in this activation draw from the remaining
                // entries.
                saveList.RemoveAt(sel);
            }
            if (m_Type == Type.FirstNot || m_Type == Type.Both)
            {
                // Both uses the same flag to switch to its later-activation branch.
                m_State = 1;
            }

            //全部激活
            StageExParam.ExParam(OnActive);
        }

        return true;
    }
}
