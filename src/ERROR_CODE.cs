/// <summary>
/// Declares shared integer codes: action indices for animations, activation kinds, attribute kinds,
/// buff effect kinds, weapon, bind and effect attachment points, and several smaller sets.
/// ACTION_INDEX values are written in hex but equal the decimal number in most trailing labels, so
/// 0x64 is 100 for A100 and 0x259 is 601 for A601. Members without an explicit value count up by
/// one from the previous member.
/// </summary>
public enum ACTION_INDEX
{
	AN_NONE							= 0x00,
	/************************************************************************/
	/* 动作序号101-399，表示事基础动作类apeMove。                          */
	/* 动作序号101-199					基础动作                            */
	/* 动作序号200-299					互动动作                            */
	/* 动作序号300-399					攻击动作                            */
	/************************************************************************/
	AN_IDLE							= 0x64,			//A100RegularIdle	常规站立(通常是左右走动)
	/// <summary>
	/// 0x6E to 0x70 are 110 to 112, so the left and right steps sit directly after walking.
	/// </summary>
	AN_WALK							= 0x6E,			//A110WWalkStraight	原地走动
	AN_LEFT							= 0x6F,
	AN_RIGHT						= 0x70,
	/// <summary>
	/// 0x78 is 120; 0x82 and 0x83 below are 130 and 131.
	/// </summary>
	AN_RUN							= 0x78,			//A120Run			奔跑
	AN_DIE							= 0x82,			//A130Dead			死亡
	AN_JUMP							= 0x83,			//A131Jump			跳跃
	AN_QUALM							= 0x8C,			//A140Qualm			不安
	AN_FEATURE						= 0x8D,			//A141Feature		巡逻
	AN_FACEDOWN_STANDUP			= 0x91,			//A145FacedownStandup趴地起立
	AN_FACEUP_STANDUP				= 0x92,			//A146FaceupStandup	躺地起立
	/// <summary>
	/// 0x96 to 0x9D run without gaps from 150 to 157.
	/// </summary>
	AN_TURN							= 0x96,			//A150TurnItself	转身
	AN_PROVOKE						= 0x97,			//A151Provoke		挑衅
	AN_FALLBACK						= 0x98,			//A152Fallback		后退
	AN_BEG							= 0x99,			//A153Beg			求饶
	AN_FLEE							= 0x9A,			//A154Flee			逃跑
	AN_SPAWN						= 0x9B,			//A155Spawn			出生
	AN_COLLECTION					= 0x9C,			//A156Collection	采集
	AN_CHEST						= 0x9D,			//A157Chest			开宝箱
	/// <summary>
	/// The five talk codes 0x122 to 0x126 are 290 to 294, so talk variant n is the value of
	/// AN_TALK_0 plus n.
	/// </summary>
	AN_TALK_0						= 0x122,		//A290Talk			说话
	AN_TALK_1						= 0x123,		//A290Talk			说话
	AN_TALK_2						= 0x124,		//A290Talk			说话
	AN_TALK_3						= 0x125,		//A290Talk			说话
	AN_TALK_4						= 0x126,		//A290Talk			说话
	//新的表情
	AN_FALLOW_0						= 0x12C,		//A300Talk			AI状态
	AN_ATTACK_0						= 0x15E,		//A350Talk			攻击
	AN_BEATTACK_0					= 0x17C,		//A380Beat			被击中状态1
	AN_BEATTACK_1					= 0x17D,		//A380Beat			被击中状态1
	AN_BEATTACK_2					= 0x17E,		//A381BeatHard		被击中状态2
	AN_BEATTACK_3					= 0x17F,		//A382BeatFly		被击飞中状态3
	AN_BEATTACK_4					= 0x180,		//A383BeatDie		被击死亡状态4
	/// <summary>
	/// 0x190 is 400; 0x195 is 405, and 0x19A to 0x19C are 410 to 412.
	/// </summary>
	AN_FLOATING						= 0x190,		//A400Floating		浮游
	AN_BATTLE_STAND					= 0x195,		//A405BattleStand	战斗准备
	AN_DODGE						= 0x19A,		//A410Dodge			闪避
	AN_JUMP_DODGE					= 0x19B,		//A411JumpDodge		跳闪
	AN_JUMP_BACK_DODGE				= 0x19C,		//A412JumpBackDodge	后跳闪避
	/// <summary>
	/// 0x1C3 to 0x1C6 are 451 to 454.
	/// </summary>
	AN_GB_IN_FIGHT					= 0x1C3,		//A451InFight			死亡战斗状态
	AN_GB_WEAKNESS					= 0x1C4,		//A452Weakness			死亡虚弱状态
	AN_SAB_WEAKNESSFORSECOND		= 0x1C5,		//A453WeaknessForSecond  死亡虚弱运功状态
	AN_SAB_WEAKNESSFORTHIRD			= 0x1C6,		//A454WeaknessForThird   死亡虚弱运功攻击
	/// <summary>
	/// 0x1F4 is 500.
	/// </summary>
	AN_FLY							= 0x1F4,		//飞行物飞行状态1
	/// <summary>
	/// 0x259 to 0x26C are 601 to 620, so AN_ATTACKn_NAME equals 600 plus n; for example
	/// AN_ATTACK12_NAME is 0x264, or 612.
	/// </summary>
	AN_ATTACK1_NAME					= 0x259,		//A601Attack01
	AN_ATTACK2_NAME					= 0x25A,		//A602Attack02
	AN_ATTACK3_NAME					= 0x25B,		//A603Attack03
	AN_ATTACK4_NAME					= 0x25C,		//A604Attack04
	AN_ATTACK5_NAME					= 0x25D,		//A605Attack05
	AN_ATTACK6_NAME					= 0x25E,		//A606Attack06
	AN_ATTACK7_NAME					= 0x25F,		//A607Attack07
	AN_ATTACK8_NAME					= 0x260,		//A608Attack08
	AN_ATTACK9_NAME					= 0x261,		//A609Attack09
	AN_ATTACK10_NAME				= 0x262,		//A610Attack10
	AN_ATTACK11_NAME				= 0x263,		//A611Attack21
	AN_ATTACK12_NAME				= 0x264,		//A612Attack22
	AN_ATTACK13_NAME				= 0x265,		//A613Attack23
	AN_ATTACK14_NAME				= 0x266,		//A614Attack24
	AN_ATTACK15_NAME				= 0x267,		//A615Attack25
	AN_ATTACK16_NAME				= 0x268,		//A616Attack26
	AN_ATTACK17_NAME				= 0x269,		//A617Attack41
	AN_ATTACK18_NAME				= 0x26A,		//A618Attack42
	AN_ATTACK19_NAME				= 0x26B,		//A619Attack43
	AN_ATTACK20_NAME				= 0x26C,		//A620Attack44
	/// <summary>
	/// 0x28B to 0x28F are 651 to 655.
	/// </summary>
	AN_ATTACK_DINT					= 0x28B,		//A651ANAttackDiant
	AN_ATTACK1_DINT					= 0x28C,		//A652ANAttack01Diant
	AN_ATTACK2_DINT					= 0x28D,		//A653ANAttack02Diant
	AN_ATTACK3_DINT					= 0x28E,		//A654ANAttack03Diant
	AN_ATTACK4_DINT					= 0x28F,		//A655ANAttack04Diant
	/// <summary>
	/// Declared after the 65x codes, yet 0x280 is 640; source order does not affect explicit
	/// values, and 0x280 to 0x283 are 640 to 643.
	/// </summary>
	AN_HUGE_RUN_NAME				= 0x280,		//A640Run
	AN_SHANBI_NAME					= 0x281,		//A641FastAttackShanbi	
	AN_SHANBI2_NAME					= 0x282,		//A642FastAttackShanbi2
	AN_SHANBI3_NAME					= 0x283,		//A643FastAttackShanbi3
	/// <summary>
	/// 0x28A is 650, and 0x294 below is 660.
	/// </summary>
	AN_HUGE_CHU_NAME				= 0x28A,		//A650Chu
	AN_HUGE_SHOU_NAME				= 0x294,
	//新动作
	AN_SKILL_TREAD					= 0x320,		//A800Skilltread	测坎特大武技
	AN_SKILL_CONEOFCOLD				= 0x321,		//A801Skilltconeofcold冰锥术大武技
	AN_SKILL_SWALLOW				= 0x322,		//A802Skillsswallow吞噬特大武技
	AN_SKILL_ICE_CIRCLE				= 0x323,		//A803		冰圈术
	AN_SKILL_TREAD_START 			= 0x324,		//A804		时光一跳  (开始)
	AN_SKILL_TREAD_END 				= 0x325,		//A805		时光一跳	(结束)
	/// <summary>
	/// 0x361 is 865, and 0x378 below is 888.
	/// </summary>
	AN_SKILL_XULI					= 0x361,		//A865 蓄力
	AN_JUNENG_START 				= 0x378,		//A888		军能起始动作
	/********************** UnKownAnimation动作类 **************************/ 
	AN_JUMP_START_GROUND			= 0x37A,		//A890Jump			地面起跳			
	AN_JUMP_UP						= 0x37B,		//A891Jump			跳跃上升
	AN_JUMP_TURN					= 0x37C,		//A892Jump			跳跃转折
	AN_JUMP_DOWN					= 0x37D,		//A893Jump			跳跃下降
	AN_JUMP_END						= 0x37E,		//A894Jump			跳跃低点稳定
	AN_PUSH_STAND					= 0x37F,		//A895				推动 / push
	AN_PUSH_FORWARD					= 0x380,		//A896				向前
	AN_PUSH_BACK					= 0x381,		//A897				向后
	AN_PUSH_RIGHT					= 0x382,		//A898				向右
	AN_PUSH_LEFT					= 0x383,		//A899				向左
	/// <summary>
	/// 0x385 is 901; no member has the value 900.
	/// </summary>
	AN_FACE							= 0x385,		//A901				自定义
	
