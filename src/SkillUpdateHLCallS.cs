/*
 * Summons three allied monsters around the caster as a timed skill. Configuration comes from Read,
 * TextRead or the copy constructor; Init resets the per-cast state; Update then runs once per tick
 * as a small state machine. Update picks three spawn points, waits briefly, removes earlier copies
 * of the first monster type, spawns the monsters with an appearance effect, and finishes when the
 * cast animation stops. GetRes lists the effect and monster resources so they can be loaded before
 * the skill runs.
 */
using System;
using System.Collections.Generic;
using NS_RoleBaseFun;
using UnityEngine;
using UnityUtility;

public class SkillUpdateHLCallS : CSkillBase

{

	private const short SKILL_VALUE_COUNT = 1;

	/// <summary>
	/// These constants name the values of m_sUpdateStatus that Update switches on.
	/// </summary>
	private const short SKILL_STATUS_NONE = 0;

	private const short SKILL_STATUS_BEGIN = 1;

	private const short SKILL_STATUS_SHOOT_BEGIN = 2;

	private const short SKILL_STATUS_SHOOT_MIDDLE = 3;

	private const short SKILL_STATUS_SHOOT_END = 4;

	private const short SKILL_STATUS_END = 5;

	private int m_iAnimation;

	private int m_iEffectId;

	private float m_fBreakTime;

	private int m_iMonsterId;

	private int m_iMonsterIdb;

	private int m_iMonsterIdc;

	private int m_iMonsterAppearEff;

	private float m_fRadius;

	private int m_iCount;

	/// <summary>
	/// One-shot guard that keeps status 3 from spawning twice; Init clears it for each cast.
	/// </summary>
	private bool m_IsBreak;

	/// <summary>
	/// Spawn points chosen in status 2 and used in status 3, one for each monster id.
	/// </summary>
	private Vector3 pos;

	private Vector3 posb;

	private Vector3 posc;

	private List<Vector3> m_lisPos = new List<Vector3>();

	public SkillUpdateHLCallS()

	{

		base.m_sTargetType = 4;

		base.m_sRangeType = 4;

		base.m_sStopAnimateState = 4;

	}

	/// <summary>
	/// Copies only the configuration fields; m_IsBreak and the spawn points are per-cast state that
	/// Init resets or Update recomputes.
	/// </summary>
	public SkillUpdateHLCallS(SkillUpdateHLCallS suc) : base(suc)

	{

		this.m_iAnimation = suc.m_iAnimation;

		this.m_iEffectId = suc.m_iEffectId;

		this.m_fBreakTime = suc.m_fBreakTime;

		this.m_iMonsterId = suc.m_iMonsterId;

		this.m_iMonsterIdb = suc.m_iMonsterIdb;

		this.m_iMonsterIdc = suc.m_iMonsterIdc;

		this.m_iMonsterAppearEff = suc.m_iMonsterAppearEff;

		this.m_fRadius = suc.m_fRadius;

		this.m_iCount = suc.m_iCount;

	}

	/// <summary>
	/// Joins the base resources with the fixed appearance effect and all three monster types, so
	/// everything Update spawns is covered; null results are skipped.
	/// </summary>
	public override KeyValuePair<string, Type>[] GetRes()

	{

		List<KeyValuePair<string, Type>> list = new List<KeyValuePair<string, Type>>();

		if (base.GetRes() != null)

		{

			list.AddRange(base.GetRes());

		}

		KeyValuePair<string, Type>[] effectResPath = UtilityRoleResource.GetEffectResPath(724);

		if (effectResPath != null)

		{

			list.AddRange(effectResPath);

		}

		KeyValuePair<string, Type>[] monsterRes = UtilityRoleResource.GetMonsterRes(this.m_iMonsterId);

		if (monsterRes != null)

		{

			list.AddRange(monsterRes);

		}

		KeyValuePair<string, Type>[] monsterRes2 = UtilityRoleResource.GetMonsterRes(this.m_iMonsterIdb);

		if (monsterRes2 != null)

		{

			list.AddRange(monsterRes2);

		}

		KeyValuePair<string, Type>[] monsterRes3 = UtilityRoleResource.GetMonsterRes(this.m_iMonsterIdc);

		if (monsterRes3 != null)

		{

			list.AddRange(monsterRes3);

		}

		return list.ToArray();

	}

	public override CSkillBase Clone()

	{

		SkillUpdateHLCallS skillUpdateHLCallS = new SkillUpdateHLCallS(this);

		return skillUpdateHLCallS;

	}

