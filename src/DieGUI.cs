/*
 * Runs the death screen. Init instantiates the "EZGUI/Die" prefab and wires its buttons: one
 * returns to the landing scene, and one opens a panel of five save slots that has confirm and
 * return buttons. Each slot tap reaches OnChildEZMessage with the slot's tag number as its key.
 * The tap highlights that slot and stores its SaveInfo in m_loadPtEv, and a later confirm tap (key
 * "0") loads that save through SaveLoadManager. Show and Hide toggle the panel and use objects
 * that Init finds, so Init must run first. Update counts deaths inside a 600-second window, and a
 * third death queues a help entry that AfterLoad shows.
 */
using UnityEngine;
using System.Collections.Generic;
using System;



public class DieGUI : GUIBase
{
    /// <summary>
    /// Paths, relative to the load panel, of the button inside each of the five slot containers.
    /// The first is the automatic slot and the other four are the numbered slots.
    /// </summary>
    public const string KEY_CHILD_LOAD_LISTAUTO = "ItemChild_Save_1/Item/Item";
    public const string KEY_CHILD_LOAD_LISTONE = "ItemChild_Save_2/Item/Item";
    public const string KEY_CHILD_LOAD_LISTTWO = "ItemChild_Save_3/Item/Item";
    public const string KEY_CHILD_LOAD_LISTTHREE = "ItemChild_Save_4/Item/Item";
    public const string KEY_CHILD_LOAD_LISTFOUR = "ItemChild_Save_5/Item/Item";

    /// <summary>
    /// Paths of the slot containers themselves. AddLoadData writes into their MapName, Ico and Date
    /// children.
    /// </summary>
    public const string KEY_CHILD_LOAD_AUTO = "ItemChild_Save_1";
    public const string KEY_CHILD_LOAD_ONE = "ItemChild_Save_2";
    public const string KEY_CHILD_LOAD_TWO = "ItemChild_Save_3";
    public const string KEY_CHILD_LOAD_THREE = "ItemChild_Save_4";
    public const string KEY_CHILD_LOAD_FOUR = "ItemChild_Save_5";
	
	/// <summary>
	/// Length in seconds of the window in which deaths are counted. Update restarts the window and
	/// clears the count each time it runs out.
	/// </summary>
	const float MaxLeftTime = 600f;
	
    public GameObject _cDiePanel;
    public UIBistateInteractivePanel _cPanel;
    public UIButton _bLand;
    public UIButton _bSave;
	
	/// <summary>
	/// Save-slot panel that sits over the death panel. It stays inactive until the Save button is
	/// tapped.
	/// </summary>
	private GameObject _LoadPlane;
    private AudioSource _audioClick;

    private UIButton m_loadItemAuto;
    private UIButton m_loadItemOne;
    private UIButton m_loadItemTwo;
    private UIButton m_loadItemThree;
    private UIButton m_loadItemFour;

    private UIButton _buttonReturn = null;
    private UIButton _buttonFixOn = null;

    private List<UIButton> m_buttonSound = new List<UIButton>();
    /// <summary>
    /// Maps each LOAD_CHILD tag to its slot button. The tag's integer value, as a string, is that
    /// button's message key.
    /// </summary>
    private Dictionary<SystemTag, UIButton> m_buttonList = new Dictionary<SystemTag, UIButton>();
    private Dictionary<SystemTag, SystemTag> m_systemTagList = new Dictionary<SystemTag, SystemTag>();
    /// <summary>
    /// Last SaveInfo known for each slot. AddLoadData compares it with the current one to decide
    /// whether the slot needs redrawing.
    /// </summary>
    private Dictionary<SystemTag, SaveInfo> m_saveInfo = new Dictionary<SystemTag, SaveInfo>();
    /// <summary>
    /// Slot container per LOAD_CHILD tag, using the same keys as m_saveInfo so the two can be
    /// paired.
    /// </summary>
    private Dictionary<SystemTag, GameObject> m_prefabList = new Dictionary<SystemTag, GameObject>();
    private Dictionary<int, UIButton> _goList = new Dictionary<int, UIButton>();

