/*
 * Loads the slow-motion table once when the object is built and looks entries up by id. The
 * loader's list is read as one flat run of cells, four per record: id, scale, time and priority.
 * Data.ReadData consumes them in that order by advancing a shared index.
 */
using NS_RoleBaseFun;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityUtility;

public class BulletTimeData : Singleton<BulletTimeData>
{
    private const String CONFIG_PATH = "conf/AttackAndHurt/BulletTime";

    private Dictionary<int, Data> timeData = new Dictionary<int, Data>();

    public BulletTimeData()
    {
        ReadConfig();
    }

    public Data GetShockData(int id)
    {
        if (timeData.ContainsKey(id))
        {
            return timeData[id];
        }
        return null;
    }

    private void ReadConfig()
    {
        List<String> infoList = UtilityLoader.LoadConfText(CONFIG_PATH);
        if (infoList.Count <= 0)
        {
            return;
        }
        int index = 0;
        // Each pass consumes exactly four entries. A trailing partial record throws on indexing,
        // and a repeated id makes Add throw.
        while (index < infoList.Count)
        {
            Data data = new Data();
            data.ReadData(infoList, ref index);
            timeData.Add(data.ID, data);
        }
    }

    public class Data
    {
        public Data() { }

        public int ID { get; private set; }

        public float Scale { get; private set; }

        public float Time { get; private set; }

        // 优先级
        public int Priority { get; private set; }

        public void ReadData(List<String> infoList, ref int index)
        {
            this.ID = int.Parse(infoList[index++]);
            this.Scale = float.Parse(infoList[index++]);
            this.Time = float.Parse(infoList[index++]);
            this.Priority = int.Parse(infoList[index++]);
        }
    }

}
