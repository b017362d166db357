/*
 * The role manager of the scene (SceneManager.RoleMan): creates the player, monsters and NPCs
 * (CreatePlayer, CreateRoleGO from a spawn point and the monster/NPC tables, each loading first what
 * its UtilityRoleResource list names; an operable spawn point makes a chest, herb or organ from its
 * table instead: CreateOperable), keeps them in one
 * list, runs each role once a frame (Process), finds them (by id, type, side, distance and
 * direction) and removes them (DelRole). Who is an enemy or an ally of whom is decided by the
 * roles' ModOrganization.
 */
using UnityEngine;
using System.Collections.Generic;

public class RoleManager
{
	/// <summary>
	/// All roles of the scene.
	/// </summary>
	public List<Role> RoleObjList = new List<Role>();

	/// <summary>
	/// Parent of the spawned roles' bodies.
	/// </summary>
	public GameObject RoleRoot;

	private int m_nNextMonsterID = BaseRole.MONSTER_ID;
	private List<Role> m_lstIgnoreCollider = new List<Role>();
	private List<GameObjSpawn> m_lstSpawn = new List<GameObjSpawn>();

	public RoleManager()
	{
	}

	private GameObject GetRoot()
	{
		if (RoleRoot == null)
			RoleRoot = new GameObject("Roles");
		return RoleRoot;
	}

	#region 创建与删除
	/// <summary>
	/// Creates the player (once) and adds it to the scene; a player whose body is gone (the
	/// engine was reset) is replaced.
	/// </summary>
	public Player CreatePlayer()
	{
		Player player = GetPlayer();
		if (player != null && player.GetTrans() != null)
			return player;
		if (player != null)
			DelRole(player);
		UtilityPlayerResLoader.LoadRes(UtilityRoleResource.GetModelResource(Player.PLAYER_MODEL_ID));
		player = new Player();
		player.Create();
		AddRole(player);
		return player;
	}

	public void AddRole(Role role)
	{
		if (role != null && !RoleObjList.Contains(role))
			RoleObjList.Add(role);
	}

	/// <summary>
	/// Creates the role of a spawn point: a monster (SType MONSTER, ObjectType = monster id) or an
	/// NPC (SType NPC, ObjectType = NPC id). bShowBorn plays the monster's birth (spawn state).
	/// Null when the table does not know the id, and for an operable (SType OPERABLE), which is no
	/// role: CreateOperable makes it.
	/// </summary>
	public Role CreateRoleGO(GameObjSpawn.SpawnInfo spawnInfo, bool bShowBorn)
	{
		Role role = null;
		if (spawnInfo.SType == GameObjSpawn.SpawnType.OPERABLE)
		{
			CreateOperable(spawnInfo);
			return null;
		}
		if (spawnInfo.SType == GameObjSpawn.SpawnType.NPC)
		{
			NpcInfo ni = GameData.Instance.RoleData.GetNpcByType(spawnInfo.ObjectType);
			if (ni == null)
				return null;
			UtilityPlayerResLoader.LoadRes(UtilityRoleResource.GetNPCRes(spawnInfo.ObjectType));
			role = Npc.Create(GetRoot(), spawnInfo, ni);
		}
		else
		{
			MonsterInfo mi = GameData.Instance.RoleData.GetMonsterInfoByID(spawnInfo.ObjectType);
			if (mi == null)
				return null;
			UtilityPlayerResLoader.LoadRes(UtilityRoleResource.GetMonsterRes(spawnInfo.ObjectType));
			role = Monster.Create(GetRoot(), spawnInfo, mi, m_nNextMonsterID++);
		}
		AddRole(role);
		if (bShowBorn && role.modMFS != null && role is Monster)
			role.modMFS.ChangeState(new ControlEventSpawn(false, ((Monster)role).MonInfo.BornBev));
		return role;
	}

