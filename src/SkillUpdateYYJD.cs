/*
 * Plays a configured animation and start effect for the source role. After a delay, it adds one
 * buff to the role and to the others GetNearestParty returns around it. Config fields come from
 * Read or TextRead and are copied by Clone. Init resets the one-shot buff flag. Each frame Update
 * advances m_sUpdateStatus, and the skill ends once the animation has stopped and the last step is
 * reached.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityUtility;

public class SkillUpdateYYJD : CSkillBase
{
    private const short SKILL_VALUE_COUNT = 1;
    private const short SKILL_STATUS_NONE = 0;
    private const short SKILL_STATUS_BEGIN = 1;
    private const short SKILL_STATUS_SHOOT_BEGIN = 2;
    private const short SKILL_STATUS_SHOOT_MIDDLE = 3;
    private const short SKILL_STATUS_SHOOT_END = 4;
    private const short SKILL_STATUS_END = 5;

    private int                                                                         m_iAnimation;
    private int                                                                         m_iStartEffect;
    private float                                                                       m_fBreakTime;
    private string                                                                      m_strEffectPart;
    private int                                                                         m_iBuffId;

    /// <summary>
    /// A per-cast one-shot guard, reset by Init and not copied by the copy constructor.
    /// </summary>
    private bool                                                                        m_bIsBreak;

    public SkillUpdateYYJD()
    {
        m_sTargetType = (short)SKILL_TARGET.TARGET_VALUE_NO;
        m_sRangeType = (short)SKILL_RANGE.RANGE_VALUE_CIRCLE;
        m_sStopAnimateState = (short)SKILL_STOP_ANIMATOR.STOP_ANIMATOR_ALL;
    }

    /// <summary>
    /// Copies only the configuration fields. The buff flag is set later by Init.
    /// </summary>
    public SkillUpdateYYJD(SkillUpdateYYJD sujd)
        : base(sujd)
    {
        m_iAnimation = sujd.m_iAnimation;
        m_iStartEffect = sujd.m_iStartEffect;
        m_fBreakTime = sujd.m_fBreakTime;
        m_strEffectPart = sujd.m_strEffectPart;
        m_iBuffId = sujd.m_iBuffId;
    }

    /// <summary>
    /// Adds only the start effect's resources to the base list, and skips the effect if its lookup
    /// returns null.
    /// </summary>
    public override KeyValuePair<string, Type>[] GetRes()
    {
        List<KeyValuePair<string, Type>> tmpList = new List<KeyValuePair<string, Type>>();

        if (base.GetRes() != null)
            tmpList.AddRange(base.GetRes());

        KeyValuePair<string, Type>[] _res = UtilityRoleResource.GetEffectResPath(m_iStartEffect);
        if (_res != null)
            tmpList.AddRange(_res);

        return tmpList.ToArray();
    }

    public override CSkillBase Clone()
    {
        SkillUpdateYYJD sujd = new SkillUpdateYYJD(this);

        return sujd;
    }

    public override void Init(Role sourceRole, Role targetRole, Vector3 targetPos)
    {
        m_bIsBreak = false;
        base.Init(sourceRole, targetRole, targetPos);
    }

    /// <summary>
    /// The field order must stay identical to Read, including the string for m_strEffectPart.
    /// </summary>
    public override void Write(CSerializer cs)
    {
        base.Write(cs);

        cs.Write(m_iAnimation);
        cs.Write(m_iStartEffect);
        cs.Write(m_fBreakTime);
        cs.Write(m_strEffectPart);
        cs.Write(m_iBuffId);
    }
    public override void Read(CSerializer cs)
    {
        base.Read(cs);

        m_iAnimation = cs.ReadInt32();
        m_iStartEffect = cs.ReadInt32();
        m_fBreakTime = cs.ReadFloat();
        m_strEffectPart = cs.ReadStr();
        m_iBuffId = cs.ReadInt32();
    }
    /// <summary>
    /// After the base entries, this consumes exactly 5 strings. The effect part is taken as raw
    /// text, and the others go through Convert, which throws on malformed input.
    /// </summary>
    public override void TextRead(List<string> infoList, ref int index)
    {
        base.TextRead(infoList, ref index);

        m_iAnimation = Convert.ToInt32(infoList[index++]);
        m_iStartEffect = Convert.ToInt32(infoList[index++]);
        m_fBreakTime = Convert.ToSingle(infoList[index++]);
        m_strEffectPart = infoList[index++];
        m_iBuffId = Convert.ToInt32(infoList[index++]);

    }
    public override bool Update()
    {
        if(!base.Update())
        {
            return false;
        }
        
        // The motion module is fetched every frame, because SHOOT_BEGIN plays the animation and
        // SHOOT_END polls it.
        ModAnimation ma = (ModAnimation)m_cSourceRole.GetModule(MODULE_TYPE.MT_MOTION);
        switch (m_sUpdateStatus)
        {
            case SKILL_STATUS_BEGIN:
                m_sUpdateStatus ++;
                break;
            case SKILL_STATUS_SHOOT_BEGIN:
                ma.PlayAnimation((ACTION_INDEX)m_iAnimation);
                CEffectData effect = Singleton<EffectTableManager>.GetInstance().GetEffectInfo(m_iStartEffect);
                // The start effect is spawned only when its id is nonzero and the effect table has
                // an entry for it. The timer starts either way.
                if (effect != null && m_iStartEffect != 0)
                {
                    SingletonMono<EffectManager>.GetInstance().AddEffectFixure(m_iStartEffect, m_cSourceRole.GetPos(), m_cSourceRole.GetTrans().rotation);
                }
                m_fCreateTime = GameTime.time;      
                m_sUpdateStatus++;
                break;
            case SKILL_STATUS_SHOOT_MIDDLE:
                m_sUpdateStatus++;
                break;
            case SKILL_STATUS_SHOOT_END:
                // The buff check runs only while this step lasts, and the step ends as soon as the
                // animation stops. For example, with m_fBreakTime = 0.5 and a 1.2 s animation the
                // buff lands at about 0.5 s, but with a break time longer than the animation it is
                // never applied.
                if (GameTime.time - m_fCreateTime > m_fBreakTime && !m_bIsBreak)
                {
                    m_bIsBreak = true;
                    ModBuffProperty buffProperty = (ModBuffProperty)m_cSourceRole.GetModule(MODULE_TYPE.MT_BUFF);
                    buffProperty.AddBuff(m_iBuffId);
                    // GetNearestParty is called with the role's current position and 20 as its
                    // range argument.
                    List<Role> receiveList = SceneManager.RoleMan.GetNearestParty(m_cSourceRole, m_cSourceRole.GetPos(), 20);
                    foreach (Role role in receiveList)
                    {
                        // Roles are compared by name, so the caster, which was already buffed
                        // above, is skipped. Any other role with the same name is skipped too.
                        if (role.name != m_cSourceRole.name)
                        {
                            ModBuffProperty buffPropertyi = (ModBuffProperty)role.GetModule(MODULE_TYPE.MT_BUFF);
                            if (buffPropertyi != null)
                            {
                                buffPropertyi.AddBuff(m_iBuffId);
                            }
                        }
                    }
                }
                // The skill leaves this step only when the configured animation is no longer
                // playing. The following step then returns false.
                if (!ma.IsPlaying((ACTION_INDEX)m_iAnimation))
                {
                    m_sUpdateStatus ++;
                }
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
