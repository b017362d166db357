/*
 * Drives a talent panel with three weapon-type pages, each showing seven nodes joined by a
 * progress line, plus a description pane on the left, type buttons on the right and a
 * hold-to-charge button. Init instantiates the prefab hidden. Show then fetches the player's adept
 * data, caches child objects and wires input, clears the description, positions the panes and
 * selects the page for the worn weapon. Input arrives through OnChildEZMessage: type buttons
 * switch pages, node buttons show their description, and pressing the charge button sets a flag
 * that Update polls every frame to pour soul, redraw the line and refresh the texts. Update also
 * repeats a help prompt about every 60 seconds while the player's left-soul help ID is non-zero.
 */
using System.Collections.Generic;
using UnityEngine;

public class AdeptTalentPlane : GUIBase
{
    private const string KEY_PREFAB = "EZGUI/AdeptTalentPlane/AdeptTalentPlanePlus";
    private const string LineName = "line";
    private const string LinePointName = "linepoint";
    private const string LineNodeName = "Particle";
    private const string AddSoulNamePath = "Qh/ChongNeng";
    private const string AddSoulName = "ChongNeng";
    /// <summary>
    /// Passed to OnDisplayDesc to blank the level, soul, description and status texts; Show uses it
    /// before any node is chosen.
    /// </summary>
    private const int KEY_CLEAR_DESC = -10;
    /// <summary>
    /// Seconds between repeats of the left-soul help prompt in Update.
    /// </summary>
    private const float MaxLeftSoulTime = 60.0f;

    private AdeptTalent _pDatas = null;
    private GameObject Plane;
    private GameObject LeftPlane;
    private GameObject MiddlePlane;
    private GameObject RightPlane;
    private SpriteText QiHun;
    private SpriteText LevelDesc;
    private SpriteText QhDesc;
    private SpriteText Desc;
    private SpriteText Desc1;
    private SpriteText Desc2;
    private SpriteText Text;
    private UIButton m_UIBtChongneng;
    private bool _AddSoul = false;
    /// <summary>
    /// Node suffixes in drawing order. A node's full ID is the weapon type number written in front
    /// of the suffix, so type 2 with suffix 31 gives 231. Seven nodes need six segments, matching
    /// the six LineRenderers FindUI collects per page.
    /// </summary>
    private int[] PART_IDS = new int[7] { 11, 12, 21, 22, 31, 32, 41 };
    /// <summary>
    /// Child names of each type's page and of its right-side button, indexed by weapon type value
    /// minus one.
    /// </summary>
    private string[] PART_STRS = new string[3] { "zb", "fq", "sr" };
    private Dictionary<EquipCfgType, GameObject> AdeptPlane = new Dictionary<EquipCfgType, GameObject>();
    private Dictionary<EquipCfgType, List<LineRenderer>> AdeptLines = new Dictionary<EquipCfgType, List<LineRenderer>>();
    private Dictionary<EquipCfgType, Transform> AdeptLinePoints = 
        new Dictionary<EquipCfgType, Transform>();
    private Dictionary<EquipCfgType, Dictionary<int, UIStateToggleBtn>> AdeptParts =
        new Dictionary<EquipCfgType, Dictionary<int, UIStateToggleBtn>>();
    private Dictionary<string, UIButton> AdeptTypeBtn = 
        new Dictionary<string, UIButton>();
    /// <summary>
    /// Page currently shown; Update pours soul into this type and OnVigourSoul checks whether it
    /// can be charged.
    /// </summary>
    private EquipCfgType _NowWeaponType = EquipCfgType.EQCHILD_CT_MAGICWEAPON;

    /// <summary>
    /// Caches the current player's adept system in _pDatas and returns false if the player or that
    /// system is missing; later methods use _pDatas without checking it again.
    /// </summary>
    public bool FindData()
    {
        Player pPlayer = (Player)SceneManager.RoleMan.GetRole(Player.currentPlayerId);
        if (pPlayer == null || pPlayer.m_cAdeptSystem == null)
        {
            return false;
        }
        _pDatas = pPlayer.m_cAdeptSystem;
        if (_pDatas == null)
            return false;

        return true;
    }