    private AudioSource m_click;
    private GameObject m_loadItemOnePrefab;
    private GameObject m_loadItemTwoPrefab;
    private GameObject m_loadItemThreePrefab;
    private GameObject m_loadItemFourPrefab;
    private GameObject m_loadItemAutoPrefab;

    /// <summary>
    /// Key of the previous tap. It starts as a string that no numeric key equals, so the first tap
    /// always counts as a new key.
    /// </summary>
    private string fLastKey = "nokey";
    private bool _bDL = false;
    private string _str = string.Empty;
    private POINTER_INFO _ptCmd;
    /// <summary>
    /// Pointer info of the last tapped slot, carrying that slot's SaveInfo in targetObj.Data. A
    /// confirm tap loads from it.
    /// </summary>
    protected POINTER_INFO m_loadPtEv = new POINTER_INFO();

    /// <summary>
    /// DieCount holds deaths since the last reset. DieHelpID is the help entry waiting to be shown,
    /// where 0 means none.
    /// </summary>
    int DieCount = 0;
    int DieHelpID = 0;

    float LeftTime = MaxLeftTime;

    public void Awake()
    {
        RegisterGUI();
    }

    /// <summary>
    /// If three deaths queued a help entry, it is shown 3 s after the load and the ID is cleared
    /// inside the callback so it fires once. The death window and count then start over.
    /// </summary>
    public void AfterLoad()
    {
        if (DieHelpID != 0)
        {
            TimeOutManager.SetTimeOut(Main.Instance.transform, 3f, delegate() { SM_HelpEnable.ExecHelp(DieHelpID); DieHelpID = 0; });
        }

        LeftTime = MaxLeftTime;
        DieCount = 0;
    }
	