	/// <summary>
	/// 0x3E7 is 999.
	/// </summary>
	AN_DEFAULT						= 0x3E7,		//A999				SAMS默认动作
	/// <summary>
	/// The hurt reactions 0x6A4 to 0x6AD are 1700 to 1709.
	/// </summary>
	AN_HURT_STAND					= 0x6A4,		//A1700HurtStand	受击站立
	AN_HURT_FLY_UP					= 0x6A5,		//A1701HurtFlyUP 	向上位移不着地 受击
	AN_HURT_FLY_DOWN				= 0x6A6,		//A1702HurtFlyDown  向下位移不着地受击
	AN_HURT_DOWN_FLY				= 0x6A7,		//A1703HurtDownFly	向下位移着地受击
	AN_HURT_UP_FLY					= 0x6A8,		//A1704HurtUpFly	向上位移着地受击
	AN_HURT_MOVE_GROUND				= 0x6A9,		//A1705HurtMoveGround移动位移受击
	AN_HURT_DOWN					= 0x6AA,		//A1706HurtDown		倒地状态受击
	AN_HURT_UP						= 0x6AB,		//A1707HurtUp		起身状态受击
	AN_HURT_FALL_DOWN				= 0x6AC,		//A1708HurtFallDown	倒地过程受击
	AN_HURT_MOVE_STOP				= 0x6AD,		//A1709HurtMoveStop	移动全身不动受击
		
