/*
 * The animation table (Resources "conf/AniInfo"), loaded on first use: which clip plays which
 * action on which animation set. One clip a line, cells separated by tabs: action index, animation
 * set (meshIndex), clip name, base speed, sound id; optional further cells are extra attack
 * windows as "start-end" in seconds. Empty lines and lines starting with # or // are skipped.
 */
using System.Collections.Generic;
using UnityEngine;

public class AniInfoStaticManager : Singleton<AniInfoStaticManager>
{
	/// <summary>
	/// Action index -> its clips.
	/// </summary>
	public Dictionary<int, AniInfo> AniInfoData = new Dictionary<int, AniInfo>();

	public AniInfoStaticManager()
	{
		ReadData();
	}

	public AniInfo GetAniInfo(int actionIndex)
	{
		AniInfo info;
		if (AniInfoData.TryGetValue(actionIndex, out info))
			return info;
		return null;
	}

	private void ReadData()
	{
		foreach (string line in NS_RoleBaseFun.RoleBaseFun.LoadConfInAssets("AniInfo"))
		{
			string[] cells = line.Trim().Split('\t');
			if (cells.Length < 3)
				continue;
			AniInfo.AniInfoNode node = new AniInfo.AniInfoNode();
			node.ActionIndex = int.Parse(cells[0].Trim());
			node.meshIndex = int.Parse(cells[1].Trim());
			node.Name = cells[2].Trim();
			if (cells.Length > 3 && cells[3].Trim().Length > 0)
				node.SpeedRateBase = float.Parse(cells[3].Trim());
			if (cells.Length > 4 && cells[4].Trim().Length > 0)
				node.SoundIdx = int.Parse(cells[4].Trim());
			for (int i = 5; i < cells.Length; i++)
			{
				string[] se = cells[i].Trim().Split('-');
				if (se.Length != 2)
					continue;
				AniInfo.AtkExAniInfo ex = new AniInfo.AtkExAniInfo();
				ex.StartTime = float.Parse(se[0]);
				ex.EndTime = float.Parse(se[1]);
				node.AniAtkExInfoList.Add(ex);
			}
			AniInfo info;
			if (!AniInfoData.TryGetValue(node.ActionIndex, out info))
			{
				info = new AniInfo();
				info.ActionIndex = node.ActionIndex;
				AniInfoData[node.ActionIndex] = info;
			}
			info.AniNameList.Add(node);
		}
	}
}
