/*
 * Builds a singleton table of worn effects keyed by ID, read once from conf/WearEffectConfig in
 * the constructor. The text is a flat list of lines consumed five at a time, one record each: the
 * ID, then combined strings for effect resource IDs, bone names, position offsets and angle
 * offsets, each parsed by UtilityStringData. GetWearEffectData returns the matching record, or
 * null when the ID is unknown.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityUtility;

public class WearEffectInfo : Singleton<WearEffectInfo>
{
    private const string CONFIG_PATH = "conf/WearEffectConfig";
    /// <summary>
    /// 数据
    /// </summary>
    private Dictionary<ulong, Data> wearEffectInfo= new Dictionary<ulong, Data>();

    public WearEffectInfo()
    {
        ReadData();
    }
    /// <summary>
    /// 获取佩戴特效信息
    /// </summary>
    public Data GetWearEffectData(ulong id)
    {
        if (wearEffectInfo.ContainsKey(id))
        {
            return wearEffectInfo[id];
        }
        return null;
    }

    /// <summary>
    /// 读表
    /// </summary>
    private void ReadData()
    {
        List<string> infoList = UtilityLoader.LoadConfText(CONFIG_PATH);
        int index = 0;
        while (index < infoList.Count)
        {
            Data data = new Data();
            // Data.ReadData moves the shared cursor forward by five lines. A trailing record with
            // fewer lines throws out of range, and a repeated ID makes Add throw.
            data.ReadData(infoList,ref index);
            wearEffectInfo.Add(data.ID, data);
        }
    }
    public class Data
    {
        public ulong ID { get; private set;}
        public int[] EffectRssID { get; private set;}
        public string[] BoneName { get; private set;}
        public Vector3[] PosOffset { get; private set;}
        public Vector3[] AngleOffset { get; private set;}
        public void ReadData(List<string> infoList,ref int index)
        {
            // ulong.Parse throws on anything that is not a plain non-negative integer, which stops
            // the whole load.
            ID = ulong.Parse(infoList[index++]);
            EffectRssID = UtilityStringData.GetIntFromCombineStr(infoList[index++]);
            BoneName = UtilityStringData.GetStringFromCombineStr(infoList[index++]);
            PosOffset = UtilityStringData.GetVector3FromCombineStr(infoList[index++]);
            AngleOffset = UtilityStringData.GetVector3FromCombineStr(infoList[index++]);
        }
    }
}
