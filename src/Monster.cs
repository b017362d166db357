/*
 * A monster: made by RoleManager.CreateRoleGO from a spawn point (GameObjSpawn.SpawnInfo, whose
 * ObjectType is the monster id) and its row of the monster table (MonInfo). It gets the fighting
 * modules and, when it has a behaviour tree, the AI. Its rank (Identity) comes from the table; it
 * dies by the table's die rule (death clip, body stay time) and is then removed from the scene;
 * its death records it in the player's journal (Handbook).
 */
using UnityEngine;
using System.Collections.Generic;

public class Monster : Role
{
	public MonsterInfo MonInfo;

	public Monster()
	{
		_roleType = ROLE_TYPE.RT_MONSTER;
		MFSType = MFS_TALBE_TYPE.MONSTER;
	}

	/// <summary>
	/// Builds a monster under rootGO at the spawn point.
	/// </summary>
	public static Monster Create(GameObject rootGO, GameObjSpawn.SpawnInfo spawnInfo, MonsterInfo mi, int id)
	{
		Monster role = new Monster();
		role.MonInfo = new MonsterInfo(mi);
		role.SpawnInfo = spawnInfo;
		role.ID = id;
		role.RoleName = mi.Name;
		role.roleGameObject.CreatGO(mi.ModelID, spawnInfo.position, spawnInfo.rotation);
		role.roleGameObject.RoleBind.SetRole(role);
		if (rootGO != null)
			role.GetTrans().parent = rootGO.transform;
		role.roleGameObject.RoleBody.name = mi.Name + mi.ID + "_" + id;
		role.BevTreeID = spawnInfo.bevTreeID > 0 ? spawnInfo.bevTreeID : mi.bevNodeType;
		role.SkillList.AddRange(mi._attackSkill);
		role.SetChildrenGameObj(role.roleGameObject.RoleBody);
		role.roleGameObject.EnableRagdoll(false);
		role.CreateModule();
		ModOrganization org = role.GetModule(MODULE_TYPE.MT_ORGANIZATION) as ModOrganization;
		if (org != null && spawnInfo.orgType != ORG_TYPE.OT_PLAYER)
			org.OrgType = spawnInfo.orgType;
		if (role.modMFS != null)
			role.modMFS.ChangeStateToIdle();
		return role;
	}

	public override void CreateModule()
	{
		base.CreateModule();
		if (roleGameObject.RoleAnimation == null && roleGameObject.RoleBody != null)
			roleGameObject.RoleBody.AddComponent<Animation>();
		AddModule(new ModAnimation(this, roleGameObject.RoleAnimation, roleGameObject.RoleController));
		modMFS = new ModControlMFS(gameObject, this);
		AddModule(modMFS);
		ModAttribute att = new ModAttribute(this);
		AddModule(att);
		SetMonsterAttribute(att);
		AddModule(new ModOrganization(this));
		AddModule(new ModFight(this));
		AddModule(new ModBuffProperty(this));
		AddModule(new ModSkillProperty(this));
		AddModule(new ModColliderProperty(this));
		AddModule(new ModQTEProperty(this));
		AddModule(new ModVoice(this));
		if (BevTreeID > 0)
		{
			modAi = new ModBehaviorAI(this);
			AddModule(modAi);
		}
		InitRole();
	}

