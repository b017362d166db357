/*
 * Builds and runs a system menu from one instantiated prefab: a left column of tab buttons and
 * right-hand panels for display options, save slots, load slots, sound and exit. Init finds the
 * tab and slot buttons and routes their taps to OnChildEZMessage, using the SystemTag value as the
 * message key. Show wires the other panel controls once through AddInput and opens the save tab,
 * or the sound tab in drill state. Display choices stay in the pending m_i* fields until the save
 * button hands them to SystemSetting, while sound sliders and mute toggles write to SystemSetting
 * at once. Saves and loads go through SaveLoadManager, and each written slot is mirrored onto the
 * matching load slot.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/*
	菜单界面
 */
public class SystemPlane : GUIBase
{
	/// <summary>
	/// Resource path handed to ResourceLoader.Load in Init. The GameObject loaded from it is
	/// instantiated once per Init and becomes m_systemObject, the parent of every panel and button
	/// found below.
	/// </summary>
	public const string KEY_OBJ = "EZGUI/SystemPanel";
	/// <summary>
	/// Paths of the five left-hand tab buttons under the instantiated root. Each path must exist in
	/// the prefab, because Init calls GetComponent on the found Transform before it tests the
	/// result.
	/// </summary>
	public const string KEY_CHILD_SAVE = "Left/Save";
	public const string KEY_CHILD_LOAD = "Left/Load";
	public const string KEY_CHILD_RESOL = "Left/Resolving";
	public const string KEY_CHILD_SOUND = "Left/Sound";
	public const string KEY_CHILD_EXIT = "Left/Exit";
	/// <summary>
	/// Paths of the five right-hand panels. Position pushes all of them back to z -9000, and
	/// AdjustChild then moves only the selected one away from that depth.
	/// </summary>
	public const string KEY_CHILD_RESOL_PANEL = "Right/system_ResolviOption";
	public const string KEY_CHILD_SAVE_PANEL = "Right/system_SavePlane";
	public const string KEY_CHILD_LOAD_PANEL = "Right/system_LoadPlane";
	public const string KEY_CHILD_SOUND_PANEL = "Right/system_SoundOption";
	public const string KEY_CHILD_EXIT_PANEL = "Right/system_Exit";
	/// <summary>
	/// Slot button paths relative to the save panel. The load constants below hold the same strings
	/// but are resolved against the load panel, so both panels need identically named slot
	/// hierarchies: an auto slot and four numbered slots, each with an Item button.
	/// </summary>
	public const string KEY_CHILD_SAVE_LISTAUTO = "ItemChild_Save_Auto/Item";
	public const string KEY_CHILD_SAVE_LISTONE = "ItemChild_Save_1/Item";
	public const string KEY_CHILD_SAVE_LISTTWO = "ItemChild_Save_2/Item";
	public const string KEY_CHILD_SAVE_LISTTHREE = "ItemChild_Save_3/Item";
	public const string KEY_CHILD_SAVE_LISTFOUR = "ItemChild_Save_4/Item";
	public const string KEY_CHILD_LOAD_LISTAUTO = "ItemChild_Save_Auto/Item";
	public const string KEY_CHILD_LOAD_LISTONE = "ItemChild_Save_1/Item";
	public const string KEY_CHILD_LOAD_LISTTWO = "ItemChild_Save_2/Item";
	public const string KEY_CHILD_LOAD_LISTTHREE = "ItemChild_Save_3/Item";
	public const string KEY_CHILD_LOAD_LISTFOUR = "ItemChild_Save_4/Item";
	/// <summary>
	/// Slot root names. They hold the same text as the literals Init uses to fill m_prefabList and
	/// the paths AdjustChild uses to lay out icons, dates, map names, times and types.
	/// </summary>
	public const string KEY_CHILD_SAVE_AUTO = "ItemChild_Save_Auto";
	public const string KEY_CHILD_SAVE_ONE = "ItemChild_Save_1";
	public const string KEY_CHILD_SAVE_TWO = "ItemChild_Save_2";
	public const string KEY_CHILD_SAVE_THREE = "ItemChild_Save_3";
	public const string KEY_CHILD_SAVE_FOUR = "ItemChild_Save_4";
	public const string KEY_CHILD_LOAD_AUTO = "ItemChild_Save_Auto";
	public const string KEY_CHILD_LOAD_ONE = "ItemChild_Save_1";
	public const string KEY_CHILD_LOAD_TWO = "ItemChild_Save_2";
	public const string KEY_CHILD_LOAD_THREE = "ItemChild_Save_3";
	public const string KEY_CHILD_LOAD_FOUR = "ItemChild_Save_4";
	public const string KEY_SL_RIST = "SL_List";
	
	/// <summary>
	/// Click sound played with PlayOneShot when a tab or slot is tapped. Every use checks it for
	/// null first, so a null value only silences the click.
	/// </summary>
	AudioSource m_click;
	/// <summary>
	/// Root instance created in Init. Hide and Show toggle its active state, and AdjustPosition
	/// returns early while it is null.
	/// </summary>
	public GameObject m_systemObject;
	public GameObject m_resObject;
	public GameObject m_saveObject;
	public GameObject m_loadObject;
	public GameObject m_soundObject;
	public GameObject m_exitObject;
	public static UIScrollList m_saveList;
	/// <summary>
	/// These dropdown lists are static, so every instance shares them and the last AddInput to run
	/// decides which scene objects they point to. They stay null until AddInput has run, which is
	/// why ClearList checks each one.
	/// </summary>
	private static UIScrollList m_resScrolList;
	private static UIScrollList m_apeakScrolList;
	private static UIScrollList m_qualityScrolList;
	private static UIScrollList m_materialScrolList;
	private static UIScrollList m_modeScrolList;
	private static UIScrollList m_shadowScrolList;
	private static UIScrollList m_viewScrolList;
	private static UIScrollList m_particleScrolList;
	private static UIScrollList m_environmentScrolList;
	private static UIScrollList m_liquidScrolList;
	private static UIScrollList m_ssaoScrolList;
	/// <summary>
	/// Slot root objects found under the save and load panels, not loaded assets. m_prefabList maps
	/// each slot tag to one of them so that their MapName, Ico and Date children can be refreshed.
	/// </summary>
	GameObject m_saveItemOnePrefab;
	GameObject m_saveItemTwoPrefab;
	GameObject m_saveItemThreePrefab;
	GameObject m_saveItemFourPrefab;
	GameObject m_saveItemAutoPrefab;
	GameObject m_loadItemOnePrefab;
	GameObject m_loadItemTwoPrefab;
	GameObject m_loadItemThreePrefab;
	GameObject m_loadItemFourPrefab;
	GameObject m_loadItemAutoPrefab;
	/// <summary>
	/// AddInput assigns all of these from the same child named Item of the display panel. They are
	/// one template object, which every dropdown clones when it is filled.
	/// </summary>
	private UIListItem m_resList;
	private UIListItem m_qualityList;
	private UIListItem m_apeakList;
	private UIListItem m_materialList;
	private UIListItem m_shadowList;
	private UIListItem m_modeList;
	private UIListItem m_viewList;
	private UIListItem m_particleList;
	private UIListItem m_environmentList;
	private UIListItem m_liquidList;
	private UIListItem m_ssaoList;
	/// <summary>
	/// Each tab opens or closes the dropdown panel of one display option. Tab and HideScroll close
	/// an open one by clearing panelIsShowing and calling DoPanelStuff.
	/// </summary>
	private UIPanelTab m_resTab;
	private UIPanelTab m_qualityTab;
	private UIPanelTab m_apeakTab;
	private UIPanelTab m_modeTab;
	private UIPanelTab m_materialTab;
	private UIPanelTab m_shadowTab;
	private UIPanelTab m_viewTab;
	private UIPanelTab m_particleTab;
	private UIPanelTab m_environmentTab;
	private UIPanelTab m_liquidTab;
	private UIPanelTab m_ssaoTab;
	private UIStateToggleBtn m_backgroundVolumeToggle;
    private UIStateToggleBtn m_gameVolumeToggle;
    private UIStateToggleBtn m_dubTabToggle;
	private UISlider m_backgroundVolumeSlider;
    private UISlider m_gameVolumeSlider;
    private UISlider m_dubVolumeSlider;
    private UISlider m_qualitySlider;
    /// <summary>
    /// Mute flags mirrored from SystemSetting, where true means muted. SoundState then pins that
    /// slider at 0 and shrinks its knob collider to zero, and the slider callbacks ignore input.
    /// </summary>
    private bool m_bBackgroundVolume;
    private bool m_bGameVolume;
    private bool m_bDubVolume;
	private UIButton m_exitYes;
	private UIButton m_exitNo;
	private UIButton m_resYes;
	private UIButton m_resNo;
	private UIButton m_soundYes;
	private UIButton m_soundNo;
	private UIButton m_saveYes;
	private UIButton m_saveNo;
	private UIButton m_loadYes;
	private UIButton m_loadNo;
	private UIButton m_saveItemAuto;
	private UIButton m_saveItemOne;
	private UIButton m_saveItemTwo;
	private UIButton m_saveItemThree;
	private UIButton m_saveItemFour;
	private UIButton m_loadItemAuto;
	private UIButton m_loadItemOne;
	private UIButton m_loadItemTwo;
	private UIButton m_loadItemThree;
	private UIButton m_loadItemFour;
	/// <summary>
	/// Static, so once any instance has run AddInput the flag stays false for all of them. Show
	/// also checks m_resMessageBox, which stays null on an instance whose controls were never
	/// wired, so a new instance still gets wired.
	/// </summary>
	private static bool m_bAddInput = true;
	/// <summary>
	/// Set to true by SaveDate each time a slot is written; nothing in this class sets it back to
	/// false.
	/// </summary>
	public static bool _bSave = false;
	/// <summary>
	/// Screen mode labels. UpdateList shows index 1 when SystemSetting.fullScreen is 1 and index 0
	/// otherwise, and ScreenModeListSelect stores the chosen index in m_iMode for SetFullScreen.
	/// </summary>
	protected  string[] m_strs = new string[] {"窗口", "全屏"};
	/// <summary>
	/// Four labels whose index is the value read from SystemSetting.antiAliasing and later passed
	/// to SetAntiAliasing. That setting must therefore lie in 0 to 3, or UpdateList indexes past
	/// the array.
	/// </summary>
	protected string[] m_antibacterial = new string[] {"关闭","2x","4x","8x"};
	/// <summary>
	/// Two labels indexed by SystemSetting.VSyncCount, so that value must be 0 or 1 when the
	/// display tab opens.
	/// </summary>
	protected  string[] m_apeak = new string[] {"关闭","开启"};
	/// <summary>
	/// Five-level labels. Index 0 to 4 is the value read from the matching SystemSetting field and
	/// later written back, and UpdateAll picks entries from these arrays for each quality preset.
	/// </summary>
	protected string[] m_material = new string[] { "低", "普通", "优良", "高", "极佳"};
	protected string[] m_shadow = new string[] { "低", "普通", "优良", "高", "极佳"};
	protected string[] m_view = new string[] { "低", "普通", "优良", "高", "极佳"};
	protected string[] m_particle = new string[] { "低", "普通", "优良", "高", "极佳"};
	protected string[] m_environment = new string[] { "低", "普通", "优良", "高", "极佳"};
	protected string[] m_liquid = new string[] { "低", "普通", "优良", "高", "极佳"};
	/// <summary>
	/// Three labels indexed by SystemSetting.ssaoEffect, which must be 0 to 2.
	/// </summary>
	protected string[] m_ssao = new string[] { "关闭", "低", "高"};
	protected UnityEngine.Resolution m_resolution;
	protected QualityLevels m_qualityLevel;
	/// <summary>
	/// Pointer data kept while a confirm box is open, so that OnCallBackSaveYes and
	/// OnCallBackLoadYes act on the slot that was double-tapped earlier.
	/// </summary>
	protected POINTER_INFO m_savePtEv = new POINTER_INFO();
	protected POINTER_INFO m_loadPtEv = new POINTER_INFO();
	/// <summary>
	/// Found by its tag in Show. The slider callbacks convert hit points through it and do nothing
	/// while it is null, so sliders only respond after the menu has been shown.
	/// </summary>
	protected UnityEngine.Camera _uiCam;
	protected string m_screenMode;
	protected string m_antibacterialStr;
	protected string m_apeakStr;
	protected string m_materialStr;
	protected string m_shadowStr;
	protected string m_viewStr;
	protected string m_particleStr;
	protected string m_environmentStr;
	protected string m_liquidStr;
	protected string m_ssaoStr;
	
	/// <summary>
	/// Tag value of the slot waiting for overwrite confirmation; set in OnCallSelect and read in
	/// OnCallBackSaveYes.
	/// </summary>
	protected int m_saveIndex;
	protected int m_loadIndex;
	
    /// <summary>
    /// Load-side tag that mirrors the slot most recently saved. SaveDate looks it up through
    /// m_systemTagList and uses it to update the matching load slot.
    /// </summary>
    protected  SystemTag m_systemTag; 

