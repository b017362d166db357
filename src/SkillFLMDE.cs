/*
 * Casts a timed area hit. On its first update it turns the caster toward the target position,
 * spawns the effect at the caster and takes the collider checker from that effect's object, kept
 * closed. From 0.2 to 1.3 seconds after the spawn the checker stays open with HitEnter as its
 * handler. Init must run before Update, which reads the animation helper that Init builds; Update
 * then steps the status up to the end state and returns false there.
 */
using System;
using System.Collections.Generic;
using NS_RoleBaseFun;
using UnityEngine;
using UnityUtility;

public class SkillFLMDE : SkillPlayer
{
	private const short SKILL_VALUE_COUNT = 1;

	private const short SKILL_STATUS_NONE = 0;

	private const short SKILL_STATUS_BEGIN = 1;

	private const short SKILL_STATUS_SHOOT_BEGIN = 2;

	private const short SKILL_STATUS_SHOOT_MIDDLE = 3;

	private const short SKILL_STATUS_SHOOT_END = 4;

	private const short SKILL_STATUS_END = 5;

	private int m_iAnimation;

	private int m_iEffectId;

	private float m_fHurtValue;

	private int m_iBuffId;

	/// <summary>
	/// Id returned by the spawn call. It is used to find the effect's object and, in Destory, to
	/// ask whether that effect still exists.
	/// </summary>
	private int m_iNowEffectId;

	private PlayRoleAnimationOnce play;

	private ColliderCheckObject scco;

	public SkillFLMDE()
	{
		this.m_sTargetType = 4;
		this.m_sRangeType = 4;
		this.m_sStopAnimateState = 4;
	}

	/// <summary>
	/// Copies only configured values. The animation helper, effect id and checker belong to one
	/// cast and are rebuilt by Init or Update.
	/// </summary>
	public SkillFLMDE(SkillFLMDE subz) : base(subz)
	{
		this.m_iAnimation = subz.m_iAnimation;
		this.m_iEffectId = subz.m_iEffectId;
		this.m_fHurtValue = subz.m_fHurtValue;
		this.m_iBuffId = subz.m_iBuffId;
	}

	/// <summary>
	/// Collects the base resources plus those of the configured effect, skipping null results, so
	/// the effect can be loaded before casting.
	/// </summary>
	public override KeyValuePair<string, Type>[] GetRes()
	{
		List<KeyValuePair<string, Type>> list = new List<KeyValuePair<string, Type>>();
		if (base.GetRes() != null)
		{
			list.AddRange(base.GetRes());
		}
		KeyValuePair<string, Type>[] effectResPath = UtilityRoleResource.GetEffectResPath(this.m_iEffectId);
		if (effectResPath != null)
		{
			list.AddRange(effectResPath);
		}
		return list.ToArray();
	}

	public override CSkillBase Clone()
	{
		return new SkillFLMDE(this);
	}

	public override void Init(Role sourceRole, Role targetRole, Vector3 targetPos)
	{
		base.Init(sourceRole, targetRole, targetPos);
		this.m_iNowEffectId = 0;
		this.play = new PlayRoleAnimationOnce();
		this.play.SetActor(this.m_cSourceRole);
		this.play.AniINdex = this.m_iAnimation;
	}

	/// <summary>
	/// Field order here must match Read and TextRead, or later values are read into the wrong
	/// fields.
	/// </summary>
	public override void Write(CSerializer cs)
	{
		base.Write(cs);
		cs.Write(this.m_iAnimation);
		cs.Write(this.m_iEffectId);
		cs.Write(this.m_fHurtValue);
		cs.Write(this.m_iBuffId);
	}

	public override void Read(CSerializer cs)
	{
		base.Read(cs);
		this.m_iAnimation = cs.ReadInt32();
		this.m_iEffectId = cs.ReadInt32();
		this.m_fHurtValue = cs.ReadFloat();
		this.m_iBuffId = cs.ReadInt32();
	}

	public override void TextRead(List<string> infoList, ref int index)
	{
		base.TextRead(infoList, ref index);
		this.m_iAnimation = Convert.ToInt32(infoList[index++]);
		this.m_iEffectId = Convert.ToInt32(infoList[index++]);
		this.m_fHurtValue = Convert.ToSingle(infoList[index++]);
		this.m_iBuffId = Convert.ToInt32(infoList[index++]);
	}

