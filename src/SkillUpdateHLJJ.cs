/*
 * Runs a timed area strike. Init builds an animation player for the caster, and each Update tick
 * first updates that player, then steps through a chain of delays. Each delay restarts
 * m_fCreateTime. The strike effect spawns with its collider closed, then opens it for a short
 * window while the screen shakes, then closes it again. During that window HitEnter hurts every
 * monster-organization role the collider touches and may add a buff to non-boss, non-elite
 * monsters.
 */
using System;
using System.Collections.Generic;
using NS_RoleBaseFun;
using UnityEngine;
using UnityUtility;

public class SkillUpdateHLJJ : SkillPlayer

{

	private const short SKILL_VALUE_COUNT = 1;

	private const short SKILL_STATUS_NONE = 0;

	private const short SKILL_STATUS_BEGIN = 1;

	private const short SKILL_STATUS_SHOOT_BEGIN = 2;

	private const short SKILL_STATUS_SHOOT_MIDDLE = 3;

	private const short SKILL_STATUS_SHOOT_MIDDLE1 = 4;

	private const short SKILL_STATUS_SHOOT_END = 5;

	private const short SKILL_STATUS_END = 6;

	private int m_iAnimation;

	private float m_fAnimationSpeed;

	private int m_iShockId;

	private int m_iEffectID;

	private float m_fBreakTime;

	private float m_fStartTime;

	private float m_fEndTime;

	private float m_fHurtValue;

	private int m_iHurtAni;

	private int m_iBuffId;

	/// <summary>
	/// Collider of the spawned effect; set in status 2 and used in statuses 3 and 4 and, through
	/// the hit callback, in HitEnter.
	/// </summary>
	private ColliderCheckObject m_collider;

	/// <summary>
	/// Created by Init for each cast; Update reads its progress to release state changes and
	/// control.
	/// </summary>
	private PlayRoleAnimationOnce play;

	public SkillUpdateHLJJ()

	{

		base.m_sTargetType = 4;

		base.m_sRangeType = 4;

		base.m_sStopAnimateState = 4;

	}

	/// <summary>
	/// Copies only the configuration fields; the collider and animation player are per-cast and are
	/// set by Update and Init.
	/// </summary>
	public SkillUpdateHLJJ(SkillUpdateHLJJ sujj) : base(sujj)

	{

		this.m_iAnimation = sujj.m_iAnimation;

		this.m_fAnimationSpeed = sujj.m_fAnimationSpeed;

		this.m_iShockId = sujj.m_iShockId;

		this.m_iEffectID = sujj.m_iEffectID;

		this.m_fBreakTime = sujj.m_fBreakTime;

		this.m_fStartTime = sujj.m_fStartTime;

		this.m_fEndTime = sujj.m_fEndTime;

		this.m_fHurtValue = sujj.m_fHurtValue;

		this.m_iHurtAni = sujj.m_iHurtAni;

		this.m_iBuffId = sujj.m_iBuffId;

	}

	public override KeyValuePair<string, Type>[] GetRes()

	{

		List<KeyValuePair<string, Type>> list = new List<KeyValuePair<string, Type>>();

		if (base.GetRes() != null)

		{

			list.AddRange(base.GetRes());

		}

		KeyValuePair<string, Type>[] effectResPath = UtilityRoleResource.GetEffectResPath(this.m_iEffectID);

		if (effectResPath != null)

		{

			list.AddRange(effectResPath);

		}

		return list.ToArray();

	}

	public override CSkillBase Clone()

	{

		SkillUpdateHLJJ skillUpdateHLJJ = new SkillUpdateHLJJ(this);

		return skillUpdateHLJJ;

	}

	/// <summary>
	/// base.Init runs first, so the animation player is bound to whichever role that call leaves in
	/// m_cSourceRole.
	/// </summary>
	public override void Init(Role sourceRole, Role targetRole, Vector3 targetPos)