    private UIButton m_resolutionsBtn;
    private UIButton m_qualityBtn;
    private UIButton m_apeakBtn;
    private UIButton m_materialBtn;
    private UIButton m_shadowBtn;
    private UIButton m_updateBtn;
    private UIButton m_viewBtn;
    private UIButton m_particleBtn;
    private UIButton m_environmentBtn;
    private UIButton m_liquidBtn;
    private UIButton m_ssaoBtn;
    private UIButton m_screenModeBtn;
	private UIButton m_resDefaultBtn;
    private UIButton m_resSaveBtn;
	private UIButton m_soundDefaultBtn;
	private GameObject m_resMessageBox;
	private GameObject m_soundMessageBox;
	private GameObject m_saveMessageBox;
	private GameObject m_loadMessageBox;
	private SpriteText m_resource;
	private UIButton m_saveBtn;
	private UIButton m_loadBtn;
	private UIButton m_resolvingBtn;
	private UIButton m_soundBtn;
	private UIButton m_exitBtn;
	private List<UIButton> m_buttonSound = new List<UIButton>();
	/// <summary>
	/// Maps each tab and slot tag to its button. The integer value of each key is also the message
	/// key registered in Init, so OnChildEZMessage can turn the key string back into the same tag.
	/// </summary>
	private Dictionary<SystemTag, UIButton> m_buttonList = new Dictionary<SystemTag, UIButton>();
	/// <summary>
	/// Maps slot tags to the slot roots whose MapName, Ico and Date children display a save.
	/// </summary>
	private Dictionary<SystemTag, GameObject> m_prefabList = new Dictionary<SystemTag, GameObject>();
	/// <summary>
	/// Maps each save-slot tag to the load-slot tag with the same slot number. An entry exists only
	/// for load slots that Init found.
	/// </summary>
	private Dictionary<SystemTag, SystemTag> m_systemTagList = new Dictionary<SystemTag, SystemTag>();
	/// <summary>
	/// Last known SaveInfo per slot tag. It is seeded from each slot button's Data in Init,
	/// replaced by AddDate, AutoSave and SaveDate, and copied back into a load button's Data in
	/// OnCallSelect.
	/// </summary>
	private Dictionary<SystemTag, SaveInfo> m_saveInfo = new Dictionary<SystemTag, SaveInfo>();
	/// <summary>
	/// One-shot refresh flags for keys 0 to 26. SetChildrenText and SetChildrenButton set every key
	/// to true, and ResetText or ResetButton clears a key after refreshing it once.
	/// </summary>
	public Dictionary<int, bool> m_panelText = new Dictionary<int, bool>();
	public Dictionary<int, bool> m_panelButton = new Dictionary<int, bool>();
	private bool m_vaule;
	public bool m_bREs = false;
	/// <summary>
	/// Time.fixedTime of the last slot tap. Together with fLastKey and fSpaceTimer it detects a
	/// second tap on the same slot within 0.3 seconds.
	/// </summary>
	private float fLastTimer;
	/// <summary>
	/// Starts as a value no numeric message key equals, so the very first slot tap can never count
	/// as a double tap.
	/// </summary>
	private string fLastKey = "nokey";
	private float fSpaceTimer = 0.3f;
	/// <summary>
	/// Pending display choices. They are filled from SystemSetting when the display tab opens,
	/// changed by the dropdowns and the quality slider, and only applied when OnCallBackResSave
	/// runs.
	/// </summary>
	private int m_iMaterial;
	private int m_iShadow;
	private int m_iView;
	private int m_iParticle;
	private int m_iEnvironment;
	private int m_iLiquid;
	private int m_iSsao;
	/// <summary>
	/// Pending resolution as text in width x height form, for example "1280x720". It is taken from
	/// SystemSetting.resolutionIndex or built in ResolutionListSelect.
	/// </summary>
	private string m_iResolution;
	private int m_iAntibacterial;
	private int m_iQuality;
	private int m_iApeak;
	private int m_iMode;
	/// <summary>
	/// Eleven slider stops from 0.0 to 1.0 in steps of 0.1. soundPos maps a hit position to one of
	/// them and stores that exact value in SystemSetting.
	/// </summary>
	protected float[] m_posSound = new float[] { 0.0f, 0.1f, 0.2f, 0.3f, 0.4f, 0.5f, 0.6f, 0.7f, 0.8f, 0.9f, 1.0f};
	/// <summary>
	/// Five slider stops where the index is the quality level, so level 3 sits at 0.75. UpdateAll
	/// recognises a level by comparing its argument with these same entries.
	/// </summary>
	protected float[] m_posQuality = new float[] { 0.0f, 0.25f, 0.5f, 0.75f, 1.0f};
	/// <summary>
	/// Registers this GUI through the base class when Unity wakes the component, before any Init or
	/// Show call.
	/// </summary>
	private void Awake()
	{
		RegisterGUI();
	}
	/// <summary>
	/// Builds the menu hierarchy and the tag lookups. It must run only once per instance: a second
	/// call would Add the same tags to the dictionaries again, and Dictionary.Add throws on a
	/// duplicate key.
	/// </summary>
	public override bool Init()
	{
		UnityEngine.Object prefab = ResourceLoader.Load(KEY_OBJ, typeof(GameObject));
		// Instantiated at the origin. AdjustPosition later moves the root and its panels to their
		// places on screen.
		m_systemObject = GameObject.Instantiate(prefab, Vector3.zero, Quaternion.identity) as GameObject;

		m_saveBtn = m_systemObject.transform.FindChild(KEY_CHILD_SAVE).GetComponent<UIButton>();
		if (m_saveBtn != null)
		{
			// Registered under its tag so that the loop further down can subscribe it to child
			// messages, and OnChildEZMessage can find it again.
			m_buttonList.Add(SystemTag.SAVE, m_saveBtn);
			m_buttonSound.Add(m_saveBtn);
		}
		m_loadBtn = m_systemObject.transform.FindChild(KEY_CHILD_LOAD).GetComponent<UIButton>();
		if (m_loadBtn != null)
		{
			m_buttonList.Add(SystemTag.LOAD, m_loadBtn);
			m_buttonSound.Add(m_loadBtn);
		}
		m_resolvingBtn = m_systemObject.transform.FindChild(KEY_CHILD_RESOL).GetComponent<UIButton>();
		if (m_resolvingBtn != null)
		{
			m_buttonList.Add(SystemTag.RES, m_resolvingBtn);
			m_buttonSound.Add(m_resolvingBtn);
		}
		m_soundBtn = m_systemObject.transform.FindChild(KEY_CHILD_SOUND).GetComponent<UIButton>();
		if (m_soundBtn != null)
		{
			m_buttonList.Add(SystemTag.SOUND, m_soundBtn);
			m_buttonSound.Add(m_soundBtn);
		}
		m_exitBtn = m_systemObject.transform.FindChild(KEY_CHILD_EXIT).GetComponent<UIButton>();
		if (m_exitBtn != null)
		{
			m_buttonList.Add(SystemTag.EXIT, m_exitBtn);
			m_buttonSound.Add(m_exitBtn);
		}
		// The display, sound and exit panels are found here without checks; AddInput and
		// AdjustChild dereference them later.
		m_resObject = m_systemObject.transform.FindChild(KEY_CHILD_RESOL_PANEL).gameObject;
		m_soundObject = m_systemObject.transform.FindChild(KEY_CHILD_SOUND_PANEL).gameObject;
		m_exitObject = m_systemObject.transform.FindChild(KEY_CHILD_EXIT_PANEL).gameObject;
		//save//////////////////////////////////////////////////////////////////////////////////
		m_saveObject = m_systemObject.transform.FindChild(KEY_CHILD_SAVE_PANEL).gameObject;
		m_saveItemAuto = m_saveObject.transform.FindChild(KEY_CHILD_SAVE_LISTAUTO).GetComponent<UIButton>();
		if (m_saveItemAuto != null)
		{
			m_buttonList.Add(SystemTag.SAVE_CHILD_AUTO, m_saveItemAuto);
			// The POINTER_INFO only carries the button as targetObj, and the slot's stored data is
			// read through IEZDragDrop. The cast requires Data to be null or a SaveInfo; any other
			// type throws InvalidCastException here.
			POINTER_INFO info = new POINTER_INFO();
			info.targetObj = m_saveItemAuto;
			m_saveInfo.Add(SystemTag.SAVE_CHILD_AUTO, (SaveInfo)((IEZDragDrop)info.targetObj).Data);
		}
		m_saveItemOne = m_saveObject.transform.FindChild(KEY_CHILD_SAVE_LISTONE).GetComponent<UIButton>();
		if (m_saveItemOne != null)
		{
			m_buttonList.Add(SystemTag.SAVE_CHILD_ONE, m_saveItemOne);
			m_buttonSound.Add(m_saveItemOne);
			POINTER_INFO info = new POINTER_INFO();
			info.targetObj = m_saveItemOne;
			m_saveInfo.Add(SystemTag.SAVE_CHILD_ONE, (SaveInfo)((IEZDragDrop)info.targetObj).Data);
		}
		m_saveItemTwo = m_saveObject.transform.FindChild(KEY_CHILD_SAVE_LISTTWO).GetComponent<UIButton>();
		if (m_saveItemTwo != null)
		{
			m_buttonList.Add(SystemTag.SAVE_CHILD_TWO, m_saveItemTwo);
			m_buttonSound.Add(m_saveItemTwo);
			POINTER_INFO info = new POINTER_INFO();
			info.targetObj = m_saveItemTwo;
			m_saveInfo.Add(SystemTag.SAVE_CHILD_TWO, (SaveInfo)((IEZDragDrop)info.targetObj).Data);
		}
		m_saveItemThree = m_saveObject.transform.FindChild(KEY_CHILD_SAVE_LISTTHREE).GetComponent<UIButton>();
		if (m_saveItemThree != null)
		{
			m_buttonList.Add(SystemTag.SAVE_CHILD_THREE, m_saveItemThree);
			m_buttonSound.Add(m_saveItemThree);
			POINTER_INFO info = new POINTER_INFO();
			info.targetObj = m_saveItemThree;
			m_saveInfo.Add(SystemTag.SAVE_CHILD_THREE, (SaveInfo)((IEZDragDrop)info.targetObj).Data);
		}
		m_saveItemFour = m_saveObject.transform.FindChild(KEY_CHILD_SAVE_LISTFOUR).GetComponent<UIButton>();
		if (m_saveItemFour != null)
		{
			m_buttonList.Add(SystemTag.SAVE_CHILD_FOUR, m_saveItemFour);
			m_buttonSound.Add(m_saveItemFour);
			POINTER_INFO info = new POINTER_INFO();
			info.targetObj = m_saveItemFour;
			m_saveInfo.Add(SystemTag.SAVE_CHILD_FOUR, (SaveInfo)((IEZDragDrop)info.targetObj).Data);
		}
		//load//////////////////////////////////////////////////////////////////////////////////
		m_loadObject = m_systemObject.transform.FindChild(KEY_CHILD_LOAD_PANEL).gameObject;
		m_loadItemAuto = m_loadObject.transform.FindChild(KEY_CHILD_LOAD_LISTAUTO).GetComponent<UIButton>();
		if (m_loadItemAuto != null)
		{
			m_buttonList.Add(SystemTag.LOAD_CHILD_AUTO, m_loadItemAuto);
			// Pairs the save-slot tag with this load-slot tag. SaveDate uses the pair to copy a
			// new save onto the load panel's slot with the same number.
			m_systemTagList.Add(SystemTag.SAVE_CHILD_AUTO, SystemTag.LOAD_CHILD_AUTO);
			m_buttonSound.Add(m_loadItemAuto);
			POINTER_INFO info = new POINTER_INFO();
			info.targetObj = m_loadItemAuto;
			m_saveInfo.Add(SystemTag.LOAD_CHILD_AUTO, (SaveInfo)((IEZDragDrop)info.targetObj).Data);
		}
		m_loadItemOne = m_loadObject.transform.FindChild(KEY_CHILD_LOAD_LISTONE).GetComponent<UIButton>();
		if (m_loadItemOne != null)
		{
			m_buttonList.Add(SystemTag.LOAD_CHILD_ONE, m_loadItemOne);
			m_systemTagList.Add(SystemTag.SAVE_CHILD_ONE, SystemTag.LOAD_CHILD_ONE);
			m_buttonSound.Add(m_loadItemOne);
			POINTER_INFO info = new POINTER_INFO();
			info.targetObj = m_loadItemOne;
			m_saveInfo.Add(SystemTag.LOAD_CHILD_ONE, (SaveInfo)((IEZDragDrop)info.targetObj).Data);
		}
		m_loadItemTwo = m_loadObject.transform.FindChild(KEY_CHILD_LOAD_LISTTWO).GetComponent<UIButton>();
		if (m_loadItemTwo != null)
		{
			m_buttonList.Add(SystemTag.LOAD_CHILD_TWO, m_loadItemTwo);
			m_systemTagList.Add(SystemTag.SAVE_CHILD_TWO, SystemTag.LOAD_CHILD_TWO);
			m_buttonSound.Add(m_loadItemTwo);
			POINTER_INFO info = new POINTER_INFO();
			info.targetObj = m_loadItemTwo;
			m_saveInfo.Add(SystemTag.LOAD_CHILD_TWO, (SaveInfo)((IEZDragDrop)info.targetObj).Data);
		}
		m_loadItemThree = m_loadObject.transform.FindChild(KEY_CHILD_LOAD_LISTTHREE).GetComponent<UIButton>();
		if (m_loadItemThree != null)
		{
			m_buttonList.Add(SystemTag.LOAD_CHILD_THREE, m_loadItemThree);
			m_systemTagList.Add(SystemTag.SAVE_CHILD_THREE, SystemTag.LOAD_CHILD_THREE);
			m_buttonSound.Add(m_loadItemThree);
			POINTER_INFO info = new POINTER_INFO();
			info.targetObj = m_loadItemThree;
			m_saveInfo.Add(SystemTag.LOAD_CHILD_THREE, (SaveInfo)((IEZDragDrop)info.targetObj).Data);
		}
		m_loadItemFour = m_loadObject.transform.FindChild(KEY_CHILD_LOAD_LISTFOUR).GetComponent<UIButton>();
		if (m_loadItemFour != null)
		{
			m_buttonList.Add(SystemTag.LOAD_CHILD_FOUR, m_loadItemFour);
			m_systemTagList.Add(SystemTag.SAVE_CHILD_FOUR, SystemTag.LOAD_CHILD_FOUR);
			m_buttonSound.Add(m_loadItemFour);
			POINTER_INFO info = new POINTER_INFO();
			info.targetObj = m_loadItemFour;
			m_saveInfo.Add(SystemTag.LOAD_CHILD_FOUR, (SaveInfo)((IEZDragDrop)info.targetObj).Data);
		}
		// Attaches the root through the base class's SetParentEx before the message subscriptions
		// are made.
		SetParentEx(m_systemObject);
		// Subscribes every registered button to a child message whose key is its tag as a decimal
		// string. For a tag whose value is 7 the key is "7", and OnChildEZMessage parses it back
		// to 7 and casts it to the tag.
		foreach (SystemTag key in m_buttonList.Keys)
		{
			UIButton value;
			if (m_buttonList.TryGetValue(key, out value))
			{
				int index = (int)key;
				EventEZMsg msg = RegisterChildEZMsg(GUI_TYPE.UICMD_NONE, index.ToString());
				value.AddInputDelegate(msg.OnCallBackMethod);
			}
		}
		// Collects the slot roots by their literal names. AutoSave, AddDate and SaveDate look them
		// up by tag to refresh the shown map name, picture and date.
		m_saveItemAutoPrefab = m_saveObject.transform.FindChild("ItemChild_Save_Auto").gameObject;
		if (m_saveItemAutoPrefab != null)
		{
			m_prefabList.Add(SystemTag.SAVE_CHILD_AUTO, m_saveItemAutoPrefab);
		}
		m_saveItemOnePrefab = m_saveObject.transform.FindChild("ItemChild_Save_1").gameObject;
		if (m_saveItemOnePrefab != null)
		{
			m_prefabList.Add(SystemTag.SAVE_CHILD_ONE, m_saveItemOnePrefab);
		}
		m_saveItemTwoPrefab = m_saveObject.transform.FindChild("ItemChild_Save_2").gameObject;
		if (m_saveItemTwoPrefab != null)
		{
			m_prefabList.Add(SystemTag.SAVE_CHILD_TWO, m_saveItemTwoPrefab);
		}
		m_saveItemThreePrefab = m_saveObject.transform.FindChild("ItemChild_Save_3").gameObject;
		if (m_saveItemThreePrefab != null)
		{
			m_prefabList.Add(SystemTag.SAVE_CHILD_THREE, m_saveItemThreePrefab);
		}
		m_saveItemFourPrefab = m_saveObject.transform.FindChild("ItemChild_Save_4").gameObject;
		if (m_saveItemFourPrefab != null)
		{
			m_prefabList.Add(SystemTag.SAVE_CHILD_FOUR, m_saveItemFourPrefab);
		}
		m_loadItemAutoPrefab = m_loadObject.transform.FindChild("ItemChild_Save_Auto").gameObject;
		if (m_loadItemAutoPrefab != null)
		{
			m_prefabList.Add(SystemTag.LOAD_CHILD_AUTO, m_loadItemAutoPrefab);
		}
		m_loadItemOnePrefab = m_loadObject.transform.FindChild("ItemChild_Save_1").gameObject;
		if (m_loadItemOnePrefab != null)
		{
			m_prefabList.Add(SystemTag.LOAD_CHILD_ONE, m_loadItemOnePrefab);
		}
		m_loadItemTwoPrefab = m_loadObject.transform.FindChild("ItemChild_Save_2").gameObject;
		if (m_loadItemTwoPrefab != null)
		{
			m_prefabList.Add(SystemTag.LOAD_CHILD_TWO, m_loadItemTwoPrefab);
		}
		m_loadItemThreePrefab = m_loadObject.transform.FindChild("ItemChild_Save_3").gameObject;
		if (m_loadItemThreePrefab != null)
		{
			m_prefabList.Add(SystemTag.LOAD_CHILD_THREE, m_loadItemThreePrefab);
		}
		m_loadItemFourPrefab = m_loadObject.transform.FindChild("ItemChild_Save_4").gameObject;
		if (m_loadItemFourPrefab != null)
		{
			m_prefabList.Add(SystemTag.LOAD_CHILD_FOUR, m_loadItemFourPrefab);
		}
		/*disable gameobject*/
		Hide();
		// The menu leaves Init hidden, so Show must be called to activate it and to wire the panel
		// controls.
		return true;
	}
	/// <summary>
	/// Resolutions offered in the dropdown: only widths of at least 1024, without duplicates. The
	/// list is static and only ever grows, so entries found earlier stay even if a later
	/// Screen.resolutions lacks them.
	/// </summary>
	private static List<UnityEngine.Resolution> m_resolutions = new List<UnityEngine.Resolution>();
	/// <summary>
	/// Wires the controls of the resolution, sound, save, load and exit panels. Show calls it once
	/// per instance, while this instance's controls are not yet wired.
	/// </summary>
	private void AddInput()
	{
		/*********res&sound******************************************************/
		m_resDefaultBtn = m_resObject.transform.FindChild("Default").GetComponent<UIButton>();
		// Every button found in this method is also collected in m_buttonSound.
		m_buttonSound.Add(m_resDefaultBtn);
		m_resDefaultBtn.AddInputDelegate(this.OnCallBackResDefault);
		m_resSaveBtn = m_resObject.transform.FindChild("Save").GetComponent<UIButton>();
		m_buttonSound.Add(m_resSaveBtn);
		m_resSaveBtn.AddInputDelegate(this.OnCallBackResSave);

		m_soundDefaultBtn = m_soundObject.transform.FindChild("Default").GetComponent<UIButton>();
		m_buttonSound.Add(m_soundDefaultBtn);
		m_soundDefaultBtn.AddInputDelegate(this.OnCallBackSoundDefault);
		// Each display option follows one pattern: a button that shows the current label, a
		// UIPanelTab whose tap fills and opens a dropdown, a UIScrollList that calls a named
		// method on selection, and the shared Item template.
		m_qualityBtn = m_resObject.transform.Find("QuaManager/showQua").GetComponent<UIButton>();
		m_buttonSound.Add(m_qualityBtn);
		m_qualityTab = m_resObject.transform.Find("Qua").GetComponent<UIPanelTab>();
		m_qualityTab.AddInputDelegate(this.OnCallBackQualityLevel);
		m_qualityScrolList = m_resObject.transform.FindChild("QuaManager/QuaPanel/QuaScrollist").GetComponent<UIScrollList>();
		// The list invokes a method by name on the GUI that EZGUIManager holds under
		// "SystemPlane". The name must match a public method of this class, AntibacterialSelect
		// here, so renaming that method silently breaks the selection.
		m_qualityScrolList.scriptWithMethodToInvoke = Singleton<EZGUIManager>.GetInstance().GetGUI("SystemPlane");
		m_qualityScrolList.methodToInvokeOnSelect = "AntibacterialSelect";
		m_qualityList = m_resObject.transform.FindChild("Item").GetComponent<UIListItem>();
		m_qualityList.scriptWithMethodToInvoke = Singleton<EZGUIManager>.GetInstance().GetGUI("SystemPlane");
		// Tapping a list item calls HideScroll by name, which closes whichever dropdown is open
		// once the choice has been made.
		m_qualityList.methodToInvoke = "HideScroll";
		/*******************************************************************/
		m_apeakBtn = m_resObject.transform.Find("ApeakManager/showApe").GetComponent<UIButton>();
		m_buttonSound.Add(m_apeakBtn);
		m_apeakTab = m_resObject.transform.Find("Ape").GetComponent<UIPanelTab>();
		m_apeakTab.AddInputDelegate(this.OnCallBackApeakSelect);
		m_apeakScrolList = m_resObject.transform.FindChild("ApeakManager/ApePanel/ApeScrollist").GetComponent<UIScrollList>();
		m_apeakScrolList.scriptWithMethodToInvoke = Singleton<EZGUIManager>.GetInstance().GetGUI("SystemPlane");
		m_apeakScrolList.methodToInvokeOnSelect = "ApeakSelect";
		m_apeakList = m_resObject.transform.FindChild("Item").GetComponent<UIListItem>();
		m_apeakList.scriptWithMethodToInvoke = Singleton<EZGUIManager>.GetInstance().GetGUI("SystemPlane");
		m_apeakList.methodToInvoke = "HideScroll";
		/*******************************************************************/
		m_materialBtn = m_resObject.transform.Find("MaterialManager/showMater").GetComponent<UIButton>();
		m_buttonSound.Add(m_materialBtn);
		m_materialTab = m_resObject.transform.Find("Mater").GetComponent<UIPanelTab>();
		m_materialTab.AddInputDelegate(this.OnCallBackMaterialSelect);
		m_materialScrolList = m_resObject.transform.FindChild("MaterialManager/MaterPanel/MaterScrollist").GetComponent<UIScrollList>();
		m_materialScrolList.scriptWithMethodToInvoke = Singleton<EZGUIManager>.GetInstance().GetGUI("SystemPlane");
		m_materialScrolList.methodToInvokeOnSelect = "MaterialSelect";
		m_materialList = m_resObject.transform.FindChild("Item").GetComponent<UIListItem>();
		m_materialList.scriptWithMethodToInvoke = Singleton<EZGUIManager>.GetInstance().GetGUI("SystemPlane");
		m_materialList.methodToInvoke = "HideScroll";
		/*******************************************************************/
		m_shadowBtn = m_resObject.transform.Find("ShadowManager/showUpda").GetComponent<UIButton>();
		m_buttonSound.Add(m_shadowBtn);
		m_shadowTab = m_resObject.transform.Find("Shad").GetComponent<UIPanelTab>();
		m_shadowTab.AddInputDelegate(this.OnCallBackShadowSelect);
		m_shadowScrolList = m_resObject.transform.FindChild("ShadowManager/ShadPanel/ShadScrollist").GetComponent<UIScrollList>();
		m_shadowScrolList.scriptWithMethodToInvoke = Singleton<EZGUIManager>.GetInstance().GetGUI("SystemPlane");
		m_shadowScrolList.methodToInvokeOnSelect = "ShadowSelect";
		m_shadowList = m_resObject.transform.FindChild("Item").GetComponent<UIListItem>();
		m_shadowList.scriptWithMethodToInvoke = Singleton<EZGUIManager>.GetInstance().GetGUI("SystemPlane");
		m_shadowList.methodToInvoke = "HideScroll";
		/*******************************************************************/
		m_viewBtn = m_resObject.transform.Find("ViewManager/showVie").GetComponent<UIButton>();
		m_buttonSound.Add(m_viewBtn);
		m_viewTab = m_resObject.transform.Find("Vie").GetComponent<UIPanelTab>();
		m_viewTab.AddInputDelegate(this.OnCallBackViewSelect);
		m_viewScrolList = m_resObject.transform.FindChild("ViewManager/ViePanel/VieScrollist").GetComponent<UIScrollList>();
		m_viewScrolList.scriptWithMethodToInvoke = Singleton<EZGUIManager>.GetInstance().GetGUI("SystemPlane");
		m_viewScrolList.methodToInvokeOnSelect = "ViewSelect";
		m_viewList = m_resObject.transform.FindChild("Item").GetComponent<UIListItem>();
		m_viewList.scriptWithMethodToInvoke = Singleton<EZGUIManager>.GetInstance().GetGUI("SystemPlane");
		m_viewList.methodToInvoke = "HideScroll";
		/*******************************************************************/
		m_particleBtn = m_resObject.transform.Find("ExampleManager/showExample").GetComponent<UIButton>();
		m_buttonSound.Add(m_particleBtn);
		m_particleTab = m_resObject.transform.Find("Examp").GetComponent<UIPanelTab>();
		m_particleTab.AddInputDelegate(this.OnCallBackParticleSelect);
		m_particleScrolList = m_resObject.transform.FindChild("ExampleManager/ExamplePanel/ExampleScrollist").GetComponent<UIScrollList>();
		m_particleScrolList.scriptWithMethodToInvoke = Singleton<EZGUIManager>.GetInstance().GetGUI("SystemPlane");
		m_particleScrolList.methodToInvokeOnSelect = "ParticleSelect";
		m_particleList = m_resObject.transform.FindChild("Item").GetComponent<UIListItem>();
		m_particleList.scriptWithMethodToInvoke = Singleton<EZGUIManager>.GetInstance().GetGUI("SystemPlane");
		m_particleList.methodToInvoke = "HideScroll";
		/*******************************************************************/
		m_environmentBtn = m_resObject.transform.Find("EnvironmentManager/showEnvironment").GetComponent<UIButton>();
		m_buttonSound.Add(m_environmentBtn);
		m_environmentTab = m_resObject.transform.Find("Environ").GetComponent<UIPanelTab>();
		m_environmentTab.AddInputDelegate(this.OnCallBackEnvironmentSelect);
		m_environmentScrolList = m_resObject.transform.FindChild("EnvironmentManager/EnvironPanel/EnvironScrollist").GetComponent<UIScrollList>();
		m_environmentScrolList.scriptWithMethodToInvoke = Singleton<EZGUIManager>.GetInstance().GetGUI("SystemPlane");
		m_environmentScrolList.methodToInvokeOnSelect = "EnvironmentSelect";
		m_environmentList = m_resObject.transform.FindChild("Item").GetComponent<UIListItem>();
		m_environmentList.scriptWithMethodToInvoke = Singleton<EZGUIManager>.GetInstance().GetGUI("SystemPlane");
		m_environmentList.methodToInvoke = "HideScroll";
		/*******************************************************************/
		m_liquidBtn = m_resObject.transform.Find("LiquidManager/showLiqu").GetComponent<UIButton>();
		m_buttonSound.Add(m_liquidBtn);
		m_liquidTab = m_resObject.transform.Find("Liqu").GetComponent<UIPanelTab>();
		m_liquidTab.AddInputDelegate(this.OnCallBackLiquidSelect);
		m_liquidScrolList = m_resObject.transform.FindChild("LiquidManager/LiquPanel/LiquScrollist").GetComponent<UIScrollList>();
		m_liquidScrolList.scriptWithMethodToInvoke = Singleton<EZGUIManager>.GetInstance().GetGUI("SystemPlane");
		m_liquidScrolList.methodToInvokeOnSelect = "LiquidSelect";
		m_liquidList = m_resObject.transform.FindChild("Item").GetComponent<UIListItem>();
		m_liquidList.scriptWithMethodToInvoke = Singleton<EZGUIManager>.GetInstance().GetGUI("SystemPlane");
		m_liquidList.methodToInvoke = "HideScroll";
		/*******************************************************************/
		m_ssaoBtn = m_resObject.transform.Find("SSAOManager/showSSAO").GetComponent<UIButton>();
		m_buttonSound.Add(m_ssaoBtn);
		m_ssaoTab = m_resObject.transform.Find("SSA").GetComponent<UIPanelTab>();
		m_ssaoTab.AddInputDelegate(this.OnCallBackSsaoSelect);
		m_ssaoScrolList = m_resObject.transform.FindChild("SSAOManager/SSAOPanel/SSAOScrollist").GetComponent<UIScrollList>();
		m_ssaoScrolList.scriptWithMethodToInvoke = Singleton<EZGUIManager>.GetInstance().GetGUI("SystemPlane");
		m_ssaoScrolList.methodToInvokeOnSelect = "SsaoSelect";
		m_ssaoList = m_resObject.transform.FindChild("Item").GetComponent<UIListItem>();
		m_ssaoList.scriptWithMethodToInvoke = Singleton<EZGUIManager>.GetInstance().GetGUI("SystemPlane");
		m_ssaoList.methodToInvoke = "HideScroll";
		/*******************************************************************/
		m_updateBtn = m_resObject.transform.Find("UpdManager/showUpda").GetComponent<UIButton>();
		m_buttonSound.Add(m_apeakBtn);
		// Shows the text from SystemSetting.ShowMemoryUsed, refreshed on the same occasions as the
		// frame rate.
		m_resource = m_resObject.transform.Find("resource").GetComponent<SpriteText>();
		m_resolutionsBtn = m_resObject.transform.Find("ResManager/showButton").GetComponent<UIButton>();
		m_buttonSound.Add(m_resolutionsBtn);
		m_resTab = m_resObject.transform.Find("Res").GetComponent<UIPanelTab>();
		m_resTab.AddInputDelegate(this.OnCallBackResolution);
		m_resScrolList = m_resObject.transform.FindChild("ResManager/ResPanel/Scrollist").GetComponent<UIScrollList>();
		m_resScrolList.scriptWithMethodToInvoke = Singleton<EZGUIManager>.GetInstance().GetGUI("SystemPlane");
		m_resScrolList.methodToInvokeOnSelect = "ResolutionListSelect";
		m_resList = m_resObject.transform.FindChild("Item").GetComponent<UIListItem>();
		m_resList.scriptWithMethodToInvoke = Singleton<EZGUIManager>.GetInstance().GetGUI("SystemPlane");
		m_resList.methodToInvoke = "HideScroll";
		/*******************************************************************/
		m_screenModeBtn = m_resObject.transform.Find("ModeManager/showMode").GetComponent<UIButton>();
		m_buttonSound.Add(m_screenModeBtn);
		m_modeTab = m_resObject.transform.Find("Mode").GetComponent<UIPanelTab>();
		m_modeTab.AddInputDelegate(this.OnCallBackScreenMode);
		m_modeScrolList = m_resObject.transform.FindChild("ModeManager/ModePanel/ModeScrollist").GetComponent<UIScrollList>();
		m_modeScrolList.scriptWithMethodToInvoke = Singleton<EZGUIManager>.GetInstance().GetGUI("SystemPlane");
		m_modeScrolList.methodToInvokeOnSelect = "ScreenModeListSelect";
		m_modeList = m_resObject.transform.FindChild("Item").GetComponent<UIListItem>();
		m_modeList.scriptWithMethodToInvoke = Singleton<EZGUIManager>.GetInstance().GetGUI("SystemPlane");
		m_modeList.methodToInvoke = "HideScroll";
		/**************************quality***************************************/
		m_qualitySlider = m_resObject.transform.FindChild("Background").GetComponent<UISlider>();
    	m_qualitySlider.AddInputDelegate(this.OnCallBackQualitySlider);
		/**************************sound***************************************/
		m_backgroundVolumeToggle = m_soundObject.transform.FindChild("AudioOption").GetComponent<UIStateToggleBtn>();
		m_backgroundVolumeToggle.AddInputDelegate(this.OnCallBackBgSound);
		m_gameVolumeToggle = m_soundObject.transform.FindChild("SoundOption").GetComponent<UIStateToggleBtn>();
		m_gameVolumeToggle.AddInputDelegate(this.OnCallBackGameSound);
		m_dubTabToggle = m_soundObject.transform.FindChild("VoiceOption").GetComponent<UIStateToggleBtn>();
		m_dubTabToggle.AddInputDelegate(this.OnCallBackVoiceSound);
		// Volume sliders. Their delegates map the hit point to one of the eleven m_posSound stops
		// through soundPos.
		m_backgroundVolumeSlider = m_soundObject.transform.FindChild("Background").GetComponent<UISlider>();
		m_gameVolumeSlider = m_soundObject.transform.FindChild("Game").GetComponent<UISlider>();
		m_dubVolumeSlider = m_soundObject.transform.FindChild("Voice").GetComponent<UISlider>();
		m_backgroundVolumeSlider.AddInputDelegate(this.OnCallBackBJSlider);
		m_gameVolumeSlider.AddInputDelegate(this.OnCallBackGameSlider);
		m_dubVolumeSlider.AddInputDelegate(this.OnCallBackAudioSlider);
		// Confirm boxes. Each one is activated and revealed by its trigger and closed by a Yes
		// handler, by OnCallBackMessageNo or by UpdateList.
		m_resMessageBox = m_resObject.transform.FindChild("ResMessageBox").gameObject;
		m_soundMessageBox = m_soundObject.transform.FindChild("SoundMessageBox").gameObject;
		m_saveMessageBox = m_saveObject.transform.FindChild("SaveMessageBox").gameObject;
		m_loadMessageBox = m_loadObject.transform.FindChild("LoadMessageBox").gameObject;
		m_exitYes = m_exitObject.transform.FindChild("Exit/Ok").GetComponent<UIButton>();
		m_buttonSound.Add(m_exitYes);
		m_exitYes.AddInputDelegate(this.OnCallBackExitYes);
		// The Yes and No buttons live inside the confirm boxes. All No buttons share
		// OnCallBackMessageNo, which closes whichever box is active.
		m_resYes = m_resObject.transform.FindChild("ResMessageBox/Exit/Ok").GetComponent<UIButton>();
		m_buttonSound.Add(m_resYes);
		m_resYes.AddInputDelegate(this.OnCallBackResYes);
		m_resNo = m_resObject.transform.FindChild("ResMessageBox/Exit/No").GetComponent<UIButton>();
		m_buttonSound.Add(m_resNo);
		m_resNo.AddInputDelegate(this.OnCallBackMessageNo);
		m_soundYes = m_soundObject.transform.FindChild("SoundMessageBox/Exit/Ok").GetComponent<UIButton>();
		m_buttonSound.Add(m_soundYes);
		m_soundYes.AddInputDelegate(this.OnCallBackSoundYes);
		m_soundNo = m_soundObject.transform.FindChild("SoundMessageBox/Exit/No").GetComponent<UIButton>();
		m_soundNo.AddInputDelegate(this.OnCallBackMessageNo);
		m_buttonSound.Add(m_soundNo);
		m_saveYes = m_saveObject.transform.FindChild("SaveMessageBox/Exit/Ok").GetComponent<UIButton>();
		m_buttonSound.Add(m_saveYes);
		m_saveYes.AddInputDelegate(this.OnCallBackSaveYes);
		m_saveNo = m_saveObject.transform.FindChild("SaveMessageBox/Exit/No").GetComponent<UIButton>();
		m_buttonSound.Add(m_saveNo);
		m_saveNo.AddInputDelegate(this.OnCallBackMessageNo);
		m_loadYes = m_loadObject.transform.FindChild("LoadMessageBox/Exit/Ok").GetComponent<UIButton>();
		m_buttonSound.Add(m_loadYes);
		m_loadYes.AddInputDelegate(this.OnCallBackLoadYes);
		m_loadNo = m_loadObject.transform.FindChild("LoadMessageBox/Exit/No").GetComponent<UIButton>();
		m_buttonSound.Add(m_loadNo);
		m_loadNo.AddInputDelegate(this.OnCallBackMessageNo);
		ButtonSound();
		// Widens the knob collider factor of the background slider only; the game and voice
		// sliders keep their own settings.
		m_backgroundVolumeSlider.knobColliderSizeFactor = new Vector2(80f, 1f);
	}
	public void ButtonSound()
	{
	}
	/// <summary>
	/// Switches the right-hand side to another tab, and the order matters. Position first parks
	/// every panel at z -9000, ClearList empties all dropdowns, and UpdateList then refreshes only
	/// the panel for the tag and moves it forward. Parking after UpdateList would push the chosen
	/// panel back as well.
	/// </summary>
	private void ChangeTag(SystemTag tag)
	{
		Position();
		ClearList();
		UpdateList(tag, false);
	}
	/// <summary>
	/// Moves all five right-hand panels to z -9000 while keeping their x and y. None of them sits
	/// in the menu layer until AdjustChild places one again.
	/// </summary>
	public void Position()
	{
		m_resObject.transform.position = new Vector3(m_resObject.transform.position.x, m_resObject.transform.position.y, -9000);
		m_soundObject.transform.position = new Vector3(m_soundObject.transform.position.x, m_soundObject.transform.position.y, -9000);
		m_exitObject.transform.position = new Vector3(m_exitObject.transform.position.x, m_exitObject.transform.position.y, -9000);
		m_saveObject.transform.position = new Vector3(m_saveObject.transform.position.x, m_saveObject.transform.position.y, -9000);
		m_loadObject.transform.position = new Vector3(m_loadObject.transform.position.x, m_loadObject.transform.position.y, -9000);
	}
	/// <summary>
	/// Plays a sound and closes one other open dropdown before the tapped tab opens. The else-if
	/// chain stops at the first open tab that differs from the argument, which is enough while at
	/// most one dropdown is open at a time.
	/// </summary>
	private void Tab(UIPanelTab tab)
	{
		EZGUIManager.SetSoundEx(5002, EZGUIManager._aRight);
		if (tab != m_resTab && m_resTab.panelIsShowing == true)
		{
			m_resTab.panelIsShowing = false;
			m_resTab.DoPanelStuff();
		}
		else if (tab != m_modeTab && m_modeTab.panelIsShowing == true)
		{
			m_modeTab.panelIsShowing = false;
			m_modeTab.DoPanelStuff();
		}
		else if (tab != m_qualityTab && m_qualityTab.panelIsShowing == true)
		{
			m_qualityTab.panelIsShowing = false;
			m_qualityTab.DoPanelStuff();
		}
		else if (tab != m_apeakTab && m_apeakTab.panelIsShowing == true)
		{
			m_apeakTab.panelIsShowing = false;
			m_apeakTab.DoPanelStuff();
		}
		else if (tab != m_materialTab && m_materialTab.panelIsShowing == true)
		{
			m_materialTab.panelIsShowing = false;
			m_materialTab.DoPanelStuff();
		}
		else if (tab != m_shadowTab && m_shadowTab.panelIsShowing == true)
		{
			m_shadowTab.panelIsShowing = false;
			m_shadowTab.DoPanelStuff();
		}
		else if (tab != m_viewTab && m_viewTab.panelIsShowing == true)
		{
			m_viewTab.panelIsShowing = false;
			m_viewTab.DoPanelStuff();
		}
		else if (tab != m_particleTab && m_particleTab.panelIsShowing == true)
		{
			m_particleTab.panelIsShowing = false;
			m_particleTab.DoPanelStuff();
		}
		else if (tab != m_environmentTab && m_environmentTab.panelIsShowing == true)
		{
			m_environmentTab.panelIsShowing = false;
			m_environmentTab.DoPanelStuff();
		}
		else if (tab != m_liquidTab && m_liquidTab.panelIsShowing == true)
		{
			m_liquidTab.panelIsShowing = false;
			m_liquidTab.DoPanelStuff();
		}
		else if (tab != m_ssaoTab && m_ssaoTab.panelIsShowing == true)
		{
			m_ssaoTab.panelIsShowing = false;
			m_ssaoTab.DoPanelStuff();
		}
	}
	/// <summary>
	/// Empties all eleven dropdown lists. Each open handler calls this before filling its own list,
	/// so a list only ever holds the items of the dropdown opened last. Lists not yet wired are
	/// still null and are skipped.
	/// </summary>
	public void ClearList()
	{
		if (m_qualityScrolList != null)
		{
			m_qualityScrolList.ClearList(true);
		}
		if (m_resScrolList != null)
		{
			m_resScrolList.ClearList(true);
		}
		if (m_modeScrolList != null)
		{
			m_modeScrolList.ClearList(true);
		}
		if (m_apeakScrolList != null)
		{
			m_apeakScrolList.ClearList(true);
		}
		if (m_materialScrolList != null)
		{
			m_materialScrolList.ClearList(true);
		}
		if (m_shadowScrolList != null)
		{
			m_shadowScrolList.ClearList(true);
		}
		if (m_viewScrolList != null)
		{
			m_viewScrolList.ClearList(true);
		}
		if (m_particleScrolList != null)
		{
			m_particleScrolList.ClearList(true);
		}
		if (m_environmentScrolList != null)
		{
			m_environmentScrolList.ClearList(true);
		}
		if (m_liquidScrolList != null)
		{
			m_liquidScrolList.ClearList(true);
		}
		if (m_ssaoScrolList != null)
		{
			m_ssaoScrolList.ClearList(true);
		}
	}
	/// <summary>
	/// Refreshes the panel for a tag from SystemSetting and places it. The main flag only matters
	/// for RES: when it is true the caller repositions later through the ResolutionList coroutine,
	/// so the immediate AdjustPosition is skipped. Tags other than RES, LOAD, SAVE, SOUND and EXIT
	/// do nothing after the initialize call.
	/// </summary>
	public void UpdateList(SystemTag tag, bool main)
	{
		// Runs on every call, before any SystemSetting value is read.
		SystemSetting.initialize();
		switch (tag)
		{
			case SystemTag.RES:
				if (main != true)
				{
					AdjustPosition(SystemTag.RES, true);
				}
				// Restores all key groups and hides this tab's confirm box in case it was left
				// open. OnCallBackResYes relies on this to close the reset box.
				KeyManager.KeyGroupMask = KeyManager.eKeyGroupMask.All;
				m_resMessageBox.SetActiveRecursively(false);
				m_resource.Text = SystemSetting.ShowMemoryUsed();
				m_updateBtn.Text = SystemSetting.GetFrameRate().ToString();
				// Same filter as OnCallBackResolution: widths of 1024 or more, added only when not
				// already present. For a screen list of 800x600, 1024x768 and 1280x720, the list
				// ends up holding the last two.
				for (int i = 0; i < UnityEngine.Screen.resolutions.Length; i++)
				{
					if (UnityEngine.Screen.resolutions[i].width >= 1024 && !m_resolutions.Contains(UnityEngine.Screen.resolutions[i]))
					{
						m_resolutions.Add(UnityEngine.Screen.resolutions[i]);
					}
				}
				// The resolution button shows SystemSetting.resolutionIndex only when at least one
				// resolution passed the filter. Otherwise the button text and m_iResolution keep
				// their previous values.
				if (m_resolutions.Count != 0)
				{
					m_resolutionsBtn.Text = SystemSetting.resolutionIndex ;
					m_iResolution = SystemSetting.resolutionIndex;
				}
				// Each block copies one SystemSetting index into its label, its button and its
				// pending field. The index must fall inside its label array; a stored value out of
				// range throws IndexOutOfRangeException here.
				if(m_antibacterial.Length != 1)
				{
					m_antibacterialStr = m_antibacterial[SystemSetting.antiAliasing];
					m_qualityBtn.Text = m_antibacterialStr;
					m_iAntibacterial = SystemSetting.antiAliasing;
				}
				if(m_apeak.Length != 1)
				{
					m_apeakStr = m_apeak[SystemSetting.VSyncCount];
					m_apeakBtn.Text = m_apeakStr;
					m_iApeak = SystemSetting.VSyncCount;
				}
				if(m_material.Length != 1)
				{
					m_materialStr = m_material[SystemSetting.masterTexture];
					m_materialBtn.Text = m_materialStr;
					m_iMaterial = SystemSetting.masterTexture;
				}
				if(m_shadow.Length != 1)
				{
					m_shadowStr = m_shadow[SystemSetting.shadowCascade];
					m_shadowBtn.Text = m_shadowStr;
					m_iShadow = SystemSetting.shadowCascade;
				}
				if(m_view.Length != 1)
				{
					m_viewStr = m_view[SystemSetting.view];
					m_viewBtn.Text = m_viewStr;
					m_iView = SystemSetting.view;
				}
				if(m_particle.Length != 1)
				{
					m_particleStr = m_particle[SystemSetting.particle];
					m_particleBtn.Text = m_particleStr;
					m_iParticle = SystemSetting.particle;
				}
				if(m_environment.Length != 1)
				{
					m_environmentStr = m_environment[SystemSetting.terrainLevel];
					m_environmentBtn.Text = m_environmentStr;
					m_iEnvironment = SystemSetting.terrainLevel;
				}
				if(m_liquid.Length != 1)
				{
					m_liquidStr = m_liquid[SystemSetting.liquid];
					m_liquidBtn.Text = m_liquidStr;
					m_iLiquid = SystemSetting.liquid;
				}
				if(m_ssao.Length != 1)
				{
					m_ssaoStr = m_ssao[SystemSetting.ssaoEffect];
					m_ssaoBtn.Text = m_ssaoStr;
					m_iSsao = SystemSetting.ssaoEffect;
				}
				// A quality level from 0 to 4 moves the slider to the matching stop, for example
				// level 2 to 0.5. Any other value leaves the slider where it was, while m_iQuality
				// still takes that value.
				m_iQuality = SystemSetting.quality;
				if (m_iQuality == 0)
				{
					m_qualitySlider.UpdateAppearance(m_posQuality[0]);
					m_qualitySlider.knob.SetPosition(m_posQuality[0]);
				}
				if (m_iQuality == 1)
				{
					m_qualitySlider.UpdateAppearance(m_posQuality[1]);
					m_qualitySlider.knob.SetPosition(m_posQuality[1]);
				}
				if (m_iQuality == 2)
				{
					m_qualitySlider.UpdateAppearance(m_posQuality[2]);
					m_qualitySlider.knob.SetPosition(m_posQuality[2]);
				}
				if (m_iQuality == 3)
				{
					m_qualitySlider.UpdateAppearance(m_posQuality[3]);
					m_qualitySlider.knob.SetPosition(m_posQuality[3]);
				}
				if (m_iQuality == 4)
				{
					m_qualitySlider.UpdateAppearance(m_posQuality[4]);
					m_qualitySlider.knob.SetPosition(m_posQuality[4]);
				}
				// Only the value 1 counts as full screen for the label, but m_iMode keeps the raw
				// stored value, and that value is what a later save passes back to SetFullScreen.
				int fullScreen = SystemSetting.fullScreen;
				bool mode = fullScreen == 1 ? true : false;
				if (mode == true)
				{
					m_screenMode = m_strs[1];
				}
				else
				{
					m_screenMode = m_strs[0];
				}
				m_iMode = fullScreen;
				m_screenModeBtn.Text = m_screenMode;
				break;
			// The load and save tabs only close their confirm box and position the panel. Slot
			// contents are refreshed by AddDate in Show and by SaveDate.
			case SystemTag.LOAD:
				KeyManager.KeyGroupMask = KeyManager.eKeyGroupMask.All;
				m_loadMessageBox.SetActiveRecursively(false);
				AdjustPosition(SystemTag.LOAD, false);
				break;
			case SystemTag.SAVE:
				KeyManager.KeyGroupMask = KeyManager.eKeyGroupMask.All;
				m_saveMessageBox.SetActiveRecursively(false);
				AdjustPosition(SystemTag.SAVE, false);
				break;
			case SystemTag.SOUND:
				AdjustPosition(SystemTag.SOUND, false);
				// Key groups are restored only when the sound confirm box was actually open, since
				// only then had they been masked.
				if (m_soundMessageBox.active == true)
				{
					KeyManager.KeyGroupMask = KeyManager.eKeyGroupMask.All;
					m_soundMessageBox.SetActiveRecursively(false);
				}
				// Slider values come straight from SystemSetting. SoundState below then overrides
				// the shown position for muted channels.
				m_backgroundVolumeSlider.m_value = SystemSetting.bgSoundValue;
				m_gameVolumeSlider.m_value = SystemSetting.gameSoundValue;
				m_dubVolumeSlider.m_value = SystemSetting.dubSoundValue;
				m_bBackgroundVolume = SystemSetting.bgSoundMute;
				// A muted channel is shown with toggle state 0 and an unmuted one with state 1.
				if (m_bBackgroundVolume == true)
				{
					m_backgroundVolumeToggle.curStateIndex = 0;
					m_backgroundVolumeToggle.SetToggleState(0);
				}
				else
				{
					m_backgroundVolumeToggle.curStateIndex = 1;
					m_backgroundVolumeToggle.SetToggleState(1);
				}
				m_bGameVolume = SystemSetting.gameSoundMute;
				if (m_bGameVolume == true)
				{
					m_gameVolumeToggle.curStateIndex = 0;
					m_gameVolumeToggle.SetToggleState(0);
				}
				else
				{
					m_gameVolumeToggle.curStateIndex = 1;
					m_gameVolumeToggle.SetToggleState(1);
				}
				m_bDubVolume = SystemSetting.dubSoundMute;
				if (m_bDubVolume == true)
				{
					m_dubTabToggle.curStateIndex = 0;
					m_dubTabToggle.SetToggleState(0);
				}
				else
				{
					m_dubTabToggle.curStateIndex = 1;
					m_dubTabToggle.SetToggleState(1);
				}
				// Applies the mute state to all three sliders: 0 is background, 1 is game and 2 is
				// voice.
				SoundState(0);
				SoundState(1);
				SoundState(2);
				break;
			case SystemTag.EXIT:
				AdjustPosition(SystemTag.EXIT, false);
				break;
		}
	}
	/// <summary>
	/// Shows one volume slider according to its mute flag. Type 0 is background, 1 is game and 2 is
	/// voice; any other value does nothing. A muted slider is drawn at 0 with a zero-size knob
	/// collider so the knob cannot be grabbed. Unmuting restores a collider 50 wide at knob height
	/// and shows the stored value.
	/// </summary>
	public void SoundState(int type)
	{
		if (type == 0)
		{
			if (m_bBackgroundVolume == true)
			{
				m_backgroundVolumeSlider.UpdateAppearance(m_posSound[0]);
				m_backgroundVolumeSlider.knob.SetPosition(m_posSound[0]);
				m_backgroundVolumeSlider.transform.FindChild("Background - Knob").GetComponent<BoxCollider>().size = Vector3.zero;
			}
			else
			{
				m_backgroundVolumeSlider.transform.FindChild("Background - Knob").GetComponent<BoxCollider>().size = new Vector3(50f, m_backgroundVolumeSlider.knobSize.y, 0f);
				m_backgroundVolumeSlider.UpdateAppearance(SystemSetting.bgSoundValue);
				m_backgroundVolumeSlider.knob.SetPosition(SystemSetting.bgSoundValue);
			}
		}
		else if (type == 1)
		{
			if (m_bGameVolume == true)
			{
				m_gameVolumeSlider.UpdateAppearance(m_posSound[0]);
				m_gameVolumeSlider.knob.SetPosition(m_posSound[0]);
				m_gameVolumeSlider.transform.FindChild("Game - Knob").GetComponent<BoxCollider>().size = Vector3.zero;
			}
			else
			{
				m_gameVolumeSlider.transform.FindChild("Game - Knob").GetComponent<BoxCollider>().size = new Vector3(50f, m_gameVolumeSlider.knobSize.y, 0f);
				m_gameVolumeSlider.UpdateAppearance(SystemSetting.gameSoundValue);
				m_gameVolumeSlider.knob.SetPosition(SystemSetting.gameSoundValue);
			}
		}
		else if (type == 2)
		{
			if (m_bDubVolume == true)
			{
				m_dubVolumeSlider.UpdateAppearance(m_posSound[0]);
				m_dubVolumeSlider.knob.SetPosition(m_posSound[0]);
				m_dubVolumeSlider.transform.FindChild("Voice - Knob").GetComponent<BoxCollider>().size = Vector3.zero;
			}
			else
			{
				m_dubVolumeSlider.transform.FindChild("Voice - Knob").GetComponent<BoxCollider>().size = new Vector3(50f, m_dubVolumeSlider.knobSize.y, 0f);
				m_dubVolumeSlider.UpdateAppearance(SystemSetting.dubSoundValue);
				m_dubVolumeSlider.knob.SetPosition(SystemSetting.dubSoundValue);
			}
		}
	}
    /// <summary>
    /// Handles taps from the tab and slot buttons registered in Init, where the key is the tag
    /// value as text. Values below 6 are tabs, 6 to 10 are save slots and values above 10 are load
    /// slots. One tap on a slot highlights it, and a second tap on the same slot within fSpaceTimer
    /// runs the save or load action. Every call with a key and a target is then passed on to the
    /// base handler.
    /// </summary>
    public override int OnChildEZMessage(GUI_TYPE type, string key, POINTER_INFO ptCmd)
    {
    	// A missing key or target returns 0 without reaching the base handler.
    	if (key == null || ptCmd.targetObj == null)
    	{
    		return 0;
    	}
    	POINTER_INFO.INPUT_EVENT evt = ptCmd.evt;
		if (evt == POINTER_INFO.INPUT_EVENT.TAP)
		{
			// int.Parse throws on a key that is not a number; Init registers only numeric keys.
			int index = int.Parse(key);
			if (index < 6)
			{
				// Tab switch: close any open dropdown, re-enable every registered button, then
				// mark the tapped tab as active and disabled. Tapping it again then does nothing
				// until another tab is chosen.
				HideScroll();
				SystemTag tag = (SystemTag)index;
				foreach (UIButton value in m_buttonList.Values)
				{
					value.controlIsEnabled = true;
					value.SetControlState(UIButton.CONTROL_STATE.NORMAL);
				}
				UIButton button;
				if(m_buttonList.TryGetValue(tag, out button))
				{
					button.soundOnClick = m_click;
					if (m_click != null)
					{
						m_click.PlayOneShot(m_click.clip);
					}
					button.SetControlState(UIButton.CONTROL_STATE.ACTIVE);
					button.controlIsEnabled = false;
				}
				// Re-applies the drill-state lock after the reset loop has re-enabled everything,
				// so save and load stay disabled in drill state.
				CheckDrillState();
				ChangeTag(tag);
				EZGUIManager.SetSoundEx(5022, EZGUIManager._aButtonTwoClick);
			}
			else
			{
				UIButton button;
				// A double tap is the same key with at most 0.3 seconds of fixed time since the
				// last slot tap. Taps at 2.00 and 2.25 on one slot count; taps at 2.00 and 2.40,
				// or taps on two different slots, do not.
				bool clickDouble = (Time.fixedTime - fLastTimer <= fSpaceTimer) && (key == fLastKey);
				// A save-slot tap resets the Item buttons of all save slots: enabled and normal
				// when SaveLoadManager allows saving, disabled otherwise.
				if(index >= 6 && index <= 10)
				{
					if(SaveLoadManager.IsCanMudalSave())
					{
						foreach (SystemTag value in m_buttonList.Keys)
						{
							if ((int)value >= 6 && (int)value <= 10 && m_buttonList.TryGetValue(value, out button))
							{
								button.transform.FindChild("Item").GetComponent<UIButton>().controlIsEnabled = true;
								button.transform.FindChild("Item").GetComponent<UIButton>().SetControlState(UIButton.CONTROL_STATE.NORMAL);
							}
						}
					}
					else
					{
						foreach (SystemTag value in m_buttonList.Keys)
						{
							if ((int)value >= 6 && (int)value <= 10 && m_buttonList.TryGetValue(value, out button))
							{
								button.transform.FindChild("Item").GetComponent<UIButton>().SetControlState(UIButton.CONTROL_STATE.DISABLED);
							}
						}
					}
				}
				else
				{
					// A load-slot tap resets the Item buttons of all load slots to enabled and
					// normal.
					foreach (SystemTag value in m_buttonList.Keys)
					{
						if ((int)value >= 11 && m_buttonList.TryGetValue(value, out button))
						{
							button.transform.FindChild("Item").GetComponent<UIButton>().controlIsEnabled = true;
							button.transform.FindChild("Item").GetComponent<UIButton>().SetControlState(UIButton.CONTROL_STATE.NORMAL);
						}
					}
				}
				SystemTag tag = (SystemTag)index;
				if(m_buttonList.TryGetValue(tag, out button))
				{
					button.soundOnClick = m_click;
					if (m_click != null)
					{
						m_click.PlayOneShot(m_click.clip);
					}
					// Decides whether the tapped slot's Item is highlighted and locked. When
					// saving is not allowed only load slots qualify; when it is allowed any slot
					// from 6 to 15 does. With saving blocked, a tap on slot 8 leaves its Item
					// disabled, while a tap on slot 12 highlights it.
					if(((index > 10 || index < 6) && !SaveLoadManager.IsCanMudalSave()) || (index >= 6 && index <= 15 && SaveLoadManager.IsCanMudalSave()))
					{
						button.transform.FindChild("Item").GetComponent<UIButton>().SetControlState(UIButton.CONTROL_STATE.ACTIVE);
						button.transform.FindChild("Item").GetComponent<UIButton>().controlIsEnabled = false;
					}
				}
				// The double tap is checked before the time and key are updated, so the comparison
				// is with the previous tap.
				if (clickDouble)
				{
					OnCallSelect(ptCmd, key);
				}
				// Stored after every slot tap, so a third quick tap on the same slot counts as
				// another double tap.
				fLastKey = key;
				fLastTimer = Time.fixedTime;
			}
		}
        return base.OnChildEZMessage(type, key, ptCmd);
    }