	public override bool Update()
	{
		if (!base.Update())
		{
			return false;
		}
		if (!this.play.Update())
		{
			this.m_bCanChangeState = true;
		}
		// Marks the skill out of control once the remaining animation time is within backTime; for
		// example length 1.5, current 1.2 and backTime 0.3 gives 0.3 <= 0.3, so it is set.
		if (this.play.GetLength() - this.play.GetCurrentTime() <= this.backTime)
		{
			this.IsOutControl = true;
		}
		switch (this.m_sUpdateStatus)
		{
		case SKILL_STATUS_BEGIN:
		{
			Vector3 targetPos = base.GetTargetPos();
			// A zero vector is treated as no target position, so the caster keeps its facing.
			if (targetPos != Vector3.zero)
			{
				this.m_cSourceRole.GetTrans().LookAt(targetPos);
			}
			this.m_iNowEffectId = SingletonMono<EffectManager>.GetInstance().AddEffectFixure(this.m_iEffectId, this.m_cSourceRole.GetPos(), this.m_cSourceRole.GetTrans().rotation);
			this.scco = Singleton<ActorManager>.GetInstance().GetObject(this.m_iNowEffectId).GetComponentInChildren<ColliderCheckObject>();
			this.scco.CloseCheck();
			this.m_fCreateTime = GameTime.time;
			this.m_sUpdateStatus++;
			break;
		}
		case SKILL_STATUS_SHOOT_BEGIN:
		{
			float elapsed = GameTime.time - this.m_fCreateTime;
			// The handler is reassigned and the check reopened on every frame inside the window.
			// At exactly 1.3 neither branch runs, and the first frame past it closes the check and
			// moves on.
			if (elapsed >= 0.2f && elapsed < 1.3f)
			{
				this.scco.OnHitEnter = new ColliderCheckHandle(this.HitEnter);
				this.scco.OpenCheck();
			}
			else if (elapsed > 1.3f)
			{
				this.scco.CloseCheck();
				this.m_sUpdateStatus++;
			}
			break;
		}
		// These two states each pass in one update, so the update that reaches the end state
		// returns false three updates after the window closes.
		case SKILL_STATUS_SHOOT_MIDDLE:
			this.m_sUpdateStatus++;
			break;
		case SKILL_STATUS_SHOOT_END:
			this.m_sUpdateStatus++;
			break;
		case SKILL_STATUS_END:
			return false;
		}
		return true;
	}

	public override void Destory()
	{
		if (this.scco != null && SingletonMono<EffectManager>.GetInstance().GetEffectById(this.m_iNowEffectId) != null)
		{
			this.scco.CloseCheck();
		}
		base.Destory();
	}

	/// <summary>
	/// Hits count only for roles of a different type than the caster that are not NPCs. Damage is
	/// sent negated, with the hit point as the attack point and the vertical and horizontal forces
	/// as the y and z of the attack force.
	/// </summary>
	private void HitEnter(object sender, HitEventArgs hea)
	{
		Collider collider = hea.collider;
		Role roleScriptFromGo = RoleBaseFun.GetRoleScriptFromGo(collider.gameObject);
		if (roleScriptFromGo != null && roleScriptFromGo._roleType != this.m_cSourceRole._roleType && roleScriptFromGo._roleType != ROLE_TYPE.RT_NPC)
		{
			SingletonMono<EffectManager>.GetInstance().AddEffectFixure(311, hea.hitPoint, Quaternion.identity);
			ModFight modFight = (ModFight)roleScriptFromGo.GetModule(MODULE_TYPE.MT_FIGHT);
			FightInfo fightInfo = new FightInfo();
			fightInfo._role = this.m_cSourceRole;
			fightInfo._damage = this.m_fHurtValue * -1f;
			fightInfo._fightType = FightInfo.FightType.FT_MAG;
			fightInfo.hurtBev = this.SkillHitID;
			fightInfo.attackPoint = hea.hitPoint;
			fightInfo.screenShakeID = 1;
			fightInfo.timeScaleID = 1;
			fightInfo.attackForce = new Vector3(0f, this.m_fVForce, this.m_fHForce);
			modFight.Hurt(fightInfo, ACTION_INDEX.AN_NONE);
			ModOrganization modOrganization = roleScriptFromGo.GetModule(MODULE_TYPE.MT_ORGANIZATION) as ModOrganization;
			if (modOrganization.OrgType != OrganizationType.OT_NONE)
			{
				ModBuffProperty modBuffProperty = (ModBuffProperty)roleScriptFromGo.GetModule(MODULE_TYPE.MT_BUFF);
				if (modBuffProperty != null)
				{
					modBuffProperty.AddBuff(this.m_iBuffId);
				}
			}
		}
	}
}
