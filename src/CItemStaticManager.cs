/*
 * Names of the item attribute kinds for the item screens: GetItemAddAttributeName gives the
 * display name of an added attribute and, for the kinds whose value is a ratio, the "%" suffix
 * (empty for flat values); GetItemTypeName gives the description of a value of one of the item
 * enums, empty when it has none.
 */
using System;
using System.Collections.Generic;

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
