/*
 * Drives a channelled skill that plays a wind-up animation once, loops a main animation while
 * repeatedly applying the first value set at a fixed interval, then plays an end animation.
 * Configuration comes either from a binary stream through Read or from a list of text fields
 * through TextRead. Write emits the same fields in the order Read consumes them. Clone copies only
 * configuration. The per-cast counters m_fCallTime and m_iCallCount are reset when the cast
 * starts. Update advances m_sUpdateStatus one stage per call and calls CalculationValue during the
 * middle stage, until m_iCount calls are made or m_fSpellTime runs out.
 */
using UnityEngine;
using UnityUtility;
using System.Collections.Generic;

public class SkillUpdateHealingExpand : CSkillBase
{
    /// <summary>
    /// 技能参数数量
    /// </summary>
    const short SKILL_VALUE_COUNT = 1;

    /// <summary>
    /// 技能状态——无
    /// </summary>
    const short SKILL_STATUS_NONE = 0;

    /// <summary>
    /// 技能状态——吟唱
    /// </summary>
    const short SKILL_STATUS_BEGIN = 1;
    /// <summary>
    /// 技能状态——创建开始
    /// </summary>
    const short SKILL_STATUS_SHOOT_BEGIN = 2;
    /// <summary>
    /// 技能状态——创建中
    /// </summary>
    const short SKILL_STATUS_SHOOT_MIDDLE = 3;
    /// <summary>
    /// 技能状态——创建结束
    /// </summary>
    const short SKILL_STATUS_SHOOT_END = 4;
    /// <summary>
    /// 技能状态——结束
    /// </summary>
    const short SKILL_STATUS_END = 5;
    /// <summary>
    /// 吟唱动作
    /// </summary>
    int m_iAnimationReady;
    /// <summary>
    /// 技能动作
    /// </summary>
	int m_iAnimation;
    /// <summary>
    /// 结束动作
    /// </summary>
	int m_iAnimationEnd;
    /// <summary>
    /// 特效ID(动作特效)
    /// </summary>
    int m_iAnimationEffectID;
    /// <summary>
    /// 特效绑点（动作特效）
    /// </summary>
    string m_strAnimationEffectPart;
    /// <summary>
    /// 执行次数
    /// </summary>
    int m_iCount;
    /// <summary>
    /// 间隔时间 单位：秒
    /// </summary>
    float m_fTimeInterval;
    /// <summary>
    /// 爆炸特效绑点
    /// </summary>
    private string m_strBoomEffectPart;
    /// <summary>
    /// 爆炸特效
    /// </summary>
    private int m_iBoomEffect;
    /// <summary>
    /// 上次触发时间
    /// </summary>
    float m_fCallTime;
    /// <summary>
    /// 已执行次数
    /// </summary>
    int m_iCallCount;

    /// <summary>
    /// Sets up a fresh instance to target a single role with a role range; the configured fields
    /// keep their defaults until Read or TextRead fills them.
    /// </summary>
    public SkillUpdateHealingExpand() :base()
    {
        m_sTargetType = (int)CSkillTargetType.ST_ROLE;
        m_sRangeType = (int)CSkillRangeType.SRT_ROLE;
        m_sStopAnimateState = Role.ROLE_STATUS.STATUS_ATTACK;
    }

    /// <summary>
    /// Copies only the configured values from suhe. m_fCallTime and m_iCallCount are not copied
    /// because Init and the shoot-begin stage set them for each cast.
    /// </summary>
    public SkillUpdateHealingExpand(SkillUpdateHealingExpand suhe):base(suhe)
    {
        m_iAnimationReady = suhe.m_iAnimationReady;
        m_iAnimation = suhe.m_iAnimation;
        m_iAnimationEnd = suhe.m_iAnimationEnd;
        m_iAnimationEffectID = suhe.m_iAnimationEffectID;
        m_strAnimationEffectPart = suhe.m_strAnimationEffectPart;
        m_iCount = suhe.m_iCount;
        m_fTimeInterval = suhe.m_fTimeInterval;
        m_strBoomEffectPart = suhe.m_strBoomEffectPart;
        m_iBoomEffect = suhe.m_iBoomEffect;
    }
    public override CSkillBase Clone()
    {
        SkillUpdateHealingExpand suhe = new SkillUpdateHealingExpand(this);
        return suhe;
    }