	/// <summary>
	/// 0x708 and 0x709 are 1800 and 1801.
	/// </summary>
	AN_ROTATE_LEFT					= 0x708,		//A1800RotateLeft	向左旋转
	AN_ROTATE_RIGHT					= 0x709,		//A1801RotateRight	向右旋转
	
	/// <summary>
	/// 0x73A to 0x740 are 1850 to 1856. Knockback level k is AN_HURT_LEVEL1 plus k minus 1, e.g.
	/// level 3 is 0x73C, or 1852.
	/// </summary>
	AN_HURT_LEVEL1					= 0x73A,		//A1850HurtLevel1	一级击退动作
	AN_HURT_LEVEL2					= 0x73B,		//A1851HurtLevel2	二级击退动作
	AN_HURT_LEVEL3					= 0x73C,		//A1852HurtLevel3	三级击退动作
	AN_HURT_LEVEL4					= 0x73D,		//A1853HurtLevel4	四级击退动作
	AN_HURT_STAND_UP				= 0x73E,		//A1854HurtLevel3	站起动作
	AN_HURT_FLY_LOW					= 0x73F,		//A1855HurtFlyLow	小击飞着地
	AN_HURT_FLY_HIGH				= 0x740,		//A1856HurtFlyHigh	大击飞着地
	/************************************************************************/
	/* 动作序号801-900，作为技能使用的动作。若不是使用动作作为技能的化就   */
	/* 不要使用这些范围内的动作序号                                             */
	/************************************************************************/

	
	
