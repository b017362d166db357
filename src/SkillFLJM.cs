/*
 * Plays a cast animation and, when a start effect is configured, spawns that effect, passes the
 * caster's missing HP (max minus current) to UpdateAttributeNum and binds effect 501 to the
 * caster. Later updates pass one seventh of that amount, negated, to the same call, at most once
 * per second, until seven ticks have run. The skill then walks through the remaining states to the
 * end. Init resets the tick count and the stored amount, so each cast starts from zero. Only the
 * animation id and the start-effect id are configured, copied and serialized beyond the base data.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityUtility;

public class SkillFLJM : CSkillBase
{

    private const short SKILL_VALUE_COUNT = 1;

    //技能状态
    private const short SKILL_STATUS_NONE = 0;
    private const short SKILL_STATUS_BEGIN = 1;
    private const short SKILL_STATUS_SHOOT_BEGIN = 2;
    private const short SKILL_STATUS_SHOOT_MIDDLE = 3;
    private const short SKILL_STATUS_SHOOT_END = 4;
    private const short SKILL_STATUS_END = 5;
    //技能数据
    private int m_iAnimation;       //释放动作
    private int m_iStartEffect;      //起手特效
    /// <summary>
    /// Number of drain ticks done so far, from 0 to 7; the copy constructor does not copy it, and
    /// Init resets it.
    /// </summary>
    private int m_iCount=0;

    /// <summary>
    /// Amount captured at cast time; it stays 0 when no start effect is configured, so the seven
    /// ticks then pass 0.
    /// </summary>
    private float m_fDifferenceHp=0;                      //差值血量
    public SkillFLJM()
    {
        this.m_sTargetType = 4;
        this.m_sRangeType = 4;
        this.m_sStopAnimateState = 4;
    }
    /// <summary>
    /// Copies only the configured ids; the per-cast counters keep their defaults until Init sets
    /// them again.
    /// </summary>
    public SkillFLJM(SkillFLJM sufl)
       : base(sufl)
    {
        this.m_iAnimation = sufl.m_iAnimation;
        this.m_iStartEffect = sufl.m_iStartEffect;
    }

    public override CSkillBase Clone()
    {
        SkillFLJM temp = new SkillFLJM(this);
        return temp;
    }
    /// <summary>
    /// Combines the base resources with the resource paths of the start effect and of effect 501; a
    /// lookup that returns null is skipped.
    /// </summary>
    public override KeyValuePair<string, Type>[] GetRes()
    {
        List<KeyValuePair<string, Type>> retList = new List<KeyValuePair<string, Type>>();
        if (base.GetRes() != null)
        {
            retList.AddRange(base.GetRes());
        }
        KeyValuePair<string, Type>[] kvpBorn = UtilityRoleResource.GetEffectResPath(this.m_iStartEffect);
        if (kvpBorn != null)
        {
            retList.AddRange(kvpBorn);
        }
        KeyValuePair<string, Type>[] kvp = UtilityRoleResource.GetEffectResPath(501);
        if (kvp != null)
        {
            retList.AddRange(kvp);
        }
        return retList.ToArray();
    }

    public override void Init(Role sourceRole, Role targetRole, Vector3 targetPos)
    {
        base.Init(sourceRole, targetRole, targetPos);
        // 初始化 值
        m_iCount = 0;
        m_fDifferenceHp=0;
    }

    /// <summary>
    /// Write, Read and TextRead must keep the same field order: base data, then the animation id,
    /// then the start effect id.
    /// </summary>
    public override void Write(CSerializer cs)
    {
        base.Write(cs);
        cs.Write(this.m_iAnimation);
        cs.Write(this.m_iStartEffect);
    }
    public override void Read(CSerializer cs)
    {
        base.Read(cs);
        this.m_iAnimation = cs.ReadInt32();
        this.m_iStartEffect = cs.ReadInt32();
    }

    public override void TextRead(List<string> infoList, ref int index)
    {
        base.TextRead(infoList, ref index);
        this.m_iAnimation = Convert.ToInt32(infoList[index++]);
        this.m_iStartEffect = Convert.ToInt32(infoList[index++]);
    }

    public override bool Update()
    {
        if (!base.Update())
            return false;

        ModAnimation animation = m_cSourceRole.GetModule(MODULE_TYPE.MT_MOTION) as ModAnimation;
        switch (m_sUpdateStatus)
        {
            case SKILL_STATUS_BEGIN:
                if (m_iAnimation != 0)
                {
                    animation.PlayAnimation((ACTION_INDEX)(m_iAnimation));
                }

                if (this.m_iStartEffect != 0)
                {
                    EffectManager.GetInstance().AddEffectFixure(this.m_iStartEffect, m_cSourceRole.GetPos(), m_cSourceRole.GetTrans().rotation);
                    ModAttribute modAttribute = m_cSourceRole.GetModule(MODULE_TYPE.MT_ATTRIBUTE) as ModAttribute;
                    float fHp = modAttribute.GetAttributeValue(ATTRIBUTE_TYPE.ATT_HP);
                    float fMaxHp = modAttribute.GetAttributeValue(ATTRIBUTE_TYPE.ATT_MAXHP);
                    // For max 1000 and current 400 this is 600; each later tick then passes
                    // -600/7, about -85.7, so the seven ticks total -600.
                    float fDifferenceHp=fMaxHp-fHp;
                    m_fDifferenceHp = fDifferenceHp;
                    modAttribute.UpdateAttributeNum(ATTRIBUTE_TYPE.ATT_HP,fDifferenceHp, true);


                    Transform transformRoot = m_cSourceRole.GetTrans();
                    EffectManager.GetInstance().AddEffectBind(501,transformRoot.gameObject);
                }
                // This start time sets the one-second spacing of the ticks in the next state.
                m_fCreateTime = GameTime.time;
                ++m_sUpdateStatus;
                break;
            case SKILL_STATUS_SHOOT_BEGIN:
                // More than one second must pass since the last tick, or since the begin state.
                // Resetting m_fCreateTime keeps ticks at least one second apart, so the drain
                // takes seven seconds or more, depending on frame timing.
                if (GameTime.time - m_fCreateTime > 1 && m_iCount<7)
                {
                    m_fCreateTime = GameTime.time;
                    ModAttribute modAttribute = m_cSourceRole.GetModule(MODULE_TYPE.MT_ATTRIBUTE) as ModAttribute;
                    float fHp = -1*m_fDifferenceHp / 7;
                    modAttribute.UpdateAttributeNum(ATTRIBUTE_TYPE.ATT_HP, fHp, true);

                    ++m_iCount;
                }

                if (!animation.IsPlaying((ACTION_INDEX)(m_iAnimation)))
                {
                    m_sStopAnimateState = 2;
                }
                // After the seventh tick the state moves on. The next two updates pass through
                // SHOOT_MIDDLE and SHOOT_END, and the update after that returns false.
                if (m_iCount >=7)
                {
                    ++m_sUpdateStatus;
                }
                break;
            case SKILL_STATUS_SHOOT_MIDDLE:
                ++m_sUpdateStatus;
                break;
            case SKILL_STATUS_SHOOT_END:
                ++m_sUpdateStatus;
                break;
            case SKILL_STATUS_END:
                return false;
        }

        return true;
    }

    public override void Destory()
    {
        base.Destory();
    }
}
