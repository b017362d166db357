/*
 * Holds the cell separator of the line-based config tables and the scene and teleport tables that
 * the game looks up by id while moving between scenes. Both tables are read once, when the cache
 * is built: conf/SceneInfo has one scene per line and conf/TeleportInfo one teleport point per
 * line, each line's cells split on separator in the order the SceneInfo and TeleportInfo fields
 * are declared. Lines starting with '#' and blank lines are skipped.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CacheData
{
    public static char separator = '\t';

    public const string SCENE_INFO_PATH = "conf/SceneInfo";
    public const string TELEPORT_INFO_PATH = "conf/TeleportInfo";

    Dictionary<int, SceneInfo> m_mapSceneInfo = new Dictionary<int, SceneInfo>();
    List<TeleportInfo> m_lstTeleport = new List<TeleportInfo>();

    public CacheData()
    {
        LoadSceneInfo();
        LoadTeleportInfo();
    }

    /// <summary>
    /// Null for an unknown scene id.
    /// </summary>
    public SceneInfo getSceneInfo(int id)
    {
        SceneInfo info;
        if (m_mapSceneInfo.TryGetValue(id, out info))
            return info;
        return null;
    }

    /// <summary>
    /// The scene of a saved map id: its number, else its scene name; null when unknown.
    /// </summary>
    public SceneInfo getSceneInfo(string mapId)
    {
        if (string.IsNullOrEmpty(mapId))
            return null;
        int id;
        if (int.TryParse(mapId.Trim(), out id))
            return getSceneInfo(id);
        foreach (SceneInfo info in m_mapSceneInfo.Values)
        {
            if (info.name == mapId)
                return info;
        }
        return null;
    }

    /// <summary>
    /// Every teleport point placed in the given scene; an empty list when it has none.
    /// </summary>
    public List<TeleportInfo> getTeleports(int sceneId)
    {
        List<TeleportInfo> list = new List<TeleportInfo>();
        foreach (TeleportInfo info in m_lstTeleport)
        {
            if (info.currentSceneId == sceneId)
                list.Add(info);
        }
        return list;
    }

    static List<string[]> ReadRows(string path)
    {
        List<string[]> rows = new List<string[]>();
        foreach (string line in NS_RoleBaseFun.RoleBaseFun.LoadConfInAssets(path.Substring("conf/".Length)))
            rows.Add(line.Trim().Split(separator));
        return rows;
    }

    static float F(string s) { return Convert.ToSingle(s, System.Globalization.CultureInfo.InvariantCulture); }
    static int I(string s) { return Convert.ToInt32(s); }

    void LoadSceneInfo()
    {
        m_mapSceneInfo.Clear();
        foreach (string[] c in ReadRows(SCENE_INFO_PATH))
        {
            int i = 0;
            SceneInfo info = new SceneInfo();
            info.id = I(c[i++]);
            info.name = c[i++];
            info.mapName = c[i++];
            info.mapPath = c[i++];
            info.mapBackPath = c[i++];
            info.bgSoundId = I(c[i++]);
            info.posX = F(c[i++]);
            info.posY = F(c[i++]);
            info.posZ = F(c[i++]);
            info.rotY = F(c[i++]);
            info.revive_x = F(c[i++]);
            info.revive_y = F(c[i++]);
            info.revive_z = F(c[i++]);
            info.revive_rot_y = F(c[i++]);
            info.scriptModId = I(c[i++]);
            info.isCanMudalSave = I(c[i++]) != 0;
            m_mapSceneInfo[info.id] = info;
        }
    }

    void LoadTeleportInfo()
    {
        m_lstTeleport.Clear();
        foreach (string[] c in ReadRows(TELEPORT_INFO_PATH))
        {
            int i = 0;
            TeleportInfo info = new TeleportInfo();
            info.id = I(c[i++]);
            info.name = c[i++];
            info.currentSceneId = I(c[i++]);
            info.posX = F(c[i++]);
            info.posY = F(c[i++]);
            info.posZ = F(c[i++]);
            info.telRotY = F(c[i++]);
            info.path = c[i++];
            info.targetSceneId = I(c[i++]);
            info.playerX = F(c[i++]);
            info.playerY = F(c[i++]);
            info.playerZ = F(c[i++]);
            info.rotY = F(c[i++]);
            m_lstTeleport.Add(info);
        }
    }
}
