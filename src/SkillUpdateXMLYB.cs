/*
 * Runs a boss leap skill as a per-frame state machine in Update. It sets the fight camera feature,
 * then picks a landing point whose distance from the target depends on how far away the boss
 * stands. It moves the caster there for up to 0.8 seconds, restores the camera once the leap
 * animation ends, and then returns false. There is one leap per use, with no repeat loop. Read or
 * TextRead fill the configuration and Clone copies it.
 */
using System.Collections.Generic;
using UnityEngine;

public class SkillUpdateXMLYB : CSkillBase
{
    /// <summary>
    /// Update advances with ++, so these values must stay consecutive.
    /// </summary>
    const short SKILL_STATUS_NONE = 0;
    const short SKILL_STATUS_BEGIN = 1;
    const short SKILL_STATUS_SHOOT_BEGIN = 2;
    const short SKILL_STATUS_SHOOT_MIDDLE = 3;
    const short SKILL_STATUS_SHOOT_END = 4;
    const short SKILL_STATUS_END = 5;

    int m_iAnimation;
    float m_fBreakTime;
    int m_iAreaId;
    int m_iFaetureId;
    int m_iInitalId;
    /// <summary>
    /// Set when trail 590 is bound. Only Init resets it, so the trail binds once per use.
    /// </summary>
    bool m_bIsEffect;
    /// <summary>
    /// Set in the begin state and used at the end to apply m_iInitalId. It stays null if the area
    /// was not found.
    /// </summary>
    FightCameraArea fca;
    Vector3 pos;
    /// <summary>
    /// Offset from the take-off position to pos. It is not normalised.
    /// </summary>
    Vector3 dir;
    float speed;

    public SkillUpdateXMLYB()
    {
        m_sTargetType = 0;
        m_sRangeType = 3;
        m_sStopAnimateState = 4;

    }

    /// <summary>
    /// Copies only configured values. Init resets m_bIsEffect, and Update assigns fca, pos and dir
    /// before reading them.
    /// </summary>
    public SkillUpdateXMLYB(SkillUpdateXMLYB suec)
        : base(suec)
    {
        m_iAnimation = suec.m_iAnimation;
        m_fBreakTime = suec.m_fBreakTime;
        m_iAreaId = suec.m_iAreaId;
        m_iFaetureId = suec.m_iFaetureId;
        m_iInitalId = suec.m_iInitalId;

    }

    public override KeyValuePair<string, System.Type>[] GetRes()
    {
        List<KeyValuePair<string, System.Type>> res = new List<KeyValuePair<string, System.Type>>();
        if (base.GetRes() != null)
        {
            res.AddRange(base.GetRes());
        }
        // Preloads the three effects Update spawns: 589 at take-off, 590 bound during the move and
        // 591 on landing.
        KeyValuePair<string, System.Type>[] temp = UtilityRoleResource.GetEffectResPath(589);
        if (temp != null) res.AddRange(temp);
        KeyValuePair<string, System.Type>[] temp4 = UtilityRoleResource.GetEffectResPath(590);
        if (temp4 != null) res.AddRange(temp4);
        KeyValuePair<string, System.Type>[] temp5 = UtilityRoleResource.GetEffectResPath(591);
        if (temp5 != null) res.AddRange(temp5);
        return res.ToArray();
    }

    public override CSkillBase Clone()
    {
        SkillUpdateXMLYB suec = new SkillUpdateXMLYB(this);
        return suec;
    }

    /// <summary>
    /// Resets only the trail flag. Update assigns the other per-use fields before reading them.
    /// </summary>
    public override void Init(Role sourceRole, Role targetRole, Vector3 targetPos)
    {
        base.Init(sourceRole, targetRole, targetPos);
        m_bIsEffect = false;

    }

    /// <summary>
    /// Field order after the base fields must match Read and TextRead exactly.
    /// </summary>
    public override void Write(UnityUtility.CSerializer cs)
    {
        base.Write(cs);
        cs.Write(m_iAnimation);
        cs.Write(m_fBreakTime);
        cs.Write(m_iAreaId);
        cs.Write(m_iFaetureId);
        cs.Write(m_iInitalId);
    }

    public override void Read(UnityUtility.CSerializer cs)
    {
        base.Read(cs);
        m_iAnimation = cs.ReadInt32();
        m_fBreakTime = cs.ReadFloat();
        m_iAreaId = cs.ReadInt32();
        m_iFaetureId = cs.ReadInt32();
        m_iInitalId = cs.ReadInt32();
    }

    /// <summary>
    /// Consumes five entries after the base entries and leaves index past them. A non-numeric entry
    /// makes Convert throw.
    /// </summary>
    public override void TextRead(List<string> infoList, ref int index)
    {
        base.TextRead(infoList, ref index);
        m_iAnimation = System.Convert.ToInt32(infoList[index++]);
        m_fBreakTime = System.Convert.ToSingle(infoList[index++]);
        m_iAreaId = System.Convert.ToInt32(infoList[index++]);
        m_iFaetureId = System.Convert.ToInt32(infoList[index++]);
        m_iInitalId = System.Convert.ToInt32(infoList[index++]);

    }

