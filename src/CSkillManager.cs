/*
 * Runs the skills being cast. CreateSkill clones the table prototype of a skill id
 * (CSkillStaticManager), initialises it with the caster, the target and the target point and
 * keeps it in m_lstSkill; every frame each kept skill is updated, and one whose Update returns
 * false, or whose caster is dead, is taken out and destroyed. DestorySkill ends a skill at once
 * (the skill state does this when its role is hurt or stopped before the skill reached its change
 * point). A skill may take itself out of m_lstSkill during its own Update. A player's skill that
 * has released the player is ended when the player casts the next one.
 */
using System.Collections.Generic;
using UnityEngine;

public class CSkillManager : MonoBehaviour
{
	static CSkillManager s_cInstance;

	/// <summary>
	/// 正在运行的技能
	/// </summary>
	public List<CSkillBase> m_lstSkill = new List<CSkillBase>();

	/// <summary>
	/// The keys of the player's skill slots 0..3.
	/// </summary>
	public static readonly KeyCode[] SKILL_KEYS = { KeyCode.Alpha1, KeyCode.Alpha2, KeyCode.Alpha3, KeyCode.Alpha4 };

	/// <summary>
	/// The key of the equipped talisman (the right mouse button, beside the weapon's left).
	/// </summary>
	public const KeyCode TALISMAN_KEY = KeyCode.Mouse1;

	/// <summary>
	/// The manager, made on first use on its own GameObject under Main.
	/// </summary>
	public static CSkillManager Instance
	{
		get
		{
			if (s_cInstance == null)
			{
				GameObject go = new GameObject("CSkillManager");
				if (Main.Instance != null)
				{
					go.transform.parent = Main.Instance.transform;
				}
				else
				{
					DontDestroyOnLoad(go);
				}
				s_cInstance = go.AddComponent<CSkillManager>();
			}
			return s_cInstance;
		}
	}

	void Awake()
	{
		if (s_cInstance == null)
		{
			s_cInstance = this;
		}
	}

	void Start()
	{
		for (int i = 0; i < SKILL_KEYS.Length; i++)
		{
			int slot = i;
			KeyManager.addNormalKey(SKILL_KEYS[i], delegate { CastPlayerSlot(slot); });
		}
		KeyManager.addNormalKey(TALISMAN_KEY, delegate
		{
			if (Player.Instance != null)
			{
				Player.Instance.SystemFigure.CastSkill();
			}
		});
	}

	/// <summary>
	/// Casts the skill in the player's slot; false when the slot is empty or the skill module
	/// refuses (cooling down, the player cannot enter the skill state).
	/// </summary>
	public bool CastPlayerSlot(int slot)
	{
		Player player = Player.Instance;
		if (player == null || player.GetTrans() == null)
		{
			return false;
		}
		ModSkillProperty skills = player.GetModule(MODULE_TYPE.MT_SKILL) as ModSkillProperty;
		if (skills == null || slot < 0 || slot >= skills.M_cSkills.Length || skills.M_cSkills[slot] == null)
		{
			return false;
		}
		return CastPlayerSkill(skills.M_cSkills[slot].ID);
	}

	/// <summary>
	/// The player casts skill id at the nearest enemy in front of it (at its own place when there
	/// is none).
	/// </summary>
	public bool CastPlayerSkill(int id)
	{
		Player player = Player.Instance;
		ModSkillProperty skills = player != null ? player.GetModule(MODULE_TYPE.MT_SKILL) as ModSkillProperty : null;
		if (skills == null || player.GetTrans() == null)
		{
			return false;
		}
		Role target = SceneManager.RoleMan.GetNearestDirEnemy(player, TargetQuadrant.FIRST_SECOND);
		return skills.UseSkillById(id, target, target != null ? target.GetPos() : player.GetPos());
	}

	void OnDestroy()
	{
		if (s_cInstance == this)
		{
			s_cInstance = null;
		}
	}

	public CSkillBase CreateSkill(int id, Role sourceRole)
	{
		return CreateSkill(id, sourceRole, null, Vector3.zero);
	}

	public CSkillBase CreateSkill(int id, Role sourceRole, Role targetRole, Vector3 targetPos)
	{
		if (sourceRole == null)
		{
			return null;
		}
		CSkillBase prototype = CSkillStaticManager.GetInstance().GetSkill(id);
		if (prototype == null)
		{
			Debug.LogWarning("CSkillManager: no skill " + id);
			return null;
		}

		CSkillBase skill = prototype.Clone();
		if (skill is SkillPlayer)
		{
			EndReleasedPlayerSkills(sourceRole);
		}
		skill.Init(sourceRole, targetRole, targetPos);
		m_lstSkill.Add(skill);
		return skill;
	}

	public void DestorySkill(CSkillBase skill)
	{
		if (skill == null)
		{
			return;
		}
		m_lstSkill.Remove(skill);
		if (!skill.IsEnd)
		{
			skill.Destory();
		}
	}

	void EndReleasedPlayerSkills(Role sourceRole)
	{
		CSkillBase[] skills = m_lstSkill.ToArray();
		foreach (CSkillBase skill in skills)
		{
			SkillPlayer playerSkill = skill as SkillPlayer;
			if (playerSkill != null && playerSkill.m_cSourceRole == sourceRole && playerSkill.IsBack() && playerSkill.CanChangeState())
			{
				DestorySkill(playerSkill);
			}
		}
	}

	void Update()
	{
		if (m_lstSkill.Count == 0)
		{
			return;
		}
		CSkillBase[] skills = m_lstSkill.ToArray();
		foreach (CSkillBase skill in skills)
		{
			// A skill destroyed or taken out by an earlier one this frame is not run again.
			if (!m_lstSkill.Contains(skill))
			{
				continue;
			}
			bool running = skill.Update();
			// A skill outlives its caster's death only as long as its own Update keeps it (the
			// skills that clean up after their caster check IsDead themselves).
			if (running && skill.m_cSourceRole != null && skill.m_cSourceRole.IsDead())
			{
				running = false;
			}
			if (!running)
			{
				DestorySkill(skill);
			}
		}
	}
}
