/*
 * Loads two text config tables into memory and answers lookups by numeric key. The first table
 * holds walk path points, each an index, a name and a world position. The second holds weapon
 * setups, each an ID, four bone names and nine position or angle triples. Each loader clears its
 * list, asks RoleBaseFun.LoadConfInAssets for the table's lines, splits every line on
 * CacheData.separator and converts the fields in a fixed order, so column order in the table must
 * match the read order. Lookups are linear scans that return the first match or null, and they
 * find nothing until the matching load method has run.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using NS_RoleBaseFun;

/// <summary>
/// One class serves as both a single path row and the holder of all rows: the loader fills
/// WalkPathInfoList on the instance it is called on, while the row objects it creates keep their
/// own lists empty.
/// </summary>
public class WalkPathInfo
{
    public int _index; //路径索引号
    public string _pathName; //路径名称

    public float _xPos;
    public float _yPos;
    public float _zPos;

    /// <summary>
    /// Filled only by ReadWalkPathInfo, and empty until it has run.
    /// </summary>
    public List<WalkPathInfo> WalkPathInfoList = new List<WalkPathInfo>();

    public WalkPathInfo()
    {
    }

    /// <summary>
    /// 读取路径信息
    /// </summary>
    public void ReadWalkPathInfo()
    {
        // Cleared first so that calling the loader again replaces the rows instead of appending a
        // second copy.
        WalkPathInfoList.Clear();
        List<string> strList = RoleBaseFun.LoadConfInAssets("WalkPathInfo");
        foreach (string str in strList)
        {
            // Fields are read as index, name, x, y, z. Every line, an empty one included, must
            // give at least five fields; otherwise a conversion below throws, the remaining lines
            // are not read, and the rows already added stay in the list.
            string[] itemlist = str.Split(CacheData.separator);
            WalkPathInfo info = new WalkPathInfo();
            int itemid = 0;
            info._index = Convert.ToInt32(itemlist[itemid]);
            itemid++;
            info._pathName = itemlist[itemid];
            itemid++;
            // Convert.ToSingle parses with the current culture's number format, so the decimal
            // separator in the table must match it.
            info._xPos = Convert.ToSingle(itemlist[itemid]);
            itemid++;
            info._yPos = Convert.ToSingle(itemlist[itemid]);
            itemid++;
            info._zPos = Convert.ToSingle(itemlist[itemid]);

            WalkPathInfoList.Add(info);
        }
    }

    /// <summary>
    /// 根据类型获取路径信息
    /// </summary>
    public WalkPathInfo GetWalkPathByType(int nType)
    {
        // Scans in table order, so if two rows share an index the earlier one wins. For example,
        // with indices 3, 7, 3 in the table, nType 3 returns the first row. When no row matches,
        // the result is null.
        for (int i = 0; i < WalkPathInfoList.Count; i++)
        {
            if (WalkPathInfoList[i]._index == nType)
            {
                return WalkPathInfoList[i];
            }
        }
        return null;
    }
}

/// <summary>
/// 武器信息
/// </summary>
public class WeaponInfo
{
    /// <summary>
    /// Holds WeaponInfoData objects in table order; it is untyped, so the lookup casts each element
    /// back.
    /// </summary>
    private System.Collections.ArrayList weaponList = new System.Collections.ArrayList();

    /// <summary>
    /// Skeleton bone names; the two back-pack constants name the same spine bone.
    /// </summary>
    public static string LEFT_WEAPON_HAND = "Bip01 L Hand";
    public static string RIGHT_WEAPON_HAND = "Bip01 R Hand";
    public static string LEFT_BACK_PACK = "Bip01 Spine2";
    public static string RIGHT_BACK_PACK = "Bip01 Spine2";

    public WeaponInfo()
    {
    }

    /// <summary>
    /// Must run before GetWeaponInfoById, which otherwise scans an empty list and returns null.
    /// </summary>
    public void initialize()
    {
        readWeaponInfoList();
    }
    // 读取武器配置表
    private void readWeaponInfoList()
    {
        weaponList.Clear();
        List<string> strList = RoleBaseFun.LoadConfInAssets("WeaponInfo");

        foreach(string str in strList)
        {
            // Blank lines are skipped without a warning.
            if (str.Length == 0)
                continue;
            string[] itemlist = str.Split(CacheData.separator);
            // Lines with fewer than 32 fields are logged together with their text and skipped.
            if (itemlist.Length < 32)
            {
                Logger.LogWarning("This line: \"" + str + "\" has some error format!");
                continue;
            }
            int itemid = 0;
            WeaponInfoData data = new WeaponInfoData();
            // Field order is the ID, four bone names (left hand, right hand, left back, right
            // back), then nine x/y/z triples. The triples are left-open position and angle,
            // right-open position and angle, left-close position and angle, right-close position
            // and angle, and the tail position: 32 fields in all.
            data.ID                     = System.Convert.ToUInt64(itemlist[itemid++]);
            data.LHand                  = System.Convert.ToString(itemlist[itemid++]);
            data.RHand                  = System.Convert.ToString(itemlist[itemid++]);
            data.LBack                  = System.Convert.ToString(itemlist[itemid++]);
            data.RBack                  = System.Convert.ToString(itemlist[itemid++]);
            // The same six locals are reused for every triple, and each triple is read in x, y, z
            // order.
            float px, py, pz;
            float rx = 0f, ry = 0f, rz = 0f;
            px                              = System.Convert.ToSingle(itemlist[itemid++]);
            py                              = System.Convert.ToSingle(itemlist[itemid++]);
            pz                              = System.Convert.ToSingle(itemlist[itemid++]);
            data.LeftOpenPos                = new Vector3(px, py, pz);
            rx                              = System.Convert.ToSingle(itemlist[itemid++]);
            ry                              = System.Convert.ToSingle(itemlist[itemid++]);
            rz                              = System.Convert.ToSingle(itemlist[itemid++]);
            data.LeftOpenAngle              = new Vector3(rx, ry, rz);
            px                              = System.Convert.ToSingle(itemlist[itemid++]);
            py                              = System.Convert.ToSingle(itemlist[itemid++]);
            pz                              = System.Convert.ToSingle(itemlist[itemid++]);
            data.RightOpenPos               = new Vector3(px, py, pz);
            rx                              = System.Convert.ToSingle(itemlist[itemid++]);
            ry                              = System.Convert.ToSingle(itemlist[itemid++]);
            rz                              = System.Convert.ToSingle(itemlist[itemid++]);
            data.RightOpenAngle             = new Vector3(rx, ry, rz);
            px                              = System.Convert.ToSingle(itemlist[itemid++]);
            py                              = System.Convert.ToSingle(itemlist[itemid++]);
            pz                              = System.Convert.ToSingle(itemlist[itemid++]);
            data.LeftClosePos               = new Vector3(px, py, pz);
            rx                              = System.Convert.ToSingle(itemlist[itemid++]);
            ry                              = System.Convert.ToSingle(itemlist[itemid++]);
            rz                              = System.Convert.ToSingle(itemlist[itemid++]);
            data.LeftCloseAngle             = new Vector3(rx, ry, rz);
            px                              = System.Convert.ToSingle(itemlist[itemid++]);
            py                              = System.Convert.ToSingle(itemlist[itemid++]);
            pz                              = System.Convert.ToSingle(itemlist[itemid++]);
            data.RightClosePos              = new Vector3(px, py, pz);
            rx                              = System.Convert.ToSingle(itemlist[itemid++]);
            ry                              = System.Convert.ToSingle(itemlist[itemid++]);
            rz                              = System.Convert.ToSingle(itemlist[itemid++]);
            data.RightCloseAngle            = new Vector3(rx, ry, rz);
            px                              = System.Convert.ToSingle(itemlist[itemid++]);
            py                              = System.Convert.ToSingle(itemlist[itemid++]);
            pz                              = System.Convert.ToSingle(itemlist[itemid++]);
            data.TailerPos                  = new Vector3(px, py, pz);
            if (!weaponList.Contains(data))
            {
                weaponList.Add(data);
            }
        }
    }

    /// <summary>
    /// Returns the first entry with a matching ID in load order. It returns null when none matches
    /// or before initialize has run.
    /// </summary>
    public WeaponInfoData GetWeaponInfoById(ulong id)
    {
        foreach (WeaponInfoData data in weaponList)
        {
            if (data.ID == id)
            {
                return data;
            }
        }
        return null;
    }
}

/// <summary>
/// 武器信息配置表
/// </summary>
public class WeaponInfoData
{
    /// <summary>
    /// 武器ID
    /// </summary>
    public ulong ID;
    /// <summary>
    /// 左手插入骨骼
    /// </summary>
    public string LHand;
    /// <summary>
    /// 右手插入骨骼
    /// </summary>
    public string RHand;
    /// <summary>
    /// 左背插入骨骼
    /// </summary>
    public string LBack;
    /// <summary>
    /// 右背插入骨骼
    /// </summary>
    public string RBack;
    /// <summary>
    /// 左手打开背包位置
    /// </summary>
    public Vector3 LeftOpenPos;
    /// <summary>
    /// 左手打开背包角度
    /// </summary>
    public Vector3 LeftOpenAngle;
    /// <summary>
    /// 右手打开背包位置
    /// </summary>
    public Vector3 RightOpenPos;
    /// <summary>
    /// 右手打开背包角度
    /// </summary>
    public Vector3 RightOpenAngle;
    /// <summary>
    /// 左手关闭背包位置
    /// </summary>
    public Vector3 LeftClosePos;
    /// <summary>
    /// 左手关闭背包角度
    /// </summary>
    public Vector3 LeftCloseAngle;
    /// <summary>
    /// 右手关闭背包位置
    /// </summary>
    public Vector3 RightClosePos;
    /// <summary>
    /// 右手关闭背包角度
    /// </summary>
    public Vector3 RightCloseAngle;
    /// <summary>
    /// 尾巴特效位置（特殊情况，尾巴方向会不同）
    /// </summary>
    public Vector3 TailerPos;
}
