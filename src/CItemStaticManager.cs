/*
 * The item table (GameData.Instance.ItemStaticMan) and the names of the item attribute kinds.
 * The table is Resources conf/ItemTable, loaded on first use: one item kind a line, tab-separated:
 * static id, name, type (ItemCfgType), child type (EquipCfgType for equipment), child type name,
 * description, intro, small icon, big icon, model prefab, base attributes, added attributes,
 * item attributes, unit name (the word a count is said with); each attribute cell is "kind:value" pairs (the enum's number) split by ',',
 * or "-" when empty. TryGetItemInfoByID finds a row by static id; ItemAtlasMan puts an item's
 * icon on a material. GetItemAddAttributeName gives the display name of an added attribute and,
 * for the kinds whose value is a ratio, the "%" suffix (empty for flat values); GetItemTypeName
 * gives the description of a value of one of the item enums, empty when it has none.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class CItemStaticManager
{
    static readonly Dictionary<ITEM_ADD_ATTRIBUTE, KeyValuePair<string, string>> s_mapAddAttributeName =
        new Dictionary<ITEM_ADD_ATTRIBUTE, KeyValuePair<string, string>>
    {
        { ITEM_ADD_ATTRIBUTE.IAAT_MAG_REPLY, new KeyValuePair<string, string>("法力回复", "") },
        { ITEM_ADD_ATTRIBUTE.IAAT_MAXHP_PERCENT, new KeyValuePair<string, string>("生命上限", "%") },
        { ITEM_ADD_ATTRIBUTE.IAAT_MAXMP_PERCENT, new KeyValuePair<string, string>("法力上限", "%") },
        { ITEM_ADD_ATTRIBUTE.IAAT_PHYATK_PERCENT, new KeyValuePair<string, string>("物理攻击", "%") },
        { ITEM_ADD_ATTRIBUTE.IAAT_MAGATK_PERCENT, new KeyValuePair<string, string>("法术攻击", "%") },
        { ITEM_ADD_ATTRIBUTE.IAAT_PHYDEF_PERCENT, new KeyValuePair<string, string>("物理防御", "%") },
        { ITEM_ADD_ATTRIBUTE.IAAT_MAGDEF_PERCENT, new KeyValuePair<string, string>("法术防御", "%") },
        { ITEM_ADD_ATTRIBUTE.IAAT_PHYDEF_VALUE, new KeyValuePair<string, string>("物理防御", "") },
        { ITEM_ADD_ATTRIBUTE.IAAT_MAGDEF_VALUE, new KeyValuePair<string, string>("法术防御", "") },
        { ITEM_ADD_ATTRIBUTE.IAAT_CRITICAL_PERCENT, new KeyValuePair<string, string>("暴击率", "%") },
        { ITEM_ADD_ATTRIBUTE.IAAT_PHYHURTLESS_PERCENT, new KeyValuePair<string, string>("物理减伤", "%") },
        { ITEM_ADD_ATTRIBUTE.IAAT_MAGHURTLESS_PERCENT, new KeyValuePair<string, string>("法术减伤", "%") },
        { ITEM_ADD_ATTRIBUTE.IAAT_ABSORB_PERCENT, new KeyValuePair<string, string>("吸血", "%") },
        { ITEM_ADD_ATTRIBUTE.IAAT_FEATK_PERCENT, new KeyValuePair<string, string>("元素攻击", "%") },
    };

    static readonly Dictionary<Type, Dictionary<int, string>> s_mapTypeName = new Dictionary<Type, Dictionary<int, string>>
    {
        { typeof(ItemType), new Dictionary<int, string>
            {
                { (int)ItemType.ITEM_EQUIP, "装备" },
                { (int)ItemType.ITEM_MATERIAL, "材料" },
                { (int)ItemType.ITEM_SKILLBOOK, "技能书" },
            }
        },
    };

    /// <summary>
    /// Puts item icons on materials: the icon of an item is the texture
    /// "ItemAtlas/icon/Item_icon_<static id>", "ItemAtlas/icon/Item_icon_0" when it has none.
    /// </summary>
    public class CItemAtlasManager
    {
        public const string ICON_PATH = "ItemAtlas/icon/Item_icon_";

        public Texture GetIcon(ulong id)
        {
            Texture tex = ResourceLoader.Load(ICON_PATH + id, typeof(Texture)) as Texture;
            if (tex == null)
                tex = ResourceLoader.Load(ICON_PATH + "0", typeof(Texture)) as Texture;
            return tex;
        }

        /// <summary>
        /// The icon on a copy of the material (the EZGUI buttons share theirs).
        /// </summary>
        public void SetImgInAtlasByEZGUI(ulong id, ref Material mat)
        {
            Material copy = mat != null ? new Material(mat) : new Material(Shader.Find("Diffuse"));
            copy.mainTexture = GetIcon(id);
            mat = copy;
        }

        public void SetImgInAtlasByEZGUI(long id, ref Material mat)
        {
            SetImgInAtlasByEZGUI((ulong)id, ref mat);
        }

        public void SetImgInAtlas(ulong id, ref Material mat)
        {
            SetImgInAtlasByEZGUI(id, ref mat);
        }
    }

    public CItemAtlasManager ItemAtlasMan = new CItemAtlasManager();

    private Dictionary<ulong, ItemPropertyConfig> m_mapItemInfo;

    /// <summary>
    /// Every row of the item table by static id.
    /// </summary>
    public Dictionary<ulong, ItemPropertyConfig> ItemInfoTotalData
    {
        get
        {
            if (m_mapItemInfo == null)
                LoadItemTable();
            return m_mapItemInfo;
        }
    }

    public void LoadItemTable()
    {
        m_mapItemInfo = new Dictionary<ulong, ItemPropertyConfig>();
        foreach (string line in NS_RoleBaseFun.RoleBaseFun.LoadConfInAssets("ItemTable"))
        {
            string[] c = line.Split('\t');
            ulong id;
            if (c.Length < 4 || !ulong.TryParse(c[0].Trim(), out id))
                continue;
            ItemPropertyConfig cfg = new ItemPropertyConfig();
            cfg.ITEM_STATIC_ID = id;
            cfg.ITEM_NAME = Cell(c, 1);
            cfg.ITEM_TYPE_ID = ToInt(Cell(c, 2));
            cfg.ITEM_CHILDTYPE_ID = ToInt(Cell(c, 3));
            cfg.ITEM_CHILDTYPE_NAME = Cell(c, 4);
            cfg.ITEM_DESC = Cell(c, 5);
            cfg.ITEM_INTRO = Cell(c, 6);
            cfg.ITEM_ICOPATH_SMALL = Cell(c, 7);
            cfg.ITEM_ICOPATH_BIG = Cell(c, 8);
            cfg.ITEM_RES_PREB = Cell(c, 9);
            foreach (KeyValuePair<int, float> kv in Pairs(Cell(c, 10)))
                cfg.ITEM_ATTRIBUTES_MAP[(ATTRIBUTE_TYPE)kv.Key] = kv.Value;
            foreach (KeyValuePair<int, float> kv in Pairs(Cell(c, 11)))
                cfg.ITEM_ADDATTRIBUTES_MAP[(ITEM_ADD_ATTRIBUTE)kv.Key] = kv.Value;
            foreach (KeyValuePair<int, float> kv in Pairs(Cell(c, 12)))
                cfg.ITEM_ITEMATT_MAP[(ITEM_ATTRIBUTE_TYPE)kv.Key] = (int)kv.Value;
            cfg.ITEM_UNITNAME = Cell(c, 13);
            m_mapItemInfo[id] = cfg;
        }
    }

    static string Cell(string[] c, int i)
    {
        if (i >= c.Length)
            return string.Empty;
        string s = c[i].Trim();
        return s == "-" ? string.Empty : s;
    }

    static int ToInt(string s)
    {
        int v;
        return int.TryParse(s, out v) ? v : 0;
    }

    static List<KeyValuePair<int, float>> Pairs(string cell)
    {
        List<KeyValuePair<int, float>> list = new List<KeyValuePair<int, float>>();
        if (string.IsNullOrEmpty(cell))
            return list;
        foreach (string pair in cell.Split(','))
        {
            string[] kv = pair.Split(':');
            int k;
            float v;
            if (kv.Length == 2 && int.TryParse(kv[0].Trim(), out k)
                && float.TryParse(kv[1].Trim(), NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out v))
                list.Add(new KeyValuePair<int, float>(k, v));
        }
        return list;
    }

    public bool TryGetItemInfoByID(ulong id, out ItemPropertyConfig info)
    {
        return ItemInfoTotalData.TryGetValue(id, out info);
    }

    /// <summary>
    /// True when the item kind is in the table with a known item type.
    /// </summary>
    public bool IsHaveClassify(ulong id)
    {
        ItemPropertyConfig info;
        return TryGetItemInfoByID(id, out info) && GetItemCfgTpyeByID(info.ITEM_TYPE_ID) != ItemCfgType.ITCT_UNKNOWN;
    }

    /// <summary>
    /// The item's name, empty when the id is not in the table.
    /// </summary>
    public string GetItemNameByID(ulong id)
    {
        ItemPropertyConfig info;
        return TryGetItemInfoByID(id, out info) ? info.ITEM_NAME : string.Empty;
    }

    public ItemCfgType GetItemCfgTpyeByID(int typeId)
    {
        if (Enum.IsDefined(typeof(ItemCfgType), typeId))
            return (ItemCfgType)typeId;
        return ItemCfgType.ITCT_UNKNOWN;
    }

    public EquipCfgType GetEquipCfgTpyeByID(int childTypeId)
    {
        if (Enum.IsDefined(typeof(EquipCfgType), childTypeId))
            return (EquipCfgType)childTypeId;
        return EquipCfgType.EQCHILD_CT_UNKNOWN;
    }

    /// <summary>
    /// The item kinds (every ItemCfgType but unknown), in their order.
    /// </summary>
    public List<ItemCfgType> GetItemEnumGroup()
    {
        List<ItemCfgType> list = new List<ItemCfgType>();
        foreach (ItemCfgType t in Enum.GetValues(typeof(ItemCfgType)))
            if (t != ItemCfgType.ITCT_UNKNOWN && !list.Contains(t))
                list.Add(t);
        return list;
    }

    /// <summary>
    /// The equipment kinds (every EquipCfgType but unknown), in their order.
    /// </summary>
    public List<EquipCfgType> GetEquipEnumGroup()
    {
        List<EquipCfgType> list = new List<EquipCfgType>();
        foreach (EquipCfgType t in Enum.GetValues(typeof(EquipCfgType)))
            if (t != EquipCfgType.EQCHILD_CT_UNKNOWN && !list.Contains(t))
                list.Add(t);
        return list;
    }

    /// <summary>
    /// Key: the display name; Value: "%" for ratio kinds, else empty. An unknown kind gives two
    /// empty strings.
    /// </summary>
    public static KeyValuePair<string, string> GetItemAddAttributeName(ITEM_ADD_ATTRIBUTE type)
    {
        KeyValuePair<string, string> name;
        if (s_mapAddAttributeName.TryGetValue(type, out name))
            return name;
        return new KeyValuePair<string, string>(string.Empty, string.Empty);
    }

    public static string GetItemTypeName(Type enumType, int value)
    {
        Dictionary<int, string> names;
        string name;
        if (enumType != null && s_mapTypeName.TryGetValue(enumType, out names) && names.TryGetValue(value, out name))
            return name;
        return string.Empty;
    }
}
