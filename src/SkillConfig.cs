/*
 * Gathers global skill constants in a class that holds only constants: data file paths, slot and
 * effect limits, skill class names given as strings, and numeric codes for skill type, target,
 * range, value, attack, buff, hate and animation status. Most code groups start at 0 for an
 * invalid value and end with a MAX entry. For the type, range, value, attack, buff and hate
 * groups, MAX is one more than the last real code, so a code c in those groups lies in 0 < c <
 * MAX. SSkillPropertyData and CSkillPropertySet declare no public members, so the shown code only
 * defines their names.
 */
using UnityEngine;
/// <summary>
/// 全局的技能配置信息
/// </summary>
public class SkillConfig 
{
    //技能属性静态文件路径
    public const string SKILL_STATIC_TEXT_PATH = "conf/DataFile/Skill/SkillScript";
    /// <summary>
    /// Binary skill data path, kept separate from the text script path above.
    /// </summary>
    public const string SKILL_STATIC_PATH = "/Data/Skill.dt"; 
    /// <summary>
    /// 快捷键数量
    /// </summary>
    public const int SKILL_QUICK_SLOT_COUNT = 11;

    /// <summary>
    /// 技能支持的最大的特效数量
    /// </summary>
    public const int SKILL_EFFECT_TOTAL = 7;

    /// <summary>
    /// 索引配置组合技能ID最大值
    /// </summary>
    public const int SKILL_ID_INDEX = 1000;

    /// <summary>
    /// 爆炸技能的数量
    /// </summary>
    public const int SKILL_BOOM_TOTAL = 3;

    /// <summary>
    /// ShootValue的数量
    /// </summary>
    public const int SKILL_SHOOT_VALUE_TOTAL = 4;

    /// <summary>
    /// 动作数量,一个技能对应三个动作，0是手上举过程,1是攻击，2是攻击完的接触手上的收尾
    /// </summary>
    public const int SKILL_ANIMATE_COUNT = 3;

    
    /// <summary>
    /// 技能类型：非法
    /// </summary>
    public const short SKILL_TYPE_NONE = 0;

    /// <summary>
    /// 技能类型：被动技能
    /// </summary>
    public const short SKILL_TYPE_PASSIVE = 1;

    /// <summary>
    /// 技能类型：主动技能
    /// </summary>
    public const short SKILL_TYPE_ACTIVE = 2;

    /// <summary>
    /// 技能类型：最大上限
    /// </summary>
    public const short SKILL_TYPE_MAX = 3;


    /// <summary>
    /// 技能类型：跟随
    /// </summary>
    public const string SKILL_CLASS_FOLLOW = "SkillFollow";

    /// <summary>
    /// 技能类型：射出
    /// </summary>
    public const string SKILL_CLASS_RAY = "SkillRay";

    /// <summary>
    /// 技能类型：冲刺
    /// </summary>
    public const string SKILL_CLASS_RUSH = "SkillRush";

    /// <summary>
    /// 爆炸
    /// </summary>
    public const string SKILL_CLASS_BIGBANG = "SkillBigBang";

    /// <summary>
    /// 从高空
    /// </summary>
    public const string SKILL_CLASS_RAY_SCENE = "SkillRayScene";

    /// <summary>
    /// 事例技能：治疗术
    /// </summary>
    public const string SKILL_CLASS_HEALING = "SkillHealing";

    /// <summary>
    /// 事例技能：冰弹
    /// </summary>
    public const string SKILL_CLASS_RAY_JUMP = "SkillRayJump";

    /// <summary>
    /// 事例技能：连续技能
    /// </summary>
    public const string SKILL_CLASS_CONTINUOUS = "SkillContinuous";

    /// <summary>
    /// 事例技能：连续技能（自身）
    /// </summary>
    public const string SKILL_CLASS_CONTINUOUSSELF = "SkillContinuousSelf";


    /// <summary>
    /// Class-name string of the same form as the other SKILL_CLASS entries, with no description of
    /// its own.
    /// </summary>
    public const string SKILL_CLASS_RUSHEX1 = "SkillRushEx1";

    /// <summary>
    /// 技能目标类型：非法类型
    /// </summary>
    public const short SKILL_TARGET_TYPE_NONE = 0;

    /// <summary>
    /// 技能目标类型：以自己为目标（自身为中心释放）
    /// </summary>
    public const short SKILL_TARGET_TYPE_SELF = 1;

    /// <summary>
    /// 技能目标类型：以一个敌人为目标（需施法目标）
    /// </summary>
    public const short SKILL_TARGET_TYPE_ENEMY = 2;

    /// <summary>
    /// 技能目标类型：为攻击地点为目标（非打亮单位）
    /// </summary>
    public const short SKILL_TARGET_TYPE_POINT = 3;

