/*
 * The fight module of a role: takes the hits of others and starts the role's own attacks. Hurt
 * first runs the role's before-hurt handlers (Player.EventHandlerManager), then works out the harm
 * of a FightInfo (the raw _damage, the attacker's calculated attack lowered by
 * the target's defence, a share of the target's max HP), lowers the target's HP by it and floats
 * the number over it (FloatShowContainer), lets the
 * hit's handler see it, shows the hit effect and sends the role into its hurt state; at 0 HP the
 * role dies. A role that is invincible (rolling, Role.Invincible) takes no harm; a strong role
 * (super armour) takes harm but no hurt reaction.
 */
using UnityEngine;

public class ModFight : Module
{
	/// <summary>
	/// 无敌
	/// </summary>
	public bool IsInvincible = false;

	/// <summary>
	/// 霸体: hits do not interrupt the role.
	/// </summary>
	private bool m_bStrong = false;

	/// <summary>
	/// The role this role attacks.
	/// </summary>
	public Role TargetRole;

	// 蓄力
	public int GatherSkillID = 0;
	public bool IsStrengthFull = false;
	public bool IsUsingWeapon = false;

	/// <summary>
	/// The last hit the role took.
	/// </summary>
	public FightInfo LastHurtInfo;

	public ModFight(Role role) : base(role)
	{
		ModType = MODULE_TYPE.MT_FIGHT;
	}

	public bool IsStrong
	{
		get { return m_bStrong; }
	}

	public void SetStrong(bool strong)
	{
		m_bStrong = strong;
	}

	public override void Reset()
	{
		IsInvincible = false;
		m_bStrong = false;
		IsStrengthFull = false;
		IsUsingWeapon = false;
		LastHurtInfo = null;
	}

	public void Hurt(FightInfo info)
	{
		Hurt(info, ACTION_INDEX.AN_NONE);
	}

	/// <summary>
	/// Applies a hit. hurtAni, when not AN_NONE, is the clip the role plays for it instead of its
	/// hurt state.
	/// </summary>
	public void Hurt(FightInfo info, ACTION_INDEX hurtAni)
	{
		if (info == null || m_cRole == null || !m_cRole.isAlive())
			return;
		if (IsInvincible || m_cRole.Invincible)
			return;
		ModAttribute att = m_cRole.GetModule(MODULE_TYPE.MT_ATTRIBUTE) as ModAttribute;
		if (att == null)
			return;

		Player player = m_cRole as Player;
		if (player != null && player.EventHandlerManager != null)
			player.EventHandlerManager.OnBeforeHurt(info);
		if (!m_cRole.isAlive())
			return;

		HurtedArgs args = new HurtedArgs(info);
		if (info.hurtedHandle != null)
			info.hurtedHandle(this, args);
		if (args.isWuDi)
			return;

		float change = CalculateHpChange(info, att);
		LastHurtInfo = info;
		att.UpdateAttributeNum(ATTRIBUTE_TYPE.ATT_HP, change, false);
		ShowNum(change);

		// The attacker's talisman gauge charges with the player's weapon hits.
		Player attacker = info._role as Player;
		if (attacker != null && attacker != m_cRole && info._figureEnergy > 0f && attacker.SystemFigure != null)
			attacker.SystemFigure.AddFigureEnergy(info._figureEnergy);

		CreatHurtEffect(info);
		if (info.screenShakeID > 0)
			SingletonMono<ScreenShockController>.GetInstance().Shock(info.screenShakeID);
		if (info.timeScaleID > 0)
			SingletonMono<BulletTimeController>.GetInstance().ChangeTimeScale(info.timeScaleID);

		if (att.GetAttributeValue(ATTRIBUTE_TYPE.ATT_HP) <= 0f)
		{
			m_cRole.Die(false);
			return;
		}

		if (change >= 0f || args.isBaTi)
			return;
		if (m_bStrong && info.hurtLevel != FightInfo.HURT_LEVEL.BREAK_ALL)
			return;

		if (hurtAni != ACTION_INDEX.AN_NONE)
		{
			ModAnimation ani = m_cRole.GetModule(MODULE_TYPE.MT_MOTION) as ModAnimation;
			if (ani != null)
				ani.PlayAnimation(hurtAni, 1f, WrapMode.Once, false, true);
			return;
		}
		if (m_cRole.modMFS != null)
			m_cRole.modMFS.ChangeState(new ControlEventHurt(info.hurtLevel == FightInfo.HURT_LEVEL.BREAK_ALL, info));
	}