	/// <summary>
	/// ObjectType of an operable spawn: its kind (OperableItemBase.OperableItemType) times
	/// OPERABLE_KIND plus the id of its row in that kind's table (conf/OperableChest,
	/// OperableHerbal, OperableOrgan): chest 2 is 2, herb 1 is 1001, organ 1 is 2001.
	/// </summary>
	public const int OPERABLE_KIND = 1000;

	/// <summary>
	/// Creates the chest, herb or organ that an operable spawn's ObjectType names, at the spawn's
	/// place under the roles' root; null when its table has no such row.
	/// </summary>
	public OperableItemBase CreateOperable(GameObjSpawn.SpawnInfo spawnInfo)
	{
		int id = spawnInfo.ObjectType % OPERABLE_KIND;
		switch ((OperableItemBase.OperableItemType)(spawnInfo.ObjectType / OPERABLE_KIND))
		{
			case OperableItemBase.OperableItemType.Op_ChestOpe:
				OperableChestInfo chestInfo = GameData.Instance.chest.GetChestInfo(id);
				if (chestInfo == null)
					break;
				GameObject chestGo = LoadMachine.InstantiateObject(ResourceLoader.Load("Prefabs/Operable/Chest", typeof(GameObject)), spawnInfo.position, spawnInfo.rotation) as GameObject;
				chestGo.name = chestInfo.Name;
				chestGo.transform.parent = GetRoot().transform;
				OperableChest chest = chestGo.AddComponent<OperableChest>();
				chest.Create(spawnInfo, chestInfo);
				return chest;
			case OperableItemBase.OperableItemType.Op_HerbalOpe:
				OperableHerbalInfo herbalInfo = GameData.Instance.herbal.GetHerbalInfo(id);
				if (herbalInfo == null)
					break;
				GameObject herbalGo = new GameObject(herbalInfo.Name);
				herbalGo.transform.parent = GetRoot().transform;
				OperableHerbal herbal = herbalGo.AddComponent<OperableHerbal>();
				herbal.Create(spawnInfo, herbalInfo);
				return herbal;
			case OperableItemBase.OperableItemType.Op_OrganOpe:
				OperableOrganInfo organInfo = GameData.Instance.organ.GetOrganInfo(id);
				if (organInfo == null)
					break;
				return OperableOrgan.Create(GetRoot(), spawnInfo, organInfo);
		}
		Debug.LogWarning("RoleManager: no operable " + spawnInfo.ObjectType);
		return null;
	}

	/// <summary>
	/// Removes a role from the scene: its modules and its body.
	/// </summary>
	public void DelRole(Role role)
	{
		if (role == null)
			return;
		RoleObjList.Remove(role);
		m_lstIgnoreCollider.Remove(role);
		role.DestroyRole();
	}

	/// <summary>
	/// Removes every role but the player (a level change).
	/// </summary>
	public void ClearRoles(bool keepPlayer)
	{
		foreach (Role r in RoleObjList.ToArray())
		{
			if (keepPlayer && r is Player)
				continue;
			DelRole(r);
		}
		m_lstSpawn.Clear();
	}

	/// <summary>
	/// Runs every role once; called by SceneManager each frame.
	/// </summary>
	public void Process()
	{
		Role[] roles = RoleObjList.ToArray();
		for (int i = 0; i < roles.Length; i++)
		{
			if (roles[i] != null && roles[i].GetTrans() != null)
				roles[i].RoleProcess();
		}
	}

	/// <summary>
	/// Hides the NPC when it is out of the player's view range.
	/// </summary>
	public void CheckRoleInView(Role role)
	{
		Player player = GetPlayer();
		if (role == null || player == null || role.roleGameObject.RoleBody == null)
			return;
		float dis = Vector3.Distance(role.GetPos(), player.GetPos());
		role.roleGameObject.EnableBodyRender(dis <= 60f);
	}

	public void CreateSoulBall(int value, Vector3 pos)
	{
		SoulEffect.Create(SoulEffect.GET_VALUE_TYPE.SOULE, pos, value);
	}
	#endregion

