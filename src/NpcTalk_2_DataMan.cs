/*
 * Loads second-kind NPC talk records from a config in assets, one record per line with fields
 * split by CacheData.separator, into DataList for lookup by ID. The static Index and Text are
 * shared by all instances: the first line ever parsed sets the field count that later lines are
 * compared with. Lines whose count differs are logged with their length and ID but still parsed.
 */
using UnityEngine;
using System.Collections.Generic;
using NS_RoleBaseFun;

public class NpcTalk_2_DataMan
{

    public List<Talk_2_Data> DataList = new List<Talk_2_Data>();

    /// <summary>
    /// Linear scan that returns the first match, or null.
    /// </summary>
    public Talk_2_Data GetDataByID(int dataID)
    {
        for (int i = 0; i < DataList.Count; i++)
        {
            if (DataList[i].ID==dataID)
            {
                return DataList[i];
            }
        }
        return null;
    }

    public class Talk_2_Data
    {
        public int ID;
        public string Name;
        public string PathNameLeft;
        public string PathNameRight;
        public int Type;
        public Color color;
        public string Str2;
        public int MonsterID;
        public int LinkMoudleID;
        public int LinkDataID;
        public int SoundID;
        public int AniIndex;
        public int AniWrap;
        public int FaceName;
        public int EndAniID;
        public int EndFaceName;
        /// <summary>
        /// Stays -1 when a line has no 16th field.
        /// </summary>
        public int fSpeedRotation = -1;
        public Quaternion  srcRotation = Quaternion.identity;
    }

    private static int Index;
    /// <summary>
    /// Because this is static, the reference count is taken once per run, and a second ReadTextInf
    /// keeps comparing against the first line it ever saw.
    /// </summary>
    private static bool Text=true;

    public void ReadTextInf()
	{
		DataList.Clear();
        List<string> strList = RoleBaseFun.LoadConfInAssets("ScriptData/NpcTalk_2_Data");

        // A line needs at least 15 fields (indices 0..14); fewer fields throw an index error, and
        // a non-number in a numeric field throws FormatException, ending the load. ReadTextInf
        // leaves color and srcRotation at their defaults.
        foreach (string strItem in strList)
        {
            string[] strItems = strItem.Split(CacheData.separator);
            Talk_2_Data talk2Data = new Talk_2_Data();
            if (Text)
            {
                Index = strItems.Length;
                Text = false;
            }
            if (Index != strItems.Length)
            {
                Debug.Log("Length: " + strItems.Length);
            }
            int i = 0;
            talk2Data.ID = System.Convert.ToInt32(strItems[i]);
            if(Index != strItems.Length)
            {
                Debug.Log("ID: " + talk2Data.ID);
            }
            i++;
            talk2Data.Name = strItems[i];
            i++;
            talk2Data.PathNameLeft = strItems[i];
            i++;
            talk2Data.PathNameRight = strItems[i];
            i++;
            talk2Data.Type = System.Convert.ToInt32(strItems[i]);
            i++;
            talk2Data.MonsterID = System.Convert.ToInt32(strItems[i]);
			i++;
			talk2Data.Str2 = strItems[i];
			i++;
            talk2Data.LinkMoudleID=System.Convert.ToInt32(strItems[i]);
			i++;
            talk2Data.LinkDataID = System.Convert.ToInt32(strItems[i]);
			
			i++;
			talk2Data.SoundID = System.Convert.ToInt32(strItems[i]);
			i++;
			talk2Data.AniIndex = System.Convert.ToInt32(strItems[i]);
			i++;
			talk2Data.AniWrap = System.Convert.ToInt32(strItems[i]);
			i++;
			talk2Data.FaceName = System.Convert.ToInt32(strItems[i]);
			i++;
			talk2Data.EndAniID = System.Convert.ToInt32(strItems[i]);
			i++;
			talk2Data.EndFaceName = System.Convert.ToInt32(strItems[i]);
			i++;
			// The 16th field is optional.
			if(i<strItems.Length)
			{
				talk2Data.fSpeedRotation = System.Convert.ToInt32(strItems[i]);
			}
            DataList.Add(talk2Data);

        }
    }
}
