/*
 * Runs a timed multi-hit skill whose Update steps one state per call, from a begin state, through
 * a shoot phase, to an end state, with damage carried by the spawned effect's collider.
 * m_bIsTarget chooses whether the main effect lands on the target or near the caster. Once
 * m_fEffBreakTime seconds have passed, a single pass gives a buff to enemies near the caster. Each
 * hit window starts the effect's collider with a prebuilt FightInfo holding that window's damage,
 * and stops it after the window ends. Init must run before Update on each cast so the per-window
 * flags and the buff flag are reset.
 */
using System;
using System.Collections.Generic;
using NS_RoleBaseFun;
using UnityEngine;
using UnityUtility;

public class SkillUpdateHLJZB : CSkillBase
{
	private const short SKILL_STATUS_NONE = 0;

	private const short SKILL_STATUS_BEGIN = 1;

	private const short SKILL_STATUS_SHOOT_BEGIN = 2;

	private const short SKILL_STATUS_SHOOT_MIDDLE = 3;

	private const short SKILL_STATUS_SHOOT_END = 4;

	private const short SKILL_STATUS_END = 5;

	private int m_iAnimation;

	private float m_fAnimationSpeed;

	/// <summary>
	/// When true and a target exists, the main effect is placed at the target's position.
	/// </summary>
	private bool m_bIsTarget;

	private int m_iReadyEffectId;

	private int m_iEffectId;

	/// <summary>
	/// Delay in seconds after the shoot phase starts before the one-time buff pass.
	/// </summary>
	private float m_fEffBreakTime;

	private string m_strEffectPart;

	private bool m_bIsShakeCamera;

	private Vector3 m_vecSCPosition;

	private float m_fSCTime;

	private float m_fBreakTime;

	private int m_iHitAnimation;

	/// <summary>
	/// Window start times in seconds from the shoot phase start; index i lines up with m_lstEndTime
	/// and m_lstHurtValue.
	/// </summary>
	private List<float> m_lstHitTime = new List<float>();

	private List<float> m_lstEndTime = new List<float>();

	private List<float> m_lstHurtValue = new List<float>();

	private int m_iHitCount;

	private int m_iNowEffectId;

	/// <summary>
	/// Per-cast flag per window, set when its collider started, so that only opened windows get
	/// stopped.
	/// </summary>
	private List<bool> m_lstIsHit = new List<bool>();

	/// <summary>
	/// Per-cast flag making the buff pass run only once; Init clears it.
	/// </summary>
	private bool m_bIsEffect;

	private float m_fSCCreateTime;

	public SkillUpdateHLJZB()
	{
		m_sTargetType = 0;
		m_sRangeType = 3;
		m_sStopAnimateState = 4;
	}

	/// <summary>
	/// Copies configuration for Clone, giving the window lists their own copies of the first
	/// m_iHitCount entries; per-cast state is left for Init.
	/// </summary>
	public SkillUpdateHLJZB(SkillUpdateHLJZB sujzb)
		: base(sujzb)
	{
		m_iAnimation = sujzb.m_iAnimation;
		m_fAnimationSpeed = sujzb.m_fAnimationSpeed;
		m_bIsTarget = sujzb.m_bIsTarget;
		m_iReadyEffectId = sujzb.m_iReadyEffectId;
		m_iEffectId = sujzb.m_iEffectId;
		m_fEffBreakTime = sujzb.m_fEffBreakTime;
		m_strEffectPart = sujzb.m_strEffectPart;
		m_bIsShakeCamera = sujzb.m_bIsShakeCamera;
		m_vecSCPosition = sujzb.m_vecSCPosition;
		m_fSCTime = sujzb.m_fSCTime;
		m_fBreakTime = sujzb.m_fBreakTime;
		m_iHitAnimation = sujzb.m_iHitAnimation;
		m_iHitCount = sujzb.m_iHitCount;
		m_lstEndTime.Clear();
		m_lstHitTime.Clear();
		m_lstHurtValue.Clear();
		for (int i = 0; i < m_iHitCount; i++)
		{
			m_lstHitTime.Add(sujzb.m_lstHitTime[i]);
			m_lstEndTime.Add(sujzb.m_lstEndTime[i]);
			m_lstHurtValue.Add(sujzb.m_lstHurtValue[i]);
		}
	}