	public override bool Init()
	{
        // Builds the panel from the prefab, then looks up every button and slot by its fixed child
        // path. A missing child makes FindChild return null, and the following GetComponent or
        // .gameObject call throws.
        UnityEngine.Object obj = ResourceLoader.Load("EZGUI/Die", typeof(GameObject));
        _cDiePanel = UnityEngine.Object.Instantiate(obj, Vector3.zero, Quaternion.identity) as GameObject;
        _cPanel = _cDiePanel.GetComponent<UIBistateInteractivePanel>();

        _bLand = _cDiePanel.transform.FindChild("Land").GetComponent<UIButton>();
        // Sets a white tint so the material shows its own colours unchanged.
        _bLand.GetComponent<MeshRenderer>().material.color = new Color(1.0f,1.0f,1.0f);

        _bLand.soundOnOver = EZGUIManager._aButtonTwoOver;
        _bLand.soundOnClick = EZGUIManager._aButtonTwoClick;
        _bLand.AddInputDelegate(new EZInputDelegate(OnCallLand));

        _bSave = _cDiePanel.transform.FindChild("Save").GetComponent<UIButton>();
        _bSave.GetComponent<MeshRenderer>().material.color = new Color(1.0f,1.0f,1.0f);
        _bSave.soundOnOver = EZGUIManager._aButtonTwoOver;
        _bSave.soundOnClick = EZGUIManager._aButtonTwoClick;
        _bSave.AddInputDelegate(new EZInputDelegate(OnCallSave));


        _LoadPlane = _cDiePanel.transform.FindChild("LoadPlane").gameObject;
        _buttonFixOn = _LoadPlane.transform.FindChild("queding").GetComponent<UIButton>();
        _buttonReturn = _LoadPlane.transform.FindChild("Return").GetComponent<UIButton>();

        // For each slot, the button is registered under its LOAD tag and its SAVE tag is paired
        // with that LOAD tag. The button is added to the sound list, and its current Data is
        // cached as the slot's starting SaveInfo. The cast throws if Data holds anything other
        // than a SaveInfo or null.
        m_loadItemAuto = _LoadPlane.transform.FindChild(KEY_CHILD_LOAD_LISTAUTO).GetComponent<UIButton>();
        if (m_loadItemAuto != null)
        {
            m_buttonList.Add(SystemTag.LOAD_CHILD_AUTO, m_loadItemAuto);
            m_systemTagList.Add(SystemTag.SAVE_CHILD_AUTO, SystemTag.LOAD_CHILD_AUTO);
            m_buttonSound.Add(m_loadItemAuto);

            POINTER_INFO pt = new POINTER_INFO();
            pt.targetObj = m_loadItemAuto;
            m_saveInfo.Add(SystemTag.LOAD_CHILD_AUTO, (SaveInfo)pt.targetObj.Data);
        }

        m_loadItemOne = _LoadPlane.transform.FindChild(KEY_CHILD_LOAD_LISTONE).GetComponent<UIButton>();
        if (m_loadItemOne != null)
        {
            m_buttonList.Add(SystemTag.LOAD_CHILD_ONE, m_loadItemOne);
            m_systemTagList.Add(SystemTag.SAVE_CHILD_ONE, SystemTag.LOAD_CHILD_ONE);
            m_buttonSound.Add(m_loadItemOne);

            POINTER_INFO pt1 = new POINTER_INFO();
            pt1.targetObj = m_loadItemOne;
            m_saveInfo.Add(SystemTag.LOAD_CHILD_ONE, (SaveInfo)pt1.targetObj.Data);
        }

        m_loadItemTwo = _LoadPlane.transform.FindChild(KEY_CHILD_LOAD_LISTTWO).GetComponent<UIButton>();
        if (m_loadItemTwo != null)
        {
            m_buttonList.Add(SystemTag.LOAD_CHILD_TWO, m_loadItemTwo);
            m_systemTagList.Add(SystemTag.SAVE_CHILD_TWO, SystemTag.LOAD_CHILD_TWO);
            m_buttonSound.Add(m_loadItemTwo);

            POINTER_INFO pt2 = new POINTER_INFO();
            pt2.targetObj = m_loadItemTwo;
            m_saveInfo.Add(SystemTag.LOAD_CHILD_TWO, (SaveInfo)pt2.targetObj.Data);
        }

        m_loadItemThree = _LoadPlane.transform.FindChild(KEY_CHILD_LOAD_LISTTHREE).GetComponent<UIButton>();
        if (m_loadItemThree != null)
        {
            m_buttonList.Add(SystemTag.LOAD_CHILD_THREE, m_loadItemThree);
            m_systemTagList.Add(SystemTag.SAVE_CHILD_THREE, SystemTag.LOAD_CHILD_THREE);
            m_buttonSound.Add(m_loadItemThree);

            POINTER_INFO pt3 = new POINTER_INFO();
            pt3.targetObj = m_loadItemThree;
            m_saveInfo.Add(SystemTag.LOAD_CHILD_THREE, (SaveInfo)pt3.targetObj.Data);
        }

        m_loadItemFour = _LoadPlane.transform.FindChild(KEY_CHILD_LOAD_LISTFOUR).GetComponent<UIButton>();
        if (m_loadItemFour != null)
        {
            m_buttonList.Add(SystemTag.LOAD_CHILD_FOUR, m_loadItemFour);
            m_systemTagList.Add(SystemTag.SAVE_CHILD_FOUR, SystemTag.LOAD_CHILD_FOUR);
            m_buttonSound.Add(m_loadItemFour);

            POINTER_INFO pt4 = new POINTER_INFO();
            pt4.targetObj = m_loadItemFour;
            m_saveInfo.Add(SystemTag.LOAD_CHILD_FOUR, (SaveInfo)pt4.targetObj.Data);
        }

        // Each slot button gets a child-message handler whose key is its tag as a decimal string.
        // For example, a tag whose value is n sends n.ToString(), which OnChildEZMessage parses
        // back into the tag.
        foreach (SystemTag key in m_buttonList.Keys)
        {
            UIButton btn_item;
            if (m_buttonList.TryGetValue(key, out btn_item))
            {
                int key_int = (int)key;
                EventEZMsg emsg = RegisterChildEZMsg(GUI_TYPE.UICMD_NONE, key_int.ToString());
                btn_item.AddInputDelegate(emsg.OnCallBackMethod);
            }
        }

        m_loadItemAutoPrefab = _LoadPlane.transform.FindChild(KEY_CHILD_LOAD_AUTO).gameObject;

        if (m_loadItemAutoPrefab != null)
        {
            m_prefabList.Add(SystemTag.LOAD_CHILD_AUTO, m_loadItemAutoPrefab);
        }

        m_loadItemOnePrefab = _LoadPlane.transform.FindChild(KEY_CHILD_LOAD_ONE).gameObject;

        if (m_loadItemOnePrefab != null)
        {
            m_prefabList.Add(SystemTag.LOAD_CHILD_ONE, m_loadItemOnePrefab);
        }

        m_loadItemTwoPrefab = _LoadPlane.transform.FindChild(KEY_CHILD_LOAD_TWO).gameObject;

        if (m_loadItemTwoPrefab != null)
        {
            m_prefabList.Add(SystemTag.LOAD_CHILD_TWO, m_loadItemTwoPrefab);
        }

        m_loadItemThreePrefab = _LoadPlane.transform.FindChild(KEY_CHILD_LOAD_THREE).gameObject;

        if (m_loadItemThreePrefab != null)
        {
            m_prefabList.Add(SystemTag.LOAD_CHILD_THREE, m_loadItemThreePrefab);
        }

        m_loadItemFourPrefab = _LoadPlane.transform.FindChild(KEY_CHILD_LOAD_FOUR).gameObject;

        if (m_loadItemFourPrefab != null)
        {
            m_prefabList.Add(SystemTag.LOAD_CHILD_FOUR, m_loadItemFourPrefab);
        }

        // Return sends "1" and confirm sends "0". OnCallSelect branches on exactly these two
        // strings.
        EventEZMsg emsg_cancel = RegisterChildEZMsg(GUI_TYPE.UICMD_NONE, "1");
        _buttonReturn.AddInputDelegate(emsg_cancel.OnCallBackMethod);

        EventEZMsg emsg_fixon = RegisterChildEZMsg(GUI_TYPE.UICMD_NONE, "0");
        _buttonFixOn.AddInputDelegate(emsg_fixon.OnCallBackMethod);

        // The load panel starts closed, and Hide leaves the death panel invisible until Show is
        // called.
        _LoadPlane.SetActiveRecursively(false);
		
        SetParentEx(_cDiePanel); 
        AdjustPosition();
        Hide();

		return true;
	}

