/*
 * Keeps each event's CEventInfo and a matching EventActionInterface under the same id. Both are
 * built at construction from the EventActionTable text config, or from EventScript.dt through
 * Load. Each action id is resolved through CActionManager, whose singleton is created on first
 * use. Ids it does not know are dropped, so an interface can hold fewer actions than its info
 * lists. Resolved actions are the shared instances from the action table, so the same Action can
 * run in several events.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityUtility;

public class EventActionManager : Singleton<EventActionManager>
{
    Dictionary<int, CEventInfo> m_mapEventInfo = new Dictionary<int, CEventInfo>();

    // 执行事件 通过管理工具里的每一项事件
    Dictionary<int, EventActionInterface> m_mapEventInterface = new Dictionary<int, EventActionInterface>();

    public EventActionManager()
    {
        TextLoad();
    }

    private EventActionInterface GetEvent(int key)
    {
        // A missing key gives null.
        if (m_mapEventInterface.ContainsKey(key))
        {
            return m_mapEventInterface[key];
        }
        return null;
    }

    // 判断是否当前的事件存在，在进入地图时触发
    public bool IsExistEvent(int key)
    {
        // Checks the info table; both loaders fill the interface table with the same keys.
        if(m_mapEventInfo.ContainsKey(key))
        {
            return true;
        }
        return false;
    }

    // 用来确定界面提示框的btn按钮是点击掉还是显示 为false 点击掉 
    public bool CheckEventActionType(int eventId, int type)
    {
        return false;
    }

    /// <summary>
    /// 执行事件
    /// </summary>
    public bool ExcuteEvent(int key, EventActionFactor eaf)
    {
        // A missing key or a null entry is logged as an error and the method returns false.
        if(m_mapEventInterface.ContainsKey(key))
        {
            EventActionInterface eventBA = GetEvent(key);
            if (eventBA == null)
            { 
                Debug.LogError("There is no Event " + key);
                return false;
            }
            Debug.Log(key + " event excute!");

            // The factor is forwarded unchanged to the interface.
            eventBA.Excute(eaf);
        }
        else
        {
            Debug.LogError("There is no Event " + key);
            return false;
        }
        return true;
    }

    public void Save()
    {
        CSerializer cs = new CSerializer();
        cs.BeginWrite();
        Save(cs);

        CFile file = new CFile(Application.dataPath + EventConfig.EVENT_DATA);
        file.WriteBytesAll(cs.GetWriteBytes());
        cs.EndWrite();
    }

    private void Save(CSerializer cs)
    {
        cs.Write(m_mapEventInfo.Count);

        foreach(KeyValuePair<int, CEventInfo> var in m_mapEventInfo)
        {
            // Each entry is written as its key followed by the info's own fields.
            cs.Write(var.Key);
            var.Value.Write(cs);
        }
    }

    public void Load()
    {
        CSerializer cs = new CSerializer();

        CFile file = new CFile(Application.dataPath + EventConfig.EVENT_DATA);
        cs.BeginRead(file.ReadBytesAll());

        Load(cs);

        cs.EndRead();
    }

    private void Load(CSerializer cs)
    {
        // Both tables are cleared, so a reload replaces earlier events instead of adding to them.
        m_mapEventInfo.Clear();
        m_mapEventInterface.Clear();

        int count = cs.ReadInt32();
        for(int i = 0; i < count; ++i)
        {
            // Save writes each entry's key before its info.
            cs.ReadInt32();
            CEventInfo ei = new CEventInfo();
            ei.Read(cs);
            // A repeated id is logged, and Dictionary.Add then throws ArgumentException for it.
            if (m_mapEventInfo.ContainsKey(ei.Id))
            {
                Debug.LogError("AlReady has the Id" + ei.Id);
            }
            m_mapEventInfo.Add(ei.Id, ei);

            // 创建交互类型
            EventActionInterface eventBA = new EventActionInterface();
            // Preparatory ids are resolved before main ids, and each list keeps its order. An id
            // with no action is skipped without a log.
            foreach(int id in ei.GetActionPre())
            {
                Action action = CActionManager.GetInstance().GetAction(id);
                if(action != null)
                {
                    eventBA.AddActionPre(action);
                }
            }

            foreach (int id in ei.GetAction())
            {
                Action action = CActionManager.GetInstance().GetAction(id);
                if (action != null)
                {
                    eventBA.AddAction(action);
                }
            }

            if (m_mapEventInterface.ContainsKey(ei.Id))
            {
                Debug.LogError("AlReady has the Id" + ei.Id);
            }
            m_mapEventInterface.Add(ei.Id, eventBA);

        }
    }

    public void TextLoad()
    {
        List<string> list = UtilityLoader.LoadConfText(EventConfig.EVENT_TEXT_DATA);
        int index = 0;
        m_mapEventInfo.Clear();
        m_mapEventInterface.Clear();

        // Records are read back to back until the list is used up, and each CEventInfo.TextRead
        // moves index past one record.
        while (index < list.Count)
        {
            CEventInfo ei = new CEventInfo();
            ei.TextRead(list, ref index);
            if (m_mapEventInfo.ContainsKey(ei.Id))
            {
                Debug.LogError("AlReady has the Id" + ei.Id);
            }
            m_mapEventInfo.Add(ei.Id, ei);

            // 创建交互类
            EventActionInterface eventBA = new EventActionInterface();
            // Resolution works as in Load: unknown action ids are skipped.
            foreach (int id in ei.GetActionPre())
            {
                Action action = CActionManager.GetInstance().GetAction(id);
                if (action != null)
                {
                    eventBA.AddActionPre(action);
                }
            }

            foreach (int id in ei.GetAction())
            {
                Action action = CActionManager.GetInstance().GetAction(id);
                if (action != null)
                {
                    eventBA.AddAction(action);
                }
            }

            if (m_mapEventInterface.ContainsKey(ei.Id))
            {
                Debug.LogError("AlReady has the Id" + ei.Id);
            }
            m_mapEventInterface.Add(ei.Id, eventBA);
        }

    }
}
