/*
 * An enemy-targeted skill that Update drives as a small state machine. It turns the caster toward
 * the target, plays an animation and an optional ready effect, and then spawns a main effect whose
 * collider is switched on and off inside timed hit windows. Each window is a start time, an end
 * time and a hurt value, held in three parallel lists of length m_iHitCount that Read, TextRead or
 * the copy constructor fill. While a window is open, EffectCallBack applies negated damage and an
 * optional buff to each non-NPC, non-neutral role the effect collider touches. Init has to run
 * before Update, because Update indexes the per-hit flags that Init creates.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityUtility;

//-----------------------------------------------------------------
//  ¼¼ÄÜ - Ö¸¶¨·½Ïò
//-----------------------------------------------------------------
public class SkillUpdateKLSZ : CSkillBase
{
	/// <summary>
	/// These are the values of m_sUpdateStatus, and Update walks through them in order; its switch
	/// has no case for SKILL_STATUS_NONE, so at that value Update only returns true.
	/// </summary>
	const short SKILL_STATUS_NONE = 0; // ¼¼ÄÜ½øÈë
	const short SKILL_STATUS_BEGIN = 1; // ¿ªÊ¼ÊÍ·Å¼¼ÄÜ
	const short SKILL_STATUS_SHOOT_BEGIN = 2; // ÊÍ·Å¼¼ÄÜ
	const short SKILL_STATUS_SHOOT_MIDDLE = 3; // ÊÍ·Å¼¼ÄÜ
	const short SKILL_STATUS_SHOOT_END = 4; // ¼¼ÄÜ½áÊø
	const short SKILL_STATUS_END = 5; // ¼¼ÄÜµÈ´ýÍË³ö

	int m_iAnimation;
	float m_fAnimationSpeed;
	int m_iReadyEffectId;
	int m_iEffectId;
	/// <summary>
	/// Delay, measured from m_fCreateTime, before the main effect is spawned once.
	/// </summary>
	float m_fEffBreakTime;
	string m_strEffectPart;
	/// <summary>
	/// Gates a single camera shake that uses m_vecSCPosition and m_fSCTime once m_fBreakTime has
	/// passed since m_fSCCreateTime; Update clears it after shaking, so each instance shakes at
	/// most once.
	/// </summary>
	bool m_bIsShakeCamera;
	Vector3 m_vecSCPosition;
	float m_fSCTime;
	float m_fBreakTime;
	int m_iHitAnimation;
	/// <summary>
	/// Parallel per-window lists: index i gives the window's start and end, relative to
	/// m_fCreateTime, and its damage magnitude; each list must hold at least m_iHitCount entries.
	/// </summary>
	List<float> m_lstHitTime = new List<float>(); //¿ªÊ¼Ê±¼ä
	List<float> m_lstEndTime = new List<float>(); //½áÊøÊ±¼ä
	List<float> m_lstHurtValue = new List<float>();
	int m_iHitCount;
	int m_iBuffId;
	/// <summary>
	/// EffectManager id of the spawned main effect, used to look it up to start and stop its
	/// collider; Init resets it to 0.
	/// </summary>
	int m_iNowEffectId;
	/// <summary>
	/// Index of the last window that opened; EffectCallBack reads its hurt value.
	/// </summary>
	int m_iNowHitIndex;
	/// <summary>
	/// Set once the main effect has been spawned for this cast, so it is spawned only once.
	/// </summary>
	bool m_bIsEffect;
	/// <summary>
	/// Shoot start time, used as the base for the camera shake delay and for the exit check.
	/// </summary>
	float m_fSCCreateTime = 0f;
	/// <summary>
	/// Per-window flag recording that window i opened, so the collider is stopped only after
	/// windows that actually ran.
	/// </summary>
	List<bool> m_lstIsHit = new List<bool>();

	/// <summary>
	/// Default setup targets enemies in a sphere; the gameplay fields stay zero until Read or
	/// TextRead fills them.
	/// </summary>
	public SkillUpdateKLSZ()
	{
		m_sTargetType = (short)CSkillInfo.SKILL_TARGET_TYPE.STT_ENEMY;
		m_sRangeType = (short)CSkillInfo.SKILL_RANGE_TYPE.SRT_SPHERE;	//ÄÚ°üÇò
		m_sStopAnimateState = (short)Role.ANIM_STATE.ANIM_CROUCH;
	}

	/// <summary>
	/// Copies configuration only and leaves per-cast state to Init; the loop reads m_iHitCount
	/// entries from each source list, so those lists must be at least that long.
	/// </summary>
	public SkillUpdateKLSZ(SkillUpdateKLSZ susz)
		: base(susz)
	{
		m_iAnimation = susz.m_iAnimation;
		m_fAnimationSpeed = susz.m_fAnimationSpeed;
		m_iReadyEffectId = susz.m_iReadyEffectId;
		m_iEffectId = susz.m_iEffectId;
		m_fEffBreakTime = susz.m_fEffBreakTime;
		m_strEffectPart = susz.m_strEffectPart;
		m_bIsShakeCamera = susz.m_bIsShakeCamera;
		m_vecSCPosition = susz.m_vecSCPosition;
		m_fSCTime = susz.m_fSCTime;
		m_fBreakTime = susz.m_fBreakTime;
		m_iHitAnimation = susz.m_iHitAnimation;
		m_iHitCount = susz.m_iHitCount;
		m_lstEndTime.Clear();
		m_lstHitTime.Clear();
		m_lstHurtValue.Clear();
		for (int i = 0; i < m_iHitCount; ++i)
		{
			m_lstHitTime.Add(susz.m_lstHitTime[i]);
			m_lstEndTime.Add(susz.m_lstEndTime[i]);
			m_lstHurtValue.Add(susz.m_lstHurtValue[i]);
		}
		m_iBuffId = susz.m_iBuffId;
	}

	/// <summary>
	/// Gathers the resources to preload: the base ones, then those of the main effect, then those
	/// of the ready effect, skipping any lookup that returns null.
	/// </summary>
	public override KeyValuePair<string, Type>[] GetRes()
	{
		List<KeyValuePair<string, Type>> lstResPath = new List<KeyValuePair<string, Type>>();
		if (base.GetRes() != null)
		{
			lstResPath.AddRange(base.GetRes());
		}

		KeyValuePair<string, Type>[] res = UtilityRoleResource.GetEffectResPath(m_iEffectId);
		if (res != null)
		{
			lstResPath.AddRange(res);
		}

		KeyValuePair<string, Type>[] readyRes = UtilityRoleResource.GetEffectResPath(m_iReadyEffectId);
		if (readyRes != null)
		{
			lstResPath.AddRange(readyRes);
		}

		return lstResPath.ToArray();
	}

	public override CSkillBase Clone()
	{
		SkillUpdateKLSZ newSkill = new SkillUpdateKLSZ(this);
		return newSkill;
	}

	/// <summary>
	/// Resets per-cast state and fills m_lstIsHit with one false for each window.
	/// </summary>
	public override void Init(Role sourceRole, Role targetRole, Vector3 targetPos)
	{
		base.Init(sourceRole, targetRole, targetPos);
		m_iNowEffectId = 0;
		m_bIsEffect = false;
		m_fSCCreateTime = 0f;
		m_lstIsHit.Clear();
		for (int i = 0; i < m_iHitCount; ++i)
		{
			m_lstIsHit.Add(false);
		}
	}
	/// <summary>
	/// Field order must match Read exactly; after the count, the hit lists are interleaved per
	/// window, so a count of 2 writes start0, end0, hurt0, start1, end1, hurt1.
	/// </summary>
	public override void Write(CSerializer cs)
	{
		base.Write(cs);
		cs.Write(m_iAnimation);
		cs.Write(m_fAnimationSpeed);
		cs.Write(m_iReadyEffectId);
		cs.Write(m_iEffectId);
		cs.Write(m_fEffBreakTime);
		cs.Write(m_strEffectPart);
		cs.Write(m_bIsShakeCamera);
		cs.Write(m_vecSCPosition);
		cs.Write(m_fSCTime);
		cs.Write(m_fBreakTime);
		cs.Write(m_iHitAnimation);
		cs.Write(m_iHitCount);
		for (int i = 0; i < m_iHitCount; ++i)
		{
			cs.Write(m_lstHitTime[i]);
			cs.Write(m_lstEndTime[i]);
			cs.Write(m_lstHurtValue[i]);
		}
		cs.Write(m_iBuffId);
	}

	/// <summary>
	/// Clears the lists before filling them, so reading again does not append to old entries.
	/// </summary>
	public override void Read(CSerializer cs)
	{
		base.Read(cs);
		m_iAnimation = cs.ReadInt32();
		m_fAnimationSpeed = cs.ReadFloat();
		m_iReadyEffectId = cs.ReadInt32();
		m_iEffectId = cs.ReadInt32();
		m_fEffBreakTime = cs.ReadFloat();
		m_strEffectPart = cs.ReadStr();
		m_bIsShakeCamera = cs.ReadBool();
		m_vecSCPosition = cs.ReadVector3();
		m_fSCTime = cs.ReadFloat();
		m_fBreakTime = cs.ReadFloat();
		m_iHitAnimation = cs.ReadInt32();
		m_iHitCount = cs.ReadInt32();
		m_lstHitTime.Clear();
		m_lstEndTime.Clear();
		m_lstHurtValue.Clear();
		for (int i = 0; i < m_iHitCount; ++i)
		{
			m_lstHitTime.Add(cs.ReadFloat());
			m_lstEndTime.Add(cs.ReadFloat());
			m_lstHurtValue.Add(cs.ReadFloat());
		}
		m_iBuffId = cs.ReadInt32();
	}

	/// <summary>
	/// Consumes tokens from index onward and leaves index just past the last one. There are 14
	/// fixed tokens (the shake position takes three), then three per window, then the buff id, so 2
	/// windows take 14 + 6 + 1 = 21 tokens after the base class's; a token that does not parse
	/// makes Convert throw.
	/// </summary>
	public override void TextRead(List<string> infoList, ref int index)
	{
		base.TextRead(infoList, ref index);
		m_iAnimation = System.Convert.ToInt32(infoList[index++]);
		m_fAnimationSpeed = System.Convert.ToSingle(infoList[index++]);
		m_iReadyEffectId = System.Convert.ToInt32(infoList[index++]);
		m_iEffectId = System.Convert.ToInt32(infoList[index++]);
		m_fEffBreakTime = System.Convert.ToSingle(infoList[index++]);
		m_strEffectPart = infoList[index++];
		m_bIsShakeCamera = System.Convert.ToBoolean(infoList[index++]);
		float x, y, z;
		x = System.Convert.ToSingle(infoList[index++]);
		y = System.Convert.ToSingle(infoList[index++]);
		z = System.Convert.ToSingle(infoList[index++]);
		m_vecSCPosition = new Vector3(x, y, z);
		m_fSCTime = System.Convert.ToSingle(infoList[index++]);
		m_fBreakTime = System.Convert.ToSingle(infoList[index++]);
		m_iHitAnimation = System.Convert.ToInt32(infoList[index++]);
		m_iHitCount = System.Convert.ToInt32(infoList[index++]);
		m_lstHitTime.Clear();
		m_lstEndTime.Clear();
		m_lstHurtValue.Clear();
		for (int i = 0; i < m_iHitCount; ++i)
		{
			m_lstHitTime.Add(System.Convert.ToSingle(infoList[index++]));
			m_lstEndTime.Add(System.Convert.ToSingle(infoList[index++]));
			m_lstHurtValue.Add(System.Convert.ToSingle(infoList[index++]));
		}
		m_iBuffId = System.Convert.ToInt32(infoList[index++]);
	}

	/// <summary>
	/// Stops the caster's collider module and the main effect's collider before base cleanup, so no
	/// collider stays active after the skill ends.
	/// </summary>
	public override void Destory()
	{
		ModColliderProperty colliderMod = m_cSourceRole.GetModule(MODULE_TYPE.MT_COLLIDER) as ModColliderProperty;
		if(colliderMod != null)
		{
			colliderMod.Stop();
		}
		EffectBase m_cEffect = SingletonMono<EffectManager>.GetInstance().GetEffectById(m_iNowEffectId);
		if (m_cEffect != null)
		{
			m_cEffect.ColliderProperty.Stop();
		}

		base.Destory();
	}

	/// <summary>
	/// Returns false when the base update does or when the status reaches SKILL_STATUS_END; each
	/// call advances at most one status, and SHOOT_MIDDLE can last for many calls.
	/// </summary>
	public override bool Update()
	{
		if (!base.Update())
		{
			return false;
		}

		ModAnimation modAni = m_cSourceRole.GetModule(MODULE_TYPE.MT_MOTION) as ModAnimation;
		switch (m_sUpdateStatus)
		{
			// BEGIN only advances, so shooting starts on the next call.
			case SKILL_STATUS_BEGIN:
				++m_sUpdateStatus;
				break;
			case SKILL_STATUS_SHOOT_BEGIN:
				// Aims at the target at the caster's own height, so the caster turns only about
				// the vertical axis.
				if (m_cTargetRole != null)
				{
					m_cSourceRole.GetTrans().LookAt(new Vector3(m_cTargetRole.GetPos().x, m_cSourceRole.GetPos().y, m_cTargetRole.GetPos().z));
				}
				modAni.PlayAnimation((ACTION_INDEX)m_iAnimation, m_fAnimationSpeed);
				if (m_iReadyEffectId != 0)
				{
					SingletonMono<EffectManager>.GetInstance().AddEffectFixure(m_iReadyEffectId, m_cSourceRole.GetPos(), m_cSourceRole.GetTrans().rotation);
				}
				// Both timers start here and hold the same value; the effect delay and the hit
				// windows count from m_fCreateTime.
				m_fCreateTime = GameTime.time;
				m_fSCCreateTime = GameTime.time;
				++m_sUpdateStatus;
				break;
			case SKILL_STATUS_SHOOT_MIDDLE:
				// Each frame checks every window; the spawn and shake blocks inside the loop are
				// flag-guarded, so they act at most once.
				for (int i = 0; i < m_iHitCount; ++i)
				{
					if (GameTime.time - m_fCreateTime > m_fEffBreakTime && !m_bIsEffect && m_iEffectId != 0)
					{
						m_bIsEffect = true;
						// With no target, the effect is placed at a random point within radius 4
						// of the caster.
						if (m_cTargetRole != null)
						{
							m_iNowEffectId = SingletonMono<EffectManager>.GetInstance().AddEffectFixure(m_iEffectId, m_cTargetRole.GetPos(), m_cSourceRole.GetTrans().rotation);
						}
						else
						{
							Vector3 nowPos = NS_RoleBaseFun.RoleBaseFun.GetRandomPosOnAngleRadius(m_cSourceRole.GetPos(), 4f, m_cSourceRole);
							m_iNowEffectId = SingletonMono<EffectManager>.GetInstance().AddEffectFixure(m_iEffectId, nowPos, m_cSourceRole.GetTrans().rotation);
						}
					}
					ModColliderProperty colliderMod = m_cSourceRole.GetModule(MODULE_TYPE.MT_COLLIDER) as ModColliderProperty;
					float nowTime = GameTime.time - m_fCreateTime;
					// Window i is open while start <= elapsed < end: with start 0.5 and end 1.0,
					// elapsed 0.7 opens it, and elapsed 1.2 after an opening stops the collider.
					// Opening requires the caster to have a collider module.
					if (nowTime >= m_lstHitTime[i] && nowTime < m_lstEndTime[i])
					{
						if (colliderMod != null)
						{
							FightInfo fightInfo = new FightInfo();
							fightInfo._role = m_cSourceRole;
							fightInfo._damage = m_lstHurtValue[i] * -1f;
							fightInfo._fightType = (FightInfo.FightType)m_sDamageType;
							EffectBase m_cEffect = SingletonMono<EffectManager>.GetInstance().GetEffectById(m_iNowEffectId);
							if (m_cEffect != null)
							{
								// Every open frame re-registers the callback and restarts the
								// effect collider, and contacts are then handled in
								// EffectCallBack.
								m_cEffect.ColliderProperty.SetCallBack(EffectCallBack);
								m_cEffect.ColliderProperty.Start();
							}
							m_lstIsHit[i] = true;
							// When windows overlap, the loop runs upward, so the highest open
							// index ends up here.
							m_iNowHitIndex = i;
						}
					}
					else if (nowTime > m_lstEndTime[i] && m_lstIsHit[i])
					{
						// Once an opened window has passed, the collider is stopped on every
						// frame; a later window reopens it when its start arrives.
						EffectBase m_cEffect = SingletonMono<EffectManager>.GetInstance().GetEffectById(m_iNowEffectId);
						if (m_cEffect != null)
						{
							m_cEffect.ColliderProperty.Stop();
						}
					}
					if (GameTime.time - m_fSCCreateTime > m_fBreakTime && m_bIsShakeCamera)
					{
						m_bIsShakeCamera = false;
						Player.Instance.m_cModCamera.ShakeCameraPosition(m_vecSCPosition, m_fSCTime);
					}
				}
				// Leaves the middle state once the animation has stopped and the first window's
				// end has passed; m_lstEndTime[0] requires at least one window.
				if (!modAni.IsPlaying((ACTION_INDEX)m_iAnimation) && GameTime.time - m_fSCCreateTime > m_lstEndTime[0])
				{
					++m_sUpdateStatus;
				}
				break;
			// SHOOT_END and END take one call each, so Update returns false on the second call
			// after SHOOT_MIDDLE ends.
			case SKILL_STATUS_SHOOT_END:
				++m_sUpdateStatus;
				break;
			case SKILL_STATUS_END:
				return false;
		}
		return true;
	}

	/// <summary>
	/// Registered as the effect collider's callback, with arg1 taken as the touched Collider. It
	/// skips non-roles, NPCs and neutral roles; for the rest, a hurt value of 120 gives _damage
	/// -120, and the buff is added when m_iBuffId is nonzero and the role has a buff module.
	/// </summary>
	private void EffectCallBack(System.Object arg, System.Object arg1)
	{
		Collider tempCollider = arg1 as Collider;
		Role role = NS_RoleBaseFun.RoleBaseFun.GetRoleScriptFromGo(tempCollider.gameObject);
		if (role != null && role._roleType != ROLE_TYPE.RT_NPC)
		{
			ModOrganization tempModOrg = role.GetModule(MODULE_TYPE.MT_ORGANIZATION) as ModOrganization;
			if (tempModOrg.OrgType != ModOrganization.ORG_TYPE.OT_NEUTRAL)
			{
				ModFight modFight = role.GetModule(MODULE_TYPE.MT_FIGHT) as ModFight;
				FightInfo fightInfo = new FightInfo();
				fightInfo._role = m_cSourceRole;
				// Each contact uses the hurt value of the most recently opened window.
				fightInfo._damage = m_lstHurtValue[m_iNowHitIndex] * -1f;
				fightInfo._fightType = (FightInfo.FightType)m_sDamageType;
				modFight.Hurt(fightInfo, (ACTION_INDEX)385);
				ModBuffProperty modBuff = role.GetModule(MODULE_TYPE.MT_BUFF) as ModBuffProperty;
				if (modBuff != null)
				{
					//ÄÚ¹¦ÏÞÖÆ
					if (m_iBuffId != 0)
					{
						modBuff.AddBuff(m_iBuffId);
					}
				}
			}
		}
	}
}