    /// <summary>
    /// For each slot that has both a container and a cached entry, this fetches the current
    /// SaveInfo and redraws only when the != comparison reports a change. If the new info is null,
    /// the cache is still updated but the old labels stay. Slots are refreshed each time the Save
    /// button opens the panel.
    /// </summary>
    void AddLoadData()
    {
        GameObject prefab;
        foreach (SystemTag key in m_prefabList.Keys)
        {
            SaveInfo info;
            if (m_prefabList.TryGetValue(key, out prefab) &&
                m_saveInfo.TryGetValue(key, out info))
            {
                if (info != SDManager.GetSaveInfo(SaveLoadManager.SystemtagToSL(key)))
                {
                    m_saveInfo[key] = SDManager.GetSaveInfo(SaveLoadManager.SystemtagToSL(key));
                    if (m_saveInfo[key] != null)
                    {
                        Transform mapname = prefab.transform.FindChild("MapName");
                        if (mapname != null)
                        {
                            SpriteText mapname_text = mapname.GetComponent<SpriteText>();
                            if (mapname_text != null)
                            {
                                mapname_text.Text = m_saveInfo[key].MapName;
                            }
                        }

                        Transform time = prefab.transform.FindChild("Time");
                        if (time != null)
                        {
                            SpriteText time_text = time.GetComponent<SpriteText>();
                            if (time_text != null)
                            {
                            }
                        }

                        Transform ico = prefab.transform.FindChild("Ico");
                        if (ico != null)
                        {
                            MeshRenderer ico_mr = ico.GetComponent<MeshRenderer>();
                            if (ico_mr != null)
                            {
                                ico_mr.material.mainTexture = SDManager.GetSaveInfo(SaveLoadManager.SystemtagToSL(key)).Capture;
                            }
                        }

                        Transform date = prefab.transform.FindChild("Date");
                        if (date != null)
                        {
                            SpriteText date_text = date.GetComponent<SpriteText>();
                            if (date_text != null)
                            {
                                date_text.Text = m_saveInfo[key].SaveTime;
                            }
                        }
                    }
                }
            }
        }
    }

