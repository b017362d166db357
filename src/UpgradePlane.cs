/*
 * Shows a popup that pauses the game and tracks collection of two item kinds, TI and SHEN, three
 * at a time, then applies a stat raise when a set of three completes. Init builds the plane once
 * through InitPlane and leaves it hidden; Show then counts one item of the mode chosen by SetMode
 * via RoleUpgrade. RoleUpgrade bumps the counter attribute, calls OpenPlane to pause the game and
 * highlight the filled slots, and schedules the count text, the completion text and RunUpgrade on
 * TimeOutManager. Hide goes through ClosePlane, which undoes OpenPlane's pause and hotkey lock.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UpgradePlane : GUIBase
{
	public enum UpgradeMode
	{
		URM_SHEN,
		URM_TI
	}

	public const string KEY_OBJ = "EZGUI/UpgradePlane";

	public static UpgradePlane Inst;

	public GameObject PlaneObject;

	private bool bIsBuild;

	/// <summary>
	/// Slot button child names for TI, indexed by count minus one in OpenPlane; strShenBtnKey plays
	/// the same role for SHEN.
	/// </summary>
	private string[] strTiBtnKey = new string[]
	{
		"UPBtnT1",
		"UPBtnT2",
		"UPBtnT3"
	};

	private string[] strShenBtnKey = new string[]
	{
		"UPBtnS1",
		"UPBtnS2",
		"UPBtnS3"
	};

	private SpriteText _text;

	private GameObject m_tBack;

	private GameObject m_sBack;

	private UpgradePlane.UpgradeMode _CurrentMode = UpgradePlane.UpgradeMode.URM_TI;

	/// <summary>
	/// Progress texts keyed 1–3 for SHEN counts and 4–6 for TI counts; ShowTiText adds 3 to reach
	/// its half.
	/// </summary>
	private Dictionary<int, string> _allList = new Dictionary<int, string>();

	private Dictionary<int, string> _allList_COUNT = new Dictionary<int, string>();

	/// <summary>
	/// Set to "shen" or "ti" by RoleUpgrade only when a set of three completes, and cleared
	/// otherwise.
	/// </summary>
	public string UP_mode = string.Empty;

	/// <summary>
	/// InitPlane must run first because SetParentEx and MenuGUI use the PlaneObject it creates; the
	/// Hide call also resumes game time and re-enables hotkeys through ClosePlane.
	/// </summary>
	public override bool Init()
	{
		UpgradePlane.Inst = this;
		this.InitPlane();
		base.SetParentEx(this.PlaneObject);
		this.Hide();
		base.MenuGUI("UpgradePlane", this.PlaneObject);
		return true;
	}

	/// <summary>
	/// Reads the collected count stored as the LIANTI or LIANSHEN attribute; any other mode yields
	/// 0.
	/// </summary>
	public float GetMod(UpgradePlane.UpgradeMode mod)
	{
		ModAttribute modAttribute = Player.Instance.GetModule(MODULE_TYPE.MT_ATTRIBUTE) as ModAttribute;
		float result = 0f;
		if (mod == UpgradePlane.UpgradeMode.URM_TI)
		{
			result = (float)modAttribute.GetAttributeValue(ATTRIBUTE_TYPE.ATT_LIANTI);
		}
		else if (mod == UpgradePlane.UpgradeMode.URM_SHEN)
		{
			result = (float)modAttribute.GetAttributeValue(ATTRIBUTE_TYPE.ATT_LIANSHEN);
		}
		return result;
	}

	/// <summary>
	/// Adds one to the same attribute GetMod reads, so a GetMod after it returns one more.
	/// </summary>
	public void UpdateMod(UpgradePlane.UpgradeMode mod)
	{
		ModAttribute modAttribute = Player.Instance.GetModule(MODULE_TYPE.MT_ATTRIBUTE) as ModAttribute;
		if (mod == UpgradePlane.UpgradeMode.URM_TI)
		{
			modAttribute.UpdateAttributeNum(ATTRIBUTE_TYPE.ATT_LIANTI, 1f, true);
		}
		else if (mod == UpgradePlane.UpgradeMode.URM_SHEN)
		{
			modAttribute.UpdateAttributeNum(ATTRIBUTE_TYPE.ATT_LIANSHEN, 1f, true);
		}
	}

	public void InitPlane()
	{
		// The guard keeps repeated calls from instantiating a second plane.
		if (this.bIsBuild)
		{
			return;
		}
		UnityEngine.Object original = ResourceLoader.Load("EZGUI/UpgradePlane", typeof(GameObject));
		this.PlaneObject = (UnityEngine.Object.Instantiate(original, Vector3.zero, Quaternion.identity) as GameObject);
		this._text = this.PlaneObject.transform.FindChild("Text").GetComponent<SpriteText>();
		// Parented under the object tagged UICam and left inactive until OpenPlane activates it.
		this.PlaneObject.transform.parent = GameObject.FindWithTag("UICam").transform;
		this.m_tBack = this.PlaneObject.transform.FindChild("TitleT").gameObject;
		this.m_sBack = this.PlaneObject.transform.FindChild("TitleS").gameObject;
		this.AdjustPosition();
		this.PlaneObject.SetActiveRecursively(false);
		this.bIsBuild = true;
		// Filled only when empty, since Dictionary.Add throws on a key that already exists.
		if (this._allList.Count == 0)
		{
			this._allList.Add(1, " [#00ff00]炼神仙露 [#ffffff]已收集 1/3\n收集三个炼神仙露可提高灵力上限");
			this._allList.Add(2, " [#00ff00]炼神仙露 [#ffffff]已收集 2/3\n收集三个炼神仙露可提高灵力上限");
			this._allList.Add(3, " [#00ff00]炼神仙露 [#ffffff]已收集 3/3\n收集三个炼神仙露可提高灵力上限");
			this._allList.Add(4, " [#00ff00]炼体刚玉 [#ffffff]已收集 1/3\n收集三个炼体刚玉可提高生命上限");
			this._allList.Add(5, " [#00ff00]炼体刚玉 [#ffffff]已收集 2/3\n收集三个炼体刚玉可提高生命上限");
			this._allList.Add(6, " [#00ff00]炼体刚玉 [#ffffff]已收集 3/3\n收集三个炼体刚玉可提高生命上限");
		}
	}

	/// <summary>
	/// Adds one item of the given kind and opens the panel at the new count. The count is read
	/// before UpdateMod, so count is the value after this item: 2 stored becomes 3, which triggers
	/// the raise.
	/// </summary>
	public void RoleUpgrade(UpgradePlane.UpgradeMode mode)
	{
		if (mode == UpgradePlane.UpgradeMode.URM_SHEN)
		{
			// SHEN progress stops once JINGJIE_Shen reaches 4; the help entry is shown instead,
			// and the method returns before the script call at the end.
			if (Player.Instance.m_RoleGrowDatas.JINGJIE_Shen < 4)
			{
				int count = (int)this.GetMod(mode);
				count++;
				this.UpdateMod(mode);
				this.OpenPlane(mode, count);
				this._text.Text = string.Empty;
				// The count text appears after 1 second; on a completed set the completion text
				// replaces it at 2.5 seconds and RunUpgrade applies the raise at 5 seconds.
				TimeOutManager.SetTimeOut<int>(Main.Instance.transform, 1f, new Callback<int>(this.ShowShenText), count);
				this.UP_mode = string.Empty;
				if (count == 3)
				{
					// The level is raised now, before RunUpgrade runs, so RunUpgrade reads the new
					// level.
					Player.Instance.m_RoleGrowDatas.JINGJIE_Shen++;
					this.UP_mode = "shen";
					TimeOutManager.SetTimeOut(Main.Instance.transform, 2.5f, new Callback(this.SHENText));
					TimeOutManager.SetTimeOut<UpgradePlane.UpgradeMode>(Main.Instance.transform, 5f, new Callback<UpgradePlane.UpgradeMode>(this.RunUpgrade), mode);
				}
			}
			else
			{
				this.UP_mode = string.Empty;
				SM_HelpEnable.ExecHelp(1000826);
				return;
			}
		}
		else if (mode == UpgradePlane.UpgradeMode.URM_TI)
		{
			// TI has no level cap, unlike SHEN.
			int count = (int)this.GetMod(mode);
			count++;
			this.UpdateMod(mode);
			this.OpenPlane(mode, count);
			this._text.Text = string.Empty;
			TimeOutManager.SetTimeOut<int>(Main.Instance.transform, 1f, new Callback<int>(this.ShowTiText), count);
			this.UP_mode = string.Empty;
			if (count == 3)
			{
				this.UP_mode = "ti";
				Player.Instance.m_RoleGrowDatas.JINGJIE_Ti++;
				TimeOutManager.SetTimeOut(Main.Instance.transform, 2.5f, new Callback(this.TIText));
				TimeOutManager.SetTimeOut<UpgradePlane.UpgradeMode>(Main.Instance.transform, 5f, new Callback<UpgradePlane.UpgradeMode>(this.RunUpgrade), mode);
			}
		}
		// Script 44 runs with a mode-specific id after every counted item of either kind.
		GameData.Instance.ScrMan.Exec(44, (mode != UpgradePlane.UpgradeMode.URM_TI) ? 1001404 : 1001402);
	}

	public void TIText()
	{
		this._text.Text = "肉体得到淬炼，精血提高！\n收集三个炼体刚玉可提高生命上限";
	}

	public void SHENText()
	{
		this._text.Text = "神识得到扩展，灵力提高！\n收集三个炼神仙露可提高灵力上限";
	}

	/// <summary>
	/// Shows the SHEN text for the count (keys 1–3), then hides it 4 seconds later; counts without
	/// an entry show nothing.
	/// </summary>
	private void ShowShenText(int val)
	{
		string countText;
		if (this._allList.ContainsKey(val) && this._allList.TryGetValue(val, out countText))
		{
			this._text.Text = countText;
			this._text.transform.GetComponent<UIBistateInteractivePanel>().Reveal();
			TimeOutManager.SetTimeOut(base.transform.parent, 4f, new Callback(this._text.transform.GetComponent<UIBistateInteractivePanel>().Hide));
		}
	}

	/// <summary>
	/// Works like ShowShenText, but offset by 3, so TI count 1 reads key 4 and count 3 reads key 6.
	/// </summary>
	private void ShowTiText(int val)
	{
		string countText;
		if (this._allList.ContainsKey(val + 3) && this._allList.TryGetValue(val + 3, out countText))
		{
			this._text.Text = countText;
			this._text.transform.GetComponent<UIBistateInteractivePanel>().Reveal();
			TimeOutManager.SetTimeOut(base.transform.parent, 4f, new Callback(this._text.transform.GetComponent<UIBistateInteractivePanel>().Hide));
		}
	}

	public void SetMode(UpgradePlane.UpgradeMode mode)
	{
		this._CurrentMode = mode;
	}

	/// <summary>
	/// Every Show counts one item of _CurrentMode, which is TI unless SetMode changed it.
	/// </summary>
	public override void Show()
	{
		this.AdjustPosition();
		this._text.active = true;
		this.RoleUpgrade(this._CurrentMode);
		base.Show();
	}

	public override void Hide()
	{
		this.ClosePlane();
		base.Hide();
	}

	/// <summary>
	/// Pauses the game and disables hotkeys until ClosePlane runs. val must be 1–3, since it
	/// indexes the three-entry key arrays.
	/// </summary>
	public void OpenPlane(UpgradePlane.UpgradeMode mode, int val)
	{
		KeyManager.hotKeyEnabled = false;
		GameTime.PauseGame();
		this.AdjustPosition();
		this.PlaneObject.active = true;
		// All three slots of the mode are first reset and hidden; missing buttons are skipped
		// here, but the slots chosen below are used without a null check.
		for (int i = 1; i <= 3; i++)
		{
			string key = (mode != UpgradePlane.UpgradeMode.URM_SHEN) ? this.strTiBtnKey[i - 1] : this.strShenBtnKey[i - 1];
			UIButton btn = this.GetBtn(key);
			if (btn == null)
			{
				continue;
			}
			btn.SetControlState(UIButton.CONTROL_STATE.NORMAL);
			btn.active = false;
		}
		// The newest slot always sits at the centre (-0.15, 0) at scale 1.2, while earlier slots
		// are shown at scale 1 elsewhere; for SHEN val 2, UPBtnS2 is centred and UPBtnS1 moves to
		// y 3.6.
		string newKey = (mode != UpgradePlane.UpgradeMode.URM_SHEN) ? this.strTiBtnKey[val - 1] : this.strShenBtnKey[val - 1];
		UIButton newBtn = this.GetBtn(newKey);
		newBtn.active = true;
		newBtn.SetControlState(UIButton.CONTROL_STATE.ACTIVE);
		if (val == 1)
		{
			newBtn.transform.localPosition = new Vector3(-0.15f, 0f, -0.315918f);
			newBtn.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
			newBtn.transform.GetComponent<UIBistateInteractivePanel>().Reveal();
            if (mode == UpgradePlane.UpgradeMode.URM_SHEN)
			{
				// Each branch plays the mode's sound 0.8 seconds after opening.
				TimeOutManager.SetTimeOut(base.transform.parent, 0.8f, new Callback<int, AudioSource>(EZGUIManager.SetSoundEx), 5036, EZGUIManager._aLianShen);
			}
			else
			{
				TimeOutManager.SetTimeOut(base.transform.parent, 0.8f, new Callback<int, AudioSource>(EZGUIManager.SetSoundEx), 5037, EZGUIManager._aLianTi);
			}
			TimeOutManager.SetTimeOut(base.transform.parent, 3f, new Callback(newBtn.transform.GetComponent<UIBistateInteractivePanel>().Hide));
		}
		if (val == 2)
		{
			string firstKey = string.Empty;
			if (mode == UpgradePlane.UpgradeMode.URM_SHEN)
			{
				firstKey = "UPBtnS1";
				TimeOutManager.SetTimeOut(base.transform.parent, 0.8f, new Callback<int, AudioSource>(EZGUIManager.SetSoundEx), 5036, EZGUIManager._aLianShen);
			}
			else
			{
				firstKey = "UPBtnT1";
				TimeOutManager.SetTimeOut(base.transform.parent, 0.8f, new Callback<int, AudioSource>(EZGUIManager.SetSoundEx), 5037, EZGUIManager._aLianTi);
			}
			UIButton firstBtn = this.GetBtn(firstKey);
			firstBtn.active = true;
			firstBtn.SetControlState(UIButton.CONTROL_STATE.ACTIVE);
			firstBtn.transform.localScale = new Vector3(1f, 1f, 1f);
			firstBtn.transform.localPosition = new Vector3(-0.15f, 3.6f, -0.315918f);
			newBtn.transform.localPosition = new Vector3(-0.15f, 0f, -0.315918f);
			newBtn.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
			newBtn.transform.GetComponent<UIBistateInteractivePanel>().Reveal();
			TimeOutManager.SetTimeOut(base.transform.parent, 3f, new Callback(newBtn.transform.GetComponent<UIBistateInteractivePanel>().Hide));
		}
		if (val == 3)
		{
			string firstKey = string.Empty;
			string secondKey = string.Empty;
			if (mode == UpgradePlane.UpgradeMode.URM_SHEN)
			{
				firstKey = "UPBtnS1";
				secondKey = "UPBtnS2";
				UIButton firstBtn = this.GetBtn(firstKey);
				UIButton secondBtn = this.GetBtn(secondKey);
				firstBtn.active = true;
				firstBtn.SetControlState(UIButton.CONTROL_STATE.ACTIVE);
				secondBtn.active = true;
				secondBtn.SetControlState(UIButton.CONTROL_STATE.ACTIVE);
				firstBtn.transform.localScale = new Vector3(1f, 1f, 1f);
				secondBtn.transform.localScale = new Vector3(1f, 1f, 1f);
				firstBtn.transform.localPosition = new Vector3(-0.15f, 3.6f, -0.315918f);
				secondBtn.transform.localPosition = new Vector3(-4.579529f, -2.900002f, -0.315918f);
				TimeOutManager.SetTimeOut(base.transform.parent, 0.8f, new Callback<int, AudioSource>(EZGUIManager.SetSoundEx), 5036, EZGUIManager._aLianShen);
			}
			else
			{
				firstKey = "UPBtnT1";
				secondKey = "UPBtnT2";
				UIButton firstBtn = this.GetBtn(firstKey);
				UIButton secondBtn = this.GetBtn(secondKey);
				firstBtn.active = true;
				firstBtn.SetControlState(UIButton.CONTROL_STATE.ACTIVE);
				secondBtn.active = true;
				secondBtn.SetControlState(UIButton.CONTROL_STATE.ACTIVE);
				firstBtn.transform.localScale = new Vector3(1f, 1f, 1f);
				secondBtn.transform.localScale = new Vector3(1f, 1f, 1f);
				firstBtn.transform.localPosition = new Vector3(-0.15f, 3.6f, -0.315918f);
				// The second TI slot is placed away from the centre, like the second SHEN slot.
				secondBtn.transform.localPosition = new Vector3(-4.579529f, -2.900002f, -0.315918f);
				TimeOutManager.SetTimeOut(base.transform.parent, 0.8f, new Callback<int, AudioSource>(EZGUIManager.SetSoundEx), 5037, EZGUIManager._aLianTi);
			}
			newBtn.transform.localPosition = new Vector3(-0.15f, 0f, -0.315918f);
			newBtn.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
			newBtn.transform.GetComponent<UIBistateInteractivePanel>().Reveal();
			// The full set stays revealed for 5 seconds instead of 3.
			TimeOutManager.SetTimeOut(base.transform.parent, 5f, new Callback(newBtn.transform.GetComponent<UIBistateInteractivePanel>().Hide));
		}
		// Only the title background that matches the mode is shown.
		if (mode == UpgradePlane.UpgradeMode.URM_SHEN)
		{
			this.m_tBack.active = false;
			this.m_sBack.active = true;
		}
		else
		{
			this.m_sBack.active = false;
			this.m_tBack.active = true;
		}
	}

	/// <summary>
	/// Returns null when the key, the child of that name or its UIButton is missing.
	/// </summary>
	private UIButton GetBtn(string key)
	{
		if (key == null)
		{
			return null;
		}
		Transform child = this.PlaneObject.transform.FindChild(key);
		if (child == null)
		{
			return null;
		}
		UIButton btn = child.GetComponent<UIButton>();
		if (btn == null)
		{
			return null;
		}
		return btn;
	}

	/// <summary>
	/// Undoes OpenPlane: resumes game time and re-enables hotkeys after deactivating the whole
	/// plane.
	/// </summary>
	public void ClosePlane()
	{
		this.PlaneObject.SetActiveRecursively(false);
		GameTime.ReturnGame();
		KeyManager.hotKeyEnabled = true;
	}

	/// <summary>
	/// Applies the raise after a completed set; it returns silently if the current player or its
	/// attribute module is missing.
	/// </summary>
	public void RunUpgrade(UpgradePlane.UpgradeMode mode)
	{
		Player player = (Player)SceneManager.RoleMan.GetRole(Player.currentPlayerId);
		if (player == null)
		{
			return;
		}
		ModAttribute cModAttribute = player.m_cModAttribute;
		if (cModAttribute == null)
		{
			return;
		}
		if (mode == UpgradePlane.UpgradeMode.URM_TI)
		{
			// TI raises max HP by an amount picked from the level that RoleUpgrade already
			// incremented: level 1 gives 250, 3 gives 850 and 6 gives 2600; levels outside 1–6 add
			// nothing, but HP is still updated by percent.
			if (Player.Instance.m_RoleGrowDatas.JINGJIE_Ti == 1)
			{
				cModAttribute.UpdateAttributeNum(ATTRIBUTE_TYPE.ATT_MAXHP, 250f, true);
			}
			if (Player.Instance.m_RoleGrowDatas.JINGJIE_Ti == 2)
			{
				cModAttribute.UpdateAttributeNum(ATTRIBUTE_TYPE.ATT_MAXHP, 350f, true);
			}
			if (Player.Instance.m_RoleGrowDatas.JINGJIE_Ti == 3)
			{
				cModAttribute.UpdateAttributeNum(ATTRIBUTE_TYPE.ATT_MAXHP, 850f, true);
			}
			if (Player.Instance.m_RoleGrowDatas.JINGJIE_Ti == 4)
			{
				cModAttribute.UpdateAttributeNum(ATTRIBUTE_TYPE.ATT_MAXHP, 1000f, true);
			}
			if (Player.Instance.m_RoleGrowDatas.JINGJIE_Ti == 5)
			{
				cModAttribute.UpdateAttributeNum(ATTRIBUTE_TYPE.ATT_MAXHP, 1450f, true);
			}
			if (Player.Instance.m_RoleGrowDatas.JINGJIE_Ti == 6)
			{
				cModAttribute.UpdateAttributeNum(ATTRIBUTE_TYPE.ATT_MAXHP, 2600f, true);
			}
			cModAttribute.UpdateAttributePercent(ATTRIBUTE_TYPE.ATT_HP, 1f, true);
		}
		else
		{
			// SHEN always adds a flat 100 to max MP, whatever the level, then updates MP by
			// percent.
			cModAttribute.UpdateAttributeNum(ATTRIBUTE_TYPE.ATT_MAXMP, 100f, true);
			cModAttribute.UpdateAttributePercent(ATTRIBUTE_TYPE.ATT_MP, 1f, true);
		}
	}

	/// <summary>
	/// Pins the plane to a fixed world position, and returns early if the plane has not been built
	/// yet.
	/// </summary>
	public void AdjustPosition()
	{
		if (null == this.PlaneObject)
		{
			return;
		}
		float width = this.PlaneObject.transform.GetComponent<UIButton>().width;
		float height = this.PlaneObject.transform.GetComponent<UIButton>().height;
		this.PlaneObject.transform.position = new Vector3(0f, 122.8469f, 25f);
	}

	private void Awake()
	{
		this.RegisterGUI();
	}

	private void Update()
	{
	}
}
