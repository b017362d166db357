/*
 * Runs a shield skill as a short per-frame state machine. At the shooting stage it binds the start
 * effect to the caster's top point, applies value slot 0 through CalculationValue and records the
 * start time, then waits for the configured animation to stop before finishing. Configuration is
 * one scope/value pair followed by the animation, effect id, break time and effect part, kept in
 * the same order by Write, Read and TextRead.
 */
using UnityEngine;
using System.Collections.Generic;
using NS_RoleBaseFun;

public class SkillUpdateShield : CSkillBase
{
    /// <summary>
    /// Number of scope/value pairs read and written; it also fixes the lengths of m_lstValueScope
    /// and m_lstValue.
    /// </summary>
    const short SKILL_VALUE_COUNT = 1;                          //初始值数量
    private const short SKILL_STATUS_NONE = 0;
    private const short SKILL_STATUS_BEGIN = 1;
    private const short SKILL_STATUS_SHOOT_BEGIN = 2;           //开始射出
    private const short SKILL_STATUS_SHOOT_MIDDLE = 3;          //射出过程中
    private const short SKILL_STATUS_SHOOT_END = 4;             //射出结束  
    private const short SKILL_STATUS_END = 5;                   //结束

    private int m_iAnimation;
    private int m_iStartEffect;
    private float m_fBreakTime;
    private string m_strEffectPart;

    /// <summary>
    /// The default configuration targets the selected target with a fan range.
    /// </summary>
    public SkillUpdateShield()
    {
        this.m_sTargetType = (short)AttackTargetType.ATT_TARGET;
        this.m_sRangeType = (short)AttackRangeType.ART_FAN;
        this.m_sStopAnimateState = (short)ACTION_INDEX.AN_SKILL_02;
    }

    /// <summary>
    /// Copies only this class's four configured fields; the value lists are not copied here.
    /// </summary>
    public SkillUpdateShield(SkillUpdateShield sus)
        : base(sus)
    {
        m_iAnimation = sus.m_iAnimation;
        m_iStartEffect = sus.m_iStartEffect;
        m_fBreakTime = sus.m_fBreakTime;
        m_strEffectPart = sus.m_strEffectPart;
    }
    /// <summary>
    /// Returns the base resources plus those of the start effect, skipping null lookups.
    /// </summary>
    public override KeyValuePair<string, System.Type>[] GetRes()
    {
        List<KeyValuePair<string, System.Type>> resources = new List<KeyValuePair<string, System.Type>>();
        if (base.GetRes() != null)
            resources.AddRange(base.GetRes());
        KeyValuePair<string, System.Type>[] effectResources = UtilityRoleResource.GetEffectResPath(m_iStartEffect);
        if (effectResources != null)
            resources.AddRange(effectResources);
        return resources.ToArray();
    }

    public override CSkillBase Clone()
    {
        SkillUpdateShield skillSlowly = new SkillUpdateShield(this);
        return skillSlowly;
    }

    public override void Init(Role sourceRole, Role targetRole, Vector3 targetPos)
    {
        base.Init(sourceRole, targetRole, targetPos);
    }

    /// <summary>
    /// Each value slot is written as its scope float followed by its values converted back to a
    /// string, matching the parse in Read and TextRead.
    /// </summary>
    public override void Write(UnityUtility.CSerializer cs)
    {
        base.Write(cs);
        for (int i = 0; i < SKILL_VALUE_COUNT; ++i)                            //写入值
        {
            cs.Write(m_lstValueScope[i]);
            string strValue = UnityUtility.UtilityFunction.AnalyticalIntValue(m_lstValue[i]);
            cs.Write(strValue);
        }
        cs.Write(m_iAnimation);
        cs.Write(m_iStartEffect);
        cs.Write(m_fBreakTime);
        cs.Write(m_strEffectPart);
    }

