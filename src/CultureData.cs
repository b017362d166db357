/*
 * Reads the culture table once, at construction, into a dictionary keyed by ID. GetData returns
 * null for unknown IDs, and an empty table leaves the dictionary empty. Records are consumed in
 * sequence from a flat token list through a shared index, and each one lists up to three linked
 * achievement IDs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityUtility;


//CultureData.conf的内存对象
public class CultureData : Singleton<CultureData>
{
    const string CONFIG_PATH = "conf/Note/CultureData";

    Dictionary<int, Data> cultureData = new Dictionary<int, Data>();

    public Dictionary<int, Data> DATA
    {
        get { return cultureData; }
    }

    public CultureData()
	{
		ReadConfig();
	}

    public Data GetData(int id)
    {
       if (cultureData.ContainsKey(id))
       {
          return cultureData[id];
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
			// A repeated ID makes Dictionary.Add throw.
			cultureData.Add(data.ID, data);
		}
	}

    public class Data
    {
        private int[] achievementID = new int[0];

        public Data()
        {
        	
        }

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

        public int[] AchievementID
        {
            get { return achievementID; }
        }

        /// <summary>
        /// Not set while reading, so it starts false.
        /// </summary>
        public bool Active
        {
            get;
            set;
        }
		
		/// <summary>
		/// Each record takes exactly eight tokens: five fields, then three achievement slots.
		/// </summary>
		public void ReadConfig(List<string> infoList, ref int index)
		{
				ID = int.Parse(infoList[index++]);
				Type = int.Parse(infoList[index++]);
				Name = infoList[index++];
				Description = infoList[index++];
                ImagePath = infoList[index++];

                List<int> id = new List<int>();
                for (int i = 0; i < 3; i++)
                {
                    int temp = int.Parse(infoList[index++]);
                    // Negative slots are dropped, so slots 12, -1, 30 give AchievementID [12, 30].
                    if (temp >= 0)
                    {
                        id.Add(temp);
                    }
                }
                achievementID = id.ToArray();
        }
    }
}
