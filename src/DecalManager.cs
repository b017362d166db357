/*
 * Singleton that reads decal settings from conf/DataFile/DecalInfo when constructed and places
 * decals through CDecal objects. There is one CDecal per resource ID, kept in decalCollection, so
 * decals of the same resource share it. The RaycastHit, Collision and point-and-direction
 * overloads each turn their input into a hit point, normal and collider, then call the config-ID
 * overload. That overload looks up the resource, index, size and timing for the ID and then
 * follows the same steps as the explicit overload. It gets or makes the CDecal, clears it if its
 * game object is gone, loads the prefab once from CResourcesStaticManager and calls
 * CreatDecale_Combine.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityUtility;


/// <summary>
/// 贴花管理器
/// </summary>
public class DecalManager : Singleton<DecalManager>
{
    private const string CONFIG_PATH = "conf/DataFile/DecalInfo";
    /// <summary>
    /// 数据
    /// </summary>
    private Dictionary<int, DecalData> decalData = new Dictionary<int, DecalData>();
    /// <summary>
    /// 贴花字典
    /// </summary>
    private Dictionary<int, CDecal> decalCollection = new Dictionary<int, CDecal>();
    
    public DecalManager()
    {
        ReadData();
    }
    /// <summary>
    /// 读取数据
    /// </summary>
    private void ReadData()
    {
        decalData.Clear();
        List<string> infoList = UtilityLoader.LoadConfText(CONFIG_PATH);
        // An empty table leaves decalData empty, so every config-ID lookup returns null and no
        // decal is made.
        if (infoList.Count <= 0)
        {
            return;
        }
        int index = 0;
        // Each record takes ten lines. A repeated ID makes Add throw, and a short final record
        // throws out of range.
        while (index < infoList.Count)
        {
            DecalData data = new DecalData();
            data.ReadData(infoList, ref index);
            decalData.Add(data.ID, data);
        }
    }
    /// <summary>
    /// 获取数据
    /// </summary>
    public DecalData GetDecalData(int id)
    {
        if (decalData.ContainsKey(id))
        {
            return decalData[id];
        }
        return null;
    }

    /// <summary>
    /// 创建贴花
    /// </summary>
    public void CreatDecal(int id, Vector3 hitPoint, Vector3 hitNormal, Collider hitCollider)
    {
        // An unknown config ID makes no decal.
        DecalData data = GetDecalData(id);
        if (data == null)
        {
            return;
        }
        CDecal temp = null;
        if (decalCollection.ContainsKey(data.ResourceID))
        {
            if (decalCollection[data.ResourceID] == null)
            {
                decalCollection[data.ResourceID] = new CDecal();
            }
        }
        else
        {
            decalCollection.Add(data.ResourceID, new CDecal());
        }
        temp = decalCollection[data.ResourceID];
        // ClearDecal runs when the CDecal's game object no longer exists, before the next decal is
        // added to it.
        if (temp.DecalGameObject == null)
        {
            temp.ClearDecal();
        }
        if (temp.decalPrefab == null)
        {
            // Loaded once per CDecal and reused for every later decal of the same resource.
            temp.decalPrefab = (GameObject)Singleton<CResourcesStaticManager>.GetInstance().GetRes(data.ResourceID, typeof(UnityEngine.Object));
        }
        temp.CreatDecale_Combine(hitPoint, hitNormal, hitCollider,data.Index ,data.Size,data.StayTime,data.FadeTime);
    }
    /// <summary>
    /// Bypasses the config table: the resource ID and all settings come from the caller, as in
    /// DecalRayProjector.
    /// </summary>
    public void CreatDecal(int resID, Vector3 hitPoint, Vector3 hitNormal, Collider hitCollider, int index, Vector3 size, float stayTime, float fadeTime)
    {
        CDecal temp = null;
        if (decalCollection.ContainsKey(resID))
        {
            if (decalCollection[resID] == null)
            {
                decalCollection[resID] = new CDecal();
            }
        }
        else
        {
            decalCollection.Add(resID, new CDecal());
        }
        temp = decalCollection[resID];
        if (temp.DecalGameObject == null)
        {
            temp.ClearDecal();
        }
        if (temp.decalPrefab == null)
        {
            temp.decalPrefab = (GameObject)Singleton<CResourcesStaticManager>.GetInstance().GetRes(resID, typeof(UnityEngine.Object));
        }

        // Returns when the resource manager yields no prefab for resID. The field stays null, so
        // the next call tries the load again.
        if (temp.decalPrefab == null)
        {
            return;
        }

        temp.CreatDecale_Combine(hitPoint, hitNormal, hitCollider, index, size, stayTime, fadeTime);
    }
    /// <summary>
    /// 创建贴花
    /// </summary>
    public void CreatDecal(int id, RaycastHit hitInfo)
    {
        CreatDecal(id, hitInfo.point, hitInfo.normal, hitInfo.collider);
    }
    /// <summary>
    /// 创建贴花
    /// </summary>
    public void CreatDecal(int id, Collision collision)
    {
        // Uses only the first contact, so the collision must have at least one contact point.
        CreatDecal(id, collision.contacts[0].point, collision.contacts[0].normal, collision.collider);
    }
    /// <summary>
    /// 创建贴花
    /// </summary>
    public void CreatDecal(int id, Vector3 point, Vector3 direction, int layerMask)
    {
        RaycastHit hitInfo;
        // Casts up to 100 units, filtered by layerMask; a miss makes no decal.
        if (Physics.Raycast(point, direction, out hitInfo, 100f, layerMask))
        {
            CreatDecal(id, hitInfo);
        }
    }
    /// <summary>
    /// 贴花数据
    /// </summary>
    public class DecalData
    {
        public int ID { get; private set; }
        public int ResourceID { get; private set; }
        public int Index { get; private set; }
        public Vector3 Size { get; private set; }
        public Color Color { get; private set; }
        public float StayTime { get; private set; }
        public float FadeTime { get; private set; }
        public void ReadData(List<string> infoList, ref int index)
        {
            // Reads ten consecutive lines: ID, resource ID, index, size x, size z, red, green,
            // blue, stay time and fade time. float.Parse uses the current culture.
            ID = int.Parse(infoList[index++]);
            ResourceID = int.Parse(infoList[index++]);
            Index = int.Parse(infoList[index++]);
            float size1 = float.Parse(infoList[index++]);
            float size2 = float.Parse(infoList[index++]);
            // The middle size component is fixed at 1; for example, values 2 and 3 give (2, 1, 3).
            this.Size = new Vector3(size1, 1, size2);
            size1 = float.Parse(infoList[index++]);
            size2 = float.Parse(infoList[index++]);
            float size3 = float.Parse(infoList[index++]);
            // The three-argument Color constructor sets alpha to 1.
            this.Color = new Color(size1, size2, size3);
            StayTime = float.Parse(infoList[index++]);
            FadeTime = float.Parse(infoList[index++]);
        }
    }
}
