/*
 * Runs a timed multi-hit skill whose damage comes from collisions with a spawned effect, and whose
 * Update steps one state per call from a begin state, through a shoot phase, to an end state. Each
 * hit window is stored in three parallel lists of start time, end time and damage, all sized by
 * m_iHitCount and filled by the copy constructor, Read or TextRead in Write's field order. Init
 * must run before Update on each cast, because it rebuilds the per-window hit flags that Update
 * indexes. While a window is open, the effect's collider reports contacts to EffectCallBack, which
 * hurts monsters with that window's damage and adds a buff.
 */
using System;
using System.Collections.Generic;
using NS_RoleBaseFun;
using UnityEngine;
using UnityUtility;

public class SkillUpdateHLJZA : CSkillBase
{
	private const short SKILL_STATUS_NONE = 0;

	private const short SKILL_STATUS_BEGIN = 1;

	private const short SKILL_STATUS_SHOOT_BEGIN = 2;

	private const short SKILL_STATUS_SHOOT_MIDDLE = 3;

	private const short SKILL_STATUS_SHOOT_END = 4;

	private const short SKILL_STATUS_END = 5;

	/// <summary>
	/// Cast to ACTION_INDEX both to play the cast animation and to test whether it is still
	/// playing.
	/// </summary>
	private int m_iAnimation;

	private float m_fAnimationSpeed;

	private int m_iReadyEffectId;

	private int m_iEffectId;

	private float m_fEffBreakTime;

	private string m_strEffectPart;

	private bool m_bIsShakeCamera;

	private Vector3 m_vecSCPosition;

	private float m_fSCTime;

	private float m_fBreakTime;

	private int m_iHitAnimation;

	/// <summary>
	/// Seconds after the shoot phase starts when window i opens; index i in this list, m_lstEndTime
	/// and m_lstHurtValue describes the same window.
	/// </summary>
	private List<float> m_lstHitTime = new List<float>();

	private List<float> m_lstEndTime = new List<float>();

	/// <summary>
	/// Positive damage per window; EffectCallBack negates it before passing it on.
	/// </summary>
	private List<float> m_lstHurtValue = new List<float>();

	private int m_iHitCount;

	/// <summary>
	/// Id returned by EffectManager for the main effect, used to look the effect up again each
	/// frame; 0 until the shoot phase begins.
	/// </summary>
	private int m_iNowEffectId;

	/// <summary>
	/// Per-cast flag per window, set when its collider was started, so that only windows that
	/// actually opened get stopped.
	/// </summary>
	private List<bool> m_lstIsHit = new List<bool>();

	/// <summary>
	/// Index of the window most recently opened; the loop runs upward, so with overlapping windows
	/// the higher index supplies the damage.
	/// </summary>
	private int m_iNowHitIndex;

	/// <summary>
	/// Start of the delay m_fBreakTime that gates the camera shake.
	/// </summary>
	private float m_fSCCreateTime;

	public SkillUpdateHLJZA()
	{
		m_sTargetType = 0;
		m_sRangeType = 3;
		m_sStopAnimateState = 4;
	}

	/// <summary>
	/// Copies configuration for Clone; the window lists receive their own copies of the first
	/// m_iHitCount entries, so a clone never shares list instances with its prototype, and per-cast
	/// state is left for Init.
	/// </summary>
	public SkillUpdateHLJZA(SkillUpdateHLJZA sujza)
		: base(sujza)
	{
		m_iAnimation = sujza.m_iAnimation;
		m_fAnimationSpeed = sujza.m_fAnimationSpeed;
		m_iReadyEffectId = sujza.m_iReadyEffectId;
		m_iEffectId = sujza.m_iEffectId;
		m_fEffBreakTime = sujza.m_fEffBreakTime;
		m_strEffectPart = sujza.m_strEffectPart;
		m_bIsShakeCamera = sujza.m_bIsShakeCamera;
		m_vecSCPosition = sujza.m_vecSCPosition;
		m_fSCTime = sujza.m_fSCTime;
		m_fBreakTime = sujza.m_fBreakTime;
		m_iHitAnimation = sujza.m_iHitAnimation;
		m_iHitCount = sujza.m_iHitCount;
		m_lstEndTime.Clear();
		m_lstHitTime.Clear();
		m_lstHurtValue.Clear();
		for (int i = 0; i < m_iHitCount; i++)
		{
			m_lstHitTime.Add(sujza.m_lstHitTime[i]);
			m_lstEndTime.Add(sujza.m_lstEndTime[i]);
			m_lstHurtValue.Add(sujza.m_lstHurtValue[i]);
		}
	}

