/*
 * Casts a delayed buff: it plays an animation and spawns a start effect on the caster. Once
 * m_fBreakTime has passed, it buffs the caster and every monster-type role that GetNearestParty
 * returns within 20 units. Init resets m_bIsBreak so each cast applies the buff once. Update walks
 * the status constants one step per frame, except SHOOT_END, which waits on the timer. Write, Read
 * and TextRead share a five-field order after the base fields.
 */
using UnityUtility;
using UnityEngine;
using System;
using System.Collections.Generic;
public class SkillJYJD: CSkillBase
{
    #region 字段
    private const short SKILL_VALUE_COUNT       = 1;
    private const short SKILL_STATUS_NONE       = 0;
    private const short SKILL_STATUS_BEGIN       = 1;
    private const short SKILL_STATUS_SHOOT_BEGIN = 2;
    private const short SKILL_STATUS_SHOOT_MIDDLE = 3;
    private const short SKILL_STATUS_SHOOT_END = 4;
    private const short SKILL_STATUS_END        = 5;
    private int m_iAnimation;
    private int m_iStartEffect;
    private float m_fBreakTime;
    private string m_strEffectPart;
    private int m_iBuffId;
    /// <summary>
    /// Set once the buff has been handed out, so the SHOOT_END branch can't apply it twice.
    /// </summary>
    private bool m_bIsBreak;
    #endregion
    #region 方法
    public SkillJYJD()
    {
        m_sTargetType = SWITCH_TARGET_TYPE.ST_ROLE;
        m_sRangeType = SWITCH_RANGE_TYPE.SR_THIS;
        m_sStopAnimateState = (short)ACTION_INDEX.AN_SKILL;
    }

    public SkillJYJD(SkillJYJD sujd)
        : base(sujd)
    {
        m_iAnimation = sujd.m_iAnimation;
        m_iStartEffect = sujd.m_iStartEffect;
        m_fBreakTime = sujd.m_fBreakTime;
        m_strEffectPart = sujd.m_strEffectPart;
        m_iBuffId = sujd.m_iBuffId;
    }

    //获取技能资源路径
    public override KeyValuePair<string, Type>[] GetRes()
    {
        List<KeyValuePair<string, Type>> info = new List<KeyValuePair<string, Type>>();
        if (base.GetRes() != null)
        {
            info.AddRange(base.GetRes());
        }

        KeyValuePair<string, Type>[] kvList = UtilityRoleResource.GetEffectResPath(m_iStartEffect);

        if (kvList != null)
        {
            info.AddRange(kvList);
        }
        

        return info.ToArray();
    }

    public override CSkillBase Clone()
    {
        SkillJYJD skill = new SkillJYJD(this);
        return skill;
    }

    public override void Init(Role sourceRole, Role targetRole, Vector3 targetPos)
    {
        m_bIsBreak = false;
        base.Init(sourceRole, targetRole, targetPos);
    }

    public override void Write(UnityUtility.CSerializer cs)
    {
        base.Write(cs);
        cs.Write(m_iAnimation);
        cs.Write(m_iStartEffect);
        cs.Write(m_fBreakTime);
        cs.Write(m_strEffectPart);
        cs.Write(m_iBuffId);
    }

    public override void Read(UnityUtility.CSerializer cs)
    {
        base.Read(cs);
        m_iAnimation = cs.ReadInt32();
        m_iStartEffect = cs.ReadInt32();
        m_fBreakTime = cs.ReadFloat();
        m_strEffectPart = cs.ReadStr();
        m_iBuffId = cs.ReadInt32();
    }

    public override void TextRead(List<string> infoList, ref int index)
    {
        base.TextRead(infoList, ref index);

        m_iAnimation = System.Convert.ToInt32(infoList[index++]);
        m_iStartEffect = System.Convert.ToInt32(infoList[index++]);
        m_fBreakTime = System.Convert.ToSingle(infoList[index++]);
        m_strEffectPart = infoList[index++];
        m_iBuffId = System.Convert.ToInt32(infoList[index++]);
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
            case SKILL_STATUS_BEGIN:


                m_sUpdateStatus++;

                break;
            case SKILL_STATUS_SHOOT_BEGIN:

                ma.PlayAnimation((ACTION_INDEX)m_iAnimation);
                CEffectData data = Singleton<EffectTableManager>.GetInstance().GetEffectInfo(m_iStartEffect);
                // The effect is placed only when the effect table has an entry for the id and the
                // id is not 0. Its id is not kept, so Destory does not touch it.
                if (data != null && m_iStartEffect != 0)
                {
                    SingletonMono<EffectManager>.GetInstance().AddEffectFixure(m_iStartEffect, m_cSourceRole.GetPos(), m_cSourceRole.GetTrans().rotation);
                }
                // The break timer counts from this frame.
                m_fCreateTime = GameTime.time;
                m_sUpdateStatus++;
                break;
            case SKILL_STATUS_SHOOT_MIDDLE:

          
              

                // Passes straight through, so the wait happens in SHOOT_END.
                m_sUpdateStatus++;
                
                break;          
            case SKILL_STATUS_SHOOT_END:

                // If the effect spawned at t = 10 with m_fBreakTime 1.5, the first frame past 11.5
                // applies the buffs and advances. On the next frame END returns false.
                if (GameTime.time - m_fCreateTime > m_fBreakTime&&!m_bIsBreak)
                {
                    m_bIsBreak = true;
                    ModBuffProperty mbp = (ModBuffProperty)m_cSourceRole.GetModule(MODULE_TYPE.MT_BUFF);
                    // The caster receives the buff before the nearby roles.
                    mbp.AddBuff(m_iBuffId);
                    List<Role> list = SceneManager.RoleMan.GetNearestParty(m_cSourceRole, m_cSourceRole.GetPos(), 20.0f);
                    foreach (var item in list)
                    {
                        // Only roles of type RT_MONSTER in the returned list are buffed, and any
                        // without a buff module are skipped.
                        if (item._roleType==ROLE_TYPE.RT_MONSTER)
                        {
                            ModBuffProperty temp = (ModBuffProperty)item.GetModule(MODULE_TYPE.MT_BUFF);
                            if (temp!=null)
                            {
                                temp.AddBuff(m_iBuffId);
                            }
                        }
                    }
                    m_sUpdateStatus++;
                }

                break;

            case SKILL_STATUS_END:
                return false;

        }
        return true;

    }

    //技能销毁接口
    public override void Destory()
    {

        base.Destory();
    }
    #endregion
}
