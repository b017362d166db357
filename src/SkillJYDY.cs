/*
 * Casts a lingering area effect centred on the caster. It spawns one effect at the caster's feet
 * and calls CalculationValue for value slot 0 at a fixed interval until the total hit time has
 * passed. After that it deletes the effect and steps through two empty states to the end. Config
 * is one value-scope/value pair (SKILL_VALUE_COUNT) followed by five fields, in the same order for
 * Write, Read and TextRead. Destory stops the caster's collider module and removes the effect if
 * the cast ends early.
 */
using UnityUtility;
using UnityEngine;
using System;
using System.Collections.Generic;

public class SkillJYDY: CSkillBase
{
    #region 字段
    private const short SKILL_VALUE_COUNT       = 1;
    private const short SKILL_STATUS_NONE       = 0;
    private const short SKILL_STATUS_BEGIN       = 1;
    private const short SKILL_STATUS_SHOOT_BEGIN = 2;
    private const short SKILL_STATUS_SHOOT_MIDDLE = 3;
    private const short SKILL_STATUS_SHOOT_MIDDLE_END = 4;
    private const short SKILL_STATUS_SHOOT_END = 5;
    private const short SKILL_STATUS_END        = 6;
    private int m_iAnimation;
    private int m_iEffectId;
    private float m_fIntervalHitTime;
    private float m_fTotalHitTime;
    private float m_fHurtValue;
    private float m_fHitStartTime;
    /// <summary>
    /// Id of the live area effect. A value of 0 means there is nothing to delete, and Destory and
    /// SHOOT_MIDDLE rely on that.
    /// </summary>
    private int m_iNowEffectId;
    #endregion
    #region 方法
    public SkillJYDY()
    {
        m_sTargetType = SWITCH_TARGET_TYPE.ST_POS;
        m_sRangeType = SWITCH_RANGE_TYPE.SR_RADIUS;
        m_sStopAnimateState = (short)ACTION_INDEX.AN_SKILL;
    }

    public SkillJYDY(SkillJYDY sudy)
        : base(sudy)
    {
        m_iAnimation = sudy.m_iAnimation;
        m_iEffectId = sudy.m_iEffectId;
        m_fIntervalHitTime = sudy.m_fIntervalHitTime;
        m_fTotalHitTime = sudy.m_fTotalHitTime;
        m_fHurtValue = sudy.m_fHurtValue;
    }



    //获取技能资源路径
    public override KeyValuePair<string, Type>[] GetRes()
    {
        List<KeyValuePair<string, Type>> info = new List<KeyValuePair<string, Type>>();
        if (base.GetRes() != null)
        {
            info.AddRange(base.GetRes());
        }

        KeyValuePair<string, Type>[] kvList = UtilityRoleResource.GetEffectResPath(m_iEffectId);

        if (kvList != null)
        {
            info.AddRange(kvList);
        }

        return info.ToArray();
    }

    public override CSkillBase Clone()
    {
        SkillJYDY skill = new SkillJYDY(this);

        return skill;
    }

    public override void Init(Role sourceRole, Role targetRole, Vector3 targetPos)
    {
        base.Init(sourceRole, targetRole, targetPos);
        m_iNowEffectId = 0;
    }

    public override void Write(UnityUtility.CSerializer cs)
    {
        base.Write(cs);
        // For each value slot, writes the scope float and the string form of its values. An empty
        // string is written when m_lstValue has no entry for the slot, for example when the loaded
        // string parsed to nothing.
        for (int i = 0; i < SKILL_VALUE_COUNT; i++)
        {
            cs.Write(m_lstValueScope[i]);
            string str = i < m_lstValue.Count ? UtilityFunction.AnalyticalIntValue(m_lstValue[i]) : string.Empty;
            cs.Write(str);
        }
        cs.Write(m_iAnimation);
        cs.Write(m_iEffectId);
        cs.Write(m_fIntervalHitTime);
        cs.Write(m_fTotalHitTime);
        cs.Write(m_fHurtValue);

    }

    public override void Read(UnityUtility.CSerializer cs)
    {
        base.Read(cs);

        // The lists are cleared before appending so repeated loads don't stack up entries. A value
        // string that parses to nothing adds a scope but no value, so m_lstValue can end up
        // shorter than m_lstValueScope.
        m_lstValue.Clear();
        m_lstValueScope.Clear();
        for (int i = 0; i < SKILL_VALUE_COUNT; i++)
        {
            m_lstValueScope.Add(cs.ReadFloat());
            string str = cs.ReadStr();
            List<List<int>> list = UtilityFunction.AnalyticalStringValue(str);
            if (list.Count > 0)
                m_lstValue.Add(list);
        }

        m_iAnimation = cs.ReadInt32();
        m_iEffectId = cs.ReadInt32();
        m_fIntervalHitTime = cs.ReadFloat();
        m_fTotalHitTime = cs.ReadFloat();
        m_fHurtValue = cs.ReadFloat();
    }