    /// <summary>
    /// Each lookup runs only while its cache is empty, so calling this on every Show does not
    /// register delegates twice. It needs Init to have created Plane and returns at once otherwise.
    /// </summary>
    public void FindUI()
    {
        if (Plane == null)
        {
            return;
        }

        if (LeftPlane == null)
        {
            LeftPlane = Plane.transform.FindChild("Left").gameObject;
        }
        if (MiddlePlane == null)
        {
            MiddlePlane = Plane.transform.FindChild("Middle").gameObject;
        }
        if (RightPlane == null)
        {
            RightPlane = Plane.transform.FindChild("Right").gameObject;
        }

        if (AdeptPlane.Count < 1)
        {
            // The loop relies on the three weapon types having consecutive values starting at 1,
            // because (int)i - 1 indexes PART_STRS; GetWeaponTypeForIndex uses the same 1 to 3
            // mapping.
            for (EquipCfgType i = EquipCfgType.EQCHILD_CT_WEAPON; i <= EquipCfgType.EQCHILD_CT_DWEAPON; i++)
            {
                GameObject pBtnGameObject = MiddlePlane.transform.FindChild(PART_STRS[(int)i - 1]).gameObject;
                AdeptPlane.Add(i, pBtnGameObject);

                Transform LinesTransform = pBtnGameObject.transform.FindChild(LineName);
                List<LineRenderer> Lines = new List<LineRenderer>();
                // Line children are named 1 to 6; UpdateLine uses entry k for the segment from
                // point k to point k+1.
                for (int j = 0; j < 6; j++)
                {
                    Lines.Add(LinesTransform.FindChild((j + 1).ToString()).GetComponent<LineRenderer>());
                }
                AdeptLines.Add(i, Lines);
                AdeptLinePoints.Add(i, pBtnGameObject.transform.FindChild(LinePointName));

                Dictionary<int, UIStateToggleBtn> pPartBtns = new Dictionary<int, UIStateToggleBtn>();
                for (int j = 0; j < PART_IDS.Length; j++)
                {
                    // UpdateLine reads node positions from the toggle at "11/11", while the button
                    // at "11" below receives the node ID as Data and the click delegate.
                    UIStateToggleBtn pToggleBtn = pBtnGameObject.transform.FindChild(
                        PART_IDS[j] + "/" + PART_IDS[j]).GetComponent<UIStateToggleBtn>();
                    // Digits are concatenated, not added: type 1 and suffix 32 give "132", then
                    // 132.
                    int id = System.Convert.ToInt32(((int)i).ToString() + PART_IDS[j]);
                    pPartBtns.Add(id, pToggleBtn);
                    EventEZMsg pEvent = RegisterChildEZMsg(GUI_TYPE.UICMD_NONE, PART_STRS[(int)i - 1]);
                    if (pEvent == null)
                    {
                        continue;
                    }
                    UIStateToggleBtn pBtn = pBtnGameObject.transform.FindChild(PART_IDS[j].ToString()).GetComponent<UIStateToggleBtn>();
                    if (pBtn == null)
                    {
                        continue;
                    }
                    // OnChildEZMessage converts this Data back to the node ID on release.
                    pBtn.Data = id;
                    pBtn.AddInputDelegate(pEvent.OnCallBackMethod);
                }
                AdeptParts.Add(i, pPartBtns);
            }
        }

        if (QiHun == null)
        {
            QiHun = MiddlePlane.transform.FindChild("Qh/Value").GetComponent<SpriteText>();
        }
        if (QhDesc == null)
        {
            QhDesc = LeftPlane.transform.FindChild("Qihun").GetComponent<SpriteText>();
        }
        if (LevelDesc == null)
        {
            LevelDesc = LeftPlane.transform.FindChild("Jingjie").GetComponent<SpriteText>();
        }
        if (Desc == null)
        {
            Desc = LeftPlane.transform.FindChild("Desc1").GetComponent<SpriteText>();
        }
        if (Desc1 == null)
        {
            Desc1 = LeftPlane.transform.FindChild("Desc11").GetComponent<SpriteText>();
        }
        if (Desc2 == null)
        {
            Desc2 = LeftPlane.transform.FindChild("Desc2").GetComponent<SpriteText>();
        }
        if (Text == null)
        {
            Text = LeftPlane.transform.FindChild("text").GetComponent<SpriteText>();
        }

        // Right-side buttons are stored under "zb", "fq" and "sr"; OnChildEZMessage maps the same
        // keys back to weapon types.
        if (AdeptTypeBtn.Count < 1)
        {
            for (int j = 0; j < PART_STRS.Length; j++)
            {
                EventEZMsg pEvent = RegisterChildEZMsg(GUI_TYPE.UICMD_NONE, PART_STRS[j]);
                if (pEvent == null)
                {
                    continue;
                }
                UIButton pBtn = RightPlane.transform.FindChild(PART_STRS[j]).GetComponent<UIButton>();
                if (pBtn == null)
                {
                    continue;
                }
                pBtn.AddInputDelegate(pEvent.OnCallBackMethod);

                AdeptTypeBtn.Add(PART_STRS[j], pBtn);
                pBtn.soundOnOver = EZGUIManager._aButtonTwoOver;
            }
        }

        if (m_UIBtChongneng == null)
        {
            // The child key equals the button's object name, which OnChildEZMessage checks to
            // route press and release events to _AddSoul.
            EventEZMsg pEvent = RegisterChildEZMsg(GUI_TYPE.UICMD_NONE, AddSoulName);
            m_UIBtChongneng = MiddlePlane.transform.FindChild(AddSoulNamePath).GetComponent<UIButton>();
            if (m_UIBtChongneng != null && pEvent != null)
            {
                m_UIBtChongneng.AddInputDelegate(pEvent.OnCallBackMethod);
            }
        }
    }