	ACTION_DIE						= AN_DIE,
	AN_DEAD						= AN_DIE,
	ACTION_INDEX_IDLE						= AN_IDLE,
	AN_STAND						= AN_IDLE,
	RUN						= AN_RUN,
	ACTION_INVALID						= AN_NONE,
	/// <summary>
	/// Actions that skills and stage code name beyond the table above; they count up from 0x7D0 (2000).
	/// </summary>
	ACTION_ATTACK_SIMPLE_1						= 0x7D0,
	ACTION_PUSH_BACK_INDEX						= AN_PUSH_BACK,
	ACTION_PUSH_FORWARD_INDEX						= AN_PUSH_FORWARD,
	ACTION_PUSH_LEFT_INDEX						= AN_PUSH_LEFT,
	ACTION_PUSH_RIGHT_INDEX						= AN_PUSH_RIGHT,
	ACTION_PUSH_STAND_INDEX						= AN_PUSH_STAND,
	ACTION_STRUCK						= 0x7D6,
	ACTION_YW02,
	ACT_1014G,
	ACT_BE_ATTACKED0,
	ACT_BE_ATTACKED1,
	ACT_BE_HIT,
	ACT_FLINCH,
	ACT_YWJN,
	AC_STAND,
	AN_ATTACK7,
	AN_BORN_RETURN,
	AN_GET_HIT_1,
	AN_HIT_UPSKY,
	AN_HURT,
	AN_HURT_FKSTRIKE_FLY,
	AN_READY,
	AN_REDWOLF_D,
	AN_SKILL,
	AN_SKILLHIT,
	AN_SKILL_02,
	AN_SKILL_FREEZING_END,
	AN_SKILL_JLTD,
	AN_SKILL_ONE_002,
	AN_SKILL_TREAD_FINISH,
	AN_SMART_SKILL_CHARGE,
	AN_WAIT,
	AN_WIN,
	APPEAR,
	BOSS11_SKILL05,
	CASTSPELLPREP,
	CITYHALLBOSS_K18,
	FIGHT_EX_SKILL_02_DOWN,
	HITFLY_TEST,
	HURT_FALLDOWN,
	NM_STAND1,
	ROLEAC_FAINT,
	SECOND_FORM_ATTACK,
	SHUAIXUE_SK2,
	Z_CJ_2,
	// Skills store it as their stop-animate state, the third one.
	AI_3						= 3,
}
/// <summary>
/// The values are explicit, and Null at zero is the invalid kind, so an unset field reads as Null.
/// </summary>
public enum ACTIVE_TYPE
{
	Null		= 0,	// 无效
	Function	= 1,	// 功能
	Distance	= 2,	// 距离
	ACTIVE_WHEN_SOME_HERO,
}
public enum ADEPT_ATTRIBUTE
{
	/// <summary>
	/// -1 marks an unknown attribute, which leaves 0 free for the total-attack kind.
	/// </summary>
	AAT_UNKONW		= -1,
	AAT_ALL_ATK		= 0,	// 总攻击
	AAT_ALL_DEF		= 1,	// 总防御
	AAT_PHY_ATK		= 2,	// 物理攻击
	AAT_MAG_ATK		= 3,	// 魔法攻击
	AAT_PHY_DEF		= 4,	// 物理防御
	AAT_MAG_DEF		= 5,	// 魔法防御
	AAT_ATK_RANG	= 6,	// 攻击范围
	AAT_ATK_DIS		= 7,	// 攻击距离
	AAT_ATK_SPEED	= 8,	// 武器攻击速度(fAttackSpeed)
	AAT_WEAPON_SKILL = 9,
};
/// <summary>
/// Starts at 1 with no zero member, so a default or unset value is 0 and matches no name.
/// </summary>
public enum AMBITLEVEL
{
	LIANQI_MIDDLE = 1,
	LIANQI_UPPER = 2,
	ZHUJI_LOWER = 3,
	ZHUJI_MIDDLE = 4,
};
/// <summary>
/// The values are implicit: APET_NOMOVEBACK is 1, up to APET_GRASP at 4.
/// </summary>
public enum APEType
{
	APET_NONE = 0,			
	APET_NOMOVEBACK,			//不移动的僵直,打空的情况
	APET_MOVEBACK,				//移动有移动的僵直,打中的情况
	APET_THROW,					//被投出,
	APET_GRASP,					//被抓住
}
public enum ATTACHMENT
{
	LEFT_WEAPON  = 0,//武器左位置
	RIGHT_WEAPON = 1,//武器右位置
}
/// <summary>
/// Values 0 to 2 are written out, so reordering the members keeps their numbers.
/// </summary>
public enum BIND_POS
{
	BP_HEAD = 0,
	BP_LHAND = 1,
	BP_RHAND = 2
}
/// <summary>
/// Implicit values run from 0 to 3, from NONE to BREAK_DISTANCE.
/// </summary>
public enum BORN_BEV_TYPE
{
	NONE = 0,
	ANIMATION,//播放动画
	JUMP,//跳（到目的坐标）
	BREAK_DISTANCE,//脱离攻击者
};
/// <summary>
/// All values are implicit, each one more than the previous, so inserting, removing or reordering a
/// member changes every later number. For example, ADD_MP is 10, ADD_ATTACK is 19 and DEL_DAMAGE is
/// 35.
/// </summary>
public enum BUFF_VALUE_TYPE
{
	NONE = 0,
	ADD_HP,
	DEL_HP,
	ADD_MAX_HP,
	DEL_MAX_HP,//不改变当前值，例如世界之心的拳
	ADD_HP_PER,
	DEL_HP_PER,
	ADD_MAX_HP_PER,
	DEL_MAX_HP_PER,
	DEL_REAMIN_HP_PER,
	
