/*
 * Loads first-kind NPC talk records from one text config, where each value is its own entry of the
 * loaded list, and finds records by ID with a linear scan. ReadData clears and refills DataList,
 * so it has to run before GetDataByID can find anything.
 */
using UnityEngine;
using System.Collections.Generic;
using NS_RoleBaseFun;
using UnityUtility;
public class NpcTalk_1_DataMan
{
    
    public List<Talk_1_Data> DataList = new List<Talk_1_Data>();

    /// <summary>
    /// Returns the first record with the ID or null; a later duplicate is never reached.
    /// </summary>
    public Talk_1_Data GetDataByID(int dataID)
    {
        for (int i = 0; i < DataList.Count; i++)
        {
            if (DataList[i].ID == dataID)
            {
                return DataList[i];
            }
        }
        return null;
    }
    public class LinkData
    {
        public string Str;
        public int LinkMoudleID;
        public int LinkDataID;
    }

    public class Talk_1_Data
    {
        public int ID;
        public string Str1;
        public string Name;
        public string HeadPathLeft;
        public string HeadPathRight;
        public List<LinkData> LinkDataList=new List<LinkData>();
        
    }

    public void ReadData()
    {
        DataList.Clear();
        List<string> strList = UtilityLoader.LoadConfText("conf/ScriptData/NpcTalk_1_Data");
        int i = 0;
        // Each record is ID, name, left and right head path, text, then a link count N followed by
        // N triples of text, module ID and data ID; a count of 2 consumes 6 more entries. A
        // non-number in a numeric slot, or a list that ends mid-record, throws and stops the load.
        while(i< strList.Count)
        {
            Talk_1_Data talk1Data = new Talk_1_Data();
            talk1Data.ID = System.Convert.ToInt32(strList[i]);
            i++;
            talk1Data.Name = strList[i];
            i++;
            talk1Data.HeadPathLeft = strList[i];
            i++;
            talk1Data.HeadPathRight = strList[i];
            i++;
            talk1Data.Str1 = strList[i];
            
            i++;
            int size = System.Convert.ToInt32(strList[i]);
            i++;
            for (int j = 0; j < size; j++)
            {
                LinkData linkData = new LinkData();
                linkData.Str =strList[i];
                i++;
                linkData.LinkMoudleID = System.Convert.ToInt32(strList[i]);
                i++;
                linkData.LinkDataID = System.Convert.ToInt32(strList[i]);
                i++;
                talk1Data.LinkDataList.Add(linkData);
            }
            DataList.Add(talk1Data);
        }
    }
}