    /// <summary>
    /// Centers the root and middle panes on the child-plane layer, then pins the left and right
    /// panes to their screen edges. Each side uses its own UIButton size when present and falls
    /// back to the fixed sizes below; the constant offsets afterwards move both panes inward.
    /// </summary>
    public void AdjustPosition()
    {
        Plane.transform.position = Position(GUI_LAYER.UILAYER_ESC_CHILD_CHILDPLANE,
            GUI_POS.UIPOS_MIDDLE, 0.0f, 0.0f);

        MiddlePlane.transform.position = Position(GUI_LAYER.UILAYER_ESC_CHILD_CHILDPLANE,
            GUI_POS.UIPOS_MIDDLE, 0.0f, 0.0f);
        // Replaces the world position set just above with a fixed offset from the parent.
        MiddlePlane.transform.localPosition = new Vector3(0.0f, -0.07f, 0.2f);

        float widthLeft = 6.7856f;
        float heightLeft = 14.4f;
        float widthRight = 6.3655f;
        float heightRight = 14.4f;

        {
            UIButton pBtn = LeftPlane.transform.GetComponent<UIButton>();
            if (pBtn != null)
            {
                widthLeft = pBtn.width;
                heightLeft = pBtn.height;
            }
            LeftPlane.transform.position = Position(GUI_LAYER.UILAYER_ESC_CHILD_CHILDPLANE,
            GUI_POS.UIPOS_LEFT, widthLeft, heightLeft);
            LeftPlane.transform.position = new Vector3(LeftPlane.transform.position.x + 6.4f, LeftPlane.transform.position.y - 0.07f, LeftPlane.transform.position.z);

        }
        {
            UIButton pBtn = RightPlane.transform.GetComponent<UIButton>();
            if (pBtn != null)
            {
                widthRight = pBtn.width;
                heightRight = pBtn.height;
            }

            RightPlane.transform.position = Position(GUI_LAYER.UILAYER_ESC_CHILD_CHILDPLANE, GUI_POS.UIPOS_RIGHT, widthRight, heightRight);
            RightPlane.transform.position = new Vector3(RightPlane.transform.position.x - 3.5f, RightPlane.transform.position.y - 0.07f, RightPlane.transform.position.z);

        }
    }

