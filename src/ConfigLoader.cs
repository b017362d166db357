/*
 * Declares plain field holders for scene, teleport and background-sound records, plus a
 * culture-entry type that also loads and searches the culture table. ReadCultureInfo fills the
 * list on whichever instance calls it. Each parsed row becomes a separate CultureInfo whose own
 * list stays empty, so lookups must go through the loading instance.
 */
using System.Collections.Generic;
using UnityEngine;

public class SceneInfo
{
    public int id;
    public string name;
    public string mapName;
    public string mapPath;
    public string mapBackPath;
    public int bgSoundId;
    public float posX;
    public float posY;
    public float posZ;
    public float rotY;
    public float revive_x;
    public float revive_y;
    public float revive_z;
    public float revive_rot_y;
    public int scriptModId;
    public bool isCanMudalSave;
}
public class TeleportInfo
{
    public int id;
    public string name;
    public int currentSceneId;
    public float posX;
    public float posY;
    public float posZ;
    public float telRotY;
    public string path;
    public int targetSceneId;
    public float playerX;
    public float playerY;
    public float playerZ;
    public float rotY;
}
public class BgSoundInfo
{
    public int sceneId;
    public int soundId;
    public float pointX;
    public float pointY;
    public float pointZ;
    public float minDistance;
    public float maxDistance;
}

public class CultureInfo
{
    public int _ID;
    public string _str;
    public string _path;
    public string _showstr;

    public List<CultureInfo> CulteurInfo_list = new List<CultureInfo>();
    public CultureInfo()
    { }

    //读取信息
    public void ReadCultureInfo()
    {
        // Clearing first keeps a second call from appending duplicate rows.
        CulteurInfo_list.Clear();
        List<string> lines = NS_RoleBaseFun.RoleBaseFun.LoadConfInAssets("Culture");
        foreach (string line in lines)
        {
            // Columns are the numeric id, then _str, _path and _showstr in that order. A row with
            // fewer than four cells throws on indexing, and a non-numeric id makes Convert.ToInt32
            // throw.
            string[] strArray = line.Split(CacheData.separator);
            CultureInfo cultureInfo = new CultureInfo();
            int index = 0;
            cultureInfo._ID = System.Convert.ToInt32(strArray[index]); index++;
            cultureInfo._str = strArray[index]; index++;
            cultureInfo._path = strArray[index]; index++;
            cultureInfo._showstr = strArray[index];

            CulteurInfo_list.Add(cultureInfo);

        }

    }
    public CultureInfo GetTestByType(int nType)
    {
        // This is a linear scan: the first entry with a matching id wins, and null means no match.
        for (int i = 0; i < CulteurInfo_list.Count; ++i)
        {
            if (CulteurInfo_list[i]._ID == nType)
                return CulteurInfo_list[i];
        }
        return null;
    }
}
