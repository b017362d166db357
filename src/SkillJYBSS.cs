/*
 * Casts a delayed area strike: it picks m_iCount random points around the target role, places a
 * fixed KZSY effect and the start effect at each point, and later opens a short collider window on
 * the start effects. Roles touched in that window take damage and a buff. Init clears the per-cast
 * lists. Update then moves through the status constants one step per frame, or waits on a timer.
 * EffectCallBack receives the collider hits, and Destory shuts the colliders down. Write, Read and
 * TextRead must keep one field order so binary and text configs load the same way.
 */
using UnityUtility;
using UnityEngine;
using System;
using System.Collections.Generic;
using NS_RoleBaseFun;

public class SkillJYBSS: CSkillBase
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
    private int m_iCount;
    private float m_fRadius;
    private float m_fHurtValue;
    private bool m_bIsHit;
    /// <summary>
    /// Ids of the start effects spawned in SHOOT_BEGIN. Entry i belongs to targetPos[i], and the
    /// list is read by index in SHOOT_MIDDLE and walked in Destory.
    /// </summary>
    private List<int> m_lstNowEffectId = new List<int>();
    /// <summary>
    /// Random strike points, m_iCount of them, chosen once in BEGIN so every later frame reuses the
    /// same spots.
    /// </summary>
    private List<Vector3> targetPos = new List<Vector3>();
    #endregion
    #region 方法
    public SkillJYBSS()
    {
        m_sTargetType = SWITCH_TARGET_TYPE.ST_ROLE;
        m_sRangeType = SWITCH_RANGE_TYPE.SR_THIS;
        m_sStopAnimateState = (short)ACTION_INDEX.AN_SKILL;
    }

    /// <summary>
    /// Copies only the configured values. The runtime lists and m_bIsHit start fresh and are reset
    /// again by Init.
    /// </summary>
    public SkillJYBSS(SkillJYBSS subss)
        : base(subss)
    {
        m_iAnimation = subss.m_iAnimation;
        m_iStartEffect = subss.m_iStartEffect;
        m_fBreakTime = subss.m_fBreakTime;
        m_strEffectPart = subss.m_strEffectPart;
        m_iBuffId = subss.m_iBuffId;
        m_iCount = subss.m_iCount;
        m_fRadius = subss.m_fRadius;
        m_fHurtValue=subss.m_fHurtValue;
    }

    //获取技能资源路径
    public override KeyValuePair<string, Type>[] GetRes()
    {
        List<KeyValuePair<string, Type>> info = new List<KeyValuePair<string, Type>>();
        if (base.GetRes() != null)
        {
            info.AddRange(base.GetRes());
        }

        // Both the configured start effect and the fixed KZSY effect are spawned in Update, so
        // both are listed here for loading ahead of the cast.
        KeyValuePair<string, Type>[] kvList = UtilityRoleResource.GetEffectResPath(m_iStartEffect);

        if (kvList != null)
        {
            info.AddRange(kvList);
        }

        KeyValuePair<string, Type>[] kshouyiList = UtilityRoleResource.GetEffectResPath((int)EffectEnum.KZSY);

        if (kshouyiList != null)
        {
            info.AddRange(kshouyiList);
        }



        return info.ToArray();
    }

    public override CSkillBase Clone()
    {
        SkillJYBSS skill = new SkillJYBSS(this);
        return skill;
    }

    public override void Init(Role sourceRole, Role targetRole, Vector3 targetPos)
    {
        base.Init(sourceRole, targetRole, targetPos);
        // Clearing here matters because Update indexes these lists from 0 to m_iCount-1. Entries
        // left over from an earlier cast would shift those indexes.
        m_lstNowEffectId.Clear();
        m_bIsHit = false;
        this.targetPos.Clear();
    }

    /// <summary>
    /// Base fields come first, then eight fields in the same order that Read and TextRead consume
    /// them.
    /// </summary>
    public override void Write(UnityUtility.CSerializer cs)
    {
        base.Write(cs);
        cs.Write(m_iAnimation);
        cs.Write(m_iStartEffect);
        cs.Write(m_fBreakTime);
        cs.Write(m_strEffectPart);
        cs.Write(m_iBuffId);
        cs.Write(m_iCount);
        cs.Write(m_fRadius);
        cs.Write(m_fHurtValue);
    }

    public override void Read(UnityUtility.CSerializer cs)
    {
        base.Read(cs);
        m_iAnimation = cs.ReadInt32();
        m_iStartEffect = cs.ReadInt32();
        m_fBreakTime = cs.ReadFloat();
        m_strEffectPart = cs.ReadStr();
        m_iBuffId = cs.ReadInt32();
        m_iCount = cs.ReadInt32();
        m_fRadius = cs.ReadFloat();
        m_fHurtValue = cs.ReadFloat();
    }

    public override void TextRead(List<string> infoList, ref int index)
    {
        // Consumes eight entries after the base fields and advances the shared index, so the
        // caller can continue with the next skill.
        base.TextRead(infoList, ref index);

        m_iAnimation = System.Convert.ToInt32(infoList[index++]);
        m_iStartEffect = System.Convert.ToInt32(infoList[index++]);
        m_fBreakTime = System.Convert.ToSingle(infoList[index++]);
        m_strEffectPart = infoList[index++];
        m_iBuffId = System.Convert.ToInt32(infoList[index++]);
        m_iCount = System.Convert.ToInt32(infoList[index++]);
        m_fRadius = System.Convert.ToSingle(infoList[index++]);
        m_fHurtValue = System.Convert.ToSingle(infoList[index++]);
    }


    //技能更新接口
    //返回值表示：是否继续执行该技能
    public override bool Update()
    {
        if (base.Update() == false)
            return false;
        ModAnimation ma = (ModAnimation)m_cSourceRole.GetModule(MODULE_TYPE.MT_MOTION);
        // Each case advances the status by exactly one with ++, so the status constants must stay
        // consecutive. A status with no case leaves the skill running unchanged.
        switch (m_sUpdateStatus)
        {
            case SKILL_STATUS_BEGIN:


                ma.PlayAnimation((ACTION_INDEX)m_iAnimation);

                // With m_iCount = 3, three points are added, each within m_fRadius of where the
                // target stands on this frame.
                for (int i = 0; i < m_iCount; i++)
                {
                    targetPos.Add(RoleBaseFun.GetRandomPosInRadius(m_cTargetRole.GetPos(),m_fRadius));
                }
                m_sUpdateStatus++;

                break;
            case SKILL_STATUS_SHOOT_BEGIN:
                for (int i = 0; i < m_iCount; i++)
                {
                    // Two effects are placed per point, but only the id of the start effect is
                    // kept, so only its collider is switched on later.
                    SingletonMono<EffectManager>.GetInstance().AddEffectFixure((int)EffectEnum.KZSY, targetPos[i], m_cSourceRole.GetTrans().rotation);
                    m_lstNowEffectId.Add(SingletonMono<EffectManager>.GetInstance().AddEffectFixure(m_iStartEffect, targetPos[i], m_cSourceRole.GetTrans().rotation));
                }
                // Timing in SHOOT_MIDDLE is measured from this spawn frame, not from the start of
                // the cast.
                m_fCreateTime = GameTime.time;
                m_sUpdateStatus++;
                break;

            case SKILL_STATUS_SHOOT_MIDDLE:
                ModColliderProperty mcp = m_cSourceRole.GetModule(MODULE_TYPE.MT_COLLIDER) as ModColliderProperty;
                {
                    float time = GameTime.time - m_fCreateTime;
                    // If the effects spawned at t = 10, every frame with time in [14.9, 15.1)
                    // re-registers the callback and starts the colliders. This needs the caster to
                    // have a collider module, even though the effect colliders do the hitting.
                    if (time >= 4.9f && time < 5.1f)
                    {
                        if (mcp != null)
                        {
                            for (int i = 0; i < m_iCount; i++)
                            {
                                EffectBase effect = SingletonMono<EffectManager>.GetInstance().GetEffectById(m_lstNowEffectId[i]);
                                if (effect != null)
                                {
                                    effect.ColliderProperty.SetCallBack(new EffectColliderProperty.ColliderCallBack(this.EffectCallBack));
                                    effect.ColliderProperty.Start();
                                }
                                m_bIsHit = true;
                            }

                        }
                    }
                    else if (time > 5.1f && m_bIsHit)
                    {
                        // After 5.1 s the colliders are stopped once, and the cleared flag skips
                        // this branch on later frames. An elapsed time of exactly 5.1 matches
                        // neither branch.
                        for (int i = 0; i < m_iCount; i++)
                        {
                            EffectBase effect = SingletonMono<EffectManager>.GetInstance().GetEffectById(m_lstNowEffectId[i]);
                            if (effect != null)
                            {
                                effect.ColliderProperty.Stop();
                            }
                            m_bIsHit = false;
                        }
                    }


                }
                // The status advances 5.3 s after spawn. SHOOT_END then takes one frame, and END
                // ends the skill by returning false.
                if (GameTime.time - m_fCreateTime > 5.3f)
                {

                    m_sUpdateStatus++;
                }
                break;
            case SKILL_STATUS_SHOOT_END:

                m_sUpdateStatus++;

                break;

            case SKILL_STATUS_END:
                return false;

        }
        return true;

    }

    //技能销毁接口
    public override void Destory()
    {
        // Stops the collider of each start effect that was spawned, so an interrupted cast leaves
        // no live hit area. The effects themselves are not deleted here.
        for (int i = 0; i < m_lstNowEffectId.Count; i++)
        {
            EffectBase effect = SingletonMono<EffectManager>.GetInstance().GetEffectById(m_lstNowEffectId[i]);
            if (effect != null)
            {
                effect.ColliderProperty.Stop();
            }
        }
        base.Destory();
    }
    #endregion

    /// <summary>
    /// arg1 is the collider that was hit. NPC roles and roles whose organization type is monster
    /// are skipped. The damage is negated, so m_fHurtValue 50 is sent as -50 with SkillHitID as the
    /// hit behaviour. The buff is added after the hurt, and only if the role has a buff module.
    /// </summary>
    void EffectCallBack(System.Object arg, System.Object arg1)
    {
        Collider ithit = arg1 as Collider;
        Role temp = RoleBaseFun.GetRoleScriptFromGo(ithit.gameObject);
        if (temp != null && m_cSourceRole != null && temp._roleType != ROLE_TYPE.RT_NPC)
        {
            ModOrganization mo = temp.GetModule(MODULE_TYPE.MT_ORGANIZATION) as ModOrganization;
            if (mo.OrgType != ORG_TYPE.OT_MONSTER)
            {
                ModFight mf = (ModFight)temp.GetModule(MODULE_TYPE.MT_FIGHT);
                FightInfo _fightInfo = new FightInfo();
                _fightInfo._role = m_cSourceRole;
                _fightInfo._damage = m_fHurtValue*-1;
                _fightInfo._fightType = (FightInfo.FightType)m_sDamageType;
                _fightInfo.hurtBev = SkillHitID;
                mf.Hurt(_fightInfo, ACTION_INDEX.AN_SKILLHIT);
                ModBuffProperty mbp = (ModBuffProperty)temp.GetModule(MODULE_TYPE.MT_BUFF);
                if (mbp != null)
                {
                    mbp.AddBuff(m_iBuffId);
                }
            }
        }
    }
}