    public override void Init(Role sourceRole, Role targetRole, Vector3 targetPos)
    {
        // Clears the last trigger time before the base setup; the real start time is stamped again
        // when the looping animation begins.
        m_fCallTime = 0;
        base.Init(sourceRole, targetRole, targetPos);
    }

    public override void Write(CSerializer cs)
    {
        base.Write(cs);
        // Writes exactly SKILL_VALUE_COUNT scope/value pairs, each a float followed by the value
        // grid rendered as text, mirroring the loop in Read.
        for (int i = 0; i < SKILL_VALUE_COUNT; i++)
        {
            cs.Write(m_lstValueScope[i]);
            string str = UnityUtility.UtilityFunction.AnalyticalIntValue(m_lstValue[i]);
            cs.Write(str);
        }
        // Field order must match Read and TextRead one for one; inserting or reordering a field
        // shifts every later value in the stream.
        cs.Write(m_iAnimationReady);
        cs.Write(m_iAnimation);
        cs.Write(m_iAnimationEnd);
        cs.Write(m_iAnimationEffectID);
        cs.Write(m_strAnimationEffectPart);
        cs.Write(m_iCount);
        cs.Write(m_fTimeInterval);
        cs.Write(m_strBoomEffectPart);
        cs.Write(m_iBoomEffect);
    }
    public override void Read(CSerializer cs)
    {
        base.Read(cs);
        // Clearing first means reading into an instance that already holds values replaces them
        // instead of appending.
        m_lstValue.Clear();
        m_lstValueScope.Clear();
        for (int i = 0; i < SKILL_VALUE_COUNT; i++)
        {
            m_lstValueScope.Add(cs.ReadFloat());
            string str = cs.ReadStr();
            List<List<int>> lstV = UnityUtility.UtilityFunction.AnalyticalStringValue(str);
            // A value string that parses to no rows is dropped, so m_lstValue can end up shorter
            // than m_lstValueScope.
            if (lstV.Count > 0)
            {
                m_lstValue.Add(lstV);
            }
        }
        m_iAnimationReady = cs.ReadInt32();
        m_iAnimation = cs.ReadInt32();
        m_iAnimationEnd = cs.ReadInt32();
        m_iAnimationEffectID = cs.ReadInt32();
        m_strAnimationEffectPart = cs.ReadStr();
        m_iCount = cs.ReadInt32();
        m_fTimeInterval = cs.ReadFloat();
        m_strBoomEffectPart = cs.ReadStr();
        m_iBoomEffect = cs.ReadInt32();
    }

    /// <summary>
    /// Consumes fields from infoList starting at index and leaves index just past the last field
    /// used, so further reads can continue from the same list.
    /// </summary>
    public override void TextRead(List<string> infoList, ref int index)
    {
        base.TextRead(infoList, ref index);
        m_lstValue.Clear();
        m_lstValueScope.Clear();
        for (int i = 0; i < SKILL_VALUE_COUNT; i++)
        {
            // A missing field throws ArgumentOutOfRangeException from the list indexer, and
            // non-numeric text throws FormatException from Convert.
            m_lstValueScope.Add(System.Convert.ToSingle(infoList[index++]));
            string str = infoList[index++];
            List<List<int>> lstV = UnityUtility.UtilityFunction.AnalyticalStringValue(str);
            if (lstV.Count > 0)
            {
                m_lstValue.Add(lstV);
            }
        }
        m_iAnimationReady = System.Convert.ToInt32(infoList[index++]);
        m_iAnimation = System.Convert.ToInt32(infoList[index++]);
        m_iAnimationEnd = System.Convert.ToInt32(infoList[index++]);
        m_iAnimationEffectID = System.Convert.ToInt32(infoList[index++]);
        m_strAnimationEffectPart = infoList[index++];
        m_iCount = System.Convert.ToInt32(infoList[index++]);
        m_fTimeInterval = System.Convert.ToSingle(infoList[index++]);
        m_strBoomEffectPart = infoList[index++];
        m_iBoomEffect = System.Convert.ToInt32(infoList[index++]);
    }

