/*
 * Runs a staged area hit. It plays the animation at the configured speed, spawns the ready effect
 * at the caster and takes two checkers from its object. During each stage's time window it sets
 * the column radius and opens the collider check. Each enemy hit is damaged with the current
 * stage's hurt value unless it already carries the buff, and an optional camera shake fires once
 * after the break time. The shooting state lasts a fixed 2.5 seconds. Destory stops the caster's
 * collider module and closes the check if the effect still exists.
 */
using System;
using System.Collections.Generic;
using NS_RoleBaseFun;
using UnityEngine;
using UnityUtility;

public class SkillFLPJ : CSkillBase
{
	private const short SKILL_STATUS_NONE = 0;

	private const short SKILL_STATUS_BEGIN = 1;

	private const short SKILL_STATUS_SHOOT_BEGIN = 2;

	private const short SKILL_STATUS_SHOOT_MIDDLE = 3;

	private const short SKILL_STATUS_SHOOT_END = 4;

	private const short SKILL_STATUS_END = 5;

	private int m_iAnimation;

	private float m_fAnimationSpeed;

	private int m_iReadyEffectId;

	private int m_iBuffId;

	private float m_fEffBreakTime;

	private string m_strEffectPart;

	private bool m_bIsShakeCamera;

	private Vector3 m_vecSCPosition;

	private float m_fSCTime;

	private float m_fBreakTime;

	private int m_iHitCount;

	/// <summary>
	/// Stage start times, in seconds after the effect spawn. Index i matches the same index in the
	/// end-time and hurt-value lists, and each list holds m_iHitCount entries.
	/// </summary>
	private List<float> m_lstHitTime = new List<float>();

	private List<float> m_lstEndTime = new List<float>();

	private List<float> m_lstHurtValue = new List<float>();

	private int m_iNowEffectId;

	/// <summary>
	/// Index of the last stage opened in the stage loop; HitEnter reads its hurt value.
	/// </summary>
	private int m_iNowHitIndex;

	/// <summary>
	/// Start of the camera-shake timer, set together with the create time when shooting begins.
	/// </summary>
	private float m_fSCCreateTime;

	/// <summary>
	/// For each stage, whether its window was opened and not yet closed. Init rebuilds it as
	/// m_iHitCount false entries.
	/// </summary>
	private List<bool> m_lstIsHit = new List<bool>();

	private ColliderCheckObject m_collider;

	/// <summary>
	/// Column checker on the spawned effect whose radius is changed for each stage.
	/// </summary>
	private ColliderCheckColumnRay ccsa;

	public SkillFLPJ()
	{
		this.m_sTargetType = 0;
		this.m_sRangeType = 3;
		this.m_sStopAnimateState = 4;
	}

	/// <summary>
	/// Copies the stage lists element by element, so the source lists must hold at least
	/// m_iHitCount entries. State for a single cast is left for Init.
	/// </summary>
	public SkillFLPJ(SkillFLPJ supj) : base(supj)
	{
		this.m_iAnimation = supj.m_iAnimation;
		this.m_fAnimationSpeed = supj.m_fAnimationSpeed;
		this.m_iReadyEffectId = supj.m_iReadyEffectId;
		this.m_iBuffId = supj.m_iBuffId;
		this.m_fEffBreakTime = supj.m_fEffBreakTime;
		this.m_strEffectPart = supj.m_strEffectPart;
		this.m_bIsShakeCamera = supj.m_bIsShakeCamera;
		this.m_vecSCPosition = supj.m_vecSCPosition;
		this.m_fSCTime = supj.m_fSCTime;
		this.m_fBreakTime = supj.m_fBreakTime;
		this.m_iHitCount = supj.m_iHitCount;
		this.m_lstEndTime.Clear();
		this.m_lstHitTime.Clear();
		this.m_lstHurtValue.Clear();
		for (int i = 0; i < this.m_iHitCount; i++)
		{
			this.m_lstHitTime.Add(supj.m_lstHitTime[i]);
			this.m_lstEndTime.Add(supj.m_lstEndTime[i]);
			this.m_lstHurtValue.Add(supj.m_lstHurtValue[i]);
		}
	}

