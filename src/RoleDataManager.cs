/*
 * The role tables (GameData.Instance.RoleData), loaded on first use from Resources:
 * conf/MonsterInfo - one monster a line, tab separated: ID, name, model id, identity (1 boss,
 *   2 timid, 3 common, 4 elite), max HP, physical attack, physical defence, magic attack, magic
 *   defence, walk speed, view range, attack range, prepare distance, prepare time, behaviour tree
 *   (-1 none), born behaviour, die rule, soul amount, then skill ids separated by '|';
 * conf/NpcInfo - one NPC a line, tab separated: ID, name, model id, walk speed, view range,
 *   prepare distance, behaviour tree (-1 none), head picture path.
 * conf/EnemySkill - one skill of the simple enemies a line, tab separated: index, animation name,
 *   mana needed, min distance, max distance, effect type (0 blow, 1 fire ball);
 * conf/DropItemRule - one drop rule a line, tab separated: ID, condition type (0 normal,
 *   1 mission, 2 buff), condition value, rule type (0 each item by its chance, 1 one of them,
 *   2 all), then one cell an item as "itemId:chance:minCount:maxCount" (chance out of
 *   DropItemRuleInfo.CHANCE_RANGE), then optionally a cell starting with # as the explanation;
 * conf/ChapterInfo - one story chapter a line, tab separated: number, name, description, picture
 *   (a new game starts at the lowest number, GetFirstChapter).
 * Empty lines and lines starting with # or // are skipped. Missions are added by the mission
 * loader (AddMissionInfo).
 */
using System.Collections.Generic;

public class RoleDataManager
{
	private Dictionary<int, MonsterInfo> m_dicMonster;
	private Dictionary<int, NpcInfo> m_dicNpc;
	private Dictionary<int, MissionInfo> m_dicMission = new Dictionary<int, MissionInfo>();
	private Dictionary<int, EnemySkill> m_dicEnemySkill;
	private Dictionary<int, DropItemRuleInfo> m_dicDropRule;
	private Dictionary<int, ChapterInfo> m_dicChapter;

	private static float F(string[] c, int i, float def)
	{
		return i < c.Length && c[i].Trim().Length > 0 ? float.Parse(c[i].Trim()) : def;
	}

	private static int I(string[] c, int i, int def)
	{
		return i < c.Length && c[i].Trim().Length > 0 ? int.Parse(c[i].Trim()) : def;
	}

	private void LoadMonsters()
	{
		m_dicMonster = new Dictionary<int, MonsterInfo>();
		foreach (string line in NS_RoleBaseFun.RoleBaseFun.LoadConfInAssets("MonsterInfo"))
		{
			string[] c = line.Split('\t');
			if (c.Length < 3)
				continue;
			MonsterInfo m = new MonsterInfo();
			m.ID = I(c, 0, 0);
			m.Name = c[1].Trim();
			m.ModelID = I(c, 2, 0);
			m.Identity = (IdentityType)I(c, 3, (int)IdentityType.Bar);
			m.MaxHp = F(c, 4, 100f);
			m.PhyAtk = F(c, 5, 10f);
			m.PhyDef = F(c, 6, 0f);
			m.MagAtk = F(c, 7, 0f);
			m.MagDef = F(c, 8, 0f);
			m.walkSpeed = F(c, 9, 3f);
			m.ViewRange = F(c, 10, 15f);
			m.AttackRange = F(c, 11, 2f);
			m.prepareDis = F(c, 12, 2f);
			m.PrepareTime = F(c, 13, 2f);
			m.bevNodeType = I(c, 14, -1);
			m.BornBev = I(c, 15, 0);
			m.DieRule = I(c, 16, 0);
			m.SoulAmount = I(c, 17, 0);
			m.DropRule = I(c, 19, 0);
			m.LateralMove = I(c, 20, 0) != 0;
			if (c.Length > 18)
			{
				foreach (string s in c[18].Split('|'))
				{
					if (s.Trim().Length > 0)
						m._attackSkill.Add(new MonsterSkill(int.Parse(s.Trim()), SkillUselRule.Init));
				}
			}
			m_dicMonster[m.ID] = m;
		}
	}

	private void LoadNpcs()
	{
		m_dicNpc = new Dictionary<int, NpcInfo>();
		foreach (string line in NS_RoleBaseFun.RoleBaseFun.LoadConfInAssets("NpcInfo"))
		{
			string[] c = line.Split('\t');
			if (c.Length < 3)
				continue;
			NpcInfo n = new NpcInfo();
			n.ID = I(c, 0, 0);
			n.Name = c[1].Trim();
			n.ModelID = I(c, 2, 0);
			n.walkSpeed = F(c, 3, 3f);
			n.ViewRange = F(c, 4, 15f);
			n.prepareDis = F(c, 5, 2f);
			n.bevNodeType = I(c, 6, -1);
			n.HeadPicPath = c.Length > 7 ? c[7].Trim() : string.Empty;
			m_dicNpc[n.ID] = n;
		}
	}