    /// <summary>
    /// Returns true while the stage machine is still running, and false once it reaches
    /// SKILL_STATUS_END or the base update fails.
    /// </summary>
    public override bool Update()
    {
        // When the base update reports false, no stage is advanced and false is passed on.
        if (!base.Update())
        {
            return false;
        }

        ModAnimation animation = m_cSourceRole.GetModule(MODULE_TYPE.MT_MOTION) as ModAnimation;

        switch (m_sUpdateStatus)
        {
            // Plays the wind-up once and moves on immediately; the next stage waits for that
            // animation to finish.
            case SKILL_STATUS_BEGIN:
                {
                    animation.PlayAnimation((ACTION_INDEX)m_iAnimationReady, WrapMode.Once);
                    m_sUpdateStatus++;
                }
                break;
            case SKILL_STATUS_SHOOT_BEGIN:
                {
                    // Polls each update until the wind-up stops. It then starts the looping main
                    // animation and stamps both the stage start and the last trigger time, so the
                    // first heal waits one full interval.
                    if (!animation.IsPlaying((ACTION_INDEX)m_iAnimationReady))
                    {
                        animation.PlayAnimation((ACTION_INDEX)m_iAnimation, WrapMode.Loop);
                        m_fCreateTime = GameTime.time;
                        m_fCallTime = GameTime.time;
                        m_iCallCount = 0;
                        m_sUpdateStatus++;
                       
                    }
                }
                break;
            case SKILL_STATUS_SHOOT_MIDDLE:
                {
                    // The stage lasts m_fSpellTime seconds from the stamp taken when the loop
                    // began; once exceeded it moves on, even if fewer than m_iCount calls were
                    // made.
                    if (GameTime.time - m_fCreateTime > m_fSpellTime)
                    {
                        m_sUpdateStatus++;
                    }
                    else
                    {
                        // A successful call sets m_fCallTime to now, so later passes in the same
                        // update see zero elapsed time; with a non-negative interval at most one
                        // call happens per update. Example: m_iCount 3, m_fTimeInterval 0.5 and
                        // m_fSpellTime 2 give calls just after 0.5, 1.0 and 1.5 seconds. Nothing
                        // more fires until the stage ends after 2 seconds.
                        for (int i = 0; i < m_iCount; i++)
                        {
                            if (m_iCallCount < m_iCount && GameTime.time - m_fCallTime > m_fTimeInterval)
                            {
                                m_iCallCount++;
                                m_fCallTime = GameTime.time;
                                // Applies value set 0 from the source role to the target role and
                                // target position.
                                CalculationValue(0, m_cSourceRole, m_cTargetRole, m_vecTargetPos);
                            }
                        }
                    }
                }
                break;
            
            #region 结束补动作
            // This state plays the end animation and hands over to SKILL_STATUS_END on the next frame.
            case SKILL_STATUS_SHOOT_END:
                {
                    animation.PlayAnimation((ACTION_INDEX)m_iAnimationEnd, WrapMode.Once);
                    m_sUpdateStatus++;
                }
                break;
            #endregion
            // The status stays at SKILL_STATUS_END, so every later call also returns false here.
            case SKILL_STATUS_END:
                {
                    return false;
                }
        }
        // Any other status, including SKILL_STATUS_NONE, passes through the switch unchanged and
        // reports true.
        return true;
    }

    /// <summary>
    /// Adds nothing to the base teardown.
    /// </summary>
    public override void Destory()
    {
        base.Destory();
    }
}
