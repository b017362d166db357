/*
 * Loads every herb row from the OperableHerbal config into _HerbalInfo, replacing earlier entries.
 * GetHerbalInfo then looks rows up by ID.
 */
using UnityEngine;
using System.Collections.Generic;



public class ReadOperableHerbalInfo
{
	public List<OperableHerbalInfo> _HerbalInfo = new List<OperableHerbalInfo>();
	public void ReadInfo()
	{
		_HerbalInfo.Clear();
		List<string> fileList = NS_RoleBaseFun.RoleBaseFun.LoadConfInAssets("OperableHerbal");
		foreach (string file in fileList)
		{
			if (file.Length == 0)
			{
			}
			else
			{
				// Eleven fixed columns, in this order: ID, Do, LootID, Name, AniName, OpenSoundID
				// and five drop rules. Unlike the chest table, there is no leading explanation
				// column.
				string[] lineArray = file.Split(CacheData.separator);
				OperableHerbalInfo info = new OperableHerbalInfo();
				int pos = 0;


				info.ID = System.Convert.ToInt32(lineArray[pos]); pos++;
				info.Do = System.Convert.ToInt32(lineArray[pos]); pos++;
				info.LootID = System.Convert.ToInt32(lineArray[pos]); pos++;
				info.Name = lineArray[pos]; pos++;
				info.AniName = lineArray[pos]; pos++;
				info.OpenSoundID = System.Convert.ToInt32(lineArray[pos]); pos++;
				
				for (int i = 0; i < 5; i++)
				{
					info.DropRuleList.Add(System.Convert.ToInt32(lineArray[pos])); pos++;
				}

				// Uses the same pairing as the chest table. The rest is read as script pairs only
				// when the count is even, and an ID below 0 is skipped together with its
				// parameter.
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

				_HerbalInfo.Add(info);

			}

		}
	}

	/// <summary>
	/// The first match wins on duplicate IDs; returns null when there is no match.
	/// </summary>
	public OperableHerbalInfo GetHerbalInfo(int HerbalId)
	{
		for (int i = 0; i < _HerbalInfo.Count; i++)
		{
			if (_HerbalInfo[i].ID == HerbalId)
			{

				return _HerbalInfo[i];
			}

		}
		return null;
	}




}
