/*
 * Singleton table of stage gate records keyed by ID, loaded from the conf/DataFile/StageGateTable
 * text when the instance is constructed; GetDataById serves lookups, such as those made by
 * StageGateSetting.
 */
using UnityEngine;
using System.Collections.Generic;

public class StageGateTableManager : Singleton<StageGateTableManager>
{
    Dictionary<int, StageGateData> m_mapSGData = new Dictionary<int, StageGateData>();

    public StageGateTableManager()
    {
        TextLoad();
    }

    /// <summary>
    /// 存储配置表方法，不应该开发人员去设置
    /// </summary>
    public void Save()
    {
    }

    /// <summary>
    /// 取得配置表方法，不应该开发人员去设置
    /// </summary>
    public void Load()
    {
    }

    /// <summary>
    /// 文本读取
    /// </summary>
    public void TextLoad()
    {
        List<string> confData = UnityUtility.UtilityLoader.LoadConfText("conf/DataFile/StageGateTable");

        int index = 0;
        m_mapSGData.Clear();
        // Records are parsed back to back, with each TextRead advancing index past its own
        // entries.
        while (index < confData.Count)
        {
            StageGateData sgData = new StageGateData();
            sgData.TextRead(confData, ref index );

            // A duplicate ID logs an error and stops loading: records read before it stay, and all
            // later ones are dropped.
            if (m_mapSGData.ContainsKey(sgData.ID))
            {
                Debug.LogError("The StageGate Data is already exist.");
                return;
            }

            m_mapSGData.Add(sgData.ID, sgData);
        }
    }

    /// <summary>
    /// 通过Id获取配置表数据
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public StageGateData GetDataById(int id)
    {
        if (m_mapSGData.ContainsKey(id))
        {
            return m_mapSGData[id];
        }

        // An unknown ID logs a warning and returns null, so callers must check the result.
        Debug.LogWarning(id + ":The StageGet Data is not exist.");
        return null;
    }
}
