/*
 * The effect table (conf/DataFile/EffectTable), read once when the singleton is built and served
 * by effect id. Each record is read by CEffectData.TextRead from the flat cell list.
 */
using System.Collections.Generic;
using UnityUtility;

public class EffectTableManager : Singleton<EffectTableManager>
{
    // The short names that some skills use for CEffectData.EFFECT_TYPE.
    public enum EFFECT_TYPE
    {
        BIND = CEffectData.EFFECT_TYPE.EFFECT_TYPE_BIND,
        RAY = CEffectData.EFFECT_TYPE.EFFECT_TYPE_RAY,
    }

    public const string CONFIG_PATH = "conf/DataFile/EffectTable";

    Dictionary<int, CEffectData> m_mapEffectInfo = new Dictionary<int, CEffectData>();

    public static EffectTableManager Instance
    {
        get { return GetInstance(); }
    }

    public EffectTableManager()
    {
        TextLoad();
    }

    public void TextLoad()
    {
        m_mapEffectInfo.Clear();
        List<string> list = UtilityLoader.LoadConfText(CONFIG_PATH);
        int index = 0;
        while (index < list.Count)
        {
            CEffectData data = new CEffectData();
            data.TextRead(list, ref index);
            m_mapEffectInfo[data.ID] = data;
        }
    }

    /// <summary>
    /// Null for an id that the table does not hold.
    /// </summary>
    public CEffectData GetEffectInfo(int id)
    {
        CEffectData data;
        if (m_mapEffectInfo.TryGetValue(id, out data))
            return data;
        return null;
    }
}
