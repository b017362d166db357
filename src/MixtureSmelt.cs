/*
 * The player's brewing record (Player.m_cMixtureSmelt), kept in the save: which brewing pages
 * are unlocked (MianLock), what the player has learnt of each ingredient (AbilityDatas, by the
 * ingredient's static id) and the mixtures made so far (MixtureDatas). GetPropCount counts the
 * items of one kind in the player's bag.
 */
using System;
using System.Collections.Generic;

public class MixtureSmelt
{
	/// <summary>
	/// The unlocked brewing pages, one flag a MixtureType (pill, amulet, ware).
	/// </summary>
	[Serializable]
	public class MianLock
	{
		public bool[] Unlocked = new bool[] { true, false, false };
	}

	/// <summary>
	/// What brewing one ingredient gives: its kind and the times it has been brewed.
	/// </summary>
	[Serializable]
	public class AbilityData
	{
		public ulong ItemStaticID;
		public MixtureType Type = MixtureType.MIT_NULL;
		public MixtureChildType ChildType = MixtureChildType.MCT_NULL;
		public int Count;
	}

	/// <summary>
	/// A kind of mixture the player has made: the id that the kind's item ids start with, and
	/// its mixture type; the item lists colour the items of these kinds.
	/// </summary>
	[Serializable]
	public class MixtureAbility
	{
		public ulong ID;
		public MixtureType Type = MixtureType.MIT_NULL;
	}

	public MianLock m_MianLock = new MianLock();
	private Dictionary<ulong, AbilityData> m_mapAbility = new Dictionary<ulong, AbilityData>();
	private List<MixtureAbility> m_lstMixture = new List<MixtureAbility>();

	public MixtureSmelt()
	{
	}

	public Dictionary<ulong, AbilityData> AbilityDatas
	{
		get { return m_mapAbility; }
	}

	public List<MixtureAbility> MixtureDatas
	{
		get { return m_lstMixture; }
	}

	/// <summary>
	/// Takes a save's brewing record back (MixtureSmeltSaveData).
	/// </summary>
	public void PushSaveData(MixtureSmeltSaveData data)
	{
		if (data == null)
		{
			return;
		}
		m_MianLock = data._MianLock ?? new MianLock();
		m_mapAbility = data._MixtureDataLst;
		m_lstMixture = data._MixtureFinalDataLst;
	}

	/// <summary>
	/// How many items of one kind (static id) the player's bag holds.
	/// </summary>
	public static int GetPropCount(ulong staticId)
	{
		if (Player.Instance == null || Player.Instance.ItemFolder == null)
		{
			return 0;
		}
		return Player.Instance.ItemFolder.GetItemCount(staticId);
	}
}