	public override KeyValuePair<string, Type>[] GetRes()
	{
		List<KeyValuePair<string, Type>> list = new List<KeyValuePair<string, Type>>();
		if (base.GetRes() != null)
		{
			list.AddRange(base.GetRes());
		}
		KeyValuePair<string, Type>[] effectResPath = UtilityRoleResource.GetEffectResPath(this.m_iReadyEffectId);
		if (effectResPath != null)
		{
			list.AddRange(effectResPath);
		}
		return list.ToArray();
	}

	public override CSkillBase Clone()
	{
		return new SkillFLPJ(this);
	}

	/// <summary>
	/// Must run before Update, which indexes m_lstIsHit for every stage.
	/// </summary>
	public override void Init(Role sourceRole, Role targetRole, Vector3 targetPos)
	{
		base.Init(sourceRole, targetRole, targetPos);
		this.m_fSCCreateTime = 0f;
		this.m_iNowEffectId = 0;
		this.m_lstIsHit.Clear();
		for (int i = 0; i < this.m_iHitCount; i++)
		{
			this.m_lstIsHit.Add(false);
		}
	}

	/// <summary>
	/// Stages are written after their count as interleaved triples of start time, end time and hurt
	/// value; Read and TextRead use the same order.
	/// </summary>
	public override void Write(CSerializer cs)
	{
		base.Write(cs);
		cs.Write(this.m_iAnimation);
		cs.Write(this.m_fAnimationSpeed);
		cs.Write(this.m_iReadyEffectId);
		cs.Write(this.m_iBuffId);
		cs.Write(this.m_fEffBreakTime);
		cs.Write(this.m_strEffectPart);
		cs.Write(this.m_bIsShakeCamera);
		cs.Write(this.m_vecSCPosition);
		cs.Write(this.m_fSCTime);
		cs.Write(this.m_fBreakTime);
		cs.Write(this.m_iHitCount);
		for (int i = 0; i < this.m_iHitCount; i++)
		{
			cs.Write(this.m_lstHitTime[i]);
			cs.Write(this.m_lstEndTime[i]);
			cs.Write(this.m_lstHurtValue[i]);
		}
	}

	public override void Read(CSerializer cs)
	{
		base.Read(cs);
		this.m_iAnimation = cs.ReadInt32();
		this.m_fAnimationSpeed = cs.ReadFloat();
		this.m_iReadyEffectId = cs.ReadInt32();
		this.m_iBuffId = cs.ReadInt32();
		this.m_fEffBreakTime = cs.ReadFloat();
		this.m_strEffectPart = cs.ReadStr();
		this.m_bIsShakeCamera = cs.ReadBool();
		this.m_vecSCPosition = cs.ReadVector3();
		this.m_fSCTime = cs.ReadFloat();
		this.m_fBreakTime = cs.ReadFloat();
		this.m_iHitCount = cs.ReadInt32();
		this.m_lstHitTime.Clear();
		this.m_lstEndTime.Clear();
		this.m_lstHurtValue.Clear();
		for (int i = 0; i < this.m_iHitCount; i++)
		{
			this.m_lstHitTime.Add(cs.ReadFloat());
			this.m_lstEndTime.Add(cs.ReadFloat());
			this.m_lstHurtValue.Add(cs.ReadFloat());
		}
	}