    /// <summary>
    /// Unknown falls back to the weapon page. All type buttons are re-enabled first, so only the
    /// chosen one ends up active and unclickable. Then only its page stays visible, its line is
    /// redrawn and the page's first node is described. _NowWeaponType is set before OnVigourSoul so
    /// the charge button reflects the new page.
    /// </summary>
    private void OnSelectWeaponType(EquipCfgType wtype)
    {
        if (wtype == EquipCfgType.EQCHILD_CT_UNKNOWN)
        {
            wtype = EquipCfgType.EQCHILD_CT_WEAPON;
        }

        foreach (KeyValuePair<string, UIButton> kvp in AdeptTypeBtn)
        {
            kvp.Value.controlIsEnabled = true;
            kvp.Value.SetControlState(UIButton.CONTROL_STATE.NORMAL);
        }
        // Types other than the three tested below keep the first button's key.
        string strBtnKey = PART_STRS[0];
        if (wtype == EquipCfgType.EQCHILD_CT_WEAPON)
        {
            strBtnKey = PART_STRS[0];
        }
        else if (wtype == EquipCfgType.EQCHILD_CT_MAGICWEAPON)
        {
            strBtnKey = PART_STRS[1];
        }
        else if (wtype == EquipCfgType.EQCHILD_CT_DWEAPON)
        {
            strBtnKey = PART_STRS[2];
        }
        AdeptTypeBtn[strBtnKey].SetControlState(UIButton.CONTROL_STATE.ACTIVE);
        AdeptTypeBtn[strBtnKey].controlIsEnabled = false;

        for (EquipCfgType i = EquipCfgType.EQCHILD_CT_WEAPON; i <= EquipCfgType.EQCHILD_CT_DWEAPON; i++)
        {
            if (wtype == i)
            {
                AdeptPlane[i].gameObject.SetActive(true);
            }
            else
            {
                AdeptPlane[i].gameObject.SetActive(false);
            }
        }

        UpdateLine(wtype);
        // Builds the ID of the page's first node from suffix 11, for example "211" for type 2.
        string strID = ((int)wtype).ToString() + "11";
        int id = FantasyTools.Toolset.Get<int>(strID);

        _NowWeaponType = wtype;

        OnDisplayDesc(id);
        OnVigourSoul();
    }

