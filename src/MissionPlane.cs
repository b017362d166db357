/*
 * Drives a mission notebook panel with six chapter buttons on the right, keyed 1 to 6, and a
 * middle area for chapter or mission text and a picture. Init instantiates the prefab, stores the
 * buttons in m_chapterList with a matching false entry in m_chapterComplete, finds the text and
 * image parts, places the panel, wires each button to a numeric key and hides it. Each time Show
 * makes the panel visible, SetInfo reads the player's current chapter, shows and sets the buttons
 * up to it and hides later ones, then AddDate fills the middle area for that chapter.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MissionPlane : SynopsisChildBase
{
    /// <summary>
    /// Resource path of the panel prefab; the KEY_ constants are child paths under the instantiated
    /// panel.
    /// </summary>
    public const string CHAPTER                  = "EZGUI/NotePlane/MissionPlane";

    public const string KEY_CHAPTER_FIRST        = "Right/ChapterOne";
    public const string KEY_CHAPTER_SECOND       = "Right/ChapterTwo";
    public const string KEY_CHAPTER_THIRD        = "Right/ChapterThree";
    public const string KEY_CHAPTER_FOURTH       = "Right/ChapterFour";
    public const string KEY_CHAPTER_FIFTHS       = "Right/ChapterFive";
    public const string KEY_CHAPTER_SIXTH        = "Right/ChapterSix";
    public const string KEY_CHAPTER_MAIN_TEXT    = "Middle/ChapterText";
    public const string KEY_CHAPTER_MAIN_IMAGE   = "Middle/ChapterImage";
    public const string KEY_CHAPTER_PURSUE       = "Middle/ChapterPursue";
    public const string KEY_CHAPTER_NOPURSUE     = "Middle/ChapterNoPursue";
    public const string KEY_CHAPTER_BRANCHPURSUE = "Middle/ChapterBranchPursue";
    public const string KEY_CHAPTER_BRANCHNOPURSUE = "Middle/ChapterBranchNoPursue";
    public const string KEY_CHAPTER_BRANCH_TEXT = "Middle/ChapterBranchText";
    public const string KEY_CHAPTER_BRANCHNAME_TEXT = "Middle/ChapterBranchName";
    public const string KEY_CHAPTER_MAINREQUIRE_TEXT = "Middle/ChapterRequire";

    private GameObject m_missionPlane = null;
    private GameObject m_missionRight = null;

    /// <summary>
    /// Chapter buttons and completion flags by chapter number; AddItem and SetInfo index from 1 up
    /// to the count, so keys must stay contiguous from 1.
    /// </summary>
    public Dictionary<int, UIButton> m_chapterList    = new Dictionary<int, UIButton>();
    public Dictionary<int, bool>     m_chapterComplete = new Dictionary<int, bool>();
    private UIButton m_chapterFirst;
    private UIButton m_chapterSecond;
    private UIButton m_chapterThird;
    private UIButton m_chapterFourth;
    private UIButton m_chapterFifths;
    private UIButton m_chapterSixth;

    private MeshRenderer m_ChapterImage = null;

    /// <summary>
    /// Middle-area texts; main and requirement texts take the first line of the split strings, the
    /// branch texts an incomplete branch mission.
    /// </summary>
    private SpriteText m_mainText      = null;
    private SpriteText m_mainRequire   = null;
    private SpriteText m_branchText    = null;
    private SpriteText m_branchNameText = null;

    private void Awake()
    {
        RegisterGUI();
    }

    /// <summary>
    /// Each part is looked up only while its field is null and each dictionary entry added only
    /// while its key is absent, since Dictionary.Add throws on a duplicate key. The chained
    /// GetComponent calls need every path to exist in the prefab.
    /// </summary>
    public override bool Init() 
    {
        UnityEngine.Object gameObject   = ResourceLoader.Load(CHAPTER, typeof(GameObject));
        m_missionPlane = GameObject.Instantiate(gameObject, Vector3.zero, Quaternion.identity) as GameObject;
        
        // This position is replaced by AdjustPosition at the end of Init.
        m_missionPlane.transform.position = Position(GUI_LAYER.UILAYER_ESC_CHILD_CHILDPLANE, GUI_POS.UIPOS_MIDDLE);

        SetParentEx(m_missionPlane);
        // The right panel's UIButton size is later used by AdjustPosition to place it.
        m_missionRight = m_missionPlane.transform.FindChild("Right").gameObject;

        if (null == m_chapterFirst)
        {
            m_chapterFirst = m_missionPlane.transform.FindChild(KEY_CHAPTER_FIRST).GetComponent<UIButton>();
            if (!m_chapterList.ContainsKey(1))
            {
                m_chapterList.Add(1, m_chapterFirst);
            }

            if (!m_chapterComplete.ContainsKey(1))
            {
                m_chapterComplete.Add(1, false);
            }
        }

        if (null == m_chapterSecond)
        {
            m_chapterSecond = m_missionPlane.transform.FindChild(KEY_CHAPTER_SECOND).GetComponent<UIButton>();
            if (!m_chapterList.ContainsKey(2))
            {
                m_chapterList.Add(2, m_chapterSecond);
            }

            if (!m_chapterComplete.ContainsKey(2))
            {
                m_chapterComplete.Add(2, false);
            }
        }

        if (null == m_chapterThird)
        {
            m_chapterThird = m_missionPlane.transform.FindChild(KEY_CHAPTER_THIRD).GetComponent<UIButton>();
            if (!m_chapterList.ContainsKey(3))
            {
                m_chapterList.Add(3, m_chapterThird);
            }

            if (!m_chapterComplete.ContainsKey(3))
            {
                m_chapterComplete.Add(3, false);
            }
        }

        if (null == m_chapterFourth)
        {
            m_chapterFourth = m_missionPlane.transform.FindChild(KEY_CHAPTER_FOURTH).GetComponent<UIButton>();
            if (!m_chapterList.ContainsKey(4))
            {
                m_chapterList.Add(4, m_chapterFourth);
            }

            if (!m_chapterComplete.ContainsKey(4))
            {
                m_chapterComplete.Add(4, false);
            }
        }

        if (null == m_chapterFifths)
        {
            m_chapterFifths = m_missionPlane.transform.FindChild(KEY_CHAPTER_FIFTHS).GetComponent<UIButton>();
            if (!m_chapterList.ContainsKey(5))
            {
                m_chapterList.Add(5, m_chapterFifths);
            }

            if (!m_chapterComplete.ContainsKey(5))
            {
                m_chapterComplete.Add(5, false);
            }
        }

        if (null == m_chapterSixth)
        {
            m_chapterSixth = m_missionPlane.transform.FindChild(KEY_CHAPTER_SIXTH).GetComponent<UIButton>();
            if (!m_chapterList.ContainsKey(6))
            {
                m_chapterList.Add(6, m_chapterSixth);
            }

            if (!m_chapterComplete.ContainsKey(6))
            {
                m_chapterComplete.Add(6, false);
            }
        }

        if (null == m_mainText)
        {
            m_mainText = m_missionPlane.transform.FindChild(KEY_CHAPTER_MAIN_TEXT).GetComponent<SpriteText>();
        }

        if (null == m_branchText)
        {
            m_branchText = m_missionPlane.transform.FindChild(KEY_CHAPTER_BRANCH_TEXT).GetComponent<SpriteText>();
        }

        if (null == m_ChapterImage)
        {
            m_ChapterImage = m_missionPlane.transform.FindChild(KEY_CHAPTER_MAIN_IMAGE).GetComponent<MeshRenderer>();
        }

        if (null == m_branchNameText)
        {
            m_branchNameText = m_missionPlane.transform.FindChild(KEY_CHAPTER_BRANCHNAME_TEXT).GetComponent<SpriteText>();
        }

        if (null == m_mainRequire)
        {
            m_mainRequire = m_missionPlane.transform.FindChild(KEY_CHAPTER_MAINREQUIRE_TEXT).GetComponent<SpriteText>();
        }

        // Order matters: AdjustPosition needs m_missionRight, and AddItem needs the chapter
        // buttons already in m_chapterList.
        AdjustPosition();
        AddItem();
        Hide();

        return true;
    }
    /// <summary>
    /// Does no work; setup comes from Init and the refresh in Show.
    /// </summary>
    public override void Start()
    {
    }

    /// <summary>
    /// Binds each chapter button to the key of its chapter number, e.g. the third button to "3".
    /// </summary>
    public void AddItem()
    {
        for (int idx = 1; idx <= m_chapterList.Count; idx++)
        {
            EventEZMsg msg = RegisterChildEZMsg(GUI_TYPE.UICMD_NONE, idx.ToString());
            m_chapterList[idx].AddInputDelegate(msg.OnCallBackMethod);
        }
    }

    /// <summary>
    /// Reads the player's chapter attribute, cast to int, and sets the buttons from it. With
    /// chapter 3, buttons 1 and 2 are shown, enabled and set NORMAL, button 3 is shown in the
    /// ACTIVE state and then left disabled, and buttons 4 to 6 are hidden.
    /// </summary>
    public override void SetInfo()
    {
       Player player = SceneManager.RoleMan.GetRole(Player.currentPlayerId) as Player;
       ModAttribute attribute = player.GetModule(MODULE_TYPE.MT_ATTRIBUTE) as ModAttribute;
       int curChapter = (int)attribute.GetAttributeValue(ATTRIBUTE_TYPE.ATT_CHAPTER);
        
        for (int curCount = 1; curCount <= m_chapterList.Count; curCount++)
        {
            if (m_chapterList.ContainsKey(curChapter))            
            {
                if (curChapter == curCount)
                {
                    // Enabled just for the state change, then disabled, so the current chapter
                    // keeps the ACTIVE look.
                    m_chapterList[curChapter].gameObject.active = true;
                    m_chapterList[curChapter].controlIsEnabled = true;
                    m_chapterList[curChapter].SetControlState(UIButton.CONTROL_STATE.ACTIVE);
                    m_chapterList[curChapter].controlIsEnabled = false;
                 }
                else if (curChapter > curCount)
                {
                    m_chapterList[curCount].gameObject.active = true;
                    m_chapterList[curCount].controlIsEnabled  = true;
                    m_chapterList[curCount].SetControlState(UIButton.CONTROL_STATE.NORMAL);
                    m_chapterList[curChapter].controlIsEnabled = false;
                }
            }

            // Chapters above the current one are hidden even when the current chapter is not a
            // key; chapter 0 hides all six.
            if (curCount > curChapter)
            {
                m_chapterList[curCount].active = false;
            }                 
        }

        AddDate(curChapter);
   }

    /// <summary>
    /// Precondition: key is one of 1 to 6 whenever the dictionary has entries, since its indexer
    /// throws for an absent key. A completed chapter shows its stored description and picture and
    /// clears the requirement and branch texts; otherwise the texts come from the player's accepted
    /// missions.
    /// </summary>
    public void AddDate(int key)
    {
        // if no data
        if (0 == m_chapterComplete.Count)
        {
            return;
        }

        if (m_chapterComplete[key]) // task complete
        {
            ChapterInfo chap = GameData.Instance.RoleData.GetChapterByType(key);

            // An absent chapter record leaves the middle area unchanged.
            if (null == chap)
            {
                return;
            }

            m_mainText.Text            = chap.missionDescribe;
            m_ChapterImage.material.mainTexture = (Texture)ResourceLoader.Load(chap.missionPicPath, typeof(Texture));
            m_mainRequire.Text         = string.Empty;
            m_branchNameText.Text      = string.Empty;
            m_branchText.Text          = string.Empty;
        }
        else                        // task not complete
        {
            Player player = SceneManager.RoleMan.GetRole(Player.currentPlayerId) as Player;
            ModMission mission = player.GetModule(MODULE_TYPE.MT_MISSION) as ModMission;

            // Every incomplete main mission overwrites the main text, requirement and picture, so
            // the last one in the list stays shown; branch texts keep their old values when no
            // incomplete branch mission is found.
            for (int idx = 0; idx < mission.accMisList.Count; idx++)
            {
                ModMission.AccMisInfo task = mission.accMisList[idx];

                if (task == null)
                {
                    // Null entries are logged and skipped.
                    Logger.LogError("AddItem failed : AccMisInfo Data Error.");
                    continue;
                }

                if (task.MisInfo.Type == MissionType.Main && !task.Complete)
                {
                    char[] majorMissionCharAry = task.MisInfo.AimDescribe.ToCharArray();

                    string majorMissionLine1 = string.Empty;
                    string majorMissionLine2 = string.Empty;

                    // Splits the aim text in two: characters 0 to 19 form the first line, and the
                    // rest go to a second text with a line break after the characters at 41, 63,
                    // 85, 107 and 129, one every 22. A 50-character text gives characters 0 to 19,
                    // then 20 to 41, a break, and 42 to 49.
                    for (int i = 0; i < task.MisInfo.AimDescribe.Length; i++)
                    {
                        if (i <= 19)
                        {
                            majorMissionLine1 += majorMissionCharAry[i];
                        }
                        else if (i == 41 || i == 63 || i == 85 || i == 107 || i ==129)
                        {
                            majorMissionLine2 += majorMissionCharAry[i] +"\n";
                        }
                        else
                        {
                            majorMissionLine2 += majorMissionCharAry[i];
                        }
                    }

                    // The leading spaces indent the first line; the remainder goes to the sibling
                    // text ChapterText1 under the same parent.
                    m_mainText.Text = "        " + majorMissionLine1;
                    m_mainText.transform.parent.FindChild("ChapterText1").GetComponent<SpriteText>().Text = majorMissionLine2;


                    char[] majorRequireCharAry = task.MisInfo.AimRequire.ToCharArray();

                    string majorRequireLine1 = string.Empty;
                    string majorRequireLine2 = string.Empty;

                    // Same split as for the aim text, applied to the requirement, with the
                    // remainder going to the sibling ChapterRequire1.
                    for (int i = 0; i < task.MisInfo.AimRequire.Length; i++)
                    {
                        if (i <= 19)
                        {
                            majorRequireLine1 += majorRequireCharAry[i];
                        }
                        else if (i == 41 || i == 63 || i == 85 || i == 107 || i == 129)
                        {
                            majorRequireLine2 += majorRequireCharAry[i] + "\n";
                        }
                        else
                        {
                            majorRequireLine2 += majorRequireCharAry[i];
                        }
                    }

                    m_mainRequire.Text = "        " + majorRequireLine1;
                    m_mainRequire.transform.parent.FindChild("ChapterRequire1").GetComponent<SpriteText>().Text = majorRequireLine2;

                    // The picture comes from the mission's large image path.
                    m_ChapterImage.material.mainTexture = (Texture)ResourceLoader.Load(task.MisInfo.PicBigPath, typeof(Texture));
                }
                else if (task.MisInfo.Type == MissionType.Branch && !task.Complete)
                {
                    // A branch mission sets a fixed label and shows its requirement text.
                    m_branchNameText.Text = "支线任务";
                    m_branchText.Text = task.MisInfo.AimRequire;
                }
            }
        }
    }

    /// <summary>
    /// Places the panel in the middle and the right panel against the right edge using its UIButton
    /// size, then shifts the right panel left by a fixed offset on x only; returns early until Init
    /// has created the panel.
    /// </summary>
    public void AdjustPosition()
    {
        if (null == m_missionPlane)
        {
            return;
        }

        m_missionPlane.transform.position = Position(GUI_LAYER.UILAYER_ESC_CHILDPLANE, GUI_POS.UIPOS_MIDDLE);

        float w = m_missionRight.transform.GetComponent<UIButton>().width;
        float h = m_missionRight.transform.GetComponent<UIButton>().height;

        m_missionRight.transform.position = Position(GUI_LAYER.UILAYER_ESC_CHILDPLANE, GUI_POS.UIPOS_RIGHT, w, h);
        m_missionRight.transform.position = new Vector3(m_missionRight.transform.position.x - 3.5f,
                                                        m_missionRight.transform.position.y,
                                                        m_missionRight.transform.position.z );
    }

    public override void Show()
    {
        // The refresh, repositioning and text resize run only when the panel goes from hidden to
        // visible; calling Show while it is shown changes nothing.
        if (m_missionPlane.activeSelf == false)
        {
            m_missionPlane.SetActive(true);
            SetInfo();
            AdjustPosition();

            //重设本界面的文字尺寸.
            if (Singleton<EZGUIManager>.GetInstance().GetGUI("SystemPlane") != null)
            {
                Singleton<EZGUIManager>.GetInstance().GetGUI<SystemPlane>().ResetText(m_missionPlane.transform, 17);
            }
        }
    }

    public override void Hide()
    {
        if (m_missionPlane.activeSelf == true)
        {
            m_missionPlane.SetActive(false);
        }
    }


}