    public override void TextRead(List<string> infoList, ref int index)
    {
        // Uses the same layout as Read: scope, value string, then the animation, effect id,
        // interval, total time and hurt value.
        base.TextRead(infoList, ref index);
        m_lstValue.Clear();
        m_lstValueScope.Clear();
        for (int i = 0; i < SKILL_VALUE_COUNT; i++)
        {
            m_lstValueScope.Add(System.Convert.ToSingle(infoList[index++]));
            string str = infoList[index++];
            List<List<int>> list = UtilityFunction.AnalyticalStringValue(str);
            if (list.Count > 0)
                m_lstValue.Add(list);
        }
        m_iAnimation = System.Convert.ToInt32(infoList[index++]);
        m_iEffectId = System.Convert.ToInt32(infoList[index++]);
        m_fIntervalHitTime = System.Convert.ToSingle(infoList[index++]);
        m_fTotalHitTime = System.Convert.ToSingle(infoList[index++]);
        m_fHurtValue = System.Convert.ToSingle(infoList[index++]);
    }

    //技能销毁接口
    public override void Destory()
    {
        ModColliderProperty mcp = m_cSourceRole.GetModule(MODULE_TYPE.MT_COLLIDER) as ModColliderProperty;
        if (mcp != null)
        {
            mcp.Stop();
        }

        // Removes the effect if the skill ends before its total time has passed.
        if (m_iNowEffectId != 0)
        {
            SingletonMono<EffectManager>.GetInstance().Delete(m_iNowEffectId);
            m_iNowEffectId = 0;
        }

        base.Destory();
    }

    //技能更新接口
    //返回值表示：是否继续执行该技能
    public override bool Update()
    {
        if (base.Update() == false)
            return false;
        ModAnimation ma = (ModAnimation)m_cSourceRole.GetModule(MODULE_TYPE.MT_MOTION);
        switch (m_sUpdateStatus)
        {
            // Only advances, so the animation and effect start one frame later.
            case SKILL_STATUS_BEGIN:


                m_sUpdateStatus++;

                break;
            case SKILL_STATUS_SHOOT_BEGIN:

                ma.PlayAnimation((ACTION_INDEX)m_iAnimation);
                // An effect id of 0 spawns nothing and leaves m_iNowEffectId at 0.
                if (m_iEffectId != 0)
                {
                    m_iNowEffectId = SingletonMono<EffectManager>.GetInstance().AddEffectFixure(m_iEffectId, m_cSourceRole.GetPos(), m_cSourceRole.GetTrans().rotation);
                }
                // The damage centre is overwritten with the caster's position on this frame, so
                // ticks land where the caster stood, not at the chosen target position.
                m_vecTargetPos = m_cSourceRole.GetPos();
                m_fCreateTime = GameTime.time;
                // Starting the tick clock now makes the first hit come after one full interval.
                // With an interval of 0.5 and a total of 3, hits fall near 0.5, 1.0, 1.5 and so
                // on, and the exact count depends on frame timing.
                m_fHitStartTime = GameTime.time;
                m_sUpdateStatus++;
                break;             
            case SKILL_STATUS_SHOOT_MIDDLE:
                // The interval check runs before the end check, so a final tick can land on the
                // same frame that ends the effect.
                if (GameTime.time - m_fHitStartTime >= m_fIntervalHitTime)
                {
                    m_fHitStartTime = GameTime.time;
                    CalculationValue(0, m_cSourceRole, m_cTargetRole, m_vecTargetPos);
                }
                if (GameTime.time - m_fCreateTime > m_fTotalHitTime)
                {
                    SingletonMono<EffectManager>.GetInstance().Delete(m_iNowEffectId);
                    // Resetting the id keeps Destory from deleting the same effect a second time.
                    m_iNowEffectId = 0;
                    m_sUpdateStatus++;
                }
                // Once the cast animation has finished while ticks continue, the recorded stop
                // state switches to AN_WAIT.
                if (!ma.IsPlaying((ACTION_INDEX)m_iAnimation))
                {
                    m_sStopAnimateState = (short)ACTION_INDEX.AN_WAIT;
                }
                break;

            // This state and the next do nothing but advance, so the skill ends two frames after
            // the effect is removed.
            case SKILL_STATUS_SHOOT_MIDDLE_END:

                m_sUpdateStatus++;

                break;

            case SKILL_STATUS_SHOOT_END:

                m_sUpdateStatus++;

                break;

            case SKILL_STATUS_END:
                return false;

        }
        return true;

    }

    #endregion
}