	/// <summary>
	/// Collects the resources to preload: the base skill's, then the ready and main effect
	/// resources; a null lookup is skipped, so the array can be empty.
	/// </summary>
	public override KeyValuePair<string, Type>[] GetRes()
	{
		List<KeyValuePair<string, Type>> list = new List<KeyValuePair<string, Type>>();
		if (base.GetRes() != null)
		{
			list.AddRange(base.GetRes());
		}
		KeyValuePair<string, Type>[] effectResPath = UtilityRoleResource.GetEffectResPath(m_iReadyEffectId);
		if (effectResPath != null)
		{
			list.AddRange(effectResPath);
		}
		effectResPath = UtilityRoleResource.GetEffectResPath(m_iEffectId);
		if (effectResPath != null)
		{
			list.AddRange(effectResPath);
		}
		return list.ToArray();
	}

	public override CSkillBase Clone()
	{
		SkillUpdateHLJZA result = new SkillUpdateHLJZA(this);
		return result;
	}

	/// <summary>
	/// Resets per-cast state and gives m_lstIsHit one false entry per window; Update indexes it by
	/// window, so Init has to follow any Read or TextRead that changes m_iHitCount.
	/// </summary>
	public override void Init(Role sourceRole, Role targetRole, Vector3 targetPos)
	{
		base.Init(sourceRole, targetRole, targetPos);
		m_iNowEffectId = 0;
		m_fSCCreateTime = 0f;
		m_lstIsHit.Clear();
		for (int i = 0; i < m_iHitCount; i++)
		{
			m_lstIsHit.Add(false);
		}
	}

