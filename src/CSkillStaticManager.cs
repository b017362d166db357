/*
 * The skill table: one prototype skill per id, read on first use from the text table
 * SkillConfig.SKILL_STATIC_TEXT_PATH (conf/DataFile/Skill/SkillScript). The table is a flat cell
 * list (UtilityLoader.LoadConfText); each record starts with the name of its skill class, then
 * the class reads its own cells through TextRead (the common CSkillBase cells first). GetSkill
 * gives the prototype, which the skill manager clones for each cast.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityUtility;

public class CSkillStaticManager : Singleton<CSkillStaticManager>
{
	Dictionary<int, CSkillBase> m_mapSkills = new Dictionary<int, CSkillBase>();

	public CSkillStaticManager()
	{
		TextLoad();
	}

	public CSkillBase GetSkill(int id)
	{
		CSkillBase skill;
		if (m_mapSkills.TryGetValue(id, out skill))
		{
			return skill;
		}
		return null;
	}

	/// <summary>
	/// The skill class of a table name: the class itself, or for the short names of SkillConfig
	/// ("SkillRush") the matching SkillUpdate class ("SkillUpdateRush").
	/// </summary>
	static CSkillBase CreateByClassName(string className)
	{
		Type type = FindSkillType(className);
		if (type == null && className.StartsWith("Skill") && !className.StartsWith("SkillUpdate"))
		{
			type = FindSkillType("SkillUpdate" + className.Substring("Skill".Length));
		}
		if (type == null)
		{
			return null;
		}
		return Activator.CreateInstance(type) as CSkillBase;
	}

	static Type FindSkillType(string className)
	{
		Type type = typeof(CSkillBase).Assembly.GetType(className);
		if (type == null || type.IsAbstract || !typeof(CSkillBase).IsAssignableFrom(type))
		{
			return null;
		}
		return type;
	}

	public void TextLoad()
	{
		List<string> list = UtilityLoader.LoadConfText(SkillConfig.SKILL_STATIC_TEXT_PATH);
		int index = 0;
		m_mapSkills.Clear();
		while (index < list.Count)
		{
			string className = list[index++];
			CSkillBase skill = CreateByClassName(className);
			if (skill == null)
			{
				// The rest of the table cannot be placed without the record's class.
				Debug.LogError("CSkillStaticManager: unknown skill class " + className + " in " + SkillConfig.SKILL_STATIC_TEXT_PATH);
				break;
			}
			skill.TextRead(list, ref index);
			if (m_mapSkills.ContainsKey(skill.ID))
			{
				Debug.LogError("CSkillStaticManager: skill " + skill.ID + " is in the table twice");
				continue;
			}
			m_mapSkills.Add(skill.ID, skill);
		}
	}
}
