/*
 * The player's skills by school (PLAYER_SKILL_TYPE) in the order the skill book shows them. The
 * table conf/DataFile/PlayerSkill/PlayerSkill has one skill a line: skill id, school
 * (PLAYER_SKILL_TYPE as a number), place in the school's list; it is read when the singleton is
 * first made.
 */
using System.Collections.Generic;
using UnityUtility;

public class PlayerSkillData : Singleton<PlayerSkillData>
{
	private const string CONFIG_PATH = "conf/DataFile/PlayerSkill/PlayerSkill";

	private class Data
	{
		public int SkillID;
		public PLAYER_SKILL_TYPE Type;
		public int Order;
	}

	private List<Data> m_lstData = new List<Data>();

	public PlayerSkillData()
	{
		List<string> list = UtilityLoader.LoadConfText(CONFIG_PATH);
		int index = 0;
		while (index + 3 <= list.Count)
		{
			Data data = new Data();
			data.SkillID = int.Parse(list[index++]);
			data.Type = (PLAYER_SKILL_TYPE)int.Parse(list[index++]);
			data.Order = int.Parse(list[index++]);
			m_lstData.Add(data);
		}
		// Sorted by school, then by place; equal places keep the table's order.
		List<Data> sorted = new List<Data>();
		for (int i = 0; i < m_lstData.Count; i++)
		{
			int at = sorted.Count;
			while (at > 0 && Compare(sorted[at - 1], m_lstData[i]) > 0)
			{
				at--;
			}
			sorted.Insert(at, m_lstData[i]);
		}
		m_lstData = sorted;
	}

	private static int Compare(Data a, Data b)
	{
		if (a.Type != b.Type)
		{
			return ((int)a.Type).CompareTo((int)b.Type);
		}
		return a.Order.CompareTo(b.Order);
	}

	/// <summary>
	/// The skill ids of one school in their order.
	/// </summary>
	public int[] GetSortedSkillID(PLAYER_SKILL_TYPE type)
	{
		List<int> ids = new List<int>();
		foreach (Data data in m_lstData)
		{
			if (data.Type == type)
			{
				ids.Add(data.SkillID);
			}
		}
		return ids.ToArray();
	}

	/// <summary>
	/// Every skill id, school by school.
	/// </summary>
	public int[] GetSortedSkillId()
	{
		int[] ids = new int[m_lstData.Count];
		for (int i = 0; i < ids.Length; i++)
		{
			ids[i] = m_lstData[i].SkillID;
		}
		return ids;
	}
}
