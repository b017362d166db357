/*
 * Runs a boss dash skill as a per-frame state machine. Each call to Update switches on
 * m_sUpdateStatus: it first sets the fight camera feature, then runs repeated dashes toward random
 * points around the target, then restores the camera and returns false. The dash states loop. Each
 * time the dash animation finishes, a landing effect and a hit-checking object are spawned and the
 * state steps back to start another dash, until count reaches 8. Read or TextRead fill the
 * configuration, Clone copies it, and Init resets the per-use counters before Update runs.
 */
using System.Collections.Generic;
using UnityEngine;

public class SkillUpdateXMDB : CSkillBase
{
    /// <summary>
    /// Update moves between these states with ++ and --, so their values must stay consecutive.
    /// </summary>
    const short SKILL_STATUS_NONE = 0;
    const short SKILL_STATUS_BEGIN = 1;
    const short SKILL_STATUS_SHOOT_BEGIN = 2;
    const short SKILL_STATUS_SHOOT_MIDDLE = 3;
    const short SKILL_STATUS_SHOOT_END = 4;
    const short SKILL_STATUS_END = 5;

    int m_iAnimation;
    float m_fBreakTime;
    float m_fHitValue;
    int m_iHitAni;
    int m_iAreaId;
    int m_iFaetureId;
    int m_iInitalId;
    int m_iNowEffectId;
    bool m_bIsEffect;
    /// <summary>
    /// Number of dashes that ended with a landing spawn. Init resets it to 0, and the dash loop
    /// stops once it reaches 8.
    /// </summary>
    int count;
    /// <summary>
    /// Camera area looked up in the begin state and reused at the end to apply m_iInitalId. It
    /// stays null if the lookup failed.
    /// </summary>
    FightCameraArea fca;
    /// <summary>
    /// Dash target point and the offset from the caster to it. Both are set at the start of each
    /// dash.
    /// </summary>
    Vector3 pos;
    /// <summary>
    /// Not normalised, so its length is the full distance to pos.
    /// </summary>
    Vector3 dir;

    public SkillUpdateXMDB()
    {
        m_sTargetType = 0;
        m_sRangeType = 3;
        m_sStopAnimateState = 4;

    }

    /// <summary>
    /// Copies only configured values. Init resets count, m_iNowEffectId and m_bIsEffect, and Update
    /// assigns fca, pos and dir before reading them.
    /// </summary>
    public SkillUpdateXMDB(SkillUpdateXMDB suec)
        : base(suec)
    {
        m_iAnimation = suec.m_iAnimation;
        m_fBreakTime = suec.m_fBreakTime;
        m_fHitValue = suec.m_fHitValue;
        m_iHitAni = suec.m_iHitAni;
        m_iAreaId = suec.m_iAreaId;
        m_iFaetureId = suec.m_iFaetureId;
        m_iInitalId = suec.m_iInitalId;

    }

    public override KeyValuePair<string, System.Type>[] GetRes()
    {
        List<KeyValuePair<string, System.Type>> res = new List<KeyValuePair<string, System.Type>>();
        // Base resources come first in the returned array, followed by this skill's effects.
        if (base.GetRes() != null)
        {
            res.AddRange(base.GetRes());
        }
        // Effects 589, 590 and 591 are spawned in Update, and 147 in HitEnter. Effect 495, which
        // Update also spawns, is preloaded here too.
        KeyValuePair<string, System.Type>[] killres = UtilityRoleResource.GetEffectResPath(495);
        if (killres != null) res.AddRange(killres);
        KeyValuePair<string, System.Type>[] temp = UtilityRoleResource.GetEffectResPath(589);
        if (temp != null) res.AddRange(temp);
        KeyValuePair<string, System.Type>[] temp3 = UtilityRoleResource.GetEffectResPath(147);
        if (temp3 != null) res.AddRange(temp3);
        KeyValuePair<string, System.Type>[] temp4 = UtilityRoleResource.GetEffectResPath(590);
        if (temp4 != null) res.AddRange(temp4);
        KeyValuePair<string, System.Type>[] temp5 = UtilityRoleResource.GetEffectResPath(591);
        if (temp5 != null) res.AddRange(temp5);
        return res.ToArray();
    }

