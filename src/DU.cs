/*
 * Static logging and indexing helpers. GetIndex hands out a stable sequential number for each guid
 * from a shared dictionary, and GetPath builds a slash-separated hierarchy path. Info, Err,
 * Warning and Exception all format their arguments through Log, each with its own tag.
 */
#region using

using System.Collections.Generic;
using UnityEngine;

#endregion

public static class DU
{
    #region fields

    public const bool DebugMode = false;
    private const bool IsShowInfo = true;
    public static Dictionary<int, int> m_GUID_Fixed = new Dictionary<int, int>();

    public const int CurIndex = 0;

    public static int m_Index = 0;

    public const string PPrefix = ".........";

    #endregion

    /// <summary>
    /// Numbers follow first-seen order: GetIndex(50) then GetIndex(7) give 0 and 1, and a later
    /// GetIndex(50) gives 0 again. Nothing in this class resets m_Index or clears the dictionary.
    /// </summary>
    public static int GetIndex(int guid)
    {
        if (m_GUID_Fixed.ContainsKey(guid))
            return m_GUID_Fixed[guid];
        m_GUID_Fixed.Add(guid, m_Index++);
        return m_GUID_Fixed[guid];
    }

    #region class func

    public static string GetPath(GameObject obj)
    {
        if (obj == null)
            return string.Empty;
        string path = obj.name;
        Transform parentTransform = obj.transform.parent;
        // For C under B under A, the loop prepends B and then A, giving "A/B/C". A root object
        // yields just its own name.
        while (parentTransform != null)
        {
            path = parentTransform.name + "/" + path;
            parentTransform = parentTransform.parent;
        }
        return path;
    }

    public static string Info(params object[] objs)
    {
        return Log("Info:", objs);
    }

    private static string Log(string prefix, params object[] objs)
    {
        {
            string str = PPrefix + prefix;
            // Each argument is followed by "##", so Info("hp", 3) returns PPrefix +
            // "Info:hp##3##". A null argument adds nothing before its separator.
            foreach (var obj in objs)
            {
                str += obj + "##";
            }
            return str;
        }
    }

    public static string Err(params object[] objs)
    {
        {
            return Log("Err:", objs);
        }
    }

    public static string Warning(params object[] objs)
    {
        {
            return Log("Warning:", objs);
        }
    }

    public static string Exception(params object[] objs)
    {
        {
            return Log("Exp:", objs);
        }
    }

    #endregion
}
