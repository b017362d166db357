/*
 * Holds the data side of events. CEventInfo keeps an event's id, name and two ordered lists of
 * action ids, preparatory and main, read from text or binary. EventActionInterface holds the
 * resolved Action objects and runs them. EventActionFactor bundles the role and number that
 * triggered an event and is passed into execution. EventConfig gives the file paths and the fixed
 * number of action slots per text record.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityUtility;

/// <summary>
/// 触发事件过程中所要用到的因子
/// </summary>
public class EventActionFactor
{
    // 触发事件的角色
    Role m_cRole;

    // 触发事件的数值
    int   m_iValue;

    public EventActionFactor()
    {

    }

    public EventActionFactor(Role role, int value)
    {
        // The role and value are stored as given, and a null role is kept.
        m_cRole = role;
        m_iValue = value;
    }

    public Role GetRole()
    {
        return m_cRole;
    }

    public int GetValue()
    {
        return m_iValue;
    }
}

public class EventConfig
{

    public const string EVENT_DATA      = "/Data/EventScript.dt";       // 事件数据

    public const string EVENT_TEXT_DATA = "conf/DataFile/EventActionTable"; // 事件数据

    /// <summary>
    /// CEventInfo.TextRead reads exactly this many preparatory ids and this many main ids per
    /// record.
    /// </summary>
    public const int    EVENT_ACTION_COUNT = 5;                        // 应该与广播最大数目相等
}

/// <summary>
/// 事件工厂
/// </summary>
public class CEventFactory : Singleton<CEventFactory>
{

    public CEventFactory()
    {

    }

    /// <summary>
    /// 创建事件信息
    /// </summary>
    public CEventInfo Create(int id, string name)
    {
        // Each call returns a new object; nothing is cached or registered.
        CEventInfo event_info = new CEventInfo(id, name);

        return event_info;
    }

    public CEventInfo Create()
    {
        CEventInfo event_info = new CEventInfo();

        return event_info;
    }
}

public class CEventInfo
{
    public int m_iId;
    public string m_strName;

    // 开始每个过程前，要执行的动作
    public List<int> m_lstActionPre = new List<int>();

    // 每个过程所要执行的动作
    public List<int> m_lstAction = new List<int>();

    public CEventInfo()
    {
        m_lstAction.Clear();
        m_lstActionPre.Clear();
    }
    public CEventInfo(int id, string name)
    {
        m_lstAction.Clear();
        m_lstActionPre.Clear();
        m_iId = id;
        m_strName = name;
    }

    public int Id
    {
        get
        {
            return m_iId;
        }
    }

    public string Name
    {
        get
        {
            return m_strName;
        }
    }

    /// <summary>
    /// 得到预备行为索引
    /// </summary>
    public List<int> GetActionPre()
    {
        // Returns the live list rather than a copy, so a caller's changes alter this event.
        return m_lstActionPre;
    }

    /// <summary>
    /// 得到行为索引
    /// </summary>
    public List<int> GetAction()
    {
        return m_lstAction;
    }

    /// <summary>
    /// 得到预动作id
    /// </summary>
    public int GetActionPreId(int index)
    {
        if(index >= 0 && index < m_lstActionPre.Count)
        {
            return m_lstActionPre[index];
        }
        return 0;
    }

    /// <summary>
    /// 得到动作id
    /// </summary>
    public int GetActionId(int index)
    {
        // Out-of-range indices, including negative ones, give 0. For example, with the five ids
        // from a text record, GetActionId(5) returns 0.
        if (index >= 0 && index < m_lstAction.Count)
        {
            return m_lstAction[index];
        }
        return 0;
    }

    /// <summary>
    /// The layout is id, name, preparatory count, preparatory ids, main count, main ids, and Read
    /// consumes it in the same order.
    /// </summary>
    public void Write(CSerializer cs)
    {
        cs.Write(m_iId);
        cs.Write(m_strName);

        cs.Write(m_lstActionPre.Count);
        for (int i = 0; i < m_lstActionPre.Count; ++i)
        {
            cs.Write(m_lstActionPre[i]);
        }

        cs.Write(m_lstAction.Count);
        for (int i = 0; i < m_lstAction.Count; ++i)
        {
            cs.Write(m_lstAction[i]);
        }
    }

    public void Read(CSerializer cs)
    {
        // Clearing first makes a repeated Read replace the lists rather than append to them.
        m_lstActionPre.Clear();
        m_lstAction.Clear();

        m_iId = cs.ReadInt32();
        m_strName = cs.ReadStr();

        int count = cs.ReadInt32();
        for (int i = 0; i < count; ++i)
        {
            int iActionPreId = cs.ReadInt32();
            m_lstActionPre.Add(iActionPreId);
        }

        count = cs.ReadInt32();
        for (int i = 0; i < count; ++i)
        {
            int iActionId = cs.ReadInt32();
            m_lstAction.Add(iActionId);
        }

    }
    /// <summary>
    /// A text record is always 2 + 2 × EVENT_ACTION_COUNT strings, which is 12 with the count of 5:
    /// id, name, five preparatory ids and five main ids. The shared index moves past all of them.
    /// </summary>
    public void TextRead(System.Collections.Generic.List<string> infoList, ref int index)
    {
        m_lstActionPre.Clear();
        m_lstAction.Clear();

        m_iId = System.Convert.ToInt32(infoList[index++]);

        m_strName = new string(infoList[index++].ToCharArray());

        int count = EventConfig.EVENT_ACTION_COUNT;
        for (int i = 0; i < count; ++i)
        {
            int iActionPreId = System.Convert.ToInt32(infoList[index++]);
            m_lstActionPre.Add(iActionPreId);
        }

        for (int i = 0; i < count; ++i)
        {
            int iActionId = System.Convert.ToInt32(infoList[index++]);
            m_lstAction.Add(iActionId);
        }
    }

}

/// <summary>
/// Runs an event by calling Do on every preparatory action in insertion order and then on every
/// main action.
/// </summary>
public class EventActionInterface
{
    // 预备动作
    List<Action> m_lstActionPre = new List<Action>();

    // 执行行为
    List<Action>    m_lstAction = new List<Action>();

    public EventActionInterface()
    {
        m_lstAction.Clear();
        m_lstActionPre.Clear();
    }

    public void AddAction(Action ia)
    {
        m_lstAction.Add(ia);
    }

    public void AddActionPre(Action ia)
    {
        m_lstActionPre.Add(ia);
    }

    /// <summary>
    /// 执行行为
    /// </summary>
    public void Excute(EventActionFactor eaf)
    {
        // 进行前期动作
        for(int i = 0; i < m_lstActionPre.Count; ++i)
        {
            if(m_lstActionPre[i] == null)
            {
                Debug.LogError("Event Interface Error");
                continue;
            }
            // All preparatory actions finish their Do before any main action starts, because the
            // two loops run one after the other.
            m_lstActionPre[i].Do();
        }

        // 执行动作
        for(int i = 0; i < m_lstAction.Count; ++i)
        {
            if (m_lstAction[i] == null)
            {
                Debug.LogError("Event Interface Error");
                continue;
            }
            m_lstAction[i].Do();
        }
    }
}
