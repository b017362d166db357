/*
 * The scene scripts and the script modules behind the numbered script runner
 * (GameData.Instance.ScrMan, a ScriptManager). RegisterModules puts each module's handler in the
 * runner under its number: 10 and SCRIPT_COMMAND.NC_BATTLEINFO show a line of text through the
 * radio messages (with a trailing 0 the line names its speaker, with 1 it does not), 12
 * (SD_MODULE_TYPE.SDMT_SPAWN_MONSTER) spawns a monster through the role manager (from a spawn
 * record, or from the id of a Spawn_Monster_Data record or of a spawn point), 39 (ScrModType.SMT_GPS)
 * keeps a position marker, 44 (CMD_FUNCTION_128.CF_HelpEvent) starts a help step and 51
 * (ENUM_EVENT_TYPE.ENUM_EVENT_SPECIAL_ID_PLAY_ID) sends a state to a level component; 1, 2 and 29
 * open the NPC talk panels (NpcTalk_2, NpcTalk_1, NpcTalk_3: talk id, 0 during a movie / 1 not);
 * 4 opens a shop (shop id), 5 the compose panel and 25 the multiverse-space panel at its dock (which
 * unlocks the dock), the modules that PanelManager.SelectList ends the talk for; 60 plays a widget
 * of this level (widget id), which BevNodeFantasyIsPlaying asks after.
 * RunScript(id) runs a numbered scene script: the rows of Resources conf/ScriptTable with that id
 * (id, tab, module, then the module's int parameters), in order, each through the runner.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ScriptDataManager
{
	public const int SM_SHOW_TEXT = 10;
	// The NPC talk modules: a two-head line (PanelManager.CloseText runs module 1 for the next line
	// and keeps the talk panel up for it), a choice list, and stepwise text (CloseTextThree runs
	// module 29 with the same id for the next part).
	public const int SM_NPC_TALK_2 = 1;
	public const int SM_NPC_TALK_1 = 2;
	public const int SM_NPC_TALK_3 = 29;
	public const int SM_SHOP = 4;
	public const int SM_COMPOSE = 5;
	public const int SM_MULTIVERSE_SPACE = 25;
	public const int SM_FANTASY = 60;

	public class ScriptStep
	{
		public int Module;
		public int[] Params;
	}

	private Dictionary<int, List<ScriptStep>> m_dicScript;
	private SDM_Manager m_cSDMan = new SDM_Manager();
	private bool m_bRegistered = false;

	/// <summary>
	/// Position markers set by module 39: marker id -> position.
	/// </summary>
	public Dictionary<int, Vector3> GpsMarkers = new Dictionary<int, Vector3>();

	/// <summary>
	/// Puts the modules in GameData.Instance.ScrMan; later calls do nothing.
	/// </summary>
	public void RegisterModules()
	{
		if (m_bRegistered)
			return;
		m_bRegistered = true;
		ScriptManager sm = GameData.Instance.ScrMan;
		sm.Register(SM_SHOW_TEXT, "ShowText", ExecShowText);
		sm.Register((int)SCRIPT_COMMAND.NC_BATTLEINFO, "BattleInfo", ExecShowText);
		sm.Register((int)SD_MODULE_TYPE.SDMT_SPAWN_MONSTER, "SpawnMonster", ExecSpawnMonster);
		sm.Register((int)ScrModType.SMT_GPS, "GPS", ExecGps);
		sm.Register((int)CMD_FUNCTION_128.CF_HelpEvent, "HelpEvent", ExecHelp);
		sm.Register((int)ENUM_EVENT_TYPE.ENUM_EVENT_SPECIAL_ID_PLAY_ID, "StageEvent", ExecStageEvent);
		sm.Register(SM_NPC_TALK_1, "NpcTalk_1", delegate(object[] args) { new NpcTalk_1().Exec(IntArg(args, 0, 0), IntArg(args, 1, 0)); });
		sm.Register(SM_NPC_TALK_2, "NpcTalk_2", delegate(object[] args) { new NpcTalk_2().Exec(IntArg(args, 0, 0), IntArg(args, 1, 0)); });
		sm.Register(SM_NPC_TALK_3, "NpcTalk_3", delegate(object[] args) { new NpcTalk_3().Exec(IntArg(args, 0, 0), IntArg(args, 1, 0)); });
		sm.Register(SM_SHOP, "Shop", ExecShop);
		sm.Register(SM_COMPOSE, "Compose", delegate(object[] args) { Singleton<EZGUIManager>.GetInstance().GetGUI<ComposePlane>().Show(); });
		sm.Register(SM_MULTIVERSE_SPACE, "MultiverseSpace", ExecMultiverseSpace);
		sm.Register(SM_FANTASY, "Fantasy", delegate(object[] args) { FantasyAssist.Instance.God.Actor.ExecuteHandleAtNowScene(IntArg(args, 0, 0)); });
	}

	/// <summary>
	/// Runs scene script id; false when there is no such script.
	/// </summary>
	public bool RunScript(int id)
	{
		RegisterModules();
		if (m_dicScript == null)
			LoadScripts();
		List<ScriptStep> steps;
		if (!m_dicScript.TryGetValue(id, out steps))
		{
			Debug.LogWarning("ScriptDataManager: no script " + id);
			return false;
		}
		bool ok = true;
		foreach (ScriptStep step in steps)
		{
			object[] args = new object[step.Params.Length];
			for (int i = 0; i < args.Length; i++)
				args[i] = step.Params[i];
			ok &= GameData.Instance.ScrMan.Exec(step.Module, args);
		}
		return ok;
	}

	public void LoadScripts()
	{
		m_dicScript = new Dictionary<int, List<ScriptStep>>();
		foreach (string line in NS_RoleBaseFun.RoleBaseFun.LoadConfInAssets("ScriptTable"))
		{
			string[] c = line.Split(CacheData.separator);
			int id, module;
			if (c.Length < 2 || !int.TryParse(c[0].Trim(), out id) || !int.TryParse(c[1].Trim(), out module))
				continue;
			List<int> pars = new List<int>();
			for (int i = 2; i < c.Length; i++)
			{
				int v;
				if (int.TryParse(c[i].Trim(), out v))
					pars.Add(v);
			}
			ScriptStep step = new ScriptStep();
			step.Module = module;
			step.Params = pars.ToArray();
			List<ScriptStep> steps;
			if (!m_dicScript.TryGetValue(id, out steps))
			{
				steps = new List<ScriptStep>();
				m_dicScript[id] = steps;
			}
			steps.Add(step);
		}
	}

	static int IntArg(object[] args, int i, int def)
	{
		if (args == null || i >= args.Length || args[i] == null)
			return def;
		try
		{
			return Convert.ToInt32(args[i]);
		}
		catch (Exception)
		{
			return def;
		}
	}

	/// <summary>
	/// (text or string-table id, 0 with the speaker's name / 1 without): the line goes to the radio
	/// messages, white when it names a speaker, yellow when it does not.
	/// </summary>
	void ExecShowText(object[] args)
	{
		if (args == null || args.Length < 1 || args[0] == null)
			return;
		string text = args[0] as string;
		if (text == null)
			text = GameData.Instance.GetStr(IntArg(args, 0, 0));
		if (string.IsNullOrEmpty(text))
			return;
		Color col = IntArg(args, 1, 0) == 0 ? Color.white : Color.yellow;
		GameData.Instance.RadioCenter.PushRadioQueue(text, col);
	}

	void ExecSpawnMonster(object[] args)
	{
		if (args == null || args.Length < 1 || args[0] == null)
			return;
		SDM_SpawnMonster.SD_SpawnMonster sd = args[0] as SDM_SpawnMonster.SD_SpawnMonster;
		if (sd == null)
		{
			int id = IntArg(args, 0, 0);
			sd = m_cSDMan.SpawnMonster.GetDataByID(id);
			if (sd == null)
			{
				GameObjSpawn spawn = GameObjSpawn.FindByID(id);
				if (spawn != null)
					spawn.Spawn();
				else
					Debug.LogWarning("ScriptDataManager: no spawn data " + id);
				return;
			}
		}
		if (sd.SpawnPointId > 0)
		{
			GameObjSpawn point = GameObjSpawn.FindByID(sd.SpawnPointId);
			if (point != null)
			{
				sd.Info.position = point.transform.position;
				sd.Info.rotation = point.transform.rotation;
				sd.Info.forward = point.transform.forward;
			}
		}
		SceneManager.RoleMan.CreateRoleGO(sd.Info, true);
	}

	/// <summary>
	/// (marker id, x, y, z): keeps the marker; a marker id alone removes it.
	/// </summary>
	void ExecGps(object[] args)
	{
		int id = IntArg(args, 0, 0);
		if (args == null || args.Length < 4)
		{
			GpsMarkers.Remove(id);
			return;
		}
		GpsMarkers[id] = new Vector3(Convert.ToSingle(args[1]), Convert.ToSingle(args[2]), Convert.ToSingle(args[3]));
	}

	/// <summary>
	/// (shop id): the shop takes stock of the player's items, then its window opens.
	/// </summary>
	void ExecShop(object[] args)
	{
		ShopProp shop = GameData.Instance.ShopMan.GetShop(IntArg(args, 0, 0));
		shop.OpenShopService();
		Singleton<EZGUIManager>.GetInstance().GetGUI<ShopPlane>().ShowPlane(shop);
	}

	void ExecMultiverseSpace(object[] args)
	{
		ModMultiverseSpace mod = Player.Instance.GetModule(MODULE_TYPE.MT_MULTIVERSESPACE) as ModMultiverseSpace;
		mod.DockIsUnlock = true;
		Singleton<EZGUIManager>.GetInstance().GetGUI<MultiverseSpacePlane>().Show();
	}

	void ExecHelp(object[] args)
	{
		SM_HelpEnable.ExecHelp(IntArg(args, 0, 0));
	}

	/// <summary>
	/// (level component id, state).
	/// </summary>
	void ExecStageEvent(object[] args)
	{
		SingletonMono<StageManager>.GetInstance().SendCmd(IntArg(args, 0, 0), IntArg(args, 1, 0));
	}
}
