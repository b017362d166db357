/*
 * Runs a timed area-damage skill: it switches a camera area feature, plays an animation, places an
 * effect whose child collider detects hits, optionally shakes the camera, and restores the camera
 * when the animation stops. Init builds the damage record in m_harm from the configured values and
 * resets the per-cast flags, so it must run before Update. In the shoot-middle state, placing the
 * effect, shaking and opening the collider each fire at most once, each gated by its own flag and
 * timer; HitEnter then adds every hit HurtGameObject to m_harm. Destory stops the role's collider
 * module and detaches the handler.
 */
using System;
using System.Collections.Generic;

public class SkillUpdateYHXSCJB : CSkillBase
{
	//技能状态
	const short SKILL_STATUS_NONE = 0;
	const short SKILL_STATUS_BEGIN = 1;
	const short SKILL_STATUS_SHOOT_BEGIN = 2;
	const short SKILL_STATUS_SHOOT_MIDDLE = 3;
	const short SKILL_STATUS_SHOOT_END = 4;
	const short SKILL_STATUS_END = 5;

	//动作id
	int m_iAnimation;
    //动作播放速度
    float m_fAnimationSpeed;
	//震屏id
	int m_iShakeId;
	float m_fSCTime;//时间
	float m_fBreakTime;

	//特效1
	int m_iEffectId;
	//特效时间
	float m_fEffBreakTime;
	//特效部位
	string m_strEffectPart;
    //是否震动相机
    bool m_bIsShakeCamera;

	/// <summary>
	/// Despite the names, these three hold single values, not lists; m_fHitTime and m_fEndTime
	/// are only stored and serialised here.
	/// </summary>
	float m_fHitTime;
	float m_fEndTime;
	//伤害值
	float m_fHurtValue;
	int m_iHitAnimation;
	int m_iAreaId;
	int m_iFaetureId;
	int m_iInitalId;

	/// <summary>
	/// Actor id returned when the effect is placed, used to find the effect's ColliderCheckObject.
	/// </summary>
	int m_iNowEffectId = 0;
	/// <summary>
	/// One-shot flags for the effect, the collider opening and the shake within a cast; Init resets
	/// all three.
	/// </summary>
	bool m_bIsEffect = false;
	bool m_bIsColl = false;
	bool m_bIsShake = false;


	HarmOnce m_harm = new HarmOnce();
	/// <summary>
	/// Collider found on the placed effect; it stays null when m_iEffectId is 0, which skips
	/// collision and the collider cleanup steps.
	/// </summary>
	ColliderCheckObject m_collider;
	List<UnityEngine.Vector3> listEffPos = new List<UnityEngine.Vector3>();

	FightCameraArea fca;
	
    public SkillUpdateYHXSCJB()
        : base()
    {
        m_sTargetType = (short)TARGET_TYPE.TT_MONSTER;
        m_sRangeType = (short)RANGE_TYPE.RT_HURT_CIRCLE;
        m_sStopAnimateState = (short)GAMECHARACTER_NPCAISTATE.STAY_ON_GROUND;
    }

	public SkillUpdateYHXSCJB(SkillUpdateYHXSCJB suec)
        : base(suec)
    {
		m_iAnimation = suec.m_iAnimation;
        m_fAnimationSpeed = suec.m_fAnimationSpeed;
		m_iEffectId = suec.m_iEffectId;
		m_fEffBreakTime = suec.m_fEffBreakTime;
		m_strEffectPart=suec.m_strEffectPart;
        m_bIsShakeCamera = suec.m_bIsShakeCamera;

		m_iShakeId = suec.m_iShakeId;
		m_fHitTime = suec.m_fHitTime;
		m_fEndTime = suec.m_fEndTime;
		m_fHurtValue = suec.m_fHurtValue;
		m_iHitAnimation = suec.m_iHitAnimation;
		m_iAreaId = suec.m_iAreaId;
		m_iFaetureId = suec.m_iFaetureId;
		m_iInitalId = suec.m_iInitalId;
	}

    //获取技能需要缓存的资源
    public override KeyValuePair<string, Type>[] GetRes()
    {
		List<KeyValuePair<string, Type>> lSkill = new List<KeyValuePair<string, Type>>();
		if( base.GetRes() != null)
		{
			lSkill.AddRange(base.GetRes());
		}

		//动作动画特效资源
		//技能特效
		KeyValuePair<string, Type>[] aEffect = UtilityRoleResource.GetEffectResPath(m_iEffectId);
		if (aEffect != null)
		{
            lSkill.AddRange(aEffect);
		}
		return lSkill.ToArray();
    }

