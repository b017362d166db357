/*
 * Reads the character showcase table once, at construction, into a dictionary keyed by ID, with a
 * lookup that returns null for unknown IDs. Each entry holds stats, an image path, four
 * description pages and a skill text. It also keeps an Index that selects the current description
 * page. Callers can set Index freely, and GetCurrentDes pulls it back into range when read.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityUtility;

public class RoleDisplayData : Singleton<RoleDisplayData>
{
    const string CONFIG_PATH = "conf/Note/RoleShowData";

    Dictionary<int, Data> DisplayData = new Dictionary<int, Data>();

    public Dictionary<int, Data> DATA
    {
        get { return DisplayData; }
    }
    public RoleDisplayData()
	{
		ReadConfig();
	}

    public Data GetRoleDisplayData(int id)
    {
       if (DisplayData.ContainsKey(id))
       {
          return DisplayData[id];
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
			DisplayData.Add(data.ID, data);
		}
	}

    public class Data
    {
        public Data()
        {
        	
        }
        /// <summary>
        /// Index is clamped and written back: with four pages, an Index of 7 becomes 3 and -2
        /// becomes 0. Before ReadConfig runs, Description is null and the result is an empty
        /// string.
        /// </summary>
        public string GetCurrentDes()
        {
            if (Description == null || Description.Length == 0)
            {
                return string.Empty;
            }
            Index = Mathf.Clamp(Index, 0, Description.Length - 1);
            return Description[Index];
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

        public int HpValue
        {
            get; private set;
        }



        public int MpValue
        {
            get; private set;
        }

        public string ImagePath
        {
            get; private set;
        }
		
		public string[] Description
        {
            get; private set;
        }

        public string Skill
        {
            get; private set;
        }
		
		/// <summary>
		/// Not bounded on assignment; only GetCurrentDes clamps it.
		/// </summary>
		public int Index
        {
            get; set;
        }

        public bool Active
        {
            get;
            set;
        }

        /// <summary>
        /// Each record takes exactly eleven tokens: six fields, four description pages passed
        /// through ConvertSpace, and the skill text.
        /// </summary>
        public void ReadConfig(List<string> infoList, ref int index)
        {
            ID = int.Parse(infoList[index++]);
            Type = int.Parse(infoList[index++]);
            Name = infoList[index++];
            HpValue = int.Parse(infoList[index++]);
            MpValue = int.Parse(infoList[index++]);
            ImagePath = infoList[index++];
            string temp = infoList[index++];
            temp = UtilityFunction.ConvertSpace(temp);
            string temp3 = infoList[index++];
            temp3 = UtilityFunction.ConvertSpace(temp3);
            string temp4 = infoList[index++];
            temp4 = UtilityFunction.ConvertSpace(temp4);
            string temp5 = infoList[index++];
            temp5 = UtilityFunction.ConvertSpace(temp5);
            Description = new string[] { temp, temp3, temp4, temp5 };
            temp = infoList[index++];
            // Any skill text beginning with "null" is stored as an empty string.
            Skill = temp.StartsWith("null") ? string.Empty : temp;
        }
    }
}