	/// <summary>
	/// Ignores messages that have no key or no target, and acts only on taps. Every other event
	/// goes straight to the base handler.
	/// </summary>
	public override int OnChildEZMessage(GUI_TYPE type, string key, POINTER_INFO ptCmd)
	{
        if (key == null || ptCmd.targetObj == null)
        {
            return 0;
        }

        switch (ptCmd.evt)
        {
            case POINTER_INFO.INPUT_EVENT.TAP:
                {
                    // int.Parse throws on a non-numeric key. Every key registered in Init is
                    // numeric.
                    int key_int = int.Parse(key);

                    if (fLastKey != key)
                    {
                        _bDL = false;
                    }

                    SystemTag key_system = (SystemTag)(key_int);

                    UIButton btn_item;
                    // All slot buttons are re-enabled in the normal state first, and then only the
                    // tapped one is set active and disabled. This leaves a single slot shown as
                    // selected. Confirm and return keys match no slot, so after them every slot is
                    // enabled again.
                    foreach (SystemTag key_button in m_buttonList.Keys)
                    {
                        if (m_buttonList.TryGetValue(key_button, out btn_item))
                        {
                            btn_item.transform.GetComponent<UIButton>().controlIsEnabled = true;
                            btn_item.transform.GetComponent<UIButton>().SetControlState(UIButton.CONTROL_STATE.NORMAL);
                        }
                    }

                    if (m_buttonList.TryGetValue(key_system, out btn_item))
                    {
                        btn_item.soundOnClick = m_click;

                        if (m_click != null)
                        {
                            m_click.PlayOneShot(m_click.clip);
                        }

                        btn_item.transform.GetComponent<UIButton>().SetControlState(UIButton.CONTROL_STATE.ACTIVE);
                        btn_item.transform.GetComponent<UIButton>().controlIsEnabled = false;
                    }

                    // Order matters here. OnCallSelect acts on "0" or "1" using the slot stored by
                    // an earlier tap, and only then does OnCallSelectEx record the new key's slot.
                    // Passing false means a tap alone never starts a load.
                    OnCallSelect(ptCmd, key);
                    _bDL = true;
                    OnCallSelectEx(ptCmd, key, false);
                    _str = key;
                    _ptCmd = ptCmd;
                    fLastKey = key;
                }
                break;
        }

        return base.OnChildEZMessage(type, key, ptCmd);
    }

    /// <summary>
    /// Key "0" loads the remembered slot. Only when that load succeeds is the load panel hidden and
    /// then deactivated 0.2 s later. Key "1" closes the panel unconditionally. Any other key only
    /// plays _audioClick when it has a clip.
    /// </summary>
    public void OnCallSelect(POINTER_INFO pt, string key)
    {
        if (key == null)
        {
            return;
        }

        switch (key)
        {
            case "0":

                if (_LoadPlane)
                {
                    if (LoadDate(m_loadPtEv))
                    {
                        _LoadPlane.transform.GetComponent<UIBistateInteractivePanel>().Hide();
                        // The short delay lets the panel's hide transition run before the objects
                        // are switched off.
                        TimeOutManager.SetTimeOut<bool>(Main.Instance.transform, 0.2f, _LoadPlane.SetActiveRecursively, false);
                    }
                }
                EZGUIManager.SetSoundEx(5019, EZGUIManager._aButtoFiveClick);

                break;
            case "1":

                _LoadPlane.transform.GetComponent<UIBistateInteractivePanel>().Hide();
                TimeOutManager.SetTimeOut<bool>(Main.Instance.transform, 0.2f, _LoadPlane.SetActiveRecursively, false);
                EZGUIManager.SetSoundEx(5019, EZGUIManager._aButtoFiveClick);

                break;
        }
        if (_audioClick != null && _audioClick.clip != null)
        {
            _audioClick.PlayOneShot(_audioClick.clip);
        }
    }

