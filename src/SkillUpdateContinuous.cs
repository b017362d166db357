/*
 * Runs a timed area skill as a per-frame state machine. At the start it applies a feature to a
 * camera area looked up by m_iAreaId and turns the caster toward the target point. It then plays
 * the cast animation and spawns the effect fixed at the target point one second later. After the
 * animation ends it deals damage every m_fIntervalHitTime until m_fTotalHitTime has passed since
 * the spawn, then applies m_iInitalId back to the same area held in fca. Read and TextRead must
 * consume fields in the order Write emits them, and Init resets the per-cast effect fields before
 * the first Update.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityUtility;

/// <summary>
/// 技能持续效果
/// </summary>
public class SkillUpdateContinuous : CSkillBase
{
    /// <summary>
    /// Only one value/scope pair is serialized; Write, Read and TextRead all loop this many times,
    /// and CalculationValue is called with index 0.
    /// </summary>
    private const short SKILL_VALUE_COUNT = 1;       //技能值的数量
    /// <summary>
    /// Update advances through these with m_sUpdateStatus++, so the values must stay consecutive; a
    /// status with no case, such as this one, makes Update return true without doing anything.
    /// </summary>
    private const short SKILL_STATUS_NONE = 0;          //技能状态  无
    private const short SKILL_STATUS_BEGIN = 1;         //技能状态  开始
    private const short SKILL_STATUS_SHOOT_BEGIN = 2;   //技能状态  释放开始
    private const short SKILL_STATUS_SHOOT_MIDDLE = 3;  //技能状态  释放中
    private const short SKILL_STATUS_SHOOT_END = 4;     //技能状态  释放结束
    /// <summary>
    /// Damage-tick stage, entered only after the cast animation has stopped.
    /// </summary>
    private const short SKILL_STATUS_SHOOT_END_END = 5; //技能状态  释放结束
    private const short SKILL_STATUS_END = 6;           //技能状态  结束
 
    private int         m_iAnimation;                       //动画
    private float       m_fIntervalHitTime;                 //攻击间隔时间   
    private float       m_fTotalHitTime;                    //攻击持续时间
    private int m_iBoomEffect;              //爆炸效果
    /// <summary>
    /// Instance id returned by EffectManager when the effect is spawned, kept so the END stage can
    /// delete it; reset to 0 in Init.
    /// </summary>
    private int m_iNowEffect;

    /// <summary>
    /// Looked up through BroadcastManager at the start of the cast; the found area gets
    /// m_iFaetureId then and m_iInitalId when the damage period ends.
    /// </summary>
    private int         m_iAreaId;  //区域id
    private int         m_iFaetureId;//变化id
    private int         m_iInitalId;
   
    /// <summary>
    /// Set in the BEGIN stage and read again in SHOOT_END_END; if the lookup failed it stays null
    /// and both stages only log a warning.
    /// </summary>
    FightCameraArea fca = null;

    /// <summary>
    /// Game time at which the cast animation started; the effect spawns once one second has passed
    /// from it.
    /// </summary>
    private float       m_fEffectTime;                      //特效的时间
    /// <summary>
    /// Lets the effect be created at most once per cast, even though the SHOOT_MIDDLE stage is
    /// checked every frame.
    /// </summary>
    private bool        m_bIsEffect;                        //特效是否出来

    /// <summary>
    /// Time of the last damage tick, first set to the spawn time so the first tick comes one full
    /// interval after the effect appears.
    /// </summary>
    private float       m_fHitStartTime;                    //伤害起始时间点

    /// <summary>
    /// 默认，构造函数
    /// </summary>
    public SkillUpdateContinuous()
    {
        // Target and range both default to friendly roles.
        m_sTargetType = TARGET_TYPE.TT_FRIEND;
        m_sRangeType = TARGET_TYPE.TT_FRIEND;
        m_sStopAnimateState = (short)ACTION_INDEX.AI_3;
    }

    /// <summary>
    ///  构造函数
    /// </summary>
    /// <param name="sun"></param>
    public SkillUpdateContinuous(SkillUpdateContinuous sun)
        : base(sun)
    {
        // Copies only configured fields; per-cast state such as the effect id, timing flag and
        // camera area is left for Init and Update to set.
        m_iAnimation    = sun.m_iAnimation;
        m_fIntervalHitTime    = sun.m_fIntervalHitTime;
        m_fTotalHitTime     = sun.m_fTotalHitTime;
        m_iBoomEffect              = sun.m_iBoomEffect;
        m_iAreaId = sun.m_iAreaId;
        m_iFaetureId = sun.m_iFaetureId;
        m_iInitalId = sun.m_iInitalId;
    }

    /// <summary>
    /// 模型资源路径
    /// </summary>
    public override KeyValuePair<string, Type>[] GetRes()
    {
        // Merges base resources with those of the spawn effect; a null array from either source is
        // skipped, so the result is an empty array rather than null when neither has entries.
        List<KeyValuePair<string, Type>> kvpList = new List<KeyValuePair<string, Type>>();
        if (null != base.GetRes())
        {
            kvpList.AddRange(base.GetRes());
        }

        KeyValuePair<string, Type>[] effect = UtilityRoleResource.GetEffectResPath(m_iBoomEffect);
        if (null != effect)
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
        SkillUpdateContinuous      newSkill = new SkillUpdateContinuous(this);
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
        // Clears the effect bookkeeping so a reused instance spawns its effect again and does not
        // delete a stale effect id.
        base.Init(sourceRole, targetRole, targetPos);
        m_iNowEffect = 0;
        m_fEffectTime = 0;
        m_bIsEffect = false;
    }

    /// <summary>
    /// 写入
    /// </summary>
    /// <param name="cs">序列化实例</param>
    public override void Write(CSerializer cs)
    {
        base.Write(cs);


        // Each value is written as its scope float followed by the value lists turned back into a
        // string, the same pair Read and TextRead parse.
        for (int value = 0; value < SKILL_VALUE_COUNT; ++value)
        {
            cs.Write(m_lstValueScope[value]);
            string strValue = UtilityFunction.AnalyticalIntValue(m_lstValue[value]);
            cs.Write(strValue);
        }

        // These seven fields must keep this order to match Read and TextRead.
        cs.Write(m_iAnimation);
        cs.Write(m_fIntervalHitTime);
        cs.Write(m_fTotalHitTime);
        cs.Write(m_iBoomEffect);
        cs.Write(m_iAreaId);
        cs.Write(m_iFaetureId);
        cs.Write(m_iInitalId);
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
            // An empty parse adds an empty entry, so m_lstValue stays as long as m_lstValueScope
            // and Write can index m_lstValue[0].
            if (analyticalValue.Count > 0)
            {
                m_lstValue.Add(analyticalValue);
            }
            else
            {
                m_lstValue.Add(new List<List<int>>());
            }
        }

        // Same order as Write: animation, interval, total time, effect, area, feature id,
        // m_iInitalId.
        m_iAnimation        = cs.ReadInt32();
        m_fIntervalHitTime  = cs.ReadFloat();
        m_fTotalHitTime     = cs.ReadFloat();
        m_iBoomEffect       = cs.ReadInt32();
        m_iAreaId           = cs.ReadInt32();
        m_iFaetureId        = cs.ReadInt32();
        m_iInitalId         = cs.ReadInt32();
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
            // Consumes two entries per value and then seven more, leaving the caller's index on
            // the first entry after this skill's data.
            m_lstValueScope.Add(Convert.ToSingle(infoList[index++]));
            string strValue = infoList[index++];
            List<List<int>> analyticalValue = UnityUtility.UtilityFunction.AnalyticalStringValue(strValue);
            if (analyticalValue.Count > 0)
            {
                m_lstValue.Add(analyticalValue);
            }
            else
            {
                m_lstValue.Add(new List<List<int>>());
            }
        }
        m_iAnimation = Convert.ToInt32(infoList[index++]);
        m_fIntervalHitTime = Convert.ToSingle(infoList[index++]);
        m_fTotalHitTime = Convert.ToSingle(infoList[index++]);
        m_iBoomEffect = Convert.ToInt32(infoList[index++]);
        m_iAreaId = Convert.ToInt32(infoList[index++]);
        m_iFaetureId = Convert.ToInt32(infoList[index++]);
        m_iInitalId = Convert.ToInt32(infoList[index++]);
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

        // A false result from the base ends the skill at once, before any stage runs.
        if (false == base.Update())
        {
            return false;
        }

        ModAnimation ma = m_cSourceRole.GetModule(MODULE_TYPE.MT_MOTION) as ModAnimation;
       
        // Each call runs at most one stage, so the stages spread over successive frames.
        switch (m_sUpdateStatus)
        {
            case SKILL_STATUS_BEGIN:
                {
                   fca = BroadcastManager.Instance.GetArea(m_iAreaId);
                    if (fca != null)
                    {
                        fca.ApplyFeature(m_iFaetureId, null);
                    }
                    else
                    {
                        Debug.LogWarning("*****can't find  Camera  AreaId");
                    }
                    //自身技能   面向释放目标
                    if (m_vecTargetPos != Vector3.zero)
                    {
                        Vector3 faceTarget = new Vector3(m_vecTargetPos.x, m_cSourceRole.GetPos().y, m_vecTargetPos.z);
                        m_cSourceRole.GetTrans().LookAt(faceTarget);
                    }

                    m_sUpdateStatus++;
                }
                break;
            case SKILL_STATUS_SHOOT_BEGIN:
                {
              
                    ma.PlayAnimation((ACTION_INDEX)m_iAnimation);
                    m_fEffectTime = GameTime.time;
                    m_sUpdateStatus++;
                }
                break;
            case SKILL_STATUS_SHOOT_MIDDLE:
                {
                    // The spawn waits a fixed one second after the animation starts, and this
                    // stage repeats each frame until then.
                    if (GameTime.time - m_fEffectTime >= 1.0f && false == m_bIsEffect)
                    {
                        m_bIsEffect = true;
                       
                        //生成特效
                        m_iNowEffect = EffectManager.GetInstance().AddEffectFixure(m_iBoomEffect, m_vecTargetPos, Quaternion.identity);

                        //技能伤害过程   在技能开始时间初值的时候开始
                        m_fCreateTime = GameTime.time;
                        // Both clocks start at the spawn: m_fCreateTime bounds the whole damage
                        // period and m_fHitStartTime spaces the ticks.
                        m_fHitStartTime = GameTime.time;
                        m_sUpdateStatus++;
                    }
                }
                break;
            case SKILL_STATUS_SHOOT_END:
                {
                    // Ticks do not begin until the cast animation has finished, although both
                    // timers were already started at the spawn.
                    if (false == ma.IsPlaying((ACTION_INDEX)m_iAnimation))
                    {

                        m_sUpdateStatus++;
                    }
                }
                break;
              // At most one tick fires per frame and the timer restarts from the current time, so
              // ticks missed while waiting for the animation are not made up. Example: interval
              // 0.5 and total 3 give roughly one tick every half second until just over 3 seconds
              // after the spawn, and the frame that ends the period can still tick first.
              case SKILL_STATUS_SHOOT_END_END:
                {
                    // 计算伤害
                    if (GameTime.time - m_fHitStartTime >= m_fIntervalHitTime)
                    {
                        m_fHitStartTime = GameTime.time;
                        CalculationValue(0, m_cSourceRole, m_cTargetRole, m_vecTargetPos);
                    }

                    //时间停止
                    if (GameTime.time - m_fCreateTime > m_fTotalHitTime)
                    {
                       // Applies m_iInitalId to the same area the BEGIN stage changed.
                       if(fca!= null)
                       {
                          fca.ApplyFeature(m_iInitalId, null);
                       }
                       else
                       {
                       Debug.LogWarning("** FightCameraArea  is  Null**");
                       }
                        m_sUpdateStatus++;
                    }
                }
                break;
            // Deletes the effect spawned in SHOOT_MIDDLE and returns false so the caller ends the
            // skill.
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
