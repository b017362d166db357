/*
 * Numbers the kinds of behaviour-tree node with explicit values grouped into bands: composite and
 * decorator kinds below 1000, action leaves from 100000 and condition leaves from 200000. Each
 * band opens with a base member (Action, Condition) whose value marks its start, so a kind's band
 * follows from its number alone; for example 100012 falls in the action band and 200005 in the
 * condition band. Because every member carries an explicit value, adding, removing or reordering
 * members never shifts the others' numbers, and a new kind must take an unused number inside its
 * band.
 */
using System;

namespace BevAI
{
    /// <summary>
    /// 行为树的名称
    /// </summary>
    public enum BevNodeType
    {
        /// <summary>
        /// Composite kinds use small values: Selector is 1, Sequence 100, Always 101 and Decorator
        /// 200, so declaration order does not follow numeric order.
        /// </summary>
        Selector = 1,
        Sequence = 100,
        Decorator = 200,
        /// <summary>
        /// Always is declared after Decorator but numbered 101, one above Sequence, so sorting by
        /// value puts it between Sequence and Decorator.
        /// </summary>
        Always = 101,
        /// <summary>
        /// Base of the action band; the leaf actions that follow count up by one from 100001 (Idle)
        /// to 100047 (MoveByPath) with no gaps.
        /// </summary>
        Action = 100000,
        /// <summary>
        /// 待机
        /// </summary>
        Idle = 100001,

        /// <summary>
        /// 攻击待机
        /// </summary>
        AtkIdle = 100002,

        /// <summary>
        /// 没啥用
        /// </summary>
        Casual = 100003,
        /// <summary>
        /// 跑路
        /// </summary>
        Flee = 100004,
        /// <summary>
        /// 求饶
        /// </summary>
        Beg = 100005,

        /// <summary>
        /// Provoke has no summary; its number 100006 keeps the run unbroken between Beg (100005)
        /// and MoveFallBack (100007).
        /// </summary>
        Provoke = 100006,
        /// <summary>
        /// 往后退
        /// </summary>
        MoveFallBack = 100007,
        /// <summary>
        /// 往前移动
        /// </summary>
        MoveForward = 100008,
        /// <summary>
        /// 往右移动
        /// </summary>
        MoveRight = 100009,
        /// <summary>
        /// 往左移动
        /// </summary>
        MoveLeft = 100010,
        /// <summary>
        /// 普通攻击
        /// </summary>
        Attact = 100011,
        /// <summary>
        /// 主动攻击，如果攻击范围内有玩家会朝那里发动攻击
        /// </summary>
        AttactSkill = 100012,
        /// <summary>
        /// 对全体队友释放一次技能
        /// </summary>
        SkillForParty = 100013,
        /// <summary>
        /// 对全体队友释放buff技能
        /// </summary>
        BuffForParty = 100014,
        /// <summary>
        /// 对自己释放技能
        /// </summary>
        SkillForSelf = 100015,
        /// <summary>
        /// 自己释放buff技能
        /// </summary>
        BuffSkillForSelf = 100016,
        /// <summary>
        /// 随机释放技能
        /// </summary>
        RandomSkill = 100017,
        /// <summary>
        /// 删除自身
        /// </summary>
        Del = 100018,
        /// <summary>
        /// 播放死亡
        /// </summary>
        MobDie = 100019,
        /// <summary>
        /// 打死自己
        /// </summary>
        QTEDie = 100020,
        /// <summary>
        /// 按照ID释放技能
        /// </summary>
        SkillID = 100021,
        /// <summary>
        /// 释放1次技能
        /// </summary>
        SkillOnce = 100022,
        /// <summary>
        /// 飘字
        /// </summary>
        Feature = 100023,

        /// <summary>
        /// 往前移动,向指定位置移动
        /// </summary>
        MoveForwardPos = 100024,
        /// <summary>
        /// 虚弱，怪物无法被攻击
        /// </summary>
        Weakness = 100025,
        /// <summary>
        /// 3D文件引导
        /// </summary>
        ShowText = 100026,
        /// <summary>
        /// QTE动作
        /// </summary>
        QTE = 100027,
        /// <summary>
        /// 给自己增加buff
        /// </summary>
        BuffForSelf = 100028,
        /// <summary>
        /// 随机的静止状态
        /// </summary>
        RotateIdle = 100029,
        /// <summary>
        /// 巡逻
        /// </summary>
        PatrolRoute = 100030,
        /// <summary>
        /// 战斗空闲状态(镜头周期性转一圈)
        /// </summary>
        ResIdle = 100031,
        /// <summary>
        /// 跟随队友
        /// </summary>
        Follow = 100032,
        /// <summary>
        /// 播放动画
        /// </summary>
        Movie = 100033,
        /// <summary>
        /// 执行脚本
        /// </summary>
        ExcuteScript = 100034,
        /// <summary>
        /// 重置所有技能的CD时间
        /// </summary>
        ResetCoolTime = 100035,

        /// <summary>
        /// 停止释放技能
        /// </summary>
        StopSkill = 100036,

        /// <summary>
        /// 切换到技能库的技能中
        /// </summary>
        SwitchSkill = 100037,

        /// <summary>
        /// 跟随NPC
        /// </summary>
        FollowNPC = 100038,

        /// <summary>
        /// 创建光球效果
        /// </summary>
        CreateSoulEffect = 100039,

