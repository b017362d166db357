/*
 * After removing every role in SJMonsters, this skill spawns its configured effect m_iEffect at
 * the caster and moves it to the caster every frame. It calls CalculationValue once per second
 * until no enemy is within 25 units. The effect id stays in m_iNowEffectId from SHOOT_BEGIN until
 * SHOOT_END deletes it. Destory also deletes it if the phases never got that far, and both paths
 * reset the id to 0 so it is deleted only once. Write, Read and TextRead share one field order,
 * and Init must run before Update.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using UnityUtility;

public class SkillUpdateKLHY : CSkillBase
{
    const short SKILL_VALUE_COUNT = 1;

    /// <summary>
    /// Update only steps this value with ++, so the constants must stay consecutive in running
    /// order.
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
    /// Handle of the effect spawned in SHOOT_BEGIN; a nonzero value means this skill has not yet
    /// deleted it.
    /// </summary>
    int m_iNowEffectId;

    float m_fHitStartTime;

    Vector3 m_vecShootTarget;

    Role m_cRole;

    List<Role> m_lstRoles = new List<Role> ();

    #region 对象池

    public SkillUpdateKLHY()
    {
        m_sTargetType = 2;
        m_sRangeType = 3;

        m_sStopAnimateState = 4;
    }

    //拷贝构造函数  
    public SkillUpdateKLHY(SkillUpdateKLHY sudxg)
        : base(sudxg)
    {
        // Copies config only; m_iNowEffectId and m_cRole keep their defaults, so a clone never
        // holds the template's effect handle.
        m_iAnimation = sudxg.m_iAnimation;
        m_iEffect = sudxg.m_iEffect;
    }

    public override KeyValuePair<string, System.Type>[] GetRes()
    {
        List<KeyValuePair<string, System.Type>> lstRes = new List<KeyValuePair<string, System.Type>>();

        if (base.GetRes() != null)
        {
            lstRes.AddRange(base.GetRes());
        }

        // Preloads the configured m_iEffect, the same id that SHOOT_BEGIN spawns.
        KeyValuePair<string, System.Type>[] arrrytRes = UtilityRoleResource.GetEffectResPath(m_iEffect);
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
        // Same layout as Read and TextRead: scope float and value string per entry, then animation
        // and effect ids.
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

        m_lstValue.Clear();
        m_lstValueScope.Clear();
        for (int i = 0; i < SKILL_VALUE_COUNT; i++)
        {
            m_lstValueScope.Add(cs.ReadFloat());
            string strSkillInfo = cs.ReadStr();
            List<List<int>> skillInfo = UnityUtility.UtilityFunction.AnalyticalStringValue(strSkillInfo);
            // Only a non-empty parse is added, so m_lstValue can hold fewer entries than
            // m_lstValueScope.
            if (skillInfo.Count > 0)
            {
                m_lstValue.Add(skillInfo);
            }
        }

        m_iAnimation = cs.ReadInt32();
        m_iEffect = cs.ReadInt32();
    }

    public override void TextRead(List<string> infoList, ref int index)
    {
        base.TextRead(infoList, ref index);

        m_lstValue.Clear();
        m_lstValueScope.Clear();
        for (int i = 0; i < SKILL_VALUE_COUNT; i++)
        {
            // Each Convert call consumes one entry and advances the shared index; malformed text
            // throws FormatException.
            m_lstValueScope.Add(Convert.ToSingle(infoList[index++]));
            string strSkillInfo = infoList[index++];
            List<List<int>> skillInfo = UnityUtility.UtilityFunction.AnalyticalStringValue(strSkillInfo);
            if (skillInfo.Count > 0)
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
        SkillUpdateKLHY rSkill = new SkillUpdateKLHY(this);

        return rSkill;
    }

    public override void Init(Role sourceRole, Role targetRole, Vector3 targetPos)
    {
        base.Init(sourceRole, targetRole, targetPos);

        // Reset so that Destory only deletes an effect created in this cast.
        m_iNowEffectId = 0;

        m_lstRoles.Clear();
    }

    public override bool Update()
    {
        if (!base.Update())
            return false;

        switch (m_sUpdateStatus)
        {
            case SKILL_STATUS_BEGIN:
                {
                    foreach (Role role in SJMonsters)
                    {
                        SceneManager.RoleMan.DelRole(role);
                    }
                    m_sUpdateStatus++;
                }
                break;
            case SKILL_STATUS_SHOOT_BEGIN:
                {
                    m_vecTargetPos = m_cSourceRole.GetPos();
                    // The effect is placed at the caster's position without rotation; its id is
                    // the handle for both following and deletion.
                    m_iNowEffectId = EffectManager.GetInstance().AddEffectFixure(m_iEffect, m_cSourceRole.GetPos(), Quaternion.identity);

                    m_cRole = m_cSourceRole;
                    m_fHitStartTime = GameTime.time;

                    m_fCreateTime = GameTime.time;
                    m_sUpdateStatus++;
                }
                break;
            case SKILL_STATUS_SHOOT_MIDDLE:
                {
                    // The effect's GameObject is repositioned every frame so it follows the
                    // caster; ActorManager resolves the same id that EffectManager returned.
                    GameObject obj = ActorManager.GetInstance().GetObject(m_iNowEffectId);
                    obj.transform.position = m_cRole.GetPos();

                    // Example: SHOOT_BEGIN at t=5 gives CalculationValue calls on the first frames
                    // at or after t=6, 7, 8, each with m_vecTargetPos refreshed to the caster's
                    // position and value index 0.
                    if (GameTime.time - m_fHitStartTime >= 1)
                    {
                        m_vecTargetPos = m_cRole.GetPos();
                        m_fHitStartTime = GameTime.time;
                        CalculationValue(0, m_cRole, m_cTargetRole, m_vecTargetPos);
                    }

                    // The phase ends once no enemy is within 25 units of the caster; the effect
                    // stays until SHOOT_END.
                    List<Role> role = SceneManager.RoleMan.GetNearestEnmitys(m_cSourceRole, m_cSourceRole.GetPos(), 25f);

                    if (role.Count == 0)
                    {
                        m_sUpdateStatus++;
                    }
                }
                break;
            // One idle frame before SHOOT_END removes the effect.
            case SKILL_STATUS_SHOOT_MIDDLE_END:
                {
                    m_sUpdateStatus++;
                }
                break;
            case SKILL_STATUS_SHOOT_END:
                {
                    // The aura is deleted here, or in Destory if the state machine never reaches
                    // SHOOT_END.
                    EffectManager.GetInstance().Delete(m_iNowEffectId);
                    m_iNowEffectId = 0;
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
    public override void Destory()
    {
        // The zero check skips a second delete when SHOOT_END already removed the effect, and
        // skips it when none was spawned.
        if (m_iNowEffectId != 0)
        {
            EffectManager.GetInstance().Delete(m_iNowEffectId);
            m_iNowEffectId = 0;
        }
        base.Destory();
    }
    #endregion
}