	ADD_MP,
	DEL_MP,
	ADD_MAX_MP,
	DEL_MAX_MP,
	ADD_MP_PER,
	DEL_MP_PER,
	ADD_MAX_MP_PER,
	DEL_MAX_MP_PER,
	DEL_REAMIN_MP_PER,
	
	ADD_ATTACK,//物理攻击力
	DEL_ATTACK,
	ADD_ATTACK_PER,
	DEL_ATTACK_PER,
	
	ADD_MATTACK,//法术攻击力
	DEL_MATTACK,
	ADD_MATTACK_PER,
	DEL_MATTACK_PER,
	
	ADD_DEF,//物理防御
	DEL_DEF,
	ADD_DEF_PER,
	DEL_DEF_PER,
	
	ADD_MDEF,//法术防御
	DEL_MDEF,
	ADD_MDEF_PER,
	DEL_MDEF_PER,
	
	DEL_DAMAGE,//物理伤害
	DEL_DAMAGE_PER,//物理伤害
	
	DEL_MDAMAGE,//魔法伤害
	DEL_MDAMAGE_PER,//魔法伤害
	NO_MATTACK, //不能使用物理技能
	NO_ATTACK,//不能使用魔法技能
	ABSORB_DAMAGE,//吸收所有伤害
	ATTACK_HP,//攻击者回复的HP值
	DAMAGE_BACK,//反弹的伤害
	HIDE,//隐身
	ADD_GOLD_PROPERTY,//增加金资质
	ADD_WOOD_PROPERTY,//增加木资质
	ADD_WATER_PROPERTY,//增加水资质
	ADD_FIRE_PROPERTY ,//增加火资质
	ADD_SOIL_PROPERTY,	//增加土资质
	ADD_ALL_PERPERTY_PER,//增加所有资质的百分比（有的资质是负数，所以用这个）
	DEL_SKILL_SPEED,//技能施法减速
	DEL_WALK_SPEED,//移动减速
	CHANGE_ROLE,//变身
	
