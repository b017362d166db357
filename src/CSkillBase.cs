/*
 * Base of every skill. A skill's settings come from one record of the skill table (TextRead, or
 * Read from the binary form that Write produces); CSkillStaticManager keeps one such prototype per
 * id, and CSkillManager clones it for each cast, calls Init with the caster, the target and the
 * target point, and calls Update once a frame until it returns false, then Destory. Update is a
 * per-frame state machine held in m_sUpdateStatus (Init puts it at 1, the begin state); the base
 * Update returns false once the caster is gone or the skill was stopped. The caster may leave the
 * skill state (CanChangeState) once m_sUpdateStatus reaches m_sStopAnimateState, or once the skill
 * has ended. Effects on roles go through their modules: CalculationValue applies a value group
 * (damage, healing, mana, buffs) to the target or to every role inside the group's scope.
 *
 * Common record layout read by TextRead (after the class name, which the table manager reads):
 * id, name, icon path, tooltip, video file, mp value, cool time, cast distance, influence id,
 * damage type, hit behaviour id, horizontal force, vertical force.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityUtility;

public class CSkillBase
{
	#region 常量
	/// <summary>
	/// 技能状态：空（Init 之前）与开始
	/// </summary>
	public const short SKILL_STATUS_NONE_VALUE = 0;
	public const short SKILL_STATUS_BEGIN_VALUE = 1;

	/// <summary>
	/// Stop-animate states shared by the skills whose states run NONE 0, BEGIN 1, SHOOT_BEGIN 2,
	/// SHOOT_MIDDLE 3, SHOOT_END 4, END 5: the caster is freed once the skill reaches that state.
	/// </summary>
	public const short SKILL_STOP_ANIMATE_STATUS_SHOOT_MIDDLE = 3;
	public const short SKILL_STOP_ANIMATE_STATUS_SHOOT_END = 4;

	/// <summary>
	/// 目标类型与范围类型（值见 SKILL_TARGET_TYPE 与 SKILL_RANGE_TYPE）
	/// </summary>
	public const short TARGET_TYPE_TARGET = SKILL_TARGET_TYPE.STT_ENEMY;
	public const short TARGET_TYPE_ENEMY = SKILL_TARGET_TYPE.STT_ENEMY;
	public const short TARGET_TYPE_TARGET_POS = SKILL_TARGET_TYPE.STT_POS;
	public const short RANGE_TYPE_SINGLE = SKILL_RANGE_TYPE.SRT_SINGLE;
	public const short RANGE_TYPE_RING = SKILL_RANGE_TYPE.SRT_RING;

	/// <summary>
	/// Target kinds named inside the skill classes (eTargetType.ENEMY ...).
	/// </summary>
	public class eTargetType
	{
		public const short TT_NONE = SKILL_TARGET_TYPE.STT_NONE;
		public const short ENEMY = SKILL_TARGET_TYPE.STT_ENEMY;
	}

	public class eRangeType
	{
		public const short SELF = SKILL_RANGE_TYPE.SRT_SELF;
	}


	/// <summary>
	/// Range kinds named inside the skill classes (RANGE_TYPE.RT_FAN ...).
	/// </summary>
	public class RANGE_TYPE
	{
		public const short RANGE_SELF = SKILL_RANGE_TYPE.SRT_SELF;
		public const short RT_SELF = SKILL_RANGE_TYPE.SRT_SELF;
		public const short RT_PARTY = SKILL_RANGE_TYPE.SRT_CIRCLE;
		public const short RANGE_TYPE_CLOSE = SKILL_RANGE_TYPE.SRT_CIRCLE;
		public const short RANGE_HALF_SPHERE = SKILL_RANGE_TYPE.SRT_CIRCLE;
		public const short ROUND = SKILL_RANGE_TYPE.SRT_CIRCLE;
		public const short TYPE_CIRCLE = SKILL_RANGE_TYPE.SRT_CIRCLE;
		public const short RT_MID = SKILL_RANGE_TYPE.SRT_CIRCLE;
		public const short E_RANGE_POINTTOAREA = SKILL_RANGE_TYPE.SRT_CIRCLE;
		public const short RT_FAN = SKILL_RANGE_TYPE.SRT_SECTOR;
		public const short TYPE_QUAD = SKILL_RANGE_TYPE.SRT_LINE;
		public const short RT_NONE = SKILL_RANGE_TYPE.SRT_NONE;
		public const short RT_HURT_CIRCLE = SKILL_RANGE_TYPE.SRT_CIRCLE;
		public const short RT_SALVO = SKILL_RANGE_TYPE.SRT_CIRCLE;
		public const short RANGE_TPYE_CYCLE = SKILL_RANGE_TYPE.SRT_CIRCLE;
	}

	/// <summary>
	/// Names of the target, range and stop kinds used by single skill classes.
	/// </summary>
	public class eSkillRelation
	{
		public const short SR_ENEMY = SKILL_TARGET_TYPE.STT_ENEMY;
	}

	public class eSkillCheckRange
	{
		/// <summary>
		/// The skill's own hit checks (its bombs' colliders) decide whom it reaches: no range of its own.
		/// </summary>
		public const short SCR_SEAL = SKILL_RANGE_TYPE.SRT_NONE;
	}

	public class eRoleAnimationType
	{
		/// <summary>
		/// The caster keeps its skill animation until the skill ends.
		/// </summary>
		public const short RAT_SKILL_1 = SKILL_STOP_ANIMATE_STATE.SSAS_NEVER;
	}

	public class StopAnimateState
	{
		public const short eSAS_Never = SKILL_STOP_ANIMATE_STATE.SSAS_NEVER;
	}

	/// <summary>
	/// The attribute a hit lowers. Given as the hit action of EffectColliderProperty.Start it asks
	/// for no particular hurt action (ACTION_INDEX.AN_NONE).
	/// </summary>
	public class eRoleAttr
	{
		public const int HP = (int)ACTION_INDEX.AN_NONE;
	}

	/// <summary>
	/// Script commands sent to the scene-script runner (GameData.Instance.ScrMan.Exec): SCI_BROADCAST
	/// shows the broadcast message whose id follows (module 44, as the screens send it).
	/// </summary>
	public class UtilityScript
	{
		public class Script_Const
		{
			public enum SCM_iCommandID
			{
				SCI_BROADCAST = 44,
			}
		}
	}

	/// <summary>
	/// The stop state of the boss skills in SkillUpdateEYCall.cs: the attack state is kept to the end.
	/// </summary>
	public class const_SkillCommon
	{
		public const short STOP_ATTACK_STATE = SKILL_STOP_ANIMATE_STATE.SSAS_NEVER;
	}
	#endregion

	#region 静态数据
	/// <summary>
	/// Set by the AI (BevNodeStopSkill) to end the loop of the boss skill that is running; the
	/// looping skills clear it when they start.
	/// </summary>
	public static bool BossStopLoop = false;

	/// <summary>
	/// Monsters summoned by the summon skills (XXZZSJ), which the boss skills of the same fight
	/// act on.
	/// </summary>
	public static List<Role> SJMonsters = new List<Role>();
	#endregion

	#region 表中配置
	protected int m_iID;
	protected string m_strName = string.Empty;
	protected string m_strIcon = string.Empty;
	protected string m_strToolTip = string.Empty;
	protected string m_strVideoFile = string.Empty;
	public float m_fMpValue;
	protected float m_fCoolTime;
	protected float m_fDistance;
	protected int m_iInfluenceId;
	public short m_sDamageType;
	public int m_iSkillHitID;
	public float m_fHForce;
	public float m_fVForce;

	/// <summary>
	/// 技能作用目标类型，值见 SKILL_TARGET_TYPE（构造函数中设置）
	/// </summary>
	public short m_sTargetType;
	/// <summary>
	/// 技能范围类型，值见 SKILL_RANGE_TYPE（构造函数中设置）
	/// </summary>
	public short m_sRangeType;
	/// <summary>
	/// 施法者可以切换状态的技能阶段
	/// </summary>
	public short m_sStopAnimateState = SKILL_STOP_ANIMATE_STATE.SSAS_NEVER;

	/// <summary>
	/// Value groups: m_lstValue[i] holds entries {value type (SkillConfig.SKILL_VALUETYPE_*),
	/// value, optional hurt behaviour}, m_lstValueScope[i] the radius they reach (0: the target
	/// only). The skill classes fill both in their TextRead/Read.
	/// </summary>
	public List<List<List<int>>> m_lstValue = new List<List<List<int>>>();
	public List<float> m_lstValueScope = new List<float>();

	public float m_fHateValue;
	public float m_fSpellTime;
	#endregion

	#region 运行数据
	public Role m_cSourceRole;
	public Role m_cTargetRole;
	public Vector3 m_vecTargetPos;
	public short m_sUpdateStatus;
	public float m_fCreateTime;

	/// <summary>
	/// Set to end a looping (channelled) skill; the looping skills clear it in Init.
	/// </summary>
	public bool StopLoop;

	/// <summary>
	/// Set by a skill once its cast animation is over.
	/// </summary>
	public bool isAnimationOver;

	protected bool m_bIsEnd;
	#endregion

	public CSkillBase()
	{
	}

	/// <summary>
	/// Copies the table settings only; the run-time data starts fresh in Init.
	/// </summary>
	public CSkillBase(CSkillBase sb)
	{
		m_iID = sb.m_iID;
		m_strName = sb.m_strName;
		m_strIcon = sb.m_strIcon;
		m_strToolTip = sb.m_strToolTip;
		m_strVideoFile = sb.m_strVideoFile;
		m_fMpValue = sb.m_fMpValue;
		m_fCoolTime = sb.m_fCoolTime;
		m_fDistance = sb.m_fDistance;
		m_iInfluenceId = sb.m_iInfluenceId;
		m_sDamageType = sb.m_sDamageType;
		m_iSkillHitID = sb.m_iSkillHitID;
		m_fHForce = sb.m_fHForce;
		m_fVForce = sb.m_fVForce;
		m_sTargetType = sb.m_sTargetType;
		m_sRangeType = sb.m_sRangeType;
		m_sStopAnimateState = sb.m_sStopAnimateState;
		m_fHateValue = sb.m_fHateValue;
		m_fSpellTime = sb.m_fSpellTime;

		// The groups are shared read-only between the prototype and its clones.
		m_lstValue = new List<List<List<int>>>(sb.m_lstValue);
		m_lstValueScope = new List<float>(sb.m_lstValueScope);
	}

	#region 属性
	public int ID
	{
		get { return m_iID; }
		set { m_iID = value; }
	}

	public string Name
	{
		get { return m_strName; }
	}

	public string Icon
	{
		get { return m_strIcon; }
	}

	public string ToolTip
	{
		get { return m_strToolTip; }
	}

	public string VideoFile
	{
		get { return m_strVideoFile; }
	}

	public float MpValue
	{
		get { return m_fMpValue; }
	}

	/// <summary>
	/// Seconds before the skill can be cast again (read by the skill module).
	/// </summary>
	public float CoolTime
	{
		get { return m_fCoolTime; }
	}

	/// <summary>
	/// Distance from which the AI casts the skill.
	/// </summary>
	public float Distance
	{
		get { return m_fDistance; }
	}

	/// <summary>
	/// The skill that must be learnt before this one (0: none).
	/// </summary>
	public int InfluenceId
	{
		get { return m_iInfluenceId; }
	}

	/// <summary>
	/// Hit behaviour given to the roles the skill hits (FightInfo.hurtBev).
	/// </summary>
	public int SkillHitID
	{
		get { return m_iSkillHitID; }
	}

	/// <summary>
	/// The target kind, compared by the AI with CSkillEffect.SKT_Self / SKT_Party.
	/// </summary>
	public short TargetType
	{
		get { return m_sTargetType; }
	}

	public bool IsEnd
	{
		get { return m_bIsEnd; }
	}
	#endregion

	#region 虚函数
	public virtual KeyValuePair<string, Type>[] GetRes()
	{
		return null;
	}

	public virtual CSkillBase Clone()
	{
		return new CSkillBase(this);
	}

	public virtual void Init(Role sourceRole, Role targetRole, Vector3 targetPos)
	{
		m_cSourceRole = sourceRole;
		m_cTargetRole = targetRole;
		// A cast on a role with no point given aims at the role's position.
		if (targetPos == Vector3.zero && targetRole != null)
		{
			targetPos = targetRole.GetPos();
		}
		m_vecTargetPos = targetPos;
		m_sUpdateStatus = SKILL_STATUS_BEGIN_VALUE;
		m_fCreateTime = GameTime.time;
		isAnimationOver = false;
		m_bIsEnd = false;
	}

	/// <summary>
	/// false once the skill must end: it was stopped, or its caster is gone.
	/// </summary>
	public virtual bool Update()
	{
		if (m_bIsEnd)
		{
			return false;
		}
		if (m_cSourceRole == null || m_cSourceRole.GetTrans() == null)
		{
			return false;
		}
		return true;
	}

	public virtual void Destory()
	{
		m_bIsEnd = true;
	}

	public virtual void Write(CSerializer cs)
	{
		cs.Write(m_iID);
		cs.Write(m_strName);
		cs.Write(m_strIcon);
		cs.Write(m_strToolTip);
		cs.Write(m_strVideoFile);
		cs.Write(m_fMpValue);
		cs.Write(m_fCoolTime);
		cs.Write(m_fDistance);
		cs.Write(m_iInfluenceId);
		cs.Write(m_sDamageType);
		cs.Write(m_iSkillHitID);
		cs.Write(m_fHForce);
		cs.Write(m_fVForce);
	}

	public virtual void Read(CSerializer cs)
	{
		m_iID = cs.ReadInt32();
		m_strName = cs.ReadStr();
		m_strIcon = cs.ReadStr();
		m_strToolTip = cs.ReadStr();
		m_strVideoFile = cs.ReadStr();
		m_fMpValue = cs.ReadFloat();
		m_fCoolTime = cs.ReadFloat();
		m_fDistance = cs.ReadFloat();
		m_iInfluenceId = cs.ReadInt32();
		m_sDamageType = cs.ReadInt16();
		m_iSkillHitID = cs.ReadInt32();
		m_fHForce = cs.ReadFloat();
		m_fVForce = cs.ReadFloat();
	}

	/// <summary>
	/// Reads the common cells of a record; the skill class reads its own cells after them.
	/// </summary>
	public virtual void TextRead(List<string> infoList, ref int index)
	{
		m_iID = Convert.ToInt32(infoList[index++]);
		m_strName = infoList[index++];
		m_strIcon = infoList[index++];
		m_strToolTip = UtilityFunction.ConvertSpace(infoList[index++]);
		m_strVideoFile = infoList[index++];
		m_fMpValue = Convert.ToSingle(infoList[index++]);
		m_fCoolTime = Convert.ToSingle(infoList[index++]);
		m_fDistance = Convert.ToSingle(infoList[index++]);
		m_iInfluenceId = Convert.ToInt32(infoList[index++]);
		m_sDamageType = Convert.ToInt16(infoList[index++]);
		m_iSkillHitID = Convert.ToInt32(infoList[index++]);
		m_fHForce = Convert.ToSingle(infoList[index++]);
		m_fVForce = Convert.ToSingle(infoList[index++]);
	}

	/// <summary>
	/// true once the caster may leave the skill state: the skill reached its stop-animate state,
	/// or it has ended.
	/// </summary>
	public virtual bool CanChangeState()
	{
		if (m_bIsEnd)
		{
			return true;
		}
		return m_sUpdateStatus >= m_sStopAnimateState;
	}
	#endregion

	/// <summary>
	/// Ends the skill: the next Update returns false (the stop and break states call this through
	/// CSkillManager.DestorySkill).
	/// </summary>
	public void Stop()
	{
		m_bIsEnd = true;
	}

	#region 工具函数
	/// <summary>
	/// The bone (or any child) of the role's body at bonePath: first as a path, then by the last
	/// name anywhere below the body. The body itself when there is no such child.
	/// </summary>
	public Transform GetMeshObjByBone(Role role, string bonePath)
	{
		if (role == null)
		{
			return null;
		}
		Transform root = role.GetTrans();
		if (root == null || string.IsNullOrEmpty(bonePath))
		{
			return root;
		}
		Transform bone = root.Find(bonePath);
		if (bone != null)
		{
			return bone;
		}
		string boneName = bonePath;
		int slash = bonePath.LastIndexOf('/');
		if (slash >= 0)
		{
			boneName = bonePath.Substring(slash + 1);
		}
		bone = FindChildByName(root, boneName);
		if (bone != null)
		{
			return bone;
		}
		return root;
	}

	public Vector3 GetMeshPosByBone(Role role, string bonePath)
	{
		Transform bone = GetMeshObjByBone(role, bonePath);
		if (bone == null)
		{
			return role != null ? role.GetPos() : Vector3.zero;
		}
		return bone.position;
	}

	static Transform FindChildByName(Transform parent, string name)
	{
		for (int i = 0; i < parent.childCount; i++)
		{
			Transform child = parent.GetChild(i);
			if (child.name == name)
			{
				return child;
			}
			Transform found = FindChildByName(child, name);
			if (found != null)
			{
				return found;
			}
		}
		return null;
	}

	/// <summary>
	/// The radius of value group index (0 when there is no such group).
	/// </summary>
	public float GetScope(int index)
	{
		if (index < 0 || index >= m_lstValueScope.Count)
		{
			return 0f;
		}
		return m_lstValueScope[index];
	}

	/// <summary>
	/// The buff ids among the skill's values (entries of type SKILL_VALUETYPE_BUFFER).
	/// </summary>
	public List<int> GetBuffValue()
	{
		List<int> buffs = new List<int>();
		foreach (List<List<int>> group in m_lstValue)
		{
			foreach (List<int> entry in group)
			{
				if (entry.Count >= 2 && entry[0] == SkillConfig.SKILL_VALUETYPE_BUFFER)
				{
					buffs.Add(entry[1]);
				}
			}
		}
		return buffs;
	}

	/// <summary>
	/// true when a value entry helps its receiver (healing, mana, or a buff of a self or party
	/// skill); such entries go to the source's side, the others to its enemies.
	/// </summary>
	protected bool IsHelpfulValue(List<int> entry)
	{
		switch (entry[0])
		{
			case SkillConfig.SKILL_VALUETYPE_INC_HP:
			case SkillConfig.SKILL_VALUETYPE_INC_MP:
				return true;
			case SkillConfig.SKILL_VALUETYPE_BUFFER:
				return (m_sTargetType & (SKILL_TARGET_TYPE.STT_SELF | SKILL_TARGET_TYPE.STT_ALLY)) != 0
					&& (m_sTargetType & SKILL_TARGET_TYPE.STT_ENEMY) == 0;
		}
		return false;
	}

	/// <summary>
	/// true when a and b are different roles of hostile sides.
	/// </summary>
	public static bool IsEnemy(Role a, Role b)
	{
		if (a == null || b == null || a == b)
		{
			return false;
		}
		ModOrganization orgA = a.GetModule(MODULE_TYPE.MT_ORGANIZATION) as ModOrganization;
		ModOrganization orgB = b.GetModule(MODULE_TYPE.MT_ORGANIZATION) as ModOrganization;
		if (orgA != null && orgB != null)
		{
			return orgA.IsEnmity(b);
		}
		// Without factions, the player and the others are enemies.
		return (a._roleType == ROLE_TYPE.RT_PLAYER) != (b._roleType == ROLE_TYPE.RT_PLAYER);
	}

	/// <summary>
	/// Applies value group index from source. With a scope of 0 each entry goes to target (a
	/// helpful entry with no target goes to the source); with a scope each entry goes to every
	/// living role whose body is within the scope of pos, the helpful ones to the source's side
	/// and the others to its enemies.
	/// </summary>
	public void CalculationValue(int index, Role source, Role target, Vector3 pos)
	{
		if (index < 0 || index >= m_lstValue.Count)
		{
			return;
		}
		List<List<int>> values = m_lstValue[index];
		float scope = GetScope(index);

		List<Role> inScope = null;
		if (scope > 0f && SceneManager.RoleMan != null)
		{
			// The roles whose bodies the sphere of the scope around pos touches.
			inScope = new List<Role>();
			foreach (Collider collider in Physics.OverlapSphere(pos, scope))
			{
				Role role = NS_RoleBaseFun.RoleBaseFun.GetRoleScriptFromGo(collider.gameObject);
				if (role == null || role.IsDead() || inScope.Contains(role))
				{
					continue;
				}
				inScope.Add(role);
			}
		}

		foreach (List<int> entry in values)
		{
			if (entry.Count < 2)
			{
				continue;
			}
			bool helpful = IsHelpfulValue(entry);
			if (inScope != null)
			{
				foreach (Role role in inScope)
				{
					bool enemy = IsEnemy(source, role);
					if (helpful ? !enemy : enemy)
					{
						ApplyValue(entry, source, role, pos);
					}
				}
			}
			else
			{
				// A helpful entry goes to the source's side: to the source itself when there is no
				// target or the target is an enemy.
				Role receiver = target;
				if (helpful && (receiver == null || IsEnemy(source, receiver)))
				{
					receiver = source;
				}
				if (receiver != null && !receiver.IsDead())
				{
					ApplyValue(entry, source, receiver, pos);
				}
			}
		}
	}

	void ApplyValue(List<int> entry, Role source, Role target, Vector3 pos)
	{
		int type = entry[0];
		int value = entry[1];
		int hurtBev = entry.Count > 2 ? entry[2] : m_iSkillHitID;

		switch (type)
		{
			case SkillConfig.SKILL_VALUETYPE_INC_HP:
				ChangeAttribute(target, ATTRIBUTE_TYPE.ATT_HP, ATTRIBUTE_TYPE.ATT_MAXHP, value);
				break;
			case SkillConfig.SKILL_VALUETYPE_INC_MP:
				ChangeAttribute(target, ATTRIBUTE_TYPE.ATT_MP, ATTRIBUTE_TYPE.ATT_MAXMP, value);
				break;
			case SkillConfig.SKILL_VALUETYPE_DEC_MP:
				ChangeAttribute(target, ATTRIBUTE_TYPE.ATT_MP, ATTRIBUTE_TYPE.ATT_MAXMP, -value);
				break;
			case SkillConfig.SKILL_VALUETYPE_BUFFER:
				{
					ModBuffProperty buff = target.GetModule(MODULE_TYPE.MT_BUFF) as ModBuffProperty;
					if (buff != null)
					{
						buff.AddBuff(value);
					}
				}
				break;
			case SkillConfig.SKILL_VALUETYPE_RATE_DAMAGE:
				{
					// value is a percentage of the target's full HP.
					float damage = target.GetMaxHp() * value / 100f;
					Hurt(source, target, damage, hurtBev, pos);
				}
				break;
			case SkillConfig.SKILL_VALUETYPE_DEC_HP:
			case SkillConfig.SKILL_VALUETYPE_DAMAGE:
			case SkillConfig.SKILL_VALUETYPE_HURT_ANI:
				Hurt(source, target, value, hurtBev, pos);
				break;
			case SkillConfig.SKILL_VALUETYPE_HURT_NO_ANI:
				Hurt(source, target, value, 0, pos);
				break;
		}
	}

	static void ChangeAttribute(Role target, ATTRIBUTE_TYPE type, ATTRIBUTE_TYPE maxType, float delta)
	{
		ModAttribute attr = target.GetModule(MODULE_TYPE.MT_ATTRIBUTE) as ModAttribute;
		if (attr == null)
		{
			return;
		}
		float now = attr.GetAttributeValue(type);
		float max = attr.GetAttributeValue(maxType);
		float next = now + delta;
		if (max > 0f && next > max)
		{
			next = max;
		}
		if (next < 0f)
		{
			next = 0f;
		}
		attr.UpdateAttributeNum(type, next - now, true);
	}

	/// <summary>
	/// Damage through the target's fight module, as the skill classes do it: a FightInfo with a
	/// negative damage value from the source.
	/// </summary>
	void Hurt(Role source, Role target, float damage, int hurtBev, Vector3 pos)
	{
		ModFight fight = target.GetModule(MODULE_TYPE.MT_FIGHT) as ModFight;
		if (fight == null)
		{
			return;
		}
		FightInfo fightInfo = new FightInfo();
		fightInfo._role = source;
		fightInfo._damage = -Mathf.Abs(damage);
		fightInfo._fightType = (FightInfo.FightType)m_sDamageType;
		fightInfo.hurtBev = hurtBev;
		fightInfo.attackPoint = pos;
		fightInfo.skillID = m_iID;
		fightInfo.attackForce = new Vector3(0f, m_fVForce, m_fHForce);
		fight.Hurt(fightInfo);
	}
	#endregion
}