	#region 刷怪点
	public void RegisterSpawn(GameObjSpawn spawn)
	{
		if (spawn != null && !m_lstSpawn.Contains(spawn))
			m_lstSpawn.Add(spawn);
	}

	public GameObjSpawn GetSpawnInfoByID(int id)
	{
		foreach (GameObjSpawn s in m_lstSpawn)
		{
			if (s != null && s.spawnInfo.ID == id)
				return s;
		}
		return null;
	}
	#endregion

	#region 碰撞
	/// <summary>
	/// The role's controller no longer collides with the other roles (a jump over them).
	/// </summary>
	public void AddIgnoreColliderRole(Role role)
	{
		if (role == null || m_lstIgnoreCollider.Contains(role))
			return;
		m_lstIgnoreCollider.Add(role);
		SetIgnore(role, true);
	}

	public void RemoveIgnoreColliderRole(Role role)
	{
		if (role == null || !m_lstIgnoreCollider.Remove(role))
			return;
		SetIgnore(role, false);
	}

	private void SetIgnore(Role role, bool ignore)
	{
		CharacterController mine = role.roleGameObject.RoleController;
		if (mine == null)
			return;
		foreach (Role other in RoleObjList)
		{
			if (other == role)
				continue;
			CharacterController cc = other.roleGameObject.RoleController;
			if (cc != null)
				Physics.IgnoreCollision(mine, cc, ignore);
		}
	}
	#endregion

	#region 查找
	public List<Role> GetAllRoles()
	{
		return new List<Role>(RoleObjList);
	}

	public List<Role> GetRoleList()
	{
		return GetAllRoles();
	}

	public Role GetRole(int id)
	{
		foreach (Role r in RoleObjList)
		{
			if (r.ID == id)
				return r;
		}
		return null;
	}

	public Player GetPlayer()
	{
		foreach (Role r in RoleObjList)
		{
			Player p = r as Player;
			if (p != null && !(r is PuppetRole))
				return p;
		}
		return null;
	}

	/// <summary>
	/// The first role of a kind whose table id (GetDetailType) is typeId.
	/// </summary>
	public Role GetRoleByType(ROLE_TYPE type, int typeId)
	{
		foreach (Role r in RoleObjList)
		{
			if (r._roleType == type && (type == ROLE_TYPE.RT_PLAYER || r.GetDetailType() == typeId))
				return r;
		}
		return null;
	}

	public Role GetMonster(ROLE_TYPE type, int monsterId)
	{
		return GetRoleByType(type, monsterId);
	}

	public List<Role> GetAllMonsters(ROLE_TYPE type)
	{
		List<Role> list = new List<Role>();
		foreach (Role r in RoleObjList)
		{
			if (r._roleType == type)
				list.Add(r);
		}
		return list;
	}

	private static bool IsEnmity(Role a, Role b)
	{
		if (a == null || b == null || a == b)
			return false;
		ModOrganization org = a.GetModule(MODULE_TYPE.MT_ORGANIZATION) as ModOrganization;
		return org != null && org.IsEnmity(b);
	}

	private static bool IsAlly(Role a, Role b)
	{
		if (a == null || b == null)
			return false;
		ModOrganization org = a.GetModule(MODULE_TYPE.MT_ORGANIZATION) as ModOrganization;
		return org != null && org.IsAlly(b);
	}

	/// <summary>
	/// The living enemies of role.
	/// </summary>
	public List<Role> GetEnmityRole(Role role)
	{
		List<Role> list = new List<Role>();
		foreach (Role r in RoleObjList)
		{
			if (r.isAlive() && IsEnmity(role, r))
				list.Add(r);
		}
		return list;
	}

