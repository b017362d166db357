/*
 * Loads timed dialogue lines once at construction and groups them by id, so one id can hold
 * several lines. Records come from the loader as a flat list of cells, four per record.
 * Data.ReadData parses them through a shared index.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityUtility;

public class DialogData : Singleton<DialogData>
{
    private const String CONFIG_PATH = "conf/DialogData"; 

    private Dictionary<int, List<Data>> dialogData = new Dictionary<int, List<Data>>();

    public DialogData()
    {
        this.ReadData();
    }

    public List<Data> GetDialogData(int id)
    {
        if (!dialogData.ContainsKey(id))
        {
            return null;
        }
        // Returns the stored list itself, so changes made by a caller alter the table.
        return dialogData[id];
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
            // Rows with a repeated id are appended to the existing list in file order instead of
            // being rejected.
            if (!dialogData.ContainsKey(data.ID))
            {
                List<Data> dataList = new List<Data>();
                dataList.Add(data);
                dialogData.Add(data.ID, dataList);
            }
            else
            {
                dialogData[data.ID].Add(data);
            }
        }
    }

    public class Data
    {
        public Data() { }

        public int ID { get; private set; }
        public String Content { get; private set; }
        public float StartTime { get; private set; }
        public float LastTime { get; private set; }

        public void ReadData(List<String> infoList, ref int index)
        {
            this.ID = int.Parse(infoList[index++]);
            this.StartTime = float.Parse(infoList[index++]);
            this.LastTime = float.Parse(infoList[index++]);
            // Content is read last, so the column order is id, StartTime, LastTime, then Content.
            this.Content = infoList[index++];
        }
    }

}
