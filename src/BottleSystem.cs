/*
 * The brewing bottle (Player.m_BottleSystem, the GreenBottle screen). Each element is a recipe
 * for one ingredient (the source item): SrcNum of it and IchorNum essence (LingyeNum, the
 * bottle's own counter) make the fixed results, DstFixNums[i] of item DstFixIds[i] for each of
 * the five result slots; a random brew makes one of those results. The elements come from
 * conf/BottleSystem, one a line: source id, tab (0 pellet, 1 herb, 2 misc), sub-tag (1..3),
 * source count, essence count, then five pairs of result id and count (0 0 for an empty slot).
 * The bottle gathers one essence every LINGYE_TIME seconds of game time (Update, each frame of
 * the player); the screen shows the count and the time left to the next one (UpdateLingye).
 */
using System;
using System.Collections.Generic;
using UnityUtility;

public class BottleSystem
{
	public const string CONFIG_PATH = "conf/BottleSystem";
	public const int DST_COUNT = 5;

	/// <summary>
	/// The names of the sub-tags (1..3) of the three tabs.
	/// </summary>
	private static readonly string[][] SUB_TAG_NAMES = new string[][]
	{
		new string[] { "恢复", "攻击", "防御" },
		new string[] { "草药", "矿石", "兽材" },
		new string[] { "符纸", "灵石", "杂物" },
	};

	public class BottleElement
	{
		public ulong SrcId;
		public int Tag;
		public int UISubPos;
		public int SrcNum;
		public int IchorNum;
		public ulong[] DstFixIds = new ulong[DST_COUNT];
		public int[] DstFixNums = new int[DST_COUNT];
		public BottleSystem Owner;

		public void ReadData(List<string> list, ref int index)
		{
			SrcId = ulong.Parse(list[index++]);
			Tag = int.Parse(list[index++]);
			UISubPos = int.Parse(list[index++]);
			SrcNum = int.Parse(list[index++]);
			IchorNum = int.Parse(list[index++]);
			for (int i = 0; i < DST_COUNT; i++)
			{
				DstFixIds[i] = ulong.Parse(list[index++]);
				DstFixNums[i] = int.Parse(list[index++]);
			}
		}

		/// <summary>
		/// Brews rate batches: takes SrcNum * rate ingredients and IchorNum * rate essence and
		/// gives every fixed result (dst -1) or the one in slot dst, DstFixNums * rate of it.
		/// retId is the first result's id. False when the stock does not cover it.
		/// </summary>
		public bool ComposeFix(int dst, int rate, out ulong retId)
		{
			retId = 0;
			if (rate < 1 || !Consume(SrcNum * rate, IchorNum * rate))
			{
				return false;
			}
			for (int i = 0; i < DST_COUNT; i++)
			{
				if ((dst >= 0 && i != dst) || DstFixIds[i] == 0 || DstFixNums[i] <= 0)
				{
					continue;
				}
				if (GameData.Instance.ItemMan.CreateItem(DstFixIds[i], DstFixNums[i] * rate, ItemOwner.ITO_HEROFOLDER) && retId == 0)
				{
					retId = DstFixIds[i];
				}
			}
			return retId != 0;
		}

		/// <summary>
		/// A random brew: takes SrcNum ingredients and IchorNum + 1 essence and gives one of the
		/// fixed results, chosen at random, DstFixNums of it.
		/// </summary>
		public bool ComposeUnfix(out ulong retId)
		{
			retId = 0;
			List<int> slots = new List<int>();
			for (int i = 0; i < DST_COUNT; i++)
			{
				if (DstFixIds[i] != 0 && DstFixNums[i] > 0)
				{
					slots.Add(i);
				}
			}
			if (slots.Count == 0 || !Consume(SrcNum, IchorNum + 1))
			{
				return false;
			}
			int slot = slots[UnityEngine.Random.Range(0, slots.Count)];
			if (GameData.Instance.ItemMan.CreateItem(DstFixIds[slot], DstFixNums[slot], ItemOwner.ITO_HEROFOLDER))
			{
				retId = DstFixIds[slot];
			}
			return retId != 0;
		}

		// Takes count source items out of the player's bag and ichor essence from the bottle.
		private bool Consume(int count, int ichor)
		{
			Player player = Player.Instance;
			if (player == null || player.ItemFolder == null || Owner == null)
			{
				return false;
			}
			if (player.ItemFolder.GetItemCount(SrcId) < count || Owner.LingyeNum < ichor)
			{
				return false;
			}
			List<ulong> ids = new List<ulong>();
			foreach (CItemBase item in player.ItemFolder.FolderData().Values)
			{
				if (ids.Count >= count)
				{
					break;
				}
				if (item.ITEM_STATIC_ID == SrcId)
				{
					ids.Add(item.ID);
				}
			}
			foreach (ulong id in ids)
			{
				GameData.Instance.ItemMan.RemoveItemByID(id);
			}
			Owner.LingyeNum -= ichor;
			return true;
		}
	}

	private static List<string> s_Config;

	private Player m_cOwner;
	private Dictionary<ulong, BottleElement> m_mapElement = new Dictionary<ulong, BottleElement>();
	/// <summary>
	/// Seconds of game time in which one essence gathers.
	/// </summary>
	public const float LINGYE_TIME = 60f;

	/// <summary>
	/// Essence held in the bottle.
	/// </summary>
	public int LingyeNum;
	/// <summary>
	/// Seconds of game time until the next essence gathers.
	/// </summary>
	public float LeftTime = LINGYE_TIME;

	public BottleSystem(Player owner)
	{
		m_cOwner = owner;
		if (s_Config == null)
		{
			s_Config = UtilityLoader.LoadConfText(CONFIG_PATH);
		}
		int index = 0;
		while (index + 5 + DST_COUNT * 2 <= s_Config.Count)
		{
			BottleElement element = new BottleElement();
			element.ReadData(s_Config, ref index);
			element.Owner = this;
			m_mapElement[element.SrcId] = element;
		}
	}

	/// <summary>
	/// One frame of the player: the essence gathers with the game time (none while it stands still).
	/// </summary>
	public void Update()
	{
		LeftTime -= GameTime.deltaTime;
		while (LeftTime <= 0f)
		{
			LingyeNum++;
			LeftTime += LINGYE_TIME;
		}
	}

	/// <summary>
	/// The recipe of an ingredient; null when the item is no ingredient.
	/// </summary>
	public BottleElement GetElement(ulong srcId)
	{
		BottleElement element;
		if (m_mapElement.TryGetValue(srcId, out element))
		{
			return element;
		}
		return null;
	}

	/// <summary>
	/// The recipes of one tab (0 pellet, 1 herb, 2 misc).
	/// </summary>
	public List<BottleElement> GetListElementEx(int tag)
	{
		List<BottleElement> list = new List<BottleElement>();
		foreach (BottleElement element in m_mapElement.Values)
		{
			if (element.Tag == tag)
			{
				list.Add(element);
			}
		}
		return list;
	}

	/// <summary>
	/// The header text of a tab's sub-tag (1..3); empty for others.
	/// </summary>
	public string GetSubTagName(int tag, int subTag)
	{
		if (tag < 0 || tag >= SUB_TAG_NAMES.Length || subTag < 1 || subTag > SUB_TAG_NAMES[tag].Length)
		{
			return string.Empty;
		}
		return SUB_TAG_NAMES[tag][subTag - 1];
	}
}