	{

		base.Init(sourceRole, targetRole, targetPos);

		this.play = new PlayRoleAnimationOnce();

		this.play.SetActor(this.m_cSourceRole);

		this.play.AniINdex = this.m_iAnimation;

	}

	public override void Write(CSerializer cs)

	{

		base.Write(cs);

		cs.Write(this.m_iAnimation);

		cs.Write(this.m_fAnimationSpeed);

		cs.Write(this.m_iShockId);

		cs.Write(this.m_iEffectID);

		cs.Write(this.m_fBreakTime);

		cs.Write(this.m_fStartTime);

		cs.Write(this.m_fEndTime);

		cs.Write(this.m_fHurtValue);

		cs.Write(this.m_iHurtAni);

		cs.Write(this.m_iBuffId);

	}

	public override void Read(CSerializer cs)

	{

		base.Read(cs);

		this.m_iAnimation = cs.ReadInt32();

		this.m_fAnimationSpeed = cs.ReadFloat();

		this.m_iShockId = cs.ReadInt32();

		this.m_iEffectID = cs.ReadInt32();

		this.m_fBreakTime = cs.ReadFloat();

		this.m_fStartTime = cs.ReadFloat();

		this.m_fEndTime = cs.ReadFloat();

		this.m_fHurtValue = cs.ReadFloat();

		this.m_iHurtAni = cs.ReadInt32();

		this.m_iBuffId = cs.ReadInt32();

	}

	/// <summary>
	/// Consumes ten entries after the base entries, in the same order as Write and Read.
	/// </summary>
	public override void TextRead(List<string> infoList, ref int index)

	{

		base.TextRead(infoList, ref index);

		this.m_iAnimation = Convert.ToInt32(infoList[index++]);

		this.m_fAnimationSpeed = Convert.ToSingle(infoList[index++]);

		this.m_iShockId = Convert.ToInt32(infoList[index++]);

		this.m_iEffectID = Convert.ToInt32(infoList[index++]);

		this.m_fBreakTime = Convert.ToSingle(infoList[index++]);

		this.m_fStartTime = Convert.ToSingle(infoList[index++]);

		this.m_fEndTime = Convert.ToSingle(infoList[index++]);

		this.m_fHurtValue = Convert.ToSingle(infoList[index++]);

		this.m_iHurtAni = Convert.ToInt32(infoList[index++]);

		this.m_iBuffId = Convert.ToInt32(infoList[index++]);

	}

	/// <summary>
	/// The player is updated before the status switch, so the flags it sets apply on the same tick
	/// even after the strike has finished.
	/// </summary>
	public override bool Update()

