/*
 * Adds two buffs to the caster through a chain of status steps that otherwise do nothing, and ends
 * the skill when the status reaches END. As long as base.Update returns true, each Update moves
 * m_sUpdateStatus forward by one. Counting from BEGIN, Buff_ZM_1 and Buff_ZM_3 are added on the
 * fourth call, and Update returns false on the seventh. Resource gathering, cloning,
 * initialization and serialization add nothing beyond the base class.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using UnityUtility;

public class SkillUpdateZMStart : CSkillBase
{
    const short SKILL_VALUE_COUNT = 1;  //伤害
    const short SKILL_STATUS_NONE = 0;
    const short SKILL_STATUS_BEGIN = 1;
    const short SKILL_STATUS_SHOOT_BEGIN = 2;
    const short SKILL_STATUS_SHOOT_MIDDLE = 3;

    /// <summary>
    /// The two extra middle states move SHOOT_END and END to 6 and 7, where the other skills in
    /// this document use 4 and 5.
    /// </summary>
    const short SKILL_STATUS_SHOOT_MIDDLE_ONE = 4;
    const short SKILL_STATUS_SHOOT_MIDDLE_TWO = 5;


    const short SKILL_STATUS_SHOOT_END = 6;
    const short SKILL_STATUS_END = 7;

    public SkillUpdateZMStart()
    {
        m_sTargetType = (short)SKILL_TARGET_TYPE.CURRENT;       // 技能作用目标类型1无目标，2友方，4敌方
        m_sRangeType = (short)SKILL_RANGE_TYPE.CURRENT_TARGET;
        m_sStopAnimateState = (short)SKILL_STOP_ANIMATE_STATE.STOP_ANIMATE_STATE_MIDDLE;
    }

    /// <summary>
    /// Copy constructor used by Clone; the class has no fields of its own to copy.
    /// </summary>
    public SkillUpdateZMStart(SkillUpdateZMStart suzms)
        : base(suzms)
    {
    }

    public override KeyValuePair<string, System.Type>[] GetRes()
    {
        List<KeyValuePair<string, System.Type>> lst = new List<KeyValuePair<string, System.Type>>();

        if (base.GetRes() != null)
        {
            lst.AddRange(base.GetRes());
        }
        
        return lst.ToArray();
    }

    public override CSkillBase Clone()
    {
        SkillUpdateZMStart skill = new SkillUpdateZMStart(this);
        return skill;
    }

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
        if (base.Update() == false)
            return false;

        switch (m_sUpdateStatus)
        {
            case SKILL_STATUS_BEGIN:

                m_sUpdateStatus++;
                break;


            case SKILL_STATUS_SHOOT_BEGIN:

                m_sUpdateStatus++;
                break;


            case SKILL_STATUS_SHOOT_MIDDLE:

                m_sUpdateStatus++;
                break;

            case SKILL_STATUS_SHOOT_MIDDLE_ONE:
                {
                    // The buff module is fetched inside this state, which runs only once because
                    // the status advances straight after.
                    ModBuffProperty mbp = m_cSourceRole.GetModule(MODULE_TYPE.MT_BUFF) as ModBuffProperty;

                    mbp.AddBuff((int)Buff.Buff_ZM_1);
                    mbp.AddBuff((int)Buff.Buff_ZM_3);
                    m_sUpdateStatus++;

                }
                break;

            case SKILL_STATUS_SHOOT_MIDDLE_TWO:
                


                m_sUpdateStatus++;
                break;


            case SKILL_STATUS_SHOOT_END:
                

                m_sUpdateStatus++;
                break;

            case SKILL_STATUS_END:
                // The status reaches END on the sixth call, and this seventh call ends the skill.
                return false;

        }

        return true;
    }

    public override void Destory()
    {

        base.Destory();
    }
}
