/*
 * Runs a timed self-centred skill as a per-frame state machine. It plays the cast animation, waits
 * for it to finish, then binds an effect to a named bone of the caster with a position and
 * rotation offset. It deals damage every m_fIntervalHitTime until m_fTotalHitTime has passed since
 * the binding. Update advances one stage per call through consecutive status values and returns
 * false once the effect has been deleted. Read and TextRead load fields in the order Write emits
 * them, Clone copies them, and Init clears the effect id for each cast.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityUtility;

/// <summary>
/// 技能持续效果
/// </summary>
public class SkillUpdateContinuousSelf : CSkillBase
{
    /// <summary>
    /// One value/scope pair is serialized and used; damage is computed from index 0.
    /// </summary>
    private const short SKILL_VALUE_COUNT = 1;       //技能值的数量
    /// <summary>
    /// Stages are advanced with m_sUpdateStatus++, so the values must stay consecutive; a status
    /// with no case makes Update return true without work.
    /// </summary>
    private const short SKILL_STATUS_NONE           = 0;    //技能状态  无
    private const short SKILL_STATUS_BEGIN          = 1;    //技能状态  开始
    private const short SKILL_STATUS_SHOOT_BEGIN    = 2;    //技能状态  释放开始
    private const short SKILL_STATUS_SHOOT_MIDDLE   = 3;    //技能状态  释放中
    private const short SKILL_STATUS_SHOOT_END      = 4;    //技能状态  释放结束
    private const short SKILL_STATUS_SHOOT_END_END  = 5;    //技能状态  释放结束
    private const short SKILL_STATUS_END            = 6;    //技能状态  结束

    private int         m_iAnimation;                       //动画
    private float       m_fIntervalHitTime;                 //攻击间隔时间   
    private float       m_fTotalHitTime;                    //攻击持续时间

    /// <summary>
    /// Name or path of the child transform under the caster that the effect is bound to; a name
    /// that is not found leaves the skill running without an effect.
    /// </summary>
    private string      m_strBone;                          //绑骨文件名 
    /// <summary>
    /// Added to the bound effect's world position right after it is created.
    /// </summary>
    private Vector3     m_vecOffsetPos;                      //偏移
    /// <summary>
    /// Euler angles passed to Transform.Rotate on the bound effect, which by default turns it in
    /// its own local space.
    /// </summary>
    private Vector3     m_vecOffsetRotation;                     //旋转

    private int         m_iBoomEffect;              //爆炸效果
    /// <summary>
    /// Instance id returned by EffectManager and deleted in the END stage; it stays 0 from Init if
    /// the bone was not found.
    /// </summary>
    private int         m_iNowEffect;

    /// <summary>
    /// Time of the last damage tick, started at the binding so the first tick comes one interval
    /// later.
    /// </summary>
    private float       m_fHitStartTime;                    //伤害起始时间点

    /// <summary>
    /// 默认，构造函数
    /// </summary>
    public SkillUpdateContinuousSelf()
    {
        // Target and range both default to friendly roles.
        m_sTargetType       = TARGET_TYPE.TT_FRIEND;
        m_sRangeType        = TARGET_TYPE.TT_FRIEND;
        m_sStopAnimateState = (short)ACTION_INDEX.AI_3;
    }

    /// <summary>
    ///  构造函数
    /// </summary>
    /// <param name="sun"></param>
    public SkillUpdateContinuousSelf(SkillUpdateContinuousSelf sun)
        : base(sun)
    {
        // Copies only configured fields; the effect id is per cast and reset in Init.
        m_iAnimation          = sun.m_iAnimation;
        m_fIntervalHitTime    = sun.m_fIntervalHitTime;
        m_fTotalHitTime       = sun.m_fTotalHitTime;

        m_strBone             = sun.m_strBone;
        m_vecOffsetPos         = sun.m_vecOffsetPos;
        m_vecOffsetRotation        = sun.m_vecOffsetRotation;

        m_iBoomEffect               = sun.m_iBoomEffect;  
    }

    /// <summary>
    /// 模型资源路径
    /// </summary>
    public override KeyValuePair<string , Type>[] GetRes()
    {
        // Base resources plus those of the bound effect, with null arrays skipped so the result is
        // never null.
        List<KeyValuePair<string , Type>> kvpList = new List<KeyValuePair<string , Type>>();
        if(null != base.GetRes())
        {
            kvpList.AddRange(base.GetRes());
        }

        KeyValuePair<string , Type>[] effect = UtilityRoleResource.GetEffectResPath(m_iBoomEffect);
        if(null != effect)
        {
            kvpList.AddRange(effect);
        }

        return kvpList.ToArray();
    }

    /// <summary>
    /// 克隆自己
    /// </summary>
    /// <returns></returns>
    public override CSkillBase Clone()
    {
        SkillUpdateContinuousSelf      newSkill = new SkillUpdateContinuousSelf(this);
        return newSkill;
    }

    /// <summary>
    /// 初始化
    /// </summary>
    /// <param name="sourceRole">释放技能的玩家</param>
    /// <param name="targetRole">技能目标玩家</param>
    /// <param name="targetPos">目标点</param>
    public override void Init(Role sourceRole, Role targetRole, Vector3 targetPos)
    {
        // Resetting the effect id keeps a reused instance from deleting an effect from an earlier
        // cast.
        base.Init(sourceRole , targetRole , targetPos);
        m_iNowEffect = 0;
    }

    /// <summary>
    /// 写入
    /// </summary>
    /// <param name="cs">序列化实例</param>
    public override void Write(CSerializer cs)
    {
        base.Write(cs);


        // Each value is written as its scope followed by the value lists turned back into a
        // string, matching the pair read by Read and TextRead.
        for (int value = 0; value < SKILL_VALUE_COUNT; ++value)
        {
            cs.Write(m_lstValueScope[value]);
            string strValue = UtilityFunction.AnalyticalIntValue(m_lstValue[value]);
            cs.Write(strValue);
        }

        // Field order must match Read and TextRead: animation, interval, total time, bone, offset
        // position, offset rotation, effect.
        cs.Write(m_iAnimation);
        cs.Write(m_fIntervalHitTime);
        cs.Write(m_fTotalHitTime);

        cs.Write(m_strBone);
        cs.Write(m_vecOffsetPos);
        cs.Write(m_vecOffsetRotation);

        cs.Write(m_iBoomEffect);
    }

    /// <summary>
    /// 读取
    /// </summary>
    /// <param name="cs">序列化实例</param>
    public override void Read(CSerializer cs)
    {
        base.Read(cs);

        m_lstValue.Clear();
        m_lstValueScope.Clear();

        for (int value = 0; value < SKILL_VALUE_COUNT; ++value)
        {
            m_lstValueScope.Add(cs.ReadFloat());
            string strValue = cs.ReadStr();
            List<List<int>> analyticalValue = UtilityFunction.AnalyticalStringValue(strValue);
            if (analyticalValue.Count > 0)
            {
                m_lstValue.Add(analyticalValue);
            }
        }

        m_iAnimation        = cs.ReadInt32();
        m_fIntervalHitTime  = cs.ReadFloat();
        m_fTotalHitTime     = cs.ReadFloat();
        // The two vectors are read whole here, while TextRead takes each of them as three separate
        // floats.
        m_strBone           = cs.ReadStr();
        m_vecOffsetPos       = cs.ReadVector3();
        m_vecOffsetRotation      = cs.ReadVector3();
        m_iBoomEffect       = cs.ReadInt32(); 
    }

    /// <summary>
    /// 从文本中读取
    /// </summary>
    /// <param name="infoList">文本信息</param>
    /// <param name="index">起始读取下标</param>
    public override void TextRead(List<string> infoList, ref int index)
    {
        base.TextRead(infoList, ref index);

        m_lstValue.Clear();
        m_lstValueScope.Clear();
        for (int value = 0; value < SKILL_VALUE_COUNT; ++value)
        {
            // Consumes two entries per value, then eleven for the fields below, three each for the
            // offset position and rotation, leaving index on the first entry after this skill.
            m_lstValueScope.Add(Convert.ToSingle(infoList[index++]));
            string strValue = infoList[index++];
            List<List<int>> analyticalValue = UnityUtility.UtilityFunction.AnalyticalStringValue(strValue);
            if (analyticalValue.Count > 0)
            {
                m_lstValue.Add(analyticalValue);
            }
        }
        m_iAnimation = Convert.ToInt32(infoList[index++]);
        m_fIntervalHitTime = Convert.ToSingle(infoList[index++]);
        m_fTotalHitTime = Convert.ToSingle(infoList[index++]);
        m_strBone = Convert.ToString(infoList[index++]);

        // x, y and z come as three consecutive entries; the rotation block that follows uses the
        // same layout.
        float xPos = Convert.ToSingle(infoList[index++]);
        float yPos = Convert.ToSingle(infoList[index++]);
        float zPos =  Convert.ToSingle(infoList[index++]);
        m_vecOffsetPos = new Vector3(xPos , yPos , zPos);

        float xRotation = Convert.ToSingle(infoList[index++]);
        float yRotation = Convert.ToSingle(infoList[index++]);
        float zRotation =  Convert.ToSingle(infoList[index++]);
        m_vecOffsetRotation = new Vector3(xRotation , yRotation , zRotation);

        m_iBoomEffect = Convert.ToInt32(infoList[index++]);
    }

    /// <summary>
    /// 析构化资源,销毁策略在子类中实现
    /// </summary>
    public override void Destory()
    {
        base.Destory();
    }

    //技能触发，开始放技能
    public override bool Update()
    { 
        
        if(false == base.Update())
        {
            return false;
        }

        // The animation module drives both the start of the cast and the wait for its end.
        ModAnimation ma = m_cSourceRole.GetModule(MODULE_TYPE.MT_MOTION) as ModAnimation;
        switch(m_sUpdateStatus)
        {
            // There is nothing to set up, so the skill moves on and plays the animation on the
            // next call.
            case SKILL_STATUS_BEGIN:
                {
                    m_sUpdateStatus++;
                }
                break;
            case SKILL_STATUS_SHOOT_BEGIN:
                {
                    ma.PlayAnimation((ACTION_INDEX)m_iAnimation);
                    m_sUpdateStatus++;
                }
                break;
            case SKILL_STATUS_SHOOT_MIDDLE:
                {
                    // The effect waits for the whole animation to end, not for a fixed delay.
                    if(false == ma.IsPlaying((ACTION_INDEX)m_iAnimation))
                    {
                        m_sUpdateStatus++;
                    }
                }
                break;
            // The bone is searched for under the caster's transform on each cast; if it is missing
            // no effect is created, but the damage period still runs.
            case SKILL_STATUS_SHOOT_END:
                {
                    //生成特效
                    Transform trans = m_cSourceRole.GetTrans().FindChild(m_strBone);
                    if(null != trans)
                    {
                        m_iNowEffect = EffectManager.GetInstance().AddEffectBind(m_iBoomEffect , trans.gameObject);
                        GameObject obj = Singleton<ActorManager>.GetInstance().GetObject(m_iNowEffect);
                        // The offset is added in world space after binding, so it shifts the
                        // effect from where the bone currently is.
                        obj.transform.position = obj.transform.position + m_vecOffsetPos;
                        obj.transform.Rotate(m_vecOffsetRotation);
                    }
                    //技能伤害过程   在技能开始时间初值的时候开始
                    m_fCreateTime = GameTime.time;
                    // Damage timing starts at the binding: m_fCreateTime bounds the whole period
                    // and m_fHitStartTime spaces the ticks.
                    m_fHitStartTime = GameTime.time;
                    m_sUpdateStatus++;
                }
                break;
            // Fires at most one tick per frame and restarts the timer from the current time.
            // Example: interval 1 and total 5 give about one tick a second, about five in all, and
            // the frame where more than 5 seconds have passed can still tick before the period
            // ends.
            case SKILL_STATUS_SHOOT_END_END:
                {
                    // 计算伤害
                    if(GameTime.time - m_fHitStartTime >= m_fIntervalHitTime)
                    {
                        m_fHitStartTime = GameTime.time;
                        CalculationValue(0 , m_cSourceRole , m_cTargetRole , m_vecTargetPos);
                    }

                    //时间停止
                    if(GameTime.time - m_fCreateTime > m_fTotalHitTime)
                    {
                        m_sUpdateStatus ++;
                    }
                }
                break;
            // Deletes the bound effect and returns false so the caller ends the skill.
            case SKILL_STATUS_END:
                {
                    //删除特效
                    EffectManager.GetInstance().Delete(m_iNowEffect);
                    return false;
                }
        }

        return true;
    }

}
