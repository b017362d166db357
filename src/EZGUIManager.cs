/*
 * Holds the UI screens. CreateGUI builds the UI camera object (tag "UICam", kept across level
 * loads), adds every screen component to it (each registers itself in Awake) and runs their Init;
 * a screen added later is initialised as it registers. Screens are found by class name (GetGUI)
 * and opened one per layer (HideActiveGO hides the one that had the layer); screens registered as
 * menus (MenuGUI) are closed by Esc through HideActiveMenu. The EventEZMsg messages of the controls
 * come in through PostGUIEZMsg and PostGUIChildEZMsg. The static _a* sources are the interface
 * sounds, built from the sound table; SetSoundEx plays one, building it when it is missing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class EZGUIManager : Singleton<EZGUIManager>
{
	/// <summary>
	/// Interface sound ids of the sound table, for the callers that name them.
	/// </summary>
	public enum E_EZSound
	{
		E_EZS_ButtonUp = 5019,
		E_EZS_WndShow = 5027,
	}

	// Half the visible UI area in world units (the screen-wide catch collider is 40 x 25).
	public const float SCREEN_HALF_WIDTH = 20f;
	public const float SCREEN_HALF_HEIGHT = 12.5f;
	// Where the UI camera stands; the screens' fixed positions in the code (EscMain made at
	// y 122.85, the key prompt at y 128.8, z 30) are laid out around it.
	public static Vector3 UIOrigin = new Vector3(0f, 122.8469f, 0f);

	public const string UI_CAMERA_TAG = "UICam";

	/// <summary>
	/// The screens that CreateGUI adds to the UI camera object, by class name. A name whose class
	/// is not in the build is skipped.
	/// </summary>
	public static readonly string[] SCREEN_TYPES = new string[]
	{
		"HelpPlane", "Cultureplane", "TeachPlane", "Tipplane", "UITips", "AchTipPlane", "QuickEventButton",
		"PanelManager", "PlayerGUI", "MonsterGUI", "BuffGUI", "SkillUIManager", "PlaySkillGUI", "MinMap",
		"MinMapEz", "BigMap", "MapName", "StageUI", "DieGUI", "MessageBox", "MouseImage", "LoadingMain",
		"TextDialogPlane", "TaskTrackPlane", "LandPlane",
		"SystemPlane", "PlayerAttribute", "AttachMagicPlane", "EquipPlane", "PropsPlane", "AdeptTalentPlane", "GUIPlayerSkill",
		"MixtureSmeltPlane", "SynopsisPlane", "AchievementPanel", "CultureDisplayPlane", "GuidDisplayPlane",
		"MissionPlane", "GreenBottle", "ComposePlane", "UpgradePlane", "PickPlane",
		"ShopPlane", "ShopBuyPlane", "ShopSellPlane", "AmbitRagePlane", "MultiverseSpacePlane",
		"MultiverseSpaceInfo",
		"PlayerUIManager",
	};

	/// <summary>
	/// The play screens that GUIForMovie takes away while a movie runs.
	/// </summary>
	public static readonly string[] HUD_TYPES = new string[]
	{
		"PlayerGUI", "MonsterGUI", "BuffGUI", "PlaySkillGUI", "SkillUIManager", "MinMap", "MinMapEz", "StageUI",
	};

	/// <summary>
	/// The play screens shown again after each level load.
	/// </summary>
	public static readonly string[] LEVEL_SHOW_TYPES = new string[]
	{
		"PlayerGUI", "MinMapEz", "MapName", "MultiverseSpaceInfo",
	};

	private class MenuInfo
	{
		public string name;
		public GUIBase gui;
		public GameObject go;
	}

	public static bool IsShowMovie;
	public static Camera UiCamera;

	public static AudioSource _aRight;
	public static AudioSource _aWeapon;
	public static AudioSource _aEscOpen;
	public static AudioSource _aEscClose;
	public static AudioSource _aTagTwo;
	public static AudioSource _aTagOne;
	public static AudioSource _aGou;
	public static AudioSource _aPickOpen;
	public static AudioSource _aMap;
	public static AudioSource _aDragWeapon;
	public static AudioSource _aDragPills;
	public static AudioSource _aDragItem;
	public static AudioSource _aClick;
	public static AudioSource _aButtoFiveClick;
	public static AudioSource _aButtonThreeClick;
	public static AudioSource _aButtonThreeOver;
	public static AudioSource _aButtonTwoClick;
	public static AudioSource _aButtonTwoOver;
	public static AudioSource _aEscOver;
	public static AudioSource _aPickAllPick;
	public static AudioSource _aTiShiKuang;
	public static AudioSource _aHpMpGrow;
	public static AudioSource _aSkillCancel;
	public static AudioSource _aSkill;
	public static AudioSource _aJTSuccse;
	public static AudioSource _aSucces;
	public static AudioSource _aLianShen;
	public static AudioSource _aLianTi;

	// Sources built so far, by sound id.
	private static Dictionary<int, AudioSource> s_Audios = new Dictionary<int, AudioSource>();
	private static GameObject s_AudioRoot;

	private Dictionary<string, GUIBase> m_GUIs = new Dictionary<string, GUIBase>();
	private List<GUIBase> m_GUIOrder = new List<GUIBase>();
	private Dictionary<int, GUIBase> m_ActiveGUI = new Dictionary<int, GUIBase>();
	private List<MenuInfo> m_Menus = new List<MenuInfo>();
	private List<GameObject> m_MovieHidden = new List<GameObject>();
	private GameObject m_UIObject;
	private bool m_bInitAll;
	// Screens whose Init failed while no scene was set yet: tried once more after a level load.
	private List<GUIBase> m_WaitScene = new List<GUIBase>();

	public static EZGUIManager Instance
	{
		get { return GetInstance(); }
	}

	/// <summary>
	/// The UI camera object: the screens' components sit on it and their objects hang under it.
	/// </summary>
	public Transform ParentTrans
	{
		get { return m_UIObject != null ? m_UIObject.transform : null; }
	}

	/// <summary>
	/// Builds the UI camera object once, loads the interface sounds, adds the screens and runs
	/// every Init. Main calls it after the tables are loaded.
	/// </summary>
	public void CreateGUI()
	{
		if (m_UIObject == null)
		{
			// A new start: the screens of an earlier UI object went with it.
			m_GUIs.Clear();
			m_GUIOrder.Clear();
			m_ActiveGUI.Clear();
			m_Menus.Clear();
			m_MovieHidden.Clear();
			m_WaitScene.Clear();
			m_bInitAll = false;
			// The menus look the camera up as "UICamera/UICam".
			GameObject root = new GameObject("UICamera");
			UnityEngine.Object.DontDestroyOnLoad(root);
			m_UIObject = new GameObject("UICam");
			m_UIObject.transform.parent = root.transform;
			m_UIObject.tag = UI_CAMERA_TAG;
			m_UIObject.transform.position = UIOrigin;
			UiCamera = m_UIObject.AddComponent<Camera>();
			m_UIObject.AddComponent<GUIControl>();
		}
		InitSounds();
		foreach (string name in SCREEN_TYPES)
		{
			AddScreen(name);
		}
		InitAll();
	}

	/// <summary>
	/// Adds one screen by class name to the UI camera object; null when no such class is built.
	/// </summary>
	public GUIBase AddScreen(string name)
	{
		GUIBase gui;
		if (m_GUIs.TryGetValue(name, out gui))
		{
			return gui;
		}
		if (m_UIObject == null)
		{
			return null;
		}
		Type type = Type.GetType(name);
		if (type == null || !typeof(GUIBase).IsAssignableFrom(type))
		{
			Debug.LogWarning("EZGUIManager: no screen class " + name);
			return null;
		}
		gui = m_UIObject.AddComponent(type) as GUIBase;
		// A screen without RegisterGUI in its Awake is registered here.
		if (gui != null && !m_GUIs.ContainsKey(name))
		{
			RegisterGUI(gui);
		}
		return gui;
	}

	/// <summary>
	/// Adds a screen under its class name. After the start a new screen is initialised at once.
	/// </summary>
	public bool RegisterGUI(GUIBase gui)
	{
		if (gui == null)
		{
			return false;
		}
		string name = gui.GUIName;
		if (m_GUIs.ContainsKey(name))
		{
			return m_GUIs[name] == gui;
		}
		m_GUIs.Add(name, gui);
		m_GUIOrder.Add(gui);
		if (m_bInitAll)
		{
			InitGUI(gui);
		}
		return true;
	}

	/// <summary>
	/// Runs Init on each registered screen not yet initialised, in the order they registered.
	/// </summary>
	public void InitAll()
	{
		m_bInitAll = true;
		foreach (GUIBase gui in new List<GUIBase>(m_GUIOrder))
		{
			InitGUI(gui);
		}
	}

	public bool InitGUI(GUIBase gui)
	{
		if (gui == null || gui.IsInited)
		{
			return false;
		}
		// PlaySkillGUI mirrors health and mana on the skill bar: its panel is the bar that
		// SkillUIManager built (it is initialised first).
		if (gui is PlaySkillGUI && PlaySkillGUI._skillPanel == null)
		{
			PlaySkillGUI._skillPanel = SkillUIManager.uiObject;
		}
		try
		{
			gui.IsInited = gui.Init();
		}
		catch (Exception e)
		{
			Debug.LogError("EZGUIManager: " + gui.GUIName + ".Init failed: " + e);
			gui.IsInited = false;
			if (SceneManager.scenenInfo == null && Array.IndexOf(HUD_TYPES, gui.GUIName) >= 0 && !m_WaitScene.Contains(gui))
			{
				m_WaitScene.Add(gui);
			}
		}
		return gui.IsInited;
	}

	/// <summary>
	/// After a level load (GUIControl.OnLevelWasLoaded): a play screen whose Init failed while no
	/// scene was set (it reads the current scene) is initialised once more; then the play screens that show the
	/// scene (LEVEL_SHOW_TYPES: the portrait, the minimap header's map name, the area banner, the
	/// multiverse help button, which hides itself outside a multiverse space)
	/// are shown for the new level, unless a movie holds the screen.
	/// </summary>
	public void OnLevelLoaded()
	{
		if (SceneManager.scenenInfo != null && m_WaitScene.Count > 0)
		{
			List<GUIBase> waiting = new List<GUIBase>(m_WaitScene);
			m_WaitScene.Clear();
			foreach (GUIBase gui in waiting)
			{
				InitGUI(gui);
			}
		}
		if (IsShowMovie || SceneManager.scenenInfo == null)
		{
			return;
		}
		foreach (string name in LEVEL_SHOW_TYPES)
		{
			GUIBase gui = GetGUI(name);
			if (gui != null && gui.IsInited)
			{
				gui.Show();
			}
		}
	}

	public GUIBase GetGUI(string name)
	{
		GUIBase gui;
		if (name != null && m_GUIs.TryGetValue(name, out gui) && gui != null)
		{
			return gui;
		}
		return null;
	}

	public T GetGUI<T>() where T : GUIBase
	{
		GUIBase gui = GetGUI(typeof(T).Name);
		if (gui is T)
		{
			return (T)gui;
		}
		foreach (GUIBase one in m_GUIOrder)
		{
			if (one is T)
			{
				return (T)one;
			}
		}
		return null;
	}

	public T GetGUI<T>(string name) where T : GUIBase
	{
		return GetGUI(name) as T;
	}

	/// <summary>
	/// Shows the named screen on a layer, first hiding the screen that held that layer.
	/// </summary>
	public void HideActiveGO(string name, int layer)
	{
		GUIBase gui = GetGUI(name);
		GUIBase old;
		if (m_ActiveGUI.TryGetValue(layer, out old) && old != null && old != gui)
		{
			old.Hide();
		}
		m_ActiveGUI[layer] = gui;
		if (gui != null)
		{
			gui.Show();
		}
	}

	/// <summary>
	/// The screen last shown on a layer by HideActiveGO.
	/// </summary>
	public GUIBase GetActiveGUI(int layer)
	{
		GUIBase gui;
		m_ActiveGUI.TryGetValue(layer, out gui);
		return gui;
	}

	public void RegisterMenu(string name, GUIBase gui, GameObject go)
	{
		foreach (MenuInfo one in m_Menus)
		{
			if (one.name == name)
			{
				one.gui = gui;
				one.go = go;
				return;
			}
		}
		MenuInfo info = new MenuInfo();
		info.name = name;
		info.gui = gui;
		info.go = go;
		m_Menus.Add(info);
	}

	/// <summary>
	/// Closes every open menu; true when one was open (Esc then does nothing else).
	/// </summary>
	public bool HideActiveMenu()
	{
		bool closed = false;
		foreach (MenuInfo info in new List<MenuInfo>(m_Menus))
		{
			if (info.gui != null && IsMenuOpen(info.go))
			{
				info.gui.Hide();
				closed = true;
			}
		}
		return closed;
	}

	/// <summary>
	/// A menu is open while its root is active and on the screen (BigMap closes by moving away).
	/// </summary>
	public static bool IsMenuOpen(GameObject go)
	{
		if (go == null || !go.activeInHierarchy)
		{
			return false;
		}
		Vector3 pos = go.transform.position;
		return Mathf.Abs(pos.x - UIOrigin.x) <= SCREEN_HALF_WIDTH * 2f && Mathf.Abs(pos.y - UIOrigin.y) <= SCREEN_HALF_HEIGHT * 2f;
	}

	/// <summary>
	/// GUIBase.Hide: a menu whose root is still open is closed with the common menu close.
	/// </summary>
	public void CloseMenuRoot(GUIBase gui)
	{
		foreach (MenuInfo info in m_Menus)
		{
			if (info.gui == gui && IsMenuOpen(info.go))
			{
				info.go.SetActiveRecursively(false);
				GameTime.Start();
				KeyManager.hotKeyEnabled = true;
				MouseManager.ShowCursor(false);
			}
		}
	}

	/// <summary>
	/// false: a movie starts, the play screens go away; true: they come back as they were.
	/// </summary>
	public void GUIForMovie(bool bShow)
	{
		IsShowMovie = !bShow;
		if (!bShow)
		{
			foreach (string name in HUD_TYPES)
			{
				GUIBase gui = GetGUI(name);
				if (gui == null)
				{
					continue;
				}
				foreach (GameObject go in gui.GUIRoots)
				{
					if (go != null && go.activeSelf)
					{
						go.SetActive(false);
						m_MovieHidden.Add(go);
					}
				}
			}
		}
		else
		{
			foreach (GameObject go in m_MovieHidden)
			{
				if (go != null)
				{
					go.SetActive(true);
				}
			}
			m_MovieHidden.Clear();
		}
	}

	public void PostGUIEZMsg(GUI_TYPE cmd, string key, POINTER_INFO pt)
	{
		GUIBase gui = GetGUI(key);
		if (gui != null)
		{
			gui.OnEZMessage(cmd, pt);
		}
	}

	public void PostGUIChildEZMsg(GUI_TYPE cmd, string parentKey, string childKey, POINTER_INFO pt)
	{
		GUIBase gui = GetGUI(parentKey);
		if (gui != null)
		{
			gui.OnChildEZMessage(cmd, childKey, pt);
		}
	}

	/// <summary>
	/// Builds the named interface sources from the sound table.
	/// </summary>
	public static void InitSounds()
	{
		_aRight = CreatAudio(5002);
		_aWeapon = CreatAudio(5003);
		_aEscOpen = CreatAudio(5004);
		_aEscClose = CreatAudio(5005);
		_aTagTwo = CreatAudio(5006);
		_aTagOne = CreatAudio(5007);
		_aGou = CreatAudio(5011);
		_aPickOpen = CreatAudio(5012);
		_aMap = CreatAudio(5013);
		_aDragWeapon = CreatAudio(5014);
		_aDragPills = CreatAudio(5015);
		_aDragItem = CreatAudio(5016);
		_aClick = CreatAudio(5018);
		_aButtoFiveClick = CreatAudio(5019);
		_aButtonThreeClick = CreatAudio(5020);
		_aButtonThreeOver = CreatAudio(5021);
		_aButtonTwoClick = CreatAudio(5022);
		_aButtonTwoOver = CreatAudio(5023);
		_aEscOver = CreatAudio(5025);
		_aPickAllPick = CreatAudio(5026);
		_aTiShiKuang = CreatAudio(5027);
		_aHpMpGrow = CreatAudio(5029);
		_aSkillCancel = CreatAudio(5032);
		_aSkill = CreatAudio(5033);
		_aJTSuccse = CreatAudio(5034);
		_aSucces = CreatAudio(5035);
		_aLianShen = CreatAudio(5036);
		_aLianTi = CreatAudio(5037);
	}

	/// <summary>
	/// An audio source holding the clip of a sound-table id (one per id, kept across level loads);
	/// null when the table has no such sound.
	/// </summary>
	public static AudioSource CreatAudio(int id)
	{
		AudioSource audio;
		if (s_Audios.TryGetValue(id, out audio) && audio != null)
		{
			return audio;
		}
		if (GameData.Instance == null || GameData.Instance.soundTable == null)
		{
			return null;
		}
		SoundsInfo info = GameData.Instance.soundTable.getSoundsInfo(id);
		if (info == null)
		{
			return null;
		}
		if (s_AudioRoot == null)
		{
			s_AudioRoot = new GameObject("EZGUISounds");
			UnityEngine.Object.DontDestroyOnLoad(s_AudioRoot);
		}
		GameObject go = new GameObject("EZSound_" + id);
		go.transform.parent = s_AudioRoot.transform;
		audio = go.AddComponent<AudioSource>();
		audio.playOnAwake = false;
		audio.clip = ResourceLoader.Load(info.path, typeof(AudioClip)) as AudioClip;
		s_Audios[id] = audio;
		return audio;
	}

	/// <summary>
	/// Plays an interface sound once, building its source from the id when none is given.
	/// </summary>
	public static void SetSoundEx(int id, AudioSource audio)
	{
		if (audio == null || audio.clip == null)
		{
			audio = CreatAudio(id);
		}
		if (audio != null && audio.clip != null)
		{
			audio.PlayOneShot(audio.clip);
		}
	}

	public static void SetSoundEx(E_EZSound id, AudioSource audio)
	{
		SetSoundEx((int)id, audio);
	}
}
