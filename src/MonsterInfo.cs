/*
 * One row of the monster table: the RoleStaticInfo values plus the monster's fight values, its
 * rank (Identity), how it is born and dies, what it leaves (souls, drop rules) and its skills.
 */
using System.Collections.Generic;

public class MonsterInfo : RoleStaticInfo
{
	public int MonsterID
	{
		get { return ID; }
		set { ID = value; }
	}

	public IdentityType Identity = IdentityType.Bar;
	public float MaxHp = 100f;
	public float PhyAtk = 10f;
	public float PhyDef = 0f;
	public float MagAtk = 0f;
	public float MagDef = 0f;
	public float AttackRange = 2f;
	public float PrepareTime = 2f;
	public int BornBev = 0;
	public int DieRule = 0;
	public int DieEffect = 0;
	public int DieSound = 0;
	public int SoulAmount = 0;
	public int DropRule = 0;
	public List<MonsterSkill> _attackSkill = new List<MonsterSkill>();

	public MonsterInfo()
	{
	}

	public MonsterInfo(MonsterInfo other) : base(other)
	{
		if (other == null)
			return;
		Identity = other.Identity;
		MaxHp = other.MaxHp;
		PhyAtk = other.PhyAtk;
		PhyDef = other.PhyDef;
		MagAtk = other.MagAtk;
		MagDef = other.MagDef;
		AttackRange = other.AttackRange;
		PrepareTime = other.PrepareTime;
		BornBev = other.BornBev;
		DieRule = other.DieRule;
		DieEffect = other.DieEffect;
		DieSound = other.DieSound;
		SoulAmount = other.SoulAmount;
		DropRule = other.DropRule;
		_attackSkill = new List<MonsterSkill>(other._attackSkill);
	}
}
