/*
 * Reads the guide table once, at construction, into a dictionary keyed by ID, with a lookup that
 * returns null for unknown IDs. Each record takes exactly five tokens from the flat list, read in
 * order through a shared index. One missing field therefore shifts every later record.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityUtility;


//GuidData.conf的内存对象
public class GuidData : Singleton<GuidData>
{
    const string CONFIG_PATH = "conf/Note/GuidData";

    Dictionary<int, Data> guidData = new Dictionary<int, Data>();

    public Dictionary<int, Data> DATA
    {
        get { return guidData; }
    }

    public GuidData()
	{
		ReadConfig();
	}

    public Data GetData(int id)
    {
       if (guidData.ContainsKey(id))
       {
          return guidData[id];
       }
       return null;
    }
	
	//初始化表格的内存对象
	private void ReadConfig()
	{
		List<string> info = UnityUtility.UtilityLoader.LoadConfText(CONFIG_PATH);
		if(info.Count <= 0)
		{
			return;
		}
		
		int i = 0;
		while(i < info.Count)
		{
			Data data = new Data();
			data.ReadConfig(info, ref i);
			// A repeated ID makes Dictionary.Add throw and stops the load. An empty table leaves
			// the dictionary empty.
			guidData.Add(data.ID, data);
		}
	}

    public class Data
    {

		public int ID
		{
			get; private set;
		}

        public int Type
		{
			get; private set;
		}
		
		public string Name
		{
			get; private set;
		}
		
		public string Description
		{
			get; private set;
		}

        public string ImagePath
        {
            get; private set;
        }
		
		public void ReadConfig(List<string> infoList, ref int index)
		{
				ID = int.Parse(infoList[index++]);
                Type = int.Parse(infoList[index++]);
				Name = infoList[index++];
				Description = infoList[index++];
                ImagePath = infoList[index++];
        }
    }
}
