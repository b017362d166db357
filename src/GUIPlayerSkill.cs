/*
 * Builds and runs a two-tab skill panel: a left tree of player skills in four type rows, and a
 * right grid of learned figure skills that can be equipped. Init loads the prefabs, clones the
 * panel, finds its child transforms, positions the parts, creates two IconBoxes and fills the left
 * one from PlayerSkillData and CSkillStaticManager, then hides the panel. Every Show resets to the
 * xianshu tab, recolours the left tree from the player's current skills and rebuilds the right
 * grid; Hide clears that grid again. Grid clicks come back through IconBox callbacks to fill the
 * shared middle description panel, and a right click equips or unequips a figure skill and updates
 * the head icon in PlayerGUI.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GUIPlayerSkill : GUIBase
{

    /// <summary>
    /// Prefab path for the whole panel; Init returns false if it does not load.
    /// </summary>
    const string uiGameObjPath = "EZGUI/Gongfa/PlayerSKill";
    /// <summary>
    /// Button templates for the two icon boxes; uiFigureIcon is loaded again on every Show and
    /// handed to the right box.
    /// </summary>
    const string uiIconPath = "EZGUI/Gongfa/Icon";
    const string uiFigureIconPath = "EZGUI/Gongfa/FigureIcon";
    /// <summary>
    /// Loop bound in RegistDelegate, which indexes both childKey and skillButtons with it.
    /// </summary>
    const int PLAYER_SKILL_NUM = 16;

    /// <summary>
    /// Assigned only at the end of a successful Init, so it stays null if Init returns early.
    /// </summary>
    public static GUIPlayerSkill instance = null;

    #region UIComponent

    public GameObject uiGameObj;
    GameObject uiIcon;
    GameObject uiFigureIcon;
    /// <summary>
    /// Indexed [type row][position]; the rows follow the order built in InitPlayerSkill, and the
    /// same pair addresses the matching button in leftIconBox.
    /// </summary>
    public SkillDescription[][] m_arrSkillDes;
    /// <summary>
    /// Indexed [group][k], groups being curse, evil and all other types; k is list order, not the
    /// grid column, which is Index - 1 (see GetFigureSkillDataByPos).
    /// </summary>
    FigureSkillData.Data[][] m_arrFigureSkillData;

    UIButton[] skillButtons;

    SpriteText skillName;
    SpriteText skillNeed;
    SpriteText skillDes;
    SpriteText skillDes1;
    SpriteText skillDes2;

    Transform leftPart;
    Transform rightPart;
    Transform middlePart;

    /// <summary>
    /// Right-grid button of the currently equipped figure skill, or null; RightClickFigureSkill
    /// compares each click with it to decide between equip and unequip.
    /// </summary>
    UIButton lastUseSkill;

    /// <summary>
    /// skillUsingCol marks held or equipped skills, skillNewCol is the dark default set on every
    /// left button before matching, skillUnusableCol greys lower tiers and unequipped figure
    /// skills.
    /// </summary>
    Color skillUsingCol = Color.white;
    Color skillNewCol = new Color(0.1f, 0.1f, 0.1f);
    Color skillUnusableCol = Color.gray;
    #endregion

    #region FatherSon_ControlPart
    string lestPartPath = "SkillTree";
    string rightPartPath = "Figure";
    string middlePartPath = "Middle";
    /// <summary>
    /// OnChildEZMessage looks a tapped key up here and passes its position to PlayMovie;
    /// RegistDelegate registers one message per key.
    /// </summary>
    string[] childKey = {"skill1", "skill2", "skill3", "skill4", "skill5", "skill6", "skill7", "skill8", "skill9", "skill10", "skill11","skill12", "skill13", "skill14", "skill15", "skill6"};
    int[] allSkillId = { 2000, 2001, 2002, 2003, 2013, 2014, 2015, 2016, 200, 2010, 2011, 2012, 2004, 2005, 2007, 2006 };

    Transform leftIconBoxTrans;
    Transform rightIconBoxTrans;
    public IconBox leftIconBox;
    IconBox rightIconBox;
	
	/// <summary>
	/// Tab buttons; a tap on either disables it and re-enables the other through Button_State.
	/// </summary>
	public UIButton _xianfu, _xianshu;
	
    #endregion

    /// <summary>
    /// Paths relative to the panel root; Group2 is also found again by name in OnCallXianShu and
    /// Show.
    /// </summary>
    string skillGroup1Path = "SkillTree/Group1";
    string figureSkillGroup = "SkillTree/Group2";
    string skillNameGoPath = "Middle/SkillInfo/SkillInfoFram/Title";
    string skillNeedGoPath = "Middle/SkillInfo/SkillInfoFram/Need";
    string skillDesGoPath = "Middle/SkillInfo/SkillInfoFram/Des";

    string VedioFatherPath = "Middle/Videos/";
    string[] vedioNames = new string[]{"Ne-Yo-So.Sick",string.Empty, string.Empty, string.Empty, string.Empty,
               string.Empty,string.Empty,string.Empty,string.Empty,string.Empty,string.Empty,string.Empty,string.Empty,string.Empty,string.Empty,string.Empty};//视频名称

    public GUIPlayerSkill()
        : base()
    {
    }

    /// <summary>
    /// Registers with the GUI system when the component wakes, ahead of Init.
    /// </summary>
    void Awake()
    {
        RegisterGUI();
    }

    /// <summary>
    /// Order matters: FindChild must run before AdjustPos and CreatIconBox, which read the
    /// transforms it sets, and CreatIconBox before InitPlayerSkill, which adds buttons to
    /// leftIconBox.
    /// </summary>
    public override bool Init()
    {
        uiGameObj = ResourceLoader.Load(uiGameObjPath, typeof(GameObject)) as GameObject;
        if (uiGameObj == null)
            return false;
        uiIcon = ResourceLoader.Load(uiIconPath, typeof(GameObject)) as GameObject;
        uiFigureIcon = ResourceLoader.Load(uiFigureIconPath, typeof(GameObject)) as GameObject;

        uiGameObj = Instantiate(uiGameObj) as GameObject;
        if (uiGameObj==null)
            return false;

		// The tab buttons are looked up on the fresh clone and hooked before the panel is parented
		// and laid out.
		_xianfu = uiGameObj.transform.FindChild("Figure/xianfu").GetComponent<UIButton>();
		_xianfu.AddInputDelegate(OnCallXianFu);
		_xianshu = uiGameObj.transform.FindChild("Figure/xianshu").GetComponent<UIButton>();
		_xianshu.AddInputDelegate(OnCallXianShu);
        SetParentEx(uiGameObj);
        FindChild();
        AdjustPos();
        CreatIconBox();

        InitPlayerSkill();

        // Hide only acts on an active panel; it clears the right grid and deactivates the clone,
        // so the panel starts hidden until Show.
        Hide();

        instance = this;

        return true;
    }

    void Start()
    {

    }

    void Update()
    {
    }

    /// <summary>
    /// Hooks each skill button to a child message keyed by childKey[i], so a tap reaches
    /// OnChildEZMessage carrying that key.
    /// </summary>
    void RegistDelegate()
    {
        for (int i = 0; i < PLAYER_SKILL_NUM; i++)
        {
            EventEZMsg eventEZMsg = RegisterChildEZMsg(GUI_TYPE.UICMD_NONE, childKey[i]);
            skillButtons[i].AddInputDelegate(eventEZMsg.OnCallBackMethod);
        }
    }
    public void GetSkillInfo()
    {
        if (m_arrSkillDes == null && CSkillStaticManager.GetInstance() != null)
        {
            CSkillStaticManager skillManager = CSkillStaticManager.GetInstance();

            int[] arrSkillID = Singleton<PlayerSkillData>.GetInstance().GetSortedSkillId();
        }
    }
    /// <summary>
    /// For each of four skill types, takes the sorted ids, looks up each static skill, stores its
    /// description and adds its icon to leftIconBox at (type, position). For example, three fire
    /// ids give m_arrSkillDes[0] length 3 and buttons (0,0), (0,1), (0,2).
    /// </summary>
    void InitPlayerSkill()
    {
        int[] fireArr = Singleton<PlayerSkillData>.GetInstance().GetSortedSkillID(PLAYER_SKILL_TYPE.FIRE);
        int[] magicArr = Singleton<PlayerSkillData>.GetInstance().GetSortedSkillID(PLAYER_SKILL_TYPE.SHIELD);
        int[] puppetArr = Singleton<PlayerSkillData>.GetInstance().GetSortedSkillID(PLAYER_SKILL_TYPE.PUPPET);
        int[] swordArr = Singleton<PlayerSkillData>.GetInstance().GetSortedSkillID(PLAYER_SKILL_TYPE.SWORD);


        // This order fixes the row index used everywhere else: 0 fire, 1 shield, 2 puppet, 3
        // sword.
        int[][] typeArr = { fireArr, magicArr, puppetArr, swordArr };
        m_arrSkillDes = new SkillDescription[4][];//初始化4种类型

        for (int i = 0; i < 4; i++)
        {
            m_arrSkillDes[i] = new SkillDescription[typeArr[i].Length];

            for (int j = 0; j < m_arrSkillDes[i].Length; j++)
            {
                // The prerequisite text comes from the skill named by InfluenceId; GetNeedDes
                // gives an empty string when that lookup yields null.
                CSkillBase skill = CSkillStaticManager.GetInstance().GetSkill(typeArr[i][j]);

                //获取技能信息
                m_arrSkillDes[i][j] = new SkillDescription(skill.ID,
                                                          skill.Name,
                                                          skill.MpValue,
                                                          GetNeedDes(CSkillStaticManager.GetInstance().GetSkill(skill.InfluenceId)),
                                                          skill.ToolTip,
                                                          skill.VideoFile);

                Texture2D tex2d = ResourceLoader.Load(skill.Icon, typeof(Texture2D)) as Texture2D; ;

                //存放UI
                leftIconBox.AddUIButton(tex2d, skill.Name, i, j);
            }
        }
    }

    //功法技能
    void ClickPlayerSkill(int x, int y, ref POINTER_INFO ptr)
    {
        //设置描述文字
        SetDesText(x, y);
    }

    //符法技能
    void ClickFigureSkill(int x, int y, ref POINTER_INFO ptr)
    {
        //设置描述文字
        SetFigureSkillInfo(x, y);
    }
  /// <summary>
  /// Puts both tabs back to enabled and normal; each tab handler then activates and disables its
  /// own button, so the selected tab cannot be tapped again.
  /// </summary>
  private void Button_State()
    {
        _xianfu.controlIsEnabled = true;
        _xianfu.SetControlState(UIButton.CONTROL_STATE.NORMAL);
        _xianshu.controlIsEnabled = true;
        _xianshu.SetControlState(UIButton.CONTROL_STATE.NORMAL);
    }
    /// <summary>
    /// On tap, switches to the xianfu tab: sound, active tab button, its "new" badge hidden, middle
    /// xianfu panel shown, frame and xianfu tree shown, xianshu tree hidden.
    /// </summary>
    void OnCallXianFu(ref POINTER_INFO ptr)
    {
        POINTER_INFO.INPUT_EVENT evt = ptr.evt;
        if (evt == POINTER_INFO.INPUT_EVENT.TAP)
        {
            Button_State();
            EZGUIManager.SetSoundEx(5022, EZGUIManager._aButtonTwoClick);
            _xianfu.SetControlState(UIButton.CONTROL_STATE.ACTIVE);
            _xianfu.controlIsEnabled = false;
            _xianfu.transform.FindChild("new").gameObject.active = false;
            uiGameObj.transform.FindChild("Middle/xianfu").active = true;
            uiGameObj.transform.FindChild("Middle/xianshu").active = false;
            uiGameObj.transform.FindChild("SkillTree/fukuang").gameObject.SetActiveRecursively(true);
            uiGameObj.transform.FindChild("SkillTree/xianfu").gameObject.SetActiveRecursively(true);
            // Only the z of Group2 and Group1 changes, x and y are kept; this tab sets Group2 to
            // -0.1 and Group1 to 5, while OnCallXianShu and Show use 7 and -0.1.
            uiGameObj.transform.FindChild("SkillTree/Group2").localPosition = new Vector3(uiGameObj.transform.FindChild("SkillTree/Group2").localPosition.x, uiGameObj.transform.FindChild("SkillTree/Group2").localPosition.y, -0.1f);
            uiGameObj.transform.FindChild("SkillTree/xianshu").gameObject.SetActiveRecursively(false);
            uiGameObj.transform.FindChild("SkillTree/Group1").localPosition = new Vector3(uiGameObj.transform.FindChild("SkillTree/Group1").localPosition.x, uiGameObj.transform.FindChild("SkillTree/Group1").localPosition.y, 5f);
        }
    }
    /// <summary>
    /// Mirror of OnCallXianFu for the xianshu tab, and it also reparents the right icon box.
    /// </summary>
    void OnCallXianShu(ref POINTER_INFO ptr)
    {
        POINTER_INFO.INPUT_EVENT evt = ptr.evt;
        if (evt == POINTER_INFO.INPUT_EVENT.TAP)
        {
            Button_State();
            EZGUIManager.SetSoundEx(5022, EZGUIManager._aButtonTwoClick);
            _xianshu.SetControlState(UIButton.CONTROL_STATE.ACTIVE);
            _xianshu.controlIsEnabled = false;
            uiGameObj.transform.FindChild("Middle/xianshu").active = true;
            uiGameObj.transform.FindChild("Middle/xianfu").active = false;
            uiGameObj.transform.FindChild("SkillTree/fukuang").gameObject.SetActiveRecursively(false);
            uiGameObj.transform.FindChild("SkillTree/xianfu").gameObject.SetActiveRecursively(false);
            uiGameObj.transform.FindChild("SkillTree/Group2").localPosition = new Vector3(uiGameObj.transform.FindChild("SkillTree/Group2").localPosition.x, uiGameObj.transform.FindChild("SkillTree/Group2").localPosition.y, 7f);
            uiGameObj.transform.FindChild("SkillTree/xianshu").gameObject.SetActiveRecursively(true);
            uiGameObj.transform.FindChild("SkillTree/Group1").localPosition = new Vector3(uiGameObj.transform.FindChild("SkillTree/Group1").localPosition.x, uiGameObj.transform.FindChild("SkillTree/Group1").localPosition.y, -0.1f);
            // leftIconBoxTrans.parent is SkillTree, so this finds SkillTree/Group2, the same path
            // rightIconBoxTrans was found by.
            rightIconBox.SetFather(leftIconBoxTrans.transform.parent.FindChild("Group2"));
        }
    }
    //选择一个被装备的技能
    void RightClickFigureSkill(int x, int y, ref POINTER_INFO ptr)
    {
        // A null result means the clicked cell holds no learned figure skill, and the click is
        // ignored.
        FigureSkillData.Data data = GetFigureSkillDataByPos(x, y);

        if (data == null)
            return;

        UIButton cliclSkill = rightIconBox.GetUIbutton(x, y);

        //最后一个被装备的技能
        if (cliclSkill == lastUseSkill)
        {
            //取消装备
            Player.Instance.SystemFigure.DetachSkill();
            // Clicking the equipped skill again unequips it: the role detaches it, the button
            // greys, the head icon shows the lock and lastUseSkill is cleared.
            cliclSkill.Color = skillUnusableCol;
            SetFigureBigIcon(null);
            cliclSkill.transform.FindChild("Type").active = false;
            lastUseSkill = null;
            return;
        }

        // A different skill was equipped before, so its button goes back to grey.
        if (lastUseSkill != null)
        {
            lastUseSkill.Color = skillUnusableCol;
            cliclSkill.transform.FindChild("Type").active = false;
        }
        // Hides the Type marker on every grid button so only the clicked one shows it afterwards.
        for (int i = 0; i < rightIconBox.buttonCollection.Count; i++)
        {
            for (int j = 0; j < rightIconBox.buttonCollection[i].Count; j++)
            {
                if (rightIconBox.buttonCollection[i][j] != null)
                {
                    rightIconBox.buttonCollection[i][j].transform.FindChild("Type").active = false;
                }
            }
        }
        cliclSkill.Color = skillUsingCol;
        cliclSkill.transform.FindChild("Type").active = true;
        // BK is enabled only long enough to set it ACTIVE, then disabled again, so it shows the
        // active look but cannot be pressed.
        cliclSkill.transform.FindChild("BK").GetComponent<UIButton>().controlIsEnabled = true;
        cliclSkill.transform.FindChild("BK").GetComponent<UIButton>().SetControlState(UIButton.CONTROL_STATE.ACTIVE);
        cliclSkill.transform.FindChild("BK").GetComponent<UIButton>().controlIsEnabled = false;
        lastUseSkill = cliclSkill;

        // The energy cost is stored before SetFigureBigIcon, which compares Skill_enager with
        // SystemFigure.Energy to choose the head tint.
        Player.Instance.m_RoleGrowDatas.Skill_enager = data.EnergyCost_F;
        //发送给Role
        Player.Instance.SystemFigure.ResetSkill(data.ID);

        Texture2D figureIcon = ResourceLoader.Load(data.IconPath, typeof(Texture2D)) as Texture2D; ;
        SetFigureBigIcon(figureIcon);
        // Script 44 runs for help entry 1000022 only while that id is not yet in the player's help
        // group.
        if (!Player.Instance._helpBase.m_HelpGroup.ContainsKey(1000022))
        {
            GameData.Instance.ScrMan.Exec(44, 1000022);
        }
    }

    #region UI功能函数

    UIButton CreatButton(Texture2D texture, string content)
    {
        // Clones the icon prefab; a null texture hides the renderer, and the text is set only when
        // the button has a spriteText.
        GameObject clone = Instantiate(uiIcon) as GameObject;
        UIButton uiBotton = clone.GetComponent<UIButton>();
        Renderer render = uiBotton.renderer;
        if (texture != null)
        {
            render.enabled = true;
            render.material.mainTexture = texture;
        }
        else
        {
            render.enabled = false;
        }
        if (uiBotton.spriteText != null)
        {
            uiBotton.Text = content;
        }

        return uiBotton;
    }

    //玩家技能需要的前置技能
    string GetNeedDes(CSkillBase needSkill)
    {
        // Returns "需要 " followed by the prerequisite name, or an empty string when there is no
        // prerequisite.
        if (needSkill != null)
        {
            string ret = "需要 " + needSkill.Name;
            return ret;
        }

        return string.Empty;
    }

    //设置技能显示
    public void SetSkillProgress(Role role)
    {
        // Nothing happens for a null role; the skill module itself is read from role 1 of RoleMan,
        // not from the argument.
        if (role != null)
        {
            ModSkillProperty modSkill = (ModSkillProperty)SceneManager.RoleMan.GetRole(1).GetModule(MODULE_TYPE.MT_SKILL);
            SSkillCoolTime[] cSkill = modSkill.M_cSkills;
            List<int> list_type = new List<int>();
            // The first four cool-time slots hold the player's current skills; null slots are
            // skipped.
            for (int i = 0; i < 4; i++)
                if (cSkill[i] != null)
                    list_type.Add(cSkill[i].ID);
            // First pass clears every "new" badge in the tree.
            for (int i = 0; i < m_arrSkillDes.Length; i++)
            {
                for (int j = m_arrSkillDes[i].Length; j >= 0; j--)
                {
                    UIButton ite = leftIconBox.GetUIbutton(i, j);
                    if (ite != null)
                    {
                        ite.transform.FindChild("new").gameObject.active = false;
                    }
                }
            }
            int[] player_open_skill = list_type.ToArray();
            // Second pass walks each type row from its top position down: each button is darkened,
            // and at the first held skill it turns white, all lower positions turn grey and the
            // row stops. With positions 0..3 and the held skill at 2: 3 stays dark, 2 is white, 1
            // and 0 are grey.
            for (int i = 0; i < m_arrSkillDes.Length; i++)
            {
                for (int j = m_arrSkillDes[i].Length; j >= 0; j--)
                {
                    bool if_find = false;
                    UIButton ite = leftIconBox.GetUIbutton(i, j);
                    if (ite != null)
                    {
                        ite.Color = skillNewCol;
                        for (int k = 0; k < player_open_skill.Length; k++)
                        {
                            if (player_open_skill[k] == m_arrSkillDes[i][j].id)
                            {
                                if_find = true;
                                ite.Color = skillUsingCol;
                                // m_GFItmeInfo_NEW records ids already announced, so the badge
                                // shows only the first time a held skill is seen.
                                if (!Player.Instance.m_RoleGrowDatas.m_GFItmeInfo_NEW.Contains(m_arrSkillDes[i][j].id.ToString()))
                                {
                                    Player.Instance.m_RoleGrowDatas.m_GFItmeInfo_NEW.Add(m_arrSkillDes[i][j].id.ToString());
                                    ite.transform.FindChild("new").gameObject.active = true;
                                    // Hides the button's panel after 0.1 s and reveals it at 0.2
                                    // s.
                                    TimeOutManager.SetTimeOut(Main.Instance.transform, 0.1f, ite.transform.GetComponent<UIBistateInteractivePanel>().Hide);
                                    TimeOutManager.SetTimeOut(Main.Instance.transform, 0.2f, ite.transform.GetComponent<UIBistateInteractivePanel>().Reveal);
                                }
                                else
                                {
                                    ite.transform.FindChild("new").gameObject.active = false;
                                }
                                for (int l = j - 1; l >= 0; l--)
                                {
                                    ite = leftIconBox.GetUIbutton(i, l);
                                    if (ite != null)
                                    {
                                        ite.Color = skillUnusableCol;
                                    }
                                }
                                // Ends the id search; the if_find check below then ends the whole
                                // row.
                                break;
                            }
                        }
                        if (if_find)
                        { break; }
                    }
                }
            }
        }
    }
    //设置符咒技能图标
    void SetFigureIcone(Player player)
    {
        // Does nothing for a null player, leaving the grid as it was.
        if (player == null)
            return;

        List<FigureSkillData.Data> curseIcon = new List<FigureSkillData.Data>();
        List<FigureSkillData.Data> evilIcon = new List<FigureSkillData.Data>();
        List<FigureSkillData.Data> naturalIcon = new List<FigureSkillData.Data>();

        // Sorts learned ids into CURSE, EVIL and everything else; an id with no data ends the
        // loop, so ids after it are not listed.
        foreach (int elem in player.SystemFigure.LearnedSkillID)
        {
            FigureSkillData.Data temp = Singleton<FigureSkillData>.GetInstance().GetFigureSkillData(elem);
            if (temp == null)
                break;
            if (temp.Type == PLAYER_SKILL_TYPE.CURSE)
                curseIcon.Add(temp);
            else if (temp.Type == PLAYER_SKILL_TYPE.EVIL)
                evilIcon.Add(temp);
            else
                naturalIcon.Add(temp);
        }

        //得到装备的符咒
        FigureSkillData.Data figureData = Singleton<FigureSkillData>.GetInstance().GetFigureSkillData(player.SystemFigure.SkillID);
        int attachID = 0;
        //显示装备的符咒
        if (figureData != null)
        {
            Texture2D tex2d = ResourceLoader.Load(figureData.IconPath, typeof(Texture2D)) as Texture2D;
            SetFigureBigIcon(tex2d);
            attachID = figureData.ID;
        }
        else
        {
            SetFigureBigIcon(null);
            // With nothing equipped, the Type markers on the current buttons are hidden before the
            // grid is cleared.
            for (int i = 0; i < rightIconBox.buttonCollection.Count; i++)
            {
                for (int j = 0; j < rightIconBox.buttonCollection[i].Count; j++)
                {
                    rightIconBox.buttonCollection[i][j].transform.FindChild("Type").active = false;
                }
            }
        }

        // Clears the grid before rebuilding it from the three lists.
        rightIconBox.Clear();

        // Group order curse 0, evil 1, others 2; this is the x used by the click callbacks and
        // GetFigureSkillDataByPos.
        m_arrFigureSkillData = new FigureSkillData.Data[][] { curseIcon.ToArray(), evilIcon.ToArray(), naturalIcon.ToArray() };

        for (int i = 0; i < m_arrFigureSkillData.Length; i++)
        {
            for (int j = 0; j < m_arrFigureSkillData[i].Length; j++)
            {
                Texture2D tex2d = ResourceLoader.Load(m_arrFigureSkillData[i][j].IconPath, typeof(Texture2D)) as Texture2D;

                // Index is one-based: a skill with Index 3 goes to column 2 of its group row.
                rightIconBox.AddUIButton(tex2d, string.Empty, i, m_arrFigureSkillData[i][j].Index - 1);
                UIButton tempButt = rightIconBox.GetUIbutton(i, m_arrFigureSkillData[i][j].Index - 1);


                // The equipped skill's button is marked and becomes lastUseSkill again, since the
                // previous buttons were just cleared.
                if (m_arrFigureSkillData[i][j].ID == attachID)
                {
                    tempButt.Color = skillUsingCol;
                    tempButt.transform.FindChild("Type").active = true;
                    lastUseSkill = tempButt;
                }
                else
                {
                    tempButt.Color = skillUnusableCol;
                    tempButt.transform.FindChild("Type").active = false;
                }
            }
        }
    }

    void SetButtonColor(int from, int to, int[] id)
    {
    }

    Color GetButtonColor()
    {
        return Color.red;
    }

    /// <summary>
    /// On a tap, finds the first childKey equal to the message key and plays the movie at that
    /// position; every other event, and any unmatched key, is ignored, and the result is always 0.
    /// </summary>
    public override int OnChildEZMessage(GUI_TYPE type, string strChildKey, POINTER_INFO pt)
    {
        if (pt.evt == POINTER_INFO.INPUT_EVENT.TAP)
        {
            for (int i = 0; i < childKey.Length; i++)
            {
                if (childKey[i] == strChildKey)
                {
                    PlayMovie(i);
                    break;
                }
            }
        }

        return 0;
    }

    #endregion

    //======================Video=========================

    public void PlayMovie(int movieIndex)
    {
        StopMovie();
    }

    public void StopMovie()
    {
    }

    void PlayAudio(AudioClip clip)
    {
    }

    //==================更新设置======================

    void SetDesText(int x, int y)
    {
        // x is the type row and y the position in m_arrSkillDes, the same pair the left IconBox
        // passes.
        SetInfoText(m_arrSkillDes[x][y].skillName, m_arrSkillDes[x][y].skillDes, GetPlayerSkillCostDes(m_arrSkillDes[x][y].cost));
    }

    string GetPlayerSkillCostDes(float cost)
    {
        // A cost of 12 gives "灵力消耗：12".
        return "灵力消耗：" + cost;
    }

    /// <summary>
    /// COMBO lists every cost with commas, so {3, 5} gives "符能消耗：3,5"; ONCETIME shows the first
    /// cost; LOOP shows the first cost plus "点/秒"; any other type gets the prefix alone. ONCETIME
    /// and LOOP need at least one cost entry.
    /// </summary>
    string GetFigureSkillCostDes(FigureSkillData.Data data)
    {
        string des = "符能消耗：";
        if (data.UseType == SKILL_USE_TYPE.COMBO)
        {
            for (int i = 0; i < data.EnergyCost.Length; i++)
            {
                des += data.EnergyCost[i];
                if (i != data.EnergyCost.Length - 1)
                {
                    des += ",";
                }
            }
            return des;
        }
        else if (data.UseType == SKILL_USE_TYPE.ONCETIME)
        {
            return des + data.EnergyCost[0];
        }
        else if (data.UseType == SKILL_USE_TYPE.LOOP)
        {
            return des + data.EnergyCost[0] + "点/秒";
        }
        return des;

    }

    void SetFigureSkillInfo(int x, int y)
    {
        FigureSkillData.Data data = GetFigureSkillDataByPos(x, y);
        if (data == null)
            return;

        SetInfoText(data.Name, data.Description, GetFigureSkillCostDes(data));
    }

    /// <summary>
    /// Linear scan of group x for the entry whose Index - 1 equals y; returns null when no entry
    /// sits in that column.
    /// </summary>
    FigureSkillData.Data GetFigureSkillDataByPos(int x, int y)
    {
        FigureSkillData.Data data = null;

        for (int i = 0; i < m_arrFigureSkillData[x].Length; i++)
        {
            if (m_arrFigureSkillData[x][i].Index - 1 == y)
            {
                data = m_arrFigureSkillData[x][i];
                break;
            }
        }
        return data;
    }

    //设置文本
    void SetInfoText(string name, string des, string need)
    {
        skillName.Text = name;
        skillNeed.Text = need;


        // Splits the description at its last '*': the part before fills Des and Des1, the part
        // after fills Des2 and Des3.
        char[] itemDes = des.ToCharArray();

        string Des = string.Empty;
        string Des1 = string.Empty;
        string Des2 = string.Empty;
        string Des3 = string.Empty;

        int signPos = 0;

        // Without a '*', signPos stays 0, so Des and Des1 stay empty and Des2 and Des3 start from
        // the second character.
        for (int i = 0; i < des.Length; i++)
        {
            if (itemDes[i] == '*')
                signPos = i;
        }

        // Characters 0 to 12 (13 chars) go to Des, the rest before '*' to Des1, with a line break
        // after the characters at 27 and 40.
        for (int i = 0; i < signPos; i++)
        {
            if (i <= 12)
            {
                Des += itemDes[i];
            }
            else if (i == 27 || i == 40)
            {
                Des1 += itemDes[i] + "\n";
            }
            else
            {
                Des1 += itemDes[i];
            }
        }

        // The 13 characters after '*' go to Des2 and the rest to Des3; with '*' at 20, indices 21
        // to 33 fill Des2.
        for (int i = signPos + 1; i < des.Length; i++)
        {
            if (i <= signPos + 13)
            {
                Des2 += itemDes[i];
            }
            else
            {
                Des3 += itemDes[i];
            }
        }

        // Des and Des2 are the first lines of their blocks and get an eight-space indent.
        skillDes.Text = "        " + Des;
        skillDes1.Text = Des1;
        skillDes2.Text = "        " + Des2;
        skillDes2.transform.parent.FindChild("Des3").GetComponent<SpriteText>().Text = Des3;
    }

    //清除文本
    void ClearDesText()
    {
        skillName.Text = string.Empty;
        skillNeed.Text = string.Empty;
        skillDes.Text = string.Empty;
        skillDes1.Text = string.Empty;
        skillDes2.Text = string.Empty;
        skillDes2.transform.parent.FindChild("Des3").GetComponent<SpriteText>().Text = string.Empty;
    }
    //查找视频
    void LoadVideoBySkillInfo()
    {
    }

    //设置挂件显示
    void SetFigureBigIcon(Texture2D texture)
    {
        // A null texture puts the lock icon on the head in PlayerGUI and returns before the tint
        // and sound.
        if (texture == null)
        {
            Texture2D lockIcon = ResourceLoader.Load("GameLegend/Icon/Item/lock", typeof(Texture2D)) as Texture2D;
            Singleton<EZGUIManager>.GetInstance().GetGUI<PlayerGUI>()._cPlayerPanel.transform.FindChild("Player/Back/head").GetComponent<MeshRenderer>().material.mainTexture = lockIcon;
            return;
        }
        // The head is tinted light grey (0.8) when the stored cost fits the current energy and
        // dark grey (0.3) when it does not.
        if (Player.Instance.m_RoleGrowDatas.Skill_enager <= Player.Instance.SystemFigure.Energy)
        {
            Singleton<EZGUIManager>.GetInstance().GetGUI<PlayerGUI>()._cPlayerPanel.transform.FindChild("Player/Back/head").GetComponent<MeshRenderer>().material.color = new Color(0.8f, 0.8f, 0.8f);
        }
        else
        {
            Singleton<EZGUIManager>.GetInstance().GetGUI<PlayerGUI>()._cPlayerPanel.transform.FindChild("Player/Back/head").GetComponent<MeshRenderer>().material.color = new Color(0.3f, 0.3f, 0.3f);
        }
        Singleton<EZGUIManager>.GetInstance().GetGUI<PlayerGUI>()._cPlayerPanel.transform.FindChild("Player/Back/head").GetComponent<MeshRenderer>().material.mainTexture = texture;

        EZGUIManager.SetSoundEx(5033, EZGUIManager._aSkill);
    }

    //通过路径载入技能
    void LoadSkillByStaticPath()
    {
    }

    UIButton[] FindUIButtonCom(Transform father)
    {
        return father.GetComponentsInChildren<UIButton>();
    }

    //找到装备部件的FatherObj
    void FindChild()
    {
        // All lookups are relative to the panel clone, so this must run after Init instantiates
        // it.
        Transform tf = uiGameObj.transform;
        leftIconBoxTrans = tf.Find(skillGroup1Path);
        rightIconBoxTrans = tf.Find(figureSkillGroup);

        skillName = tf.Find(skillNameGoPath).GetComponent<SpriteText>();
        skillNeed = tf.Find(skillNeedGoPath).GetComponent<SpriteText>();
        skillDes = tf.Find(skillDesGoPath).GetComponent<SpriteText>();
        skillDes1 = tf.Find("Middle/SkillInfo/SkillInfoFram/Des1").GetComponent<SpriteText>();
        skillDes2 = tf.Find("Middle/SkillInfo/SkillInfoFram/Des2").GetComponent<SpriteText>();

        leftPart = tf.Find(lestPartPath);
        rightPart = tf.Find(rightPartPath);
        middlePart = tf.Find(middlePartPath);
    }
    void CreatIconBox()
    {
        // The left box sits at Group1 and is parented to it here; the right box gets its parent
        // later, on a tab switch or Show.
        leftIconBox = new IconBox(leftIconBoxTrans.position, uiIcon, 1.1f, 1f, 1);
        leftIconBox.SetFather(leftIconBoxTrans);
        leftIconBox.SetLeftClick(ClickPlayerSkill);
        // Moves Group2 by -0.85 in x and -0.9 in y from its own position and sets z to 5; this
        // runs once, from Init.
        rightIconBoxTrans.localPosition = new Vector3(uiGameObj.transform.FindChild("SkillTree/Group2").localPosition.x -0.85f, uiGameObj.transform.FindChild("SkillTree/Group2").localPosition.y-0.9f, 5f);
        rightIconBox = new IconBox(rightIconBoxTrans.position, uiFigureIcon, 0.22f, 1.2f, 2);
        rightIconBox.SetLeftClick(ClickFigureSkill);
        rightIconBox.SetRightClick(RightClickFigureSkill);
    }

    /// <summary>
    /// Each part is first placed with Position and then offset, so repeated calls from Show do not
    /// pile up: left part middle then 3.5 left, right part right-anchored by its size then 3.5 left
    /// and 0.07 down, middle part centred.
    /// </summary>
    public void AdjustPos()//主菜单位置调整
    {
        UIButton b = leftPart.GetComponent<UIButton>();
        leftPart.position = Position(GUI_LAYER.UILAYER_ESC_CHILDPLANE, GUI_POS.UIPOS_MIDDLE, 0, 0);
        leftPart.position = new Vector3(leftPart.position.x - 3.5f, leftPart.position.y, leftPart.position.z);

        b = rightPart.GetComponent<UIButton>();
        rightPart.position = Position(GUI_LAYER.UILAYER_ESC_CHILDPLANE,
                                                GUI_POS.UIPOS_RIGHT, b.width,
                                                b.height);
        rightPart.position = new Vector3(rightPart.position.x - 3.5f, rightPart.position.y-0.07f, rightPart.position.z);
        middlePart.position = Position(GUI_LAYER.UILAYER_ESC_CHILDPLANE, GUI_POS.UIPOS_MIDDLE, 0, 0);;
    }
    //显示技能
    public override void Show()
    {
        // Acts only when the panel is inactive, so a second Show while open does not rebuild
        // anything.
        if (uiGameObj.active == false)
        {
            uiGameObj.SetActiveRecursively(true);

            _xianfu.transform.FindChild("new").gameObject.active = false;
            // Gives the right box a freshly loaded prefab before SetFigureIcone creates its
            // buttons.
            uiFigureIcon = ResourceLoader.Load(uiFigureIconPath, typeof(GameObject)) as GameObject;
            rightIconBox.iconPrefab = uiFigureIcon;

            // Same state as tapping the xianshu tab, without the sound and before the grid is
            // rebuilt.
            Button_State();
            _xianshu.SetControlState(UIButton.CONTROL_STATE.ACTIVE);
            _xianshu.controlIsEnabled = false;
            uiGameObj.transform.FindChild("Middle/xianshu").active = true;
            uiGameObj.transform.FindChild("Middle/xianfu").active = false;
            uiGameObj.transform.FindChild("SkillTree/fukuang").gameObject.SetActiveRecursively(false);
            uiGameObj.transform.FindChild("SkillTree/xianfu").gameObject.SetActiveRecursively(false);
            uiGameObj.transform.FindChild("SkillTree/Group2").localPosition = new Vector3(uiGameObj.transform.FindChild("SkillTree/Group2").localPosition.x, uiGameObj.transform.FindChild("SkillTree/Group2").localPosition.y, 7f);
            uiGameObj.transform.FindChild("SkillTree/xianshu").gameObject.SetActiveRecursively(true);
            uiGameObj.transform.FindChild("SkillTree/Group1").localPosition = new Vector3(uiGameObj.transform.FindChild("SkillTree/Group1").localPosition.x, uiGameObj.transform.FindChild("SkillTree/Group1").localPosition.y, -0.1f);              
            AdjustPos();

            if (SceneManager.RoleMan != null)
            {
                Player player = SceneManager.RoleMan.GetRole(1) as Player;
                // SetSkillProgress recolours the left tree, then SetFigureIcone rebuilds the right
                // grid and restores lastUseSkill.
                SetSkillProgress(player);
                SetFigureIcone(player);
            }
            // Parents the right box to SkillTree/Group2.
            rightIconBox.SetFather(leftIconBoxTrans.transform.parent.FindChild("Group2"));
            if (Singleton<EZGUIManager>.GetInstance().GetGUI("SystemPlane") != null)
            {
                Singleton<EZGUIManager>.GetInstance().GetGUI<SystemPlane>().ResetText(uiGameObj.transform, 11);
            }
            // Script 44 runs for help entry 1000021 only when that id is not yet in the help group
            // and the right grid has at least one row.
            if (!Player.Instance._helpBase.m_HelpGroup.ContainsKey(1000021)&&rightIconBox.buttonCollection.Count>0)
            {
                GameData.Instance.ScrMan.Exec(44, 1000021);
            }
        }
    }
    //隐藏技能
    public override void Hide()
    {
        // Clears the right grid and stops the movie before deactivating; the grid exists only
        // while the panel is shown, since Show rebuilds it.
        if (uiGameObj.active == true)
        {
            rightIconBox.Clear();
            StopMovie();
            uiGameObj.SetActiveRecursively(false);
        }
    }

    /// <summary>
    /// Also stops the movie whenever the component is disabled.
    /// </summary>
    void OnDisable()
    {
        StopMovie();
    }

}