    public override CSkillBase Clone()
    {
		SkillUpdateYHXSCJB cSkill = new SkillUpdateYHXSCJB(this);
		return cSkill;
	}

	public override void Init(Role sourceRole, Role targetRole, UnityEngine.Vector3 targetPos)
    {
		base.Init(sourceRole, targetRole, targetPos);
		m_iNowEffectId = 0;
		m_bIsEffect = false;
		m_bIsColl = false;
		m_bIsShake = false;
		listEffPos.Clear();
		// The damage is stored negated, so a hurt value of 150 becomes -150; the attack point is
		// the caster's position at Init, not at the moment of a hit.
		FightInfo info = new FightInfo();
		info._role = m_cSourceRole;
		info._damage = m_fHurtValue * (-1);
		info.hurtBev = m_iHitAnimation;
		info.attackPoint = m_cSourceRole.GetPos();
		info._fightType = (FightInfo.FightType)m_sDamageType;
		info.hurtBev = m_iHitAnimation;
		m_harm.SetHarmInfo(info);
    }

    public override void Write(UnityUtility.CSerializer cs)
    {
		base.Write(cs);
		cs.Write(m_iAnimation);
        cs.Write(m_fAnimationSpeed);
		cs.Write(m_iEffectId);
		cs.Write(m_fEffBreakTime);
		cs.Write(m_strEffectPart);
        cs.Write(m_bIsShakeCamera);

		cs.Write(m_iShakeId);
		cs.Write(m_fHitTime);
		cs.Write(m_fEndTime);
		cs.Write(m_fHurtValue);
		cs.Write(m_iHitAnimation);
		cs.Write(m_iAreaId);
		cs.Write(m_iFaetureId);
		cs.Write(m_iInitalId);
    }

    /// <summary>
    /// Field order must match Write exactly, including the string effect part and the bool shake
    /// flag.
    /// </summary>
    public override void Read(UnityUtility.CSerializer cs)
    {
		base.Read(cs);
		m_iAnimation = cs.ReadInt32();
        m_fAnimationSpeed = cs.ReadFloat();
		m_iEffectId = cs.ReadInt32();
		m_fEffBreakTime = cs.ReadFloat();
		m_strEffectPart = cs.ReadStr();
        m_bIsShakeCamera = cs.ReadBool();

		m_iShakeId = cs.ReadInt32();
		m_fHitTime = cs.ReadFloat();
		m_fEndTime = cs.ReadFloat();
		m_fHurtValue = cs.ReadFloat();
		m_iHitAnimation = cs.ReadInt32();
		m_iAreaId = cs.ReadInt32();
		m_iFaetureId = cs.ReadInt32();
		m_iInitalId = cs.ReadInt32();
    }

    public override void TextRead(List<string> infoList, ref int index)
    {
		base.TextRead(infoList, ref index);
		
        m_iAnimation = System.Convert.ToInt32(infoList[index++]);
        m_fAnimationSpeed = System.Convert.ToSingle(infoList[index++]);
		m_iEffectId = System.Convert.ToInt32(infoList[index++]);
		m_fEffBreakTime = System.Convert.ToSingle(infoList[index++]);
		m_strEffectPart = infoList[index++];
        // Convert.ToBoolean accepts only "True" or "False" in any letter case; other text throws a
        // FormatException.
        m_bIsShakeCamera = System.Convert.ToBoolean(infoList[index++]);

		m_iShakeId = System.Convert.ToInt32(infoList[index++]);
		m_fHitTime = System.Convert.ToSingle(infoList[index++]);
		m_fEndTime = System.Convert.ToSingle(infoList[index++]);
		m_fHurtValue = System.Convert.ToSingle(infoList[index++]);
		m_iHitAnimation = System.Convert.ToInt32(infoList[index++]);
		m_iAreaId = System.Convert.ToInt32(infoList[index++]);
		m_iFaetureId = System.Convert.ToInt32(infoList[index++]);
		m_iInitalId = System.Convert.ToInt32(infoList[index++]);
    }
    /// <summary>
    /// 销毁
    /// </summary>
    public override void Destory()
    {
		//停止碰撞检测
		ModColliderProperty colliderModule = m_cSourceRole.GetModule(MODULE_TYPE.MT_COLLIDER) as ModColliderProperty;
		// Closes both the role's collider module and the effect's collider, and clears the handler
		// so HitEnter is not called for this skill after it ends.
		if (colliderModule != null)
		{
			colliderModule.Stop();
		}
		if (m_collider != null)
		{
			m_collider.CloseCheck();
			m_collider.OnHitEnter = null;
		}
		base.Destory();
    }
	