	/// <summary>
	/// The shake offset takes three consecutive entries, and each stage takes three more after the
	/// count; with a count of 2, six entries follow it.
	/// </summary>
	public override void TextRead(List<string> infoList, ref int index)
	{
		base.TextRead(infoList, ref index);
		this.m_iAnimation = Convert.ToInt32(infoList[index++]);
		this.m_fAnimationSpeed = Convert.ToSingle(infoList[index++]);
		this.m_iReadyEffectId = Convert.ToInt32(infoList[index++]);
		this.m_iBuffId = Convert.ToInt32(infoList[index++]);
		this.m_fEffBreakTime = Convert.ToSingle(infoList[index++]);
		this.m_strEffectPart = infoList[index++];
		this.m_bIsShakeCamera = Convert.ToBoolean(infoList[index++]);
		float x = Convert.ToSingle(infoList[index++]);
		float y = Convert.ToSingle(infoList[index++]);
		float z = Convert.ToSingle(infoList[index++]);
		this.m_vecSCPosition = new Vector3(x, y, z);
		this.m_fSCTime = Convert.ToSingle(infoList[index++]);
		this.m_fBreakTime = Convert.ToSingle(infoList[index++]);
		this.m_iHitCount = Convert.ToInt32(infoList[index++]);
		this.m_lstHitTime.Clear();
		this.m_lstEndTime.Clear();
		this.m_lstHurtValue.Clear();
		for (int i = 0; i < this.m_iHitCount; i++)
		{
			this.m_lstHitTime.Add(Convert.ToSingle(infoList[index++]));
			this.m_lstEndTime.Add(Convert.ToSingle(infoList[index++]));
			this.m_lstHurtValue.Add(Convert.ToSingle(infoList[index++]));
		}
	}

	public override void Destory()
	{
		// Stops the caster's collider module, if it has one, whenever the skill is torn down.
		ModColliderProperty modColliderProperty = this.m_cSourceRole.GetModule(MODULE_TYPE.MT_COLLIDER) as ModColliderProperty;
		if (modColliderProperty != null)
		{
			modColliderProperty.Stop();
		}
		if (this.m_collider != null && SingletonMono<EffectManager>.GetInstance().GetEffectById(this.m_iNowEffectId) != null)
		{
			this.m_collider.CloseCheck();
		}
		base.Destory();
	}

	public override bool Update()
	{
		if (!base.Update())
		{
			return false;
		}
		ModAnimation modAnimation = (ModAnimation)this.m_cSourceRole.GetModule(MODULE_TYPE.MT_MOTION);
		switch (this.m_sUpdateStatus)
		{
		case SKILL_STATUS_BEGIN:
			this.m_sUpdateStatus += 1;
			break;
		case SKILL_STATUS_SHOOT_BEGIN:
			modAnimation.PlayAnimation((ACTION_INDEX)this.m_iAnimation, this.m_fAnimationSpeed);
			// With id 0 no collider is found, and the hit step then skips its collider work.
			if (this.m_iReadyEffectId != 0)
			{
				this.m_iNowEffectId = SingletonMono<EffectManager>.GetInstance().AddEffectFixure(this.m_iReadyEffectId, this.m_cSourceRole.GetPos(), this.m_cSourceRole.GetTrans().rotation);
				this.m_collider = Singleton<ActorManager>.GetInstance().GetObject(this.m_iNowEffectId).GetComponentInChildren<ColliderCheckObject>();
				this.ccsa = Singleton<ActorManager>.GetInstance().GetObject(this.m_iNowEffectId).GetComponentInChildren<ColliderCheckColumnRay>();
				this.m_collider.CloseCheck();
			}
			this.m_fCreateTime = GameTime.time;
			this.m_fSCCreateTime = GameTime.time;
			this.m_sUpdateStatus += 1;
			break;
		case SKILL_STATUS_SHOOT_MIDDLE:
		{
			// Every stage is checked each frame in ascending order. For example, with windows
			// [0.3, 0.6) and [0.8, 1.1), at 0.9 seconds stage 0 is closed first and then stage 1
			// sets radius 3.5 and opens the check. With overlapping windows the higher index wins
			// the radius and the hurt index.
			for (int i = 0; i < this.m_iHitCount; i++)
			{
				float elapsed = GameTime.time - this.m_fCreateTime;
				if (this.m_collider != null && elapsed >= this.m_lstHitTime[i] && elapsed < this.m_lstEndTime[i])
				{
					// Only the first three stages set a radius; any later stage keeps the last
					// radius set.
					if (i == 0)
					{
						this.ccsa.Radius = 2.5f;
					}
					if (i == 1)
					{
						this.ccsa.Radius = 3.5f;
					}
					if (i == 2)
					{
						this.ccsa.Radius = 5f;
					}
					this.m_collider.OnHitEnter = new ColliderCheckHandle(this.HitEnter);
					this.m_collider.OpenCheck();
					this.m_lstIsHit[i] = true;
					this.m_iNowHitIndex = i;
				}
				else if (this.m_collider != null && elapsed > this.m_lstEndTime[i] && this.m_lstIsHit[i])
				{
					// Reached on the first frame past the end time, since at exactly the end
					// neither branch runs. The m_lstIsHit flag makes this close happen once per
					// opening.
					this.m_collider.CloseCheck();
					this.m_lstIsHit[i] = false;
				}
			}
			// The flag is cleared on this instance so the shake fires once per cast; copies made
			// by Clone keep their own value.
			if (GameTime.time - this.m_fSCCreateTime > this.m_fBreakTime && this.m_bIsShakeCamera)
			{
				this.m_bIsShakeCamera = false;
				Player.Instance.m_cModCamera.ShakeCameraPosition(this.m_vecSCPosition, this.m_fSCTime);
			}
			// Only the stop-animate state changes when the animation ends; the shooting state
			// still waits for the 2.5-second limit below.
			if (!modAnimation.IsPlaying((ACTION_INDEX)this.m_iAnimation))
			{
				this.m_sStopAnimateState = 3;
			}
			if (GameTime.time - this.m_fCreateTime > 2.5f)
			{
				this.m_sUpdateStatus += 1;
			}
			break;
		}
		case SKILL_STATUS_SHOOT_END:
			this.m_sUpdateStatus += 1;
			break;
		case SKILL_STATUS_END:
			return false;
		}
		return true;
	}