    /// <summary>
    /// Collects one point per reached node, in order, and joins consecutive points with the page's
    /// LineRenderers. An unlocked node adds its own position and turns on its Particle child. A
    /// locked node turns that effect off and adds a point only if GetAdpetPercent is above zero,
    /// placed that fraction of the way from the previous node toward it. The marker then sits on
    /// the last point, and unused segments are emptied.
    /// </summary>
    private void UpdateLine(EquipCfgType eType)
    {
        if (eType < EquipCfgType.EQCHILD_CT_WEAPON || eType > EquipCfgType.EQCHILD_CT_DWEAPON)
        {
            return;
        }
        List<LineRenderer> pLines = AdeptLines[eType];
        Transform pLinePoint = AdeptLinePoints[eType];
        List<Vector3> BtnPos = new List<Vector3>();
        for (int i = 0; i < PART_IDS.Length; i++)
        {
            string _ID = ((int)eType).ToString() + PART_IDS[i].ToString();
            int id = System.Convert.ToInt32(_ID);
            Transform pBtnTransform = AdeptParts[eType][id].transform;
            Vector3 pntPos = pBtnTransform.position;
            Transform fx = pBtnTransform.parent.FindChild(LineNodeName);
            AdeptTalent.AdeptData pData = _pDatas.GetAdeptData(id);
            if (!pData.IsLock)
            {
                //解开 
                if (fx != null)
                {
                    fx.active = true;
                }
                else
                {
                    Debug.LogWarning(DU.Warning(pBtnTransform.name, LineNodeName));
                }
                BtnPos.Add(pntPos);
                continue;
            }
            else
            {
                if (fx != null)
                {
                    fx.active = false;
                }
                else
                {
                    Debug.LogWarning(DU.Warning(pBtnTransform.name, LineNodeName));
                }
            }
            float percnt = _pDatas.GetAdpetPercent(pData);

            if (percnt > 0.0f)
            {
                //没解开，要判断
                if (i == 0)
                {
                    // A locked first node with partial progress has no previous node, so its own
                    // position is used.
                    BtnPos.Add(pntPos);
                }
                else
                {

                    int id2 = System.Convert.ToInt32(((int)eType).ToString() + PART_IDS[i - 1].ToString());
                    Vector3 pntPos2 = AdeptParts[eType][id2].transform.position;
                    // Example: nodes 11 and 12 unlocked and node 21 locked at 0.5 give three
                    // points, the third midway between 12 and 21, so segments 0 and 1 are drawn
                    // and 2 to 5 are cleared.
                    BtnPos.Add(pntPos2 + (pntPos - pntPos2) * percnt);
                }
            }
        }

        if (BtnPos.Count > 0)
        {
            // The marker moves to the furthest point reached; with no points it stays where it
            // was.
            pLinePoint.position = BtnPos[BtnPos.Count - 1];
        }
        for (int i = 1; i < BtnPos.Count; i++)
        {
            pLines[i - 1].SetVertexCount(2);
            pLines[i - 1].SetPosition(0, BtnPos[i - 1]);
            pLines[i - 1].SetPosition(1, BtnPos[i]);
        }
        // Clears every segment after the last one drawn; with zero or one point, Max keeps the
        // start at 0 so all six are cleared.
        for (int i = Mathf.Max(0, BtnPos.Count - 1); i < pLines.Count; i++)
        {
            pLines[i].SetVertexCount(0);
        }
   }

    /// <summary>
    /// Fills the left pane for one node. With KEY_CLEAR_DESC the texts stay empty, though the title
    /// still takes the name of whatever GetAdeptData returns for that key. A null lookup returns
    /// before any text changes.
    /// </summary>
    private void OnDisplayDesc(int _AdeptID)
    {
        if (Desc1 == null || Desc2 == null)
        {
            return;
        }

        AdeptTalent.AdeptData pData = _pDatas.GetAdeptData(_AdeptID);
        if (pData == null)
        {
            return;
        }
        string str = string.Empty;
        string str1 = string.Empty;
        string _desc = string.Empty;
        string _desc2 = string.Empty;
        Desc2.transform.parent.FindChild("Title").GetComponent<SpriteText>().Text = string.Empty;
        if (_AdeptID != KEY_CLEAR_DESC)
        {

            if (!string.IsNullOrEmpty(pData.Desc))
            {
                _desc = pData.Desc;
            }
            if (!string.IsNullOrEmpty(pData.Desc2))
            {
                _desc2 = pData.Desc2;
            }
            str = AmbitSystem.GetLevelName(pData.Level);
            str1 = pData.Count.ToString();
        }
        Desc2.transform.parent.FindChild("Title").GetComponent<SpriteText>().Text = pData.Name;
        LevelDesc.Text = "所需境界: " + str;
        QhDesc.Text = "所需器魂: " + str1;
        // Characters 0 to 7 follow an eight-space indent in Desc. The rest go to Desc1 with a line
        // break after indices 17, 27 and so on up to 77, which is every ten characters. A
        // 30-character text gives 8 characters, then lines of 10, 10 and 2.
        char[] sc = _desc.ToCharArray();
        string txtSt1 = string.Empty;
        string txtSt2 = string.Empty;
        for (int i = 0; i < _desc.Length; i++)
        {
            if (i <= 7)
            {
                txtSt1 += sc[i];
            }
            else
            {
                if (i == 17 || i == 27 || i == 37 || i == 47 || i == 57 || i == 67 || i == 77)
                {
                    txtSt2 = txtSt2 + sc[i] + '\n';
                }
                else
                {
                    txtSt2 += sc[i];
                }
            }
        }
        Desc.Text = "        " + txtSt1;
        Desc1.Text = txtSt2;
        Desc2.Text = _desc2;

        if (_AdeptID == KEY_CLEAR_DESC)
        {
            Text.Text = string.Empty;
        }
        else
        {
            // Status order: unlocked; otherwise, if the previous node is missing or unlocked,
            // either the level is too low or the remaining soul Count minus PourSoul is shown
            // (Count 50 and PourSoul 20 show 30); otherwise the previous node must be unlocked
            // first.
            if (pData.IsLock == false)
            {
                Text.Text = "已经解锁!";
            }
            else
            {

                AdeptTalent.AdeptData pDataPrevious = _pDatas.GetPreviousData(pData);
                if (pDataPrevious == null || pDataPrevious.IsLock == false)
                {
                    if (_pDatas.GetLevel() < pData.Level)
                    {
                        Text.Text = "等级还未达到!";
                    }
                    else
                    {
                        Text.Text = "还需要" + (pData.Count - pData.PourSoul) + "点器魂";
                    }
                }
                else
                {
                    Text.Text = "需先解锁上一个级别";
                }

            }
        }
    }

