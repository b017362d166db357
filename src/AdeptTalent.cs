/*
 * The player's weapon talents (Player.m_cAdeptSystem). Each of the three weapon kinds has seven
 * talent nodes (ids kind * 100 + 11, 12, 21, 22, 31, 32, 41: the tens digit is the talent level).
 * A node is unlocked by pouring soul points (the player's ATT_HunVal) into it, one step a frame
 * while the talent screen's fill button is held: only the first locked node of a kind can take
 * points, and only once the player's level has reached the node's level. An unlocked node adds
 * its attribute bonus to AddCount and becomes the kind's last talent (LastAdeptData), whose level
 * the charged attack reads. The nodes come from conf/AdeptTalent, one a line:
 * id, name, level, soul points, help id, ADEPT_ATTRIBUTE, bonus, description, second description
 * ("-" for an empty text). PushSaveData takes a save's talents back.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityUtility;

public class AdeptTalent
{
	public const string CONFIG_PATH = "conf/AdeptTalent";
	/// <summary>
	/// A node takes its points in about this many pouring steps.
	/// </summary>
	public const int POUR_STEPS = 50;

	[Serializable]
	public class AdeptData
	{
		public int ID;
		public string Name = string.Empty;
		public string Desc = string.Empty;
		public string Desc2 = string.Empty;
		/// <summary>
		/// The player's level that the node needs.
		/// </summary>
		public int Level;
		/// <summary>
		/// Soul points that unlock the node.
		/// </summary>
		public int Count;
		public int HelpID;
		public ADEPT_ATTRIBUTE AttributeType = ADEPT_ATTRIBUTE.AAT_UNKONW;
		public float AttributeValue;
		/// <summary>
		/// Soul points poured in so far.
		/// </summary>
		public int PourSoul;
		public bool IsLock = true;

		public EquipCfgType WeaponType
		{
			get { return (EquipCfgType)(ID / 100); }
		}

		/// <summary>
		/// The talent level of the node (1..4), the tens digit of its id.
		/// </summary>
		public int AmbitID
		{
			get { return (ID % 100) / 10; }
		}

		public AdeptData Clone()
		{
			return (AdeptData)MemberwiseClone();
		}

		public void ReadData(List<string> list, ref int index)
		{
			ID = int.Parse(list[index++]);
			Name = list[index++];
			Level = int.Parse(list[index++]);
			Count = int.Parse(list[index++]);
			HelpID = int.Parse(list[index++]);
			AttributeType = (ADEPT_ATTRIBUTE)int.Parse(list[index++]);
			AttributeValue = float.Parse(list[index++]);
			Desc = Text(list[index++]);
			Desc2 = Text(list[index++]);
		}

		private static string Text(string cell)
		{
			return cell == "-" ? string.Empty : cell;
		}
	}

	/// <summary>
	/// The attribute bonuses of the unlocked nodes, summed by kind of bonus.
	/// </summary>
	[Serializable]
	public class AddValue
	{
		public Dictionary<ADEPT_ATTRIBUTE, float> Values = new Dictionary<ADEPT_ATTRIBUTE, float>();

		public void Add(ADEPT_ATTRIBUTE type, float value)
		{
			if (type == ADEPT_ATTRIBUTE.AAT_UNKONW)
			{
				return;
			}
			float old;
			Values.TryGetValue(type, out old);
			Values[type] = old + value;
		}

		public float GetValue(ADEPT_ATTRIBUTE type)
		{
			float value;
			Values.TryGetValue(type, out value);
			return value;
		}
	}

	private static Dictionary<int, AdeptData> s_Config;

	private Player m_cOwner;
	private Dictionary<int, AdeptData> m_mapConfig = new Dictionary<int, AdeptData>();
	private Dictionary<EquipCfgType, AdeptData> m_mapLast = new Dictionary<EquipCfgType, AdeptData>();
	private AddValue m_cAddCount = new AddValue();
	public int LeftSoulHelpID;

	public AdeptTalent(Player owner)
	{
		m_cOwner = owner;
		foreach (KeyValuePair<int, AdeptData> kv in LoadConfig())
		{
			m_mapConfig.Add(kv.Key, kv.Value.Clone());
		}
		// A node that costs no soul points is open from the start (the first node of a kind).
		foreach (EquipCfgType type in new EquipCfgType[] { EquipCfgType.EQCHILD_CT_WEAPON, EquipCfgType.EQCHILD_CT_MAGICWEAPON, EquipCfgType.EQCHILD_CT_DWEAPON })
		{
			foreach (AdeptData data in GetKindNodes(type))
			{
				if (data.Count <= 0)
				{
					Unlock(data);
				}
			}
		}
	}

	private static Dictionary<int, AdeptData> LoadConfig()
	{
		if (s_Config == null)
		{
			s_Config = new Dictionary<int, AdeptData>();
			List<string> list = UtilityLoader.LoadConfText(CONFIG_PATH);
			int index = 0;
			while (index + 9 <= list.Count)
			{
				AdeptData data = new AdeptData();
				data.ReadData(list, ref index);
				s_Config[data.ID] = data;
			}
		}
		return s_Config;
	}

	/// <summary>
	/// The player's nodes by id, with their state.
	/// </summary>
	public Dictionary<int, AdeptData> AdeptTalentConfig
	{
		get { return m_mapConfig; }
	}

	public Dictionary<EquipCfgType, AdeptData> LastAdeptData
	{
		get { return m_mapLast; }
	}

	public AddValue AddCount
	{
		get { return m_cAddCount; }
	}

	/// <summary>
	/// A node by id; null for an unknown id.
	/// </summary>
	public AdeptData GetAdeptData(int id)
	{
		AdeptData data;
		if (m_mapConfig.TryGetValue(id, out data))
		{
			return data;
		}
		return null;
	}

	/// <summary>
	/// The last node unlocked for a weapon kind; null while none is.
	/// </summary>
	public AdeptData GetAdeptData(EquipCfgType type)
	{
		AdeptData data;
		if (m_mapLast.TryGetValue(type, out data))
		{
			return data;
		}
		return null;
	}

	/// <summary>
	/// The soul points the player holds.
	/// </summary>
	public int GetAdeptValue()
	{
		if (m_cOwner == null || m_cOwner.m_cModAttribute == null)
		{
			return 0;
		}
		return Mathf.RoundToInt(m_cOwner.m_cModAttribute.GetAttributeValue(ATTRIBUTE_TYPE.ATT_HunVal));
	}

	public int GetLevel()
	{
		if (m_cOwner == null || m_cOwner.m_cModAttribute == null)
		{
			return 0;
		}
		return Mathf.RoundToInt(m_cOwner.m_cModAttribute.GetAttributeValue(ATTRIBUTE_TYPE.ATT_LEVEL));
	}

	/// <summary>
	/// How far a node is filled, 0 to 1.
	/// </summary>
	public float GetAdpetPercent(AdeptData data)
	{
		if (data == null || data.Count <= 0)
		{
			return 0f;
		}
		return Mathf.Clamp01((float)data.PourSoul / data.Count);
	}

	// The nodes of a weapon kind in unlock order.
	private List<AdeptData> GetKindNodes(EquipCfgType type)
	{
		List<AdeptData> list = new List<AdeptData>();
		foreach (AdeptData data in m_mapConfig.Values)
		{
			if (data.WeaponType == type)
			{
				list.Add(data);
			}
		}
		list.Sort((a, b) => a.ID.CompareTo(b.ID));
		return list;
	}

	/// <summary>
	/// The node before this one in its kind; null for the first.
	/// </summary>
	public AdeptData GetPreviousData(AdeptData data)
	{
		if (data == null)
		{
			return null;
		}
		AdeptData previous = null;
		foreach (AdeptData one in GetKindNodes(data.WeaponType))
		{
			if (one.ID == data.ID)
			{
				return previous;
			}
			previous = one;
		}
		return null;
	}

	// The first locked node of a kind; null when all are unlocked.
	private AdeptData GetNextLocked(EquipCfgType type)
	{
		foreach (AdeptData one in GetKindNodes(type))
		{
			if (one.IsLock)
			{
				return one;
			}
		}
		return null;
	}

	/// <summary>
	/// True when the kind has a node that can take points now: the player's level is high enough
	/// and the player holds soul points.
	/// </summary>
	public bool IsCanEnergy(EquipCfgType type)
	{
		AdeptData next = GetNextLocked(type);
		return next != null && GetLevel() >= next.Level && GetAdeptValue() > 0;
	}

	/// <summary>
	/// One pouring step into the kind's first locked node (returned in data). 1: points were
	/// poured and the node is not yet full; 2: the node is now unlocked; 0: nothing could be
	/// poured (no locked node, level too low or no soul points).
	/// </summary>
	public int UpdateSeqSoul(EquipCfgType type, out AdeptData data)
	{
		data = GetNextLocked(type);
		if (data == null || GetLevel() < data.Level)
		{
			return 0;
		}
		int soul = GetAdeptValue();
		if (soul <= 0)
		{
			return 0;
		}
		int step = Mathf.Max(1, data.Count / POUR_STEPS);
		step = Mathf.Min(step, Mathf.Max(0, data.Count - data.PourSoul));
		step = Mathf.Min(step, soul);
		data.PourSoul += step;
		m_cOwner.m_cModAttribute.UpdateAttributeNum(ATTRIBUTE_TYPE.ATT_HunVal, -step, true);
		if (data.PourSoul >= data.Count)
		{
			Unlock(data);
			return 2;
		}
		return 1;
	}

	private void Unlock(AdeptData data)
	{
		if (!data.IsLock)
		{
			return;
		}
		data.PourSoul = data.Count;
		data.IsLock = false;
		m_mapLast[data.WeaponType] = data;
		m_cAddCount.Add(data.AttributeType, data.AttributeValue);
	}

	/// <summary>
	/// Takes a save's talents back (AdeptTalentSaveData): the points poured into each node and
	/// whether it is unlocked, each kind's last node, the summed bonuses and the soul help.
	/// </summary>
	public void PushSaveData(AdeptTalentSaveData data)
	{
		if (data == null)
		{
			return;
		}
		foreach (KeyValuePair<int, AdeptData> kv in data._AdeptTalentConfig)
		{
			AdeptData node = GetAdeptData(kv.Key);
			if (node != null)
			{
				node.PourSoul = kv.Value.PourSoul;
				node.IsLock = kv.Value.IsLock;
			}
		}
		m_mapLast.Clear();
		foreach (KeyValuePair<EquipCfgType, AdeptData> kv in data._lastAdeptData)
		{
			AdeptData node = GetAdeptData(kv.Value.ID);
			if (node != null)
			{
				m_mapLast[kv.Key] = node;
			}
		}
		m_cAddCount = data._AddCount ?? new AddValue();
		LeftSoulHelpID = data._LeftSoulHelpID;
	}

	/// <summary>
	/// Unlocks a kind's nodes without points, up to talent level level and, on that level, up to
	/// the sub-step sub (the node id's last digit).
	/// </summary>
	public void ApplyUnLock(EquipCfgType type, int level, int sub)
	{
		foreach (AdeptData data in GetKindNodes(type))
		{
			int part = data.ID % 100;
			if (part / 10 < level || (part / 10 == level && part % 10 <= sub))
			{
				Unlock(data);
			}
		}
	}
}
