/*
 * Self-targeted skill that makes its own caster die: after the base Update allows a frame, each
 * call advances one state, and on the SHOOT_BEGIN step it calls m_cSourceRole.Die(false). It has
 * no settings of its own, so Write, Read, TextRead, Init and Destory only defer to the base, and
 * Clone carries only what the base copy constructor copies.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityUtility;

public class SkillUpdateKLDIE : CSkillBase
{
    const short SKILL_VALUE_COUNT = 1;

    protected const short SKILL_STATUS_NONE               = 0;
    protected const short SKILL_STATUS_BEGIN              = 1;
    protected const short SKILL_STATUS_SHOOT_BEGIN        = 2;
    protected const short SKILL_STATUS_SHOOT_MIDDLE       = 3;
    protected const short SKILL_STATUS_SHOOT_MIDDLE1      = 4;
    protected const short SKILL_STATUS_SHOOT_END          = 5;
    protected const short SKILL_STATUS_END                = 6;

    /// <summary>
    /// Ally-or-self targeting with a self range, so the skill acts on the caster alone.
    /// </summary>
    public SkillUpdateKLDIE()
    {
        m_sTargetType = (int)SKILL_TARGET_TYPE.STT_ALLY_SELF;
        m_sRangeType = (int)SKILL_RANGE_TYPE.SRT_SELF;
        m_sStopAnimateState = (int)ModAnimation.ANIMATION_TYPE.AT_ATTACK;
    }

    public SkillUpdateKLDIE(SkillUpdateKLDIE sujj)
        : base(sujj)
    {
        
    }
    /// <summary>
    /// Adds no resources of its own; the result holds only what the base reports.
    /// </summary>
    public override KeyValuePair<string, System.Type>[] GetRes()
    {
        List<KeyValuePair<string, System.Type>> kklstRes = new List<KeyValuePair<string, System.Type>>();

        if (base.GetRes() != null)
        {
            kklstRes.AddRange(base.GetRes());
        }

        return kklstRes.ToArray();
    }

    public override CSkillBase Clone()
    {
        SkillUpdateKLDIE swrb = new SkillUpdateKLDIE(this);

        return swrb;
    }

    /// <summary>
    /// 初始化
    /// </summary>
    public override void Init(Role sourceRole, Role targetRole, Vector3 targetPos)
    {
        base.Init(sourceRole, targetRole, targetPos);
    }

    public override void Write(CSerializer cs)
    {
        base.Write(cs);
    }

    public override void Read(CSerializer cs)
    {
        base.Read(cs);
    }

    public override void TextRead(List<string> infoList, ref int index)
    {
        base.TextRead(infoList, ref index);
    }


    public override bool Update()
    {
        if (false == base.Update())
        {
            return false;
        }

        ModAnimation ma = m_cSourceRole.GetModule(MODULE_TYPE.MT_MOTION) as ModAnimation;

        switch (m_sUpdateStatus) 
        { 
            // BEGIN only passes one frame, so Die runs on the second call that gets past
            // base.Update.
            case SKILL_STATUS_BEGIN:
                {
                    m_sUpdateStatus ++;
                }
                break;
            case SKILL_STATUS_SHOOT_BEGIN:
                {
                    // The false argument is passed straight through to Role.Die.
                    m_cSourceRole.Die(false);
                    m_sUpdateStatus ++;
                }
                break;
            case SKILL_STATUS_SHOOT_MIDDLE:
                {
                    m_sUpdateStatus ++;
                }
                break;
            case SKILL_STATUS_SHOOT_MIDDLE1:
                {
                    m_sUpdateStatus ++;
                }
                break;
            case SKILL_STATUS_SHOOT_END:
                {
                    m_sUpdateStatus ++;
                }
                break;
            // END ends the skill by returning false.
            case SKILL_STATUS_END:
                {
                    return false;
                }
        }

        return true;
    }

    public override void Destory()
    {
        base.Destory();
    }
}
