/*
 * Clears the SJMonsters roles, spawns effect m_iEffect on the source, and keeps it following the
 * source. Every 2 s, each role GetEnmityRole returns for the source with mesh index 1105005 is
 * moved to one random point near it. The loop ends once GetNearestEnmitys finds no role within 25
 * of the source; the effect is then deleted and Update returns false. Destory deletes the effect
 * if teardown comes while it is alive.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Object = UnityEngine.Object;
using UnityEngine;

using UnityUtility;
using NS_RoleBaseFun;
public class SkillUpdateKLCJ : CSkillBase
{
    /// <summary>
    /// Number of value/scope pairs serialized after the base fields.
    /// </summary>
    const short SKILL_VALUE_COUNT = 1;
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
    /// Effect id from EffectManager; it is 0 after Init and after Destory deletes the effect.
    /// </summary>
    int m_iNowEffectId;
    float m_fHitStartTime;
    Vector3 m_vecShootTarget;
    /// <summary>
    /// Role the effect follows; it is set to the source when the effect spawns.
    /// </summary>
    Role m_cRole;
    public SkillUpdateKLCJ()
    {
        this.m_sTargetType = TARGET_TYPE.TARGET_MONSTER;
        this.m_sRangeType = RANGE_TYPE.RT_FAN;
        m_sStopAnimateState = 4;
    }
    /// <summary>
    /// Copies only the animation and effect ids; per-cast fields are set by Init and the shoot
    /// stages.
    /// </summary>
    public SkillUpdateKLCJ(SkillUpdateKLCJ sucj)
        : base(sucj)
    {
        m_iAnimation = sucj.m_iAnimation;
        m_iEffect = sucj.m_iEffect;
    }
    public override KeyValuePair<string, Type>[] GetRes()
    {
        List<KeyValuePair<string, Type>> l_pairList = new List<KeyValuePair<string, Type>>();
        if (base.GetRes() != null)
        {
            l_pairList.AddRange(base.GetRes());
        }
        KeyValuePair<string, Type>[] l_resStr = UtilityRoleResource.GetEffectResPath(m_iEffect);
        if (l_resStr != null)
        {
            l_pairList.AddRange(l_resStr);
        }
        return l_pairList.ToArray();

    }
    #region 序列化
    /// <summary>
    /// Writes one scope float and one encoded string per slot, or an empty string when m_lstValue
    /// has no entry at that index. Read skips empty parsed lists, so m_lstValue can be shorter than
    /// m_lstValueScope.
    /// </summary>
    public override void Write(UnityUtility.CSerializer cs)
    {
        base.Write(cs);
        for (int i = 0; i < SKILL_VALUE_COUNT; ++i)
        {
            cs.Write(m_lstValueScope[i]);
            string l_str = i < m_lstValue.Count ? UtilityFunction.AnalyticalIntValue(m_lstValue[i]) : string.Empty;
            cs.Write(l_str);
        }
        cs.Write(m_iAnimation);
        cs.Write(m_iEffect);
    }
    /// <summary>
    /// The scope is always added, but the parsed value list only when non-empty, so m_lstValue may
    /// end with fewer entries than m_lstValueScope.
    /// </summary>
    public override void Read(UnityUtility.CSerializer cs)
    {
        base.Read(cs);
        m_lstValue.Clear();
        m_lstValueScope.Clear();
        for (int i = 0; i < SKILL_VALUE_COUNT; ++i)
        {
            m_lstValueScope.Add(cs.ReadFloat());
            string l_str = cs.ReadStr();
            List<List<int>> l_lst = UtilityFunction.AnalyticalStringValue(l_str);
            if (l_lst.Count > 0)
            {
                m_lstValue.Add(l_lst);
            }
        }
        m_iAnimation = cs.ReadInt32();
        m_iEffect = cs.ReadInt32();
    }
    #endregion
    /// <summary>
    /// Same order as Read, consuming two entries per value slot and then the animation and effect
    /// ids.
    /// </summary>
    public override void TextRead(List<string> infoList, ref int index)
    {
        base.TextRead(infoList, ref index);
        m_lstValue.Clear();
        m_lstValueScope.Clear();
        for (int i = 0; i < SKILL_VALUE_COUNT; ++i)
        {
            m_lstValueScope.Add(Convert.ToSingle(infoList[index++]));
            string l_str = infoList[index++];
            List<List<int>> l_lst = UtilityFunction.AnalyticalStringValue(l_str);
            if (l_lst.Count > 0)
            {
                m_lstValue.Add(l_lst);
            }
        }

        m_iAnimation = Convert.ToInt32(infoList[index++]);
        m_iEffect = Convert.ToInt32(infoList[index++]);
    }
    public override CSkillBase Clone()
    {
        SkillUpdateKLCJ skill = new SkillUpdateKLCJ(this);
        return skill;
    }
    public override void Init(Role sourceRole, Role targetRole, Vector3 targetPos)
    {
        base.Init(sourceRole, targetRole, targetPos);
        m_iNowEffectId = 0;
    }

    public override bool Update()
    {
        if (!base.Update())
        {
            return false;
        }
        switch (m_sUpdateStatus)
        {
            case SKILL_STATUS_BEGIN:
                // Deletes every role in the shared SJMonsters collection before the effect
                // appears.
                foreach (var item in CSkillBase.SJMonsters)
                {
                    SceneManager.RoleMan.DelRole(item);
                }
                m_sUpdateStatus = SKILL_STATUS_SHOOT_BEGIN;
                break;
            case SKILL_STATUS_SHOOT_BEGIN:
                m_vecTargetPos = m_cSourceRole.GetPos();
                m_iNowEffectId = SingletonMono<EffectManager>.GetInstance().AddEffectFixure(m_iEffect, m_cSourceRole.GetPos(), Quaternion.identity);
                m_cRole = m_cSourceRole;
                m_fHitStartTime = GameTime.time;
                m_fCreateTime = GameTime.time;
                m_sUpdateStatus = SKILL_STATUS_SHOOT_MIDDLE;
                break;
            case SKILL_STATUS_SHOOT_MIDDLE:
                // Looks the effect object up by id on every call and pins it to the role's
                // position.
                GameObject gpj1 = Singleton<ActorManager>.GetInstance().GetObject(m_iNowEffectId);

                gpj1.transform.position = m_cRole.GetPos();
                // Every 2 s, picks a single random point within radius 2 of the role and moves all
                // matching roles onto it raised 0.5 on y, e.g. a point (4, 0, 6) places them at
                // (4, 0.5, 6).
                if (GameTime.time - m_fHitStartTime >= 2)
                {
                    
                    m_vecTargetPos = m_cRole.GetPos();
                    m_fHitStartTime = GameTime.time;

                    Vector3 vec = RoleBaseFun.GetRandomPosInRadius(m_cRole.GetPos(), 2);
                    
                    List<Role> enmitys = SceneManager.RoleMan.GetEnmityRole(m_cRole);
                    foreach (Role role in enmitys)
                    {
                        if (role.GetMeshIdx() == 1105005)
                        {
                            role.GetTrans().position = new Vector3(vec.x, vec.y + 0.5f, vec.z);
                        }
                    }
                 }

                // Checked on every call: when no enemy is within 25, the loop ends.
                List<Role> m_newEnmity = SceneManager.RoleMan.GetNearestEnmitys(m_cSourceRole, m_cSourceRole.GetPos(), 25);
                if (m_newEnmity.Count == 0)
                {
                    m_sUpdateStatus = SKILL_STATUS_SHOOT_MIDDLE_END;
                }
                break;
            // One-call pass-through before the effect is deleted.
            case SKILL_STATUS_SHOOT_MIDDLE_END:
                m_sUpdateStatus = SKILL_STATUS_SHOOT_END;
                break;
            case SKILL_STATUS_SHOOT_END:
                SingletonMono<EffectManager>.GetInstance().Delete(m_iNowEffectId);
                m_sUpdateStatus = SKILL_STATUS_END;
                break;
            case SKILL_STATUS_END:
                return false;
            default:
                break;
        }
        return true;
    }
    public override void Destory()
    {
        // Covers the stages in which the effect exists. SHOOT_END deletes it and sets END, so
        // Destory after that does not delete twice.
        if (m_sUpdateStatus >= SKILL_STATUS_SHOOT_MIDDLE && m_sUpdateStatus <= SKILL_STATUS_SHOOT_END)
        {
            SingletonMono<EffectManager>.GetInstance().Delete(m_iNowEffectId);
            m_iNowEffectId = 0;
        }
        base.Destory();
    }
}
