/*
 * The attributes of a role (ModAttribute) and of an item: health and mana, attack and defence,
 * the five elements, speeds, AI ranges and counters, money, level and growth values.
 */
public enum ATTRIBUTE_TYPE
{
	ATT_NONE = 0,
	ATT_HP,					//当前生命
	ATT_MAXHP,				//最大生命
	ATT_MP,					//当前法力
	ATT_MAXMP,				//最大法力
	ATT_PHY_ATK,			//物理攻击
	ATT_PHY_DEF,			//物理防御
	ATT_MAG_ATK,			//法术攻击
	ATT_MAG_DEF,			//法术防御
	ATT_CRITICAL,			//暴击伤害
	ATT_CRITCHANCE,			//暴击率
	ATT_FIVE_ELEMENT_ATK,	//五行攻击
	ATT_METAL_ELEMENT,		//金
	ATT_WOOD_ELEMENT,		//木
	ATT_WATER_ELEMENT,		//水
	ATT_FIRE_ELEMENT,		//火
	ATT_EARTH_ELEMENT,		//土
	ATT_MOVESPEED,			//移动速度
	ATT_MOVESPEED_ORIGN,	//原始移动速度
	ATT_HMOVESPEED,			//横向移动速度
	ATT_BMOVESPEED,			//后退速度
	ATT_VIEW_RANGE,			//视野
	ATT_ATTACK_RANGE,		//攻击范围
	ATT_ATTACK_TIMES,		//连击次数
	ATT_CUR_ATK_TIMES,		//当前连击次数
	ATT_PREPARE_TIME,		//攻击准备时间
	ATT_WALKPATH,			//巡逻路径
	ATT_LEVEL,				//等级
	ATT_MONEY,				//金钱
	ATT_HunVal,				//魂值
	ATT_CHAPTER,			//章节
	ATT_GROW,				//成长
	ATT_LIANTI,				//炼体
	ATT_LIANSHEN,			//炼神
	IAT_LEVEL,				//物品等级
	IAT_BUY_PRICE,			//买价
	IAT_SELL_PRICE,			//卖价
	ATT_COUNT
}
