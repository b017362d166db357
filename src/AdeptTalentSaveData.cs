/*
 * Builds a save snapshot from a player's adept system: a static factory empties a new instance,
 * copies the talent config entry by entry, then takes the last-chosen data, bonus value and helper
 * ID.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[Serializable]
public class AdeptTalentSaveData
{
	public Dictionary<int, AdeptTalent.AdeptData> _AdeptTalentConfig = new Dictionary<int, AdeptTalent.AdeptData>();
	public Dictionary<EquipCfgType, AdeptTalent.AdeptData> _lastAdeptData = new Dictionary<EquipCfgType, AdeptTalent.AdeptData>();
	public AdeptTalent.AddValue _AddCount;
	public int _LeftSoulHelpID;

	public AdeptTalentSaveData(){}
	public static AdeptTalentSaveData GetAdeptTalentSD(Player player)
	{
		// A null player yields null rather than an empty snapshot, so callers must check.
		if(player == null)
		{
			return null;
		}
		AdeptTalentSaveData atSD = new AdeptTalentSaveData();
        atSD.Clear();
        foreach (KeyValuePair<int, AdeptTalent.AdeptData> kp in player.m_cAdeptSystem.AdeptTalentConfig)
		{
            atSD._AdeptTalentConfig.Add(kp.Key, kp.Value);
		}
        // Unlike the config, this dictionary is taken as returned, not rebuilt entry by entry.
        atSD._lastAdeptData = player.m_cAdeptSystem.LastAdeptData;
		atSD._AddCount = player.m_cAdeptSystem.AddCount;
        atSD._LeftSoulHelpID = player.m_cAdeptSystem.LeftSoulHelpID;
        return atSD;
	}

	public void Clear()
	{
		_lastAdeptData.Clear();
		_AdeptTalentConfig.Clear();
		_AddCount = null;
    }
}
