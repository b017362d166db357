/*
 * Loads groups of model IDs from a config table once, at construction, and answers whether two
 * models share a group. Each loaded line becomes one group, and lines the parser returns null for
 * are skipped. Lookups scan the groups in order and stop at the first group that holds both IDs.
 */
using System;
using System.Collections.Generic;
using UnityUtility;

public class ModelFriend : Singleton<ModelFriend>
{
    const string CONFIG_PATH = "conf/ModelGoodFriends";
    //存放伙伴的列表
    private List<List<int>> modelFriendData = new List<List<int>>();

    public ModelFriend()
    {
        ReadData();
    }

    /// <summary>
    /// With groups {1,2,3} and {4,5}, the pair (1,3) gives true and (3,4) gives false. Passing the
    /// same ID twice gives true if any group holds it.
    /// </summary>
    public bool IsFriends(int modelA, int modelB)
    {
        if (modelFriendData.Count == 0)
        {
            return false;
        }
        else
        {
            for (int i = 0; i < modelFriendData.Count; i++)
            {
                if (modelFriendData[i].Contains(modelA) && modelFriendData[i].Contains(modelB))
                {
                    return true;
                }
            }
            return false;
        }
    }

    //初始化表格的内存对象
    private void ReadData()
    {
        List<string> path = UtilityLoader.LoadConfText(CONFIG_PATH);
        int i = 0;
        while (i < path.Count)
        {
            int[] data = UtilityStringData.GetIntFromCombineStr(path[i++]); ;
            if (data != null)
            {
                List<int> friendData = new List<int>();
                for (int j = 0; j < data.Length; j++)
                {
                    friendData.Add(data[j]);
                }
                modelFriendData.Add(friendData);
            }
        }
    }
}