    /// <summary>
    /// Stops the caster's collider module, when it has one, before the base cleanup.
    /// </summary>
    public override void Destory()
    {
        ModColliderProperty modCollider = m_cSourceRole.GetModule(MODULE_TYPE.MT_COLLIDER) as ModColliderProperty;
        if (modCollider != null)
        {
            modCollider.Stop();
        }
        base.Destory();
    }

    public override bool Update()
    {
        if (!base.Update())
        {
            return false;
        }
        // Cast directly, so the caster is expected to have a ModAnimation in its motion slot.
        ModAnimation mod = (ModAnimation)m_cSourceRole.GetModule(MODULE_TYPE.MT_MOTION);
        switch (m_sUpdateStatus)
        {
            case SKILL_STATUS_BEGIN:
                fca = BroadcastManager.Instance.GetArea(m_iAreaId);
                if (fca != null)
                    fca.ApplyFeature(m_iFaetureId, null);
                else
                    Debug.LogWarning("*****can't find  Camera  AreaId");
                // Advances whether or not the area was found, so a missing area only skips the
                // camera changes.
                m_sUpdateStatus++; break;
            case SKILL_STATUS_SHOOT_BEGIN:
                // Places the take-off effect 0.1 units above the caster, before the caster turns.
                SingletonMono<EffectManager>.GetInstance().AddEffectFixure(589, m_cSourceRole.GetPos() + new Vector3(0, 0.1f, 0), Quaternion.identity);
                if (m_cTargetRole != null)
                {
                    m_cSourceRole.GetTrans().LookAt(new Vector3(m_cTargetRole.GetPos().x, m_cSourceRole.GetPos().y, m_cTargetRole.GetPos().z));
                }
                mod.PlayAnimation((ACTION_INDEX)m_iAnimation);
                // A boss closer than 3 lands 15 away from the target, and one 15 or more away
                // lands 3 away. Any distance in between gives 8. At exactly 3 none of the checks
                // apply and pos keeps its previous value, which is zero on the first use. With no
                // target the boss leaps in place.
                if (m_cTargetRole == null)
                    pos = m_cSourceRole.GetPos();
                if (m_cTargetRole != null && (m_cSourceRole.GetPos() - m_cTargetRole.GetPos()).magnitude < 3f)
                {
                    pos = NS_RoleBaseFun.RoleBaseFun.GetRandomPosOnRadius(m_cTargetRole.GetPos(), 15);
                }
                if (m_cTargetRole != null && (m_cSourceRole.GetPos() - m_cTargetRole.GetPos()).magnitude >= 15f)
                {
                    pos = NS_RoleBaseFun.RoleBaseFun.GetRandomPosOnRadius(m_cTargetRole.GetPos(), 3);
                }
                if (m_cTargetRole != null && (m_cSourceRole.GetPos() - m_cTargetRole.GetPos()).magnitude > 3f)
                {
                    if ((m_cSourceRole.GetPos() - m_cTargetRole.GetPos()).magnitude < 15f)
                    {
                        pos = NS_RoleBaseFun.RoleBaseFun.GetRandomPosOnRadius(m_cTargetRole.GetPos(), 8);
                    }
                }
                // dir is not normalised, so a landing point 15 units away gives 1.5 × 15 = 22.5
                // units per second.
                dir = pos - m_cSourceRole.GetPos();
                m_fCreateTime = GameTime.time;
                m_sUpdateStatus++;
                break;
            case SKILL_STATUS_SHOOT_MIDDLE:
                // Moves the caster only during the first 0.8 seconds. The push down is 1 unit per
                // frame, not scaled by deltaTime, and collision stops it at the surface below.
                if (GameTime.time - m_fCreateTime < 0.8f)
                {
                    CharacterController modColl = m_cSourceRole.GetTrans().GetComponent<CharacterController>();
                    if (!m_bIsEffect)
                    {
                        m_bIsEffect = true;
                        SingletonMono<EffectManager>.GetInstance().AddEffectBind(590, m_cSourceRole.GetTrans().gameObject);
                    }
                    modColl.Move(Vector3.up * -1f);
                    modColl.Move(dir * 1.5f * GameTime.deltaTime);
                    m_cSourceRole.roleGameObject.RoleColliderCheck.OpenCheck();

                }
                // The leap ends on time or once the caster is within 1.5 units of pos, measured in
                // 3D. For example, a dir of 10 units moves 15 units per second and would cover 12
                // units in 0.8 seconds, so the distance check can end it sooner.
                if (GameTime.time - m_fCreateTime >= 0.8f || (m_cSourceRole.GetPos() - pos).magnitude < 1.5f)
                {
                    SingletonMono<EffectManager>.GetInstance().AddEffectFixure(591, m_cSourceRole.GetPos() + new Vector3(0, 0.1f, 0), Quaternion.identity);
                    m_sUpdateStatus++;
                }
                break;
            case SKILL_STATUS_SHOOT_END:
                // Restores the camera only after the leap animation has finished, which can be
                // well after the landing effect.
                if (!mod.IsPlaying((ACTION_INDEX)m_iAnimation))
                {
                    if (fca != null)
                        fca.ApplyFeature(m_iInitalId, null);
                    else
                        Debug.LogWarning("** FightCameraArea  is  Null**");
                    m_sUpdateStatus++;
                }
                break;
            case SKILL_STATUS_END:
                // Returning false ends this skill's updates, the same way a failed base update
                // does above.
                return false;
        }
        return true;
    }
}