    /// <summary>
    /// 技能目标：已玩家所在队伍范围
    /// </summary>
    public const short SKILL_TARGET_TYPE_PARTY = 4;

    /// <summary>
    /// 技能目标类型：最大上限（边界值）
    /// </summary>
    public const short SKILL_TARGET_TYPE_MAX = 6;


    /// <summary>
    /// 技能范围类型：非法类型（边界值）
    /// </summary>
    public const short SKILL_RANGE_TYPE_NONE = 0;

    /// <summary>
    /// 技能范围类型：该控制者（施法释放技能范围）
    /// </summary>
    public const short SKILL_RANGE_TYPE_SELF = 1;

    /// <summary>
    /// 技能范围类型：获取一个敌人（施法释放技能范围）
    /// </summary>
    public const short SKILL_RANGE_TYPE_ONE_ENEMY = 2;

    /// <summary>
    /// 技能范围类型：范围敌人
    /// </summary>
    public const short SKILL_RANGE_TYPE_SCOPE_ENEMY = 3;

    /// <summary>
    /// 技能范围类型：范围类的一个队友（一个友方目标）
    /// </summary>
    public const short SKILL_RANGE_TYPE_ONE_PARTY = 4;

    /// <summary>
    /// 技能范围类型：范围队友
    /// </summary>
    public const short SKILL_RANGE_TYPE_SCOPE_PARTY = 5;

    /// <summary>
    /// 技能范围类型：自身为主要
    /// </summary>
    public const short SKILL_RANGE_TYPE_SELF_SCOPE_ENEMY = 6;

    /// <summary>
    /// 技能范围类型：自身为主要
    /// </summary>
    public const short SKILL_RANGE_TYPE_SELF_SCOPE_PARTY = 7;

    /// <summary>
    /// 技能范围类型：边界值
    /// </summary>
    public const short SKILL_RANGE_TYPE_MAX = 8;


    /// <summary>
    /// 技能伤害值取值类型：非法
    /// </summary>
    public const short SKILL_VALUETYPE_NONE = 0;

    /// <summary>
    /// 技能伤害值取值类型：HP增加
    /// </summary>
    public const short SKILL_VALUETYPE_INC_HP = 1;

    /// <summary>
    /// 技能伤害值取值类型：HP下降
    /// </summary>
    public const short SKILL_VALUETYPE_DEC_HP = 2;

    /// <summary>
    /// 技能伤害值取值类型：MP增加
    /// </summary>
    public const short SKILL_VALUETYPE_INC_MP = 3;

    /// <summary>
    /// 技能伤害值取值类型：MP下降
    /// </summary>
    public const short SKILL_VALUETYPE_DEC_MP = 4;

    /// <summary>
    /// 技能伤害值取值类型：直接伤害
    /// </summary>
    public const short SKILL_VALUETYPE_DAMAGE = 5;

    /// <summary>
    /// 技能伤害值取值类型Buffer
    /// </summary>
    public const short SKILL_VALUETYPE_BUFFER = 6;

    /// <summary>
    /// 技能伤害值取值类型比例值
    /// </summary>
    public const short SKILL_VALUETYPE_RATE_DAMAGE = 7;

    /// <summary>
    /// 技能伤害值取值类型召唤ID
    /// </summary>
    public const short SKILL_VALUETYPE_SUMMON_OBJTYPE = 8;

    /// <summary>
    /// 技能伤害值取值类型：带受击动作
    /// </summary>
    public const short SKILL_VALUETYPE_HURT_ANI = 9;

    /// <summary>
    /// 技能伤害值取值类型：无受击动作
    /// </summary>
    public const short SKILL_VALUETYPE_HURT_NO_ANI = 10;

    /// <summary>
    /// 技能伤害值取值类型：边界值
    /// </summary>
    public const short SKILL_VALUETYPE_MAX = 11;


    /// <summary>
    /// 技能持续攻击类型：非法
    /// </summary>
    public const short SKILL_ATTACK_NONE = 0;

    /// <summary>
    /// 技能持续攻击类型：攻击锁定对象
    /// </summary>
    public const short SKILL_ATTACK_TARGET = 1;

    /// <summary>
    /// 技能持续攻击类型：攻击锁定范围
    /// </summary>
    public const short SKILL_ATTACK_SCOPE = 2;

    /// <summary>
    /// 技能持续攻击类型：溅射
    /// </summary>
    public const short SKILL_ATTACK_SPLASH = 3;

    /// <summary>
    /// 技能持续攻击类型：延迟攻击
    /// </summary>
    public const short SKILL_ATTACK_DELAY = 4;

