/*
 * Loads multi-step NPC animation rows from the NpcTalk_MultiAni config and looks them up by ID.
 * Each row has a short header followed by one animation and wrap pair per step. ReadTextInf clears
 * and rebuilds the list, so call it before GetDataByID.
 */
using System;
using System.Collections.Generic;
using UnityUtility;
using UnityEngine;

public class NpcTalk_MultiAniMan
{
    public List<Talk_MultiAni> DataList = new List<Talk_MultiAni>();
    static int Index;
    public class Talk_MultiAni
    {
        public int ID;
        public string Name;
        public int Type;
        public int MonsterID;
        public int GlobalCount;
        /// <summary>
        /// AniArr[i] and AniWrap[i] together describe step i, and both arrays have length
        /// GlobalCount.
        /// </summary>
        public int[] AniArr;
        public int[] AniWrap;
        public Color color;
    };
    static bool Text = true;

    /// <summary>
    /// Returns the first row whose ID matches, or null.
    /// </summary>
    public Talk_MultiAni GetDataByID(int dataID)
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
        List<string> tempMail = NS_RoleBaseFun.RoleBaseFun.LoadConfInAssets("ScriptData/NpcTalk_MultiAni"); 
        foreach (string text in tempMail) 
        {
            string[] newText = text.Split(CacheData.separator);
            Talk_MultiAni temp = new Talk_MultiAni();
            if (NpcTalk_MultiAniMan.Text)
            {
                NpcTalk_MultiAniMan.Index = newText.Length;
                NpcTalk_MultiAniMan.Text = false;
            }
            // Five header fields come first, then one animation/wrap pair per step, so GlobalCount
            // 3 needs 11 fields. A short row throws IndexOutOfRangeException, and a non-numeric
            // field throws FormatException. Either one stops the load, so the remaining rows are
            // not added.
            int Count = 0;
            temp.ID = Convert.ToInt32(newText[Count++]);
            temp.Name = newText[Count++];
            temp.Type = Convert.ToInt32(newText[Count++]);
            temp.MonsterID = Convert.ToInt32(newText[Count++]);
            temp.GlobalCount = Convert.ToInt32(newText[Count++]);
            temp.AniArr = new int[temp.GlobalCount];
            temp.AniWrap = new int[temp.GlobalCount];
            for (int i = 0; i < temp.GlobalCount; i++)
            {
                temp.AniArr[i] = Convert.ToInt32(newText[Count++]);
                temp.AniWrap[i] = Convert.ToInt32(newText[Count++]);
            }
            DataList.Add(temp);
        }
    }
};
