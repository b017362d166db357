/*
 * Loads every chest row from the OperableChest config into _ChestInfo, replacing earlier entries,
 * and finds rows by ID.
 */
using UnityEngine;
using System.Collections.Generic;

public class ReadOperableChestInfo
{
	public List<OperableChestInfo> _ChestInfo = new List<OperableChestInfo>();

	public void ReadInfo()
	{
		_ChestInfo.Clear();
		List<string> fileList = NS_RoleBaseFun.RoleBaseFun.LoadConfInAssets("OperableChest");
		foreach (string file in fileList)
		{
			if (file.Length == 0)
			{
			}
			else
			{
				// Sixteen fixed columns come first, in this order: explanation text, ID, Do,
				// LootID, Name, action index, open animation, open sound, close animation, five
				// drop rules, SoulAmount and ChestType. A short row throws
				// IndexOutOfRangeException, and a non-numeric number cell makes Convert throw
				// FormatException.
				string[] lineArray = file.Split(CacheData.separator);
				OperableChestInfo info = new OperableChestInfo();
				int pos = 0;
				info.explain = lineArray[pos]; pos++;


				info.ID = System.Convert.ToInt32(lineArray[pos]); pos++;
				info.Do = System.Convert.ToInt32(lineArray[pos]); pos++;
				info.LootID = System.Convert.ToInt32(lineArray[pos]); pos++;
				info.Name = lineArray[pos]; pos++;
				info.playActionIdx = (ACTION_INDEX)System.Convert.ToInt32(lineArray[pos]); pos++;
				info.OpenAniName = lineArray[pos]; pos++;
				info.OpenSoundID = System.Convert.ToInt32(lineArray[pos]); pos++;
				info.CloseAniName = lineArray[pos]; pos++;
				for (int i = 0; i < 5; ++i)
				{
					info.DropRuleList.Add(System.Convert.ToInt32(lineArray[pos])); pos++;
				}
				info.SoulAmount = System.Convert.ToInt32(lineArray[pos]); pos++;
				info.ChestType = System.Convert.ToInt32(lineArray[pos]); pos++;
				
				// The remaining columns are read as pairs of script ID and parameter, but only
				// when their count is even; an odd count leaves _ExcuteScripts null. A pair with
				// an ID below 0 is skipped but still uses up both columns, and j and pos advance
				// together by 2. For example, remaining columns 12,3,-1,0 give one script (12, 3).
				int excuteLeftNum = (lineArray.Length - pos);
				if (excuteLeftNum % 2 == 0)
				{
					if (info._ExcuteScripts == null) info._ExcuteScripts = new List<OperableItemInfoBase.ExcuteScript>();
					for (int j = pos; j < lineArray.Length - 1; j += 2)
					{
						int scriptId = System.Convert.ToInt32(lineArray[pos]); pos++;
						if (scriptId > -1)
						{
							OperableItemInfoBase.ExcuteScript es = new OperableItemInfoBase.ExcuteScript();
							int defultPar = System.Convert.ToInt32(lineArray[pos]);
							es.ScriptID = scriptId;
							es.DefultPar = defultPar;
							info._ExcuteScripts.Add(es);
						}
						pos++;
					}
				}

				_ChestInfo.Add(info);

			}

		}
	}

	/// <summary>
	/// Linear search that returns the first row with the given ID, or null if none matches.
	/// </summary>
	public OperableChestInfo GetChestInfo(int ChestId)
	{
		for (int i = 0; i < _ChestInfo.Count; i++)
		{
			if (_ChestInfo[i].ID == ChestId)
			{
				return _ChestInfo[i];
			}

		}
		return null;
	}
}