    /// <summary>
    /// Finds the cached SaveInfo whose tag value equals the parsed key, writes it into the tapped
    /// button's Data, and remembers the pointer for a later confirm. When isDLCick is true it loads
    /// at once.
    /// </summary>
    public void OnCallSelectEx(POINTER_INFO pt, string key, bool isDLCick)
    {
        if (key == null)
        {
            return;
        }

        int key_int = int.Parse(key);

        SaveInfo info;
        foreach (SystemTag key_temp in m_saveInfo.Keys)
        {
            if (m_saveInfo.TryGetValue(key_temp, out info) && (int)key_temp == key_int)
            {
                pt.targetObj.Data = info;
                m_loadPtEv = pt;
            }
        }
        if (pt.targetObj.Data != null && isDLCick)
        {
            LoadDate(m_loadPtEv);
        }
    }

    /// <summary>
    /// Returns false when there is no target, no data, or data that is not a SaveInfo. Otherwise it
    /// hides the death screen first and returns SaveLoadManager.Load's result for that save's
    /// ShowIndex.
    /// </summary>
    private bool LoadDate(POINTER_INFO pt)
    {
        if (pt.targetObj != null && pt.targetObj.Data != null)
        {
            SaveInfo info = pt.targetObj.Data as SaveInfo;

            if (info != null)
            {
                Hide();
                return SaveLoadManager.Load(info.ShowIndex);
            }
            else
            {
                return false;
            }
        }
        else
        {
            return false;
        }
    }
	
	/// <summary>
	/// Bound to the F key only in debug builds. It hides the screen, revives the player, clears the
	/// grayscale effect, hides again after 0.3 s and restarts game time.
	/// </summary>
	void Revive()
	{
		Hide();
		
		Player.Instance.Revive();
        CameraEffectManager.MainGrayscaleEffect.enabled = false;
		TimeOutManager.SetTimeOut(Main.Instance.transform, 0.3f, Hide); 
		GameTime.Start();
	}

	/// <summary>
	/// A tap loads the landing scene and then hides the death screen.
	/// </summary>
	void OnCallLand(ref POINTER_INFO pt)
	{
        POINTER_INFO.INPUT_EVENT evt = pt.evt;
        switch (evt)
        {
            case POINTER_INFO.INPUT_EVENT.TAP:
                SceneManager.LoadLanding();
                Hide();
                break;
        }
	}

    /// <summary>
    /// Opens the save-slot panel and refreshes every slot's labels and image each time it is
    /// tapped.
    /// </summary>
    void OnCallSave(ref POINTER_INFO pt)
    {
        POINTER_INFO.INPUT_EVENT evt = pt.evt;

        switch (evt)
        {
            case POINTER_INFO.INPUT_EVENT.TAP:

                _LoadPlane.SetActiveRecursively(true);
                _LoadPlane.transform.GetComponent<UIBistateInteractivePanel>().Reveal();

                AddLoadData();

                break;
        }
    }

    /// <summary>
    /// Runs 0.5 s after Show. It reactivates the two buttons Show switched off and reveals them.
    /// When no save data exists, Save is shown in its active state but cannot be clicked.
    /// </summary>
    void IN_Show()
    {
        EZGUIManager.SetSoundEx(5027, EZGUIManager._aTiShiKuang);// 播放死亡时低沉的音效
        _bLand.active = true;
        _bSave.active = true;

        _cDiePanel.transform.FindChild("Land").GetComponent<UIBistateInteractivePanel>().Reveal();
        _cDiePanel.transform.FindChild("Save").GetComponent<UIBistateInteractivePanel>().Reveal();
        if (!SaveLoadManager.IsHaveSavedata())
        {
            _bSave.SetControlState(UIButton.CONTROL_STATE.ACTIVE);
            _bSave.controlIsEnabled = false;
        }
        else
        {
            _bSave.controlIsEnabled = true;
            _bSave.SetControlState(UIButton.CONTROL_STATE.NORMAL);
        }

        // Gives debug builds an F key that revives the player. Hide removes the key again.
        if (Config.DEBUG)
        {
            KeyManager.addUIKey(KeyCode.F, Revive);
        }
    }

