/*
 * Runs a timed three-stage skill. First the caster binds effect m_iEffectId to itself, and during
 * the configured windows that effect's collider gives buff 278 through HitEnter to roles of
 * another type. More than 5.0 after that stage begins, buff 278 is removed from the target and
 * effect 691 is bound to the caster; its collider deals m_lstHurtValue[0] through THitEnter
 * between 0.3 and 0.5 after that point. Past 1.3, one projectile (effect 689) leaves the left
 * hand, and EffCollisionEnter deals m_fFJHitVaule on contact. Init must run before Update so the
 * hit flags exist, and Destory closes the colliders that were opened.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityUtility;
using NS_RoleBaseFun;

//持盾姿势，霸红法师A1D4，续写三段
public class SkillUpdateCQQFTW : CSkillBase
{
    /// <summary>
    /// Stage values for m_sUpdateStatus; Update moves through them by incrementing, so they must
    /// stay consecutive in this order.
    /// </summary>
    const short SKILL_STATUS_NONE = 0;
    const short SKILL_STATUS_BEGIN = 1;
	const short SKILL_STATUS_SHOOT_BEGIN = 2;
	const short SKILL_STATUS_SHOOT_MIDDLE = 3;
	const short SKILL_STATUS_SHOOT_END = 4;
    const short SKILL_STATUS_END = 5;
   	/// <summary>
   	/// Cast to ACTION_INDEX and played at m_fAnimationSpeed in the begin stage; the shoot-middle
   	/// stage ends once this animation stops playing.
   	/// </summary>
   	int m_iAnimation = 0;
	float m_fAnimationSpeed = 0.0f;
	/// <summary>
	/// Bound to the caster in the begin stage; its ColliderCheckObject becomes m_collider, and
	/// GetRes preloads it.
	/// </summary>
	int m_iEffectId;
	string m_strEffectPart;
	bool m_bIsShakeCamera = false;
	Vector3 m_vecSCPosition;
	float m_fSCTime = 0.0f;
    float m_fBreakTime = 0.0f;
    /// <summary>
    /// Number of timed hit windows; the three lists below and m_lstIsHit hold this many entries
    /// each, matched by index.
    /// </summary>
    int m_iHitCount = 0;
	/// <summary>
	/// Start and end of each window, measured from m_fCreateTime in the first shoot stage; a window
	/// is open while ntime is at least its start and below its end.
	/// </summary>
	List<float> m_lstHitTime = new List<float>();
	List<float> m_lstEndTime = new List<float>();
	/// <summary>
	/// Only entry 0 is read, as THitEnter's damage, so at least one window must be configured.
	/// </summary>
	List<float> m_lstHurtValue = new List<float>();
	/// <summary>
	/// Set when a window opens m_collider and cleared when it closes it; Destory uses these flags
	/// to decide whether m_collider still needs closing.
	/// </summary>
	List<bool> m_lstIsHit = new List<bool>();
    //飞弹3影响小怪数据
    float m_fFJSpeed = 0.0f;
    /// <summary>
    /// m_fFJSpeed scales Vector3.forward as the projectile velocity; m_fFJHitVaule is the
    /// projectile damage, negated in EffCollisionEnter.
    /// </summary>
    float m_fFJHitVaule = 0.0f;
    /// <summary>
    /// Passed as hurtBev in each FightInfo this skill builds.
    /// </summary>
    int m_iHitId = 0;
    /// <summary>
    /// Holds the bound effect's id after the begin stage, then the projectile's id once it fires;
    /// Init resets it to 0.
    /// </summary>
    int m_iNowEffectId = 0;

    /// <summary>
    /// m_collider comes from the bound effect and drives the buff windows; m_Scollider comes from
    /// effect 691, drives the damage window and stays null until the first shoot stage ends.
    /// </summary>
    ColliderCheckObject m_collider;
    ColliderCheckObject m_Scollider;
    /// <summary>
    /// Limits the projectile to one launch per cast; reset in Init.
    /// </summary>
    private bool m_bIsFJ = false;

    public SkillUpdateCQQFTW()
    {
        m_sTargetType = (short)SKILL_TARGET_TYPE.STT_SELF;
        m_sRangeType = (short)SKILL_RANGE_TYPE.SRT_ROLE_3;
        m_sStopAnimateState = (short)SKILL_STOP_ANIMATE_STATE.SSAS_014;
    }

    /// <summary>
    /// Copies configuration only; hit flags, colliders, the projectile flag and the effect id are
    /// left for Init. The source lists must hold at least m_iHitCount entries, or the loop indexes
    /// past their end.
    /// </summary>
    public SkillUpdateCQQFTW(SkillUpdateCQQFTW sujw):base(sujw)
    {
        m_iAnimation = sujw.m_iAnimation;
        m_fAnimationSpeed = sujw.m_fAnimationSpeed;
        m_iEffectId = sujw.m_iEffectId;
        m_strEffectPart = sujw.m_strEffectPart;
        m_bIsShakeCamera = sujw.m_bIsShakeCamera;
        m_vecSCPosition = sujw.m_vecSCPosition;
        m_fSCTime = sujw.m_fSCTime;
        m_fBreakTime = sujw.m_fBreakTime;
        m_iHitCount = sujw.m_iHitCount;
        m_lstEndTime.Clear();
        m_lstHitTime.Clear();
        m_lstHurtValue.Clear();
        for (int i = 0; i < m_iHitCount; i++)
        {
            m_lstHitTime.Add(sujw.m_lstHitTime[i]);
            m_lstEndTime.Add(sujw.m_lstEndTime[i]);
            m_lstHurtValue.Add(sujw.m_lstHurtValue[i]);
        }
            
        m_fFJSpeed = sujw.m_fFJSpeed;
        m_fFJHitVaule = sujw.m_fFJHitVaule;

        m_fHateValue = sujw.m_fHateValue;
        m_iHitId = sujw.m_iHitId;
    }

    /// <summary>
    /// Collects base resources plus effects 691, m_iEffectId, 689 and 1, which Update and
    /// EffCollisionEnter spawn; a lookup that returns null adds nothing.
    /// </summary>
    override public KeyValuePair<string, System.Type>[] GetRes()
    {
        List<KeyValuePair<string, System.Type>> reslist = new List<KeyValuePair<string, System.Type>>();
        if (base.GetRes() != null)
        {
            reslist.AddRange(base.GetRes());
        }

        KeyValuePair<string, System.Type>[] reslist1 = UtilityRoleResource.GetEffectResPath(691);
        if (reslist1 != null)
        {
            reslist.AddRange(reslist1);
        }

        KeyValuePair<string, System.Type>[] destoryList = UtilityRoleResource.GetEffectResPath(m_iEffectId);
        if (destoryList != null)
        {
            reslist.AddRange(destoryList);
        }


        KeyValuePair<string, System.Type>[] fjList = UtilityRoleResource.GetEffectResPath(689);
        if (fjList != null)
        {
            reslist.AddRange(fjList);
        }

        KeyValuePair<string, System.Type>[] hitList = UtilityRoleResource.GetEffectResPath(1);
        if (hitList != null)
        {
            reslist.AddRange(hitList);
        }
        return reslist.ToArray();
    }

    override public CSkillBase Clone()
    {
        SkillUpdateCQQFTW suqc = new SkillUpdateCQQFTW(this);
        return suqc;
    }

    /// <summary>
    /// Rebuilds m_lstIsHit with m_iHitCount false entries; Update and Destory index it, so Init
    /// must run after configuration is loaded and before the first Update.
    /// </summary>
    override public void Init(Role sourceRole, Role targetRole, Vector3 targetPos)
    {
        base.Init(sourceRole, targetRole, targetPos);

        m_iNowEffectId = 0;

        m_lstIsHit.Clear();
        for (int i = 0; i < m_iHitCount; i++)
        {
            m_lstIsHit.Add(false);
        }

        m_bIsFJ = false;
    }

    /// <summary>
    /// Field order must match Read exactly; the count comes before the windows, and each window
    /// writes its start, end and hurt value together.
    /// </summary>
    override public void Write(CSerializer cs)
    {
        base.Write(cs);

        cs.Write(m_iAnimation);
        cs.Write(m_fAnimationSpeed);
        cs.Write(m_iEffectId);
        cs.Write(m_strEffectPart);
        cs.Write(m_bIsShakeCamera);
        cs.Write(m_vecSCPosition);
        cs.Write(m_fSCTime);
        cs.Write(m_fBreakTime);
        cs.Write(m_iHitCount);
        for (int i = 0; i < m_iHitCount; i++)
        {
            cs.Write(m_lstHitTime[i]);
            cs.Write(m_lstEndTime[i]);
            cs.Write(m_lstHurtValue[i]);
        }

        cs.Write(m_fFJSpeed);
        cs.Write(m_fFJHitVaule);
        cs.Write(m_iHitId);
    }

    /// <summary>
    /// Mirrors Write; the lists are cleared first so a repeated read does not append to old
    /// entries.
    /// </summary>
    override public void Read(CSerializer cs)
    {
        base.Read(cs);

        m_iAnimation = cs.ReadInt32();
        m_fAnimationSpeed = cs.ReadFloat();
        m_iEffectId = cs.ReadInt32();
        m_strEffectPart = cs.ReadStr();
        m_bIsShakeCamera = cs.ReadBool();
        m_vecSCPosition = cs.ReadVector3();
        m_fSCTime = cs.ReadFloat();
        m_fBreakTime = cs.ReadFloat();
        m_iHitCount = cs.ReadInt32();
        m_lstHitTime.Clear();
        m_lstEndTime.Clear();
        m_lstHurtValue.Clear();
        for (int i = 0; i < m_iHitCount; i++)
        {
            m_lstHitTime.Add(cs.ReadFloat());
            m_lstEndTime.Add(cs.ReadFloat());
            m_lstHurtValue.Add(cs.ReadFloat());
        }

        m_fFJSpeed = cs.ReadFloat();
        m_fFJHitVaule = cs.ReadFloat();
        m_iHitId = cs.ReadInt32();
    }

    /// <summary>
    /// Consumes one string per value in Read's order and leaves index past everything read; the
    /// vector takes three entries (x, y, z) and each window three more, so m_iHitCount 2 reads six
    /// window entries before the projectile speed.
    /// </summary>
    override public void TextRead(List<string> infoList, ref int index)
    {
        base.TextRead(infoList, ref index);

        m_iAnimation = Convert.ToInt32(infoList[index++]);
        m_fAnimationSpeed = Convert.ToSingle(infoList[index++]);
        m_iEffectId = Convert.ToInt32(infoList[index++]);
        m_strEffectPart = infoList[index++];
        m_bIsShakeCamera = Convert.ToBoolean(infoList[index++]);
        float x = Convert.ToSingle(infoList[index++]);
        float y = Convert.ToSingle(infoList[index++]);
        float z = Convert.ToSingle(infoList[index++]);
        m_vecSCPosition = new Vector3(x, y, z);
        m_fSCTime = Convert.ToSingle(infoList[index++]);
        m_fBreakTime = Convert.ToSingle(infoList[index++]);
        m_iHitCount = Convert.ToInt32(infoList[index++]);

        m_lstHitTime.Clear();
        m_lstEndTime.Clear();
        m_lstHurtValue.Clear();
        for (int i = 0; i < m_iHitCount; i++)
        {
            m_lstHitTime.Add(Convert.ToSingle(infoList[index++]));
            m_lstEndTime.Add(Convert.ToSingle(infoList[index++]));
            m_lstHurtValue.Add(Convert.ToSingle(infoList[index++]));
        }

        m_fFJSpeed = Convert.ToSingle(infoList[index++]);
        m_fFJHitVaule = Convert.ToSingle(infoList[index++]);

        m_iHitId = Convert.ToInt32(infoList[index++]);
    }
    /// <summary>
    /// Stops the caster's collider module, closes m_collider only if some window is still flagged
    /// open, and closes m_Scollider only if the second stage created it.
    /// </summary>
    override public void Destory()
    {
        ModColliderProperty mod = m_cSourceRole.GetModule(MODULE_TYPE.MT_COLLIDER) as ModColliderProperty;
        if (mod != null)
        {
            mod.Stop();
        }
        if (m_lstIsHit.Contains(true))
        {
            m_collider.CloseCheck();
        }
        if (m_Scollider != null)
        {
            m_Scollider.CloseCheck();
        }
        
        base.Destory();
    }

    override public bool Update()
    {
        // A false base result ends the skill before any stage runs.
        bool bResult = base.Update();
        if (!bResult)                   return false;

        ModAnimation mod = (ModAnimation)m_cSourceRole.GetModule(MODULE_TYPE.MT_MOTION);

        switch (m_sUpdateStatus)
        {
            case SKILL_STATUS_BEGIN:
                // Uses the target's x and z at the caster's own height, so the caster only turns
                // around the vertical axis.
                if (m_cTargetRole != null)
                {
                    m_cSourceRole.GetTrans().LookAt(new Vector3(m_cTargetRole.GetPos().x, m_cSourceRole.GetPos().y, m_cTargetRole.GetPos().z));
                }

                mod.PlayAnimation((ACTION_INDEX)m_iAnimation, m_fAnimationSpeed);

                m_iNowEffectId = SingletonMono<EffectManager>.GetInstance().AddEffectBind(m_iEffectId, m_cSourceRole.GetTrans().gameObject);

                m_collider = Singleton<ActorManager>.GetInstance().GetObject(m_iNowEffectId).GetComponentInChildren<ColliderCheckObject>();
                ColliderCheckSphereArea sa = Singleton<ActorManager>.GetInstance().GetObject(m_iNowEffectId).GetComponentInChildren<ColliderCheckSphereArea>();
                

                // Closed right after spawning so nothing is hit before the first timed window;
                // m_fCreateTime then starts the window clock.
                m_collider.CloseCheck();
                m_fCreateTime = GameTime.time;

                m_sUpdateStatus++;
                break;
            case SKILL_STATUS_SHOOT_BEGIN:

                if (m_cTargetRole != null)
                {
                    m_cSourceRole.GetTrans().LookAt(new Vector3(m_cTargetRole.GetPos().x, m_cSourceRole.GetPos().y, m_cTargetRole.GetPos().z));
                }
                //以当前类作为冰柱命中处理
                for (int i = 0; i < m_iHitCount; i++)
                {
                    ModColliderProperty mod1 = m_cSourceRole.GetModule(MODULE_TYPE.MT_COLLIDER) as ModColliderProperty;
                    // Example: with a window of 0.5 to 1.0, ntime 0.7 opens the check and sets the
                    // flag, and 1.2 closes it and clears the flag; at exactly 1.0 neither branch
                    // runs, so closing waits a frame.
                    float ntime = GameTime.time - m_fCreateTime;
                    if (ntime >= m_lstHitTime[i] && ntime < m_lstEndTime[i])
                    {
                        if (mod1 != null)
                        {
                            // The handler is reassigned on every frame the window is open, and
                            // opening happens only when the caster has a collider module.
                            m_collider.OnHitEnter = new ColliderCheckHandle(HitEnter);
                            m_collider.OpenCheck();
                            m_lstIsHit[i] = true;
                        }
                    }
                    else if (ntime > m_lstEndTime[i] && m_lstIsHit[i] == true)
                    {
                        // Closing depends on the flag, so a window that never opened never closes
                        // the shared collider.
                        m_collider.CloseCheck();
                        m_lstIsHit[i] = false;
                    }
                }


                //检测技能释放时间
		        if (GameTime.time - m_fCreateTime > 5.0f)
                {
                    // Runs once more than 5.0 has passed since the begin stage; buff 278 is
                    // removed from the target only, so other roles given it by HitEnter keep it.
                    ModBuffProperty mbp = m_cTargetRole != null ? m_cTargetRole.GetModule(MODULE_TYPE.MT_BUFF) as ModBuffProperty : null;
                    if (mbp != null && mbp.ContainBuff(278))
                    {
                        mbp.DelBuff(278);
                    }

                    // Effect 691's collider stays closed until the 0.3 mark; m_fCreateTime is
                    // reset so the next stage counts from here.
                    int effId1 = SingletonMono<EffectManager>.GetInstance().AddEffectBind(691, m_cSourceRole.GetTrans().gameObject);

                    m_Scollider = Singleton<ActorManager>.GetInstance().GetObject(effId1).GetComponentInChildren<ColliderCheckObject>();

                    m_Scollider.CloseCheck();
                    m_fCreateTime = GameTime.time;

                    m_sUpdateStatus++;

                    if (m_cTargetRole != null)
                    {
                        m_cSourceRole.GetTrans().LookAt(new Vector3(m_cTargetRole.GetPos().x, m_cSourceRole.GetPos().y, m_cTargetRole.GetPos().z));
                    }
                }
                break;
            case SKILL_STATUS_SHOOT_MIDDLE:

                //以当前类作为冰柱命中处理
                for (int i = 0; i < m_iHitCount; i++)
                {
                    ModColliderProperty mod1 = m_cSourceRole.GetModule(MODULE_TYPE.MT_COLLIDER) as ModColliderProperty;
                    float ntime = GameTime.time - m_fCreateTime;
                    // Timed from the reset clock: the damage collider is open from 0.3 up to 0.5
                    // and closed after 0.5.
                    if (ntime >= 0.3f && ntime < 0.5f)
                    {
                        if (mod1 != null)
                        {
                            m_Scollider.OnHitEnter = new ColliderCheckHandle(THitEnter);
				            m_Scollider.OpenCheck();
                        }
                    }
                    else if (ntime > 0.5f)
                    {
                        m_Scollider.CloseCheck();
                    }
                }
                //检测技能释放时间
                if (GameTime.time - m_fCreateTime > 1.3f)
                {
                    // Past 1.3 the projectile fires, and m_bIsFJ stops later frames from firing
                    // again.
                    if (!m_bIsFJ)
                    {
                        m_bIsFJ = true;
                        // The launch point is the left hand bone of the caster's mesh.
                        Vector3 eventPos = GetMeshPosByBone(m_cSourceRole, "MobMesh/Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 Spine2/Bip001 Neck/Bip001 L Clavicle/Bip001 L UpperArm/Bip001 L Forearm/Bip001 L Hand");

						// Aims at a point 0.8 units above the target's position, starting from the
						// caster's left hand bone; without a target it flies along the caster's facing.
						Vector3 rotateDir = m_cTargetRole != null ? m_cTargetRole.GetPos() + new Vector3(0, 0.8f, 0) - eventPos : m_cSourceRole.GetTrans().forward;

                        // Rotation points along rotateDir and velocity is Vector3.forward times
                        // m_fFJSpeed; the returned id replaces the bound effect's id in
                        // m_iNowEffectId.
                        m_iNowEffectId = SingletonMono<EffectManager>.GetInstance().AddEffectRay(689, eventPos, Quaternion.LookRotation(rotateDir), Vector3.forward * m_fFJSpeed);

                        // Registers EffCollisionEnter as the projectile's contact callback.
                        Singleton<ActorManager>.GetInstance().GetObject(m_iNowEffectId).GetComponent<EffectRadial>().SetCallBackFun(EffCollisionEnter);

                        Collider bcc = Singleton<ActorManager>.GetInstance().GetObject(m_iNowEffectId).GetComponent<Collider>();
                        List<Role> ltrole = SceneManager.RoleMan.GetAllyRole(m_cSourceRole);

                        // Collisions with the caster and with each enabled, active ally collider
                        // are ignored, but only when the caster's own collider exists, is enabled
                        // and is active; otherwise none are ignored.
                        if (m_cSourceRole.GetTrans().GetComponent<Collider>() == null || m_cSourceRole.GetTrans().GetComponent<Collider>().enabled == false || m_cSourceRole.GetTrans().gameObject.activeSelf == false)
                        { }
                        else
                        {
                            Physics.IgnoreCollision(bcc, m_cSourceRole.GetTrans().GetComponent<Collider>());

                            foreach (Role role in ltrole)
                            {
                                Collider rcc = role.GetTrans().GetComponent<Collider>();
                                if (rcc == null || rcc.enabled == false || role.GetTrans().gameObject.activeSelf == false) continue;
                                Physics.IgnoreCollision(bcc, rcc);
                            }
                        }
                    }
                }

                // Checked on every frame of this stage: the stage ends once the main animation
                // stops, so if that happens before 1.3 the projectile is not fired.
                if (!mod.IsPlaying((ACTION_INDEX)m_iAnimation))
                {
                    m_sUpdateStatus++;
                }
                break;
            // Passes straight on to the end stage, which returns false on the next call and ends
            // the skill.
            case SKILL_STATUS_SHOOT_END:
                m_sUpdateStatus++;
                break;
            case SKILL_STATUS_END:
                return false;

        }

        return true;
    }

    /// <summary>
    /// Buff window handler: colliders without a role are ignored, and each role whose _roleType
    /// differs from the caster's gets effect 159 above it and buff 278.
    /// </summary>
    void HitEnter(object sender, HitEventArgs hea)
    {
        Collider scc = hea.collider;
        Role role = RoleBaseFun.GetRoleScriptFromGo(scc.gameObject);
        if (role == null)
        {
            return;
        }

        if (role._roleType != m_cSourceRole._roleType)
        {
            //特效
            SingletonMono<EffectManager>.GetInstance().AddEffectFixure(159, role.GetPos() + new Vector3(0f, 1.2f, 0f), Quaternion.identity);

            ModBuffProperty mbp = role.GetModule(MODULE_TYPE.MT_BUFF) as ModBuffProperty;
            mbp.AddBuff(278);
        }
    }

    /// <summary>
    /// Damage window handler: deals m_lstHurtValue[0], negated, as magic damage to each role whose
    /// type differs from the caster's.
    /// </summary>
    void THitEnter(object sender, HitEventArgs hea)
    {
        Collider scc = hea.collider;
        Role role = RoleBaseFun.GetRoleScriptFromGo(scc.gameObject);
        if (role == null)
        {
            return;
        }

        if (role._roleType != m_cSourceRole._roleType)
        {
            //特效
            SingletonMono<EffectManager>.GetInstance().AddEffectFixure(159, role.GetPos() + new Vector3(0f, 1.2f, 0f), Quaternion.identity);

            ModFight mf = role.GetModule(MODULE_TYPE.MT_FIGHT) as ModFight;
            FightInfo fi = new FightInfo();
            fi._role = m_cSourceRole;
            fi._damage = m_lstHurtValue[0] * -1.0f;
            fi._fightType = FightInfo.FightType.FT_MAG;
            fi.hurtBev = m_iHitId;
            fi.attackPoint = m_cSourceRole.GetPos();

            mf.Hurt(fi, ACTION_INDEX.AN_NONE);
        }
    }

    /// <summary>
    /// The projectile is deleted and effect 1 plays at the first contact point before the role
    /// check, so both happen even when the contact is not a role; contactPoints must hold at least
    /// one entry.
    /// </summary>
    void EffCollisionEnter(int id, GameObject go, ContactPoint[] contactPoints)
    {
        //销毁特效
        SingletonMono<EffectManager>.GetInstance().Delete(id);

        //播放飞弹命中特效
        SingletonMono<EffectManager>.GetInstance().AddEffectFixure(1, contactPoints[0].point, m_cSourceRole.GetTrans().rotation);

        Role role = RoleBaseFun.GetRoleScriptFromGo(go);
        if (role == null)
        {
            return;
        }

        if (role._roleType != m_cSourceRole._roleType)
        {
            //计算目标受到的伤害
            ModFight mf = role.GetModule(MODULE_TYPE.MT_FIGHT) as ModFight;
            FightInfo fi = new FightInfo();
            fi._role = m_cSourceRole;
            // Damage is sent negative, the same sign THitEnter uses.
            fi._damage = m_fFJHitVaule * -1.0f;
            fi._fightType = FightInfo.FightType.FT_MAG;
            fi.hurtBev = m_iHitId;
            fi.attackPoint = m_cSourceRole.GetPos();

            mf.Hurt(fi, ACTION_INDEX.AN_NONE);
        }
    }
}