    /// <summary>
    /// Shows the total soul value and enables the charge button only when IsCanEnergy allows
    /// charging the current page; it needs FindUI to have cached m_UIBtChongneng.
    /// </summary>
    private void OnVigourSoul()
    {
        if (QiHun == null || _pDatas == null)
        {
            return;
        }
        int _Count = _pDatas.GetAdeptValue();
        QiHun.Text = _Count.ToString();
        if (_pDatas.IsCanEnergy(_NowWeaponType))
        {
            m_UIBtChongneng.SetControlState(UIButton.CONTROL_STATE.NORMAL);
        }
        else
        {
            m_UIBtChongneng.SetControlState(UIButton.CONTROL_STATE.DISABLED);
        }
    }

    /// <summary>
    /// Looks up the node and returns; OnChildEZMessage calls it on release just before
    /// OnDisplayDesc.
    /// </summary>
    public void OnClick(int _AdeptID)
    {
        AdeptTalent.AdeptData pData = _pDatas.GetAdeptData(_AdeptID);
        if (pData == null)
        {
            return;
        }
    }

    /// <summary>
    /// Maps 1 to 3 to the three pages; any other value gives unknown, which OnSelectWeaponType
    /// treats as the weapon page.
    /// </summary>
    private EquipCfgType GetWeaponTypeForIndex(int idx)
    {
        if (idx == 1)
        {
            return EquipCfgType.EQCHILD_CT_WEAPON;
        }
        else if (idx == 2)
        {
            return EquipCfgType.EQCHILD_CT_MAGICWEAPON;
        }
        else if (idx == 3)
        {
            return EquipCfgType.EQCHILD_CT_DWEAPON;
        }
        return EquipCfgType.EQCHILD_CT_UNKNOWN;
    }

    /// <summary>
    /// Returns 0 for any type outside the three pages.
    /// </summary>
    private int GetWeaponIndexForType(EquipCfgType idx)
    {
        if (idx == EquipCfgType.EQCHILD_CT_WEAPON)
        {
            return 1;
        }
        else if (idx == EquipCfgType.EQCHILD_CT_MAGICWEAPON)
        {
            return 2;
        }
        else if (idx == EquipCfgType.EQCHILD_CT_DWEAPON)
        {
            return 3;
        }
        return 0;
    }

    /// <summary>
    /// Bound to keypad plus in the editor by Awake; adds 999 to the soul attribute and refreshes
    /// the displayed value.
    /// </summary>
    public void TempAddHunVal()
    {
        Player.Instance.m_cModAttribute.UpdateAttributeNum(ATTRIBUTE_TYPE.ATT_HunVal, 999, true);
        OnVigourSoul();
    }

