/*
 * Loads NPC dialogue rows from the NpcTalk_3_Data config into a list of Talk_3_Data and serves
 * lookups by ID. ReadTextInf must run before GetDataByID. It clears and rebuilds the whole list,
 * and each row holds a fixed header followed by a variable number of per-line groups.
 */
using System;
using System.Collections.Generic;
using UnityUtility;
using UnityEngine;

public class NpcTalk_3_DataMan
{
    public List<Talk_3_Data> DataList = new List<Talk_3_Data>();
    /// <summary>
    /// Static, so it is shared by all instances. The Text flag lets only the first row ever parsed
    /// in the process record its field count here.
    /// </summary>
    static int Index;
    public class Talk_3_Data
    {
        public int ID;
        public string Name;
        public string PathNameLeft;
        public string PathNameRight;
        public int Type;
        public int MonsterID;
        public int LinkMoudleID;
        public int LinkDataID;
        public int EndAniID;
        public int EndFaceName;

        public int GlobalCount;
        /// <summary>
        /// TextArr and the five int arrays below are parallel, each of length GlobalCount. Index i
        /// holds the text, animation, animation wrap, face, face wrap and sound of dialogue line i.
        /// </summary>
        public string[] TextArr;
        public int[] AniArr;
        public int[] AniWrap;
        public int[] FaceArr;
        public int[] FaceWrap;
        public int[] SoundArr;



        public Color color;
    };
    static bool Text = true;

    /// <summary>
    /// Linear search that returns the first row with a matching ID. It returns null when nothing
    /// matches or when ReadTextInf has not run.
    /// </summary>
    public Talk_3_Data GetDataByID(int dataID)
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

    public void ReadTextInf()
    {
        DataList.Clear();
        List<string> tempMail = NS_RoleBaseFun.RoleBaseFun.LoadConfInAssets("ScriptData/NpcTalk_3_Data"); 
        foreach (string text in tempMail) 
        {
            string[] newText = text.Split(CacheData.separator);
            Talk_3_Data temp = new Talk_3_Data();
            if (NpcTalk_3_DataMan.Text)
            {
                NpcTalk_3_DataMan.Index = newText.Length;
                NpcTalk_3_DataMan.Text = false;
            }
            // Fields are read strictly in order: 11 header fields, then six per dialogue line, so
            // a row with GlobalCount 2 needs 23 fields. A shorter row throws
            // IndexOutOfRangeException. A blank or non-numeric field where a number is expected
            // throws FormatException. Either one aborts the load, and only the rows added before
            // it are kept.
            int Count = 0;
            temp.ID = Convert.ToInt32(newText[Count++]);
            temp.Name = newText[Count++];

            temp.PathNameLeft = newText[Count++];
            temp.PathNameRight = newText[Count++];

            temp.Type = Convert.ToInt32(newText[Count++]);
            temp.MonsterID = Convert.ToInt32(newText[Count++]);
            temp.LinkMoudleID = Convert.ToInt32(newText[Count++]);
            temp.LinkDataID = Convert.ToInt32(newText[Count++]);
            temp.EndAniID = Convert.ToInt32(newText[Count++]);
            temp.EndFaceName = Convert.ToInt32(newText[Count++]);
            temp.GlobalCount = Convert.ToInt32(newText[Count++]);
            // The arrays are sized from the row's own count. GlobalCount 0 gives empty arrays and
            // reads no per-line fields.
            temp.TextArr = new string[temp.GlobalCount];
            temp.AniArr = new int[temp.GlobalCount];
            temp.AniWrap = new int[temp.GlobalCount];
            temp.FaceArr = new int[temp.GlobalCount];
            temp.FaceWrap = new int[temp.GlobalCount];
            temp.SoundArr = new int[temp.GlobalCount];
            for (int i = 0; i < temp.GlobalCount; i++)
            {
                temp.TextArr[i] = newText[Count++];
                temp.AniArr[i] = Convert.ToInt32(newText[Count++]);
                temp.AniWrap[i] = Convert.ToInt32(newText[Count++]);
                temp.FaceArr[i] = Convert.ToInt32(newText[Count++]);
                temp.FaceWrap[i] = Convert.ToInt32(newText[Count++]);
                temp.SoundArr[i] = Convert.ToInt32(newText[Count++]);
            }
            DataList.Add(temp);
        }
    }
};
