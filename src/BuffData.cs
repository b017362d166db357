/*
 * The buff table (Resources "conf/BuffTable"), loaded on first use. One buff a line, cells
 * separated by tabs: ID, value type (BUFF_VALUE_TYPE number), value, duration in seconds (0 = until
 * removed), 1 for a debuff, icon path. Empty lines and lines starting with # or // are skipped.
 */
using System.Collections.Generic;
using UnityEngine;

public class BuffData : Singleton<BuffData>
{
	private const string CONFIG_PATH = "conf/BuffTable";

	private Dictionary<int, Buff> m_dicBuff = new Dictionary<int, Buff>();

	public BuffData()
	{
		foreach (string line in NS_RoleBaseFun.RoleBaseFun.LoadConfInAssets("BuffTable"))
		{
			string[] cells = line.Split('\t');
			if (cells.Length < 4)
				continue;
			Buff b = new Buff();
			b.ID = int.Parse(cells[0].Trim());
			b.ValueType = (BUFF_VALUE_TYPE)int.Parse(cells[1].Trim());
			b.Value = float.Parse(cells[2].Trim());
			b.Duration = float.Parse(cells[3].Trim());
			if (cells.Length > 4)
				b.IsDebuff = cells[4].Trim() == "1";
			if (cells.Length > 5)
				b.IconPath = cells[5].Trim();
			m_dicBuff[b.ID] = b;
		}
	}

	/// <summary>
	/// A fresh copy of buff id, null when the table does not have it.
	/// </summary>
	public Buff GetBuff(int id)
	{
		Buff b;
		if (m_dicBuff.TryGetValue(id, out b))
			return b.Clone();
		return null;
	}
}