	/// <summary>
	/// Combines the base resources with those of the ready and main effects, skipping any lookup
	/// that returns null.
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
		SkillUpdateHLJZB result = new SkillUpdateHLJZB(this);
		return result;
	}

	/// <summary>
	/// Rebuilds m_lstIsHit with one false per window and clears the buff flag; Update indexes both,
	/// so Init comes after any reload of m_iHitCount.
	/// </summary>
	public override void Init(Role sourceRole, Role targetRole, Vector3 targetPos)
	{
		base.Init(sourceRole, targetRole, targetPos);
		m_iNowEffectId = 0;
		m_bIsEffect = false;
		m_fSCCreateTime = 0f;
		m_lstIsHit.Clear();
		for (int i = 0; i < m_iHitCount; i++)
		{
			m_lstIsHit.Add(false);
		}
	}

	/// <summary>
	/// Read expects exactly this order, including m_bIsTarget between the animation speed and the
	/// ready effect id, with window data interleaved as hit, end, damage.
	/// </summary>
	public override void Write(CSerializer cs)
	{
		base.Write(cs);
		cs.Write(m_iAnimation);
		cs.Write(m_fAnimationSpeed);
		cs.Write(m_bIsTarget);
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
		m_bIsTarget = cs.ReadBool();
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
	/// Reads the same fields as Read from consecutive strings, moving index past each; the shake
	/// position takes three entries and each window takes three more.
	/// </summary>
	public override void TextRead(List<string> infoList, ref int index)
	{
		base.TextRead(infoList, ref index);
		m_iAnimation = Convert.ToInt32(infoList[index++]);
		m_fAnimationSpeed = Convert.ToSingle(infoList[index++]);
		m_bIsTarget = Convert.ToBoolean(infoList[index++]);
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
	/// Stops the caster's collider module, when present, before the base cleanup.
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
	/// Returns false when the base update fails or the end state is reached; only the shoot phase
	/// waits on timing.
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
			// Faces the target horizontally, keeping the caster's own height.
			if (m_cTargetRole != null)
			{
				m_cSourceRole.GetTrans().LookAt(new Vector3(m_cTargetRole.GetPos().x, m_cSourceRole.GetPos().y, m_cTargetRole.GetPos().z));
			}
			modAnimation.PlayAnimation((ACTION_INDEX)m_iAnimation, m_fAnimationSpeed);
			Vector3 effectPos;
			// When m_bIsTarget is true and a target exists, the effect is placed on the target
			// role; otherwise a random position near the caster is used.
			if (!m_bIsTarget || m_cTargetRole == null)
			{
				effectPos = RoleBaseFun.GetRandomPosOnAngleRadius(m_cSourceRole.GetPos(), 4f, m_cSourceRole);
			}
			else
			{
				effectPos = m_cTargetRole.GetPos();
			}
			m_iNowEffectId = EffectManager.GetInstance().AddEffectFixure(m_iEffectId, effectPos, m_cSourceRole.GetTrans().rotation);
			// The ready effect is always spawned at the caster, after the main effect whose id is
			// kept.
			EffectManager.GetInstance().AddEffectFixure(m_iReadyEffectId, m_cSourceRole.GetPos(), m_cSourceRole.GetTrans().rotation);
			// m_fCreateTime is the zero point for the buff delay and for every window time.
			m_fCreateTime = GameTime.time;
			m_fSCCreateTime = GameTime.time;
			m_sUpdateStatus++;
			break;
		}
		case SKILL_STATUS_SHOOT_MIDDLE:
		{
			// Runs once per cast: every enemy within radius 4 of the caster at that moment gets
			// buff 230, roles without a buff module are skipped, and enemies arriving later get
			// nothing.
			if (GameTime.time - m_fCreateTime > m_fEffBreakTime && !m_bIsEffect)
			{
				m_bIsEffect = true;
				List<Role> nearestEnmitys = SceneManager.RoleMan.GetNearestEnmitys(m_cSourceRole, m_cSourceRole.GetPos(), 4f);
				foreach (Role item in nearestEnmitys)
				{
					ModBuffProperty modBuffProperty = (ModBuffProperty)item.GetModule(MODULE_TYPE.MT_BUFF);
					if (modBuffProperty != null)
					{
						modBuffProperty.AddBuff(230);
					}
				}
			}
			for (int i = 0; i < m_iHitCount; i++)
			{
				ModColliderProperty modColliderProperty = m_cSourceRole.GetModule(MODULE_TYPE.MT_COLLIDER) as ModColliderProperty;
				float elapsed = GameTime.time - m_fCreateTime;
				// A window is open while elapsed is in [hit, end), and the collider is started
				// again on each frame while it stays open.
				if (elapsed >= m_lstHitTime[i] && elapsed < m_lstEndTime[i])
				{
					if (modColliderProperty != null)
					{
						// Rebuilt on each open frame with this window's damage negated and the
						// cast's target position as the attack point.
						FightInfo fightInfo = new FightInfo();
						fightInfo._role = m_cSourceRole;
						fightInfo._damage = m_lstHurtValue[i] * -1f;
						fightInfo._fightType = (FightInfo.FightType)m_sDamageType;
						fightInfo.hurtBev = SkillHitID;
						fightInfo.attackPoint = m_vecTargetPos;
						fightInfo.screenShakeID = 1;
						fightInfo.timeScaleID = 1;
						fightInfo.skillID = ID;
						fightInfo.attackForce = new Vector3(0f, m_fVForce, m_fHForce);
						EffectBase effectById = EffectManager.GetInstance().GetEffectById(m_iNowEffectId);
						if (effectById != null)
						{
							// Windows 0 and 1 use ACT_BE_HIT and later windows use
							// ACT_BE_ATTACKED1; with three windows, only index 2 gets
							// ACT_BE_ATTACKED1.
							if (i > 1)
							{
								effectById.ColliderProperty.Start(fightInfo, ACTION_INDEX.ACT_BE_ATTACKED1);
							}
							else
							{
								effectById.ColliderProperty.Start(fightInfo, ACTION_INDEX.ACT_BE_HIT);
							}
							m_lstIsHit[i] = true;
						}
					}
				}
				else if (elapsed > m_lstEndTime[i] && m_lstIsHit[i])
				{
					// Runs on the first frame after a window's end, and only for a window that
					// opened; a window skipped entirely by a long frame is never stopped.
					EffectBase effectById2 = EffectManager.GetInstance().GetEffectById(m_iNowEffectId);
					if (effectById2 != null)
					{
						effectById2.ColliderProperty.Stop();
					}
					m_lstIsHit[i] = false;
				}
				// One camera shake after m_fBreakTime seconds; clearing the flag keeps this
				// instance from shaking again.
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
			// Leaves the shoot phase 0.2 s after the last window's end time; with a final end of
			// 2.0, the next state begins after 2.2 s.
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
}