    public override CSkillBase Clone()
    {
        SkillUpdateXMDB suec = new SkillUpdateXMDB(this);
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
    /// Field order after the base fields must match Read and TextRead exactly, or later values land
    /// in the wrong fields.
    /// </summary>
    public override void Write(UnityUtility.CSerializer cs)
    {
        base.Write(cs);
        cs.Write(m_iAnimation);
        cs.Write(m_fBreakTime);
        cs.Write(m_fHitValue);
        cs.Write(m_iHitAni);
        cs.Write(m_iAreaId);
        cs.Write(m_iFaetureId);
        cs.Write(m_iInitalId);
    }

    public override void Read(UnityUtility.CSerializer cs)
    {
        base.Read(cs);
        m_iAnimation = cs.ReadInt32();
        m_fBreakTime = cs.ReadFloat();
        m_fHitValue = cs.ReadFloat();
        m_iHitAni = cs.ReadInt32();
        m_iAreaId = cs.ReadInt32();
        m_iFaetureId = cs.ReadInt32();
        m_iInitalId = cs.ReadInt32();
    }

    /// <summary>
    /// Consumes seven entries after the base entries and leaves index past them for the caller. A
    /// non-numeric entry makes Convert throw.
    /// </summary>
    public override void TextRead(List<string> infoList, ref int index)
    {
        base.TextRead(infoList, ref index);
        m_iAnimation = System.Convert.ToInt32(infoList[index++]);
        m_fBreakTime = System.Convert.ToSingle(infoList[index++]);
        m_fHitValue = System.Convert.ToSingle(infoList[index++]);
        m_iHitAni = System.Convert.ToInt32(infoList[index++]);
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
        // When the base update reports failure, this skill ends without running its states.
        if (!base.Update())
        {
            return false;
        }

        ModAnimation mod = (ModAnimation)m_cSourceRole.GetModule(MODULE_TYPE.MT_MOTION);
        switch (m_sUpdateStatus)
        {
            case SKILL_STATUS_BEGIN:
                fca = BroadcastManager.Instance.GetArea(m_iAreaId);
                if (fca != null)
                    fca.ApplyFeature(m_iFaetureId, null);
                else
                    Debug.LogWarning("*****can't find  Camera  AreaId");
                // Advances on the same frame whether or not the area was found, so a missing area
                // only skips the camera changes.
                m_sUpdateStatus++; break;
            case SKILL_STATUS_SHOOT_BEGIN:

                if (m_cTargetRole != null)
                {
                    // Faces the target at the caster's own height, so the caster turns only around
                    // the vertical axis.
                    m_cSourceRole.GetTrans().LookAt(new Vector3(m_cTargetRole.GetPos().x, m_cSourceRole.GetPos().y, m_cTargetRole.GetPos().z));
                }
                mod.PlayAnimation((ACTION_INDEX)m_iAnimation);

                // Without a target the dash point lies 8 units from the caster instead.
                pos = NS_RoleBaseFun.RoleBaseFun.GetRandomPosOnRadius(m_cTargetRole != null ? m_cTargetRole.GetPos() : m_cSourceRole.GetPos(), 8);
                // Because dir is not normalised, dash speed grows with distance. A point 8 units
                // away gives 1.5 × 8 = 12 units per second.
                dir = pos - m_cSourceRole.GetPos();
                SingletonMono<EffectManager>.GetInstance().AddEffectFixure(589, m_cSourceRole.GetPos() + new Vector3(0, 0.1f, 0), Quaternion.identity);
                // Starts the 0.8 second movement window checked in the next state.
                m_fCreateTime = GameTime.time;
                // Re-arms the trail so each dash binds effect 590 once.
                m_bIsEffect = false;
                m_sUpdateStatus++;
                break;
            case SKILL_STATUS_SHOOT_MIDDLE:
                // Movement happens only in the first 0.8 seconds of a dash. After that the state
                // just waits for the animation to end.
                if (GameTime.time - m_fCreateTime < 0.8f)
                {
                    CharacterController modColl = m_cSourceRole.GetTrans().GetComponent<CharacterController>();
                    if (!m_bIsEffect)
                    {
                        m_bIsEffect = true;
                        SingletonMono<EffectManager>.GetInstance().AddEffectBind(590, m_cSourceRole.GetTrans().gameObject);
                    }
                    // Pushes 1 unit down every frame, not scaled by deltaTime. CharacterController
                    // collision stops it at the surface below.
                    modColl.Move(Vector3.up * -1f);
                    // The forward and toward-point moves add together. Over a full 0.8 seconds the
                    // forward part alone covers 1.5 × 0.8 = 1.2 units.
                    modColl.Move(m_cSourceRole.GetTrans().forward * 1.5f * GameTime.deltaTime);
                    modColl.Move(dir * 1.5f * GameTime.deltaTime);
                    m_cSourceRole.roleGameObject.RoleColliderCheck.OpenCheck();

                }
                // The animation ending is what closes a dash, even inside the 0.8 second window.
                if (!mod.IsPlaying((ACTION_INDEX)m_iAnimation))
                {
                    // Trace: count goes from 0 to 8 over eight landings, and each one steps back
                    // to SHOOT_BEGIN. That makes nine dashes in all, and the ninth goes straight
                    // to SHOOT_END with no landing spawn.
                    if (count < 8)
                    {
                        SingletonMono<EffectManager>.GetInstance().AddEffectFixure(591, m_cSourceRole.GetPos() + new Vector3(0, 0.1f, 0), Quaternion.identity);
                        m_iNowEffectId = SingletonMono<EffectManager>.GetInstance().AddEffectFixure(495, m_cSourceRole.GetPos() + new Vector3(0, 0.1f, 0), Quaternion.identity);
                        // The hit-checking component is added to the spawned 495 object, found
                        // through ActorManager by the id that AddEffectFixure returned. It
                        // receives the hit value and hit animation.
                        SkillAutoOpenCheck SkillAutoOpenCheck = Singleton<ActorManager>.GetInstance().GetObject(m_iNowEffectId).AddComponent<SkillAutoOpenCheck>();
                        SkillAutoOpenCheck.Init(GameTime.time, 3, m_cSourceRole, m_fHitValue, m_iHitAni);
                        count++;
                        m_sUpdateStatus--;
                    }
                    else
                    {
                        m_sUpdateStatus = SKILL_STATUS_SHOOT_END;
                    }
                }
                break;
            case SKILL_STATUS_SHOOT_END:
                // When this state is reached from the loop, the animation has already stopped, so
                // the camera is restored on the following frame.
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
                return false;
        }
        return true;
    }

    /// <summary>
    /// Collisions with an object named Terrain are ignored. Any other collision turns the caster to
    /// the target, binds effect 147 to the Bip001 bone, closes the collider check opened during the
    /// dash and advances the state by one.
    /// </summary>
    void HitEnter(object sender, HitEventArgs hea)
    {
        if (hea.collider.name != "Terrain")
        {
            if (m_cTargetRole != null)
            {
                m_cSourceRole.GetTrans().LookAt(new Vector3(m_cTargetRole.GetPos().x, m_cSourceRole.GetPos().y, m_cTargetRole.GetPos().z));
            }
            GameObject obj = GetMeshObjByBone(m_cSourceRole, "MobMesh/Bip001").gameObject;
            SingletonMono<EffectManager>.GetInstance().AddEffectBind(147, obj);
            m_cSourceRole.roleGameObject.RoleColliderCheck.CloseCheck();
            m_sUpdateStatus++;
        }


    }


}
