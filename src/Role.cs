/*
 * A character of the scene: the player, a monster, an NPC or a puppet. The role object itself is
 * plain data created with new (Npc.Create, PuppetRole.Instance, RoleManager.CreateRoleGO); its body
 * is the GameObject that roleGameObject builds from the model table, and a BindRole component on
 * that body leads back to the role (RoleBaseFun.GetRoleScriptFromGo). Everything a role can do
 * lives in its modules (animation, attribute, fight, buff, skill, collider, MFS controller, AI),
 * which CreateModule adds and GetModule finds by MODULE_TYPE. RoleManager calls RoleProcess once a
 * frame, which runs the modules and, once the role is dying, its die behaviour.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 角色类，场景中所有角色（玩家、怪物、NPC）的基类
/// </summary>
public class Role
{
	#region 常量
	/// <summary>
	/// 角色动画状态 (used as stop-animation states by the skills)
	/// </summary>
	public class ANIM_STATE
	{
		public const short ANIM_NONE = 0;
		public const short ANIM_STAND = 1;
		public const short ANIM_WALK = 2;
		public const short ANIM_RUN = 3;
		public const short ANIM_ATTACK = 4;
		public const short ANIM_CROUCH = 5;
		public const short ANIM_DIE = 6;
	}

	/// <summary>
	/// 角色状态
	/// </summary>
	public class ROLE_STATUS
	{
		public const short STATUS_NONE = 0;
		public const short STATUS_IDLE = 1;
		public const short STATUS_MOVE = 2;
		public const short STATUS_ATTACK = 3;
		public const short STATUS_HURT = 4;
		public const short STATUS_DIE = 5;
	}

	/// <summary>
	/// 血条类型
	/// </summary>
	public enum BLOODTYPE
	{
		BT_NONE = 0,
		BT_PLAYER,
		BT_MONSTER,
		BT_NPC,
		BT_BOSS,
	}
	#endregion

	public string className = "Role";

	public ROLE_TYPE _roleType = ROLE_TYPE.RT_MONSTER;
	public MFS_TALBE_TYPE MFSType = MFS_TALBE_TYPE.MONSTER;

	protected RoleGameObject _roleGameObj = new RoleGameObject();

	/// <summary>
	/// 角色的模块
	/// </summary>
	public List<Module> _modList = new List<Module>();

	public ModControlMFS modMFS;
	public ModBehaviorAI modAi;

	public GameObjSpawn.SpawnInfo SpawnInfo;

	/// <summary>
	/// 行为树ID, -1 = none
	/// </summary>
	public int BevTreeID = -1;

	public string RoleName = string.Empty;

	private int m_nID = BaseRole.MONSTER_ID;

	/// <summary>
	/// 角色的部件
	/// </summary>
	public RoleChildren RoleChildObj = new RoleChildren();

	/// <summary>
	/// 无敌
	/// </summary>
	public bool Invincible = false;

	/// <summary>
	/// 当前是否是布娃娃
	/// </summary>
	public bool BRagdoll = false;

	/// <summary>
	/// 武器序号, read by the attacks as the weapon type of a hit.
	/// </summary>
	public int WeaponIdx = 0;

	protected bool m_bDead = false;
	protected bool m_bDieing = false;
	protected RoleDieBev m_cDieBev;

	/// <summary>
	/// 可用技能（怪物技能表）
	/// </summary>
	public List<MonsterSkill> SkillList = new List<MonsterSkill>();

	public Role()
	{
	}

	#region 属性
	public int ID
	{
		get { return m_nID; }
		set { m_nID = value; }
	}

	public RoleGameObject roleGameObject
	{
		get { return _roleGameObj; }
	}

	/// <summary>
	/// The role's body.
	/// </summary>
	public GameObject gameObject
	{
		get { return _roleGameObj.RoleBody; }
	}

	public string name
	{
		get
		{
			if (_roleGameObj.RoleBody != null)
				return _roleGameObj.RoleBody.name;
			return RoleName;
		}
	}
	#endregion

	#region 创建
	/// <summary>
	/// Builds the body (the subclasses do it with roleGameObject.CreatGO) and the modules.
	/// </summary>
	public virtual void Create()
	{
	}

	/// <summary>
	/// Adds the role's modules; the subclasses add theirs after calling this.
	/// </summary>
	public virtual void CreateModule()
	{
	}

	/// <summary>
	/// Runs every module's Init once the modules are in place.
	/// </summary>
	public void InitRole()
	{
		for (int i = 0; i < _modList.Count; i++)
		{
			if (_modList[i] != null)
				_modList[i].Init();
		}
		modMFS = GetModule(MODULE_TYPE.MT_CONTROL_MFS) as ModControlMFS;
		if (modAi == null)
			modAi = GetModule(MODULE_TYPE.MT_AI_BEHAVIOR) as ModBehaviorAI;
	}

	/// <summary>
	/// Adds a module, replacing one of the same type; false for null.
	/// </summary>
	public bool AddModule(Module m)
	{
		if (m == null)
			return false;
		for (int i = 0; i < _modList.Count; i++)
		{
			if (_modList[i] != null && _modList[i].ModType == m.ModType)
			{
				_modList[i].Remove();
				_modList[i] = m;
				return true;
			}
		}
		_modList.Add(m);
		return true;
	}

	public virtual void SetChildrenGameObj(GameObject go)
	{
		RoleChildObj.ClearTable();
		if (go == null)
			return;
		foreach (RoleChildType type in System.Enum.GetValues(typeof(RoleChildType)))
		{
			Transform t = NS_RoleBaseFun.RoleBaseFun.FindDescendants(go.transform, type.ToString());
			if (t != null)
				RoleChildObj.SetRoleChild(type, t.gameObject);
		}
	}
	#endregion

	#region 模块
	public Module GetModule(MODULE_TYPE type)
	{
		for (int i = 0; i < _modList.Count; i++)
		{
			if (_modList[i] != null && _modList[i].ModType == type)
				return _modList[i];
		}
		return null;
	}

	public void RemoveAllModule()
	{
		for (int i = 0; i < _modList.Count; i++)
		{
			if (_modList[i] != null)
				_modList[i].Remove();
		}
		_modList.Clear();
		modMFS = null;
		modAi = null;
	}

	/// <summary>
	/// 每帧处理
	/// </summary>
	public virtual void RoleProcess()
	{
		if (m_bDead)
			return;
		// A copy, since a module may add or remove modules while it runs.
		Module[] mods = _modList.ToArray();
		for (int i = 0; i < mods.Length; i++)
		{
			if (mods[i] != null)
				mods[i].Process();
		}
		for (int i = 0; i < mods.Length; i++)
		{
			if (mods[i] != null)
				mods[i].Render();
		}
		if (m_bDieing)
			DieProcess();
	}
	#endregion

	#region 位置
	public Transform GetTrans()
	{
		return _roleGameObj.RoleTransform;
	}

	public Vector3 GetPos()
	{
		Transform t = GetTrans();
		return t != null ? t.position : Vector3.zero;
	}

	public void SetPos(Vector3 pos)
	{
		Transform t = GetTrans();
		if (t != null)
			t.position = pos;
	}

	public Quaternion GetRat()
	{
		Transform t = GetTrans();
		return t != null ? t.rotation : Quaternion.identity;
	}

	public void SetRat(Quaternion rot)
	{
		Transform t = GetTrans();
		if (t != null)
			t.rotation = rot;
	}

	public void SetRat(Vector3 euler)
	{
		SetRat(Quaternion.Euler(euler));
	}
	#endregion

	#region 信息
	public virtual int GetDetailType()
	{
		return 0;
	}

	public virtual float GetPrepareDis()
	{
		return 0f;
	}

	public virtual string GetHeadPath()
	{
		return string.Empty;
	}

	public virtual RoleStaticInfo GetStaticRoleInfo()
	{
		return null;
	}

	public virtual float GetTurnSpeed()
	{
		return 360f;
	}

	public virtual IdentityType Identity()
	{
		return IdentityType.Bar;
	}

	public virtual BLOODTYPE GetBloodType()
	{
		switch (_roleType)
		{
			case ROLE_TYPE.RT_PLAYER:
				return BLOODTYPE.BT_PLAYER;
			case ROLE_TYPE.RT_MONSTER:
				return Identity() == IdentityType.Boss ? BLOODTYPE.BT_BOSS : BLOODTYPE.BT_MONSTER;
			case ROLE_TYPE.RT_NPC:
				return BLOODTYPE.BT_NPC;
		}
		return BLOODTYPE.BT_NONE;
	}

	public string GetName()
	{
		return RoleName;
	}

	/// <summary>
	/// 模型ID
	/// </summary>
	public int GetMeshIdx()
	{
		return _roleGameObj.ModelID;
	}

	public int GetWeaponIdx()
	{
		return WeaponIdx;
	}

	public float GetAttribute(ATTRIBUTE_TYPE type)
	{
		ModAttribute att = GetModule(MODULE_TYPE.MT_ATTRIBUTE) as ModAttribute;
		if (att == null)
			return 0f;
		return att.GetAttributeValue(type);
	}

	public float GetMoveSpeed()
	{
		return GetAttribute(ATTRIBUTE_TYPE.ATT_MOVESPEED);
	}

	public float GetCurHp()
	{
		return GetAttribute(ATTRIBUTE_TYPE.ATT_HP);
	}

	public float GetMaxHp()
	{
		return GetAttribute(ATTRIBUTE_TYPE.ATT_MAXHP);
	}

	/// <summary>
	/// 当前血量百分比 0..1
	/// </summary>
	public float GetCurHpPercent()
	{
		float max = GetMaxHp();
		if (max <= 0f)
			return 0f;
		return GetCurHp() / max;
	}

	public bool HaveBuff(int buffId)
	{
		ModBuffProperty buff = GetModule(MODULE_TYPE.MT_BUFF) as ModBuffProperty;
		return buff != null && buff.ContainBuff(buffId);
	}

	/// <summary>
	/// Skills the role may use now: no argument gives all ready skills; 1 the ones cast on the
	/// party or on itself, 2 the ones that give buffs.
	/// </summary>
	public List<MonsterSkill> GetUseableSkill()
	{
		return GetUseableSkill(0);
	}

	public List<MonsterSkill> GetUseableSkill(int type)
	{
		List<MonsterSkill> list = new List<MonsterSkill>();
		ModSkillProperty skills = GetModule(MODULE_TYPE.MT_SKILL) as ModSkillProperty;
		for (int i = 0; i < SkillList.Count; i++)
		{
			MonsterSkill ms = SkillList[i];
			if (ms == null)
				continue;
			if (skills != null && !skills.SkillIsReady(ms.SkillID))
				continue;
			if (type != 0)
			{
				CSkillBase skill = Singleton<CSkillStaticManager>.GetInstance().GetSkill(ms.SkillID);
				if (skill == null)
					continue;
				List<int> buffs = skill.GetBuffValue();
				bool isBuff = buffs != null && buffs.Count > 0;
				if (type == 2 && !isBuff)
					continue;
				if (type == 1 && isBuff)
					continue;
			}
			list.Add(ms);
		}
		return list;
	}
	#endregion

	#region 死亡
	public bool IsDead()
	{
		return m_bDead;
	}

	public bool IsDieing()
	{
		return m_bDieing && !m_bDead;
	}

	public bool isAlive()
	{
		return !m_bDead && !m_bDieing;
	}

	public void Die(bool bImmediately)
	{
		Die(bImmediately, -1f);
	}

	/// <summary>
	/// Kills the role: HP goes to 0, collision and AI stop, and the die behaviour of the role plays
	/// (death clip, the body stays stayTime seconds, then it is removed). bImmediately skips the
	/// behaviour and removes the body at once.
	/// </summary>
	public virtual void Die(bool bImmediately, float stayTime)
	{
		if (m_bDead || m_bDieing)
			return;
		m_bDieing = true;

		ModAttribute att = GetModule(MODULE_TYPE.MT_ATTRIBUTE) as ModAttribute;
		if (att != null)
			att.SetAttributeNum(ATTRIBUTE_TYPE.ATT_HP, 0f, false);
		ModColliderProperty col = GetModule(MODULE_TYPE.MT_COLLIDER) as ModColliderProperty;
		if (col != null)
			col.StopAll();
		if (modAi != null)
			modAi.Enable = false;

		OnDie();

		if (bImmediately)
		{
			m_bDead = true;
			DestroyAfterDie();
			return;
		}

		m_cDieBev = CreateDieBev(stayTime);
		if (m_cDieBev == null)
		{
			ModAnimation ani = GetModule(MODULE_TYPE.MT_MOTION) as ModAnimation;
			if (ani != null)
				ani.PlayAnimation(ACTION_INDEX.AN_DIE, 1f, WrapMode.ClampForever, false, true);
		}
	}

	/// <summary>
	/// Called once when the role starts dying (the subclasses hand out drops, scripts ...).
	/// </summary>
	protected virtual void OnDie()
	{
	}

	protected virtual RoleDieBev CreateDieBev(float stayTime)
	{
		RoleAnimationDie die = new RoleAnimationDie();
		die.SetActor(this);
		die.bodyStayTime = stayTime >= 0f ? stayTime : 3f;
		die.destroyType = (int)RoleDieBev.DESTROY_TYPE.NONE;
		die.Reset();
		return die;
	}

	protected void DieProcess()
	{
		if (m_cDieBev == null)
		{
			ModAnimation ani = GetModule(MODULE_TYPE.MT_MOTION) as ModAnimation;
			if (ani == null || !ani.IsPlaying(ACTION_INDEX.AN_DIE))
			{
				m_bDead = true;
				DestroyAfterDie();
			}
			return;
		}
		if (!m_cDieBev.Update() || !m_cDieBev.Enable)
		{
			m_cDieBev = null;
			m_bDead = true;
			DestroyAfterDie();
		}
	}

	/// <summary>
	/// What happens to the body once the die behaviour ended: removed from the scene (the player
	/// overrides it to stay until Revive).
	/// </summary>
	protected virtual void DestroyAfterDie()
	{
		if (SceneManager.RoleMan != null)
			SceneManager.RoleMan.DelRole(this);
	}

	/// <summary>
	/// 复活: full HP, back to idle.
	/// </summary>
	public virtual void Revive()
	{
		m_bDead = false;
		m_bDieing = false;
		m_cDieBev = null;
		ModAttribute att = GetModule(MODULE_TYPE.MT_ATTRIBUTE) as ModAttribute;
		if (att != null)
			att.SetAttributeNum(ATTRIBUTE_TYPE.ATT_HP, att.GetAttributeValue(ATTRIBUTE_TYPE.ATT_MAXHP), false);
		for (int i = 0; i < _modList.Count; i++)
		{
			if (_modList[i] != null)
				_modList[i].Reset();
		}
		if (_roleGameObj.RoleController != null)
			_roleGameObj.RoleController.enabled = true;
		if (modAi != null)
			modAi.Enable = true;
		if (modMFS != null)
			modMFS.ChangeStateToIdle();
	}

	/// <summary>
	/// Removes the modules and the body.
	/// </summary>
	public virtual void DestroyRole()
	{
		RemoveAllModule();
		_roleGameObj.Destroy();
	}
	#endregion

	#region 模型
	public virtual void ChangeRagdoll(bool toRagdoll)
	{
		BRagdoll = toRagdoll;
		_roleGameObj.EnableRagdoll(toRagdoll);
	}

	/// <summary>
	/// 换模型: the body is rebuilt from another model at the same place; false when it is the same
	/// model or the model is unknown.
	/// </summary>
	public virtual bool ChangeModel(int modelID, bool destroyOld)
	{
		if (!ChangeModelByRole(modelID, destroyOld))
			return false;
		RemoveAllModule();
		CreateModule();
		return true;
	}

	public bool ChangeModelByRole(int modelID, bool destroyOld)
	{
		if (modelID == _roleGameObj.ModelID && _roleGameObj.RoleBody != null)
			return false;
		Vector3 pos = GetPos();
		Quaternion rot = GetRat();
		Transform parent = GetTrans() != null ? GetTrans().parent : null;
		GameObject old = _roleGameObj.RoleBody;
		RoleGameObject newObj = new RoleGameObject();
		if (!newObj.CreatGO(modelID, pos, rot))
			return false;
		if (destroyOld && old != null)
			Object.Destroy(old);
		else if (old != null)
			old.SetActive(false);
		_roleGameObj = newObj;
		_roleGameObj.RoleTransform.parent = parent;
		_roleGameObj.RoleBind.SetRole(this);
		OnBodyCreated(_roleGameObj.RoleBody);
		SetChildrenGameObj(_roleGameObj.RoleBody);
		return true;
	}

	/// <summary>
	/// Called when the role's body has been built (the player keeps its body across level loads).
	/// </summary>
	protected virtual void OnBodyCreated(GameObject body)
	{
	}

	public virtual bool ChangeMeshColor(Color col)
	{
		Renderer[] rs = _roleGameObj.Renderers;
		if (rs == null)
			return false;
		foreach (Renderer r in rs)
		{
			if (r != null && r.material != null)
				r.material.SetColor("_Color", col);
		}
		return true;
	}
	#endregion
}
