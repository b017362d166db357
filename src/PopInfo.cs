/*
 * Reads pop-up entries from the Pop/PopString config into a list, one line per entry. Lookups by
 * entry ID or role ID scan the list in file order and return the first match or null. The
 * constructor loads nothing, so initialize must run before any lookup or every lookup returns
 * null. Calling initialize again clears and reloads the list.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public class PopInfo
{
    private ArrayList popList = new ArrayList();

    public PopInfo()
    {
    }

    public void initialize()
    {
        readPopInfoList();
    }

    private void readPopInfoList()
    {
        popList.Clear();

        List<string> arrString = NS_RoleBaseFun.RoleBaseFun.LoadConfInAssets("Pop/PopString");
        foreach(string strLine in arrString)
        {
            if(strLine.Length == 0)
                continue;

            // Lines with fewer than nine fields are logged and skipped. Fields past nine are
            // ignored. A non-numeric field throws from Convert and ends the whole load.
            string[] astr = strLine.Split(CacheData.separator);
            if (astr.Length < 9)
            {
                Logger.LogWarning("This line: \"" + strLine + "\" has some error format!");
                continue;
            }

            int i = 0;
            PopInfoData data = new PopInfoData();
            data.ID = Convert.ToInt32(astr[i]); i ++;
            data.RoleId = Convert.ToInt32(astr[i]); i ++;
            data.PopString = Convert.ToString(astr[i]); i ++;
            data.AniIndex = Convert.ToInt32(astr[i]); i ++;
            data.ActiveType = (ACTIVE_TYPE)Convert.ToInt32(astr[i]); i ++;
            data.Dist = Convert.ToSingle(astr[i]); i ++;
            data.ModId = Convert.ToInt32(astr[i]); i ++;
            data.ScrId = Convert.ToInt32(astr[i]); i ++;
            data.ShowTime = Convert.ToSingle(astr[i]); i ++;

            if (!popList.Contains(data))
                popList.Add(data);
        }
    }

    /// <summary>
    /// The scan runs in file order, so when IDs repeat the earliest line wins.
    /// </summary>
    public PopInfoData GetPopInfoById(int id)
    {
        foreach (PopInfoData data in popList)
        {
            if (data.ID == id)
                return data;
        }
        return null;
    }

    /// <summary>
    /// Skips entries whose active type is ACTIVE_WHEN_SOME_HERO. GetPopScriptInfoByRoleId below
    /// does not skip them, so the two can return different entries for the same role.
    /// </summary>
    public PopInfoData GetPopInfoByRoleId(int id)
    {
        foreach (PopInfoData data in popList)
        {
            if (data.RoleId == id && data.ActiveType != ACTIVE_TYPE.ACTIVE_WHEN_SOME_HERO)
                return data;
        }
        return null;
    }

    public PopInfoData GetPopScriptInfoByRoleId(int id)
    {
        foreach (PopInfoData data in popList)
        {
            if (data.RoleId == id)
                return data;
        }
        return null;
    }
}