    /// <summary>
    /// Clears both lists first so that repeated reads do not append to earlier entries.
    /// </summary>
    public override void Read(UnityUtility.CSerializer cs)
    {
        base.Read(cs);
        m_lstValue.Clear();
        m_lstValueScope.Clear();
        for (int i = 0; i < SKILL_VALUE_COUNT; ++i)
        {
            m_lstValueScope.Add(cs.ReadFloat());
            string strValue = cs.ReadStr();
            List<List<int>> values = UnityUtility.UtilityFunction.AnalyticalStringValue(strValue);
            // A string that parses to no values is stored as an empty list, so m_lstValue keeps
            // the same length as m_lstValueScope.
            if (values.Count > 0)
            {
                m_lstValue.Add(values);
            }
            else
            {
                m_lstValue.Add(new List<List<int>>());
            }
        }
        m_iAnimation = cs.ReadInt32();
        m_iStartEffect = cs.ReadInt32();
        m_fBreakTime = cs.ReadFloat();
        m_strEffectPart = cs.ReadStr();
    }

    /// <summary>
    /// Uses the same layout as Read, taking one string per field from infoList and leaving index
    /// just past the last one consumed.
    /// </summary>
    public override void TextRead(List<string> infoList, ref int index)                           //txt读取方法
    {
        base.TextRead(infoList, ref index);
        m_lstValue.Clear();
        m_lstValueScope.Clear();
        for (int i = 0; i < SKILL_VALUE_COUNT; ++i)
        {
            m_lstValueScope.Add(System.Convert.ToSingle(infoList[index++]));
            string strValue = infoList[index++];
            List<List<int>> values = UnityUtility.UtilityFunction.AnalyticalStringValue(strValue);
            if (values.Count > 0)
            {
                m_lstValue.Add(values);
            }
            else
            {
                m_lstValue.Add(new List<List<int>>());
            }
        }
        m_iAnimation = System.Convert.ToInt32(infoList[index++]);
        m_iStartEffect = System.Convert.ToInt32(infoList[index++]);
        m_fBreakTime = System.Convert.ToSingle(infoList[index++]);
        m_strEffectPart = infoList[index++];
    }

    /// <summary>
    /// The begin and middle stages each advance after a single frame. The shoot-begin stage does
    /// the work, and the shoot-end stage holds until m_iAnimation stops playing. Returns false when
    /// the base refuses the update or the end stage is reached.
    /// </summary>
    public override bool Update()
    {
        if (!base.Update())
            return false;

        ModAnimation animationModule = m_cSourceRole.GetModule(MODULE_TYPE.MT_MOTION) as ModAnimation;
        switch (m_sUpdateStatus)
        {
            case SKILL_STATUS_BEGIN:
                {
                    m_sUpdateStatus++;
                    break;
                }
            case SKILL_STATUS_SHOOT_BEGIN:
                {
                    CEffectData effectInfo = Singleton<EffectTableManager>.GetInstance().GetEffectInfo(m_iStartEffect);
                    // The effect is bound only when the id is non-zero and the effect table has an
                    // entry for it; the value calculation runs in either case.
                    if (effectInfo != null && m_iStartEffect != 0)
                    {
                        m_cSourceRole.roleGameObject.BindEffect(CHILD_EFFECT_POINT.TOP, m_iStartEffect, Vector3.zero, Vector3.zero);
                    }

                    // Slot 0 is the only slot filled, since SKILL_VALUE_COUNT is 1.
                    CalculationValue(0, m_cSourceRole, m_cTargetRole, m_vecTargetPos);
                    m_fCreateTime = GameTime.time;
                    m_sUpdateStatus++;
                    break;
                }
            case SKILL_STATUS_SHOOT_MIDDLE:
                {
                    m_sUpdateStatus++;
                    break;
                }
            case SKILL_STATUS_SHOOT_END:
                {
                    // Polled on every frame, so the skill stays active at least until the
                    // animation ends.
                    if (!animationModule.IsPlaying((ACTION_INDEX)m_iAnimation))
                    {
                        m_sUpdateStatus++;
                    }
                    break;
                }
            case SKILL_STATUS_END:
                {
                    return false;
                }
            default:
                break;
        }

        return true;
    }

    public override void Destory()
    {
        base.Destory();
    }
}
