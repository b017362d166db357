/*
 * Once the base CSkillBase.Update allows it, this skill removes every role in SJMonsters. It then
 * fires ray effect 338 from its caster every two seconds until no enemy is left within 25 units of
 * the caster. Each ray's collider calls back into EffectCallBack, which hurts any monster it
 * touches on behalf of the stored caster m_cRole. Write, Read and TextRead carry the configuration
 * and must keep the same field order. Clone goes through the copy constructor, and Init must run
 * before Update to reset per-cast state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using UnityUtility;

public class SkillUpdateKLFL : CSkillBase
{
    const short SKILL_VALUE_COUNT = 1;

    /// <summary>
    /// Update moves forward only with m_sUpdateStatus++, so these values must stay consecutive in
    /// the order the phases run; NONE has no case, so this Update neither advances nor ends from
    /// it.
    /// </summary>
    const short SKILL_STATUS_NONE = 0;
    const short SKILL_STATUS_BEGIN = 1;
    const short SKILL_STATUS_SHOOT_BEGIN = 2;
    const short SKILL_STATUS_SHOOT_MIDDLE = 3;
    const short SKILL_STATUS_SHOOT_MIDDLE_END = 4;
    const short SKILL_STATUS_SHOOT_END = 5;
    const short SKILL_STATUS_END = 6;

    int m_iAnimation;
    int m_iEffect;
    /// <summary>
    /// Id of the most recent ray from SHOOT_MIDDLE; each new ray overwrites it, and Init resets it
    /// to 0.
    /// </summary>
    int m_iNowEffectId;

    /// <summary>
    /// Time of the last ray, or of SHOOT_BEGIN before the first ray; SHOOT_MIDDLE measures its
    /// two-second interval from here.
    /// </summary>
    float m_fHitStartTime;

    Vector3 m_vecShootTarget;

    /// <summary>
    /// Caster captured in SHOOT_BEGIN; rays start at its position and EffectCallBack names it as
    /// the attacker.
    /// </summary>
    Role m_cRole;


    #region 对象池

    public SkillUpdateKLFL()
    {
        m_sTargetType = 2;
        m_sRangeType = 3;

        m_sStopAnimateState = 4;
    }

    //拷贝构造函数  
    public SkillUpdateKLFL(SkillUpdateKLFL sufl)
        : base(sufl)
    {
        // Only the configured values are copied; runtime fields such as m_cRole, m_fHitStartTime
        // and m_iNowEffectId are set again by Init and SHOOT_BEGIN.
        m_iAnimation = sufl.m_iAnimation;
        m_iEffect = sufl.m_iEffect;
    }

    public override KeyValuePair<string, System.Type>[] GetRes()
    {
        List<KeyValuePair<string, System.Type>> lstRes = new List<KeyValuePair<string, System.Type>>();

        if (base.GetRes() != null)
        {
            lstRes.AddRange(base.GetRes());
        }

        // Preloads effect 338, the same fixed id that SHOOT_MIDDLE passes to AddEffectRay, rather
        // than the configured m_iEffect.
        KeyValuePair<string, System.Type>[] arrrytRes = UtilityRoleResource.GetEffectResPath(338);
        if (arrrytRes != null)
        {
            lstRes.AddRange(arrrytRes);
        }

        return lstRes.ToArray();
    }


    #endregion

    #region 读取配置
    /// <summary>
    /// 写入配置信息
    /// </summary>
    public override void Write(CSerializer cs)
    {
        base.Write(cs);
        // For each of the SKILL_VALUE_COUNT entries (one here) the float scope goes first, then
        // the value lists as a string; Read and TextRead expect exactly this order, followed by
        // animation and effect.
        for (int i = 0; i < SKILL_VALUE_COUNT; i++)
        {
            cs.Write(m_lstValueScope[i]);
            string strSkillInfo = UnityUtility.UtilityFunction.AnalyticalIntValue(m_lstValue[i]);
            cs.Write(strSkillInfo);
        }

        cs.Write(m_iAnimation);
        cs.Write(m_iEffect);
    }

    /// <summary>
    /// 读取配置信息
    /// </summary>
    public override void Read(CSerializer cs)
    {
        base.Read(cs);

        // Clearing first lets a reused instance be reloaded without old entries piling up behind
        // the new ones.
        m_lstValue.Clear();
        m_lstValueScope.Clear();
        for (int i = 0; i < SKILL_VALUE_COUNT; i++)
        {
            m_lstValueScope.Add(cs.ReadFloat());
            string strSkillInfo = cs.ReadStr();
            List<List<int>> skillInfo = UnityUtility.UtilityFunction.AnalyticalStringValue(strSkillInfo);
            // An empty parse is still added, so m_lstValue stays as long as m_lstValueScope.
            // Write indexes both by i.
            if (skillInfo != null)
            {
                m_lstValue.Add(skillInfo);
            }
        }

        // These two come last, matching Write; changing the order on one side only shifts every
        // value that is read.
        m_iAnimation = cs.ReadInt32();
        m_iEffect = cs.ReadInt32();
    }

    public override void TextRead(List<string> infoList, ref int index)
    {
        // Each read advances the shared index, so on return it points past this skill's fields for
        // the next reader; Convert throws FormatException on malformed text and parses with the
        // current culture.
        base.TextRead(infoList, ref index);

        m_lstValue.Clear();
        m_lstValueScope.Clear();
        for (int i = 0; i < SKILL_VALUE_COUNT; i++)
        {
            m_lstValueScope.Add(Convert.ToSingle(infoList[index++]));
            string strSkillInfo = infoList[index++];
            List<List<int>> skillInfo = UnityUtility.UtilityFunction.AnalyticalStringValue(strSkillInfo);
            if (skillInfo != null)
            {
                m_lstValue.Add(skillInfo);
            }
        }

        m_iAnimation = Convert.ToInt32(infoList[index++]);
        m_iEffect = Convert.ToInt32(infoList[index++]);
    }

    #endregion

    #region 逻辑相关
    public override CSkillBase Clone()
    {
        // The clone gets config through the copy constructor but none of the runtime state.
        SkillUpdateKLFL rSkill = new SkillUpdateKLFL(this);

        return rSkill;
    }

    public override void Init(Role sourceRole, Role targetRole, Vector3 targetPos)
    {
        base.Init(sourceRole, targetRole, targetPos);

        m_iNowEffectId = 0;
    }

    public override bool Update()
    {
        // The base decides first; when it reports the skill finished, the phase machine below does
        // not run this frame.
        if (!base.Update())
            return false;

        switch (m_sUpdateStatus)
        {
            case SKILL_STATUS_BEGIN:
                {
                    // Every role in SJMonsters is deleted from the scene before shooting; the
                    // phase then advances, so this runs once per cast.
                    foreach (Role role in SJMonsters)
                    {
                        SceneManager.RoleMan.DelRole(role);
                    }
                    m_sUpdateStatus++;
                }
                break;
            case SKILL_STATUS_SHOOT_BEGIN:
                {
                    // Locks the caster as ray origin and starts both timers, so the first ray
                    // fires two seconds later rather than at once.
                    m_vecTargetPos = m_cSourceRole.GetPos();
                    m_cRole = m_cSourceRole;
                    m_fHitStartTime = GameTime.time;

                    m_fCreateTime = GameTime.time;
                    m_sUpdateStatus++;
                }
                break;
            case SKILL_STATUS_SHOOT_MIDDLE:
                {
                    // Example: SHOOT_BEGIN at t=10 gives rays on the first frames at or after
                    // t=12, 14, 16; each ray restarts the interval from its actual fire time, so
                    // slow frames push later rays back.
                    if (GameTime.time - m_fHitStartTime >= 2)
                    {
                        m_vecTargetPos = m_cRole.GetPos();
                        m_fHitStartTime = GameTime.time;

                        Transform trans = m_cRole.GetTrans();
                        Vector3 pos = trans.position;
                        // The ray starts at the caster's current world position and points along
                        // its forward axis; the returned id is used at once to look up the effect
                        // and hook its collider.
                        m_iNowEffectId = EffectManager.GetInstance().AddEffectRay(338, pos, Quaternion.identity, m_cRole.GetTrans().forward * 1);

                        UnityUtility.EffectBase effect = EffectManager.GetInstance().GetEffectById(m_iNowEffectId);
                        // Collider contacts of this ray are routed to EffectCallBack.
                        effect.ColliderProperty.SetCallBack(EffectCallBack);
                        effect.ColliderProperty.Start(null, 0);
                    }

                    // Rays keep firing while any enemy remains within 25 units of the caster's
                    // current position; an empty result ends the phase.
                    List<Role> role = SceneManager.RoleMan.GetNearestEnmitys(m_cSourceRole, m_cSourceRole.GetPos(), 25f);

                    if (role.Count == 0)
                    {
                        m_sUpdateStatus++;
                    }
                }
                break;
            // MIDDLE_END and SHOOT_END do no work here; each only spends one frame before END
            // returns false.
            case SKILL_STATUS_SHOOT_MIDDLE_END:
                {
                    m_sUpdateStatus++;
                }
                break;
            case SKILL_STATUS_SHOOT_END:
                {
                    m_sUpdateStatus++;
                }
                break;
            case SKILL_STATUS_END:
                {
                    return false;
                }
        }
        return true;
    }

    void EffectCallBack(object arg, object arg1)
    {
       
        // arg is ignored; arg1 is taken as the Collider that the ray touched.
        Collider collider = arg1 as Collider;


        Role role = NS_RoleBaseFun.RoleBaseFun.GetRoleScriptFromGo(collider.gameObject);

        // Only monsters are hurt, with a fixed damage of -50.0 of physical type rather than a
        // value from m_lstValue; the stored caster is reported as the source and the target is
        // sent into the flinch action.
        if (role != null && role._roleType == ROLE_TYPE.RT_MONSTER)
        {
            ModFight FightModule = (ModFight)role.GetModule(MODULE_TYPE.MT_FIGHT);

            FightInfo Info = new FightInfo();
            Info._role = m_cRole;
            Info._damage = -50.0f;
            Info._fightType = FightInfo.FightType.FT_PHY;
            Info.hurtBev = SkillHitID;
            FightModule.Hurt(Info, ACTION_INDEX.ACT_FLINCH);
        }
    }
    public override void Destory()
    {
        base.Destory();
    }
    #endregion
}
