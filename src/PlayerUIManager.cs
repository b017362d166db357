/*
 * Runs a pause menu built from the "EscMain" prefab, whose tab buttons each open one sub-GUI keyed
 * by a panel name. Init builds the panel, finds its buttons and fills the name-keyed tables, sets
 * the hover sound and binds the hotkeys. Every hotkey and Esc goes through Call, which toggles the
 * static pauseIsHide flag. Opening stops GameTime, pauses game and dub audio, hides overlays and
 * highlights a tab chosen from _help, then _sCurName, then the system tab. Closing goes Hide →
 * Return, which restores buttons, time and audio and runs follow-up scripts. Tab clicks go
 * OnChildEZMessage → OnCallSelect → Active, and _buttonState limits which tabs can be re-enabled.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PlayerUIManager : GUIBase
{
    /// <summary>
    /// Help id passed to SM_HelpEnable.ExecHelp at the end of Return, but only when m_HelpSaveData
    /// is 1.
    /// </summary>
    private const int HelpSaveData = 1000702;
    /// <summary>
    /// Root of the instantiated menu, created in Init; SetButton finds every button under it, and
    /// Return does its close work only while this object is active.
    /// </summary>
    public GameObject pausePanelInstant;
    /// <summary>
    /// True while the menu is open: Call flips it on every toggle and Return forces it back to
    /// false.
    /// </summary>
    public static bool pauseIsHide;
    /// <summary>
    /// GameTime.time when the menu last closed, written by Return; Call puts it back to 0 once more
    /// than 0.3 seconds of game time have passed.
    /// </summary>
    public static float pauseOne;
    public UIButton _buttonItem;
    public UIButton _buttonProp;
    public UIButton _buttonSpeciality;
    /// <summary>
    /// Static, so it is shared across instances; SetButton assigns it from the "Skill" child.
    /// </summary>
    public static UIButton _buttonSkill;
    public UIButton _buttonCompound;
    public UIButton _buttonNotes;
    public UIButton _buttonSystem;
    public UIButton _buttonGB;
    private UIButton _buttonUp;
    private UIButton _buttonDown;
    public UIButton _buttonReturn;
    /// <summary>
    /// Buttons allowed to be clickable: Active re-enables only these, and CallI, CallJ and CallK
    /// refuse to open a tab whose button is missing here. AddData seeds it only when it is empty.
    /// Call and SetButtonDis add entries and nothing shown removes any, so an unlocked tab stays
    /// unlocked.
    /// </summary>
    public List<UIButton> _buttonState = new List<UIButton>();
    /// <summary>
    /// Maps a panel name to its tab button. The same names are GUI names for EZGUIManager and the
    /// keys that tab clicks arrive with.
    /// </summary>
    private Dictionary<string, UIButton> _buttonList = new Dictionary<string, UIButton>();
    private Dictionary<string, UIStateToggleBtn> _currentlyPlane = new Dictionary<string, UIStateToggleBtn>();
    private List<string> playGoList = new List<string>();
    [SerializeField]
    private AudioSource _click;
    [SerializeField]
    private AudioSource _clickOver;
    private UIStateToggleBtn _currentlyAtt;
    private UIStateToggleBtn _currentlyItem;
    private UIStateToggleBtn _currentlyProp;
    private UIStateToggleBtn _currentlySpeciality;
    public UIStateToggleBtn _currentlySkill;
    private UIStateToggleBtn _currentlyCompound;
    private UIStateToggleBtn _currentlyNotes;
    private UIStateToggleBtn _currentlySystem;
    private UIStateToggleBtn _currentlyGB;
    private List<UIButton> drillControls = new List<UIButton>();
    private UIButton _currentButton;
    /// <summary>
    /// Attribute module of the current player, refreshed by Disabled, Call and Update. When it is
    /// non-null, SetButtonDis unlocks the Speciality and Compound tabs, and DisForHelp and Call can
    /// write ATT_GROW.
    /// </summary>
    private ModAttribute _modAtt;
    /// <summary>
    /// Counter used only by the editor key handler in Update.
    /// </summary>
    private static int _iTest;
    /// <summary>
    /// Set outside this class; when true, Return checks the NPC save condition and then clears the
    /// flag.
    /// </summary>
    public static bool _bSystem;
    /// <summary>
    /// Lock set by DisForHelp. While it is true, Call and OnCallSelect return at once; Active
    /// clears it, and so does the closing path in Call.
    /// </summary>
    public static bool _bDis;
    /// <summary>
    /// Backing field for _help; the string "null" means no tab is pending, and Call resets it to
    /// that after use.
    /// </summary>
    public static string m_help = "null";
    /// <summary>
    /// Handle from GUIEffectManager.AddEffect, with -1 meaning none. Call adds an effect only when
    /// this is -1, and Return removes it, so at most one effect is held at a time.
    /// </summary>
    public static int m_effIndex = -1;
    /// <summary>
    /// Backing field for _bIsUI; while it is true, Call ignores every request.
    /// </summary>
    public static bool m_bIsUI;
    /// <summary>
    /// Set when the menu opens and cleared by Return.
    /// </summary>
    public static bool _bIsSound;
    /// <summary>
    /// Button that goes with _sCurName; Call highlights it when the menu opens with _sCurName set.
    /// </summary>
    private static UIButton _curButton;
    /// <summary>
    /// Key into m_RoleGrowDatas._dicNPC checked by Return; -1 means no pending NPC.
    /// </summary>
    public static int _iNPC = -1;
    /// <summary>
    /// Tab to show the next time Call opens the menu. The Call* hotkey handlers set it, and Return
    /// empties it, so Esc alone falls back to the system tab.
    /// </summary>
    public static string _sCurName = string.Empty;
    /// <summary>
    /// When this equals 1, Return runs ExecHelp with HelpSaveData.
    /// </summary>
    public int m_HelpSaveData;

    private void Awake()
    {
        // Registers this GUI with the base class when the component wakes.
        base.RegisterGUI();
    }

    /// <summary>
    /// Picks the equipment tab and then toggles. If the menu is already open, Call's toggle closes
    /// it rather than switching tabs, unless HideActiveMenu returns true; the other Call* handlers
    /// behave the same way.
    /// </summary>
    public void CallC()
    {
        _sCurName = "EquipPlane";
        _curButton = _buttonItem;
        Call();
    }

    public void CallB()
    {
        _sCurName = "PropsPlane";
        _curButton = _buttonProp;
        Call();
    }

    public void CallH()
    {
        _sCurName = "GUIPlayerSkill";
        _curButton = _buttonSkill;
        Call();
    }

    /// <summary>
    /// The early return keeps the key from opening a tab that is not yet unlocked in _buttonState;
    /// CallJ and CallK check the same way.
    /// </summary>
    public void CallI()
    {
        if (!_buttonState.Contains(_buttonCompound))
        {
            return;
        }
        _sCurName = "MixtureSmeltPlane";
        _curButton = _buttonCompound;
        Call();
    }

    public void CallJ()
    {
        if (!_buttonState.Contains(_buttonNotes))
        {
            return;
        }
        _sCurName = "SynopsisPlane";
        _curButton = _buttonNotes;
        Call();
    }

    public void CallK()
    {
        if (!_buttonState.Contains(_buttonSpeciality))
        {
            return;
        }
        _sCurName = "AdeptTalentPlane";
        _curButton = _buttonSpeciality;
        Call();
    }

    public void CallO()
    {
        _sCurName = "GreenBottle";
        _curButton = _buttonGB;
        Call();
    }

    /// <summary>
    /// Same as CallH, then Xianfu switches the skill GUI to its xianfu view; Xianfu runs whether or
    /// not Call opened the menu.
    /// </summary>
    public void CallT()
    {
        _sCurName = "GUIPlayerSkill";
        _curButton = _buttonSkill;
        Call();
        Xianfu();
    }

    /// <summary>
    /// Fetches the current player's attribute module and, if there is one, unlocks tabs through
    /// SetButtonDis. With no player, _modAtt keeps its old value; with a player but no module, it
    /// becomes null.
    /// </summary>
    public void Disabled()
    {
        Player player = SceneManager.RoleMan.GetRole(Player.currentPlayerId) as Player;
        if (player != null)
        {
            this._modAtt = player.GetModule(MODULE_TYPE.MT_ATTRIBUTE) as ModAttribute;
            if (this._modAtt != null)
            {
                this.SetButtonDis();
            }
        }
    }

    /// <summary>
    /// Locks the menu onto one named tab. ATT_GROW is set to 1 for AdeptTalentPlane or to 2 for
    /// MixtureSmeltPlane, every other tab and the Return button are disabled, the named panel is
    /// shown, and _bDis makes Call and tab clicks ignore input until Active clears it. A name with
    /// no button in _buttonList disables every tab.
    /// </summary>
    public void DisForHelp(string name)
    {
        if ((this._modAtt != null) && (name == "AdeptTalentPlane"))
        {
            this._modAtt.SetAttributeNum(ATTRIBUTE_TYPE.ATT_GROW, 1f, true);
        }
        if ((this._modAtt != null) && (name == "MixtureSmeltPlane"))
        {
            this._modAtt.SetAttributeNum(ATTRIBUTE_TYPE.ATT_GROW, 2f, true);
        }
        foreach (string str in this._buttonList.Keys)
        {
            UIButton button;
            if (str != name)
            {
                if (this._buttonList.TryGetValue(str, out button))
                {
                    button.SetControlState(UIButton.CONTROL_STATE.DISABLED);
                }
            }
            else
            {
                if (this._buttonList.TryGetValue(str, out button))
                {
                    // The button is enabled only around the state change and left disabled after
                    // it, so it shows as ACTIVE but cannot be clicked again.
                    button.controlIsEnabled = true;
                    button.SetControlState(UIButton.CONTROL_STATE.ACTIVE);
                    button.controlIsEnabled = false;
                    _sCurName = name;
                    _curButton = button;
                }
                Singleton<EZGUIManager>.GetInstance().HideActiveGO(name, 1);
            }
        }
        this._buttonReturn.SetControlState(UIButton.CONTROL_STATE.DISABLED);
        _bDis = true;
    }

    /// <summary>
    /// Turns off UI ambient light and repositions the monster and buff GUIs, then leaves the actual
    /// teardown to Return.
    /// </summary>
    public override void Hide()
    {
        RenderManager.UseUIAmbientLight(false);
        Singleton<EZGUIManager>.GetInstance().GetGUI<MonsterGUI>().AdjustPosition();
        Singleton<EZGUIManager>.GetInstance().GetGUI<BuffGUI>().AdjustPosition();
        this.Return();
    }

    /// <summary>
    /// Handles a tap on a tab. For a known key it shows that panel, lets Active re-enable the other
    /// unlocked tabs, then disables the tapped one and stops time and hotkeys. Any open help plane
    /// is hidden afterwards, even for an unknown key.
    /// </summary>
    public void OnCallSelect(POINTER_INFO pt, string key)
    {
        if (key == null)
        {
            return;
        }
        if (_bDis)
        {
            return;
        }
        UIButton button;
        if (this._buttonList.TryGetValue(key, out button))
        {
            Singleton<EZGUIManager>.GetInstance().HideActiveGO(key, 1);
            this.Active(key);
            button.controlIsEnabled = false;
            GameTime.Stop();
            KeyManager.hotKeyEnabled = false;
        }
        if (Singleton<EZGUIManager>.GetInstance().GetGUI("HelpPlane") != null)
        {
            if (Singleton<EZGUIManager>.GetInstance().GetGUI<HelpPlane>()._helpPlane.active)
            {
                Singleton<EZGUIManager>.GetInstance().GetGUI<HelpPlane>()._helpPlane.SetActiveRecursively(false);
            }
            if (Singleton<EZGUIManager>.GetInstance().GetGUI<HelpPlane>()._helpPlaneT.active)
            {
                Singleton<EZGUIManager>.GetInstance().GetGUI<HelpPlane>()._helpPlaneT.SetActiveRecursively(false);
            }
        }
    }

    public override int OnChildEZMessage(GUI_TYPE type, string key, POINTER_INFO ptCmd)
    {
        // A null key or target returns 0 without forwarding to the base class.
        if ((key == null) || (ptCmd.targetObj == null))
        {
            return 0;
        }
        switch (ptCmd.evt)
        {
            case POINTER_INFO.INPUT_EVENT.TAP:
                this.OnCallSelect(ptCmd, key);
                // Every tapped tab plays the two-click sound except MixtureSmeltPlane.
                if (key != "MixtureSmeltPlane")
                {
                    EZGUIManager.SetSoundEx(0x139e, EZGUIManager._aButtonTwoClick);
                }
                break;
        }
        // Every message with a key and a target reaches the base handler, tap or not.
        return base.OnChildEZMessage(type, key, ptCmd);
    }

    /// <summary>
    /// Activates the panel and sets the "ItemNew" badges. A _Pick entry starting with '1' counts as
    /// equipment and is new unless the entry plus "1" is in m_EquipItmeInfo_NEW. Any other entry is
    /// a prop and is new unless it is in m_PropItmeInfo_NEW or equals "5030070". For example,
    /// "1200" checks for "12001", while "3001" lights the prop badge when that list lacks it.
    /// Exceptions are logged and Debug.Break pauses the editor.
    /// </summary>
    public override void Show()
    {
        try
        {
            if (this.pausePanelInstant != null)
            {
                this.pausePanelInstant.SetActiveRecursively(true);
            }
            // Missing player data or buttons skip the badge work, but the panel has already been
            // activated above.
            if ((Player.Instance == null) || (Player.Instance.m_RoleGrowDatas == null) || (this._buttonProp == null) || (this._buttonItem == null) || (this._buttonGB == null))
            {
                return;
            }
            bool hasNewProp = false;
            bool hasNewEquip = false;
            for (int i = 0; i < Player.Instance.m_RoleGrowDatas._Pick.Count; i++)
            {
                // An empty pick entry makes chArray[0] throw, and the catch below logs that
                // exception.
                char[] chArray = Player.Instance.m_RoleGrowDatas._Pick[i].ToCharArray();
                if ((!Player.Instance.m_RoleGrowDatas.m_PropItmeInfo_NEW.Contains(Player.Instance.m_RoleGrowDatas._Pick[i]) && (Player.Instance.m_RoleGrowDatas._Pick[i] != "5030070")) && (chArray[0].ToString() != "1"))
                {
                    hasNewProp = true;
                }
                if (!Player.Instance.m_RoleGrowDatas.m_EquipItmeInfo_NEW.Contains(Player.Instance.m_RoleGrowDatas._Pick[i] + "1") && (chArray[0].ToString() == "1"))
                {
                    hasNewEquip = true;
                }
            }
            if (hasNewProp)
            {
                this._buttonProp.transform.FindChild("ItemNew").GetComponent<UIButton>().active = true;
                this._buttonProp.transform.FindChild("ItemNew").GetComponent<UIButton>().SetControlState(UIButton.CONTROL_STATE.ACTIVE);
            }
            else
            {
                this._buttonProp.transform.FindChild("ItemNew").GetComponent<UIButton>().active = false;
            }
            if (hasNewEquip)
            {
                this._buttonItem.transform.FindChild("ItemNew").GetComponent<UIButton>().active = true;
                this._buttonItem.transform.FindChild("ItemNew").GetComponent<UIButton>().SetControlState(UIButton.CONTROL_STATE.ACTIVE);
            }
            else
            {
                this._buttonItem.transform.FindChild("ItemNew").GetComponent<UIButton>().active = false;
            }
            ModSkillProperty property = Player.Instance.GetModule(MODULE_TYPE.MT_SKILL) as ModSkillProperty;
            // The skill badge is reached through GreenBottle's parent as "Skill/ItemNew" and
            // depends on whether the skill module's str is in m_GFItmeInfo_NEW.
            if (!Player.Instance.m_RoleGrowDatas.m_GFItmeInfo_NEW.Contains(property.str))
            {
                this._buttonGB.transform.parent.FindChild("Skill/ItemNew").GetComponent<UIButton>().SetControlState(UIButton.CONTROL_STATE.ACTIVE);
            }
            else
            {
                this._buttonGB.transform.parent.FindChild("Skill/ItemNew").GetComponent<UIButton>().active = false;
            }
            // Hides the help plane after every successful pass.
            Singleton<EZGUIManager>.GetInstance().GetGUI<HelpPlane>()._helpPlane.SetActiveRecursively(false);
        }
        catch (Exception exception)
        {
            Debug.LogException(exception);
            Debug.Break();
        }
    }

    /// <summary>
    /// With click false, it sets the hover sound of Return and of every tab, building the
    /// AudioSource from id through the sound table when audio is null. With click true, it plays
    /// audio once if it has a clip, or else builds one from id and plays that. A built source is
    /// not stored back into the caller's field.
    /// </summary>
    public void SetSound(int id, bool click, AudioSource audio)
    {
        if (!click)
        {
            if (audio != null)
            {
                this._buttonReturn.soundOnOver = audio;
                foreach (UIButton button in this._buttonList.Values)
                {
                    button.soundOnOver = audio;
                }
                return;
            }
            GameData.Instance.soundTable.initialize();
            audio = EZGUIManager.CreatAudio(id);
            this._buttonReturn.soundOnOver = audio;
            foreach (UIButton button2 in this._buttonList.Values)
            {
                button2.soundOnOver = audio;
            }
        }
        else if ((audio != null) && (audio.clip != null))
        {
            audio.PlayOneShot(audio.clip);
        }
        else
        {
            GameData.Instance.soundTable.initialize();
            audio = EZGUIManager.CreatAudio(id);
            if ((audio != null) && (audio.clip != null))
            {
                audio.PlayOneShot(audio.clip);
            }
        }
    }

    /// <summary>
    /// Finds each tab under Top/Button by child name and Return directly under the root. It must
    /// run after pausePanelInstant exists and before AddData and SetSound, which read these fields;
    /// a missing child makes FindChild return null and the GetComponent call throw.
    /// </summary>
    public void SetButton()
    {
        this._buttonItem = this.pausePanelInstant.transform.FindChild("Top").FindChild("Button").FindChild("Item").GetComponent<UIButton>();
        this._buttonProp = this.pausePanelInstant.transform.FindChild("Top").FindChild("Button").FindChild("Prop").GetComponent<UIButton>();
        this._buttonSpeciality = this.pausePanelInstant.transform.FindChild("Top").FindChild("Button").FindChild("Speciality").GetComponent<UIButton>();
        _buttonSkill = this.pausePanelInstant.transform.FindChild("Top").FindChild("Button").FindChild("Skill").GetComponent<UIButton>();
        this._buttonCompound = this.pausePanelInstant.transform.FindChild("Top").FindChild("Button").FindChild("Compound").GetComponent<UIButton>();
        this._buttonNotes = this.pausePanelInstant.transform.FindChild("Top").FindChild("Button").FindChild("Notes").GetComponent<UIButton>();
        this._buttonSystem = this.pausePanelInstant.transform.FindChild("Top").FindChild("Button").FindChild("System").GetComponent<UIButton>();
        this._buttonGB = this.pausePanelInstant.transform.FindChild("Top").FindChild("Button").FindChild("GreenBottle").GetComponent<UIButton>();
        this._buttonReturn = this.pausePanelInstant.transform.FindChild("Return").GetComponent<UIButton>();
    }

    public void AddData()
    {
        // The emptiness guards keep a repeat call from throwing, since Dictionary.Add throws on a
        // duplicate key.
        if (this._buttonList.Count <= 0)
        {
            this._buttonList.Add("EquipPlane", this._buttonItem);
            this._buttonList.Add("PropsPlane", this._buttonProp);
            this._buttonList.Add("AdeptTalentPlane", this._buttonSpeciality);
            this._buttonList.Add("GUIPlayerSkill", _buttonSkill);
            this._buttonList.Add("MixtureSmeltPlane", this._buttonCompound);
            this._buttonList.Add("SynopsisPlane", this._buttonNotes);
            this._buttonList.Add("SystemPlane", this._buttonSystem);
            this._buttonList.Add("GreenBottle", this._buttonGB);
        }
        foreach (string str in this._buttonList.Keys)
        {
            UIButton button;
            if (this._buttonList.TryGetValue(str, out button))
            {
                // Each button's input delegate is the callback of a child message registered under
                // that button's panel name.
                EventEZMsg msg = base.RegisterChildEZMsg(GUI_TYPE.UICMD_NONE, str);
                button.AddInputDelegate(new EZInputDelegate(msg.OnCallBackMethod));
            }
        }
        if (this.playGoList.Count <= 0)
        {
            this.playGoList.Add("EquipPlane");
            this.playGoList.Add("PropsPlane");
            this.playGoList.Add("AdeptTalentPlane");
            this.playGoList.Add("GUIPlayerSkill");
            this.playGoList.Add("MixtureSmeltPlane");
            this.playGoList.Add("SynopsisPlane");
            this.playGoList.Add("SystemPlane");
            this.playGoList.Add("GreenBottle");
        }
        // Seven tabs start unlocked; Notes is left out until SetButtonDis adds it.
        if (this._buttonState.Count <= 0)
        {
            this._buttonState.Add(_buttonSkill);
            this._buttonState.Add(this._buttonSystem);
            this._buttonState.Add(this._buttonItem);
            this._buttonState.Add(this._buttonProp);
            this._buttonState.Add(this._buttonGB);
            this._buttonState.Add(this._buttonSpeciality);
            this._buttonState.Add(this._buttonCompound);
        }
        if (this._currentlyPlane.Count <= 0)
        {
            this._currentlyPlane.Add("EquipPlane", this._currentlyItem);
            this._currentlyPlane.Add("PropsPlane", this._currentlyProp);
            this._currentlyPlane.Add("AdeptTalentPlane", this._currentlySpeciality);
            this._currentlyPlane.Add("GUIPlayerSkill", this._currentlySkill);
            this._currentlyPlane.Add("MixtureSmeltPlane", this._currentlyCompound);
            this._currentlyPlane.Add("SynopsisPlane", this._currentlyNotes);
            this._currentlyPlane.Add("SystemPlane", this._currentlySystem);
            this._currentlyPlane.Add("GreenBottle", this._currentlyGB);
        }
    }

    /// <summary>
    /// Clears the _bDis lock and hides the new badge of the chosen tab. Every other tab in
    /// _buttonState is re-enabled and reset to NORMAL, while tabs not yet unlocked stay as they
    /// were. The chosen tab is left for the caller to disable. An unknown key skips the loop but
    /// still unlocks tabs and re-enables Return.
    /// </summary>
    public void Active(string key)
    {
        _bDis = false;
        UIButton button = null;
        if (this._buttonList.TryGetValue(key, out button))
        {
            button.transform.FindChild("ItemNew").GetComponent<UIButton>().active = false;
            foreach (UIButton button2 in this._buttonList.Values)
            {
                if (this._buttonState.Contains(button2) && (button2 != button))
                {
                    button2.controlIsEnabled = true;
                    button2.SetControlState(UIButton.CONTROL_STATE.NORMAL);
                }
            }
        }
        this.SetButtonDis();
        this._buttonReturn.controlIsEnabled = true;
        this._buttonReturn.SetControlState(UIButton.CONTROL_STATE.NORMAL);
    }

    /// <summary>
    /// Esc and each letter go through Call; H and T both select the skill panel, and T also opens
    /// its xianfu view.
    /// </summary>
    public void AddUIKey()
    {
        KeyManager.addUIKey(KeyCode.Escape, new Callback(this.Esc));
        KeyManager.addUIKey(KeyCode.C, new Callback(this.CallC));
        KeyManager.addUIKey(KeyCode.B, new Callback(this.CallB));
        KeyManager.addUIKey(KeyCode.K, new Callback(this.CallK));
        KeyManager.addUIKey(KeyCode.I, new Callback(this.CallI));
        KeyManager.addUIKey(KeyCode.J, new Callback(this.CallJ));
        KeyManager.addUIKey(KeyCode.O, new Callback(this.CallO));
        KeyManager.addUIKey(KeyCode.T, new Callback(this.CallT));
        KeyManager.addUIKey(KeyCode.H, new Callback(this.CallH));
    }

    public void AdjustPosition()
    {
        // Places the panel at the middle position of the Esc layer, replacing the position given
        // when it was instantiated.
        this.pausePanelInstant.transform.position = Position(GUI_LAYER.UILAYER_ESC, GUI_POS.UIPOS_MIDDLE);
    }

    /// <summary>
    /// The guards run in order: drill state, _bDis, _bIsUI, then an open Cultureplane or
    /// TeachPlane, which gets hidden instead of toggling. After that come the die screen, the
    /// upgrade plane and the ShenShi message box. Only then is the pause state flipped.
    /// </summary>
    public void Call()
    {
        if (Singleton<DrillSystem>.GetInstance().IsDrillState)
        {
            return;
        }
        if (_bDis)
        {
            return;
        }
        if (_bIsUI)
        {
            return;
        }
        if (Singleton<EZGUIManager>.GetInstance().GetGUI<Cultureplane>()._CulturePlane.active)
        {
            Singleton<EZGUIManager>.GetInstance().GetGUI<Cultureplane>().Hide();
            return;
        }
        if (Singleton<EZGUIManager>.GetInstance().GetGUI<TeachPlane>()._TeachPlane.active)
        {
            Singleton<EZGUIManager>.GetInstance().GetGUI<TeachPlane>().Hide();
            return;
        }
        if (Singleton<EZGUIManager>.GetInstance().GetGUI<DieGUI>().IsShow() || Singleton<EZGUIManager>.GetInstance().GetGUI<UpgradePlane>().PlaneObject.active)
        {
            return;
        }
        if (Singleton<MsgBoxs>.GetInstance().ShenShi)
        {
            return;
        }
        // When _buttonState holds at most one entry, the four base tabs are put back; for example,
        // an empty list ends with Skill, System, Item and Prop.
        if (this._buttonState.Count <= 1)
        {
            if (!this._buttonState.Contains(_buttonSkill))
            {
                this._buttonState.Add(_buttonSkill);
            }
            if (!this._buttonState.Contains(this._buttonSystem))
            {
                this._buttonState.Add(this._buttonSystem);
            }
            if (!this._buttonState.Contains(this._buttonItem))
            {
                this._buttonState.Add(this._buttonItem);
            }
            if (!this._buttonState.Contains(this._buttonProp))
            {
                this._buttonState.Add(this._buttonProp);
            }
        }
        // No toggle happens during the loading screen or a movie, though the MonsterGUI sync and
        // Disabled below still run.
        if (!LoadingMain.loadingIsShow && !MovieManager.MovieMag.IsPlaying())
        {
            _bIsSound = true;
            // When HideActiveMenu returns true, the press ends here and the pause flag is not
            // flipped.
            if (Singleton<EZGUIManager>.GetInstance().HideActiveMenu())
            {
                return;
            }
            pauseIsHide = !pauseIsHide;
            GUIControl.pauseIsAuto = false;
            if (pauseIsHide)
            {
                // Opening plays the open sound and pauses game and dub audio; Return later plays
                // the close sound and resumes both.
                this.SetSound(0x138c, true, EZGUIManager._aEscOpen);
                AudioManager.GetInstance().PauseSound(SoundType.gameSound, true);
                AudioManager.GetInstance().PauseSound(SoundType.dubSound, true);
                RenderManager.UseUIAmbientLight(true);
                // The scene name object is destroyed, and the fade panel, text overlays, talk
                // heads and operation text are hidden while the menu is open.
                if (GUIControl.SceneName != null)
                {
                    UnityEngine.Object.Destroy(GUIControl.SceneName.gameObject);
                }
                if (GUIControl.moviePanelInstant.active)
                {
                    GUIControl.moviePanelInstant.transform.FindChild("FadePanel").gameObject.active = false;
                }
                if (PanelManager.listText.active)
                {
                    PanelManager.listText.SetActiveRecursively(false);
                }
                if (PanelManager.itemTextGo.active)
                {
                    PanelManager.itemTextGo.SetActiveRecursively(false);
                }
                if (PanelManager.movieText.active)
                {
                    PanelManager.movieText.SetActiveRecursively(false);
                }
                if (PanelManager.m_talkHeadLeft.active)
                {
                    PanelManager.m_talkHeadLeft.active = false;
                }
                if (PanelManager.m_talkHeadRight.active)
                {
                    PanelManager.m_talkHeadRight.active = false;
                }
                if (GUIControl.OpeText.active)
                {
                    GUIControl.OpeText.active = false;
                }
                Singleton<EZGUIManager>.GetInstance().HideActiveGO("PlayerUIManager", 0);
                Player role = SceneManager.RoleMan.GetRole(Player.currentPlayerId) as Player;
                if (role != null)
                {
                    this._modAtt = role.GetModule(MODULE_TYPE.MT_ATTRIBUTE) as ModAttribute;
                }
                // Tab choice goes by priority: a pending _help that is neither "null" nor empty,
                // then _sCurName, then the system tab. For EquipPlane, AdeptTalentPlane,
                // MixtureSmeltPlane and SynopsisPlane the tab is also unlocked in _buttonState and
                // gets effect 12 when no effect is held. AdeptTalentPlane and MixtureSmeltPlane
                // also set ATT_GROW to 1 and 2, as DisForHelp does.
                if ((_help != "null") && (_help != string.Empty))
                {
                    Singleton<EZGUIManager>.GetInstance().HideActiveGO(_help, 1);
                    if (_help == "EquipPlane")
                    {
                        if (!this._buttonState.Contains(this._buttonItem))
                        {
                            this._buttonState.Add(this._buttonItem);
                            if (m_effIndex == -1)
                            {
                                m_effIndex = Singleton<GUIEffectManager>.GetInstance().AddEffect(12, this._buttonItem.transform, true);
                            }
                        }
                        this._buttonItem.SetControlState(UIButton.CONTROL_STATE.ACTIVE);
                        this._buttonItem.controlIsEnabled = false;
                    }
                    if (_help == "PropsPlane")
                    {
                        this._buttonProp.SetControlState(UIButton.CONTROL_STATE.ACTIVE);
                        this._buttonProp.controlIsEnabled = false;
                    }
                    if (_help == "AdeptTalentPlane")
                    {
                        if (!this._buttonState.Contains(this._buttonSpeciality))
                        {
                            this._buttonState.Add(this._buttonSpeciality);
                            if (m_effIndex == -1)
                            {
                                m_effIndex = Singleton<GUIEffectManager>.GetInstance().AddEffect(12, this._buttonSpeciality.transform, true);
                            }
                        }
                        if (this._modAtt != null)
                        {
                            this._modAtt.SetAttributeNum(ATTRIBUTE_TYPE.ATT_GROW, 1f, true);
                        }
                        this._buttonSpeciality.SetControlState(UIButton.CONTROL_STATE.ACTIVE);
                        this._buttonSpeciality.controlIsEnabled = false;
                    }
                    if (_help == "GUIPlayerSkill")
                    {
                        _buttonSkill.SetControlState(UIButton.CONTROL_STATE.ACTIVE);
                        _buttonSkill.controlIsEnabled = false;
                    }
                    if (_help == "MixtureSmeltPlane")
                    {
                        if (!this._buttonState.Contains(this._buttonCompound))
                        {
                            this._buttonState.Add(this._buttonCompound);
                            if (m_effIndex == -1)
                            {
                                m_effIndex = Singleton<GUIEffectManager>.GetInstance().AddEffect(12, this._buttonCompound.transform, true);
                            }
                        }
                        if (this._modAtt != null)
                        {
                            this._modAtt.SetAttributeNum(ATTRIBUTE_TYPE.ATT_GROW, 2f, true);
                        }
                        this._buttonCompound.SetControlState(UIButton.CONTROL_STATE.ACTIVE);
                        this._buttonCompound.controlIsEnabled = false;
                    }
                    if (_help == "SynopsisPlane")
                    {
                        if (!this._buttonState.Contains(this._buttonNotes))
                        {
                            this._buttonState.Add(this._buttonNotes);
                            if (m_effIndex == -1)
                            {
                                m_effIndex = Singleton<GUIEffectManager>.GetInstance().AddEffect(12, this._buttonNotes.transform, true);
                            }
                        }
                        this._buttonNotes.SetControlState(UIButton.CONTROL_STATE.ACTIVE);
                        this._buttonNotes.controlIsEnabled = false;
                    }
                    if (_help == "SystemPlane")
                    {
                        this._buttonSystem.SetControlState(UIButton.CONTROL_STATE.ACTIVE);
                        this._buttonSystem.controlIsEnabled = false;
                    }
                    if (_help == "GreenBottle")
                    {
                        this._buttonGB.SetControlState(UIButton.CONTROL_STATE.ACTIVE);
                        this._buttonGB.controlIsEnabled = false;
                    }
                    // Resetting to the sentinel makes a help request open its tab only once.
                    _help = "null";
                }
                else if (_sCurName != string.Empty)
                {
                    Singleton<EZGUIManager>.GetInstance().HideActiveGO(_sCurName, 1);
                    // Relies on _curButton having been set with _sCurName, which each Call*
                    // handler does.
                    _curButton.SetControlState(UIButton.CONTROL_STATE.ACTIVE);
                    _curButton.controlIsEnabled = false;
                }
                else if (_bSystem)
                {
                    Singleton<EZGUIManager>.GetInstance().HideActiveGO("SystemPlane", 1);
                    this._buttonSystem.SetControlState(UIButton.CONTROL_STATE.ACTIVE);
                    this._buttonSystem.controlIsEnabled = false;
                }
                else
                {
                    Singleton<EZGUIManager>.GetInstance().HideActiveGO("SystemPlane", 1);
                    this._buttonSystem.SetControlState(UIButton.CONTROL_STATE.ACTIVE);
                    this._buttonSystem.controlIsEnabled = false;
                }
                // The menu is left open with hotkeys disabled and time stopped; Return reverses
                // both.
                KeyManager.hotKeyEnabled = false;
                GameTime.Stop();
            }
            else
            {
                // Hide runs Return, and the lock is cleared after it.
                this.Hide();
                _bDis = false;
            }
        }
        if (!LoadingMain.loadingIsShow)
        {
            // Clears pauseOne once more than 0.3 seconds of game time have passed since the last
            // close.
            if ((GameTime.time > (pauseOne + 0.3f)) && (pauseOne != 0f))
            {
                pauseOne = 0f;
            }
            // Shows or hides the monster panel to match _bMonsterPanel, but never shows it while a
            // movie is flagged.
            if (Singleton<EZGUIManager>.GetInstance().GetGUI("MonsterGUI") != null)
            {
                if (Singleton<EZGUIManager>.GetInstance().GetGUI<MonsterGUI>()._bMonsterPanel)
                {
                    if (!EZGUIManager.IsShowMovie && !Singleton<EZGUIManager>.GetInstance().GetGUI<MonsterGUI>()._cMonsterPanel.active)
                    {
                        Singleton<EZGUIManager>.GetInstance().GetGUI<MonsterGUI>()._cMonsterPanel.SetActiveRecursively(true);
                    }
                }
                else if (Singleton<EZGUIManager>.GetInstance().GetGUI<MonsterGUI>()._cMonsterPanel.active)
                {
                    Singleton<EZGUIManager>.GetInstance().GetGUI<MonsterGUI>()._cMonsterPanel.SetActiveRecursively(false);
                }
            }
        }
        // Runs after every Call that passes the early guards, whether the menu toggled or not.
        this.Disabled();
    }

    public void Esc()
    {
        // Esc uses whatever tab is remembered; after Return that is none, so the system tab opens.
        this.Call();
    }

    /// <summary>
    /// Clears the remembered tab and saves settings if LandPlane flagged a change. The close work
    /// runs only while the panel is active. It restores every tab, hides each sub-GUI by key,
    /// resumes audio and time and records pauseOne. It then hides the help, culture and teach
    /// planes and runs the one-shot amulet, ware and NPC scripts. Light, effect cleanup, hotkeys
    /// and help follow-ups run either way.
    /// </summary>
    public void Return()
    {
        _sCurName = string.Empty;
        _curButton = null;
        if (LandPlane.m_bDoChange)
        {
            SystemSetting.SaveSystemSetting();
            LandPlane.m_bDoChange = false;
        }
        if (this.pausePanelInstant.active)
        {
            // Enables every tab, unlocked or not, because the next open sets the states again.
            foreach (UIButton button in this._buttonList.Values)
            {
                button.controlIsEnabled = true;
                button.SetControlState(UIButton.CONTROL_STATE.NORMAL);
            }
            foreach (string str in this._buttonList.Keys)
            {
                if (Singleton<EZGUIManager>.GetInstance().GetGUI(str) != null)
                {
                    Singleton<EZGUIManager>.GetInstance().GetGUI(str).Hide();
                }
            }
            if (this.pausePanelInstant.active)
            {
                this.SetSound(0x138d, true, EZGUIManager._aEscClose);
                AudioManager.GetInstance().PauseSound(SoundType.gameSound, false);
                AudioManager.GetInstance().PauseSound(SoundType.dubSound, false);
            }
            this.pausePanelInstant.SetActiveRecursively(false);
            pauseIsHide = false;
            MouseManager.ShowCursor(false);
            pauseOne = GameTime.time;
            GameTime.Start();
            Singleton<EZGUIManager>.GetInstance().GetGUI<HelpPlane>()._helpPlane.SetActive(false);
            Singleton<EZGUIManager>.GetInstance().GetGUI<HelpPlane>()._helpPlaneT.SetActive(false);
            Singleton<EZGUIManager>.GetInstance().GetGUI<Cultureplane>().Hide();
            Singleton<EZGUIManager>.GetInstance().GetGUI<TeachPlane>().Hide();
            Player role = SceneManager.RoleMan.GetRole(Player.currentPlayerId) as Player;
            // Each script runs only while its RoleGrowDatas flag is set, and clearing the flag
            // keeps it from running again on the next close.
            if (((Player.Instance != null) && Singleton<EZGUIManager>.GetInstance().GetGUI<MixtureSmeltPlane>().IsTagAmuletOpen()) && ((role != null) && role.m_RoleGrowDatas.bAmulet))
            {
                GameData.Instance.ScrMan.Exec(0x2c, 0xf4270);
                role.m_RoleGrowDatas.bAmulet = false;
            }
            if (((Player.Instance != null) && Singleton<EZGUIManager>.GetInstance().GetGUI<MixtureSmeltPlane>().IsTagWareOpen()) && ((role != null) && role.m_RoleGrowDatas.bWare))
            {
                GameData.Instance.ScrMan.Exec(0x2c, 0xf427c);
                role.m_RoleGrowDatas.bWare = false;
            }
            if (_bSystem)
            {
                // The NPC script runs only when a save happened, _iNPC is a known key whose value
                // is still false, and the menu is not locked. The entry is then marked true and
                // _iNPC reset, while _bSystem and _bSave are cleared in every case.
                if (((SystemPlane._bSave && (Player.Instance != null)) && (Player.Instance.m_RoleGrowDatas._dicNPC.ContainsKey(_iNPC) && !Player.Instance.m_RoleGrowDatas._dicNPC[_iNPC])) && !_bDis)
                {
                    GameData.Instance.ScrMan.Exec(60, 0);
                    Player.Instance.m_RoleGrowDatas._dicNPC[_iNPC] = true;
                    _iNPC = -1;
                }
                _bSystem = false;
                SystemPlane._bSave = false;
            }
        }
        RenderManager.UseUIAmbientLight(false);
        // Frees the effect added by Call so the next open can add a new one.
        if (m_effIndex != -1)
        {
            Singleton<GUIEffectManager>.GetInstance().RemoveEffect(m_effIndex, true);
            m_effIndex = -1;
        }
        KeyManager.hotKeyEnabled = true;
        SaveLoadManager.SetKey(false);
        _bIsSound = false;
        // The help follow-ups sit in a try block, so an exception is logged and Return still ends
        // normally.
        try
        {
            if (Player.Instance == null)
            {
                return;
            }
            if (Player.Instance._helpBase.m_HelpGroup.ContainsKey(1000080) && (DynamicData.GetMoivePlayCount(1001911) < 1))
            {
                Singleton<ScriptDataManager>.GetInstance().RunScript(5103001);
            }
            if (Player.Instance._helpBase.m_HelpGroup.ContainsKey(1000209) && !Player.Instance._helpBase.m_HelpGroup.ContainsKey(1000210))
            {
                HelpBase.Instance().SetTecState(1000023, -1);
            }
            if (Player.Instance._helpBase.m_HelpGroup.ContainsKey(1000253) && !Player.Instance._helpBase.m_HelpGroup.ContainsKey(1000258))
            {
                GameData.Instance.ScrMan.Exec(0x2c, 1000258);
            }
            // Only the value 1 triggers ExecHelp; nothing shown sets this field.
            if (this.m_HelpSaveData == 1)
            {
                SM_HelpEnable.ExecHelp(HelpSaveData);
            }
        }
        catch (Exception exception)
        {
            Debug.LogException(exception);
        }
    }

    /// <summary>
    /// Only adds buttons to _buttonState and never disables one: Notes is always added, while
    /// Speciality and Compound need a non-null _modAtt. The Contains checks keep entries unique
    /// across repeated calls.
    /// </summary>
    public void SetButtonDis()
    {
        if (!this._buttonState.Contains(this._buttonNotes))
        {
            this._buttonState.Add(this._buttonNotes);
        }
        if (this._modAtt != null)
        {
            if (!this._buttonState.Contains(this._buttonSpeciality))
            {
                this._buttonState.Add(this._buttonSpeciality);
            }
            if (!this._buttonState.Contains(this._buttonCompound))
            {
                this._buttonState.Add(this._buttonCompound);
            }
        }
    }

    public override bool Init()
    {
        // Order matters: SetButton needs the instantiated panel, and AddData and SetSound read the
        // buttons SetButton found. Hotkeys are bound last, and the panel starts hidden.
        UnityEngine.Object original = ResourceLoader.Load("EZGUI/EscMain", typeof(GameObject));
        this.pausePanelInstant = UnityEngine.Object.Instantiate(original, new Vector3(0f, 122.8469f, 3f), Quaternion.identity) as GameObject;
        this.SetParentEx(this.pausePanelInstant);
        this.AdjustPosition();
        this.SetButton();
        this.AddData();
        this.SetSound(0x13a1, false, EZGUIManager._aEscOver);
        this.AddUIKey();
        this.pausePanelInstant.SetActiveRecursively(false);
        return true;
    }

    public void Start()
    {
        // Binds the Return button to Return on the PlayerUIManager found on the object tagged
        // "UICam", which may differ from this instance; with no such tag, FindWithTag returns null
        // and the GetComponent call throws.
        this._buttonReturn.scriptWithMethodToInvoke = GameObject.FindWithTag("UICam").GetComponent<PlayerUIManager>();
        this._buttonReturn.methodToInvoke = "Return";
    }

    public void Update()
    {
        // Editor-only check: each Keypad0 press increments _iTest and writes it to ATT_GROW, so
        // presses one, two and three set 1, 2 and 3. Tabs that are not ACTIVE are re-enabled, then
        // Disabled unlocks tabs for the new value.
        if (UnityEngine.Application.isEditor)
        {
            if (Input.GetKeyDown(KeyCode.Keypad0))
            {
                _iTest++;
                Player role = SceneManager.RoleMan.GetRole(Player.currentPlayerId) as Player;
                if (role != null)
                {
                    this._modAtt = role.GetModule(MODULE_TYPE.MT_ATTRIBUTE) as ModAttribute;
                    if (this._modAtt != null)
                    {
                        this._modAtt.SetAttributeNum(ATTRIBUTE_TYPE.ATT_GROW, (float) _iTest, true);
                    }
                    foreach (UIButton button in this._buttonList.Values)
                    {
                        if (button.controlState != UIButton.CONTROL_STATE.ACTIVE)
                        {
                            button.controlIsEnabled = true;
                            button.SetControlState(UIButton.CONTROL_STATE.NORMAL);
                        }
                    }
                    this.Disabled();
                }
            }
        }
    }

    /// <summary>
    /// Switches the skill GUI to its xianfu view. The xianfu tab is made ACTIVE and unclickable,
    /// xianshu becomes clickable, and the "new" marker is hidden. The xianfu middle and tree parts
    /// are shown and the xianshu ones hidden. Group2's z is set to -0.1 and Group1's to 5, keeping
    /// their x and y.
    /// </summary>
    private void Xianfu()
    {
        Singleton<EZGUIManager>.GetInstance().GetGUI<GUIPlayerSkill>()._xianshu.controlIsEnabled = true;
        Singleton<EZGUIManager>.GetInstance().GetGUI<GUIPlayerSkill>()._xianshu.SetControlState(UIButton.CONTROL_STATE.NORMAL);
        Singleton<EZGUIManager>.GetInstance().GetGUI<GUIPlayerSkill>()._xianfu.SetControlState(UIButton.CONTROL_STATE.ACTIVE);
        Singleton<EZGUIManager>.GetInstance().GetGUI<GUIPlayerSkill>()._xianfu.controlIsEnabled = false;
        Singleton<EZGUIManager>.GetInstance().GetGUI<GUIPlayerSkill>()._xianfu.transform.FindChild("new").gameObject.active = false;
        Singleton<EZGUIManager>.GetInstance().GetGUI<GUIPlayerSkill>().uiGameObj.transform.FindChild("Middle/xianfu").active = true;
        Singleton<EZGUIManager>.GetInstance().GetGUI<GUIPlayerSkill>().uiGameObj.transform.FindChild("Middle/xianshu").active = false;
        Singleton<EZGUIManager>.GetInstance().GetGUI<GUIPlayerSkill>().uiGameObj.transform.FindChild("SkillTree/fukuang").gameObject.SetActiveRecursively(true);
        Singleton<EZGUIManager>.GetInstance().GetGUI<GUIPlayerSkill>().uiGameObj.transform.FindChild("SkillTree/xianfu").gameObject.SetActiveRecursively(true);
        Singleton<EZGUIManager>.GetInstance().GetGUI<GUIPlayerSkill>().uiGameObj.transform.FindChild("SkillTree/Group2").localPosition = new Vector3(Singleton<EZGUIManager>.GetInstance().GetGUI<GUIPlayerSkill>().uiGameObj.transform.FindChild("SkillTree/Group2").localPosition.x, Singleton<EZGUIManager>.GetInstance().GetGUI<GUIPlayerSkill>().uiGameObj.transform.FindChild("SkillTree/Group2").localPosition.y, -0.1f);
        Singleton<EZGUIManager>.GetInstance().GetGUI<GUIPlayerSkill>().uiGameObj.transform.FindChild("SkillTree/xianshu").gameObject.SetActiveRecursively(false);
        Singleton<EZGUIManager>.GetInstance().GetGUI<GUIPlayerSkill>().uiGameObj.transform.FindChild("SkillTree/Group1").localPosition = new Vector3(Singleton<EZGUIManager>.GetInstance().GetGUI<GUIPlayerSkill>().uiGameObj.transform.FindChild("SkillTree/Group1").localPosition.x, Singleton<EZGUIManager>.GetInstance().GetGUI<GUIPlayerSkill>().uiGameObj.transform.FindChild("SkillTree/Group1").localPosition.y, 5f);
    }

    /// <summary>
    /// Plain wrapper over m_help; other code sets it to request a tab the next time Call opens the
    /// menu.
    /// </summary>
    public static string _help
    {
        get
        {
            return m_help;
        }
        set
        {
            m_help = value;
        }
    }

    /// <summary>
    /// Plain wrapper over m_bIsUI, which makes Call ignore requests while it is true.
    /// </summary>
    public static bool _bIsUI
    {
        get
        {
            return m_bIsUI;
        }
        set
        {
            m_bIsUI = value;
        }
    }
}
