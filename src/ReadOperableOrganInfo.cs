/*
 * Loads every mechanism row from the OperableOrgan config into _OrganInfo, replacing earlier
 * entries, and looks rows up by ID.
 */
using UnityEngine;
using System.Collections.Generic;



public class ReadOperableOrganInfo
{
	public List<OperableOrganInfo> _OrganInfo = new List<OperableOrganInfo>();
	public void ReadInfo()
	{

		_OrganInfo.Clear();
		List<string> fileList = NS_RoleBaseFun.RoleBaseFun.LoadConfInAssets("OperableOrgan");
		foreach (string file in fileList)
		{
			if (file.Length == 0)
			{

			}
			else
			{
				// Exactly thirteen columns are read in a fixed order, with Time and the effect
				// offsets parsed as floats. Extra columns are ignored, a short row throws
				// IndexOutOfRangeException, and no script columns are read.
				string[] lineArray = file.Split(CacheData.separator);
				OperableOrganInfo info = new OperableOrganInfo();
				int pos = 0;
				info.ID = System.Convert.ToInt32(lineArray[pos]); pos++;
				info.Do = System.Convert.ToInt32(lineArray[pos]); pos++;
				info.Count = System.Convert.ToInt32(lineArray[pos]); pos++;
				info.Name = lineArray[pos]; pos++;
				info.EffectName = lineArray[pos]; pos++;
				info.AniName = lineArray[pos]; pos++;
				info.Time = System.Convert.ToSingle(lineArray[pos]); pos++;
				info.AniID = System.Convert.ToInt32(lineArray[pos]); pos++;
				info.StageName = lineArray[pos]; pos++;
				info.StageColl = lineArray[pos]; pos++;

				info.EffectPositionX = System.Convert.ToSingle(lineArray[pos]); pos++;
				info.EffectPositionY = System.Convert.ToSingle(lineArray[pos]); pos++;
				info.EffectPositionZ = System.Convert.ToSingle(lineArray[pos]);
				_OrganInfo.Add(info);
			}
		}
	}

	/// <summary>
	/// The first match wins on duplicate IDs; returns null when there is no match.
	/// </summary>
	public OperableOrganInfo GetOrganInfo(int OrganId)
	{
		for (int i = 0; i < _OrganInfo.Count; i++)
		{
			if (_OrganInfo[i].ID == OrganId)
			{
				return _OrganInfo[i];
			}

		}
		return null;
	}




}
