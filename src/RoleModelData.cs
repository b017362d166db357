/*
 * The role model table (Resources "conf/RoleModel"), loaded on first use. One model a line, cells
 * separated by tabs: ID, prefab path, animation set index, then any number of attack table ids.
 * Empty lines and lines starting with # or // are skipped.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RoleModelData : Singleton<RoleModelData>
{
	private Dictionary<int, RoleModelInfo> m_dicModel = new Dictionary<int, RoleModelInfo>();

	public RoleModelData()
	{
		ReadData();
	}

	public RoleModelInfo GetRoleModelInfo(int modelID)
	{
		RoleModelInfo info;
		if (m_dicModel.TryGetValue(modelID, out info))
			return info;
		return null;
	}

	private void ReadData()
	{
		foreach (string line in NS_RoleBaseFun.RoleBaseFun.LoadConfInAssets("RoleModel"))
		{
			string[] cells = line.Trim().Split('\t');
			if (cells.Length < 3)
				continue;
			RoleModelInfo info = new RoleModelInfo();
			info.ID = int.Parse(cells[0].Trim());
			info.Path = cells[1].Trim();
			info.AnimationIndex = int.Parse(cells[2].Trim());
			for (int i = 3; i < cells.Length; i++)
			{
				string c = cells[i].Trim();
				if (c.Length > 0)
					info.AttackTable.Add(int.Parse(c));
			}
			m_dicModel[info.ID] = info;
		}
	}
}