	/// <summary>
	/// The living allies of role (role itself not included).
	/// </summary>
	public List<Role> GetAllyRole(Role role)
	{
		List<Role> list = new List<Role>();
		foreach (Role r in RoleObjList)
		{
			if (r != role && r.isAlive() && IsAlly(role, r))
				list.Add(r);
		}
		return list;
	}

	private static List<Role> NearestFirst(List<Role> roles, Vector3 pos, float range)
	{
		List<Role> list = new List<Role>();
		foreach (Role r in roles)
		{
			if (range <= 0f || Vector3.Distance(r.GetPos(), pos) <= range)
				list.Add(r);
		}
		list.Sort(delegate(Role a, Role b)
		{
			return Vector3.Distance(a.GetPos(), pos).CompareTo(Vector3.Distance(b.GetPos(), pos));
		});
		return list;
	}

	public List<Role> GetNearestEnmitys(Role role)
	{
		if (role == null)
			return new List<Role>();
		return NearestFirst(GetEnmityRole(role), role.GetPos(), 0f);
	}

	/// <summary>
	/// The living enemies of role within range of pos, nearest first.
	/// </summary>
	public List<Role> GetNearestEnmitys(Role role, Vector3 pos, float range)
	{
		return NearestFirst(GetEnmityRole(role), pos, range);
	}

	public Role GetNearestEnmity(Role role)
	{
		List<Role> list = GetNearestEnmitys(role);
		return list.Count > 0 ? list[0] : null;
	}

	/// <summary>
	/// role's side within range of pos, nearest first (role itself included).
	/// </summary>
	public List<Role> GetNearestParty(Role role, Vector3 pos, float range)
	{
		List<Role> party = GetAllyRole(role);
		if (role != null && role.isAlive())
			party.Add(role);
		return NearestFirst(party, pos, range);
	}

	/// <summary>
	/// role's allies within range of pos, nearest first (role itself not included).
	/// </summary>
	public List<Role> GetNearestPartyEx(Role role, Vector3 pos, float range)
	{
		return NearestFirst(GetAllyRole(role), pos, range);
	}

	/// <summary>
	/// The nearest enemy in a quadrant around role, seen from its facing (FIRST front-right,
	/// SECOND front-left, THIRD back-left, FORTH back-right).
	/// </summary>
	public Role GetNearestDirEnemy(Role role, TargetQuadrant quadrant)
	{
		if (role == null || role.GetTrans() == null)
			return null;
		foreach (Role r in GetNearestEnmitys(role))
		{
			Vector3 local = role.GetTrans().InverseTransformPoint(r.GetPos());
			if (InQuadrant(local, quadrant))
				return r;
		}
		return null;
	}

	private static bool InQuadrant(Vector3 local, TargetQuadrant q)
	{
		bool right = local.x >= 0f;
		bool front = local.z >= 0f;
		switch (q)
		{
			case TargetQuadrant.FIRST: return front && right;
			case TargetQuadrant.SECOND: return front && !right;
			case TargetQuadrant.THIRD: return !front && !right;
			case TargetQuadrant.FORTH: return !front && right;
			case TargetQuadrant.FIRST_SECOND: return front;
			case TargetQuadrant.SECOND_THIRD: return !right;
			case TargetQuadrant.THIRD_FORTH: return !front;
			case TargetQuadrant.FORTH_FIRST: return right;
		}
		return true;
	}

	/// <summary>
	/// How many of role's allies are attacking target now.
	/// </summary>
	public int GetAttackingAlly(Role role, Role target)
	{
		int count = 0;
		foreach (Role r in GetAllyRole(role))
		{
			ModFight fight = r.GetModule(MODULE_TYPE.MT_FIGHT) as ModFight;
			if (fight == null || fight.TargetRole != target || r.modMFS == null)
				continue;
			CONTROL_STATE s = r.modMFS.GetCurrentStateId();
			if (s == CONTROL_STATE.ATTACK || s == CONTROL_STATE.SKILL)
				count++;
		}
		return count;
	}
	#endregion
}
