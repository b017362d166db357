/*
 * Runs a short skill that plays one animation. While it plays, once more than m_fTime seconds have
 * passed since it started, the skill applies the first value set and may attach an effect to a
 * bone of the source role. GetRes adds the effect's resource paths to those of the base.
 * Configuration comes from Read or TextRead, Write emits it in the same order, and Clone copies it
 * into a new instance. Update steps m_sUpdateStatus forward, spending one update in each
 * pass-through stage before returning false at the end.
 */
using UnityEngine;
using UnityUtility;
using System.Collections.Generic;

public class SkillUpdateImmediately : CSkillBase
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
    /// 技能状态——创建中——等待投射物创建
    /// </summary>
    const short SKILL_STATUS_SHOOT_MIDDLE_MIDDLE = 4;
    /// <summary>
    /// 技能状态——创建结束
    /// </summary>
    const short SKILL_STATUS_SHOOT_END = 5;
    /// <summary>
    /// 技能状态——结束
    /// </summary>
    const short SKILL_STATUS_END = 6;

    /// <summary>
    /// 动作
    /// </summary>
	int m_iAnimation;
    /// <summary>
    /// 特效ID
    /// </summary>
    int m_iEffectID;
    /// <summary>
    /// 特效绑点
    /// </summary>
    string m_strEffectPart;
    /// <summary>
    /// 特效间隔时间
    /// </summary>
    float m_fTime;

    /// <summary>
    /// Sets up a fresh instance to target a single role with a role range; the configured fields
    /// stay at defaults until read.
    /// </summary>
    public SkillUpdateImmediately():base()
    {
        m_sTargetType = (int)CSkillTargetType.ST_ROLE;
        m_sRangeType = (int)CSkillRangeType.SRT_ROLE;
        m_sStopAnimateState = Role.ROLE_STATUS.STATUS_ATTACK;
    }

    /// <summary>
    /// Copies the four configured fields; the inherited state is handed to the base copy
    /// constructor.
    /// </summary>
    public SkillUpdateImmediately(SkillUpdateImmediately sui) : base(sui)
    {
        m_iAnimation = sui.m_iAnimation;
        m_iEffectID = sui.m_iEffectID;
        m_strEffectPart = sui.m_strEffectPart;
        m_fTime = sui.m_fTime;
    }

    /// <summary>
    /// Builds the list from the base resources followed by the effect's paths, skipping either part
    /// when it is null; the result is an empty array rather than null when neither supplies
    /// entries.
    /// </summary>
    public override KeyValuePair<string, System.Type>[] GetRes()
    {
        List<KeyValuePair<string, System.Type>> lstRes = new List<KeyValuePair<string, System.Type>>();
        if (base.GetRes() != null)
        {
            lstRes.AddRange(base.GetRes());
        }
        KeyValuePair<string, System.Type>[] resKvs = UtilityRoleResource.GetEffectResPath(m_iEffectID);
        if (null != resKvs)
        {
            lstRes.AddRange(resKvs);
        }
        return lstRes.ToArray();
    }
    public override CSkillBase Clone()
    {
        SkillUpdateImmediately sui = new SkillUpdateImmediately(this);
        return sui;
    }

    /// <summary>
    /// Only forwards to the base setup; this skill keeps no per-cast counters of its own.
    /// </summary>
    public override void Init(Role sourceRole, Role targetRole, Vector3 targetPos)
    {
        base.Init(sourceRole, targetRole, targetPos);
    }

    public override void Write(CSerializer cs)
    {
        base.Write(cs);
        for (int i = 0; i < SKILL_VALUE_COUNT; i++)
        {
            cs.Write(m_lstValueScope[i]);
            // Read drops value strings that parse to no rows, so m_lstValue may hold fewer entries
            // than SKILL_VALUE_COUNT. In that case an empty grid is written, keeping the stream
            // layout fixed.
            string str = UnityUtility.UtilityFunction.AnalyticalIntValue(i < m_lstValue.Count ? m_lstValue[i] : new List<List<int>>());
            cs.Write(str);
        }
        // Field order must match Read and TextRead exactly, or every later value is misread.
        cs.Write(m_iAnimation);
        cs.Write(m_iEffectID);
        cs.Write(m_strEffectPart);
        cs.Write(m_fTime);
    }
    public override void Read(CSerializer cs)
    {
        base.Read(cs);
        // Clearing first makes reading replace earlier values instead of appending to them.
        m_lstValue.Clear();
        m_lstValueScope.Clear();
        for (int i = 0; i < SKILL_VALUE_COUNT; i++)
        {
            m_lstValueScope.Add(cs.ReadFloat());
            string str = cs.ReadStr();
            List<List<int>> lstV = UnityUtility.UtilityFunction.AnalyticalStringValue(str);
            if (lstV.Count > 0)
            {
                m_lstValue.Add(lstV);
            }
        }
        m_iAnimation = cs.ReadInt32();
        m_iEffectID = cs.ReadInt32();
        m_strEffectPart = cs.ReadStr();
        m_fTime = cs.ReadFloat();
    }

    /// <summary>
    /// Advances index past every field it consumes, in the same order Read uses, so the caller can
    /// continue reading after it.
    /// </summary>
    public override void TextRead(List<string> infoList, ref int index)
    {
        base.TextRead(infoList, ref index);
        m_lstValue.Clear();
        m_lstValueScope.Clear();
        for (int i = 0; i < SKILL_VALUE_COUNT; i++)
        {
            m_lstValueScope.Add(System.Convert.ToSingle(infoList[index++]));
            string str = infoList[index++];
            List<List<int>> lstV = UnityUtility.UtilityFunction.AnalyticalStringValue(str);
            if (lstV.Count > 0)
            {
                m_lstValue.Add(lstV);
            }
        }
        m_iAnimation = System.Convert.ToInt32(infoList[index++]);
        m_iEffectID = System.Convert.ToInt32(infoList[index++]);
        m_strEffectPart = infoList[index++];
        m_fTime = System.Convert.ToSingle(infoList[index++]);
    }

    public override bool Update()
    {
        if (!base.Update())
        {
            return false;
        }

        ModAnimation animation = m_cSourceRole.GetModule(MODULE_TYPE.MT_MOTION) as ModAnimation;

        switch (m_sUpdateStatus)
        {
            case SKILL_STATUS_BEGIN:
                {
                    // No wind-up: this stage only passes through to the shoot stage on the next
                    // update.
                    m_sUpdateStatus++;
                }
                break;
            case SKILL_STATUS_SHOOT_BEGIN:
                {
                    // Stamps m_fCreateTime, the reference point for the m_fTime delay checked in
                    // the next stage.
                    animation.PlayAnimation((ACTION_INDEX)m_iAnimation);
                    m_fCreateTime = GameTime.time;
                    m_sUpdateStatus++;
                }
                break;
            case SKILL_STATUS_SHOOT_MIDDLE:
                {
                    // Example: with m_fTime 0.3 and the animation started at 10.0, the first
                    // update after 10.3 attaches the effect and applies the value.
                    if (GameTime.time - m_fCreateTime > m_fTime)
                    {
                        m_fTime = GameTime.time;
                        // An effect ID of 0 or the bind-point text "null" skips the effect, but
                        // the value below is still applied.
                        if (m_iEffectID != 0 && m_strEffectPart != "null")
                        {
                            // Binds the effect to the object found for the named bone on the
                            // source role.
                            GameObject obj = GetMeshObjByBone(m_cSourceRole, m_strEffectPart).gameObject;
                            SingletonMono<EffectManager>.GetInstance().AddEffectBind(m_iEffectID, obj);
                        }
                        CalculationValue( 0, m_cSourceRole, m_cTargetRole, m_vecTargetPos);
                    }
                    // Checked in the same update as the trigger, so the stage ends as soon as the
                    // animation stops, whether or not the delay was reached.
                    if (!animation.IsPlaying((ACTION_INDEX)m_iAnimation))
                    {
                        m_sUpdateStatus++;
                    }
                }
                break;
            // Pass-through stage; it and the next one each add one update before the end.
            case SKILL_STATUS_SHOOT_MIDDLE_MIDDLE:
                {
                    m_sUpdateStatus++;
                }
                break;
            #region 结束补动作
            case SKILL_STATUS_SHOOT_END:
                {
                    m_sUpdateStatus++;
                }
                break;
            #endregion
            // The status stays here, so every later call also returns false.
            case SKILL_STATUS_END:
                {
                    return false;
                }
        }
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
