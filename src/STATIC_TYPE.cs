/// <summary>
/// Item type ids of the item table (ITEM_TYPE_ID), in the order of ItemCfgType: equipment, props
/// (spirit stones and pills), materials, and formulas (medicine guides).
/// </summary>
public enum STATIC_TYPE
{
	ST_NONE = 0,
	ST_EQUIP = 1,
	ST_PROP = 2,
	ST_STUFF = 3,
	ST_FORMULA = 4,
}