    string str_name = "sr";
    #region 父类函数重写
    /// <summary>
    /// Returns false if already initialized. Otherwise instantiates the prefab inactive under this
    /// GUI and hides it, leaving child lookup to the first Show.
    /// </summary>
    public override bool Init()
    {
        if (IsInited)
        {
            return false;
        }

        Plane = ResourceLoader.Load(KEY_PREFAB, typeof(GameObject)) as GameObject;
        Plane = GameObject.Instantiate(Plane) as GameObject;
        Plane.SetActive(false);
        SetParentEx(Plane);
        Hide();
        return true;
    }

    /// <summary>
    /// Order matters: data and UI must be cached before the description is cleared and before
    /// OnSelectWeaponType reads the button and page dictionaries. SetLeftSoul(0) clears the pending
    /// help ID, so Update stops repeating its prompt.
    /// </summary>
    public override void Show()
    {
        if (IsShow)
        {
            return;
        }

        base.Show();

        FindData();
        FindUI();

        SetLeftSoul(0);
        OnDisplayDesc(KEY_CLEAR_DESC);

        Plane.SetActive(true);
        AdjustPosition();

        EquipCfgType wType = Player.Instance.ItemFolder.WearOperate.GetWearWeaponType();
        // Runs the help entry only while the stored tutorial state is 0, setting it to 1 first so
        // it fires once.
        if (HelpBase.Instance().GetTecState(1000023) == 0)
        {
            HelpBase.Instance().SetTecState(1000023, 1);
            SM_HelpEnable.ExecHelp(1000209);
        }

        OnSelectWeaponType(wType);

        if (Singleton<EZGUIManager>.GetInstance().GetGUI("SystemPlane") != null)
        {
            Singleton<EZGUIManager>.GetInstance().GetGUI<SystemPlane>().ResetText(Plane.transform, 0);
        }
    }

    /// <summary>
    /// Records the key of the currently active type button in str_name before deactivating the
    /// panel.
    /// </summary>
    public override void Hide()
    {
        foreach (var v in AdeptTypeBtn.Keys)
        {
            if (AdeptTypeBtn[v].controlState == UIButton.CONTROL_STATE.ACTIVE)
            {
                str_name = v;
            }
        }
        if (Plane != null && Plane.activeSelf)
        {
            Plane.SetActive(false);
        }
        base.Hide();
    }

    #endregion

    #region 消息响应

