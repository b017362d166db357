/*
 * Loads a map from condition id to condition name at construction, reading the ScriptCondition
 * config as alternating id and name strings. GetConditionName returns string.Empty for an id that
 * is not in the map. An empty config leaves the map empty.
 */
using System.Collections.Generic;
using UnityEngine;

//通过ID读取条件名称

public class ScriptConditionData : Singleton<ScriptConditionData> 
{
    const string CONFIG_PATH = "conf/ScriptCondition";
    private Dictionary<int, string> conditionName = new Dictionary<int, string>();

    public ScriptConditionData()
    {
        ReadConfig();
    }
    public string GetConditionName(int id)
    {
        if (conditionName.ContainsKey(id))
        {
            return conditionName[id];
        }
        return string.Empty;
    }

    private void ReadConfig()
    {
        List<string> convertList = new List<string>();

        convertList = UnityUtility.UtilityLoader.LoadConfText(CONFIG_PATH);

        if (convertList.Count == 0)
        {
            return;
        }
  
        int index = 0;
        while (index < convertList.Count)
        {
            string conditionID = convertList[index++];
            // int.Parse throws FormatException on a non-numeric id string.
            int id = int.Parse(conditionID.ToString());
            string conditionName = convertList[index++];

            // The local conditionName string shadows the field, so this. selects the dictionary. A
            // repeated id makes Add throw.
            this.
            conditionName.Add(id, conditionName);
        }
    }

}
