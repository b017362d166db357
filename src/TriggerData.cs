/*
 * Loads trigger script rows from the TriggerData config. Each row gives an ID, a count, and that
 * many raw string arguments, stored as objects. ReadData clears and rebuilds TriggerArr, and
 * GetDataByID returns the first match or null.
 */
using System;
using System.Collections.Generic;
using NS_RoleBaseFun;
using UnityUtility;

public class TriggerData
{
    public class TriggerSriptData
    {
        public int ID;
        public int Count;
        public List<System.Object> SriptData = new List<System.Object>();

    };
    public List<TriggerSriptData> TriggerArr = new List<TriggerSriptData>();
    public TriggerSriptData GetDataByID(int dataID)
    {
        for (int i = 0; i < TriggerArr.Count; i++)
        {
            if (TriggerArr[i].ID == dataID)
            {
                return TriggerArr[i];
            }
        }
        return null;
    }

    /// <summary>
    /// 读取触发器数据
    /// </summary>
    public void ReadData()
    {
        TriggerArr.Clear();
        List<string> tempMail = RoleBaseFun.LoadConfInAssets("ScriptData/TriggerData"); 
        foreach (string text in tempMail)
        {
            // Blank lines are skipped; any other line must parse.
            if (text.Length == 0)//空行就跳过
                continue;
            string[] newText = text.Split(CacheData.separator);
            int Count = 0;
            TriggerSriptData _data = new TriggerSriptData();
            // Fields "7", "2", "a", "b" give ID 7 with arguments a and b. Extra trailing fields
            // are ignored. Too few fields throw IndexOutOfRangeException, and a non-numeric ID or
            // count throws FormatException.
            _data.ID = Convert.ToInt32(newText[Count]); Count++;
            _data.Count = Convert.ToInt32(newText[Count]); Count++;
            for (int i = 0; i < _data.Count; i++)
            {
                _data.SriptData.Add(newText[Count]);
                Count++;
            }
            TriggerArr.Add(_data);
        }
    }
};