	NONO,//不会晕　只要有石化　冰冻就会解了
	SLEEP,//睡眠状态
	BIND,
	DIZZY,//虚弱
	NO_SKILL,//封印　沉默法术技能
	
	FALL_DOWN,//倒地
	NO_BREAK, //霸体状态下，将不会倒地
	FROZEN,//冻结（例如冰冻，石化） 不能移动和不能使用技能
	CHARM,//魅惑
	FIREBLADE,//火羽刃
	ATTACK_RETURN, //返回攻击 每多少次攻击就反击一次
	NO_NO_BREAK, //强制不霸体状态
	CRAZY_BLADE_ONE, //可释放狂刃一技能
	CRAZY_BLADE_TWO, //可释放狂刃二技能
	HIT_SLOW, //击中减速
	
	HIT_DEL_ATTACK,//击中降攻击
	CONTROL_MONSTER,//控制怪物
	BLOOD_BLADE,//血刃
	YRYY_FJ,	//元素永恒－－火舞
	YRYY_ZR,	//元素永恒－－指燃
	YRYY_SR,	//元素永恒－－水刃
	CRITICAL_HIT,	//提升爆击
	SHEN_JIAN,	//神剑技能
	PHY_DEF,	//物防技能
	XUE_LONG,	//雪龙技能
	HIT_FROZEN,	//击中冰冻技能
	MAG_DEF,	//魔防技能
	TRANSPARENT,//隐身
	ATT_FEEBLE,//攻击衰弱
	CHAIN_HURT, //连击计数增益
	AI_JUDJE, //连击计数增益
	MATERIAL_BING,//原材料冰块
	THUNDER_ZONE,//雷阵 雷电术变身
	INVINCIBLE,//无敌状态
	/// <summary>
	/// Counting on, COUNT is 88 and NOT_MP is 89.
	/// </summary>
	COUNT,//通用buff值
	NOT_MP,//不会因失MP而中断状态
};
/// <summary>
/// Starts at 1 with BACK, so 0 matches no attachment point.
/// </summary>
public enum CHILD_ARM_POINT
{
    BACK			= 1,			//1不改动，默认为背后
    LEFT_HAND       = 2,			//左手
    RIGHT_HAND      = 3,			//右手
    LEFT_WAIST		= 4,			//左腰部
    RIGHT_WAIST		= 5				//右腰部
}
/// <summary>
/// The values run from 0 to 18 without gaps; TOP at 0 and TOP_HEAD at 18 are separate codes.
/// </summary>
public enum CHILD_EFFECT_POINT
{
	
	TOP				= 0,			//头顶中央
	HEAD			= 1,			//头
	MOUTH			= 2,			//嘴
	THROAT			= 3,			//喉咙
	NECK			= 4,			//脖子
	
	CHEST			= 5,			//胸口
	ABDOMEN			= 6,			//腹部
	ASS				= 7, 			//屁股
	
	LEFT_SHOULDER	= 8, 			//左肩
	LEFT_ELBOW		= 9, 			//左手肘
	LEFT_HAND		= 10,			//左手掌
	
	RIGHT_SHOULDER	= 11, 			//右肩
	RIGHT_ELBOW		= 12, 			//右手肘
	RIGHT_HAND		= 13, 			//右手掌
	
	LEFT_KNEE		= 14, 			//左膝盖
	LEFT_FOOT		= 15,			//左脚掌
	
	RIGHT_KNEE		= 16, 			//右膝盖
	RIGHT_FOOT		= 17 ,			//右脚掌
	
	TOP_HEAD		= 18			//头顶正中		
	
}