	/// <summary>
	/// A hit counts only for a role that is of a different type than the caster, is not an NPC,
	/// does not already carry the buff and belongs to an organization.
	/// </summary>
	private void HitEnter(object sender, HitEventArgs hea)
	{
		Collider collider = hea.collider;
		Role roleScriptFromGo = RoleBaseFun.GetRoleScriptFromGo(collider.gameObject);
		if (roleScriptFromGo != null && roleScriptFromGo._roleType != this.m_cSourceRole._roleType && roleScriptFromGo._roleType != ROLE_TYPE.RT_NPC)
		{
			ModBuffProperty modBuffProperty = (ModBuffProperty)roleScriptFromGo.GetModule(MODULE_TYPE.MT_BUFF);
			if (!modBuffProperty.ContainBuff(this.m_iBuffId))
			{
				ModOrganization modOrganization = roleScriptFromGo.GetModule(MODULE_TYPE.MT_ORGANIZATION) as ModOrganization;
				if (modOrganization.OrgType != OrganizationType.OT_NONE)
				{
					ModFight modFight = (ModFight)roleScriptFromGo.GetModule(MODULE_TYPE.MT_FIGHT);
					FightInfo fightInfo = new FightInfo();
					fightInfo._role = this.m_cSourceRole;
					// Damage uses the hurt value of the most recently opened stage.
					fightInfo._damage = this.m_lstHurtValue[this.m_iNowHitIndex] * -1f;
					fightInfo._fightType = FightInfo.FightType.FT_MAG;
					fightInfo.hurtBev = this.SkillHitID;
					// The attack point is the caster's position, not the hit point.
					fightInfo.attackPoint = this.m_cSourceRole.GetPos();
					fightInfo.screenShakeID = 1;
					fightInfo.timeScaleID = 1;
					modFight.Hurt(fightInfo, ACTION_INDEX.AN_NONE);
					Monster monster = roleScriptFromGo as Monster;
					// Bosses and elites take damage but never receive the buff, so they can be hit
					// again by later stages; a target that is not a Monster counts as ordinary.
					if ((monster == null || (monster.Identity() != IdentityType.Boss && monster.Identity() != IdentityType.Elite)) && modBuffProperty != null)
					{
						modBuffProperty.AddBuff(this.m_iBuffId);
					}
				}
			}
		}
	}
}