	/// <summary>
	/// Returns at once if the panel is already visible, so a repeated call neither counts another
	/// death nor schedules IN_Show again. Each real show counts exactly one death.
	/// </summary>
	public override void Show ()
	{
        if (_cDiePanel.active) return;
        AddCount();
		
		if(!_cDiePanel.active)
		{
			_cDiePanel.SetActiveRecursively(true);
			// Both buttons stay hidden until IN_Show reveals them, and any open load panel is
			// closed.
			_bLand.active = false;
			_bSave.active = false;
			_LoadPlane.SetActiveRecursively(false);
		}
		
		AdjustPosition();
		
		TimeOutManager.SetTimeOut(Main.Instance.transform, 0.5f, IN_Show);
		MouseManager.ShowCursor (true);
		
		// Closes either help plane if it is open, so it does not cover the death screen.
		if(Singleton<EZGUIManager>.GetInstance().GetGUI("HelpPlane") != null)
		{
			if(Singleton<EZGUIManager>.GetInstance().GetGUI<HelpPlane>()._helpPlane.active)
			{
				Singleton<EZGUIManager>.GetInstance().GetGUI<HelpPlane>()._helpPlane.SetActive(false);	
			}
			
			if(Singleton<EZGUIManager>.GetInstance().GetGUI<HelpPlane>()._helpPlaneT.active)
			{	
				Singleton<EZGUIManager>.GetInstance().GetGUI<HelpPlane>()._helpPlaneT.SetActive(false);	
			}
		}
	}
	
	/// <summary>
	/// Removal of the debug key is delayed by 0.1 s. The cursor is hidden unless a movie is
	/// currently playing.
	/// </summary>
	public override void Hide () 
	{
        TimeOutManager.SetTimeOut(Main.Instance.transform, 0.1f, delegate()
        {
            if (Config.DEBUG)
            {
                KeyManager.removeUIKey(KeyCode.F);
            }
        });

        _cDiePanel.transform.FindChild("Land").GetComponent<UIBistateInteractivePanel>().Hide();
        _cDiePanel.transform.FindChild("Save").GetComponent<UIBistateInteractivePanel>().Hide();
		
		if(_cDiePanel.active)
			 _cDiePanel.SetActiveRecursively(false);

        if (MovieManager.MovieMag != null)
        {
            if (MovieManager.MovieMag.IsPlaying() == false)
            {
                MouseManager.ShowCursor(false);
            }
        }
        else
        {
            MouseManager.ShowCursor(false);
        }
	}

	public bool IsShow()
	{
		return _cDiePanel.active;
	}
	
	/// <summary>
	/// Centres the panel on the land layer and places the Land button, the Save button and the
	/// title at fixed offsets. The load panel gets the same x and y, one unit less in z.
	/// </summary>
	public void AdjustPosition()
	{
		Vector3 pos = Position(GUI_LAYER.UILAYER_LAND, GUI_POS.UIPOS_MIDDLE, 0, 0);
		
		_cDiePanel.transform.position = pos;
        _bLand.transform.localPosition = new Vector3(0f, -4.5f, -0.2f);
        _bSave.transform.localPosition = new Vector3(0f, -3f, -0.2f);
        _cDiePanel.transform.FindChild("die").localPosition = new Vector3(0f, 4f, -0.2f);
        _LoadPlane.transform.position = new Vector3(_cDiePanel.transform.position.x, _cDiePanel.transform.position.y, _cDiePanel.transform.position.z - 1);
	}
	
	public void AddCount()
	{
		DieCount++;
	}
	
	/// <summary>
	/// LeftTime counts down by game time and, once it drops below zero, restarts at 600 while
	/// DieCount goes back to 0. For example, three deaths within one window bring DieCount to 3,
	/// which queues the help ID and resets the count. Deaths split across a reset are not added
	/// together.
	/// </summary>
	void Update()
	{
		if(LeftTime < 0)
		{
			LeftTime = MaxLeftTime; // 冷却时间
			DieCount = 0;
		}
		else
		{
			LeftTime -= GameTime.deltaTime;
		}
		
		if(DieCount >= 3)
		{
			DieHelpID = 1000832;
			DieCount = 0;
		}
	}
}
