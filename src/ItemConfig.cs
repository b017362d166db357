/*
 * Shared item constants: data file paths, the number of effect slots, storage type codes with
 * their capacities, and equipment slot numbers.
 */
using UnityEngine;

public class ItemConfig
{
	//文件路径
	public const string		ITEM_STATIC_PATH					= "/Data/Item.dt";
	public const string		ITEM_EXTEND_PATH					= "/Data/ItemExtend.dt";
	public const string		ITEM_ACTION_PATH					= "/Data/ItemAction.dt";
	
	//文字表格路径
	public const string		ITEM_EXTEND_TEXT_PATH				= "conf/DataFile/ExtendScript";
	public const string		ITEM_ACTION_TEXT_PATH				= "conf/DataFile/ActionTable";
	
	/// <summary>
	/// Sets the size of the effect arrays and the loop counts in SItemStaticBaseInfo's Write, Read
	/// and TextRead. Changing it changes the record layout on both the binary and the text side.
	/// </summary>
	public const short		ITEM_EFFECT_COUNT					= 4;		//物品附加效果数量
	public const int		ITEM_ID_INDEX						= 10000;	//物品ID表的偏移值
	
	public const int		FOLDER_MAX_DUR						= 100;		//箱子的最大耐久度
	//物品存储位置（此值即为StoreType）
	public const short		ITEM_STORETYPE_NONE					= 0;
	public const short		ITEM_STORETYPE_INVENTORY			= 1;
	public const short		ITEM_STORETYPE_EQUIP				= 2;
	public const short		ITEM_STORETYPE_STORE				= 3;
	public const short		ITEM_STORETYPE_QUICKSLOT			= 4;
	/// <summary>
	/// One past the last storage type, so valid types are 0 to 4.
	/// </summary>
	public const short		ITEM_STORETYPE_MAX					= 5;
	//物品存储类型对应的最大数量
	public const short		ITEM_STORETYPE_INVENTORY_NUM		= 32;
	public const short		ITEM_STORETYPE_STORE_NUM			= 64;
	public const short		ITEM_STORETYPE_QUICKSLOT_NUM		= 64;
	
	//装备位置类型	EquipplaceType	short	0
	public const short		EQUIP_PLACE_UNKNOWN					= 0;
	//装备位置	EquipPlace	short	1
	public const short		EQUIP_PLACE_HEAD					= 1;
	public const short		EQUIP_PLACE_RIGHTHAND				= 2;
	public const short		EQUIP_PLACE_LEFTHAND				= 3;
	public const short		EQUIP_PLACE_UPPERBODY				= 4;
	public const short		EQUIP_PLACE_LOWERBODY				= 5;
	public const short		EQUIP_PLACE_GLOVES					= 6;
	public const short		EQUIP_PLACE_FOOT					= 7;
	public const short		EQUIP_PLACE_BACK					= 8;
	public const short		EQUIP_PLACE_NECKLACE				= 9;
	public const short		EQUIP_PLACE_EARRING1				= 10;
	public const short		EQUIP_PLACE_EARRING2				= 11;
	public const short		EQUIP_PLACE_RING1					= 12;
	public const short		EQUIP_PLACE_RING2					= 13;
	/// <summary>
	/// One past the last slot number. Valid values run from 0 (unknown) to 13, which is 14 in all.
	/// </summary>
	public const short		EQUIP_PLACE_COUNT					= 14;
}