    /// <summary>
    /// Runs the slot action for a double tap. A save slot that already holds data asks for
    /// overwrite confirmation first, and an empty save slot is written at once. A load slot
    /// receives its cached SaveInfo and asks for confirmation. Save slots do nothing while
    /// SaveLoadManager forbids saving.
    /// </summary>
    private void OnCallSelect(POINTER_INFO pt, string key)
    {
        int index = int.Parse(key);
        // Occupied save slot: remember the index and pointer for OnCallBackSaveYes, show the box,
        // and mask all key groups until the box closes.
        if (index < 11 && SDManager.GetSaveInfo(SaveLoadManager.SystemtagToSL((SystemTag)index)) != null && SaveLoadManager.IsCanMudalSave() == true)
        {
            m_saveIndex = index;
            m_savePtEv = pt;
            m_saveMessageBox.SetActiveRecursively(true);
            EZGUIManager.SetSoundEx(5027, EZGUIManager._aTiShiKuang);
            m_saveMessageBox.GetComponent<UIBistateInteractivePanel>().Reveal();
            KeyManager.KeyGroupMask = KeyManager.eKeyGroupMask.None;
        }
        else if (index < 11 && ((IEZDragDrop)pt.targetObj).Data == null && SaveLoadManager.IsCanMudalSave() == true)
        {
            // Empty save slot, judged by the button's own Data being null, is saved without
            // confirmation.
            SaveDate(pt, index);
        }
        else if (index > 10)
        {
            // Finds the cached SaveInfo whose tag value equals the index and puts it into the
            // button's Data, which LoadDate reads after confirmation. m_loadPtEv is updated only
            // when the tag is present in m_saveInfo.
            foreach (SystemTag key1 in m_saveInfo.Keys)
            {
                SaveInfo value;
                if (m_saveInfo.TryGetValue(key1, out value) && (int)key1 == index)
                {
                    ((IEZDragDrop)pt.targetObj).Data = value;
                    m_loadPtEv = pt;
                }
            }
            // An empty load slot opens no box, so nothing can be loaded from it.
            if (((IEZDragDrop)pt.targetObj).Data != null)
            {
                m_loadMessageBox.SetActiveRecursively(true);
                EZGUIManager.SetSoundEx(5027, EZGUIManager._aTiShiKuang);
                m_loadMessageBox.GetComponent<UIBistateInteractivePanel>().Reveal();
                KeyManager.KeyGroupMask = KeyManager.eKeyGroupMask.None;
            }
        }
    }
    /// <summary>
    /// Shows the current auto save on both auto slots. Only the load-side auto entry of m_saveInfo
    /// is replaced, so a load from that slot uses this SaveInfo, and the save-side auto entry stays
    /// as it was. Returns at once when SDManager has no auto save.
    /// </summary>
    public void AutoSave()
    {
    	SaveInfo autoSaveInfo = SDManager.GetAutoSaveInfo();
    	if (autoSaveInfo == null)
    	{
    		return;
    	}
    	GameObject prefab;
        foreach (SystemTag key in m_prefabList.Keys)
        {
            if (m_prefabList.TryGetValue(key, out prefab))
            {
                // Only the two auto slot tags are touched; numbered slots keep what they show.
                if (key == SystemTag.SAVE_CHILD_AUTO || key == SystemTag.LOAD_CHILD_AUTO)
                {
                    if (key == SystemTag.LOAD_CHILD_AUTO)
                    {
                        if (m_saveInfo.ContainsKey(key))
                        {
							m_saveInfo.Remove(key);
                        }
                        // Remove followed by Add leaves the same result as assigning the key
                        // directly.
                        m_saveInfo.Add(key, autoSaveInfo);
                    }
                    Transform childMapName = prefab.transform.FindChild("MapName");
                    if (childMapName != null)
                    {
                        SpriteText sText = childMapName.GetComponent<SpriteText>();
                        if (sText != null)
                        {
                            sText.Text = (autoSaveInfo.MapName);
                        }
                    }
                    Transform childIco = prefab.transform.FindChild("Ico");
                    if (childIco != null)
                    {
                        MeshRenderer meshRender = childIco.GetComponent<MeshRenderer>();
                        if (meshRender != null)
                        {
                            // The picture comes from SDManager.GetSaveInfo for the slot rather
                            // than from autoSaveInfo, so that lookup must return a SaveInfo for
                            // the auto slot or this line throws.
                            meshRender.material.mainTexture = SDManager.GetSaveInfo(SaveLoadManager.SystemtagToSL(key)).Capture as Texture;
                        }
                    }
                    Transform childDate = prefab.transform.FindChild("Date");
                    if (childDate != null)
                    {
                        SpriteText sText = childDate.GetComponent<SpriteText>();
                        if (sText != null)
                        {
                            sText.Text = (autoSaveInfo.SaveTime);
                        }
                    }
                }
            }
        }
    }
	/// <summary>
	/// Brings the slot displays in line with SDManager when the menu is shown. For each slot tag
	/// that has both a root and a cached entry, it fetches the current SaveInfo. Only when that
	/// reference differs from the cache does it store the new value and redraw map name, picture
	/// and date.
	/// </summary>
	private void AddDate()
	{
		SaveInfo saveInfo;
		GameObject prefab;
        foreach (SystemTag key in m_prefabList.Keys)
        {
            if (m_prefabList.TryGetValue(key, out prefab) && m_saveInfo.TryGetValue(key, out saveInfo))
            {
				// Reference comparison: an unchanged SaveInfo object skips the redraw, so only
				// slots that changed since the last call do any work.
				if(saveInfo != SDManager.GetSaveInfo(SaveLoadManager.SystemtagToSL(key)))
				{
					m_saveInfo [key] =  SDManager.GetSaveInfo(SaveLoadManager.SystemtagToSL(key));
					// A null result still replaces the cache entry but leaves the slot's text and
					// picture untouched.
					if (m_saveInfo [key] != null)
					{
						Transform childMapName = prefab.transform.FindChild("MapName");
						if (childMapName != null)
						{
							SpriteText sText = childMapName.GetComponent<SpriteText>();
							if (sText != null)
							{
								sText.Text = (m_saveInfo [key].MapName );
							}
						}
						Transform childIco = prefab.transform.FindChild("Ico");
						if (childIco != null)
						{
							MeshRenderer meshRender = childIco.GetComponent<MeshRenderer>();
							if (meshRender != null)
							{
								meshRender.material.mainTexture = SDManager.GetSaveInfo(SaveLoadManager.SystemtagToSL(key)).Capture as Texture;
							}
						}
						Transform childDate = prefab.transform.FindChild("Date");
						if (childDate != null)
						{
							SpriteText sText = childDate.GetComponent<SpriteText>();
							if (sText != null)
							{
								sText.Text = (m_saveInfo [key].SaveTime );
							}
						}
					}
				}
            }
        }
    }
    /// <summary>
    /// Writes the game into a save slot and updates both that slot and the load slot with the same
    /// number. Returns without touching the UI when SaveLoadManager.Save yields null. The index is
    /// the tag value of the save slot, for example the tag of ItemChild_Save_2 on the save panel.
    /// </summary>
    private void SaveDate(POINTER_INFO pt, int index)
    {
        // SaveLoadManager.SystemtagToSL turns the slot tag into the identifier that
        // SaveLoadManager and SDManager use.
        SaveInfo saveInfo = SaveLoadManager.Save(SaveLoadManager.SystemtagToSL((SystemTag)index));
        if (saveInfo == null)
        {
            return;
        }
        // Set only after a successful save.
        Singleton<EZGUIManager>.GetInstance().GetGUI<PlayerUIManager>().m_HelpSaveData = 1;

        ((IEZDragDrop)pt.targetObj).Data = saveInfo;
        GameObject prefab;
        foreach (SystemTag key in m_prefabList.Keys)
        {
            if (m_prefabList.TryGetValue(key, out prefab))
            {
                int saveKey = (int)key;
                if (saveKey == index)
                {
					_bSave = true;
                    // Finds the load tag paired with this save tag: with SAVE_CHILD_TWO saved,
                    // m_systemTag becomes LOAD_CHILD_TWO. When no pair exists, m_systemTag keeps
                    // its previous value.
                    foreach (SystemTag key1 in m_systemTagList.Keys)
                    {
                        SystemTag value;
                        if (m_systemTagList.TryGetValue(key1, out value))
                        {
                            int saveKey1 = (int)key1;
                            if (saveKey1 == saveKey)
                            {
                                m_systemTag = value;
                            }
                        }
                    }
                    Transform childMapName = prefab.transform.FindChild("MapName");
                    if (childMapName != null)
                    {
                        SpriteText sText = childMapName.GetComponent<SpriteText>();
                        if (sText != null)
                        {
                            sText.Text = (saveInfo.MapName);
                        }
                    }
                    Transform childIco = prefab.transform.FindChild("Ico");
                    if (childIco != null)
                    {
                        MeshRenderer meshRender = childIco.GetComponent<MeshRenderer>();
                        if (meshRender != null)
                        {
                            meshRender.material.mainTexture = SDManager.GetSaveInfo(SaveLoadManager.SystemtagToSL(key)).Capture as Texture;
                        }
                    }
                    Transform childDate = prefab.transform.FindChild("Date");
                    if (childDate != null)
                    {
                        SpriteText sText = childDate.GetComponent<SpriteText>();
                        if (sText != null)
                        {
                            sText.Text = (saveInfo.SaveTime);
                        }
                    }
                }
            }
        }
        // Records the current counts of the items named by E and R in the player's growth data.
        Player.Instance.m_RoleGrowDatas.m_proECount = GameData.Instance.ItemMan.GetItemCount(Player.Instance.m_RoleGrowDatas.E);
        Player.Instance.m_RoleGrowDatas.m_proRCount = GameData.Instance.ItemMan.GetItemCount(Player.Instance.m_RoleGrowDatas.R);
        GameObject prefab1;
        foreach (SystemTag key in m_prefabList.Keys)
        {
            // Mirrors the save onto the paired load slot. The cache entry for m_systemTag is
            // replaced by the new SaveInfo so that a later load from that slot uses it, and the
            // slot's map name, picture and date are redrawn.
            if (m_prefabList.TryGetValue(key, out prefab1) && key == m_systemTag)
            {
            	if (m_saveInfo.ContainsKey(m_systemTag))
            	{
            		m_saveInfo.Remove(m_systemTag);
            	}
                m_saveInfo.Add(m_systemTag, saveInfo);
                Transform childMapName = prefab1.transform.FindChild("MapName");
                if (childMapName != null)
                {
                    SpriteText sText = childMapName.GetComponent<SpriteText>();
                    if (sText != null)
                    {
                        sText.Text = (saveInfo.MapName);
                    }
                }
                Transform childIco = prefab1.transform.FindChild("Ico");
                if (childIco != null)
                {
                    MeshRenderer meshRender = childIco.GetComponent<MeshRenderer>();
                    if (meshRender != null)
                    {
                        meshRender.material.mainTexture = SDManager.GetSaveInfo(SaveLoadManager.SystemtagToSL(key)).Capture as Texture;
                    }
                }
                Transform childDate = prefab1.transform.FindChild("Date");
                if (childDate != null)
                {
                    SpriteText sText = childDate.GetComponent<SpriteText>();
                    if (sText != null)
                    {
                        sText.Text = (saveInfo.SaveTime);
                    }
                }
            }
        }
    }
    /// <summary>
    /// Loads the SaveInfo kept in the button's Data, which OnCallSelect filled from m_saveInfo.
    /// Data that is null or not a SaveInfo does nothing, and a failed load logs a warning and
    /// leaves the UI as it is.
    /// </summary>
    private void LoadDate(POINTER_INFO pt)
    {
        SaveInfo saveInfo = ((IEZDragDrop)pt.targetObj).Data as SaveInfo;
        if (saveInfo != null)
        {
            // The SaveInfo's ShowIndex selects what SaveLoadManager loads; on success the player
            // UI is hidden.
            if (SaveLoadManager.Load(saveInfo.ShowIndex))
            {
                Singleton<EZGUIManager>.GetInstance().GetGUI<PlayerUIManager>().Hide();
            }
            else
            {
                UnityEngine.Debug.LogWarning(DU.Warning("Load err"));
            }
        }
    }
    /// <summary>
    /// Fills and opens the resolution dropdown on tap. It refreshes m_resolutions, clears all
    /// lists, then adds one item per entry labelled width x height, for example "1920x1080".
    /// </summary>
    public void OnCallBackResolution(ref POINTER_INFO pt)
    {
        POINTER_INFO.INPUT_EVENT evt = pt.evt;
        if (evt == POINTER_INFO.INPUT_EVENT.TAP)
        {
            for (int i = 0; i < UnityEngine.Screen.resolutions.Length; i++)
            {
                if (UnityEngine.Screen.resolutions[i].width >= 1024 && !m_resolutions.Contains(UnityEngine.Screen.resolutions[i]))
                {
                    m_resolutions.Add(UnityEngine.Screen.resolutions[i]);
                }
            }
            ClearList();
            GameObject child = m_resObject.transform.Find("Item").gameObject;
            m_resScrolList.repositionOnEnable = false;
            // sceneItems is sized to the list, and each of its entries holds the template object
            // itself.
            m_resScrolList.sceneItems = new GameObject[m_resolutions.Count];
            for (int i = 0; i < m_resolutions.Count; i++)
            {
                UnityEngine.Resolution resolution = m_resolutions[i];
                // Item i stands for m_resolutions[i], so ResolutionListSelect can map the selected
                // index straight back to a resolution.
                m_resScrolList.CreateItem(child, i, resolution.width.ToString() + "x" + resolution.height.ToString());
                m_resScrolList.sceneItems[i] = child;
            }
            // Called last, so any other open dropdown is closed after this one has been filled.
            Tab(m_resTab);
        }
    }
    /// <summary>
    /// Takes the chosen entry by the selected item's index. With m_resolutions holding 1024x768 and
    /// 1280x720, choosing the second item sets both the button text and m_iResolution to
    /// "1280x720". Nothing is applied until OnCallBackResSave.
    /// </summary>
    public void ResolutionListSelect()
    {
        m_resolution = m_resolutions[m_resScrolList.SelectedItem.Index];
        m_resolutionsBtn.Text = m_resolution.width.ToString() + "x" + m_resolution.height.ToString();
        m_iResolution = m_resolution.width.ToString() + "x" + m_resolution.height.ToString();
    }
    /// <summary>
    /// Repositions the display panel and the other GUIs one fixed update after a save or reset, so
    /// the layout is recomputed after the callback that changed the settings has returned.
    /// </summary>
    public IEnumerator ResolutionList()
    {
        yield return new WaitForFixedUpdate();
        AdjustPosition(SystemTag.RES, true);
    }
    /// <summary>
    /// The tab held in m_qualityTab lists the m_antibacterial labels. Its selection method,
    /// AntibacterialSelect, sets m_iAntibacterial, which OnCallBackResSave passes to
    /// SetAntiAliasing.
    /// </summary>
    void OnCallBackQualityLevel(ref POINTER_INFO pt)
	{
		POINTER_INFO.INPUT_EVENT evt = pt.evt;
        if (evt == POINTER_INFO.INPUT_EVENT.TAP)
        {
            ClearList();
            GameObject child = m_resObject.transform.FindChild("Item").gameObject;
            m_qualityScrolList.repositionOnEnable = false;
    		// The fixed size 4 matches the four labels of m_antibacterial.
    		m_qualityScrolList.sceneItems = new GameObject[4];
            for (int i = 0; i < m_antibacterial.Length; i++)
            {
                m_qualityScrolList.CreateItem(child, m_antibacterial[i]);
                m_qualityScrolList.sceneItems[i] = child;
            }
            Tab(m_qualityTab);
        }
	}
	/// <summary>
	/// Pending anti-aliasing index from the selected item: item 2 gives m_iAntibacterial 2 and
	/// shows the third label.
	/// </summary>
	public void AntibacterialSelect()
	{
		m_antibacterialStr = m_antibacterial[m_qualityScrolList.SelectedItem.Index];
    	m_qualityBtn.Text = m_antibacterialStr;
		m_iAntibacterial = m_qualityScrolList.SelectedItem.Index;
	}
	/// <summary>
	/// Fills the dropdown with the two m_apeak labels; the chosen index later goes to
	/// SetVSyncCount.
	/// </summary>
	public void OnCallBackApeakSelect(ref POINTER_INFO pt)
	{
		POINTER_INFO.INPUT_EVENT evt = pt.evt;
        if (evt == POINTER_INFO.INPUT_EVENT.TAP)
        {
            ClearList();
            GameObject child = m_resObject.transform.Find("Item").gameObject;
            m_apeakScrolList.repositionOnEnable = false;
    		// The fixed size 2 matches the two labels of m_apeak.
    		m_apeakScrolList.sceneItems = new GameObject[2];
            for (int i = 0; i < m_apeak.Length; i++)
            {
                m_apeakScrolList.CreateItem(child, m_apeak[i]);
                m_apeakScrolList.sceneItems[i] = child;
            }
            Tab(m_apeakTab);
        }
	}
	/// <summary>
	/// Item 0 or 1 becomes m_iApeak.
	/// </summary>
	public void ApeakSelect()
	{
		m_apeakStr = m_apeak[m_apeakScrolList.SelectedItem.Index];
    	m_apeakBtn.Text = m_apeakStr;
		m_iApeak = m_apeakScrolList.SelectedItem.Index;
	}
	/// <summary>
	/// Besides filling the dropdown on tap, a release over the control shows a tooltip at the hit
	/// point with the label of the pending material level, and a release off it closes the tooltip.
	/// The shadow, view, particle, environment, liquid and SSAO handlers below follow the same
	/// pattern, each with its own number and array.
	/// </summary>
	private void OnCallBackMaterialSelect(ref POINTER_INFO pt)
	{
		switch (pt.evt)
		{
		case POINTER_INFO.INPUT_EVENT.TAP:
			ClearList();
			GameObject child = m_resObject.transform.FindChild("Item").gameObject;
			m_materialScrolList.repositionOnEnable = false;
			// Five entries, one per m_material label.
			m_materialScrolList.sceneItems = new GameObject[5];
			for (int i = 0; i < m_material.Length; i++)
			{
				m_materialScrolList.CreateItem(child, m_material[i]);
				m_materialScrolList.sceneItems[i] = child;
			}
			Tab(m_materialTab);
			break;
		case POINTER_INFO.INPUT_EVENT.RELEASE:
			Vector3 hitPoint = pt.hitInfo.point;
			// The pending index, not the stored setting, picks the label, so the tooltip reflects
			// choices that have not been saved yet.
			Singleton<EZGUIManager>.GetInstance().GetGUI<UITips>().ShowText(hitPoint, -0.3f, 23, "优良", m_material[m_iMaterial]);
			 break;
		case POINTER_INFO.INPUT_EVENT.RELEASE_OFF:
			Singleton<EZGUIManager>.GetInstance().GetGUI<UITips>().Close();
		 	break;
		}
	}
	/// <summary>
	/// Item index 0 to 4 becomes m_iMaterial, which OnCallBackResSave passes to SetTextureQuality.
	/// </summary>
	public void MaterialSelect()
	{
		m_materialStr = m_material[m_materialScrolList.SelectedItem.Index];
    	m_materialBtn.Text = m_materialStr;
		m_iMaterial = m_materialScrolList.SelectedItem.Index;
	}
	/// <summary>
	/// Shadow dropdown; the chosen index goes to SetShadowResolution on save.
	/// </summary>
	private void OnCallBackShadowSelect(ref POINTER_INFO pt)
	{
		switch (pt.evt)
		{
		case POINTER_INFO.INPUT_EVENT.TAP:
			ClearList();
			GameObject child = m_resObject.transform.FindChild("Item").gameObject;
			m_shadowScrolList.repositionOnEnable = false;
			m_shadowScrolList.sceneItems = new GameObject[5];
			for (int i = 0; i < m_shadow.Length; i++)
			{
				m_shadowScrolList.CreateItem(child, m_shadow[i]);
				m_shadowScrolList.sceneItems[i] = child;
			}
			Tab(m_shadowTab);
			break;
		case POINTER_INFO.INPUT_EVENT.RELEASE:
			Vector3 hitPoint = pt.hitInfo.point;
			Singleton<EZGUIManager>.GetInstance().GetGUI<UITips>().ShowText(hitPoint, -0.3f, 24, "优良", m_shadow[m_iShadow]);
			break;
		case POINTER_INFO.INPUT_EVENT.RELEASE_OFF:
			Singleton<EZGUIManager>.GetInstance().GetGUI<UITips>().Close();
		 	break;
		}
	}
	public void ShadowSelect()
	{
		m_shadowStr = m_shadow[m_shadowScrolList.SelectedItem.Index];
    	m_shadowBtn.Text = m_shadowStr;
		m_iShadow = m_shadowScrolList.SelectedItem.Index;
	}
	/// <summary>
	/// View dropdown; the chosen index is applied through SetViewDistance.
	/// </summary>
	private void OnCallBackViewSelect(ref POINTER_INFO pt)
	{
		switch (pt.evt)
		{
		case POINTER_INFO.INPUT_EVENT.TAP:
			ClearList();
			GameObject child = m_resObject.transform.FindChild("Item").gameObject;
			m_viewScrolList.repositionOnEnable = false;
			m_viewScrolList.sceneItems = new GameObject[5];
			for (int i = 0; i < m_view.Length; i++)
			{
				m_viewScrolList.CreateItem(child, m_view[i]);
				m_viewScrolList.sceneItems[i] = child;
			}
			Tab(m_viewTab);
			break;
		case POINTER_INFO.INPUT_EVENT.RELEASE:
			Vector3 hitPoint = pt.hitInfo.point;
			Singleton<EZGUIManager>.GetInstance().GetGUI<UITips>().ShowText(hitPoint, -0.3f, 28, "优良", m_view[m_iView]);
			break;
		case POINTER_INFO.INPUT_EVENT.RELEASE_OFF:
			Singleton<EZGUIManager>.GetInstance().GetGUI<UITips>().Close();
		 	break;
		}
	}
	public void ViewSelect()
	{
		m_viewStr = m_view[m_viewScrolList.SelectedItem.Index];
    	m_viewBtn.Text = m_viewStr;
		m_iView = m_viewScrolList.SelectedItem.Index;
	}
	/// <summary>
	/// Particle dropdown; the chosen index is applied through SetParticles.
	/// </summary>
	private void OnCallBackParticleSelect(ref POINTER_INFO pt)
	{
		switch (pt.evt)
		{
		case POINTER_INFO.INPUT_EVENT.TAP:
			ClearList();
			GameObject child = m_resObject.transform.FindChild("Item").gameObject;
			m_particleScrolList.repositionOnEnable = false;
			m_particleScrolList.sceneItems = new GameObject[5];
			for (int i = 0; i < m_particle.Length; i++)
			{
				m_particleScrolList.CreateItem(child, m_particle[i]);
				m_particleScrolList.sceneItems[i] = child;
			}
			Tab(m_particleTab);
			break;
		case POINTER_INFO.INPUT_EVENT.RELEASE:
			Vector3 hitPoint = pt.hitInfo.point;
			Singleton<EZGUIManager>.GetInstance().GetGUI<UITips>().ShowText(hitPoint, -0.3f, 26, "优良", m_particle[m_iParticle]);
			break;
		case POINTER_INFO.INPUT_EVENT.RELEASE_OFF:
			Singleton<EZGUIManager>.GetInstance().GetGUI<UITips>().Close();
		 	break;
		}
	}
	public void ParticleSelect()
	{
		m_particleStr = m_particle[m_particleScrolList.SelectedItem.Index];
    	m_particleBtn.Text = m_particleStr;
		m_iParticle = m_particleScrolList.SelectedItem.Index;
	}
	/// <summary>
	/// Environment dropdown; the chosen index is applied through SetTerrainLevel.
	/// </summary>
	private void OnCallBackEnvironmentSelect(ref POINTER_INFO pt)
	{
		switch (pt.evt)
		{
		case POINTER_INFO.INPUT_EVENT.TAP:
			ClearList();
			GameObject child = m_resObject.transform.FindChild("Item").gameObject;
			m_environmentScrolList.repositionOnEnable = false;
			m_environmentScrolList.sceneItems = new GameObject[5];
			for (int i = 0; i < m_environment.Length; i++)
			{
				m_environmentScrolList.CreateItem(child, m_environment[i]);
				m_environmentScrolList.sceneItems[i] = child;
			}
			Tab(m_environmentTab);
			break;
		case POINTER_INFO.INPUT_EVENT.RELEASE:
			Vector3 hitPoint = pt.hitInfo.point;
			Singleton<EZGUIManager>.GetInstance().GetGUI<UITips>().ShowText(hitPoint, -0.3f, 29, "优良", m_environment[m_iEnvironment]);
			break;
		case POINTER_INFO.INPUT_EVENT.RELEASE_OFF:
			Singleton<EZGUIManager>.GetInstance().GetGUI<UITips>().Close();
		 	break;
		}
	}
	public void EnvironmentSelect()
	{
		m_environmentStr = m_environment[m_environmentScrolList.SelectedItem.Index];
    	m_environmentBtn.Text = m_environmentStr;
		m_iEnvironment = m_environmentScrolList.SelectedItem.Index;
	}
	/// <summary>
	/// Liquid dropdown; the chosen index is applied through SetWaterLevel.
	/// </summary>
	private void OnCallBackLiquidSelect(ref POINTER_INFO pt)
	{
		switch (pt.evt)
		{
		case POINTER_INFO.INPUT_EVENT.TAP:
			ClearList();
			GameObject child = m_resObject.transform.FindChild("Item").gameObject;
			m_liquidScrolList.repositionOnEnable = false;
			m_liquidScrolList.sceneItems = new GameObject[5];
			for (int i = 0; i < m_liquid.Length; i++)
			{
				m_liquidScrolList.CreateItem(child, m_liquid[i]);
				m_liquidScrolList.sceneItems[i] = child;
			}
			Tab(m_liquidTab);
			break;
		case POINTER_INFO.INPUT_EVENT.RELEASE:
			Vector3 hitPoint = pt.hitInfo.point;
			Singleton<EZGUIManager>.GetInstance().GetGUI<UITips>().ShowText(hitPoint, -0.3f, 25, "优良", m_liquid[m_iLiquid]);
			break;
		case POINTER_INFO.INPUT_EVENT.RELEASE_OFF:
			Singleton<EZGUIManager>.GetInstance().GetGUI<UITips>().Close();
		 	break;
		}
	}
	public void LiquidSelect()
	{
		m_liquidStr = m_liquid[m_liquidScrolList.SelectedItem.Index];
    	m_liquidBtn.Text = m_liquidStr;
		m_iLiquid = m_liquidScrolList.SelectedItem.Index;
	}
	/// <summary>
	/// SSAO dropdown with three levels; the chosen index is applied through SetSSAO.
	/// </summary>
	private void OnCallBackSsaoSelect(ref POINTER_INFO pt)
	{
		switch (pt.evt)
		{
		case POINTER_INFO.INPUT_EVENT.TAP:
			ClearList();
			GameObject child = m_resObject.transform.FindChild("Item").gameObject;
			m_ssaoScrolList.repositionOnEnable = false;
			// Three entries, matching the m_ssao labels.
			m_ssaoScrolList.sceneItems = new GameObject[3];
			for (int i = 0; i < m_ssao.Length; i++)
			{
				m_ssaoScrolList.CreateItem(child, m_ssao[i]);
				m_ssaoScrolList.sceneItems[i] = child;
			}
			Tab(m_ssaoTab);
			break;
		case POINTER_INFO.INPUT_EVENT.RELEASE:
			Vector3 hitPoint = pt.hitInfo.point;
			Singleton<EZGUIManager>.GetInstance().GetGUI<UITips>().ShowText(hitPoint, -0.3f, 27, "优良", m_ssao[m_iSsao]);
			break;
		case POINTER_INFO.INPUT_EVENT.RELEASE_OFF:
			Singleton<EZGUIManager>.GetInstance().GetGUI<UITips>().Close();
		 	break;
		}
	}
	public void SsaoSelect()
	{
		m_ssaoStr = m_ssao[m_ssaoScrolList.SelectedItem.Index];
    	m_ssaoBtn.Text = m_ssaoStr;
		m_iSsao = m_ssaoScrolList.SelectedItem.Index;
	}
	/// <summary>
	/// Screen mode dropdown sized from m_strs, so adding a label there also adds an item here.
	/// </summary>
	public void OnCallBackScreenMode(ref POINTER_INFO pt)
	{
		POINTER_INFO.INPUT_EVENT evt = pt.evt;
        if (evt == POINTER_INFO.INPUT_EVENT.TAP)
        {
            ClearList();
            GameObject child = m_resObject.transform.FindChild("Item").gameObject;
            m_modeScrolList.repositionOnEnable = false;
    		m_modeScrolList.sceneItems = new GameObject[m_strs.Length];
            for (int i = 0; i < m_strs.Length; i++)
            {
                m_modeScrolList.CreateItem(child, m_strs[i]);
                m_modeScrolList.sceneItems[i] = child;
            }
            Tab(m_modeTab);
        }
	}
	/// <summary>
	/// Item 0 or 1 becomes m_iMode, which OnCallBackResSave passes to SetFullScreen.
	/// </summary>
	public void ScreenModeListSelect()
	{
		m_screenMode = m_strs[m_modeScrolList.SelectedItem.Index];
    	m_screenModeBtn.Text = m_screenMode;
		m_iMode = m_modeScrolList.SelectedItem.Index;
	}
	/// <summary>
	/// Snaps the quality slider to one of five stops for tap, drag and move events, closing any
	/// open dropdown first. Nothing happens before Show has found the UI camera.
	/// </summary>
	public void OnCallBackQualitySlider(ref POINTER_INFO pt)
	{
		switch (pt.evt)
		{
			case POINTER_INFO.INPUT_EVENT.TAP:
				HideScroll();
				if (_uiCam != null)
            	{
					// A tap restores the knob collider to 50 wide at knob height before the
					// position is mapped.
					m_qualitySlider.transform.FindChild("Background - Knob").GetComponent<BoxCollider>().size = new Vector3(50f, m_qualitySlider.knobSize.y, 0f);
					// The world hit point is converted into the UI camera's local space before
					// QualityPos compares it with the slider's position and width.
					Vector3 transPos = _uiCam.transform.InverseTransformPoint(pt.hitInfo.point);
					QualityPos(transPos, m_qualitySlider.transform.position, m_qualitySlider.width);
				}
				break;
			case POINTER_INFO.INPUT_EVENT.DRAG:
				HideScroll();
				if (_uiCam != null)
            	{
				Vector3 transPos1 = _uiCam.transform.InverseTransformPoint(pt.hitInfo.point);
				QualityPos(transPos1, m_qualitySlider.transform.position, m_qualitySlider.width);
				}
				break;
			case POINTER_INFO.INPUT_EVENT.MOVE:
				HideScroll();
				if (_uiCam != null)
            	{
				Vector3 transPos2 = _uiCam.transform.InverseTransformPoint(pt.hitInfo.point);
				QualityPos(transPos2, m_qualitySlider.transform.position, m_qualitySlider.width);
				}
				break;
		}
	}
	/// <summary>
	/// Maps a pointer x to quality level 0 to 4 in bands of one eighth of the slider width x around
	/// the slider centre, then moves the knob and applies the matching preset. With centre 0 and x
	/// 8: above 3 gives 4, above 1 up to 3 gives 3, above -1 up to 1 gives 2, above -3 up to -1
	/// gives 1, and below -3 gives 0. So pos.x 2 picks level 3 and stop 0.75.
	/// </summary>
	public void QualityPos(Vector3 pos, Vector3 transPos, float x)
	{
		if (pos.x <= transPos.x + (x / 2) && pos.x > transPos.x + ((x / 8) * 3))
		{
			m_qualitySlider.UpdateAppearance(m_posQuality[4]);
			m_qualitySlider.knob.SetPosition(m_posQuality[4]);
			m_iQuality = 4;
			UpdateAll(m_posQuality[4]);
		}
		else if (pos.x <= transPos.x + (x / 2) - ((x / 8) * 1) && pos.x > transPos.x + ((x / 8) * 1))
		{
			m_qualitySlider.UpdateAppearance(m_posQuality[3]);
			m_qualitySlider.knob.SetPosition(m_posQuality[3]);
			m_iQuality = 3;
			UpdateAll(m_posQuality[3]);
		}
		else if (pos.x <= transPos.x + (x / 2) - ((x / 8) * 3) && pos.x > transPos.x + ((x / 8) * -1))
		{
			m_qualitySlider.UpdateAppearance(m_posQuality[2]);
			m_qualitySlider.knob.SetPosition(m_posQuality[2]);
			m_iQuality = 2;
			UpdateAll(m_posQuality[2]);
		}
		else if (pos.x <= transPos.x - (x / 2) + ((x / 8) * 3) && pos.x > transPos.x - (x / 2) + ((x / 8) * 1))
		{
			m_qualitySlider.UpdateAppearance(m_posQuality[1]);
			m_qualitySlider.knob.SetPosition(m_posQuality[1]);
			m_iQuality = 1;
			UpdateAll(m_posQuality[1]);
		}
		else if (pos.x >= transPos.x - (x / 2) && pos.x < transPos.x - (x / 2) + ((x / 8) * 1))
		{
			m_qualitySlider.UpdateAppearance(m_posQuality[0]);
			m_qualitySlider.knob.SetPosition(m_posQuality[0]);
			m_iQuality = 0;
			UpdateAll(m_posQuality[0]);
		}
		else if (pos.x < transPos.x - (x / 2) + ((x / 8) * 1))
		{
			// Points left of the slider still snap to level 0.
			m_qualitySlider.UpdateAppearance(m_posQuality[0]);
			m_qualitySlider.knob.SetPosition(m_posQuality[0]);
			m_iQuality = 0;
			UpdateAll(m_posQuality[0]);
		}
		else if (pos.x > transPos.x + ((x / 8) * 3))
		{
			// Points right of the slider still snap to level 4.
			m_qualitySlider.UpdateAppearance(m_posQuality[4]);
			m_qualitySlider.knob.SetPosition(m_posQuality[4]);
			m_iQuality = 4;
			UpdateAll(m_posQuality[4]);
		}
	}
	/// <summary>
	/// Applies a quality preset to the pending option indexes and their button labels. The
	/// comparison is exact, so the argument must be one of the m_posQuality entries, which
	/// QualityPos always passes. Screen mode, resolution, anti-aliasing and vsync are left
	/// unchanged.
	/// </summary>
	public void UpdateAll(float vaule)
	{
		if(vaule == m_posQuality[0])
		{
			m_materialBtn.Text = m_material[0];
			m_iMaterial = 0;
			m_shadowBtn.Text = m_shadow[0];
			m_iShadow = 0;
			m_viewBtn.Text = m_view[0];
			m_iView = 0;
			m_particleBtn.Text = m_particle[0];
			m_iParticle = 0;
			m_environmentBtn.Text = m_environment[0];
			m_iEnvironment = 0;
			m_liquidBtn.Text = m_liquid[0];
			m_iLiquid = 0;
			m_ssaoBtn.Text = m_ssao[0];
			m_iSsao = 0;
		}
		// Preset table by stop: 0 puts every option at 0; 0.25 puts options at 1 with SSAO 0; 0.5
		// at 2 with SSAO 1; 0.75 at 3 with liquid 2 and SSAO 2; 1.0 sets material 3, liquid 3,
		// SSAO 2 and the rest 4.
		if(vaule == m_posQuality[1])
		{
			m_materialBtn.Text = m_material[1];
			m_iMaterial = 1;
			m_shadowBtn.Text = m_shadow[1];
			m_iShadow = 1;
			m_viewBtn.Text = m_view[1];
			m_iView = 1;
			m_particleBtn.Text = m_particle[1];
			m_iParticle = 1;
			m_environmentBtn.Text = m_environment[1];
			m_iEnvironment = 1;
			m_liquidBtn.Text = m_liquid[1];
			m_iLiquid = 1;
			m_ssaoBtn.Text = m_ssao[0];
			m_iSsao = 0;
		}
		if(vaule == m_posQuality[2])
		{
			m_materialBtn.Text = m_material[2];
			m_iMaterial = 2;
			m_shadowBtn.Text = m_shadow[2];
			m_iShadow = 2;
			m_viewBtn.Text = m_view[2];
			m_iView = 2;
			m_particleBtn.Text = m_particle[2];
			m_iParticle = 2;
			m_environmentBtn.Text = m_environment[2];
			m_iEnvironment = 2;
			m_liquidBtn.Text = m_liquid[2];
			m_iLiquid = 2;
			m_ssaoBtn.Text = m_ssao[1];
			m_iSsao = 1;
		}
		if(vaule == m_posQuality[3])
		{
			m_materialBtn.Text = m_material[3];
			m_iMaterial = 3;
			m_shadowBtn.Text = m_shadow[3];
			m_iShadow = 3;
			m_viewBtn.Text = m_view[3];
			m_iView = 3;
			m_particleBtn.Text = m_particle[3];
			m_iParticle = 3;
			m_environmentBtn.Text = m_environment[3];
			m_iEnvironment = 3;
			m_liquidBtn.Text = m_liquid[2];
			m_iLiquid = 2;
			m_ssaoBtn.Text = m_ssao[2];
			m_iSsao = 2;
		}
		if(vaule == m_posQuality[4])
		{
			m_materialBtn.Text = m_material[3];
			m_iMaterial = 3;
			m_shadowBtn.Text = m_shadow[4];
			m_iShadow = 4;
			m_viewBtn.Text = m_view[4];
			m_iView = 4;
			m_particleBtn.Text = m_particle[4];
			m_iParticle = 4;
			m_environmentBtn.Text = m_environment[4];
			m_iEnvironment = 4;
			m_liquidBtn.Text = m_liquid[3];
			m_iLiquid = 3;
			m_ssaoBtn.Text = m_ssao[2];
			m_iSsao = 2;
		}
	}
	/// <summary>
	/// On tap, applies all pending display choices to SystemSetting, refreshes the memory and frame
	/// rate text, schedules a reposition and persists the settings.
	/// </summary>
	private void OnCallBackResSave(ref POINTER_INFO pt)
	{
		POINTER_INFO.INPUT_EVENT evt = pt.evt;
		if (evt != POINTER_INFO.INPUT_EVENT.TAP)
		{
			return;
		}
		HideScroll();
		// Every setter receives its pending value even when the user changed nothing, so saving an
		// unchanged panel re-applies the stored settings.
		SystemSetting.SetResolution(m_iResolution);
		SystemSetting.SetFullScreen(m_iMode);
		SystemSetting.QualitySetting(m_iQuality);
		SystemSetting.SetTerrainLevel(m_iEnvironment);
		SystemSetting.SetViewDistance(m_iView);
		SystemSetting.SetSSAO(m_iSsao);
		SystemSetting.SetParticles(m_iParticle);
		SystemSetting.SetWaterLevel(m_iLiquid);
		SystemSetting.SetShadowResolution(m_iShadow);
		SystemSetting.SetTextureQuality(m_iMaterial);
		SystemSetting.SetVSyncCount(m_iApeak);
		SystemSetting.SetAntiAliasing(m_iAntibacterial);
		m_resource.Text = SystemSetting.ShowMemoryUsed();
		m_updateBtn.Text = SystemSetting.GetFrameRate().ToString();
		// The coroutine repositions one fixed update later, while SaveSystemSetting runs right
		// now, before that.
		StartCoroutine(ResolutionList());
		SystemSetting.SaveSystemSetting();
		EZGUIManager.SetSoundEx(5019, EZGUIManager._aButtoFiveClick);
	}
	/// <summary>
	/// Asks before resetting the display settings by showing and revealing the reset box. All key
	/// groups are masked while it is open, and every way of closing it sets the mask back to All.
	/// </summary>
	private void OnCallBackResDefault(ref POINTER_INFO pt)
	{
		POINTER_INFO.INPUT_EVENT evt = pt.evt;
		if (evt != POINTER_INFO.INPUT_EVENT.TAP)
		{
			return;
		}
		HideScroll();
		m_resMessageBox.SetActiveRecursively(true);
		EZGUIManager.SetSoundEx(5027, EZGUIManager._aTiShiKuang);
		KeyManager.KeyGroupMask = KeyManager.eKeyGroupMask.None;
		m_resMessageBox.GetComponent<UIBistateInteractivePanel>().Reveal();
	}
	/// <summary>
	/// The same confirmation step for resetting the sound settings.
	/// </summary>
	private void OnCallBackSoundDefault(ref POINTER_INFO pt)
	{
		POINTER_INFO.INPUT_EVENT evt = pt.evt;
		if (evt != POINTER_INFO.INPUT_EVENT.TAP)
		{
			return;
		}
		m_soundMessageBox.SetActiveRecursively(true);
		EZGUIManager.SetSoundEx(5027, EZGUIManager._aTiShiKuang);
		KeyManager.KeyGroupMask = KeyManager.eKeyGroupMask.None;
		m_soundMessageBox.GetComponent<UIBistateInteractivePanel>().Reveal();
	}
	/// <summary>
	/// Resets the display settings with ReSetAll(0) and reloads the panel from them. UpdateList
	/// closes the reset box and restores the key groups, and with main set to true it leaves
	/// repositioning to the coroutine.
	/// </summary>
	private void OnCallBackResYes(ref POINTER_INFO pt)
	{
		POINTER_INFO.INPUT_EVENT evt = pt.evt;
		if (evt != POINTER_INFO.INPUT_EVENT.TAP)
		{
			return;
		}
		SystemSetting.ReSetAll(0);
		UpdateList(SystemTag.RES, true);
		StartCoroutine(ResolutionList());
		EZGUIManager.SetSoundEx(5019, EZGUIManager._aButtoFiveClick);
	}
	/// <summary>
	/// Resets the sound settings with ReSetAll(1) and reloads the sound panel, which also closes
	/// its box and restores the key groups.
	/// </summary>
	private void OnCallBackSoundYes(ref POINTER_INFO pt)
	{
		POINTER_INFO.INPUT_EVENT evt = pt.evt;
		if (evt != POINTER_INFO.INPUT_EVENT.TAP)
		{
			return;
		}
		SystemSetting.ReSetAll(1);
		UpdateList(SystemTag.SOUND, false);
		EZGUIManager.SetSoundEx(5019, EZGUIManager._aButtoFiveClick);
	}
	/// <summary>
	/// Confirms an overwrite: saves into the slot remembered by OnCallSelect, then restores the key
	/// groups and closes the box.
	/// </summary>
	private void OnCallBackSaveYes(ref POINTER_INFO pt)
	{
		POINTER_INFO.INPUT_EVENT evt = pt.evt;
		if (evt != POINTER_INFO.INPUT_EVENT.TAP)
		{
			return;
		}
		SaveDate(m_savePtEv, m_saveIndex);
		KeyManager.KeyGroupMask = KeyManager.eKeyGroupMask.All;
		m_saveMessageBox.SetActiveRecursively(false);
		m_saveMessageBox.GetComponent<UIBistateInteractivePanel>().Hide();
		EZGUIManager.SetSoundEx(5019, EZGUIManager._aButtoFiveClick);
	}
	/// <summary>
	/// Confirms a load. The box is closed and the key groups restored before LoadDate runs, so
	/// input is back to normal whether or not the load succeeds.
	/// </summary>
	private void OnCallBackLoadYes(ref POINTER_INFO pt)
	{
		POINTER_INFO.INPUT_EVENT evt = pt.evt;
		if (evt != POINTER_INFO.INPUT_EVENT.TAP)
		{
			return;
		}
		KeyManager.KeyGroupMask = KeyManager.eKeyGroupMask.All;
		m_loadMessageBox.SetActiveRecursively(false);
		m_loadMessageBox.GetComponent<UIBistateInteractivePanel>().Hide();
		EZGUIManager.SetSoundEx(5019, EZGUIManager._aButtoFiveClick);
		LoadDate(m_loadPtEv);
	}
	/// <summary>
	/// Cancels every confirm box that is open, not just the first. For each one it restores the key
	/// groups, starts its Hide, and deactivates it 0.2 seconds later through TimeOutManager instead
	/// of at once.
	/// </summary>
	private void OnCallBackMessageNo(ref POINTER_INFO pt)
	{
		POINTER_INFO.INPUT_EVENT evt = pt.evt;
		if (evt != POINTER_INFO.INPUT_EVENT.TAP)
		{
			return;
		}
		if (m_soundMessageBox.active == true)
		{
			KeyManager.KeyGroupMask = KeyManager.eKeyGroupMask.All;
			m_soundMessageBox.GetComponent<UIBistateInteractivePanel>().Hide();
			TimeOutManager.SetTimeOut(Main.Instance.transform, 0.2f, m_soundMessageBox.SetActiveRecursively, false);
		}
		if (m_resMessageBox.active == true)
		{
			KeyManager.KeyGroupMask = KeyManager.eKeyGroupMask.All;
			m_resMessageBox.GetComponent<UIBistateInteractivePanel>().Hide();
			TimeOutManager.SetTimeOut(Main.Instance.transform, 0.2f, m_resMessageBox.SetActiveRecursively, false);
		}
		if (m_loadMessageBox.active == true)
		{
			KeyManager.KeyGroupMask = KeyManager.eKeyGroupMask.All;
			m_loadMessageBox.GetComponent<UIBistateInteractivePanel>().Hide();
			TimeOutManager.SetTimeOut(Main.Instance.transform, 0.2f, m_loadMessageBox.SetActiveRecursively, false);
		}
		if (m_saveMessageBox.active == true)
		{
			KeyManager.KeyGroupMask = KeyManager.eKeyGroupMask.All;
			m_saveMessageBox.GetComponent<UIBistateInteractivePanel>().Hide();
			TimeOutManager.SetTimeOut(Main.Instance.transform, 0.2f, m_saveMessageBox.SetActiveRecursively, false);
		}
		EZGUIManager.SetSoundEx(5019, EZGUIManager._aButtoFiveClick);
	}
	/// <summary>
	/// Reads the toggle's state after the tap, taking state index 1 as muted and anything else as
	/// unmuted. The flag is written to SystemSetting, the slider is updated through SoundState, and
	/// LandPlane.m_bDoChange is set.
	/// </summary>
	public void OnCallBackGameSound(ref POINTER_INFO pt)
	{
		POINTER_INFO.INPUT_EVENT evt = pt.evt;
		if (evt != POINTER_INFO.INPUT_EVENT.TAP)
		{
			return;
		}
		if (m_gameVolumeToggle.curStateIndex == 1)
		{
			m_bGameVolume = true;
		}
		else
		{
			m_bGameVolume = false;
		}
		SystemSetting.SetGameSoundMute(m_bGameVolume);
		SoundState(1);
		EZGUIManager.SetSoundEx(5011, EZGUIManager._aGou);
		LandPlane.m_bDoChange = true;
	}
	/// <summary>
	/// Same as the game toggle but for background sound, using SoundState(0).
	/// </summary>
	public void OnCallBackBgSound(ref POINTER_INFO pt)
    {
		POINTER_INFO.INPUT_EVENT evt = pt.evt;
		if (evt != POINTER_INFO.INPUT_EVENT.TAP)
		{
			return;
		}
		if (m_backgroundVolumeToggle.curStateIndex == 1)
		{
			m_bBackgroundVolume = true;
		}
		else
		{
			m_bBackgroundVolume = false;
		}
		SystemSetting.SetBgSoundMute(m_bBackgroundVolume);
		SoundState(0);
		EZGUIManager.SetSoundEx(5011, EZGUIManager._aGou);
		LandPlane.m_bDoChange = true;
    }
    /// <summary>
    /// Same as the game toggle but for voice, using SoundState(2).
    /// </summary>
    public void OnCallBackVoiceSound(ref POINTER_INFO pt)
    {
		POINTER_INFO.INPUT_EVENT evt = pt.evt;
		if (evt != POINTER_INFO.INPUT_EVENT.TAP)
		{
			return;
		}
		if (m_dubTabToggle.curStateIndex == 1)
		{
			m_bDubVolume = true;
		}
		else
		{
			m_bDubVolume = false;
		}
		SystemSetting.SetDubSoundMute(m_bDubVolume);
		SoundState(2);
		EZGUIManager.SetSoundEx(5011, EZGUIManager._aGou);
		LandPlane.m_bDoChange = true;
    }
	/// <summary>
	/// Moves the background volume slider to the stop under the pointer for tap, drag, move and
	/// press events. Input is ignored while background sound is muted, or before Show has found the
	/// UI camera.
	/// </summary>
	public void OnCallBackBJSlider(ref POINTER_INFO pt)
	{
		switch (pt.evt)
		{
			case POINTER_INFO.INPUT_EVENT.TAP:
				if (_uiCam != null && m_bBackgroundVolume == false)
            	{
					Vector3 transPos1 = _uiCam.transform.InverseTransformPoint(pt.hitInfo.point);
					soundPos(transPos1, m_backgroundVolumeSlider.transform.position, m_backgroundVolumeSlider.width, m_backgroundVolumeSlider, "背景");
				}
				break;
			case POINTER_INFO.INPUT_EVENT.DRAG:
				if (_uiCam != null && m_bBackgroundVolume == false)
            	{
					Vector3 transPos2 = _uiCam.transform.InverseTransformPoint(pt.hitInfo.point);
					soundPos(transPos2, m_backgroundVolumeSlider.transform.position, m_backgroundVolumeSlider.width, m_backgroundVolumeSlider, "背景");
				}
				break;
			case POINTER_INFO.INPUT_EVENT.MOVE:
				if (_uiCam != null && m_bBackgroundVolume == false)
            	{
					Vector3 transPos3 = _uiCam.transform.InverseTransformPoint(pt.hitInfo.point);
					soundPos(transPos3, m_backgroundVolumeSlider.transform.position, m_backgroundVolumeSlider.width, m_backgroundVolumeSlider, "背景");
				}
				break;
			case POINTER_INFO.INPUT_EVENT.PRESS:
				if (_uiCam != null && m_bBackgroundVolume == false)
            	{
					Vector3 transPos4 = _uiCam.transform.InverseTransformPoint(pt.hitInfo.point);
					soundPos(transPos4, m_backgroundVolumeSlider.transform.position, m_backgroundVolumeSlider.width, m_backgroundVolumeSlider, "背景");
				}
				break;
		}
	}
	/// <summary>
	/// Same as the background slider but for game volume, with the game mute flag as the guard.
	/// </summary>
	public void OnCallBackGameSlider(ref POINTER_INFO pt)
	{
		switch (pt.evt)
		{
			case POINTER_INFO.INPUT_EVENT.TAP:
				if (_uiCam != null && m_bGameVolume == false)
            	{
					Vector3 transPos1 = _uiCam.transform.InverseTransformPoint(pt.hitInfo.point);
					soundPos(transPos1, m_gameVolumeSlider.transform.position, m_gameVolumeSlider.width, m_gameVolumeSlider, "游戏");
				}
				break;
			case POINTER_INFO.INPUT_EVENT.DRAG:
				if (_uiCam != null && m_bGameVolume == false)
            	{
					Vector3 transPos2 = _uiCam.transform.InverseTransformPoint(pt.hitInfo.point);
					soundPos(transPos2, m_gameVolumeSlider.transform.position, m_gameVolumeSlider.width, m_gameVolumeSlider, "游戏");
				}
				break;
			case POINTER_INFO.INPUT_EVENT.MOVE:
				if (_uiCam != null && m_bGameVolume == false)
            	{
					Vector3 transPos3 = _uiCam.transform.InverseTransformPoint(pt.hitInfo.point);
					soundPos(transPos3, m_gameVolumeSlider.transform.position, m_gameVolumeSlider.width, m_gameVolumeSlider, "游戏");
				}
				break;
			case POINTER_INFO.INPUT_EVENT.PRESS:
				if (_uiCam != null && m_bGameVolume == false)
            	{
					Vector3 transPos4 = _uiCam.transform.InverseTransformPoint(pt.hitInfo.point);
					soundPos(transPos4, m_gameVolumeSlider.transform.position, m_gameVolumeSlider.width, m_gameVolumeSlider, "游戏");
				}
				break;
		}
	}
	/// <summary>
	/// Same as the background slider but for voice volume, with the voice mute flag as the guard.
	/// </summary>
	public void OnCallBackAudioSlider(ref POINTER_INFO pt)
	{
		switch (pt.evt)
		{
			case POINTER_INFO.INPUT_EVENT.TAP:
				if (_uiCam != null && m_bDubVolume == false)
            	{
					Vector3 transPos1 = _uiCam.transform.InverseTransformPoint(pt.hitInfo.point);
					soundPos(transPos1, m_dubVolumeSlider.transform.position, m_dubVolumeSlider.width, m_dubVolumeSlider, "配音");
				}
				break;
			case POINTER_INFO.INPUT_EVENT.DRAG:
				if (_uiCam != null && m_bDubVolume == false)
            	{
					Vector3 transPos2 = _uiCam.transform.InverseTransformPoint(pt.hitInfo.point);
					soundPos(transPos2, m_dubVolumeSlider.transform.position, m_dubVolumeSlider.width, m_dubVolumeSlider, "配音");
				}
				break;
			case POINTER_INFO.INPUT_EVENT.MOVE:
				if (_uiCam != null && m_bDubVolume == false)
            	{
					Vector3 transPos3 = _uiCam.transform.InverseTransformPoint(pt.hitInfo.point);
					soundPos(transPos3, m_dubVolumeSlider.transform.position, m_dubVolumeSlider.width, m_dubVolumeSlider, "配音");
				}
				break;
			case POINTER_INFO.INPUT_EVENT.PRESS:
				if (_uiCam != null && m_bDubVolume == false)
            	{
					Vector3 transPos4 = _uiCam.transform.InverseTransformPoint(pt.hitInfo.point);
					soundPos(transPos4, m_dubVolumeSlider.transform.position, m_dubVolumeSlider.width, m_dubVolumeSlider, "配音");
				}
				break;
		}
	}
	/// <summary>
	/// Snaps a volume slider to one of eleven stops and stores the value immediately, choosing the
	/// setter by the type string the callback passed. Bands are twentieths of the slider width x
	/// around its centre. With centre 0 and x 20: above 9 up to 10 gives 1.0, above 7 up to 9 gives
	/// 0.9, then 0.8, 0.7 and 0.6 down to above 1, and 0.5 for above -1 up to 1. Below that the
	/// value falls by 0.1 every 2 units, reaching 0.0 from -10 to -9. Outside the slider nothing
	/// changes.
	/// </summary>
	public void soundPos(Vector3 pos, Vector3 transPos, float x, UISlider slider, string type)
	{
		if (pos.x <= transPos.x + (x / 2) && pos.x > transPos.x + ((x / 20) * 9))
		{
			slider.UpdateAppearance(m_posSound[10]);
			slider.knob.SetPosition(m_posSound[10]);
			// A type string other than the three the callbacks pass still moves the slider and
			// sets LandPlane.m_bDoChange, but writes no setting.
			if (type == "背景")
			{
				SystemSetting.SetBgSoundValue(m_posSound[10]);
			}
			else if (type == "游戏")
			{
				SystemSetting.SetGameSoundValue(m_posSound[10]);
			}
			else if (type == "配音")
			{
				SystemSetting.SetDubSoundValue(m_posSound[10]);
			}
			// LandPlane.m_bDoChange is set after every stored change.
			LandPlane.m_bDoChange = true;
		}
		else if (pos.x <= transPos.x + (x / 2) - ((x / 20) * 1) && pos.x > transPos.x + ((x / 20) * 7))
		{
			slider.UpdateAppearance(m_posSound[9]);
			slider.knob.SetPosition(m_posSound[9]);
			if (type == "背景")
			{
				SystemSetting.SetBgSoundValue(m_posSound[9]);
			}
			else if (type == "游戏")
			{
				SystemSetting.SetGameSoundValue(m_posSound[9]);
			}
			else if (type == "配音")
			{
				SystemSetting.SetDubSoundValue(m_posSound[9]);
			}
			LandPlane.m_bDoChange = true;
		}
		else if (pos.x <= transPos.x + (x / 2) - ((x / 20) * 3) && pos.x > transPos.x + ((x / 20) * 5))
		{
			slider.UpdateAppearance(m_posSound[8]);
			slider.knob.SetPosition(m_posSound[8]);
			if (type == "背景")
			{
				SystemSetting.SetBgSoundValue(m_posSound[8]);
			}
			else if (type == "游戏")
			{
				SystemSetting.SetGameSoundValue(m_posSound[8]);
			}
			else if (type == "配音")
			{
				SystemSetting.SetDubSoundValue(m_posSound[8]);
			}
			LandPlane.m_bDoChange = true;
		}
		else if (pos.x <= transPos.x + (x / 2) - ((x / 20) * 5) && pos.x > transPos.x + ((x / 20) * 3))
		{
			slider.UpdateAppearance(m_posSound[7]);
			slider.knob.SetPosition(m_posSound[7]);
			if (type == "背景")
			{
				SystemSetting.SetBgSoundValue(m_posSound[7]);
			}
			else if (type == "游戏")
			{
				SystemSetting.SetGameSoundValue(m_posSound[7]);
			}
			else if (type == "配音")
			{
				SystemSetting.SetDubSoundValue(m_posSound[7]);
			}
			LandPlane.m_bDoChange = true;
		}
		else if (pos.x <= transPos.x + (x / 2) - ((x / 20) * 3) && pos.x > transPos.x + ((x / 20) * 1))
		{
			// Earlier branches already took every point above 3, so this band in effect covers
			// above 1 up to 3 and gives 0.6.
			slider.UpdateAppearance(m_posSound[6]);
			slider.knob.SetPosition(m_posSound[6]);
			if (type == "背景")
			{
				SystemSetting.SetBgSoundValue(m_posSound[6]);
			}
			else if (type == "游戏")
			{
				SystemSetting.SetGameSoundValue(m_posSound[6]);
			}
			else if (type == "配音")
			{
				SystemSetting.SetDubSoundValue(m_posSound[6]);
			}
			LandPlane.m_bDoChange = true;
		}
		else if (pos.x <= transPos.x + ((x / 20) * 1) && pos.x > transPos.x - ((x / 20) * 1))
		{
			slider.UpdateAppearance(m_posSound[5]);
			slider.knob.SetPosition(m_posSound[5]);
			if (type == "背景")
			{
				SystemSetting.SetBgSoundValue(m_posSound[5]);
			}
			else if (type == "游戏")
			{
				SystemSetting.SetGameSoundValue(m_posSound[5]);
			}
			else if (type == "配音")
			{
				SystemSetting.SetDubSoundValue(m_posSound[5]);
			}
			LandPlane.m_bDoChange = true;
		}
		else if (pos.x <= transPos.x - ((x / 20) * 1) && pos.x > transPos.x - ((x / 20) * 3))
		{
			slider.UpdateAppearance(m_posSound[4]);
			slider.knob.SetPosition(m_posSound[4]);
			if (type == "背景")
			{
				SystemSetting.SetBgSoundValue(m_posSound[4]);
			}
			else if (type == "游戏")
			{
				SystemSetting.SetGameSoundValue(m_posSound[4]);
			}
			else if (type == "配音")
			{
				SystemSetting.SetDubSoundValue(m_posSound[4]);
			}
			LandPlane.m_bDoChange = true;
		}
		else if (pos.x <= transPos.x - ((x / 20) * 3) && pos.x > transPos.x - ((x / 20) * 5))
		{
			slider.UpdateAppearance(m_posSound[3]);
			slider.knob.SetPosition(m_posSound[3]);
			if (type == "背景")
			{
				SystemSetting.SetBgSoundValue(m_posSound[3]);
			}
			else if (type == "游戏")
			{
				SystemSetting.SetGameSoundValue(m_posSound[3]);
			}
			else if (type == "配音")
			{
				SystemSetting.SetDubSoundValue(m_posSound[3]);
			}
			LandPlane.m_bDoChange = true;
		}
		else if (pos.x <= transPos.x - ((x / 20) * 5) && pos.x > transPos.x - ((x / 20) * 7))
		{
			slider.UpdateAppearance(m_posSound[2]);
			slider.knob.SetPosition(m_posSound[2]);
			if (type == "背景")
			{
				SystemSetting.SetBgSoundValue(m_posSound[2]);
			}
			else if (type == "游戏")
			{
				SystemSetting.SetGameSoundValue(m_posSound[2]);
			}
			else if (type == "配音")
			{
				SystemSetting.SetDubSoundValue(m_posSound[2]);
			}
			LandPlane.m_bDoChange = true;
		}
		else if (pos.x <= transPos.x - ((x / 20) * 7) && pos.x > transPos.x - ((x / 20) * 9))
		{
			slider.UpdateAppearance(m_posSound[1]);
			slider.knob.SetPosition(m_posSound[1]);
			if (type == "背景")
			{
				SystemSetting.SetBgSoundValue(m_posSound[1]);
			}
			else if (type == "游戏")
			{
				SystemSetting.SetGameSoundValue(m_posSound[1]);
			}
			else if (type == "配音")
			{
				SystemSetting.SetDubSoundValue(m_posSound[1]);
			}
			LandPlane.m_bDoChange = true;
		}
		else if (pos.x >= transPos.x - (x / 2) && pos.x <= transPos.x - ((x / 20) * 9))
		{
			// The leftmost band includes both slider edges at -x/2 and -9x/20, so a point exactly
			// on the slider's left end stores 0.0.
			slider.UpdateAppearance(m_posSound[0]);
			slider.knob.SetPosition(m_posSound[0]);
			if (type == "背景")
			{
				SystemSetting.SetBgSoundValue(m_posSound[0]);
			}
			else if (type == "游戏")
			{
				SystemSetting.SetGameSoundValue(m_posSound[0]);
			}
			else if (type == "配音")
			{
				SystemSetting.SetDubSoundValue(m_posSound[0]);
			}
			LandPlane.m_bDoChange = true;
		}
	}
	/// <summary>
	/// Leaves for the landing scene through SceneManager.LoadLanding; this button opens no
	/// confirmation box first.
	/// </summary>
	private void OnCallBackExitYes(ref POINTER_INFO pt)
	{
		POINTER_INFO.INPUT_EVENT evt = pt.evt;
		if (evt != POINTER_INFO.INPUT_EVENT.TAP)
		{
			return;
		}
		SceneManager.LoadLanding();
	}
	/// <summary>
	/// Rebinds every SpriteText under root to its camera and reassigns its text, then repeats the
	/// walk for each direct child. It also resets all 27 m_panelText flags to true, so each key can
	/// trigger ResetText once more.
	/// </summary>
	public void SetChildrenText(Transform root)
	{
		for (int key = 0; key < 27; key++)
		{
			if (!m_panelText.ContainsKey(key))
			{
				m_panelText.Add(key, true);
			}
			else
			{
				m_panelText[key] = true;
			}
		}
		// The true argument includes inactive children, so hidden panels are refreshed too.
		Component[] components = root.GetComponentsInChildren(typeof(SpriteText), true);
		if (components != null)
		{
			foreach (SpriteText comp in components)
			{
				string str = comp.Text;
				// Empty text is left as it is; non-empty text is read before SetCamera and written
				// back after it.
				if (string.IsNullOrEmpty(str))
				{
					comp.SetCamera();
				}
				else
				{
					comp.SetCamera();
					comp.Text = str;
				}
			}
		}
		// Recurses into each direct child, so components in nested subtrees are reached again
		// through their own root.
		foreach (Transform child in root)
		{
			Transform child1 = root.FindChild(child.name);
			if (child1 != null)
			{
				SetChildrenText(child1);
			}
		}
	}
	/// <summary>
	/// Same walk for UIButton: recalculates pixel-to-UV mapping and rebinds the camera for every
	/// button under root, inactive ones included. All 27 m_panelButton flags are set to true.
	/// </summary>
	public void SetChildrenButton(Transform root)
	{
		for (int key = 0; key < 27; key++)
		{
			if (!m_panelButton.ContainsKey(key))
			{
				m_panelButton.Add(key, true);
			}
			else
			{
				m_panelButton[key] = true;
			}
		}
		Component[] buttons = root.GetComponentsInChildren(typeof(UIButton), true);
		if (buttons != null)
		{
			foreach (UIButton button in buttons)
			{
				button.CalcPixelToUV();
				button.SetCamera();
			}
		}
		foreach (Transform child in root)
		{
			Transform child1 = root.FindChild(child.name);
			if (child1 != null)
			{
				SetChildrenButton(child1);
			}
		}
	}
	/// <summary>
	/// Places the menu root in the middle of the ESC child layer, puts the Left column at the right
	/// anchor with fixed offsets, then places the panel for the tag. NONE only logs. RES also
	/// re-lays out several other GUIs and rebinds their controls to the camera.
	/// </summary>
	public void AdjustPosition(SystemTag tag, bool main)
	{
		if (m_systemObject == null)
		{
			return;
		}
		m_systemObject.transform.position = Position(GUI_LAYER.UILAYER_ESC_CHILDPLANE, GUI_POS.UIPOS_MIDDLE, 0f, 0f);
		Transform child1 = m_systemObject.transform.FindChild("Left");
		if (child1 != null)
		{
			float x = child1.GetComponent<UIButton>().width;
			float y = child1.GetComponent<UIButton>().height;
			// Position with a layer and an anchor comes from the base class. The next line then
			// shifts the column by -7.6 in x, -0.07 in y and -1.4 in z.
			child1.position = Position(GUI_LAYER.UILAYER_ESC_CHILDPLANE, GUI_POS.UIPOS_RIGHT, x, y);
			child1.position = new Vector3(child1.position.x - 7.6f, child1.position.y - 0.07f, child1.position.z - 1.4f);
		}
		switch (tag)
		{
		case SystemTag.NONE:
			Logger.Log("Update SystemPanle Position!");
			break;
		case SystemTag.RES:
			// After a display change, the HUD GUIs are positioned again, and the menu's texts, the
			// player UI buttons and the equip and props buttons are rebound to the camera. They
			// are then laid out against the current screen rather than the earlier one.
			AdjustChild(child1, m_resObject);
			Singleton<EZGUIManager>.GetInstance().GetGUI<PlayerUIManager>().AdjustPosition();
			Singleton<EZGUIManager>.GetInstance().GetGUI<MonsterGUI>().AdjustPosition();
			Singleton<EZGUIManager>.GetInstance().GetGUI<BuffGUI>().AdjustPosition();
			Singleton<EZGUIManager>.GetInstance().GetGUI<HelpPlane>().AdjustPosition();
			Singleton<EZGUIManager>.GetInstance().GetGUI<MapName>().AdjustPosition();
			Singleton<EZGUIManager>.GetInstance().GetGUI<PlayerGUI>().AdjustPosition();
			Singleton<EZGUIManager>.GetInstance().GetGUI<SkillUIManager>().AdjustPosition();
			Singleton<EZGUIManager>.GetInstance().GetGUI<TaskTrackPlane>().AdjustPosition();
			SetChildrenText(m_systemObject.transform);
			Singleton<EZGUIManager>.GetInstance().GetGUI<PlayerUIManager>()._buttonItem.CalcPixelToUV();
			Singleton<EZGUIManager>.GetInstance().GetGUI<PlayerUIManager>()._buttonItem.SetCamera();
			Singleton<EZGUIManager>.GetInstance().GetGUI<PlayerUIManager>()._buttonCompound.CalcPixelToUV();
			Singleton<EZGUIManager>.GetInstance().GetGUI<PlayerUIManager>()._buttonCompound.SetCamera();
			Singleton<EZGUIManager>.GetInstance().GetGUI<PlayerUIManager>()._buttonNotes.CalcPixelToUV();
			Singleton<EZGUIManager>.GetInstance().GetGUI<PlayerUIManager>()._buttonNotes.SetCamera();
			Singleton<EZGUIManager>.GetInstance().GetGUI<PlayerUIManager>()._buttonProp.SetCamera();
			Singleton<EZGUIManager>.GetInstance().GetGUI<PlayerUIManager>()._buttonReturn.SetCamera();
			Singleton<EZGUIManager>.GetInstance().GetGUI<PlayerUIManager>()._buttonSpeciality.SetCamera();
			Singleton<EZGUIManager>.GetInstance().GetGUI<PlayerUIManager>()._buttonSystem.SetCamera();
			PlayerUIManager._buttonSkill.SetCamera();
			Singleton<EZGUIManager>.GetInstance().GetGUI<EquipPlane>().m_RightUI_Fabao.SetCamera();
			Singleton<EZGUIManager>.GetInstance().GetGUI<EquipPlane>().m_RightUI_Shiwu.SetCamera();
			Singleton<EZGUIManager>.GetInstance().GetGUI<EquipPlane>().m_RightUI_YiZhuo.SetCamera();
			Singleton<EZGUIManager>.GetInstance().GetGUI<PropsPlane>().m_UIBT_Dan.SetCamera();
			Singleton<EZGUIManager>.GetInstance().GetGUI<PropsPlane>().m_UIBT_Cai.SetCamera();
			Singleton<EZGUIManager>.GetInstance().GetGUI<PropsPlane>().m_UIBT_Ta.SetCamera();
			m_resSaveBtn.SetCamera();
			m_resDefaultBtn.SetCamera();
			m_soundDefaultBtn.SetCamera();
			break;
		case SystemTag.LOAD:
			AdjustChild(child1, m_loadObject);
			break;
		case SystemTag.SAVE:
			AdjustChild(child1, m_saveObject);
			break;
		case SystemTag.SOUND:
			AdjustChild(child1, m_soundObject);
			break;
		case SystemTag.EXIT:
			AdjustChild(child1, m_exitObject);
			break;
		}
	}
	/// <summary>
	/// Places one right-hand panel. The sound, exit and display panels sit at the middle anchor
	/// with fixed offsets and return early. The load and save panels are placed relative to the
	/// Left column and then fall through to the slot layout. trans is the Left column and is
	/// dereferenced only for load and save.
	/// </summary>
	private void AdjustChild(Transform trans, GameObject go)
	{
		if (go == m_soundObject)
		{
			float width = m_soundObject.GetComponent<UIButton>().width;
			float height = m_soundObject.GetComponent<UIButton>().height;
			m_soundObject.transform.position = Position(GUI_LAYER.UILAYER_ESC_CHILDPLANE, GUI_POS.UIPOS_MIDDLE, width, height);
			m_soundObject.transform.position  = new Vector3(m_soundObject.transform.position.x - 2f, m_soundObject.transform.position.y, m_soundObject.transform.position.z - 1f);
			// The sound confirm box sits 2.2 left of the sound panel and 5 lower in z.
			m_soundMessageBox.transform.position = new Vector3(m_soundObject.transform.position.x- 2.2f, m_soundObject.transform.position.y, m_soundObject.transform.position.z - 5f);
			return;
		}
		else if (go == m_exitObject)
		{
			float width = m_exitObject.GetComponent<UIButton>().width;
			float height = m_exitObject.GetComponent<UIButton>().height;
			m_exitObject.transform.position = Position(GUI_LAYER.UILAYER_ESC_CHILDPLANE, GUI_POS.UIPOS_MIDDLE, width, height);
			m_exitObject.transform.position  = new Vector3(m_exitObject.transform.position.x - 0.5f, m_exitObject.transform.position.y, m_exitObject.transform.position.z - 1f);
			return;
		}
		if (go == m_loadObject)
		{
			float width1 = m_loadObject.GetComponent<UIButton>().width;
			float height1 = m_loadObject.GetComponent<UIButton>().height;
			m_loadObject.transform.position = Position(GUI_LAYER.UILAYER_ESC_CHILDPLANE, GUI_POS.UIPOS_LEFT, width1, height1);
			m_loadObject.transform.position  = new Vector3(trans.position.x + width1 - 29.4f, m_loadObject.transform.position.y, m_loadObject.transform.position.z - 1);
		}
		else if (go == m_saveObject)
		{
			float width1 = m_saveObject.GetComponent<UIButton>().width;
			float height1 = m_saveObject.GetComponent<UIButton>().height;
			m_saveObject.transform.position = Position(GUI_LAYER.UILAYER_ESC_CHILDPLANE, GUI_POS.UIPOS_LEFT, width1, height1);
			m_saveObject.transform.position = new Vector3(trans.position.x + width1 - 29.4f, m_saveObject.transform.position.y, m_saveObject.transform.position.z - 1);
		}
		else if (go == m_resObject)
		{
			float width = m_resObject.GetComponent<UIButton>().width;
			float height = m_resObject.GetComponent<UIButton>().height;
			m_resObject.transform.position = Position(GUI_LAYER.UILAYER_ESC_CHILDPLANE, GUI_POS.UIPOS_MIDDLE, width, height);
			m_resObject.transform.position  = new Vector3(m_resObject.transform.position.x - 2f, m_resObject.transform.position.y, m_resObject.transform.position.z - 1f);
			m_resMessageBox.transform.position = new Vector3(m_resObject.transform.position.x, m_resObject.transform.position.y, m_resObject.transform.position.z - 5f);
			return;
		}
		// Slot layout for the load or save panel. Every slot path must exist, because the
		// Transforms are used without checks.
		Transform childIco1 = go.transform.FindChild("ItemChild_Save_1/Ico");
		Transform childIco2 = go.transform.FindChild("ItemChild_Save_2/Ico");
		Transform childIco3 = go.transform.FindChild("ItemChild_Save_3/Ico");
		Transform childIco4 = go.transform.FindChild("ItemChild_Save_4/Ico");
		Transform childIco5 = go.transform.FindChild("ItemChild_Save_Auto/Ico");
		childIco1.position = Position(GUI_LAYER.UILAYER_ESC_CHILDPLANE, GUI_POS.UIPOS_LEFT, childIco1.GetComponent<UIButton>().width, childIco1.GetComponent<UIButton>().height);
		// Each icon keeps the left-anchor x plus 1 but takes its y from its own slot root plus
		// 3.2, so the icons stay in their rows.
		childIco1.position = new Vector3(childIco1.position.x + 1f, childIco1.parent.position.y + 3.2f, childIco1.position.z - 5f);
		childIco2.position = Position(GUI_LAYER.UILAYER_ESC_CHILDPLANE, GUI_POS.UIPOS_LEFT, childIco2.GetComponent<UIButton>().width, childIco2.GetComponent<UIButton>().height);
		childIco2.position = new Vector3(childIco2.position.x + 1f, childIco2.parent.position.y + 3.2f, childIco2.position.z - 5f);
		childIco3.position = Position(GUI_LAYER.UILAYER_ESC_CHILDPLANE, GUI_POS.UIPOS_LEFT, childIco3.GetComponent<UIButton>().width, childIco3.GetComponent<UIButton>().height);
		childIco3.position = new Vector3(childIco3.position.x + 1f, childIco3.parent.position.y + 3.2f, childIco3.position.z - 5f);
		childIco4.position = Position(GUI_LAYER.UILAYER_ESC_CHILDPLANE, GUI_POS.UIPOS_LEFT, childIco4.GetComponent<UIButton>().width, childIco4.GetComponent<UIButton>().height);
		childIco4.position = new Vector3(childIco4.position.x + 1f, childIco4.parent.position.y + 3.2f, childIco4.position.z - 5f);
		childIco5.position = Position(GUI_LAYER.UILAYER_ESC_CHILDPLANE, GUI_POS.UIPOS_LEFT, childIco5.GetComponent<UIButton>().width, childIco5.GetComponent<UIButton>().height);
		childIco5.position = new Vector3(childIco5.position.x + 1f, childIco5.parent.position.y + 3.2f, childIco5.position.z - 5f);
		Transform childDate1 = go.transform.FindChild("ItemChild_Save_1/Date");
		Transform childDate2 = go.transform.FindChild("ItemChild_Save_2/Date");
		Transform childDate3 = go.transform.FindChild("ItemChild_Save_3/Date");
		Transform childDate4 = go.transform.FindChild("ItemChild_Save_4/Date");
		Transform childDate5 = go.transform.FindChild("ItemChild_Save_Auto/Date");
		// Date, map name and time of all five slots align to the first slot's icon x plus 3, which
		// gives one shared text column.
		childDate1.position = new Vector3(childIco1.position.x + 3f, childDate1.position.y, childDate1.position.z);
		childDate2.position = new Vector3(childIco1.position.x + 3f, childDate2.position.y, childDate2.position.z);
		childDate3.position = new Vector3(childIco1.position.x + 3f, childDate3.position.y, childDate3.position.z);
		childDate4.position = new Vector3(childIco1.position.x + 3f, childDate4.position.y, childDate4.position.z);
		childDate5.position = new Vector3(childIco1.position.x + 3f, childDate5.position.y, childDate5.position.z);
		Transform childMapName1 = go.transform.FindChild("ItemChild_Save_1/MapName");
		Transform childMapName2 = go.transform.FindChild("ItemChild_Save_2/MapName");
		Transform childMapName3 = go.transform.FindChild("ItemChild_Save_3/MapName");
		Transform childMapName4 = go.transform.FindChild("ItemChild_Save_4/MapName");
		Transform childMapName5 = go.transform.FindChild("ItemChild_Save_Auto/MapName");
		childMapName1.position = new Vector3(childIco1.position.x + 3f, childMapName1.position.y, childMapName1.position.z);
		childMapName2.position = new Vector3(childIco1.position.x + 3f, childMapName2.position.y, childMapName2.position.z);
		childMapName3.position = new Vector3(childIco1.position.x + 3f, childMapName3.position.y, childMapName3.position.z);
		childMapName4.position = new Vector3(childIco1.position.x + 3f, childMapName4.position.y, childMapName4.position.z);
		childMapName5.position = new Vector3(childIco1.position.x + 3f, childMapName5.position.y, childMapName5.position.z);
		Transform childTime1 = go.transform.FindChild("ItemChild_Save_1/Time");
		Transform childTime2 = go.transform.FindChild("ItemChild_Save_2/Time");
		Transform childTime3 = go.transform.FindChild("ItemChild_Save_3/Time");
		Transform childTime4 = go.transform.FindChild("ItemChild_Save_4/Time");
		Transform childTime5 = go.transform.FindChild("ItemChild_Save_Auto/Time");
		childTime1.position = new Vector3(childIco1.position.x + 3f, childTime1.position.y, childTime1.position.z);
		childTime2.position = new Vector3(childIco1.position.x + 3f, childTime2.position.y, childTime2.position.z);
		childTime3.position = new Vector3(childIco1.position.x + 3f, childTime3.position.y, childTime3.position.z);
		childTime4.position = new Vector3(childIco1.position.x + 3f, childTime4.position.y, childTime4.position.z);
		childTime5.position = new Vector3(childIco1.position.x + 3f, childTime5.position.y, childTime5.position.z);
		Transform childType1 = go.transform.FindChild("ItemChild_Save_1/Type");
		Transform childType2 = go.transform.FindChild("ItemChild_Save_2/Type");
		Transform childType3 = go.transform.FindChild("ItemChild_Save_3/Type");
		Transform childType4 = go.transform.FindChild("ItemChild_Save_4/Type");
		Transform childType5 = go.transform.FindChild("ItemChild_Save_Auto/Type");
		// Type labels align to the Left column's right edge plus 3.5.
		childType1.position = new Vector3(trans.position.x + trans.GetComponent<UIButton>().width + 3.5f, childType1.position.y, childType1.position.z);
		childType2.position = new Vector3(trans.position.x + trans.GetComponent<UIButton>().width + 3.5f, childType2.position.y, childType2.position.z);
		childType3.position = new Vector3(trans.position.x + trans.GetComponent<UIButton>().width + 3.5f, childType3.position.y, childType3.position.z);
		childType4.position = new Vector3(trans.position.x + trans.GetComponent<UIButton>().width + 3.5f, childType4.position.y, childType4.position.z);
		childType5.position = new Vector3(trans.position.x + trans.GetComponent<UIButton>().width + 3.5f, childType5.position.y, childType5.position.z);
		// Both confirm boxes are centred between the first icon and the first type label, plus
		// 1.1, whichever panel is being laid out. The load box copies the save box's x.
		m_saveMessageBox.transform.position = new Vector3((childIco1.position.x + childType1.position.x) / 2f + 1.1f, m_saveObject.transform.position.y, m_saveObject.transform.position.z - 5f);
		m_loadMessageBox.transform.position = new Vector3(m_saveMessageBox.transform.position.x, m_loadObject.transform.position.y, m_loadObject.transform.position.z - 5f);
		
	}
	/// <summary>
	/// Closes the first open dropdown found in this order; with at most one open at a time, that
	/// closes it. It runs before tab switches, quality slider input, display saves and reset
	/// prompts, and list items call it by name.
	/// </summary>
	private void HideScroll()
	{
		if (m_resTab.panelIsShowing == true)
		{
			m_resTab.panelIsShowing = false;
			m_resTab.DoPanelStuff();
		}
		else if (m_qualityTab.panelIsShowing == true)
		{
			m_qualityTab.panelIsShowing = false;
			m_qualityTab.DoPanelStuff();
		}
		else if (m_modeTab.panelIsShowing == true)
		{
			m_modeTab.panelIsShowing = false;
			m_modeTab.DoPanelStuff();
		}
		else if (m_apeakTab.panelIsShowing == true)
		{
			m_apeakTab.panelIsShowing = false;
			m_apeakTab.DoPanelStuff();
		}
		else if (m_materialTab.panelIsShowing == true)
		{
			m_materialTab.panelIsShowing = false;
			m_materialTab.DoPanelStuff();
		}
		else if (m_shadowTab.panelIsShowing == true)
		{
			m_shadowTab.panelIsShowing = false;
			m_shadowTab.DoPanelStuff();
		}
		else if (m_viewTab.panelIsShowing == true)
		{
			m_viewTab.panelIsShowing = false;
			m_viewTab.DoPanelStuff();
		}
		else if (m_particleTab.panelIsShowing == true)
		{
			m_particleTab.panelIsShowing = false;
			m_particleTab.DoPanelStuff();
		}
		else if (m_environmentTab.panelIsShowing == true)
		{
			m_environmentTab.panelIsShowing = false;
			m_environmentTab.DoPanelStuff();
		}
		else if (m_liquidTab.panelIsShowing == true)
		{
			m_liquidTab.panelIsShowing = false;
			m_liquidTab.DoPanelStuff();
		}
		else if (m_ssaoTab.panelIsShowing == true)
		{
			m_ssaoTab.panelIsShowing = false;
			m_ssaoTab.DoPanelStuff();
		}
	}
	/// <summary>
	/// Deactivates the root and re-applies the drill-state lock on the save and load tabs.
	/// </summary>
	public override void Hide()
	{
		if (m_systemObject.activeSelf == true)
		{
			m_systemObject.SetActive(false);
		}
		CheckDrillState();
	}
	/// <summary>
	/// Opens the menu on the save tab, or on the sound tab in drill state. It wires the panel
	/// controls on first use, resets the tab buttons and finds the UI camera. It then refreshes the
	/// slot displays from SDManager and disables the save slots' Item buttons when saving is not
	/// allowed.
	/// </summary>
	public override void Show()
	{
		if (m_systemObject.activeSelf != true)
		{
			m_systemObject.SetActive(true);
		}
		// AddInput sets m_resMessageBox, so a null value means this instance was never wired, even
		// if another instance has already cleared the static flag.
		if (m_bAddInput == true || m_resMessageBox == null)
		{
			AddInput();
			m_bAddInput = false;
		}
		// Every registered button, slot buttons included, starts enabled and normal before the
		// opening tab is marked.
		foreach (UIButton value in m_buttonList.Values)
		{
			value.controlIsEnabled = true;
			value.SetControlState(UIButton.CONTROL_STATE.NORMAL);
		}
		UIButton button;
		// The opening tab is shown active and disabled so tapping it again has no effect. In drill
		// state that tab is sound, and CheckDrillState then disables save and load.
		if (!Singleton<DrillSystem>.GetInstance().IsDrillState)
		{
			if(m_buttonList.TryGetValue(SystemTag.SAVE, out button))
			{
				button.SetControlState(UIButton.CONTROL_STATE.ACTIVE);
				button.controlIsEnabled = false;
			}
		}
		else
		{
			if(m_buttonList.TryGetValue(SystemTag.SOUND, out button))
			{
				button.SetControlState(UIButton.CONTROL_STATE.ACTIVE);
				button.controlIsEnabled = false;
			}
			CheckDrillState();
		}
		// Throws if no object is tagged UICam or if that object has no Camera component.
		_uiCam = GameObject.FindWithTag("UICam").GetComponent<Camera>();
		if (!Singleton<DrillSystem>.GetInstance().IsDrillState)
		{
			ChangeTag(SystemTag.SAVE);
		}
		else
		{
			ChangeTag(SystemTag.SOUND);
		}
		// NONE places the root and the Left column; ChangeTag above has already placed the panel
		// itself.
		AdjustPosition(SystemTag.NONE, false);
		// Runs after the tab change, so the save panel opens with current slot data.
		AddDate();
		// With saving blocked, every save-slot Item is disabled, and OnChildEZMessage keeps them
		// disabled on later taps.
		if (SaveLoadManager.IsCanMudalSave() == false)
		{
			foreach (SystemTag value in m_buttonList.Keys)
			{
				UIButton button1;
				if ((int)value >= 6 && (int)value <= 10 && m_buttonList.TryGetValue(value, out button1))
				{
					button1.transform.FindChild("Item").GetComponent<UIButton>().SetControlState(UIButton.CONTROL_STATE.DISABLED);
				}
			}
		}
	}
	/// <summary>
	/// Refreshes the texts under trans at most once per key until the flags are reset. With key 3
	/// flagged true, the first call runs SetChildrenText, which sets all 27 flags to true, and then
	/// clears key 3. A second ResetText(t, 3) does nothing, while every other key can still trigger
	/// once. A key that is missing or false does nothing.
	/// </summary>
	public void ResetText(Transform trans, int key)
	{
		bool flag;
		if (m_panelText != null && m_panelText.Count != 0 && m_panelText.ContainsKey(key))
		{
			if (m_panelText.TryGetValue(key, out flag) == true && flag == true)
			{
				SetChildrenText(trans);
				m_panelText [key] = false;
			}
		}
	}
	/// <summary>
	/// Same one-shot scheme for buttons, using m_panelButton and SetChildrenButton.
	/// </summary>
	public void ResetButton(Transform trans, int key)
	{
		bool flag;
		if (m_panelButton != null && m_panelButton.Count != 0 && m_panelButton.ContainsKey(key))
		{
			if (m_panelButton.TryGetValue(key, out flag) == true && flag == true)
			{
				SetChildrenButton(trans);
				m_panelButton [key] = false;
			}
		}
	}
	/// <summary>
	/// In drill state, disables the save and load tab buttons. Outside drill state nothing changes
	/// here, and re-enabling is left to the loops that reset all buttons.
	/// </summary>
	public void CheckDrillState()
	{
		if (Singleton<DrillSystem>.GetInstance().IsDrillState)
        {
        	UIButton button;
        	if(m_buttonList.TryGetValue(SystemTag.SAVE, out button))
			{
	            button.SetControlState(UIButton.CONTROL_STATE.DISABLED);
			}
        	if(m_buttonList.TryGetValue(SystemTag.LOAD, out button))
			{
	            button.SetControlState(UIButton.CONTROL_STATE.DISABLED);
			}
        }
	}
}
