/*
 * Runs a boss skill as a per-frame state machine in Update. After setting the fight camera
 * feature, it plays one dash toward a random point near the target. It then repeats an attack
 * cycle m_iHitCount times, each firing a ray effect from the caster's bone toward the target. Hits
 * reported by the ray's collider go to EffectCallBack, which applies physical damage to the role
 * that was hit. After the last cycle the camera feature is restored and Update returns false. Read
 * or TextRead fill the configuration, Clone copies it, and Init resets the per-use counters.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityUtility;

public class SkillUpdateXMHR : CSkillBase
{
    /// <summary>
    /// Update steps between these with ++ and --, so their values must stay consecutive.
    /// </summary>
    const short SKILL_STATUS_NONE = 0;
    const short SKILL_STATUS_BEGIN = 1;
    const short SKILL_STATUS_BEGIN_END = 2;
    const short SKILL_STATUS_SHOOT_BEGIN = 3;
    const short SKILL_STATUS_SHOOT_MIDDLE = 4;
    const short SKILL_STATUS_SHOOT_END = 5;
    const short SKILL_STATUS_END = 6;

    int m_iAnimation;
    float m_fAnimationSpeed;
    int m_iReadyEffectId;
    int m_iEffectId;
    float m_fBreakTime;
    /// <summary>
    /// Number of attack cycles. Values of 1 or less still give one cycle.
    /// </summary>
    int m_iHitCount;
    /// <summary>
    /// Damage for each ray hit, negated before it is passed in EffectCallBack.
    /// </summary>
    float m_fHurtValue;
    int m_iAreaId;
    int m_iFaetureId;
    int m_iInitalId;
    int m_iNowEffectId;
    bool m_bIsEffect;
    /// <summary>
    /// Completed attack cycles. Init resets it to 0.
    /// </summary>
    int count;
    /// <summary>
    /// Set in the begin state and used at the end to apply m_iInitalId. It stays null if the area
    /// was not found.
    /// </summary>
    FightCameraArea fca;
    Vector3 pos;
    Vector3 dir;

    public SkillUpdateXMHR()
    {
        m_sTargetType = 0;
        m_sRangeType = 3;
        m_sStopAnimateState = 4;
    }

    /// <summary>
    /// Copies only configured values. Init resets the per-use counters, and Update assigns fca, pos
    /// and dir before reading them.
    /// </summary>
    public SkillUpdateXMHR(SkillUpdateXMHR suec)
        : base(suec)
    {
        m_iAnimation = suec.m_iAnimation;
        m_fAnimationSpeed = suec.m_fAnimationSpeed;
        m_iReadyEffectId = suec.m_iReadyEffectId;
        m_iEffectId = suec.m_iEffectId;
        m_fBreakTime = suec.m_fBreakTime;
        m_iHitCount = suec.m_iHitCount;
        m_fHurtValue = suec.m_fHurtValue;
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

        // Preloads ray effect 241, the configured ready effect, and impact effect 242, which
        // EffectCallBack spawns.
        KeyValuePair<string, System.Type>[] temp = UtilityRoleResource.GetEffectResPath(241);
        if (temp != null) res.AddRange(temp);

        // Requested even when m_iReadyEffectId is 0, although Update spawns the ready effect only
        // when it is non-zero. A null result is skipped.
        KeyValuePair<string, System.Type>[] temp2 = UtilityRoleResource.GetEffectResPath(m_iReadyEffectId);
        if (temp2 != null) res.AddRange(temp2);

        temp = UtilityRoleResource.GetEffectResPath(242);
        if (temp != null) res.AddRange(temp);

        return res.ToArray();
    }

    public override CSkillBase Clone()
    {
        SkillUpdateXMHR suec = new SkillUpdateXMHR(this);
        return suec;
    }

    public override void Init(Role sourceRole, Role targetRole, Vector3 targetPos)
    {
        base.Init(sourceRole, targetRole, targetPos);
        m_iNowEffectId = 0;
        m_bIsEffect = false;
        count = 0;
    }

    /// <summary>
    /// Field order after the base fields must match Read and TextRead exactly.
    /// </summary>
    public override void Write(UnityUtility.CSerializer cs)
    {
        base.Write(cs);
        cs.Write(m_iAnimation);
        cs.Write(m_fAnimationSpeed);
        cs.Write(m_iReadyEffectId);
        cs.Write(m_iEffectId);
        cs.Write(m_fBreakTime);
        cs.Write(m_iHitCount);
        cs.Write(m_fHurtValue);
        cs.Write(m_iAreaId);
        cs.Write(m_iFaetureId);
        cs.Write(m_iInitalId);
    }

    public override void Read(UnityUtility.CSerializer cs)
    {
        base.Read(cs);
        m_iAnimation = cs.ReadInt32();
        m_fAnimationSpeed = cs.ReadFloat();
        m_iReadyEffectId = cs.ReadInt32();
        m_iEffectId = cs.ReadInt32();
        m_fBreakTime = cs.ReadFloat();
        m_iHitCount = cs.ReadInt32();
        m_fHurtValue = cs.ReadFloat();
        m_iAreaId = cs.ReadInt32();
        m_iFaetureId = cs.ReadInt32();
        m_iInitalId = cs.ReadInt32();
    }

    /// <summary>
    /// Consumes ten entries after the base entries and leaves index past them. A non-numeric entry
    /// makes Convert throw.
    /// </summary>
    public override void TextRead(List<string> infoList, ref int index)
    {
        base.TextRead(infoList, ref index);
        m_iAnimation = System.Convert.ToInt32(infoList[index++]);
        m_fAnimationSpeed = System.Convert.ToSingle(infoList[index++]);
        m_iReadyEffectId = System.Convert.ToInt32(infoList[index++]);
        m_iEffectId = System.Convert.ToInt32(infoList[index++]);
        m_fBreakTime = System.Convert.ToSingle(infoList[index++]);
        m_iHitCount = System.Convert.ToInt32(infoList[index++]);
        m_fHurtValue = System.Convert.ToSingle(infoList[index++]);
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
        if (!base.Update()) return false;
        ModAnimation mod = (ModAnimation)m_cSourceRole.GetModule(MODULE_TYPE.MT_MOTION);

        switch (m_sUpdateStatus)
        {
            case SKILL_STATUS_BEGIN:
                // Looked up once per use. The end state reuses the same reference to restore the
                // camera.
                fca = BroadcastManager.Instance.GetArea(m_iAreaId);
                if (fca != null)
                {
                    fca.ApplyFeature(m_iFaetureId, null);
                }
                else
                {
                    Debug.LogWarning("*****can't find  Camera  AreaId");
                }
                if (m_cTargetRole != null)
                {
                    m_cSourceRole.GetTrans().LookAt(new Vector3(m_cTargetRole.GetPos().x, m_cSourceRole.GetPos().y, m_cTargetRole.GetPos().z));
                }
                mod.PlayAnimation((ACTION_INDEX)m_iAnimation);
                // With no target the boss dashes in place.
                pos = m_cTargetRole != null ? NS_RoleBaseFun.RoleBaseFun.GetRandomPosOnRadius(m_cTargetRole.GetPos(), 8) : m_cSourceRole.GetPos();
                // dir is not normalised. A point 8 units away moves the caster about 12 units per
                // second along it.
                dir = pos - m_cSourceRole.GetPos();
                m_fCreateTime = GameTime.time;
                m_sUpdateStatus++;
                break;
            case SKILL_STATUS_BEGIN_END:
                // Moves the caster only during the first 0.8 seconds. The push down is 1 unit per
                // frame, not scaled by deltaTime, and collision stops it at the surface below.
                if (GameTime.time - m_fCreateTime < 0.8f)
                {
                    CharacterController modColl = m_cSourceRole.GetTrans().GetComponent<CharacterController>();
                    modColl.Move(Vector3.up * -1f);
                    modColl.Move(m_cSourceRole.GetTrans().forward * 1.5f * GameTime.deltaTime);
                    modColl.Move(dir * 1.5f * GameTime.deltaTime);
                    m_cSourceRole.roleGameObject.RoleColliderCheck.OpenCheck();
                }
                // This dash ends on time alone, not when the animation ends.
                if (GameTime.time - m_fCreateTime >= 0.8f)
                {
                    m_sUpdateStatus++;
                }
                break;
            case SKILL_STATUS_SHOOT_BEGIN:
                if (m_cTargetRole != null)
                {
                    m_cSourceRole.GetTrans().LookAt(new Vector3(m_cTargetRole.GetPos().x, m_cSourceRole.GetPos().y, m_cTargetRole.GetPos().z));
                }
                // Every attack cycle plays AN_ATTACK_0, not the configured m_iAnimation.
                mod.PlayAnimation(ACTION_INDEX.AN_ATTACK_0);
                if (m_iReadyEffectId != 0)
                {
                    // The ready effect spawns at the caster's position with the caster's current
                    // facing.
                    SingletonMono<EffectManager>.GetInstance().AddEffectFixure(m_iReadyEffectId, m_cSourceRole.GetPos(), m_cSourceRole.GetTrans().rotation);
                }
                // Re-arms the ray so each cycle fires once. m_fCreateTime now times the 1.4 second
                // delay before the ray.
                m_bIsEffect = false;
                m_fCreateTime = GameTime.time;
                m_sUpdateStatus++;
                break;
            case SKILL_STATUS_SHOOT_MIDDLE:
                // Fires once per cycle after 1.4 seconds. If AN_ATTACK_0 ends sooner, the cycle
                // passes with no ray.
                if (GameTime.time - m_fCreateTime > 1.4f && !m_bIsEffect)
                {
                    m_bIsEffect = true;
                    Transform t = m_cSourceRole.GetTrans().FindChild("MobMesh/Bip01");
                    // The ray starts at the Bip01 bone's world position, not at the caster's feet.
                    Vector3 start = t.position;
                    // The ray aims 1.5 units above the target's position, not at its feet; with no
                    // target it fires straight ahead.
                    Vector3 end = m_cTargetRole != null ? m_cTargetRole.GetPos() + new Vector3(0, 1.5f, 0) : start + m_cSourceRole.GetTrans().forward;
                    Vector3 rayDir = end - start;
                    // The ray effect is turned to face along rayDir. Its id is kept so the
                    // collider on that effect can be wired below.
                    m_iNowEffectId = SingletonMono<EffectManager>.GetInstance().AddEffectRay(241, start, Quaternion.LookRotation(rayDir), Vector3.forward * 5f);
                    EffectBase es = SingletonMono<EffectManager>.GetInstance().GetEffectById(m_iNowEffectId);
                    // Each collision the ray's collider reports reaches EffectCallBack, with the
                    // collider as its second argument.
                    es.ColliderProperty.SetCallBack(EffectCallBack);
                    es.ColliderProperty.Start(null, 0);
                }
                if (!mod.IsPlaying(ACTION_INDEX.AN_ATTACK_0))
                {
                    // Trace with m_iHitCount = 3: count goes 0 to 1 and then 1 to 2, each time
                    // stepping back to SHOOT_BEGIN. At count 2 the check 2 >= 2 advances the
                    // state, so there are three cycles.
                    if (count >= m_iHitCount - 1)
                    {
                        m_sUpdateStatus++;
                    }
                    else
                    {
                        count++;
                        m_sUpdateStatus--;
                    }
                }
                break;
            case SKILL_STATUS_SHOOT_END:
                // Waits more than 2 seconds from the start of the last cycle, whatever the
                // animation state, before restoring the camera.
                if (GameTime.time - m_fCreateTime > 2f)
                {
                    if (fca != null)
                        fca.ApplyFeature(m_iInitalId, null);
                    else
                        Debug.LogWarning("** FightCameraArea  is  Null**");
                    m_sUpdateStatus++;
                }
                break;
            case SKILL_STATUS_END:
                return false;
        }
        return true;
    }

    /// <summary>
    /// Only colliders that resolve to a Role take damage, and all others are ignored. The hit role
    /// gets effect 242 at its position and a physical FightInfo credited to the caster.
    /// </summary>
    void EffectCallBack(object arg, object arg1)
    {
        Collider col = arg1 as Collider;
        Role r = NS_RoleBaseFun.RoleBaseFun.GetRoleScriptFromGo(col.gameObject);
        if (r != null)
        {
            SingletonMono<EffectManager>.GetInstance().AddEffectFixure(242, r.GetPos(), Quaternion.identity);
            ModFight modfight = (ModFight)r.GetModule(MODULE_TYPE.MT_FIGHT);
            FightInfo fi = new FightInfo();
            fi._role = m_cSourceRole;
            // Damage is passed as a negative value. A m_fHurtValue of 40 becomes -40 before Hurt
            // is called with AN_DEAD.
            fi._damage = m_fHurtValue * -1;
            fi._fightType = FightInfo.FightType.FT_PHY;
            fi.hurtBev = 2;
            modfight.Hurt(fi, ACTION_INDEX.AN_DEAD);
        }
    }
}