	{

		if (!base.Update())

		{

			return false;

		}

		if (!this.play.Update())

		{

			base.m_bCanChangeState = true;

		}

		// Control is released once the time left in the animation is no more than backTime; for
		// example, a 2.0 s clip at 1.6 s with backTime 0.5 leaves 0.4 and releases it.
		if (this.play.GetLength() - this.play.GetCurrentTime() <= base.backTime)

		{

			base.IsOutControl = true;

		}

		switch (this.m_sUpdateStatus)

		{

		case SKILL_STATUS_BEGIN:

			if (this.m_cTargetRole != null)

			{

				// The target's x and z are used with the caster's own y, so the caster turns only
				// around the vertical axis.
				this.m_cSourceRole.GetTrans().LookAt(new Vector3(this.m_cTargetRole.GetPos().x, this.m_cSourceRole.GetPos().y, this.m_cTargetRole.GetPos().z));

			}

			this.m_sUpdateStatus += 1;

			break;

		case SKILL_STATUS_SHOOT_BEGIN:

			// Delays chain from m_fCreateTime as it stood on entry: the effect appears after 0.65
			// s, hits open 0.35 s later and close 0.2 s after that, 1.2 s in all.
			if (GameTime.time - this.m_fCreateTime > 0.65f)

			{

				int ID = SingletonMono<EffectManager>.GetInstance().AddEffectFixure(this.m_iEffectID, this.m_cSourceRole.GetPos(), this.m_cSourceRole.GetTrans().rotation);

				// The collider is closed right after spawning, so nothing is hit before status 3
				// opens it.
				this.m_collider = Singleton<ActorManager>.GetInstance().GetObject(ID).GetComponentInChildren<ColliderCheckObject>();

				this.m_collider.CloseCheck();

				this.m_fCreateTime = GameTime.time;

				this.m_sUpdateStatus += 1;

			}

			break;

		case SKILL_STATUS_SHOOT_MIDDLE:

			if (GameTime.time - this.m_fCreateTime > 0.35f)

			{

				this.m_collider.OpenCheck();

				// The handler is attached together with opening the check, so hits are counted
				// only in the 0.2 s window that status 4 closes.
				this.m_collider.OnHitEnter = new ColliderCheckHandle(this.HitEnter);

				this.m_fCreateTime = GameTime.time;

				this.m_sUpdateStatus += 1;

				SingletonMono<ScreenShockController>.GetInstance().Shock(this.m_iShockId);

			}

			break;

		case SKILL_STATUS_SHOOT_MIDDLE1:

			if (GameTime.time - this.m_fCreateTime > 0.2f)

			{

				this.m_collider.CloseCheck();

				this.m_sUpdateStatus += 1;

			}

			break;

		case SKILL_STATUS_SHOOT_END:

			this.m_sUpdateStatus += 1;

			break;

		case SKILL_STATUS_END:

			return false;

		}

		return true;

	}

	/// <summary>
	/// Handles one collider contact; contacts that are not roles, or whose organization is not
	/// monster, are ignored.
	/// </summary>
	private void HitEnter(object sender, HitEventArgs hea)

	{

		Collider collider = hea.collider;

		Role roleScriptFromGo = RoleBaseFun.GetRoleScriptFromGo(collider.gameObject);

		if (roleScriptFromGo != null)

		{

			ModOrganization modOrganization = roleScriptFromGo.GetModule(MODULE_TYPE.MT_ORGANIZATION) as ModOrganization;

			if (modOrganization != null && modOrganization.OrgType == ORG_TYPE.OT_MONSTER)

			{

				ModFight modFight = (ModFight)roleScriptFromGo.GetModule(MODULE_TYPE.MT_FIGHT);

				FightInfo fightInfo = new FightInfo();

				fightInfo._role = this.m_cSourceRole;

				// Damage is passed as a negative value, so m_fHurtValue = 50 becomes -50.
				fightInfo._damage = this.m_fHurtValue * -1f;

				fightInfo._fightType = FightInfo.FightType.FT_MAG;

				fightInfo.hurtBev = this.m_iHurtAni;

				fightInfo.attackPoint = this.m_cSourceRole.GetPos();

				fightInfo.screenShakeID = 1;

				fightInfo.timeScaleID = 1;

				// The knockback vector uses m_fVForce upward and m_fHForce along z, with no
				// sideways part.
				fightInfo.attackForce = new Vector3(0f, this.m_fVForce, this.m_fHForce);

				modFight.Hurt(fightInfo, ACTION_INDEX.AN_NONE);

				Monster monster = roleScriptFromGo as Monster;

				// Boss and elite monsters take the damage but never the buff, and a buff id of
				// zero means no buff is added.
				if (monster.Identity() != IdentityType.Boss && monster.Identity() != IdentityType.Elite)

				{

					ModBuffProperty modBuffProperty = (ModBuffProperty)roleScriptFromGo.GetModule(MODULE_TYPE.MT_BUFF);

					if (this.m_iBuffId != 0)

					{

						modBuffProperty.AddBuff(this.m_iBuffId);

					}

				}

			}

		}

	}

	public override void Destory()

	{

		base.Destory();

	}

}