    /// <summary>
    /// Returns 1 without calling the base handler for a null key, and for non-release events on
    /// anything other than the charge button. The charge button keeps _AddSoul true only from PRESS
    /// until the next release, move, drag or tap, so holding it pours soul every frame. On release,
    /// a parent named Right means a type button; anything else is treated as a node button whose
    /// Data holds its ID.
    /// </summary>
    public override int OnChildEZMessage(GUI_TYPE type, string strChildKey, POINTER_INFO pt)
    {
        if (strChildKey == null)
        {
            return 1;
        }
        if (pt.targetObj.gameObject.name == AddSoulName)
        {

            switch (pt.evt)
            {
                case POINTER_INFO.INPUT_EVENT.PRESS:
                    _AddSoul = true;
                    break;
                case POINTER_INFO.INPUT_EVENT.RELEASE_OFF:
                    _AddSoul = false;
                    break;
                case POINTER_INFO.INPUT_EVENT.RELEASE:
                    _AddSoul = false;
                    break;
                case POINTER_INFO.INPUT_EVENT.MOVE:
                    _AddSoul = false;
                    break;
                case POINTER_INFO.INPUT_EVENT.DRAG:
                    _AddSoul = false;
                    break;
                case POINTER_INFO.INPUT_EVENT.TAP:
                    _AddSoul = false;
                    break;
            }
            return base.OnChildEZMessage(type, strChildKey, pt);
        }

        if (pt.evt != POINTER_INFO.INPUT_EVENT.RELEASE)
        {
            return 1;
        }

        if (pt.targetObj.gameObject.transform.parent.name == "Right")
        {
            EquipCfgType _type = EquipCfgType.EQCHILD_CT_UNKNOWN;
            if (strChildKey == PART_STRS[0])
            {
                _type = EquipCfgType.EQCHILD_CT_WEAPON;
            }
            else if (strChildKey == PART_STRS[1])
            {
                _type = EquipCfgType.EQCHILD_CT_MAGICWEAPON;
            }
            else if (strChildKey == PART_STRS[2])
            {
                _type = EquipCfgType.EQCHILD_CT_DWEAPON;
            }
            if (_type != EquipCfgType.EQCHILD_CT_UNKNOWN)
            {
                OnSelectWeaponType(_type);
                EZGUIManager.SetSoundEx(5022, EZGUIManager._aButtonTwoClick);
            }
        }
        else if (!System.Convert.IsDBNull((pt.targetObj as IEZDragDrop).Data))
        {
            // Data was set to the node ID in FindUI.
            int id = System.Convert.ToInt32((pt.targetObj as IEZDragDrop).Data);
            OnClick(id);
            OnDisplayDesc(id);
        }
        return base.OnChildEZMessage(type, strChildKey, pt);
    }
    #endregion
    #region 私有函数
    /// <summary>
    /// Registers this GUI; the keypad shortcut is added only when running in the editor.
    /// </summary>
    public void Awake()
    {
        bool registered = RegisterGUI();
        if (Application.isEditor)
        {
            KeyManager.addUIKey(KeyCode.KeypadPlus, this.TempAddHunVal);
        }
    }

    /// <summary>
    /// Countdown for the repeating help prompt; -1 makes it fire on the next Update that sees a
    /// non-zero help ID.
    /// </summary>
    private float leftSoulTime = -1;
    /// <summary>
    /// Stores the help ID on the player's adept system and resets the countdown, so a non-zero ID
    /// triggers its prompt on the next frame and 0 stops the prompts.
    /// </summary>
    public void SetLeftSoul(int id)
    {
        if (Player.Instance == null)
        {
            UnityEngine.Debug.LogWarning(DU.Warning("SetLeftSoul"));
            return;
        }
        Player.Instance.m_cAdeptSystem.LeftSoulHelpID = id;
        leftSoulTime = -1;
    }

    void Update()
    {
        if (_AddSoul)
        {
            AdeptTalent.AdeptData pRet;
            // Called once per frame while the button is held. A result of 1 keeps pouring, any
            // other result releases the hold, and 2 with a node also runs that node's help and a
            // success sound.
            int result = _pDatas.UpdateSeqSoul(_NowWeaponType, out pRet);
            if (result != 1)
            {
                _AddSoul = false;
                if (result == 2)
                {
                    if (pRet != null)
                    {
                        SM_HelpEnable.ExecHelp(pRet.HelpID);
                        EZGUIManager.SetSoundEx(5034, EZGUIManager._aJTSuccse);
                    }
                }
            }
            // Redrawn on every held frame so the partial segment grows with progress.
            UpdateLine(_NowWeaponType);

            OnVigourSoul();
            if (pRet != null)
            {
                OnDisplayDesc(pRet.ID);
            }
        }

        if (Player.Instance != null && Player.Instance.m_cAdeptSystem.LeftSoulHelpID != 0)
        {
            // When the countdown is below zero, the prompt fires and the countdown restarts at 60.
            // It then falls by frame time, so the prompt repeats roughly every 60 seconds until
            // the ID returns to 0.
            if (leftSoulTime < 0)
            {
                leftSoulTime = MaxLeftSoulTime;
                SM_HelpEnable.ExecHelp(Player.Instance.m_cAdeptSystem.LeftSoulHelpID);
            }
            else
            {
                leftSoulTime -= GameTime.deltaTime;
            }
        }
    }
    #endregion
}
