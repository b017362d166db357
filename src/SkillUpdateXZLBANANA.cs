/*
 * Runs a timed projectile skill: a cast animation, a ready effect, then a ray effect whose
 * collision spawns a boom effect, which buffs or damages whoever its collider reaches. Read or
 * TextRead load the tuning values, and Write saves them, in one fixed order. Clone copies those
 * values so each cast gets its own instance, and Init then clears the per-cast flags. Update steps
 * m_sUpdateStatus one SKILL_STATUS value at a time, and the two collision callbacks also advance
 * it, so the frame loop and effect events drive the same state machine. m_iNowEffectId is shared
 * by every step and names the effect currently in play.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using NS_RoleBaseFun;
using UnityUtility;
public class SkillUpdateXZLBANANA : CSkillBase
{
    /// <summary>
    /// Number of value/scope slots that Read, Write and TextRead each loop over, so changing it
    /// changes the stored format.
    /// </summary>
    private const short SKILL_VALUE_COUNT = 1;

    /// <summary>
    /// Update compares these by integer value and moves with m_sUpdateStatus++, so their order is
    /// the order of play; inserting or reordering members changes the sequence, including the steps
    /// the callbacks advance.
    /// </summary>
    enum SKILL_STATUS
    {
        SKILL_STATUS_NONE = 0,
        SKILL_STATUS_BEGIN,
        SKILL_STATUS_SHOOT_BEGIN,
        SKILL_STATUS_SHOOT_MIDDLE,
        SKILL_STATUS_SHOOT_MIDDLE_END,
		SKILL_STATUS_SHOOT_END,
        SKILL_STATUS_END
    };

    private int m_iAnimation;
    private float m_fAnimationSpeed;
    private string m_strReadyEffectPart;
    private int m_iReadyEffect;
    private float m_fBreakTime;
    private string m_strShootEffectPart;
    /// <summary>
    /// Seconds after the animation starts at which the ready effect appears; m_fBreakTime is the
    /// second at which the shot replaces it.
    /// </summary>
    private float m_fOffsetTime;
    /// <summary>
    /// Local offset applied by Translate to a bone-bound ready effect.
    /// </summary>
    private Vector3 m_vecOffsetPos;
    private int m_iShootEffect;
    private int m_iBoomEffect;
    private float m_fSpeed;
    private int m_iBuffId;
    /// <summary>
    /// Centre of the circle of radius 7 from which the shot target is picked at the start of each
    /// cast.
    /// </summary>
    private Vector3 m_vecPos;
    /// <summary>
    /// Guards so the ready effect and the shot each spawn once, even though SHOOT_MIDDLE runs every
    /// frame; Init clears them.
    /// </summary>
    private bool m_bIsOffsetTime;
    private bool m_bIsBreak;
    /// <summary>
    /// Id of the effect currently in play: the ready effect, then the ray, then the boom; Destory
    /// and the callbacks act on whichever it holds.
    /// </summary>
    private int m_iNowEffectId;
    private Vector3 m_vecShootTarget;
    /// <summary>
    /// Set when the boom hit a monster, so that SHOOT_END buffs the role stored in role.
    /// </summary>
    private bool m_bIsMonest;
    /// <summary>
    /// Last role resolved by EffectCallBack, read again in SHOOT_END.
    /// </summary>
    Role role;
    /// <summary>
    /// Presets the base targeting fields: rival targets, a rectangular range and the movement stop
    /// state.
    /// </summary>
    public SkillUpdateXZLBANANA()
    {
        m_sTargetType = (short)TIR_TYPE.TIR_RIVAL;
        m_sRangeType = (short)SRT_TYPE.SRT_RECTANGLE;
        m_sStopAnimateState = (short)STOP_STATE_TYPE.STOP_STATE_MOVEMENT;
    }

    /// <summary>
    /// Copies only the configured values; flags, the current effect id, the chosen target and role
    /// stay at defaults until Init, which gives each clone a fresh cast.
    /// </summary>
    public SkillUpdateXZLBANANA(SkillUpdateXZLBANANA suba)
        : base(suba)
    {
        this.m_iAnimation = suba.m_iAnimation;
        this.m_fAnimationSpeed = suba.m_fAnimationSpeed;
        this.m_strReadyEffectPart = suba.m_strReadyEffectPart;
        this.m_fOffsetTime = suba.m_fOffsetTime;
        this.m_iReadyEffect = suba.m_iReadyEffect;
        this.m_fBreakTime = suba.m_fBreakTime;
        this.m_strShootEffectPart = suba.m_strShootEffectPart;
        this.m_vecOffsetPos = suba.m_vecOffsetPos;
        this.m_iShootEffect = suba.m_iShootEffect;
        this.m_iBoomEffect = suba.m_iBoomEffect;
        this.m_fSpeed = suba.m_fSpeed;
        this.m_iBuffId = suba.m_iBuffId;
        this.m_vecPos = suba.m_vecPos;
    }

    /// <summary>
    /// Gathers the base resources plus those of the ready, shoot and boom effects so they can be
    /// loaded ahead; any lookup that returns null is skipped.
    /// </summary>
    public override KeyValuePair<string, Type>[] GetRes()
    {
        List<KeyValuePair<string, Type>> resources = new List<KeyValuePair<string, Type>>();
        if (base.GetRes() != null)
        {
            resources.AddRange(base.GetRes());
        }
        KeyValuePair<string, Type>[] res = UtilityRoleResource.GetEffectResPath(m_iReadyEffect);
        if (res != null)
        {
            resources.AddRange(res);
        }
        res = UtilityRoleResource.GetEffectResPath(this.m_iShootEffect);
        if (res != null)
        {
            resources.AddRange(res);
        }
        res = UtilityRoleResource.GetEffectResPath(this.m_iBoomEffect);
        if (res != null)
        {
            resources.AddRange(res);
        }
        return resources.ToArray();
    }

    /// <summary>
    /// The order here must match Read exactly. If m_lstValue is shorter than m_lstValueScope, an
    /// empty string is written for the missing slot, and Read then adds no entry for it.
    /// m_lstValueScope must hold at least SKILL_VALUE_COUNT entries.
    /// </summary>
    override public void Write(UnityUtility.CSerializer cs)
    {
        base.Write(cs);
        for (int i = 0; i < SKILL_VALUE_COUNT; ++i)
        {
            cs.Write(m_lstValueScope[i]);
            string strValue = i < m_lstValue.Count ? UnityUtility.UtilityFunction.AnalyticalIntValue(m_lstValue[i]) : "";
            cs.Write(strValue);
        }
        cs.Write(this.m_iAnimation);
        cs.Write(this.m_fAnimationSpeed);
        cs.Write(this.m_strReadyEffectPart);
        cs.Write(this.m_fOffsetTime);
        cs.Write(this.m_vecOffsetPos);
        cs.Write(this.m_iReadyEffect);
        cs.Write(this.m_fBreakTime);
        cs.Write(this.m_strShootEffectPart);
        cs.Write(this.m_iShootEffect);
        cs.Write(this.m_iBoomEffect);
        cs.Write(this.m_fSpeed);
        cs.Write(this.m_iBuffId);
        cs.Write(this.m_vecPos);
    }

    override public void Read(UnityUtility.CSerializer cs)
    {
        base.Read(cs);
        // Both lists are cleared first so a re-read does not append to old values; a value string
        // that parses to an empty list is not added, so m_lstValue can end shorter than
        // m_lstValueScope.
        m_lstValue.Clear();
        m_lstValueScope.Clear();
        for (int i = 0; i < SKILL_VALUE_COUNT; ++i)
        {
            m_lstValueScope.Add(cs.ReadFloat());
            string strValue = cs.ReadStr();
            List<List<int>> lstValue = UnityUtility.UtilityFunction.AnalyticalStringValue(strValue);
            if (lstValue.Count > 0)
            {
                m_lstValue.Add(lstValue);
            }
        }
        this.m_iAnimation = cs.ReadInt32();
        this.m_fAnimationSpeed = cs.ReadFloat();
        this.m_strReadyEffectPart = cs.ReadStr();
        this.m_fOffsetTime = cs.ReadFloat();
        this.m_vecOffsetPos = cs.ReadVector3();
        this.m_iReadyEffect = cs.ReadInt32();
        this.m_fBreakTime = cs.ReadFloat();
        this.m_strShootEffectPart = cs.ReadStr();
        this.m_iShootEffect = cs.ReadInt32();
        this.m_iBoomEffect = cs.ReadInt32();
        this.m_fSpeed = cs.ReadFloat();
        this.m_iBuffId = cs.ReadInt32();
        this.m_vecPos = cs.ReadVector3();
    }

    /// <summary>
    /// Same field order as Read, but each vector takes three entries. After the base fields it
    /// consumes 2 entries per value slot and 17 more, so with SKILL_VALUE_COUNT of 1 the index
    /// moves by 19; a short list or a non-numeric entry throws.
    /// </summary>
    override public void TextRead(List<string> infoList, ref int index)
    {
        base.TextRead(infoList, ref index);
        m_lstValue.Clear();
        m_lstValueScope.Clear();
        float x;
        float y;
        float z;
        for (int i = 0; i < SKILL_VALUE_COUNT; ++i)
        {
            m_lstValueScope.Add(System.Convert.ToSingle(infoList[index++]));
            string strValue = infoList[index++];
            List<List<int>> lstValue = UnityUtility.UtilityFunction.AnalyticalStringValue(strValue);
            if (lstValue.Count > 0)
            {
                m_lstValue.Add(lstValue);
            }
        }
        m_iAnimation = System.Convert.ToInt32(infoList[index++]);
        m_fAnimationSpeed = System.Convert.ToSingle(infoList[index++]);
        m_strReadyEffectPart = infoList[index++];
        m_fOffsetTime = System.Convert.ToSingle(infoList[index++]);
        x = System.Convert.ToSingle(infoList[index++]);
        y = System.Convert.ToSingle(infoList[index++]);
        z = System.Convert.ToSingle(infoList[index++]);
        m_vecOffsetPos = new Vector3(x, y, z);
        m_iReadyEffect = System.Convert.ToInt32(infoList[index++]);
        m_fBreakTime = System.Convert.ToSingle(infoList[index++]);
        m_strShootEffectPart = infoList[index++];
        m_iShootEffect = System.Convert.ToInt32(infoList[index++]);
        m_iBoomEffect = System.Convert.ToInt32(infoList[index++]);
        m_fSpeed = System.Convert.ToSingle(infoList[index++]);
        m_iBuffId = System.Convert.ToInt32(infoList[index++]);
        x = System.Convert.ToSingle(infoList[index++]);
        y = System.Convert.ToSingle(infoList[index++]);
        z = System.Convert.ToSingle(infoList[index++]);
        m_vecPos = new Vector3(x, y, z);
    }

    /// <summary>
    /// Each cast runs on its own copy made by the copy constructor.
    /// </summary>
    override public CSkillBase Clone()
    {
        SkillUpdateXZLBANANA result = new SkillUpdateXZLBANANA(this);
        return result;
    }

    /// <summary>
    /// Clears the per-cast state left by a previous run.
    /// </summary>
    override public void Init(Role sourceRole, Role targetRole, Vector3 targetPos)
    {
        base.Init(sourceRole, targetRole, targetPos);
        m_bIsBreak = false;
        m_bIsOffsetTime = false;
        m_iNowEffectId = 0;
        m_bIsMonest = false;
    }

    /// <summary>
    /// Returns false once the skill has finished or the base update stops it; true keeps it running
    /// another frame.
    /// </summary>
    override public bool Update()
    {
        if (!base.Update())
        {
            return false;
        }
        switch (m_sUpdateStatus)
        {
            case (int)SKILL_STATUS.SKILL_STATUS_BEGIN:
                // The target is picked once per cast: a random point within 7 units of m_vecPos.
                m_vecShootTarget = RoleBaseFun.GetRandomPosInRadius(m_vecPos, 7);
                m_sUpdateStatus++;
                break;
            case (int)SKILL_STATUS.SKILL_STATUS_SHOOT_BEGIN:
                if (m_cSourceRole != null)
                {
                    ModAnimation modAni = (ModAnimation)m_cSourceRole.GetModule(MODULE_TYPE.MT_MOTION);
                    modAni.PlayAnimation((ACTION_INDEX)m_iAnimation, m_fAnimationSpeed);
                }
                // Timestamp from which the offset and break thresholds in the next step are
                // measured.
                m_fCreateTime = GameTime.time;
                m_sUpdateStatus++;
                break;
            case (int)SKILL_STATUS.SKILL_STATUS_SHOOT_MIDDLE:
                float fNow = GameTime.time - m_fCreateTime;
                // With m_fOffsetTime 0.5 and m_fBreakTime 1.2, the ready effect appears on the
                // first frame at or after 0.5 s, and the shot on the first frame past 1.2 s.
                if (fNow >= m_fOffsetTime && !m_bIsOffsetTime)
                {
					m_bIsOffsetTime = true;
					CEffectData cEff = Singleton<EffectTableManager>.GetInstance ().GetEffectInfo (m_iReadyEffect);
					// An effect-table type of 2 binds the ready effect to the named bone and
					// shifts it by m_vecOffsetPos; other types place it at the source position
					// with the source rotation.
					if(cEff.Type == 2)
					{
						GameObject goAddBindEffect = GetMeshObjByBone(m_cSourceRole, m_strReadyEffectPart).gameObject;
						m_iNowEffectId = SingletonMono<EffectManager>.GetInstance().AddEffectBind(m_iReadyEffect, goAddBindEffect);
						Singleton<ActorManager>.GetInstance().GetObject(m_iNowEffectId).transform.Translate(m_vecOffsetPos);
					}
					else{
						m_iNowEffectId = SingletonMono<EffectManager>.GetInstance().AddEffectFixure(m_iReadyEffect,m_cSourceRole.GetPos(), m_cSourceRole.GetTrans().rotation);
					}
                }
                if (GameTime.time - m_fCreateTime > m_fBreakTime && !m_bIsBreak)
                {
                    m_bIsBreak = true;
                    // The ready effect is removed before m_iNowEffectId is reused for the shot.
                    SingletonMono<EffectManager>.GetInstance().Delete(m_iNowEffectId);
                    CEffectData cEffecData = Singleton<EffectTableManager>.GetInstance().GetEffectInfo(m_iShootEffect);
                    // Only an effect of table type 4 is launched as a ray; otherwise an error is
                    // logged, no shot exists, and no collision callback will advance the state.
                    if (cEffecData != null && cEffecData.Type == 4)
                    {
                        Vector3 forward;
                        Vector3 vecCreatePos = GetMeshPosByBone(m_cSourceRole, m_strShootEffectPart);
						Role roleTarget = m_cTargetRole;
						// With a target role, the ray heads toward the random point chosen in
						// BEGIN; without one, it follows the source's facing. Either way it moves
						// forward at m_fSpeed.
						if (roleTarget != null) {
							forward = m_vecShootTarget - vecCreatePos;
							m_iNowEffectId = SingletonMono<EffectManager>.GetInstance ().AddEffectRay (m_iShootEffect, vecCreatePos, Quaternion.LookRotation (forward), Vector3.forward * m_fSpeed);
						} else {
							m_iNowEffectId = SingletonMono<EffectManager>.GetInstance ().AddEffectRay (this.m_iShootEffect,vecCreatePos, m_cSourceRole.GetTrans().rotation, Vector3.forward * m_fSpeed);
						}
                        // EffCollisionEnter takes over when the ray hits something.
                        Singleton<ActorManager>.GetInstance().GetObject(m_iNowEffectId).GetComponent<EffectRadial>().SetCallBackFun(EffCollisionEnter);
                        Collider collider = Singleton<ActorManager>.GetInstance().GetObject(m_iNowEffectId).GetComponent<Collider>();
                        List<Role> lsRole = SceneManager.RoleMan.GetAllyRole(m_cSourceRole);
						// The ray ignores the source's collider and every active, enabled ally
						// collider, but only when the source's own collider is present, enabled
						// and active; otherwise allies are not excluded either.
						if (m_cSourceRole.GetTrans().GetComponent<Collider>() != null
						    && m_cSourceRole.GetTrans().GetComponent<Collider>().enabled
						    && m_cSourceRole.GetTrans().gameObject.activeSelf) {
							Physics.IgnoreCollision (collider, m_cSourceRole.GetTrans ().GetComponent<Collider> ());
							foreach (Role role in lsRole) {
								Collider col = role.GetTrans ().GetComponent<Collider> ();
								if (col != null
								    && col.enabled
								    && role.GetTrans ().gameObject.activeSelf) {
									Physics.IgnoreCollision (collider, col);
								}
							}
						}
                    }
                    else
                    {
                        Debug.LogError("The Effect type is Error or there is no Effect.");
                    }
                }
                break;
            case (int)SKILL_STATUS.SKILL_STATUS_SHOOT_MIDDLE_END:
                // Reached after EffCollisionEnter advanced the status; this registers the boom
                // effect's collider callback and starts it, and it runs again every frame until
                // EffectCallBack advances or the boom effect is gone.
                EffectBase cEffect = SingletonMono<EffectManager>.GetInstance().GetEffectById(m_iNowEffectId);
                if (cEffect == null)
                {
                    m_sUpdateStatus++;
                    break;
                }
                cEffect.ColliderProperty.SetCallBack(EffectCallBack);
                cEffect.ColliderProperty.Start(null, 0);
                break;
            case (int)SKILL_STATUS.SKILL_STATUS_SHOOT_END:
                // Waits more than 3 seconds from m_fCreateTime, which EffectCallBack resets on a
                // monster hit; after a player hit, the time still counts from the animation start.
                if ((GameTime.time - m_fCreateTime) > 3)
                {
                    if(m_bIsMonest)
                    {
                        // role is the monster stored by EffectCallBack; it receives m_iBuffId plus
                        // buff 207.
                        ModBuffProperty buffProperty = (ModBuffProperty)role.GetModule(MODULE_TYPE.MT_BUFF);
                        if (buffProperty != null)
                        {
                            buffProperty.AddBuff(m_iBuffId);
                            buffProperty.AddBuff(207);
                        }
                    }
                    m_sUpdateStatus++;
                }
                break;
            case (int)SKILL_STATUS.SKILL_STATUS_END:
                return false;
        }
        return true;
    }

    /// <summary>
    /// Called by the ray on collision: deletes the ray, places the boom effect at the first contact
    /// point with no rotation, and moves Update from SHOOT_MIDDLE to SHOOT_MIDDLE_END.
    /// </summary>
    void EffCollisionEnter(int id, GameObject go, ContactPoint[] contactPoints)
    {
        SingletonMono<EffectManager>.GetInstance().Delete(id);
        m_iNowEffectId = SingletonMono<EffectManager>.GetInstance().AddEffectFixure(m_iBoomEffect, contactPoints[0].point, Quaternion.identity);
        m_sUpdateStatus++;
    }

    /// <summary>
    /// Called by the boom effect's collider, with the hit collider in arg1. A player gets
    /// m_iBuffId; a monster is hurt with the target role as source, the timer restarts, and it is
    /// flagged for buffs in SHOOT_END. Either case advances the status, while other hits do not.
    /// The boom effect is deleted whatever was hit.
    /// </summary>
    void EffectCallBack(object arg, object arg1)
    {
        Collider collider = arg1 as Collider;
        role = RoleBaseFun.GetRoleScriptFromGo(collider.gameObject);
        if (role != null && role._roleType == ROLE_TYPE.RT_PLAYER)
        {
            ModBuffProperty buffProperty = (ModBuffProperty)role.GetModule(MODULE_TYPE.MT_BUFF);
            if (buffProperty != null)
            {
                buffProperty.AddBuff(m_iBuffId);
            }
            m_sUpdateStatus++;
        }
        if(role != null && role._roleType == ROLE_TYPE.RT_MONSTER)
        {
            ModFight modFight = (ModFight)role.GetModule(MODULE_TYPE.MT_FIGHT);

            FightInfo fi = new FightInfo();
            fi._role = m_cTargetRole;
            fi._damage = -10;
            fi._fightType = (FightInfo.FightType)m_sDamageType;
            fi.hurtBev = SkillHitID;
            modFight.Hurt(fi, ACTION_INDEX.AN_SKILL_TREAD);

            m_fCreateTime = GameTime.time;
            m_bIsMonest = true;
            m_sUpdateStatus++;
        }
        SingletonMono<EffectManager>.GetInstance().Delete(m_iNowEffectId);
    }

    /// <summary>
    /// Stops collider detection on whichever effect is still current, then runs the base cleanup.
    /// </summary>
    override public void Destory()
    {
        EffectBase cEffect = SingletonMono<EffectManager>.GetInstance().GetEffectById(m_iNowEffectId);
        if (cEffect != null)
        {
            cEffect.ColliderProperty.Stop();
        }
        base.Destory();
    }
}
