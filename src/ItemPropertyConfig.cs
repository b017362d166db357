/*
 * The properties of one item kind from the item table: its static id, name, type and child type
 * (with the child type's display name), description and intro texts, icon paths, model prefab,
 * the word its count is said with, its base attributes (ATTRIBUTE_TYPE -> value), its added attributes (ITEM_ADD_ATTRIBUTE ->
 * value, a ratio for the percentage kinds) and its item attributes (ITEM_ATTRIBUTE_TYPE -> value:
 * level, buy and sell price, ...). An item instance keeps its own copy (CItemBase.DynamicData)
 * beside the table's (OriginalData); Clone makes that copy.
 */
using System.Collections.Generic;

public class ItemPropertyConfig
{
    public ulong ITEM_STATIC_ID;
    public string ITEM_NAME = string.Empty;
    public int ITEM_TYPE_ID;
    public int ITEM_CHILDTYPE_ID;
    public string ITEM_CHILDTYPE_NAME = string.Empty;
    public string ITEM_DESC = string.Empty;
    public string ITEM_INTRO = string.Empty;
    public string ITEM_ICOPATH_SMALL = string.Empty;
    public string ITEM_ICOPATH_BIG = string.Empty;
    public string ITEM_RES_PREB = string.Empty;
    /// <summary>
    /// The word a count of this item is said with ("piece", "pill"), empty for none.
    /// </summary>
    public string ITEM_UNITNAME = string.Empty;

    public Dictionary<ATTRIBUTE_TYPE, float> ITEM_ATTRIBUTES_MAP = new Dictionary<ATTRIBUTE_TYPE, float>();
    public Dictionary<ITEM_ADD_ATTRIBUTE, float> ITEM_ADDATTRIBUTES_MAP = new Dictionary<ITEM_ADD_ATTRIBUTE, float>();
    public Dictionary<ITEM_ATTRIBUTE_TYPE, int> ITEM_ITEMATT_MAP = new Dictionary<ITEM_ATTRIBUTE_TYPE, int>();

    public int ITEM_ATTRIBUTE_COUNT
    {
        get { return ITEM_ATTRIBUTES_MAP.Count; }
    }

    public int ITEM_ADDATTRIBUTES_COUNT
    {
        get { return ITEM_ADDATTRIBUTES_MAP.Count; }
    }

    public ItemPropertyConfig Clone()
    {
        ItemPropertyConfig copy = (ItemPropertyConfig)MemberwiseClone();
        copy.ITEM_ATTRIBUTES_MAP = new Dictionary<ATTRIBUTE_TYPE, float>(ITEM_ATTRIBUTES_MAP);
        copy.ITEM_ADDATTRIBUTES_MAP = new Dictionary<ITEM_ADD_ATTRIBUTE, float>(ITEM_ADDATTRIBUTES_MAP);
        copy.ITEM_ITEMATT_MAP = new Dictionary<ITEM_ATTRIBUTE_TYPE, int>(ITEM_ITEMATT_MAP);
        return copy;
    }
}