	/// <summary>
	/// Read consumes values in exactly this order; the window lists are interleaved as hit, end,
	/// damage for each window.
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
		for (int i = 0; i < m_iHitCount; i++)
		{
			cs.Write(m_lstHitTime[i]);
			cs.Write(m_lstEndTime[i]);
			cs.Write(m_lstHurtValue[i]);
		}
	}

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
		for (int i = 0; i < m_iHitCount; i++)
		{
			m_lstHitTime.Add(cs.ReadFloat());
			m_lstEndTime.Add(cs.ReadFloat());
			m_lstHurtValue.Add(cs.ReadFloat());
		}
	}

	/// <summary>
	/// Parses the same fields as Read from consecutive strings and advances index past each one, so
	/// the caller can continue after this skill; the shake position takes three entries, and a hit
	/// count of 2 takes six more.
	/// </summary>
	public override void TextRead(List<string> infoList, ref int index)
	{
		base.TextRead(infoList, ref index);
		m_iAnimation = Convert.ToInt32(infoList[index++]);
		m_fAnimationSpeed = Convert.ToSingle(infoList[index++]);
		m_iReadyEffectId = Convert.ToInt32(infoList[index++]);
		m_iEffectId = Convert.ToInt32(infoList[index++]);
		m_fEffBreakTime = Convert.ToSingle(infoList[index++]);
		m_strEffectPart = infoList[index++];
		m_bIsShakeCamera = Convert.ToBoolean(infoList[index++]);
		float x = Convert.ToSingle(infoList[index++]);
		float y = Convert.ToSingle(infoList[index++]);
		float z = Convert.ToSingle(infoList[index++]);
		m_vecSCPosition = new Vector3(x, y, z);
		m_fSCTime = Convert.ToSingle(infoList[index++]);
		m_fBreakTime = Convert.ToSingle(infoList[index++]);
		m_iHitAnimation = Convert.ToInt32(infoList[index++]);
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
	}

	/// <summary>
	/// Stops the caster's collider module, when it has one, before the base cleanup.
	/// </summary>
	public override void Destory()
	{
		ModColliderProperty modColliderProperty = m_cSourceRole.GetModule(MODULE_TYPE.MT_COLLIDER) as ModColliderProperty;
		if (modColliderProperty != null)
		{
			modColliderProperty.Stop();
		}
		base.Destory();
	}

	/// <summary>
	/// Returns false once the base update fails or the end state is reached; every state but the
	/// shoot phase advances on the next call.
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
			m_sUpdateStatus++;
			break;
		case SKILL_STATUS_SHOOT_BEGIN:
		{
			// Turns the caster toward the target on the horizontal plane only, keeping the
			// caster's own height.
			if (m_cTargetRole != null)
			{
				m_cSourceRole.GetTrans().LookAt(new Vector3(m_cTargetRole.GetPos().x, m_cSourceRole.GetPos().y, m_cTargetRole.GetPos().z));
			}
			modAnimation.PlayAnimation((ACTION_INDEX)m_iAnimation, m_fAnimationSpeed);
			if (m_iReadyEffectId != 0)
			{
				EffectManager.GetInstance().AddEffectFixure(m_iReadyEffectId, m_cSourceRole.GetPos(), m_cSourceRole.GetTrans().rotation);
			}
			// The main effect goes at a random position around the caster with radius 4, not at
			// the target.
			Vector3 effectPos = RoleBaseFun.GetRandomPosOnAngleRadius(m_cSourceRole.GetPos(), 4f, m_cSourceRole);
			m_iNowEffectId = EffectManager.GetInstance().AddEffectFixure(m_iEffectId, effectPos, m_cSourceRole.GetTrans().rotation);
			// m_fCreateTime becomes the zero point for every hit and end time.
			m_fCreateTime = GameTime.time;
			m_fSCCreateTime = GameTime.time;
			m_sUpdateStatus++;
			break;
		}
		case SKILL_STATUS_SHOOT_MIDDLE:
		{
			for (int i = 0; i < m_iHitCount; i++)
			{
				ModColliderProperty modColliderProperty = m_cSourceRole.GetModule(MODULE_TYPE.MT_COLLIDER) as ModColliderProperty;
				float elapsed = GameTime.time - m_fCreateTime;
				// A window is open while elapsed is in [hit, end); with hit 0.5 and end 1.0 the
				// collider is started on each frame from 0.5 s, and it is stopped on the first
				// frame after 1.0 s.
				if (elapsed >= m_lstHitTime[i] && elapsed < m_lstEndTime[i])
				{
					if (modColliderProperty != null)
					{
						EffectBase effectById = EffectManager.GetInstance().GetEffectById(m_iNowEffectId);
						if (effectById != null)
						{
							effectById.ColliderProperty.SetCallBack(EffectCallBack);
							effectById.ColliderProperty.Start();
							m_lstIsHit[i] = true;
							m_iNowHitIndex = i;
						}
					}
				}
				else if (elapsed > m_lstEndTime[i] && m_lstIsHit[i])
				{
					EffectBase effectById2 = EffectManager.GetInstance().GetEffectById(m_iNowEffectId);
					if (effectById2 != null)
					{
						effectById2.ColliderProperty.Stop();
					}
					m_lstIsHit[i] = false;
				}
				// Shakes the camera after m_fBreakTime seconds; clearing the flag limits each
				// instance to one shake, and the check sits inside the window loop.
				if (GameTime.time - m_fSCCreateTime > m_fBreakTime && m_bIsShakeCamera)
				{
					m_bIsShakeCamera = false;
					Player.Instance.m_cModCamera.ShakeCameraPosition(m_vecSCPosition, m_fSCTime);
				}
			}
			// Once the animation has finished, m_sStopAnimateState moves from the constructor's 4
			// to 3.
			if (!modAnimation.IsPlaying((ACTION_INDEX)m_iAnimation))
			{
				m_sStopAnimateState = 3;
			}
			// The shoot phase ends 0.2 s after the last window's end time; a final end of 1.5 ends
			// it after 1.7 s.
			if (GameTime.time - m_fCreateTime > m_lstEndTime[m_iHitCount - 1] + 0.2f)
			{
				m_sUpdateStatus++;
			}
			break;
		}
		case SKILL_STATUS_SHOOT_END:
			m_sUpdateStatus++;
			break;
		case SKILL_STATUS_END:
			return false;
		}
		return true;
	}

	/// <summary>
	/// arg1 is taken as the touched Collider; only roles whose organization is OT_MONSTER are hurt,
	/// each with reaction ACT_BE_ATTACKED0, and then get buff 280.
	/// </summary>
	private void EffectCallBack(object arg, object arg1)
	{
		Collider collider = arg1 as Collider;
		Role roleScriptFromGo = RoleBaseFun.GetRoleScriptFromGo(collider.gameObject);
		if (roleScriptFromGo != null)
		{
			ModOrganization modOrganization = roleScriptFromGo.GetModule(MODULE_TYPE.MT_ORGANIZATION) as ModOrganization;
			if (modOrganization.OrgType == ORG_TYPE.OT_MONSTER)
			{
				ModFight modFight = (ModFight)roleScriptFromGo.GetModule(MODULE_TYPE.MT_FIGHT);
				FightInfo fightInfo = new FightInfo();
				fightInfo._role = m_cSourceRole;
				// Each hit uses the damage of the open window, negated to become damage.
				fightInfo._damage = m_lstHurtValue[m_iNowHitIndex] * -1f;
				fightInfo._fightType = (FightInfo.FightType)m_sDamageType;
				fightInfo.hurtBev = SkillHitID;
				// The attack point is the cast's target position, not the effect's position.
				fightInfo.attackPoint = m_vecTargetPos;
				fightInfo.screenShakeID = 1;
				fightInfo.timeScaleID = 1;
				fightInfo.skillID = ID;
				fightInfo.attackForce = new Vector3(0f, m_fVForce, m_fHForce);
				modFight.Hurt(fightInfo, ACTION_INDEX.ACT_BE_ATTACKED0);
				ModBuffProperty modBuffProperty = (ModBuffProperty)roleScriptFromGo.GetModule(MODULE_TYPE.MT_BUFF);
				modBuffProperty.AddBuff(280);
			}
		}
	}
}
