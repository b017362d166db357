/*
 * Loads the debug command definitions once, when the singleton is built, and serves them by ID or
 * by command name.
 */
using System.Collections.Generic;

public class GMDataManager : Singleton<GMDataManager>
{
    private const string CONFIG_PATH = "conf/GMCommandConfig";

    /// <summary>
    /// GMCommandData stores names in lower case, so lookups by name must use lower case too.
    /// </summary>
    private Dictionary<string, GMCommandData> m_mapCommands = new Dictionary<string, GMCommandData>(); // KEY是命令名称
    private Dictionary<int, GMCommandData> m_mapCommands_ID = new Dictionary<int, GMCommandData>();// Key是命令ID

    public GMDataManager()
    {
        ReadConfig();
    }

    public Dictionary<int, GMCommandData> CommandData
    {
        get { return m_mapCommands_ID; }
    }

    public GMCommandData GetCommandData(int id)
    {
        if (m_mapCommands_ID.ContainsKey(id))
        {
            return m_mapCommands_ID[id];
        }

        return null;
    }

    public GMCommandData GetCommandData(string name)
    {
        if (m_mapCommands.ContainsKey(name))
        {
            return m_mapCommands[name];
        }

        return null;
    }

    private void ReadConfig()
    {
        List<string> list = UnityUtility.UtilityLoader.LoadConfText(CONFIG_PATH);
        if (list == null)
        {
            return;
        }

        int i = 0;

        // GMCommandData.ReadConfig advances i by nine lines per command, so the loop has no
        // increment of its own.
        for (i = 0; i < list.Count; )
        {
            GMCommandData data = new GMCommandData();
            data.ReadConfig(list, ref i);
            // Dictionary.Add throws on a repeated ID or name, which ends the constructor with an
            // exception.
            m_mapCommands_ID.Add(data.ID, data);
            m_mapCommands.Add(data.CommandName, data);
        }
    }
}
