/*
 * Builds a serializable snapshot of a player's brewing state. GetMxtrSmltSD returns null for a
 * null player, and otherwise fills the lock value and both collections from the player's mixture
 * object.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
//炼药系统：描述药品的炼制
[Serializable]
public class MixtureSmeltSaveData
{
    public MixtureSmelt.MianLock _MianLock;
    public Dictionary<ulong, MixtureSmelt.AbilityData> _MixtureDataLst = new Dictionary<ulong, MixtureSmelt.AbilityData>();
    public List<MixtureSmelt.MixtureAbility> _MixtureFinalDataLst = new List<MixtureSmelt.MixtureAbility>();

    public static MixtureSmeltSaveData GetMxtrSmltSD(Player player)
    {
        if (player == null)
        {
            return null;
        }

        MixtureSmeltSaveData _mxtrSmSD = new MixtureSmeltSaveData();
        // The fresh collections are emptied here, then replaced by whatever the player's mixture
        // object returns.
        _mxtrSmSD.Clear();

        _mxtrSmSD._MixtureDataLst = player.m_cMixtureSmelt.AbilityDatas;
        _mxtrSmSD._MixtureFinalDataLst = player.m_cMixtureSmelt.MixtureDatas;
        _mxtrSmSD._MianLock = player.m_cMixtureSmelt.m_MianLock;

        return _mxtrSmSD;
    }

    /// <summary>
    /// Empties both collections in place and leaves the lock value untouched.
    /// </summary>
    public void Clear()
    {
        _MixtureDataLst.Clear();
        _MixtureFinalDataLst.Clear();
    }
}