	private void SetMonsterAttribute(ModAttribute att)
	{
		if (MonInfo == null)
			return;
		att.SetAttributeNum(ATTRIBUTE_TYPE.ATT_HP, MonInfo.MaxHp, true);
		att.SetAttributeNum(ATTRIBUTE_TYPE.ATT_PHY_ATK, MonInfo.PhyAtk, true);
		att.SetAttributeNum(ATTRIBUTE_TYPE.ATT_PHY_DEF, MonInfo.PhyDef, true);
		att.SetAttributeNum(ATTRIBUTE_TYPE.ATT_MAG_ATK, MonInfo.MagAtk, true);
		att.SetAttributeNum(ATTRIBUTE_TYPE.ATT_MAG_DEF, MonInfo.MagDef, true);
		att.SetAttributeNum(ATTRIBUTE_TYPE.ATT_VIEW_RANGE, MonInfo.ViewRange, true);
		att.SetAttributeNum(ATTRIBUTE_TYPE.ATT_ATTACK_RANGE, MonInfo.AttackRange, true);
		att.SetAttributeNum(ATTRIBUTE_TYPE.ATT_PREPARE_TIME, MonInfo.PrepareTime, true);
		att.SetAttributeNum(ATTRIBUTE_TYPE.ATT_MOVESPEED_ORIGN, MonInfo.walkSpeed, true);
		att.SetAttributeNum(ATTRIBUTE_TYPE.ATT_MOVESPEED, MonInfo.walkSpeed, true);
		// Side-steps and backing off (the AI's left, right and fall-back moves) go at the walk speed.
		att.SetAttributeNum(ATTRIBUTE_TYPE.ATT_HMOVESPEED, MonInfo.walkSpeed, true);
		att.SetAttributeNum(ATTRIBUTE_TYPE.ATT_BMOVESPEED, MonInfo.walkSpeed, true);
		// Hits a combo has: one until the attack node's first hit picks a combo and sets its length.
		att.SetAttributeNum(ATTRIBUTE_TYPE.ATT_ATTACK_TIMES, 1f, true);
	}

	public override IdentityType Identity()
	{
		return MonInfo != null ? MonInfo.Identity : IdentityType.Bar;
	}

	public override int GetDetailType()
	{
		return MonInfo != null ? MonInfo.MonsterID : 0;
	}

	public override float GetPrepareDis()
	{
		return MonInfo != null ? MonInfo.prepareDis : 0f;
	}

	public override RoleStaticInfo GetStaticRoleInfo()
	{
		return MonInfo;
	}

	public override float GetTurnSpeed()
	{
		return 360f;
	}

	/// <summary>
	/// The monster's souls fly out to the player, and its drops (its drop rule) lie in its corpse.
	/// </summary>
	protected override void OnDie()
	{
		SoulEffect.CreatByMonster(this);
		// The slain role goes into the player's journal and counts for the achievements naming it.
		if (Player.Instance != null && MonInfo != null)
		{
			Player.Instance.SystemHandbook.RecordRoleKnown(MonInfo.ID);
			Player.Instance.SystemHandbook.RecordEvent(AchievementData.ACH_CONDITION.KILL, MonInfo.ID, 1);
		}
		if (MonInfo == null || MonInfo.DropRule <= 0)
			return;
		List<int> drops = DropItemManager.GetItemIdList(new List<int> { MonInfo.DropRule });
		if (drops.Count == 0)
			return;
		GameObjSpawn.SpawnInfo at = SpawnInfo;
		at.position = GetPos();
		at.rotation = GetTrans().rotation;
		OperableCorpse.Create(Main.Instance.gameObject, at, drops);
	}

	/// <summary>
	/// The die rule of the monster table: death clip, then the body stays BodyStayTime seconds.
	/// </summary>
	protected override RoleDieBev CreateDieBev(float stayTime)
	{
		RoleAnimationDie die = new RoleAnimationDie();
		die.SetActor(this);
		DieRuleData.Data rule = MonInfo != null ? Singleton<DieRuleData>.GetInstance().GetData(MonInfo.DieRule) : null;
		die.bodyStayTime = stayTime >= 0f ? stayTime : (rule != null ? rule.BodyStayTime : 3f);
		if (float.IsInfinity(die.bodyStayTime))
			die.bodyStayTime = float.MaxValue;
		if (rule != null && rule.DieAniIndex > 0)
			die.AniIndex = rule.DieAniIndex;
		die.destroyType = (int)RoleDieBev.DESTROY_TYPE.NONE;
		die.Reset();
		return die;
	}
}
