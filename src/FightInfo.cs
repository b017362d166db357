/*
 * One hit: who attacks (_role), with what (physical or magic, the skill, the weapon and its
 * material), how hard (_damage is the raw change of the target's HP, negative for harm;
 * _calculatedDamage the attack value worked out from the attacker's attributes; _percentDamage a
 * share of the target's max HP), where from (attackPoint, hurtPoint), how the target reacts
 * (hurtBev, hurtLevel, attackForce) and the screen effects it triggers (screenShakeID,
 * timeScaleID). ModFight.Hurt applies it to the target.
 */
using UnityEngine;

public class FightInfo
{
	public enum FightType
	{
		FT_PHY = 0,		//物理
		FT_MAG,			//法术
	}

	/// <summary>
	/// Where a hit's effect appears.
	/// </summary>
	public enum HURT_EFFECT_TYPE
	{
		NONE = 0,
		POSITION,		//在受击点
		BIND,			//绑定在受击者身上
	}

	/// <summary>
	/// How much a hit breaks the target's guard; BREAK_ALL breaks every guard (super armour too).
	/// </summary>
	public enum HURT_LEVEL
	{
		NORMAL = 0,
		BREAK_NORMAL,
		BREAK_ALL,
	}

	public enum HurtBevType
	{
		HBT_NONE = 0,
		HBT_ENEMYLIGHTHURT,
		HBT_ENEMYHEAVYHURT,
		HBT_FLY,
		HBT_DOWN,
	}

	public enum enScreenShakeEffectType
	{
		NONE = 0,
		NORMAL,
		STRONG,
	}

	public enum enScreenTimeScaleEffectType
	{
		NONE = 0,
		NORMAL,
		STRONG,
	}

	/// <summary>
	/// The effect shown where the hit lands.
	/// </summary>
	public class HurtEffectInfo
	{
		public HURT_EFFECT_TYPE effectType;
		public int effectID;

		public HurtEffectInfo()
		{
		}

		public HurtEffectInfo(HURT_EFFECT_TYPE type, int id)
		{
			effectType = type;
			effectID = id;
		}
	}

	public Role _role;
	public float _damage = 0f;
	public float _calculatedDamage = 0f;
	public float _percentDamage = 0f;
	public FightType _fightType = FightType.FT_PHY;
	public float _figureEnergy = 0f;
	public int _weaponType = 0;

	public int skillID = 0;
	public int hurtBev = 0;
	public HURT_LEVEL hurtLevel = HURT_LEVEL.NORMAL;

	public Vector3 attackPoint = Vector3.zero;
	public Vector3 hurtPoint = Vector3.zero;
	public Vector3 attackForce = Vector3.zero;

	public int screenShakeID = 0;
	public int timeScaleID = 0;
	public int figureID = 0;
	public float harmScale = 1f;
	public int weaponMateriaType = 0;

	public HurtEffectInfo hurtEffectInfo;
	public HurtedHandle hurtedHandle;

	public FightInfo()
	{
	}

	public FightInfo Clone()
	{
		return (FightInfo)MemberwiseClone();
	}
}
