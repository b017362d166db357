/*
 * Keeps a table of interface effect definitions, read from a config file when the singleton is
 * built, and turns entries of it into live objects on request. AddEffect looks up a definition,
 * builds the object through CreateGameObject and stores a record under a new integer key. Callers
 * then use that key with Get, the indexer, RemoveEffect and the group methods. Groups hold only
 * keys, so EffectGroupActive goes through GetGroup and Get, and Get rebuilds an object from its
 * stored record if the object has been destroyed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GUIEffectManager : Singleton<GUIEffectManager>
{
    /// <summary>
    /// Last key handed out by AddEffect. It is incremented before each add, so the first key is 1
    /// and -1 can mean failure. Keys are not reused until LoadInfos resets the counter to 0.
    /// </summary>
    private int offset;

    private string FILE_PATH = "GUIEffectConfig";
    /// <summary>
    /// Passed as both tag and layer to PuppetRole.ModifyTagAndLayer for every created effect
    /// object.
    /// </summary>
    private string _defultlayer = "EZGUI";

    /// <summary>
    /// Keyed by the config ID (effectResID) and filled only by LoadInfos; a repeated ID keeps its
    /// first line.
    /// </summary>
    private Dictionary<int, GUIEffect> _effectStaticInfos = 
        new Dictionary<int, GUIEffect>();//静态库所有特效的配置信息
    /// <summary>
    /// Keyed by the counter values from AddEffect, not by effectResID, so one definition can back
    /// many live effects.
    /// </summary>
    private Dictionary<int, EffectData> _effectObjects =
        new Dictionary<int, EffectData>();//已实例化的所有特效。
    /// <summary>
    /// Maps a group ID to a list of keys into _effectObjects; the lists never hold objects
    /// themselves.
    /// </summary>
    private Dictionary<int, List<int>> _effectGroups =
        new Dictionary<int, List<int>>();//特效组


    /// <summary>
    /// Loads the config here, so the definition table is ready as soon as the singleton exists.
    /// </summary>
    public GUIEffectManager()
    {
        LoadInfos();
    }

    /// <summary>
    /// Goes through Get, so a destroyed object is recreated before it is returned. Null means the
    /// key is unknown or the recreation failed.
    /// </summary>
    public GameObject this[int key]
    {
        get
        {
            EffectData temp = Get(key);
            if (temp != null && temp.effectObject != null)
            {
                return temp.effectObject;
            }
            return null;
        }
    }

    /// <summary>
    /// 删除一个特效。
    /// </summary>
    /// <param name="key">特效Key</param>
    public void RemoveEffect(int key)
    {
        RemoveEffect(key, true);
    }

    /// <summary>
    /// 删除一个特效。
    /// </summary>
    /// <param name="key">特效Key</param>
    public void RemoveEffect(int key, bool bImmediate)
    {
        // Unknown keys are ignored, so removing the same key twice does nothing.
        if (!_effectObjects.ContainsKey(key)) return;

        EffectData temp = _effectObjects[key];
        if (temp.effectObject != null)
        {
            // Deactivates first so the effect disappears at once, even when Destroy waits until
            // the end of the frame.
            if (temp.effectObject.activeSelf)
            {
                temp.effectObject.SetActive(false);
            }
            if (bImmediate)
            {
                UnityEngine.Object.DestroyImmediate(temp.effectObject);
            }
            else
            {
                UnityEngine.Object.Destroy(temp.effectObject);
            }
        }

        int groupID = -1;
        // Scans the groups for the first one that lists this key; -1 stays as the marker for no
        // group found.
        foreach (var item in _effectGroups)
        {
            foreach (int id in item.Value)
            {
                if (id == key)
                {
                    groupID = item.Key;
                    break;
                }
            }
            if (groupID != -1)
            {
                break;
            }
        }
        if (groupID != -1 && _effectGroups.ContainsKey(groupID) &&
            _effectGroups[groupID].Contains(key))
        {
            _effectGroups[groupID].Remove(key);
        }
        foreach (var item in _effectGroups)
        {
            item.Value.Remove(key);
        }

        // The record goes last; from here on Get and the indexer return null for this key.
        _effectObjects.Remove(key);
    }

    /// <summary>
    /// 添加特效
    /// </summary>
    /// <param name="effectResID">特效资源ID</param>
    /// <param name="parent">父控件</param>
    /// <param name="defultActive">初始化状态。是否显示。true:显示 false:不显示</param>
    /// <param name="localScale">自定义缩放 若为0则调用特效配置信息中的值</param>
    /// <param name="localRotation">自定义角度 若为0则调用特效配置信息中的值</param>
    /// <param name="localPos">自定义位置 若为0则调用特效配置信息中的值</param>
    /// <returns>返回特效唯一ID</returns>
    public int AddEffect(int effectResID, Transform parent,
        bool defultActive, Vector3 localScale,
        Vector3 localRotation, Vector3 localPos)
    {
        // Returns -1 for an unknown ID or a definition without a resource object; no valid key can
        // be -1.
        if (!IsContainsEffectInfo(effectResID)) return -1;
        GUIEffect effectInfo = GetEffectInfo(effectResID);
        if (effectInfo.ResObject == null) return -1;

        GameObject effectObj = CreateGameObject(effectInfo, parent,
            defultActive, localScale, localRotation, localPos);
        if (effectObj == null) return -1;

        EffectData effectData = new EffectData();
        effectData.effectResID = effectResID;
        effectData.effectObject = effectObj;
        effectData.parent = parent;
        effectData.bDefultActive = defultActive;
        // A zero vector means the configured value is used. For example, a scale of (0,0,0) stores
        // the table's LocalScale. Because the resolved values are stored, Get can later rebuild
        // the object with the same values.
        effectData.localScale = localScale == Vector3.zero ? effectInfo.LocalScale : localScale;
        effectData.localRotation = localRotation == Vector3.zero ? effectInfo.LocalRotation : localRotation;
        effectData.localPos = localPos == Vector3.zero ? effectInfo.LocalPosition : localPos;
        // The counter is bumped before the add, so the returned key equals the key just stored.
        offset += 1;
        _effectObjects.Add(offset, effectData);
        return offset;
    }

    /// <summary>
    /// 添加特效。自定义缩放、角度、位置机制关闭。
    /// </summary>
    /// <param name="effectResID">特效资源ID</param>
    /// <param name="parent">父控件</param>
    /// <param name="defultActive">初始化状态。是否显示。true:显示 false:不显示</param>
    /// <returns>返回特效唯一ID</returns>
    public int AddEffect(int effectResID, Transform parent, bool defultActive)
    {
        return AddEffect(effectResID, parent, defultActive, Vector3.zero, Vector3.zero, Vector3.zero);
    }

    /// <summary>
    /// 添加特效。自定义缩放、角度、位置机制关闭。且特效默认不显示。
    /// </summary>
    /// <param name="effectResID">特效资源ID</param>
    /// <param name="parent">父控件</param>
    /// <returns>返回特效唯一ID</returns>
    public int AddEffect(int effectResID, Transform parent)
    {
        return AddEffect(effectResID, parent, false, Vector3.zero, Vector3.zero, Vector3.zero);
    }

    /// <summary>
    /// 添加特效组。
    /// 特效的组概念并非Unity中的预制，而是在单机游戏中分组管理的概念
    /// </summary>
    /// <param name="group">分组ID</param>
    /// <param name="keyid">特效的唯一Key</param>
    public void AddEffectGroup(int group, int keyid)
    {
        // A key already in the group is ignored. An unknown group is created with this key as its
        // first member.
        if (_effectGroups.ContainsKey(group))
        {
            if (_effectGroups[group].Contains(keyid)) return;
            _effectGroups[group].Add(keyid);
        }
        else
        {
            List<int> list = new List<int> { keyid, };
            _effectGroups.Add(group, list);
        }
    }

    /// <summary>
    /// 设置组的激活状态
    /// </summary>
    /// <param name="group">组ID</param>
    /// <param name="bActiveSelf">true:显示 false:不显示</param>
    public void EffectGroupActive(int group, bool bActiveSelf)
    {
        // An unknown group gives null and nothing changes.
        Dictionary<int, GameObject> groupObjs = GetGroup(group);
        if (groupObjs == null) return;
        foreach (GameObject obj in groupObjs.Values)
        {
            if (obj == null) continue;
            // SetActive is called only when the state actually differs.
            if (obj.activeSelf != bActiveSelf)
            {
                obj.SetActive(bActiveSelf);
            }
        }
    }

    /// <summary>
    /// 获取组的所有特效
    /// </summary>
    /// <param name="group">组ID</param>
    /// <returns>返回组中所有特效的唯一Key。和特效物体信息</returns>
    public Dictionary<int, GameObject> GetGroup(int group)
    {
        // Builds a new dictionary on every call, so changing it does not change the group. Each
        // Get may recreate a destroyed object.
        if (!_effectGroups.ContainsKey(group)) return null;
        Dictionary<int, GameObject> temp = new Dictionary<int, GameObject>();
        foreach (int key in _effectGroups[group])
        {
            temp.Add(key, this.Get(key).effectObject);
        }
        return temp;
    }

    /// <summary>
    /// 获取特效的信息
    /// </summary>
    /// <param name="key"></param>
    /// <returns>特效的备份（特效本身不仅仅是物体本身，还有位置、缩放、旋转等信息）</returns>
    public EffectData Get(int key)
    {
        if (!_effectObjects.ContainsKey(key)) return null;
        // A destroyed object compares equal to null in Unity. The object is then rebuilt from the
        // saved record with its original parent, visibility and transform values.
        if (_effectObjects[key].effectObject == null)
        {
            GUIEffect temp = GetEffectInfo(_effectObjects[key].effectResID);
            // With no matching definition, the error is logged and the record stays in place
            // without an object.
            if (temp == null)
            {
                Debug.LogError("gui effect is no find!");
                return null;
            }
            _effectObjects[key].effectObject = CreateGameObject(temp,
                _effectObjects[key].parent,
                _effectObjects[key].bDefultActive,
                _effectObjects[key].localScale,
                _effectObjects[key].localRotation, 
                _effectObjects[key].localPos);
        }
        return _effectObjects[key];
    }

    /// <summary>
    /// 查询库中是否存在此特效ID
    /// </summary>
    /// <param name="effectResID">配置特效ID</param>
    /// <returns>true:有此特效 false:没有此特效</returns>
    public bool IsContainsEffectInfo(int effectResID)
    {
        return _effectStaticInfos.ContainsKey(effectResID);
    }

    /// <summary>
    /// 获取配置库中特效的信息
    /// </summary>
    /// <param name="effectResID">特效资源ID</param>
    /// <returns></returns>
    public GUIEffect GetEffectInfo(int effectResID)
    {
        return IsContainsEffectInfo(effectResID) ?
            _effectStaticInfos[effectResID] : null;
    }

    /// <summary>
    /// Instantiates through LoadMachine.InstantiateObject and names the copy with the current
    /// record count. For example, with two records stored the name gets "_2"; after removals,
    /// suffixes can repeat.
    /// </summary>
    private GameObject CreateGameObject(GUIEffect effect, Transform parent,
        bool defultActive, Vector3 localScale,
        Vector3 localRotation, Vector3 localPos)
    {
        GameObject effectObj = LoadMachine.InstantiateObject(effect.ResObject) as GameObject;
        effectObj.name = effectObj.name + "_" + _effectObjects.Count;
        Vector3 lts = localScale == Vector3.zero ? effect.LocalScale : localScale;
        Vector3 lro = localRotation == Vector3.zero ? effect.LocalRotation : localRotation;
        Vector3 lpo = localPos == Vector3.zero ? effect.LocalPosition : localPos;
        // With a parent the values are applied as local transform values; without one, the
        // position is set in world space.
        if (parent != null)
        {
            effectObj.transform.parent = parent;
            effectObj.transform.localScale = lts;
            effectObj.transform.localRotation = Quaternion.Euler(lro);
            effectObj.transform.localPosition = lpo;
        }
        else
        {
            effectObj.transform.localScale = lts;
            effectObj.transform.rotation = Quaternion.Euler(lro);
            effectObj.transform.position = lpo;
        }
        PuppetRole.ModifyTagAndLayer(effectObj.transform, _defultlayer, _defultlayer);
        // Visibility is applied last, after the transform and the layer are set.
        effectObj.SetActive(defultActive);
        return effectObj;
    }

    /// <summary>
    /// Each config line is split by CacheData.separator into id, type, path, position, scale and
    /// rotation. Lines with fewer than six fields are skipped, and fields after the sixth are
    /// ignored. If the config is missing or empty, the method returns before Clear, so any existing
    /// state is kept.
    /// </summary>
    private void LoadInfos()
    {
        //从配置文件表中获取。
        List<string> effectInfos = NS_RoleBaseFun.RoleBaseFun.LoadConfInAssets(FILE_PATH);

        if (effectInfos == null || effectInfos.Count <= 0)
        {
            Debug.LogWarning("GUIEffect Config no found! At " + FILE_PATH);
            return;
        }

        // The key counter and all maps are reset before parsing, so a reload starts keys at 1
        // again.
        offset = 0;
        Clear();

        int index = 0;
        foreach (string conf in effectInfos)
        {
            string[] confArr = conf.Split(CacheData.separator);

            if (confArr.Length < 6) continue;
            index = 0;
            int _id = FantasyTools.Toolset.Get<int>(confArr[index]);
            // A duplicate ID is skipped before any field is parsed, so the first line with that ID
            // wins.
            if (_effectStaticInfos.ContainsKey(_id)) continue;
            index++;
            GUIEffect _effectInfo = new GUIEffect();
            _effectInfo.ID = _id;
            _effectInfo.Type = (GUIEffect.EffectType)FantasyTools.Toolset.Get<int>(confArr[index]);
            index++;
            _effectInfo.Path = FantasyTools.Toolset.Get<string>(confArr[index]);
            index++;
            _effectInfo.LocalPosition = FantasyTools.Toolset.GetVector3(confArr[index]);
            index++;
            _effectInfo.LocalScale = FantasyTools.Toolset.GetVector3(confArr[index]);
            index++;
            _effectInfo.LocalRotation = FantasyTools.Toolset.GetVector3(confArr[index]);
            index++;
            _effectStaticInfos.Add(_id, _effectInfo);
        }

        // The count is logged only in the editor.
        if (Application.isEditor)
            Debug.Log("GUI effect count : " + _effectStaticInfos.Count);
    }

    /// <summary>
    /// 重置管理类
    /// </summary>
    private void Clear()
    {
        // Groups are cleared before the effects, so each RemoveEffect in ClearEffectObjects finds
        // no group to scan.
        ClearGroupsInfos();
        ClearEffectInfos();
        ClearEffectObjects();
    }

    /// <summary>
    /// 清掉配置库
    /// </summary>
    private void ClearEffectInfos()
    {
        foreach (GUIEffect item in _effectStaticInfos.Values)
        {
            // Destroys any object held by a definition before the table is emptied.
            if (item._object != null)
            {
                UnityEngine.Object.Destroy(item._object);
            }
        }
        _effectStaticInfos.Clear();
    }

    /// <summary>
    /// 清掉特效集合
    /// </summary>
    private void ClearEffectObjects()
    {
        // The keys are copied first because RemoveEffect deletes entries from _effectObjects while
        // the loop runs.
        List<int> keys = new List<int>(_effectObjects.Keys);
        for (int i = 0; i < keys.Count; i++)
        {
            RemoveEffect(keys[i]);
        }
        keys.Clear();
    }

    /// <summary>
    /// 清掉特效组
    /// </summary>
    private void ClearGroupsInfos()
    {
        _effectGroups.Clear();
    }

    /// <summary>
    /// 实例化后的特效备份
    /// </summary>
    public class EffectData
    {
        /// <summary>
        /// Stays -1 until AddEffect sets it to the definition ID that Get uses for rebuilding.
        /// </summary>
        public int effectResID = -1;
        public GameObject effectObject;//特效对象

        /// <summary>
        /// The parent and visibility are kept so that Get can recreate the object where and how it
        /// was first made.
        /// </summary>
        public Transform parent;
        public bool bDefultActive;//默认可见性

        /// <summary>
        /// These hold values already resolved against the config defaults, never the zero
        /// placeholders.
        /// </summary>
        public Vector3 localScale;
        public Vector3 localRotation;
        public Vector3 localPos;
    }
}