    /// <summary>
    /// 技能持续攻击类型：边界值
    /// </summary>
    public const short SKILL_ATTACK_MAX = 5;



    /// <summary>
    /// 技能Buff类型：非法
    /// </summary>
    public const short SKILL_BUFFER_NONE = 0;

    /// <summary>
    /// 技能Buff类型：增益
    /// </summary>
    public const short SKILL_BUFFER_GOOD = 1;

    /// <summary>
    /// 技能Buff类型：减益
    /// </summary>
    public const short SKILL_BUFFER_BAD = 2;

    /// <summary>
    /// 技能Buff类型：魔法
    /// </summary>
    public const short SKILL_BUFFER_MAGIC = 3;

    /// <summary>
    /// 技能Buff类型：边界
    /// </summary>
    public const short SKILL_BUFFER_MAX = 4;


    /// <summary>
    /// 技能仇恨值类型：非法仇恨类型
    /// </summary>
    public const short SKILL_HATETYPE_NONE = 0;

    /// <summary>
    /// 技能仇恨值类型：普通仇恨
    /// </summary>
    public const short SKILL_HATETYPE_NORMAL = 1;

    /// <summary>
    /// 技能仇恨值类型：魔法仇恨
    /// </summary>
    public const short SKILL_HATETYPE_MAGIC = 2;

    /// <summary>
    /// 技能仇恨值类型：边界
    /// </summary>
    public const short SKILL_HATETYPE_MAX = 3;

    //技能动作状态
    public const short SKILL_STATUS_NONE = 0;
    /// <summary>
    /// After BEGIN at 1, codes 2 to 22 form seven groups of begin, middle and end, and
    /// SKILL_STATUS_END follows at 23; SkillPlayerJianJueOne keeps its own shorter numbering
    /// instead.
    /// </summary>
    public const short SKILL_STATUS_BEGIN = 1;          //开始阶段（转向目标）
    /// <summary>
    /// Active group, codes 2 to 4.
    /// </summary>
    public const short SKILL_STATUS_ACTIVE_BEGIN = 2;   //术前阶段
    public const short SKILL_STATUS_ACTIVE_MIDDLE = 3;
    public const short SKILL_STATUS_ACTIVE_END = 4;
    /// <summary>
    /// Spelling group, codes 5 to 7.
    /// </summary>
    public const short SKILL_STATUS_SPELLING_BEGIN = 5; //吟唱阶段
    public const short SKILL_STATUS_SPELLING_MIDDLE = 6;
    public const short SKILL_STATUS_SPELLING_END = 7;
    /// <summary>
    /// Shoot group, codes 8 to 10; the names match the local constants in SkillPlayerJianJueOne,
    /// but the values there are 2 to 4.
    /// </summary>
    public const short SKILL_STATUS_SHOOT_BEGIN = 8;    //激素阶段
    public const short SKILL_STATUS_SHOOT_MIDDLE = 9;
    public const short SKILL_STATUS_SHOOT_END = 10;
    /// <summary>
    /// The three boom groups occupy codes 11 to 19, three each, and SKILL_BOOM_TOTAL above is also
    /// 3.
    /// </summary>
    public const short SKILL_STATUS_BOOM1_BEGIN = 11;   //棉花糖小爆炸
    public const short SKILL_STATUS_BOOM1_MIDDLE = 12;
    public const short SKILL_STATUS_BOOM1_END = 13;
    public const short SKILL_STATUS_BOOM2_BEGIN = 14;   //降落伞大爆炸
    public const short SKILL_STATUS_BOOM2_MIDDLE = 15;
    public const short SKILL_STATUS_BOOM2_END = 16;
    public const short SKILL_STATUS_BOOM3_BEGIN = 17;   //超大爆炸
    public const short SKILL_STATUS_BOOM3_MIDDLE = 18;
    public const short SKILL_STATUS_BOOM3_END = 19;
    /// <summary>
    /// Ending group, codes 20 to 22.
    /// </summary>
    public const short SKILL_STATUS_END_BEGIN = 20;     //收尾阶段
    public const short SKILL_STATUS_END_MIDDLE = 21;
    public const short SKILL_STATUS_END_END = 22;
    /// <summary>
    /// Final code, one past the last group.
    /// </summary>
    public const short SKILL_STATUS_END = 23;

    
}
/// <summary>
/// 技能属性表对象
/// </summary>
public class SSkillPropertyData 
{
    //法术基本信息
    private int m_iId;
    /// <summary>
    /// Private fields with no accessors in the shown class.
    /// </summary>
    private string m_strIconFile;
    private string ToolTip;//技能文本
    
}

/// <summary>
/// 技能属性
/// </summary>
public class CSkillPropertySet 
{


}
