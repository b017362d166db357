/*
 * Runs a multi-stage ranged skill as a status-driven state machine that Update advances once per
 * call. It switches a camera area feature, turns the caster toward the target, and plays a start
 * animation. It then loops a shooting animation, firing one projectile per loop, and after five
 * fired loops plays one final loop with a different impact handler. It restores the camera feature
 * and then ends. Configuration comes from Read or TextRead, is copied by Clone, and Init resets
 * the per-cast counters before Update starts. Projectile impacts reach EffCollisionEnter or
 * TEffCollisionEnter, which spawn an area effect whose hit callbacks apply buffs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using NS_RoleBaseFun;

public class SkillUpdateNYSHT : CSkillBase
{
    /// <summary>
    /// Status values 1 to 7 are the case labels of Update's switch.
    /// </summary>
    const short SKILL_VALUE_COUNT = 1;
    /// <summary>
    /// Status 0 has no case in Update, so while it holds, Update returns true and changes nothing.
    /// </summary>
    const short SKILL_STATUS_NONE = 0;
    const short SKILL_STATUS_BEGIN = 1;
    const short SKILL_STATUS_SHOOT_BEGIN = 2;
    const short SKILL_STATUS_SHOOT_MIDDLE = 3;
    const short SKILL_STATUS_SHOOT_MIDDLE_TWO = 4;
    const short SKILL_STATUS_SHOOT_MIDDLE_TWO_END = 5;
    const short SKILL_STATUS_SHOOT_END = 6;
    const short SKILL_STATUS_END = 7;

    int m_iAnimation;
    float m_fAnimationSpeed;

    string m_strReadyEffectPart;
    int m_iReadyEffect;

    float m_fBreakTime;
    string m_strShootEffectPart;

    float m_fOffsetTime;
    Vector3 m_vecOffsetPos;

    int m_iShootEffect;
    int m_iBoomEffect;
    float m_fSpeed;

    int m_iBuffId;

    int m_iAreaId;
    int m_iFaetureId;
    int m_iInitalId;

    /// <summary>
    /// Makes sure a loop fires at most one projectile; it is set when the shot fires and cleared
    /// only when the animation loop ends.
    /// </summary>
    bool m_bIsBreak;
    int m_iNowEffectId;
    /// <summary>
    /// Aim point for the next projectile: 1.6 above the target's position when a loop starts, then
    /// lowered to 0.6 above once IsPos is set.
    /// </summary>
    Vector3 m_vecShootTarget;
    GameObject Go;

    /// <summary>
    /// Sets targeting to the caster's own position, single-target range, and idle as the state to
    /// return to when the skill stops.
    /// </summary>
    public SkillUpdateNYSHT()
    {
        m_sTargetType = (SKILL_TARGET_TYPE.enTSelfPos);
        m_sRangeType = (SKILL_RANGE_TYPE.SRT_SINGLE);
        m_sStopAnimateState = (short)ACTION_INDEX.AN_IDLE;
    }

    /// <summary>
    /// Copies only configuration values; runtime fields such as m_bIsBreak, count and fca are left
    /// at defaults and set later by Init and Update.
    /// </summary>
    public SkillUpdateNYSHT(SkillUpdateNYSHT sur)
        : base(sur)
    {
        m_iAnimation = sur.m_iAnimation;
        m_fAnimationSpeed = sur.m_fAnimationSpeed;
        m_strReadyEffectPart = sur.m_strReadyEffectPart;
        m_fOffsetTime = sur.m_fOffsetTime;
        m_iReadyEffect = sur.m_iReadyEffect;
        m_fBreakTime = sur.m_fBreakTime;
        m_strShootEffectPart = sur.m_strShootEffectPart;
        m_vecOffsetPos = sur.m_vecOffsetPos;
        m_iShootEffect = sur.m_iShootEffect;
        m_iBoomEffect = sur.m_iBoomEffect;
        m_fSpeed = sur.m_fSpeed;
        m_iBuffId = sur.m_iBuffId;
        m_iAreaId = sur.m_iAreaId;
        m_iFaetureId = sur.m_iFaetureId;
        m_iInitalId = sur.m_iInitalId;
    }

    /// <summary>
    /// Gathers base resources plus the ready, shoot and boom effect resources so they can be loaded
    /// before casting; any effect that yields a null array is skipped.
    /// </summary>
    public override KeyValuePair<string, Type>[] GetRes()
    {
        List<KeyValuePair<string, Type>> listRes = new List<KeyValuePair<string, Type>>();
        if (base.GetRes() != null)
        {
            listRes.AddRange(base.GetRes());
        }
        KeyValuePair<String, System.Type>[] readyEffect = UtilityRoleResource.GetEffectResPath(m_iReadyEffect);
        if (readyEffect != null)
        {
            listRes.AddRange(readyEffect);
        }

        KeyValuePair<String, System.Type>[] shootEffect = UtilityRoleResource.GetEffectResPath(m_iShootEffect);
        if (shootEffect != null)
        {
            listRes.AddRange(shootEffect);
        }

        KeyValuePair<String, System.Type>[] boomEffect = UtilityRoleResource.GetEffectResPath(m_iBoomEffect);
        if (boomEffect != null)
        {
            listRes.AddRange(boomEffect);
        }

        return listRes.ToArray();
    }

    /// <summary>
    /// Field order here must match Read exactly, because the serializer stream carries no field
    /// names.
    /// </summary>
    public override void Write(UnityUtility.CSerializer cs)
    {
        base.Write(cs);

        for (int i = 0; i < SKILL_VALUE_COUNT; ++i)
        {
            cs.Write(m_lstValueScope[i]);
            String strValue = UnityUtility.UtilityFunction.AnalyticalIntValue(m_lstValue[i]);
            cs.Write(strValue);
        }
        cs.Write(m_iAnimation);
        cs.Write(m_fAnimationSpeed);
        cs.Write(m_strReadyEffectPart);
        cs.Write(m_fOffsetTime);
        cs.Write(m_vecOffsetPos);
        cs.Write(m_iReadyEffect);
        cs.Write(m_fBreakTime);
        cs.Write(m_strShootEffectPart);
        cs.Write(m_iShootEffect);
        cs.Write(m_iBoomEffect);
        cs.Write(m_fSpeed);
        cs.Write(m_iBuffId);
        cs.Write(m_iAreaId);
        cs.Write(m_iFaetureId);
        cs.Write(m_iInitalId);
    }

    /// <summary>
    /// Clears both value lists before reading, so repeated reads do not append; the value loop runs
    /// SKILL_VALUE_COUNT (1) times.
    /// </summary>
    public override void Read(UnityUtility.CSerializer cs)
    {
        base.Read(cs);

        m_lstValue.Clear();
        m_lstValueScope.Clear();
        for (int i = 0; i < SKILL_VALUE_COUNT; ++i)
        {
            m_lstValueScope.Add(cs.ReadFloat());
            String strValue = cs.ReadStr();
            List<List<int>> valueList = UnityUtility.UtilityFunction.AnalyticalStringValue(strValue);
            // An empty parse adds nothing to m_lstValue, so its count can end up below
            // m_lstValueScope's.
            if (valueList.Count > 0)
            {
                m_lstValue.Add(valueList);
            }
        }
        m_iAnimation = cs.ReadInt32();
        m_fAnimationSpeed = cs.ReadFloat();
        m_strReadyEffectPart = cs.ReadStr();
        m_fOffsetTime = cs.ReadFloat();
        m_vecOffsetPos = cs.ReadVector3();
        m_iReadyEffect = cs.ReadInt32();
        m_fBreakTime = cs.ReadFloat();
        m_strShootEffectPart = cs.ReadStr();
        m_iShootEffect = cs.ReadInt32();
        m_iBoomEffect = cs.ReadInt32();
        m_fSpeed = cs.ReadFloat();
        m_iBuffId = cs.ReadInt32();
        m_iAreaId = cs.ReadInt32();
        m_iFaetureId = cs.ReadInt32();
        m_iInitalId = cs.ReadInt32();
    }

    /// <summary>
    /// Consumes 19 entries after the base ones, with the offset vector split into three separate x,
    /// y, z entries, and leaves index just past the last one for the next reader.
    /// </summary>
    public override void TextRead(List<string> infoList, ref int index)
    {
        base.TextRead(infoList, ref index);

        m_lstValue.Clear();
        m_lstValueScope.Clear();
        for (int i = 0; i < SKILL_VALUE_COUNT; ++i)
        {
            m_lstValueScope.Add(Convert.ToSingle(infoList[index++]));
            string strValue = infoList[index++];
            List<List<int>> valueList = UnityUtility.UtilityFunction.AnalyticalStringValue(strValue);
            if (valueList.Count > 0)
            {
                m_lstValue.Add(valueList);
            }
        }
        m_iAnimation = Convert.ToInt32(infoList[index++]);
        m_fAnimationSpeed = Convert.ToSingle(infoList[index++]);
        m_strReadyEffectPart = infoList[index++];
        m_fOffsetTime = Convert.ToSingle(infoList[index++]);
        float x = Convert.ToSingle(infoList[index++]);
        float y = Convert.ToSingle(infoList[index++]);
        float z = Convert.ToSingle(infoList[index++]);
        m_vecOffsetPos = new Vector3(x, y, z);
        m_iReadyEffect = Convert.ToInt32(infoList[index++]);
        m_fBreakTime = Convert.ToSingle(infoList[index++]);
        m_strShootEffectPart = infoList[index++];
        m_iShootEffect = Convert.ToInt32(infoList[index++]);
        m_iBoomEffect = Convert.ToInt32(infoList[index++]);
        m_fSpeed = Convert.ToSingle(infoList[index++]);
        m_iBuffId = Convert.ToInt32(infoList[index++]);
        m_iAreaId = Convert.ToInt32(infoList[index++]);
        m_iFaetureId = Convert.ToInt32(infoList[index++]);
        m_iInitalId = Convert.ToInt32(infoList[index++]);
    }

    /// <summary>
    /// Builds a fresh instance through the copy constructor, so each cast gets its own runtime
    /// state.
    /// </summary>
    public override CSkillBase Clone()
    {
        SkillUpdateNYSHT result = new SkillUpdateNYSHT(this);
        return result;
    }

    /// <summary>
    /// Resets the loop counter and per-loop flags so a reused instance starts firing from zero; the
    /// camera area is looked up again later in the BEGIN status.
    /// </summary>
    public override void Init(Role sourceRole, Role targetRole, Vector3 targetPos)
    {
        base.Init(sourceRole, targetRole, targetPos);
        m_bIsBreak = false;
        m_iNowEffectId = 0;
        count = 0;
        IsPos = false;
    }
	
	/// <summary>
	/// Time the current animation loop started, measured against m_fBreakTime to decide when the
	/// shot fires.
	/// </summary>
	float m_fBTime;
	/// <summary>
	/// Number of loops in SHOOT_MIDDLE that actually fired a projectile; it decides whether to loop
	/// again or move on.
	/// </summary>
	int count;
	int m_iEffId;
	/// <summary>
	/// Set once per loop when the aim is refreshed after 0.5 seconds, so the re-aim happens only
	/// once.
	/// </summary>
	bool IsPos;
	/// <summary>
	/// Stored in BEGIN and reused in SHOOT_END to apply m_iInitalId, so both calls use the same
	/// camera area.
	/// </summary>
	FightCameraArea fca;

    /// <summary>
    /// Returns false to end the skill, either because base.Update refused or because the END status
    /// is reached; every other status returns true, including unmatched values.
    /// </summary>
    public override bool Update()
    {
        if (!base.Update())
        {
            return false;
        }
        ModAnimation modAnimation = (ModAnimation)m_cSourceRole.GetModule(MODULE_TYPE.MT_MOTION);
		switch (m_sUpdateStatus)
        {
            case SKILL_STATUS_BEGIN:
            {
                fca = BroadcastManager.Instance.GetArea(m_iAreaId);
                if (fca != null)
                {
                    fca.ApplyFeature(m_iFaetureId, null);
                }
                else
                {
                    Debug.LogWarning("*****can't find  Camera  AreaId");
                }
                // Copying the target's height onto the caster's height makes LookAt turn the
                // caster only around the vertical axis.
                Role role = m_cTargetRole;
                if (role != null)
                {
                    Vector3 targetPos = role.GetPos();
                    targetPos.y = m_cSourceRole.GetPos().y;
                    m_cSourceRole.GetTrans().transform.LookAt(targetPos);
                }
                else
                {
                    m_vecShootTarget = Vector3.zero;
                }
                modAnimation.PlayAnimation(ACTION_INDEX.AN_SKILL_TREAD_START);
                ++m_sUpdateStatus;
            }
            break;
            // Waits until the start animation stops before beginning a shooting loop; SHOOT_MIDDLE
            // also drops back here for each repeat loop, where it passes at once unless the start
            // animation is still playing.
            case SKILL_STATUS_SHOOT_BEGIN:
                if (!modAnimation.IsPlaying(ACTION_INDEX.AN_SKILL_TREAD_START))
                {
                    if (m_cSourceRole != null)
                    {
                        modAnimation.PlayAnimation((ACTION_INDEX)m_iAnimation, m_fAnimationSpeed);
                        SingletonMono<EffectManager>.GetInstance().AddEffectBind(m_iReadyEffect, m_cSourceRole.GetTrans().gameObject);
                    }
                    if (m_cTargetRole != null)
                    {
                        m_vecShootTarget = m_cTargetRole.GetPos() + new Vector3(0, 1.6f, 0); 
                    }
                    // Both timers restart together: m_fCreateTime gates the 0.5 second re-aim and
                    // m_fBTime gates the shot.
                    m_fCreateTime = GameTime.time;
					m_fBTime = GameTime.time;
                    ++m_sUpdateStatus;
                }
                break;
            case SKILL_STATUS_SHOOT_MIDDLE: 
					
					// Example: with m_fBreakTime at 0.3 the shot fires before this re-aim and
					// flies at the 1.6-high point; with 0.8 the aim drops to 0.6 and the caster
					// faces the target before firing.
					if(GameTime.time -m_fCreateTime > 0.5f && !IsPos && m_cTargetRole != null)
					{
						IsPos = true;
						m_vecShootTarget = m_cTargetRole.GetPos() + new Vector3(0, 0.6f, 0); 
						m_cSourceRole.GetTrans().transform.LookAt(new Vector3(m_cTargetRole.GetPos().x,m_cSourceRole.GetPos().y, m_cTargetRole.GetPos().z));
					}
                    if (GameTime.time - m_fBTime > m_fBreakTime && !m_bIsBreak)
                    {
                        m_bIsBreak = true;
						// count rises only in a loop that reached the break time before its
						// animation ended.
						count ++;
                        CEffectData tempEffect = Singleton<EffectTableManager>.GetInstance().GetEffectInfo(m_iShootEffect);
                        // Only shoot effects whose table entry has Type equal to 4 are spawned;
                        // any other entry, or a missing one, is logged.
                        if (tempEffect != null && tempEffect.Type == 4)
                        {
                            //获取弹道起始位置
                            Vector3 ShootStartPos = GetMeshPosByBone(m_cSourceRole, m_strShootEffectPart);
                            //弹道朝向计算
                            Role tempRole = m_cTargetRole;
                            if (tempRole != null)
                            {
                                // The projectile starts at the bone named by m_strShootEffectPart
                                // and is rotated to face m_vecShootTarget.
                                Vector3 targetdir = m_vecShootTarget - ShootStartPos;
                                m_iNowEffectId = SingletonMono<EffectManager>.GetInstance().AddEffectRay(m_iShootEffect, ShootStartPos, Quaternion.LookRotation(targetdir), Vector3.forward * m_fSpeed);
                            // Without a target no projectile is spawned and nothing is attached.
                            Singleton<ActorManager>.GetInstance().GetObject(m_iNowEffectId).GetComponent<EffectRadial>().SetCallBackFun(EffCollisionEnter);
                            // The projectile is made to pass through the caster and every active
                            // ally with an enabled collider, but only when the caster's own
                            // collider is present, enabled and active.
                            Collider effectCollider = Singleton<ActorManager>.GetInstance().GetObject(m_iNowEffectId).GetComponent<Collider>();
                            List<Role> allyRoleList = SceneManager.RoleMan.GetAllyRole(m_cSourceRole);
                            if (m_cSourceRole.GetTrans().GetComponent<Collider>() != null && m_cSourceRole.GetTrans().GetComponent<Collider>().enabled && m_cSourceRole.GetTrans().gameObject.activeSelf)
                            {
                                Physics.IgnoreCollision(effectCollider, m_cSourceRole.GetTrans().GetComponent<Collider>());
                                foreach (Role r in allyRoleList)
                                {
                                    Collider temp = r.GetTrans().GetComponent<Collider>();
                                    if (temp != null && temp.enabled && r.GetTrans().gameObject.activeSelf)
                                    {
                                        Physics.IgnoreCollision(effectCollider, temp);
                                    }
                                }
                            }
                            }
                        }
                        else
                        {
                            Debug.LogError("The Effect type is Error or there is no Effect." + (tempEffect != null ? tempEffect.Name : string.Empty));
                        }
                    }
                    // When a loop's animation ends, the per-loop flags are cleared. Example: after
                    // the fifth fired loop count is 5, so status moves to SHOOT_MIDDLE_TWO instead
                    // of back to SHOOT_BEGIN.
                    if (!modAnimation.IsPlaying((ACTION_INDEX)m_iAnimation))
                    {
						if(count < 5)
						{
						   	IsPos =false;
							m_bIsBreak = false;
							--m_sUpdateStatus;
						}else{
							IsPos =false;
							m_bIsBreak = false;
							++m_sUpdateStatus;
						}
                    }
				break;
            // Starts the final loop at once without checking the start animation, using the same
            // timers and aim as SHOOT_BEGIN.
            case SKILL_STATUS_SHOOT_MIDDLE_TWO:
                modAnimation.PlayAnimation((ACTION_INDEX)m_iAnimation, m_fAnimationSpeed);
				SingletonMono<EffectManager>.GetInstance().AddEffectBind(m_iReadyEffect, m_cSourceRole.GetTrans().gameObject);
                if (m_cTargetRole != null)
                {
                    m_vecShootTarget = m_cTargetRole.GetPos() + new Vector3(0, 1.6f, 0); 
                }
                m_fCreateTime = GameTime.time;
				m_fBTime = GameTime.time;
                ++m_sUpdateStatus;
                break;
			
			// Same aim and fire timing as SHOOT_MIDDLE, but it does not count shots, it binds
			// TEffCollisionEnter, and it advances when the animation ends instead of looping.
			case SKILL_STATUS_SHOOT_MIDDLE_TWO_END: 
					
					if(GameTime.time -m_fCreateTime > 0.5f && !IsPos && m_cTargetRole != null)
					{
						IsPos = true;
						m_vecShootTarget = m_cTargetRole.GetPos() + new Vector3(0, 0.6f, 0); 
						m_cSourceRole.GetTrans().transform.LookAt(new Vector3(m_cTargetRole.GetPos().x,m_cSourceRole.GetPos().y, m_cTargetRole.GetPos().z));
					}
                    if (GameTime.time - m_fBTime > m_fBreakTime && !m_bIsBreak)
                    {
                        m_bIsBreak = true;
                        CEffectData tempEffect = Singleton<EffectTableManager>.GetInstance().GetEffectInfo(m_iShootEffect);
                        if (tempEffect != null && tempEffect.Type == 4)
                        {
                            //获取弹道起始位置
                            Vector3 ShootStartPos = GetMeshPosByBone(m_cSourceRole, m_strShootEffectPart);
                            //弹道朝向计算
                            Role tempRole = m_cTargetRole;
                            if (tempRole != null)
                            {
                                Vector3 targetdir = m_vecShootTarget - ShootStartPos;
                                m_iNowEffectId = SingletonMono<EffectManager>.GetInstance().AddEffectRay(m_iShootEffect, ShootStartPos, Quaternion.LookRotation(targetdir), Vector3.forward * m_fSpeed);
                            Singleton<ActorManager>.GetInstance().GetObject(m_iNowEffectId).GetComponent<EffectRadial>().SetCallBackFun(TEffCollisionEnter);
                            Collider effectCollider = Singleton<ActorManager>.GetInstance().GetObject(m_iNowEffectId).GetComponent<Collider>();
                            List<Role> allyRoleList = SceneManager.RoleMan.GetAllyRole(m_cSourceRole);
                            if (m_cSourceRole.GetTrans().GetComponent<Collider>() != null && m_cSourceRole.GetTrans().GetComponent<Collider>().enabled && m_cSourceRole.GetTrans().gameObject.activeSelf)
                            {
                                Physics.IgnoreCollision(effectCollider, m_cSourceRole.GetTrans().GetComponent<Collider>());
                                foreach (Role r in allyRoleList)
                                {
                                    Collider temp = r.GetTrans().GetComponent<Collider>();
                                    if (temp != null && temp.enabled && r.GetTrans().gameObject.activeSelf)
                                    {
                                        Physics.IgnoreCollision(effectCollider, temp);
                                    }
                                }
                            }
                            }
                        }
                        else
                        {
                            Debug.LogError("The Effect type is Error or there is no Effect." + (tempEffect != null ? tempEffect.Name : string.Empty));
                        }
                    }
                    if (!modAnimation.IsPlaying((ACTION_INDEX)m_iAnimation))
                    {
							++m_sUpdateStatus;
                    }
				break;
			
            // Puts the camera area back with m_iInitalId, undoing the feature applied in BEGIN.
            case SKILL_STATUS_SHOOT_END:
            {
                if (fca != null)
                {
                    fca.ApplyFeature(m_iInitalId, null);
                }
                else
                {
                    Debug.LogWarning("** FightCameraArea  is  Null**");
                }
                ++m_sUpdateStatus;
            }
            break;
            // Returning false here is the only exit this class itself takes.
            case SKILL_STATUS_END:
                return false;
        }
        return true;
    }

    /// <summary>
    /// Impact handler for the looped shots: it removes the projectile by id, then spawns the boom
    /// effect where the projectile hit.
    /// </summary>
    void EffCollisionEnter(int id, GameObject go , ContactPoint[] contactPoints)
    {
        SingletonMono<EffectManager>.GetInstance().Delete(id);
        // The boom uses the first contact's x and z with the current target's height, so it needs
        // at least one contact point and a target at hit time.
        m_iEffId = SingletonMono<EffectManager>.GetInstance().AddEffectFixure(m_iBoomEffect, new Vector3(contactPoints[0].point.x, m_cTargetRole.GetPos().y, contactPoints[0].point.z), m_cSourceRole.GetTrans().rotation);
        // Each boom gets its own collider check with SmallHitEnter, so roles caught in the area
        // are handled separately from the directly hit role below.
        ColliderCheckObject temp1 = Singleton<ActorManager>.GetInstance().GetObject(m_iEffId).GetComponentInChildren<ColliderCheckObject>();
        temp1.OnHitEnter = SmallHitEnter;
        temp1.OpenCheck();
        Role tempRole = RoleBaseFun.GetRoleScriptFromGo(go);
        if (tempRole == null)
            return;
        // The directly hit role receives m_iBuffId only if its role type differs from the
        // caster's, the id is nonzero, and it does not already carry that buff.
        if (tempRole._roleType != m_cSourceRole._roleType)
        {
            if (m_iBuffId != 0)
            {
                ModBuffProperty buff = (ModBuffProperty)tempRole.GetModule(MODULE_TYPE.MT_BUFF);
                if (buff != null && !buff.ContainBuff(m_iBuffId))
                {
                    buff.AddBuff(m_iBuffId);
                }
            }
        }
    }

    /// <summary>
    /// Impact handler for the final shot; it matches EffCollisionEnter except that it spawns effect
    /// 582 instead of m_iBoomEffect and hooks HitEnter to the area check.
    /// </summary>
    void TEffCollisionEnter(int id, GameObject go, ContactPoint[] contactPoints)
    {
        SingletonMono<EffectManager>.GetInstance().Delete(id);
        m_iEffId = SingletonMono<EffectManager>.GetInstance().AddEffectFixure(582, new Vector3(contactPoints[0].point.x, m_cTargetRole.GetPos().y, contactPoints[0].point.z), m_cSourceRole.GetTrans().rotation);
        ColliderCheckObject temp1 = Singleton<ActorManager>.GetInstance().GetObject(m_iEffId).GetComponentInChildren<ColliderCheckObject>();
        temp1.OnHitEnter = HitEnter;
        temp1.OpenCheck();
        Role tempRole = RoleBaseFun.GetRoleScriptFromGo(go);
        if (tempRole == null)
            return;
        if (tempRole._roleType != m_cSourceRole._roleType)
        {
            if (m_iBuffId != 0)
            {
                ModBuffProperty buff = (ModBuffProperty)tempRole.GetModule(MODULE_TYPE.MT_BUFF);
                if (buff != null && !buff.ContainBuff(m_iBuffId))
                {
                    buff.AddBuff(m_iBuffId);
                }
            }
        }
    }

    /// <summary>
    /// Adds m_iBuffId to any role the final shot's area touches, with no role type or zero-id
    /// check; an existing copy of the buff is not added again.
    /// </summary>
    void HitEnter(object sender, HitEventArgs hea)
    {
        Collider collider = hea.collider;
        Role tempRole = RoleBaseFun.GetRoleScriptFromGo(collider.gameObject);
        if (tempRole != null)
        {
            ModBuffProperty buff = (ModBuffProperty)tempRole.GetModule(MODULE_TYPE.MT_BUFF);
            if (buff != null && !buff.ContainBuff(m_iBuffId))
            {
                buff.AddBuff(m_iBuffId);
            }
        }
    }

    /// <summary>
    /// Adds buff 264 to roles in a looped shot's area whose role type differs from the caster's,
    /// skipping any that already carry it.
    /// </summary>
    void SmallHitEnter(object sender, HitEventArgs hea)
    {
        Collider collider = hea.collider;
        Role tempRole = RoleBaseFun.GetRoleScriptFromGo(collider.gameObject);
        if (tempRole != null && (tempRole._roleType != m_cSourceRole._roleType))
        {
            ModBuffProperty buff = (ModBuffProperty)tempRole.GetModule(MODULE_TYPE.MT_BUFF);
            if (buff != null && !buff.ContainBuff(264))
            {
                buff.AddBuff(264);
            }
        }
    }

    /// <summary>
    /// Adds nothing beyond the base cleanup.
    /// </summary>
    public override void Destory()
    {
        base.Destory();
    }
}