        /// <summary>
        /// ForwardSurround and MoveFallBackForPoint take 100040 and 100041, continuing the action
        /// run directly after CreateSoulEffect at 100039.
        /// </summary>
        ForwardSurround = 100040,
        MoveFallBackForPoint = 100041,

        /// <summary>
        /// 在释放时间内持续释放技能
        /// </summary>
        SkillForTime = 100042,

        /// <summary>
        /// 攻击1次
        /// </summary>
        AttactEx = 100043,


        /// <summary>
        /// Spawn and BossShow take 100044 and 100045 after AttactEx, and DelBuff follows at 100046.
        /// </summary>
        Spawn = 100044,

        BossShow = 100045,
        /// <summary>
        /// 删除某个buff
        /// </summary>
        DelBuff = 100046,
        /// <summary>
        /// MoveByPath at 100047 is the highest action value, so the next free action number is
        /// 100048.
        /// </summary>
        MoveByPath = 100047,
        /// <summary>
        /// Base of the condition band at 200000; condition kinds count up from 200001 (EnemyInView)
        /// to 200043 (IsAllyForward).
        /// </summary>
        Condition = 200000,
        /// <summary>
        /// 视野范围内是否有其他的敌对单位
        /// </summary>
        EnemyInView = 200001,
        Time = 200002,          // 时间事件 BevTimeCondition
        /// <summary>
        /// 距离检查
        /// </summary>
        Dis = 200003,        // 距离检测 BevDisCondition
        /// <summary>
        /// 朝camer射线去检查碰撞盒子
        /// </summary>
        IsRayCastBox = 200004,//BevIsRayCastBoxCondition
        /// <summary>
        /// 判断自身血量的百分比
        /// </summary>
        FleeBlood = 200005,
        /// <summary>
        /// LifeTime through SelfResumeSkill take 200006 to 200013 in unbroken order after FleeBlood
        /// at 200005.
        /// </summary>
        LifeTime = 200006,  //存在时间 BevLifeTimeCondition
        PartyBlood = 200007,  //检测并肩作战的友军血量有没有低于某个百分比 BevPartyBloodCondition
        PartyBuff = 200008,  //检测并肩作战的友军有没有buff BevPartyBuffCondition
        PartyResumeSkill = 200009, //检测并肩作战的Buff技能有没有回复到200% BevPartyResumeSkillCondition
        SelfBlood = 200010,//当前角色血量比较 BevSelfBloodCondition
        SelfBuff = 200011, // 当前角色是否包含指定的BUFF BevSelfBuffCondition
        SelfBuffSkill = 200012,  //当前角色buff技能回复到  BevSelfBuffSkillCondition
        SelfResumeSkill = 200013, //当前角色技能回复到200% BevSelfResumeSkillCondition
        SkillForAttact = 200014, //普攻技能是否回复到200% BevSkillForAttactCondition
        DisForSkill  = 200015,    //识别自己的距离是否小于技能适用距离 BevDisForSkillCondition
        ParameterForDistance = 200016,//判断两个参数的距离 BevParameterForDistanceCondition
        DelayTime = 200017, // 距离前一次技能的释放时间 BevDelayTimeCondition
        SkillCount = 200018, //当前技能的施放的次数 BevSkillCountCondition
        SelfResumeSkillForParty = 200019,// 自己是否有已经回复的技能可以对全体数量进行释放 BevSelfResumeSkillForPartyCondition
        SelfBuffSkillForParty = 200020,// 自己是否有buff技能可以对全体数量进行释放 BevSelfBuffSkillForPartyCondition
        Random  = 200021, // 随机数条件 BevRandomCondition
        AttactDis = 200022,  // 攻击移动距离 BevAttactDisCondition
        SelfBloodRange = 200023, // 自己的血量是否位于指定参数的范围内 BevSelfBloodRangeCondition
        SkillDis = 200024, // 技能是否过了指定的前摇时间 BevSkillDisCondition
        BuffID = 200025, // 玩家有指定的buffID BevBuffIDCondition
        SkillTime = 200026,   // 距离某个技能最近一次释放的时间 BevSkillTimeCondition
        TargetBlood = 200027, // 比对目标的血量 BevTargetBood
        AllyInView = 200028, // 视野范围内是否有其他的友方单位
        AllyState = 200029, // 单位状态是否满足  BevAllyStateCondition
        TargetAni = 200030, // 动画播放时间判断  BevTargetAniTimeCondition
        /// <summary>
        /// No member takes 200031: TargetAni is 200030 and FantasyIsPlaying jumps to 200032, so
        /// from here on each condition's value is one higher than its position after the base would
        /// give.
        /// </summary>
        FantasyIsPlaying = 200032, // 幻影是否在播放动画
        RandomTime = 200033, // 随机时间
        BFormADis = 200034,   // 是否当前距离大于默认距离
        SightRange = 200035, // 警戒范围
        AttAllyCount = 200036, // 攻击中的友军数量
        AttDis = 200037,        // 攻击距离
        AllyCountForDis = 200038, // 所有友军到玩家的距离之后计时
        CurTime = 200039,  // 当前服务器时间
        AllyDie = 200040, // 是否某个友军已经死亡
        PosDis = 200041, // 是否离某个位置足够近  BevConditionDisWithPos
        RandomCurTime = 200042,// 随机出来的时间是否小于服务器当前的时间  BevConditionTimeCurTime
        /// <summary>
        /// IsAllyForward at 200043 is the highest value in the enum; the next free condition number
        /// above it is 200044.
        /// </summary>
        IsAllyForward = 200043, // 是否有其他队友在想角色移动
    }
}