	public MonsterInfo GetMonsterInfoByID(int id)
	{
		if (m_dicMonster == null)
			LoadMonsters();
		MonsterInfo m;
		return m_dicMonster.TryGetValue(id, out m) ? m : null;
	}

	public NpcInfo GetNpcByType(int id)
	{
		if (m_dicNpc == null)
			LoadNpcs();
		NpcInfo n;
		return m_dicNpc.TryGetValue(id, out n) ? n : null;
	}

	public void AddMissionInfo(int id, MissionInfo info)
	{
		m_dicMission[id] = info;
	}

	public MissionInfo GetMissionInfo(int id)
	{
		MissionInfo m;
		return m_dicMission.TryGetValue(id, out m) ? m : null;
	}

	public EnemySkill GetEnemySkillByIndex(int index)
	{
		if (m_dicEnemySkill == null)
		{
			m_dicEnemySkill = new Dictionary<int, EnemySkill>();
			foreach (string line in NS_RoleBaseFun.RoleBaseFun.LoadConfInAssets("EnemySkill"))
			{
				string[] c = line.Split('\t');
				if (c.Length < 2)
					continue;
				EnemySkill s = new EnemySkill();
				s.aniName = c[1].Trim();
				s.MpNeed = F(c, 2, 0f);
				s.MinDistance = F(c, 3, 0f);
				s.MaxDistance = F(c, 4, 0f);
				s.atkEffectType = (EnemySkill.ATK_EFFECT_TYPE)I(c, 5, 0);
				m_dicEnemySkill[I(c, 0, 0)] = s;
			}
		}
		EnemySkill skill;
		return m_dicEnemySkill.TryGetValue(index, out skill) ? skill : null;
	}

	public DropItemRuleInfo GetDropItemRuleInfoById(int id)
	{
		if (m_dicDropRule == null)
		{
			m_dicDropRule = new Dictionary<int, DropItemRuleInfo>();
			foreach (string line in NS_RoleBaseFun.RoleBaseFun.LoadConfInAssets("DropItemRule"))
			{
				string[] c = line.Split('\t');
				if (c.Length < 4)
					continue;
				DropItemRuleInfo r = new DropItemRuleInfo();
				r.ID = I(c, 0, 0);
				r.ConType = (DropItemRuleInfo.ConditionType)I(c, 1, 0);
				r.ConDate = I(c, 2, 0);
				r.type = (DropItemRuleInfo.RuleType)I(c, 3, 0);
				r.DropItemInfoList = new List<DropItemRuleInfo.DropItemInfo>();
				r.explain = string.Empty;
				for (int i = 4; i < c.Length; i++)
				{
					string cell = c[i].Trim();
					if (cell.StartsWith("#"))
					{
						r.explain = cell.Substring(1).Trim();
						continue;
					}
					string[] p = cell.Split(':');
					if (p.Length < 2)
						continue;
					DropItemRuleInfo.DropItemInfo item = new DropItemRuleInfo.DropItemInfo();
					item.ItemID = I(p, 0, 0);
					item.Chance = I(p, 1, 0);
					item.MinCount = I(p, 2, 1);
					item.MaxCount = I(p, 3, item.MinCount);
					r.DropItemInfoList.Add(item);
				}
				m_dicDropRule[r.ID] = r;
			}
		}
		DropItemRuleInfo rule;
		return m_dicDropRule.TryGetValue(id, out rule) ? rule : null;
	}

	public ChapterInfo GetChapterByType(int chapterType)
	{
		ChapterInfo chap;
		return Chapters.TryGetValue(chapterType, out chap) ? chap : null;
	}

	/// <summary>
	/// The first chapter of the table (the lowest number), where a new game starts; 0 when the
	/// table holds none.
	/// </summary>
	public int GetFirstChapter()
	{
		int first = 0;
		foreach (int chapter in Chapters.Keys)
		{
			if (first == 0 || chapter < first)
				first = chapter;
		}
		return first;
	}

	private Dictionary<int, ChapterInfo> Chapters
	{
		get
		{
			if (m_dicChapter == null)
			{
				m_dicChapter = new Dictionary<int, ChapterInfo>();
				foreach (string line in NS_RoleBaseFun.RoleBaseFun.LoadConfInAssets("ChapterInfo"))
				{
					string[] c = line.Split('\t');
					if (c.Length < 2)
						continue;
					ChapterInfo ch = new ChapterInfo();
					ch.chapterType = I(c, 0, 0);
					ch.chapterName = c[1].Trim();
					ch.missionDescribe = c.Length > 2 ? c[2].Trim() : string.Empty;
					ch.missionPicPath = c.Length > 3 ? c[3].Trim() : string.Empty;
					m_dicChapter[ch.chapterType] = ch;
				}
			}
			return m_dicChapter;
		}
	}
}