	/// <summary>
	/// Per-cast state is cleared before base.Init, so a reused instance never starts with m_IsBreak
	/// already set.
	/// </summary>
	public override void Init(Role sourceRole, Role targetRole, Vector3 targetPos)

	{

		this.m_IsBreak = false;

		this.m_lisPos.Clear();

		base.Init(sourceRole, targetRole, targetPos);

	}

	/// <summary>
	/// Read and TextRead must consume the fields in exactly this order and with the same types, or
	/// every later value shifts.
	/// </summary>
	public override void Write(CSerializer cs)

	{

		base.Write(cs);

		cs.Write(this.m_iAnimation);

		cs.Write(this.m_iEffectId);

		cs.Write(this.m_fBreakTime);

		cs.Write(this.m_iMonsterId);

		cs.Write(this.m_iMonsterIdb);

		cs.Write(this.m_iMonsterIdc);

		cs.Write(this.m_iMonsterAppearEff);

		cs.Write(this.m_fRadius);

		cs.Write(this.m_iCount);

	}

	public override void Read(CSerializer cs)

	{

		base.Read(cs);

		this.m_iAnimation = cs.ReadInt32();

		this.m_iEffectId = cs.ReadInt32();

		this.m_fBreakTime = cs.ReadFloat();

		this.m_iMonsterId = cs.ReadInt32();

		this.m_iMonsterIdb = cs.ReadInt32();

		this.m_iMonsterIdc = cs.ReadInt32();

		this.m_iMonsterAppearEff = cs.ReadInt32();

		this.m_fRadius = cs.ReadFloat();

		this.m_iCount = cs.ReadInt32();

	}

	/// <summary>
	/// Consumes nine entries from infoList after the base entries and leaves index just past them
	/// for the next reader.
	/// </summary>
	public override void TextRead(List<string> infoList, ref int index)

	{

		base.TextRead(infoList, ref index);

		this.m_iAnimation = Convert.ToInt32(infoList[index++]);

		this.m_iEffectId = Convert.ToInt32(infoList[index++]);

		this.m_fBreakTime = Convert.ToSingle(infoList[index++]);

		this.m_iMonsterId = Convert.ToInt32(infoList[index++]);

		this.m_iMonsterIdb = Convert.ToInt32(infoList[index++]);

		this.m_iMonsterIdc = Convert.ToInt32(infoList[index++]);

		this.m_iMonsterAppearEff = Convert.ToInt32(infoList[index++]);

		this.m_fRadius = Convert.ToSingle(infoList[index++]);

		this.m_iCount = Convert.ToInt32(infoList[index++]);

	}

	/// <summary>
	/// Returns true while the skill should keep running and false once it is finished; a false from
	/// base.Update ends it at once.
	/// </summary>
	public override bool Update()