	/// <summary>
	/// The change of the target's HP a hit makes: negative is harm, positive heals.
	/// _damage counts as it is; a calculated attack is lowered by the defence of its kind (at
	/// least 1 harm is left); _percentDamage (0..1) takes that share of the max HP.
	/// </summary>
	public static float CalculateHpChange(FightInfo info, ModAttribute att)
	{
		float change = info._damage;
		if (info._calculatedDamage > 0f)
		{
			float def = info._fightType == FightInfo.FightType.FT_MAG ? att.MagDefenceMan.GetValue() : att.PhyDefenceMan.GetValue();
			change -= Mathf.Max(1f, info._calculatedDamage - def);
		}
		if (info._percentDamage > 0f)
			change -= att.GetAttributeValue(ATTRIBUTE_TYPE.ATT_MAXHP) * info._percentDamage;
		return change;
	}

	/// <summary>
	/// Floats the HP change over the role (a monster's in the monster digits).
	/// </summary>
	private void ShowNum(float change)
	{
		int num = Mathf.RoundToInt(change);
		if (num == 0)
			return;
		FloatShowContainer numbers = Singleton<FloatShowContainer>.GetInstance();
		numbers.bIsMonster = !(m_cRole is Player);
		numbers.ShowNum(num, m_cRole, false);
	}

	/// <summary>
	/// Shows the hit's effect where it landed: a skill's own effect first, else the one that the
	/// hurt-effect table gives the weapon's material on a role's body (body type 0, as a role's hit
	/// parts report), as HarmUpdateBase.CreatHurtEffect picks it.
	/// </summary>
	public void CreatHurtEffect(FightInfo info)
	{
		if (info == null)
			return;
		int effectId = -1;
		if (info.hurtEffectInfo != null)
			effectId = info.hurtEffectInfo.effectID;
		else
		{
			HurtEffect he = Singleton<HurtEffectData>.GetInstance().GetData(info.weaponMateriaType, 0);
			if (he != null)
				effectId = he.EffectID;
		}
		if (effectId <= 0)
			return;
		Vector3 pos = info.hurtPoint != Vector3.zero ? info.hurtPoint : m_cRole.GetPos() + Vector3.up;
		SingletonMono<EffectManager>.GetInstance().AddEffect(effectId, info.attackPoint, pos - info.attackPoint, pos, Quaternion.identity);
	}

	/// <summary>
	/// Starts hit count of attack combo index (the monster AI's melee attack) at TargetRole.
	/// </summary>
	public bool Attack(int count, int index)
	{
		if (m_cRole == null || m_cRole.modMFS == null)
			return false;
		Vector3 dir = m_cRole.GetTrans() != null ? m_cRole.GetTrans().forward : Vector3.forward;
		if (TargetRole != null)
			dir = TargetRole.GetPos() - m_cRole.GetPos();
		return m_cRole.modMFS.ChangeState(new ControlEventAttack(false, dir, TargetRole, count, index));
	}

	/// <summary>
	/// Casts the skill of a full charge.
	/// </summary>
	public bool UseGatherSkill()
	{
		if (GatherSkillID <= 0 || m_cRole == null)
			return false;
		ModSkillProperty skills = m_cRole.GetModule(MODULE_TYPE.MT_SKILL) as ModSkillProperty;
		if (skills == null)
			return false;
		IsStrengthFull = false;
		return skills.UseSkillById(GatherSkillID, TargetRole, TargetRole != null ? TargetRole.GetPos() : m_cRole.GetPos());
	}
}
