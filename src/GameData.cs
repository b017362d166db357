/*
 * The game's data and managers in one place (GameData.Instance, made on first use): the script
 * runner, the item table and the items, the shops, the sound and attack tables, the level's
 * trigger areas, the scene/teleport cache, the role tables, walk paths, NPC dialogue
 * tables, radio messages, chest, herb and organ tables, the string table and a small saved int table
 * (HashChange/GetHash: e.g. which monsters' close-ups were shown).
 */
using UnityEngine;
using System.Collections.Generic;

public class GameData
{
	private static GameData s_cInstance;

	public static GameData Instance
	{
		get
		{
			if (s_cInstance == null)
				s_cInstance = new GameData();
			return s_cInstance;
		}
	}

	public ScriptManager ScrMan = new ScriptManager();
	public CItemStaticManager ItemStaticMan = new CItemStaticManager();
	public CItemManager ItemMan = new CItemManager();
	public ShopManager ShopMan = new ShopManager();
	public SoundTable soundTable = new SoundTable();
	public AttackTable attackTable = new AttackTable();
	public AreaManagement AreaMan = new AreaManagement();
	public CacheData cacheData = new CacheData();
	public RoleDataManager RoleData = new RoleDataManager();
	public WalkPathInfo walkPathInfo = new WalkPathInfo();
	public NpcTalk_1_DataMan NpcTalk1Data = new NpcTalk_1_DataMan();
	public NpcTalk_2_DataMan NpcTalk2Data = new NpcTalk_2_DataMan();
	public NpcTalk_3_DataMan NpcTalk3Data = new NpcTalk_3_DataMan();
	public NpcTalk_MultiAniMan NpcTalkMultiAniMan = new NpcTalk_MultiAniMan();
	public RadioMessageManager RadioCenter = new RadioMessageManager();
	public ReadOperableChestInfo chest = new ReadOperableChestInfo();
	public ReadOperableHerbalInfo herbal = new ReadOperableHerbalInfo();
	public ReadOperableOrganInfo organ = new ReadOperableOrganInfo();

	// The chest, herb and organ tables and the NPC talk tables are read when the game's data is made.
	private GameData()
	{
		chest.ReadInfo();
		herbal.ReadInfo();
		organ.ReadInfo();
		walkPathInfo.ReadWalkPathInfo();
		NpcTalk1Data.ReadData();
		NpcTalk2Data.ReadTextInf();
		NpcTalk3Data.ReadTextInf();
		NpcTalkMultiAniMan.ReadTextInf();
	}

	private Dictionary<int, string> m_dicStr;
	private Dictionary<int, int> m_dicHash = new Dictionary<int, int>();

	/// <summary>
	/// Text id -> text, from Resources conf/StringTable (one a line: id, tab, text).
	/// </summary>
	public string GetStr(int id)
	{
		if (m_dicStr == null)
		{
			m_dicStr = new Dictionary<int, string>();
			foreach (string line in NS_RoleBaseFun.RoleBaseFun.LoadConfInAssets("StringTable"))
			{
				int tab = line.IndexOf('\t');
				int key;
				if (tab > 0 && int.TryParse(line.Substring(0, tab).Trim(), out key))
					m_dicStr[key] = line.Substring(tab + 1);
			}
		}
		string s;
		return m_dicStr.TryGetValue(id, out s) ? s : string.Empty;
	}

	public void HashChange(int key, int value)
	{
		m_dicHash[key] = value;
	}

	/// <summary>
	/// The value stored under key, -1 when none.
	/// </summary>
	public int GetHash(int key)
	{
		int v;
		return m_dicHash.TryGetValue(key, out v) ? v : -1;
	}

	public Dictionary<int, int> HashTable
	{
		get { return m_dicHash; }
	}
}