	{

		int spawnEffectId = 724;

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

			modAnimation.PlayAnimation((ACTION_INDEX)this.m_iAnimation);

			// The three points sit at m_fRadius from the caster at -45, 0 and 45 degrees, forming
			// a fan; each angle is passed as both bounds, so the helper gets a zero-width range.
			this.pos = RoleBaseFun.GetRandomPosOnAngleRadius(this.m_cSourceRole.GetPos(), this.m_fRadius, this.m_cSourceRole, -45f, -45f);

			this.posb = RoleBaseFun.GetRandomPosOnAngleRadius(this.m_cSourceRole.GetPos(), this.m_fRadius, this.m_cSourceRole, 0f, 0f);

			this.posc = RoleBaseFun.GetRandomPosOnAngleRadius(this.m_cSourceRole.GetPos(), this.m_fRadius, this.m_cSourceRole, 45f, 45f);

			this.m_fCreateTime = GameTime.time;

			this.m_sUpdateStatus += 1;

			break;

		case SKILL_STATUS_SHOOT_MIDDLE:

			// Spawning waits until more than 0.3 s after the time stored in status 2.
			if (GameTime.time - this.m_fCreateTime > 0.3f && !this.m_IsBreak)

			{

				this.m_IsBreak = true;

				// Only roles whose mesh index equals m_iMonsterId are removed within 100 units;
				// roles from m_iMonsterIdb and m_iMonsterIdc are left in place.
				List<Role> nextParty = SceneManager.RoleMan.GetNearestParty(this.m_cSourceRole, this.m_cSourceRole.GetPos(), 100f);

				foreach (Role role in nextParty)

				{

					if (role.GetMeshIdx() == this.m_iMonsterId)

					{

						SceneManager.RoleMan.DelRole(role);

					}

				}

				// Each pass spawns all three monsters at the same three points, so m_iCount = 2
				// places six monsters, two on each point.
				for (int i = 0; i < this.m_iCount; i++)

				{

					// Height is the caster's y plus 1 plus 2; a caster at y = 10 spawns the
					// monster at y = 13, with x and z taken from pos and the rotation taken from
					// the caster.
					SDM_SpawnMonster.SD_SpawnMonster sD_SpawnMonster = SDM_SpawnMonster.CreateSpawnData(this.m_iMonsterId, new Vector3(this.pos.x, this.m_cSourceRole.GetPos().y + 1f, this.pos.z) + Vector3.up * 2f, this.m_cSourceRole.GetTrans().rotation, GameObjSpawn.SpawnType.MONSTER, ORG_TYPE.OT_PLAYER, this.m_cSourceRole.SpawnInfo.areaName, this.m_cSourceRole);

					GameData.Instance.ScrMan.Exec(12, sD_SpawnMonster);

					SingletonMono<EffectManager>.GetInstance().AddEffectFixure(spawnEffectId, this.pos, Quaternion.identity);

					SDM_SpawnMonster.SD_SpawnMonster sD_SpawnMonster2 = SDM_SpawnMonster.CreateSpawnData(this.m_iMonsterIdb, new Vector3(this.posb.x, this.m_cSourceRole.GetPos().y + 1f, this.posb.z) + Vector3.up * 2f, this.m_cSourceRole.GetTrans().rotation, GameObjSpawn.SpawnType.MONSTER, ORG_TYPE.OT_PLAYER, this.m_cSourceRole.SpawnInfo.areaName, this.m_cSourceRole);

					GameData.Instance.ScrMan.Exec(12, sD_SpawnMonster2);

					SingletonMono<EffectManager>.GetInstance().AddEffectFixure(spawnEffectId, this.posb, Quaternion.identity);

					SDM_SpawnMonster.SD_SpawnMonster sD_SpawnMonster3 = SDM_SpawnMonster.CreateSpawnData(this.m_iMonsterIdc, new Vector3(this.posc.x, this.m_cSourceRole.GetPos().y + 1f, this.posc.z) + Vector3.up * 2f, this.m_cSourceRole.GetTrans().rotation, GameObjSpawn.SpawnType.MONSTER, ORG_TYPE.OT_PLAYER, this.m_cSourceRole.SpawnInfo.areaName, this.m_cSourceRole);

					GameData.Instance.ScrMan.Exec(12, sD_SpawnMonster3);

					SingletonMono<EffectManager>.GetInstance().AddEffectFixure(spawnEffectId, this.posc, Quaternion.identity);

				}

				List<Role> nextParty2 = SceneManager.RoleMan.GetNearestParty(this.m_cSourceRole, this.m_cSourceRole.GetPos(), 100f);

				foreach (Role current2 in nextParty2)

				{

					if (current2.GetMeshIdx() == this.m_iMonsterId)

					{

						ModAttribute modAttribute = this.m_cSourceRole.GetModule(MODULE_TYPE.MT_ATTRIBUTE) as ModAttribute;

						ModAttribute modAttribute2 = current2.GetModule(MODULE_TYPE.MT_ATTRIBUTE) as ModAttribute;

						if (modAttribute != null && modAttribute2 != null)

						{

							// The monster takes the caster's health, mana, attack, defence, critical
							// and element values (at full health and mana); its own speeds and AI
							// ranges stay.
							for (ATTRIBUTE_TYPE type = ATTRIBUTE_TYPE.ATT_HP; type <= ATTRIBUTE_TYPE.ATT_EARTH_ELEMENT; type++)

							{

								modAttribute2.SetAttributeNum(type, modAttribute.GetAttributeValue(type), true);

							}

						}

					}

				}

				// Status advances only inside the guarded block, so the skill stays in status 3
				// until the delay has passed.
				this.m_sUpdateStatus += 1;

			}

			break;

		case SKILL_STATUS_SHOOT_END:

			// Ends the skill once the animation started in status 2 is no longer playing.
			if (!modAnimation.IsPlaying((ACTION_INDEX)this.m_iAnimation))

			{

				this.m_sUpdateStatus += 1;

			}

			break;

		case SKILL_STATUS_END:

			return false;

		}

		return true;

	}

	public override void Destory()

	{

		base.Destory();

	}

}
