/*
 * Builds a table of Action objects keyed by id at construction by reading the ActionTable config.
 * Each action is created through CActionFactory from its type number and then parses its own
 * fields. Save writes the count and each action's binary form to ActionScript.dt under the data
 * path. Event tables resolve their action ids through this table.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityUtility;

//动作factory
//动作manager

public class CActionManager : Singleton<CActionManager>
{
    Dictionary<int, Action> m_mapActions = new Dictionary<int,Action>();

    public CActionManager()
    {
        TextLoad();
    }

    public Action GetAction(int id)
    {
        // Unknown ids give null, and the event loaders skip null results.
        if (m_mapActions.ContainsKey(id))
        {
            return m_mapActions[id];
        }
        return null;
    }

    public void Load()
    {
        CSerializer cs = new CSerializer();
      
        CFile file = new CFile(Application.dataPath + "/Data/ActionScript.dt");
        cs.BeginRead(file.ReadBytesAll());

        Load(cs);

        cs.EndRead();
    }

    private void Load(CSerializer cs)
    {

    }

    public void Save()
    {
        CSerializer cs = new CSerializer();
        cs.BeginWrite();
        Save(cs);

        CFile file = new CFile(Application.dataPath + "/Data/ActionScript.dt");
        file.WriteBytesAll(cs.GetWriteBytes());
        cs.EndWrite();
    }

    private void Save(CSerializer cs)
    {
        // Only the count and each action's own data are written; the dictionary keys are not.
        cs.Write(m_mapActions.Count);

        foreach (KeyValuePair<int, Action> var in m_mapActions)
        {
            (var.Value).Write(cs);
        }
    }

    public void TextLoad()
    {
        List<string> list = UtilityLoader.LoadConfText("conf/DataFile/ActionTable");
        int index = 0;

        m_mapActions.Clear();
        while (index < list.Count)
        {
            // Each record begins with the id, one skipped field and the type. When the factory
            // returns an action, one more field is skipped before the action reads its own data.
            int id = System.Convert.ToInt32(list[index++]);
            index++;

            int type = System.Convert.ToInt32(list[index++]);

            Action a = Singleton<CActionFactory>.GetInstance().Create(type);
            if (a != null)
            {
                index++;
                a.TextRead(list, ref index);
                m_mapActions.Add(id, a);
            }
        }

    }

}
