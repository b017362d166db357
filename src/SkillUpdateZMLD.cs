/*
 * Plays the swallow animation and, once it has finished, gives the source role buff 247, then runs
 * its remaining statuses one per update until Update returns false. It keeps no data of its own,
 * so serialization, cloning and Init all defer to the base class. Buff 247 is the one
 * SkillUpdateZMFS removes when its shoot phase begins.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class SkillUpdateZMLD : CSkillBase
{
    public SkillUpdateZMLD()
    {
        m_sTargetType = (short)SKILL_TARGET_TYPE.STT_NONE;
        m_sRangeType = (short)SKILL_RANGE_TYPE.SRT_CIRCLE;
        m_sStopAnimateState = (short)ACTION_INDEX.AN_SKILL_FREEZING_END;
    }

    public SkillUpdateZMLD(SkillUpdateZMLD suph)
        : base(suph)
    {
    }

    public override KeyValuePair<string, Type>[] GetRes()
    {
        List<KeyValuePair<string, Type>> reList = new List<KeyValuePair<string, Type>>();

        KeyValuePair<string, Type>[] skill = null;
        skill = base.GetRes();
        if (skill != null)
        {
            reList.AddRange(skill);
        }

        return reList.ToArray();
    }

    public override void Write(UnityUtility.CSerializer cs)
    {
        base.Write(cs);
    }

    public override void Read(UnityUtility.CSerializer cs)
    {
        base.Read(cs);
    }

    public override void TextRead(List<string> infoList, ref int index)
    {
        base.TextRead(infoList, ref index);
    }

    public override CSkillBase Clone()
    {
        SkillUpdateZMLD su = new SkillUpdateZMLD(this);
        return su;
    }

    public override void Init(Role sourceRole, Role targetRole, Vector3 targetPos)
    {
        base.Init(sourceRole, targetRole, targetPos);
    }

    public override bool Update()
    {
        if (!base.Update())
        {
            return false;
        }

        ModAnimation modAni = (ModAnimation)(m_cSourceRole.GetModule(MODULE_TYPE.MT_MOTION));

        switch (m_sUpdateStatus)
        {   
            case SKILL_STATUS_BEGIN:
                modAni.PlayAnimation(ACTION_INDEX.AN_SKILL_SWALLOW);   
                m_sUpdateStatus++;
                break;

            case SKILL_STATUS_SHOOT_BEGIN:
                // Stays in this status across updates until the swallow animation stops; only then
                // is the buff added and the status advanced.
                if (!modAni.IsPlaying(ACTION_INDEX.AN_SKILL_SWALLOW))
                {
                    ModBuffProperty modBuffPro =
                        m_cSourceRole.GetModule(MODULE_TYPE.MT_BUFF) as ModBuffProperty;
                    modBuffPro.AddBuff(247);

                    m_sUpdateStatus++;
                }
                break;

            // The last two statuses only advance, so the skill returns false on the third update
            // after the buff is added.
            case SKILL_STATUS_SHOOT_MIDDLE:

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

    public override void Destory()
    {
        base.Destory();
    }

    #region member
    private const short SKILL_VALUE_COUNT = 1;

    /// <summary>
    /// Update moves between statuses with ++, so these values must stay consecutive in run order.
    /// </summary>
    private const short SKILL_STATUS_NONE = 0;
    private const short SKILL_STATUS_BEGIN = 1;             //开始技能
    private const short SKILL_STATUS_SHOOT_BEGIN = 2;       //开始攻击
    private const short SKILL_STATUS_SHOOT_MIDDLE = 3;      //伤害连段
    private const short SKILL_STATUS_SHOOT_END = 4;         //技能最后的处理
    private const short SKILL_STATUS_END = 5;
    #endregion
}