	/// <summary>
	/// 技能更新
	/// </summary>
	public override bool Update()
	{
		if(!base.Update())
		{
			return false;
		}
		ModAnimation anim = m_cSourceRole.GetModule(MODULE_TYPE.MT_MOTION) as ModAnimation;
		switch (m_sUpdateStatus)
		{
			case SKILL_STATUS_BEGIN:
				{
					fca = BroadcastManager.Instance.GetArea(m_iAreaId);
					if (fca != null)
					{
						fca.ApplyFeature(m_iFaetureId);
					}
					else
					{
						UnityEngine.Debug.LogWarning("*****can't find  Camera  AreaId");
					}
					m_sUpdateStatus = SKILL_STATUS_SHOOT_BEGIN;
				}
				break;
			case SKILL_STATUS_SHOOT_BEGIN:
				{
					// The animation starts here rather than in the begin state, so the timers
					// below count from this update.
					anim.PlayAnimation((ACTION_INDEX)m_iAnimation);
                    m_fCreateTime = GameTime.time;
					m_sUpdateStatus = SKILL_STATUS_SHOOT_MIDDLE;
				}
				
				break;
			case SKILL_STATUS_SHOOT_MIDDLE:
				{
					// Skipped when m_iEffectId is 0; otherwise the effect is placed at the
					// caster's position and its collider is closed at once, so nothing is hit
					// before the 2.0 mark.
					if (GameTime.time - m_fCreateTime > m_fEffBreakTime && m_bIsEffect == false && m_iEffectId != 0)
					{
						m_bIsEffect = true;
						{
							m_iNowEffectId = SingletonMono<EffectManager>.GetInstance().AddEffectFixure(m_iEffectId, m_cSourceRole.GetPos(), m_cSourceRole.GetTrans().rotation);
							m_collider = Singleton<ActorManager>.GetInstance().GetObject(m_iNowEffectId).GetComponentInChildren<ColliderCheckObject>();
							m_collider.CloseCheck();
						}
					}

					// The 1.9 and 2.0 marks count from the animation start and do not depend on
					// m_fEffBreakTime; the flag is set even when shaking is disabled, so this
					// check runs only once.
					if (GameTime.time - m_fCreateTime > 1.9f && m_bIsShake == false)
					{
                        if (m_bIsShakeCamera)
                        {
                            SingletonMono<ScreenShockController>.GetInstance().Shock(m_iShakeId);
                        }
                        m_bIsShake = true;
					}
					// Needs the collider from the effect step; with m_fEffBreakTime at 2.5, the
					// effect is placed and the collider opened in the same update just after 2.5,
					// because the effect block runs first.
					if (GameTime.time - m_fCreateTime > 2.0f && m_bIsColl == false && m_collider != null)
					{
						m_bIsColl = true;
						m_collider.OnHitEnter = new ColliderCheckHandle(HitEnter);
						m_collider.OpenCheck();
					}

					// The collider stays open until the animation stops, so targets can be added
					// over several updates.
					if (!anim.IsPlaying((ACTION_INDEX)m_iAnimation))
					{
						m_sUpdateStatus = SKILL_STATUS_SHOOT_END;
					}
				}
				
				break;
			case SKILL_STATUS_SHOOT_END:
				{
					// Restores the initial camera feature on the area found at start, then closes
					// the collider.
					if (fca != null)
					{
						fca.ApplyFeature(m_iInitalId);
					}
					else
					{
						UnityEngine.Debug.LogWarning("** FightCameraArea  is  Null**");
					}
					if (m_collider != null)
					{
						m_collider.CloseCheck();
					}
					m_sUpdateStatus = SKILL_STATUS_END;
				}
				break;
			case SKILL_STATUS_END:
				return false;
		}
		return true;
	}

    //碰撞检测
    private void HitEnter(object sender, HitEventArgs hea)
    {
        UnityEngine.Collider collider = hea.collider;
		
		// Colliders named Terrain are ignored; any other collider is added only if it carries a
		// HurtGameObject.
		if( (collider).name!="Terrain")
		{
			HurtGameObject hurtobject = collider.GetComponent<HurtGameObject>();
			if(hurtobject!=null)
			{
				m_harm.AddTarget(hurtobject);
			}
		}
	}
}
