/*
 * Holds the player's side-dimension dungeon table, grouped by tier id, and the state saved for it.
 * The constructor fills the table through LoadConfig: a config line containing '=' sets the two
 * generation cooldowns, and every other line becomes one SpaceData row. The unlock methods then
 * clear IsLocked on those rows. MultiverseSpaceData.GetMultiverseSpaceSD copies the cooldowns,
 * last portal position, dock flag and per-id unlock flags into a serializable snapshot, and
 * PushSaveData copies the cooldowns and portal position back into the module. Lookups go either by
 * tier plus map id or by scanning every tier.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using NS_RoleBaseFun;
/// <summary>
/// 多元空间 模块
/// </summary>
public class ModMultiverseSpace : Module
{
    /// <summary>
    /// Cooldown values for generating simple and hard dungeons. Both start at 600, and the config's
    /// '=' line can overwrite them.
    /// </summary>
    [Serializable]
    public class SpaceCDTime
    {
        public float SimpleTime = 600;//简单副本生成CD时间
        public float HardTime = 600;//困难副本生成CD时间


        public SpaceCDTime()
        {
        }
        /// <summary>
        /// A null source leaves both values at the 600 default, so PushSaveData still works when a
        /// save has no cooldown data.
        /// </summary>
        public SpaceCDTime(SpaceCDTime ti)
        {
            if(ti != null)
            {
                SimpleTime = ti.SimpleTime;
                HardTime = ti.HardTime;
            }
        }
        /// <summary>
        /// Restores the built-in 600 defaults, not the values read from config.
        /// </summary>
        public void Clear()
        {
            SimpleTime = 600;
            HardTime = 600;
        }
    }
    /// <summary>
    /// 传送门记录信息
    /// </summary>
    [Serializable]
    public class LastEnterData
    {
        /// <summary>
        /// Position and Y rotation of the last portal use, plus its map id. An empty map id marks
        /// the record as unset, which is what IsNull checks.
        /// </summary>
        public float atposX = 0;
        public float atposY = 0;
        public float atposZ = 0;
        public float rotY = 0;
        public string mapID = string.Empty;

        public LastEnterData()
        {

        }
        public LastEnterData(LastEnterData led)
        {
            // Copies the values through SetData, so the new record does not share the source
            // object.
            SetData(led.mapID, led.atposX, led.atposY, led.atposZ, led.rotY);
        }
        public void SetData(string map,float x,float y,float z,float ry)
        {
            Reset();
            mapID = map;
            atposX = x;
            atposY = y;
            atposZ = z;
            rotY = ry;
        }
        public bool IsNull()
        {
            return string.IsNullOrEmpty(mapID);
        }
        public void Reset()
        {
            mapID = string.Empty;
            atposX = 0;
            atposY = 0;
            atposZ = 0;
            rotY = 0;
        }
    }
    //传送点信息
    [Serializable]
    public class SpaceData
    {
        /// <summary>
        /// Rows are found by ID in ApplyUnlockEx, and GetMultiverseSpaceSD uses ID as a dictionary
        /// key. Dictionary.Add throws on a repeated key, so IDs must be unique across all tiers.
        /// </summary>
        public int ID;
        public int MapID = -1;                     //地图信息
        public string ImagePath = string.Empty;    //地图图片
        public bool IsAutoUnlock = false;          //自动解锁信息
        public string Desc = string.Empty;         //描述
        public int PartID = -1;                    //等阶id
        public bool IsLocked = true;               //解锁信息
        public List<ulong> MapProducts = new List<ulong>();//副本内物品信息
        public SPACE_TYPE eType = SPACE_TYPE.ST_SIMPLE;
        public float Price = 0f;
        private Texture2D _image = null;
        public SpaceData()
        { }

        /// <summary>
        /// An auto-unlocked row counts as open whatever IsLocked holds.
        /// </summary>
        public bool CheckUnlock()//返回该传送点是否解锁
        {
            if (IsAutoUnlock)
                return true;
            return !IsLocked;
        }
        /// <summary>
        /// Loads the texture on first read and caches it. If the load gives null, the next read
        /// tries again.
        /// </summary>
        public Texture2D Image//图片信息  这里可以延迟加载
        {
            get
            {
                if (_image == null)
                    _image = ResourceLoader.Load(ImagePath, typeof(Texture2D)) as Texture2D;
                return _image;
            }
        }
    }
    /// <summary>
    /// The numbers match the config's type column. LoadConfig skips rows that hold any other
    /// number.
    /// </summary>
    public enum SPACE_TYPE
    { 
        ST_SIMPLE = 0,
        ST_HARD = 1,
        ST_SOFT = ST_SIMPLE,
    }
    const string PATH = "Multiverse";
    /// <summary>
    /// Field initializers run before this body, so _spaceTable and _spaceCD already exist when
    /// LoadConfig fills them.
    /// </summary>
    public ModMultiverseSpace(Role role) : base(role)
    {
        LoadConfig();
        ModType = MODULE_TYPE.MT_MULTIVERSESPACE;
    }

    public bool DockIsUnlock = false;//传送门是否解锁

    /// <summary>
    /// Starts at the defaults, may be overwritten by LoadConfig, and is replaced by the saved copy
    /// in PushSaveData.
    /// </summary>
    public SpaceCDTime _spaceCD = new SpaceCDTime();

    public LastEnterData _lastEnter = new LastEnterData();

    /// <summary>
    /// Maps tier id to that tier's rows, kept in file order.
    /// </summary>
    Dictionary<int, List<SpaceData>> _spaceTable = new Dictionary<int, List<SpaceData>>();

    public Dictionary<int, List<SpaceData>> SpaceTables
    {
        get { return _spaceTable; }
        set { _spaceTable = value; }
    }

    /// <summary>
    /// Clears IsLocked on every row of the tier, auto-unlock rows included. Returns false only when
    /// the tier id is absent.
    /// </summary>
    public bool ApplyUnLock(int partId)//申请解锁这个等级段的空间
    {
        if (!_spaceTable.ContainsKey(partId))
            return false;                           //不存在

        foreach (SpaceData sp in _spaceTable[partId])
        {
            sp.IsLocked = false;                //解锁
        }
        return true;
    }

    /// <summary>
    /// Searches all tiers for the row with this ID. It returns 2 when the row is auto-unlocked, 1
    /// when it is already open, 0 after unlocking it now, and -1 when no row has the ID. For
    /// example, a locked non-auto row gives 0, and a second call on it gives 1.
    /// </summary>
    public int ApplyUnlockEx(int id)//解锁指定地图
    {
        foreach(KeyValuePair<int,List<SpaceData>> pair in _spaceTable)
        {
            foreach(SpaceData data in pair.Value)
            {
                if(data.ID == id)
                {
                    if (data.IsAutoUnlock)
                        return 2;
                    if (!data.IsLocked)
                        return 1;
                    data.IsLocked = false;
                    return 0;
                }
            }
        }
        return -1;
    }

    /// <summary>
    /// Unlocks one row per call: the first locked, non-auto row met while walking tiers in
    /// dictionary enumeration order and rows in file order. Returns -1 once nothing is left to
    /// unlock.
    /// </summary>
    public int ApplyUnlockNext()//按顺序解锁
    {
        foreach (KeyValuePair<int, List<SpaceData>> pair in _spaceTable)
        {
            foreach (SpaceData data in pair.Value)
            {
                if (!data.IsAutoUnlock && data.IsLocked)
                {
                    data.IsLocked = false;
                    return 0;
                }
            }
        }
        return -1;
    }
    //查询mapid是否是多元空间
    public bool IsMultiverseSpace(int mapid)
    {
        // Scans every tier, so a map id used by any row counts.
        foreach(List<SpaceData> arr in _spaceTable.Values)
        {
            foreach(SpaceData sp in arr)
            {
                if(sp.MapID == mapid)
                    return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns only the first row in the tier with this map id. Returns null when either the tier
    /// or the map is absent.
    /// </summary>
    public SpaceData GetSpaceData(int partId, int mapid)//通过mapid 查询其他信息
    {
        if (!_spaceTable.ContainsKey(partId))
            return null;
        foreach (SpaceData sp in _spaceTable[partId])
        {
            if (sp.MapID == mapid)
                return sp;
        }
        return null;
    }

    public List<SpaceData> GetSpaceDatas(int partId)
    {
        if (!_spaceTable.ContainsKey(partId))
            return null;
        return _spaceTable[partId];
    }
    /// <summary>
    /// Returns null both for an unknown tier and when no row in the tier has this type. It never
    /// returns an empty list.
    /// </summary>
    public List<SpaceData> GetSpaceDatasBySpaceType(int partId, SPACE_TYPE type)
    {
        if (!_spaceTable.ContainsKey(partId))
            return null;
        List < SpaceData > ret = null;
        foreach (SpaceData data in _spaceTable[partId])
        {
            if(data.eType == type)
            {
                if (ret == null)
                    ret = new List<SpaceData>();
                ret.Add(data);
            }
        }
        return ret;
    }

    public string GetMapName(int mapid)
    {
        // The name comes from the scene cache, not from this table. It is empty when the scene is
        // unknown.
        SceneInfo config = GameData.Instance.cacheData.getSceneInfo(mapid);
        return config == null ? string.Empty : config.mapName;
    }
    public string GetDesc(int partId,int mapid)
    {
        if (!_spaceTable.ContainsKey(partId))
            return string.Empty;
        foreach (SpaceData sd in _spaceTable[partId])
        {
            if (sd.MapID == mapid)
                return sd.Desc;
        }
        return string.Empty;
    }

    /// <summary>
    /// Returns the row's own list, so changes made by callers change the row.
    /// </summary>
    public List<ulong> GetProducts(int partId, int mapid)
    { 
        if (!_spaceTable.ContainsKey(partId))
            return null;
        foreach (SpaceData sd in _spaceTable[partId])
        {
            if (sd.MapID == mapid)
                return sd.MapProducts;
        }
        return null;
    }
    /// <summary>
    /// Returns the first match found across all tiers, without needing a tier id.
    /// </summary>
    public List<ulong> GetProductsEx(int mapid)
    {
        foreach (List<SpaceData> arr in _spaceTable.Values)
        {
            foreach (SpaceData sp in arr)
            {
                if (sp.MapID == mapid)
                    return sp.MapProducts;
            }
        }
        return null;
    }
    
    /// <summary>
    /// Replaces the cooldowns and the last portal record with copies of the saved ones. A null save
    /// leaves the module unchanged.
    /// </summary>
    public void PushSaveData(MultiverseSpaceData data)
    {
        if (data == null)
            return;

        _spaceCD = new SpaceCDTime(data.cdDatas);
        _lastEnter = new LastEnterData(data.lastDatas);
    }
	
    public void LoadConfig()
    {
        // A missing or empty file keeps the current table and cooldowns. Otherwise the table is
        // cleared and rebuilt.
        List<string> arr = RoleBaseFun.LoadConfInAssets(PATH);
        if (arr.Count <= 0)
        {
            Debug.LogWarning("Multiverse Config no found!");
            return;
        }
        _spaceTable.Clear();
        int index = 0;
        for (int i = 0; i < arr.Count; i++)
        {
            string str = arr[i];
            //开始解析
            if(str.Contains("="))//default
            {
                string[] result = str.Split(FantasyTools.IO.sep_signeC);
                if(result != null && result.Length == 2)
                {
                    string[] time = result[1].Split(FantasyTools.IO.sep_signeD);
                    if(time != null && time.Length == 2)
                    {
                        _spaceCD.SimpleTime = FantasyTools.Toolset.Get<float>(time[0]);
                        _spaceCD.HardTime = FantasyTools.Toolset.Get<float>(time[1]);
                    }
                }
            }
            else//space
            {
                // Columns in order: id, auto flag, tier id, type, map id, price, image path,
                // description, product list.
                string[] config = str.Split(CacheData.separator);
                if (config.Length < 7)
                    continue;
                index = 0;

                int id = FantasyTools.Toolset.Get<int>(config[index++]);
                // Any nonzero value marks the row as auto-unlocked.
                bool isAuto = FantasyTools.Toolset.Get<int>(config[index++]) == 0 ? false : true;
                int partId = FantasyTools.Toolset.Get<int>(config[index++]);
                SPACE_TYPE type = (SPACE_TYPE)FantasyTools.Toolset.Get<int>(config[index++]);
                // Casting an int to an enum never fails, so IsDefined is what rejects values other
                // than 0 and 1. For example, a type of 2 is logged and the row is skipped.
                if (!Enum.IsDefined(typeof(SPACE_TYPE), type))
                {
                    Debug.Log("Multiverse error : " + type.ToString());
                    continue;
                }
                SpaceData sd = new SpaceData();
                sd.ID = id;
                sd.IsAutoUnlock = isAuto;
                sd.PartID = partId;
                sd.eType = type;

                sd.MapID = FantasyTools.Toolset.Get<int>(config[index++]);
                sd.Price = FantasyTools.Toolset.Get<float>(config[index++]);
                sd.ImagePath = FantasyTools.Toolset.Get<string>(config[index++]);
                sd.Desc = index < config.Length ? FantasyTools.Toolset.Get<string>(config[index++]) : string.Empty;
                string mapProduct = index < config.Length ? FantasyTools.Toolset.Get<string>(config[index++]) : string.Empty;

                // Each product id must exist in the item table. Unknown ids are logged and
                // dropped, so a row can end up with fewer products than the file lists.
                if (!string.IsNullOrEmpty(mapProduct))
                {
                    string[] sp = mapProduct.Split(FantasyTools.IO.sep_signeD);
                    if (sp != null)
                    {
                        foreach(string product in sp)
                        {
                            ulong id2 = FantasyTools.Toolset.Get<ulong>(product);
                            if (GameData.Instance.ItemStaticMan.ItemInfoTotalData.ContainsKey(id2))
                            {
                                sd.MapProducts.Add(id2);
                            }
                            else
                            {
                                Debug.LogWarning("Map Product error ! mapid = " + sd.MapID + "  id= " + id2);
                            }
                        }
                    }
                }
                    // Rows are grouped by tier id and appended in file order. A tier's list is
                    // created the first time that tier appears.
                    List<SpaceData> spaces = _spaceTable.ContainsKey(partId) ? _spaceTable[partId] : new List<SpaceData>();
                    spaces.Add(sd);
                    if (!_spaceTable.ContainsKey(partId))
                        _spaceTable.Add(partId, spaces);
            }
        }
        //开发阶段 debug
        if (Application.isEditor)
        {
            foreach(KeyValuePair<int,List<SpaceData>> pair in _spaceTable)
            {
                Debug.Log("MultiverseSpace part =" + pair.Key + " map count =" + pair.Value.Count);
            }
        }
    }

    /// <summary>
    /// The lifecycle overrides do nothing. Init and Remove always report success.
    /// </summary>
    public override bool Remove()
    {
        return true;
    }

    public override bool Init()
    {
        return true;
    }

    public override void Process()
    { 
    }

    public override void Render()
    {
    }

    public override void Reset()
    {
    }
}
/// <summary>
/// 序列化存储结构
/// </summary>
[Serializable]
public class MultiverseSpaceData
{
    /// <summary>
    /// IsUnlocked maps each row ID to whether that row's IsLocked was false when the snapshot was
    /// taken.
    /// </summary>
    public bool DockIsUnlock = false;//传送门是否解锁
    public ModMultiverseSpace.SpaceCDTime cdDatas = new ModMultiverseSpace.SpaceCDTime();
    public ModMultiverseSpace.LastEnterData lastDatas = new ModMultiverseSpace.LastEnterData();
    public Dictionary<int, bool> IsUnlocked = new Dictionary<int,bool>();

    public MultiverseSpaceData()
	{
	}

    /// <summary>
    /// Returns null for a null player, and a default snapshot when the player has no multiverse
    /// module. The cooldowns and portal record are copied, so later module changes do not alter the
    /// snapshot. Unlock flags come from IsLocked only, so an auto-unlock row that was never
    /// explicitly unlocked is stored as false.
    /// </summary>
    public static MultiverseSpaceData GetMultiverseSpaceSD(Player player)
    {
        if (player == null)
            return null;
        MultiverseSpaceData md = new MultiverseSpaceData();
        ModMultiverseSpace mod = player.GetModule(MODULE_TYPE.MT_MULTIVERSESPACE) as ModMultiverseSpace;
        if (mod != null)
        {
            md.cdDatas = new ModMultiverseSpace.SpaceCDTime(mod._spaceCD);
            md.lastDatas = new ModMultiverseSpace.LastEnterData(mod._lastEnter);
        }
        if (mod != null)
        {
            md.cdDatas = new ModMultiverseSpace.SpaceCDTime(mod._spaceCD);
            md.lastDatas = new ModMultiverseSpace.LastEnterData(mod._lastEnter);
            foreach (KeyValuePair<int, List<ModMultiverseSpace.SpaceData>> pair in mod.SpaceTables)
            {
                foreach (ModMultiverseSpace.SpaceData data in pair.Value)
                {
                    md.IsUnlocked.Add(data.ID, !data.IsLocked);
                }
            }
            md.DockIsUnlock = mod.DockIsUnlock;
        }

        return md;
    }

    /// <summary>
    /// Resets only the cooldowns, back to 600.
    /// </summary>
    public void Clear()
    {
        cdDatas.Clear();
    }
}
