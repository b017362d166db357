/*
 * Loads the monster death-rule table once at construction and returns entries by id, or null when
 * absent. The loader's list is treated as one flat run of cells, seven per record. Data.ReadData
 * consumes them in declaration order while advancing a shared index. A repeated id makes
 * Dictionary.Add throw.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityUtility;
public class DieRuleData : Singleton<DieRuleData>
{
    private const String CONFIG_PATH = "conf/MonsterDieRule";

    private Dictionary<int, Data> dieRuleData = new Dictionary<int, Data>();

    public DieRuleData()
    {
        this.ReadData();
    }

    public Data GetData(int id)
    {
        if (dieRuleData.ContainsKey(id))
        {
            return dieRuleData[id];
        }
        return null;
    }

    private void ReadData()
    {
        List<String> infoList = UtilityLoader.LoadConfText(CONFIG_PATH);
        if (infoList.Count <= 0)
        {
            return;
        }

        int index = 0;
        while (index < infoList.Count)
        {
            Data data = new Data();
            data.ReadData(infoList, ref index);
            dieRuleData.Add(data.ID, data);
        }
    }
    public class Data
    {
        public Data() { }

        public int ID { get; private set; }

        //遗留存在时间
        public float BodyStayTime { get; private set; }

        //死亡动作编号
        public int DefaultDieBev { get; private set; }

        // 碎块分离力度
        public float BreakForce { get; private set; }

        // 是否物理碎块
        public bool IsPhyBreak { get; private set; }

        // 碎块整体飞行力度
        public float FlyForce { get; private set; }

        public int DieAniIndex { get; private set; }

        public void ReadData(List<String> infoList, ref int index)
        {
            // A short final record throws on indexing, and a non-numeric cell makes Parse throw,
            // which stops the load.
            this.ID = int.Parse(infoList[index++]);
            this.BodyStayTime = float.Parse(infoList[index++]);
            this.DefaultDieBev = int.Parse(infoList[index++]);
            this.BreakForce = float.Parse(infoList[index++]);
            // Only a cell beginning with the uppercase text TRUE counts as true. A cell of true, 1
            // or anything else is read as false.
            this.IsPhyBreak = infoList[index++].StartsWith("TRUE") ? true : false;
            this.FlyForce = float.Parse(infoList[index++]);
            this.DieAniIndex = int.Parse(infoList[index++]);
        }
    }
}
