/*
 * Builds and drives the dialogue UI as shared static state, so Init must run before any handler
 * here is used. Init loads prefabs, instantiates them under the UICam-tagged camera, leaves them
 * inactive, and binds Space to CloseText. Talk lines are shown on movieText and its child
 * damageText; choice lists use itemTextGo. The close and select handlers clear the text and hide
 * the talk heads. They then either end the talk (hide the cursor, restore hotkeys, broadcast "game
 * movie") or hand a linked module ID and data ID to the script manager.
 */
using System;

using UnityEngine;

public class PanelManager : GUIBase
{
    public enum TextType
    {
        TEXT_NoneTEXT = 0,
        TEXT_LISTTEXT = 1,
        TEXT_SHOWTEXT = 2,
        TEXT_SPACETEXT = 3,
    }

    /// <summary>
    /// Divisor used to pack a module ID and a data ID into one long in list-item data: modID *
    /// SCR_MOD_OFF + dataID.
    /// </summary>
    public const long SCR_MOD_OFF = 1000000000;

    /// <summary>
    /// Holds the loaded ListForMovie prefab asset itself, not an instance, since InitPanel never
    /// instantiates it.
    /// </summary>
    public static GameObject listText = null;

    public static GameObject taskListText;
    public static GameObject taskPanel;
    public static GameObject __itemTextGo = null;
    /// <summary>
    /// Wraps __itemTextGo. It refers to the instantiated TopText panel that holds the up and down
    /// buttons and the slider.
    /// </summary>
    public static GameObject itemTextGo
    {
        get { return PanelManager.__itemTextGo; }
        set { PanelManager.__itemTextGo = value; }
    }

    /// <summary>
    /// Buttons on itemTextGo that step its slider; wired to OnCallTop and OnCallBootom in
    /// InitPanel.
    /// </summary>
    public static UIButton _UP = null;
    public static UIButton _DOWN = null;

    /// <summary>
    /// Press state shared by both arrow buttons. A PRESS on either button sets it, and the listed
    /// release or move events clear it.
    /// </summary>
    private static bool m_bRotate;

    /// <summary>
    /// show text and list
    /// </summary>
    public static GameObject damageText;
    /// <summary>
    /// Root of the talk panel built by InitTwoPanel; damageText is parented under it, so
    /// deactivating it recursively also hides the talk text.
    /// </summary>
    public static GameObject movieText;

    /// <summary>
    /// task
    /// </summary>
    public static GameObject taskBack;
    public static GameObject taskParent;
    public static GameObject taskChild;


    /// <summary>
    /// showText
    /// </summary>
    public static GameObject positionTextOne;
    public static GameObject positionTextTwo;
    public static GameObject positionTextThree;

    /// <summary>
    /// Right-hand counterparts of the positionText objects; each is an instance of the same prefab
    /// as its left partner.
    /// </summary>
    public static GameObject positionRightOne;
    public static GameObject positionRightTwo;
    public static GameObject positionRightThree;
    /// <summary>
    /// list
    /// </summary>
    public static UIScrollList listScroll;
    public static UIScrollList taskScroll;
    public static SpriteText npcTalkOne;
    public static SpriteText npcTask;
    public static UIListItem li;
    public static UIPanelTab taskControl;
    public static UIListItem taskLi;
    public static UIListItem taskList;
    /// <summary>
    /// Cleared whenever a talk closes through these handlers; nothing in this class sets it back to
    /// true.
    /// </summary>
    public static bool _bEnabled;

    /// <summary>
    /// text
    /// </summary>
    static SpriteText rightText;
    static SpriteText rightTextTwo;
    static SpriteText rightTextThree;

    static SpriteText showText;
    static SpriteText showTextTwo;
    static SpriteText showTextThree;

    /// <summary>
    /// photo
    /// </summary>
    public static MeshRenderer m_headLeft;
    /// <summary>
    /// Head portraits created in Init under the UI camera; every close path deactivates both.
    /// </summary>
    public static GameObject m_talkHeadLeft;

    public static MeshRenderer m_headRight;
    public static GameObject m_talkHeadRight;

    void Awake()
    {
        RegisterGUI();
    }

    public override Boolean Init()
    {
        // InitTwoPanel must precede InitText because InitText parents damageText to movieText and
        // reads its position.
        InitPanel(TextType.TEXT_SPACETEXT);
        InitTwoPanel();
        InitText();
        InitShowText();

        positionTextOne.active = false;
        positionTextTwo.active = false;
        positionTextThree.active = false;
        positionRightOne.active = false;
        positionRightTwo.active = false;
        positionRightThree.active = false;

        // Each head prefab is instantiated at the origin, parented to the UICam-tagged object, and
        // then switched off until a talk shows it.
        var prefab = ResourceLoader.Load("EZGUI/TalkHeadLeft", typeof(GameObject));
        m_talkHeadLeft = Instantiate(prefab, Vector3.zero, Quaternion.identity) as GameObject;
        m_talkHeadLeft.transform.parent = GameObject.FindWithTag("UICam").transform;
        m_headLeft = m_talkHeadLeft.transform.GetComponent<MeshRenderer>();
        m_talkHeadLeft.SetActive(false);

        var prefabRight = ResourceLoader.Load("EZGUI/TalkHeadRight", typeof(GameObject));
        m_talkHeadRight = Instantiate(prefabRight, Vector3.zero, Quaternion.identity) as GameObject;
        m_talkHeadRight.transform.parent = GameObject.FindWithTag("UICam").transform;
        m_headRight = m_talkHeadRight.transform.GetComponent<MeshRenderer>();
        m_talkHeadRight.SetActive(false);

        // Space routes to CloseText, which returns at once unless the talk panel is active and its
        // button carries a talk ID.
        KeyManager.addUIKey(KeyCode.Space, CloseText);
        return true;
    }

    /// <summary>
    /// Empties the text of each of the six position labels whose GameObject is currently active;
    /// inactive ones keep their text.
    /// </summary>
    public static void TextControl()
    {
        if (positionTextOne.active)
        {
            showText.Text = null;
        }
        if (positionTextTwo.active)
        {
            showTextTwo.Text = null;
        }
        if (positionTextThree.active)
        {
            showTextThree.Text = null;
        }
        if (positionRightOne.active)
        {
            rightText.Text = null;
        }
        if (positionRightTwo.active)
        {
            rightTextTwo.Text = null;
        }
        if (positionRightThree.active)
        {
            rightTextThree.Text = null;
        }
    }

    /// <summary>
    /// The scene must contain objects tagged UICam, Top and npcTalkScroll. FindWithTag returns null
    /// for a missing tag, and the chained GetComponent would then throw.
    /// </summary>
    public static void InitPanel(TextType type)
    {
        listText = ResourceLoader.Load("EZGUI/ListForMovie", typeof(GameObject)) as GameObject;
        var topPrefab = ResourceLoader.Load("EZGUI/TopText", typeof(GameObject));
        itemTextGo = Instantiate(topPrefab, Vector3.zero, Quaternion.identity) as GameObject;
        itemTextGo.transform.parent = GameObject.FindWithTag("UICam").transform;
        itemTextGo.transform.position = new Vector3(0, 115.8469f, 2);

        npcTalkOne = GameObject.FindWithTag("Top").GetComponent<SpriteText>();
        listScroll = GameObject.FindWithTag("npcTalkScroll").GetComponent<UIScrollList>();

        // The TopText prefab is expected to have children named "up", "down" and "slider"; the
        // arrow handlers look up "slider" again on every event.
        _UP = itemTextGo.transform.FindChild("up").GetComponent<UIButton>();
        _UP.AddInputDelegate(OnCallTop);
        _DOWN = itemTextGo.transform.FindChild("down").GetComponent<UIButton>();
        _DOWN.AddInputDelegate(OnCallBootom);
        // The panel starts hidden; SelectList and CloseTextEx hide it again when a choice ends.
        itemTextGo.SetActiveRecursively(false);
        switch (type)
        {
            case PanelManager.TextType.TEXT_LISTTEXT:
                break;
            case PanelManager.TextType.TEXT_SHOWTEXT:
                break;
            case PanelManager.TextType.TEXT_SPACETEXT:
                break;
        }
    }

    public static void InitTwoPanel()
    {
        var prefab = ResourceLoader.Load("EZGUI/parentFade", typeof(GameObject));
        movieText = Instantiate(prefab, Vector3.zero, Quaternion.identity) as GameObject;
        // CalcSize runs on the toggle button before the panel is hidden and deactivated.
        movieText.transform.FindChild("GameObject").GetComponent<UIStateToggleBtn>().CalcSize();
        movieText.GetComponent<UIBistateInteractivePanel>().Hide();
        movieText.transform.parent = GameObject.FindWithTag("UICam").transform;
        // The position is set after parenting, so it is a world position and not one relative to
        // the camera.
        movieText.transform.position = new Vector3(0, -7.0f, 2);
        movieText.SetActiveRecursively(false);
    }

    public static void InitText()
    {
        var damageTextPrefab = ResourceLoader.Load("EZGUI/TalkTwoText", typeof(GameObject));
        damageText = Instantiate(damageTextPrefab, Vector3.zero, Quaternion.identity) as GameObject;
        damageText.transform.parent = movieText.transform;
        // Places the talk text 0.5 units below and 1 unit nearer in z than the panel, e.g. a panel
        // at (0, -7, 2) puts it at (0, -7.5, 1).
        damageText.transform.position = new Vector3(movieText.transform.position.x, movieText.transform.position.y - 0.5f, movieText.transform.position.z - 1.0f);
        // Optional link: only when a GUI-tagged object exists does its toggle button get the talk
        // text's SpriteText.
        if (GameObject.FindWithTag("GUI") != null)
        {
            GameObject.FindWithTag("GUI").GetComponent<UIStateToggleBtn>().spriteText = damageText.GetComponent<SpriteText>();
        }
    }

    public static void InitTaskPanel()
    {
    }

    /// <summary>
    /// Each of the three prefabs is instantiated twice, once for a left label and once for a right
    /// label, and all six are parented to the UI camera.
    /// </summary>
    public static void InitShowText()
    {
        var positionPrefab = ResourceLoader.Load("EZGUI/TextPosition", typeof(GameObject));
        var positionTwo = ResourceLoader.Load("EZGUI/TextPositionTwo", typeof(GameObject));
        var positionThree = ResourceLoader.Load("EZGUI/TextpositionThree", typeof(GameObject));

        positionTextOne = Instantiate(positionPrefab, Vector3.zero, Quaternion.identity) as GameObject;
        positionTextOne.transform.parent = GameObject.FindWithTag("UICam").transform;
        positionRightOne = Instantiate(positionPrefab, Vector3.zero, Quaternion.identity) as GameObject;
        positionRightOne.transform.parent = GameObject.FindWithTag("UICam").transform;
        positionTextTwo = Instantiate(positionTwo, Vector3.zero, Quaternion.identity) as GameObject;
        positionTextTwo.transform.parent = GameObject.FindWithTag("UICam").transform;
        positionRightTwo = Instantiate(positionTwo, Vector3.zero, Quaternion.identity) as GameObject;
        positionRightTwo.transform.parent = GameObject.FindWithTag("UICam").transform;
        positionTextThree = Instantiate(positionThree, Vector3.zero, Quaternion.identity) as GameObject;
        positionTextThree.transform.parent = GameObject.FindWithTag("UICam").transform;
        positionRightThree = Instantiate(positionThree, Vector3.zero, Quaternion.identity) as GameObject;
        positionRightThree.transform.parent = GameObject.FindWithTag("UICam").transform;

        // The label components are cached in static fields so TextControl can clear them without
        // looking them up again.
        showText = positionTextOne.GetComponent<SpriteText>();
        showTextTwo = positionTextTwo.GetComponent<SpriteText>();
        showTextThree = positionTextThree.GetComponent<SpriteText>();

        showText.Text = null;
        showTextTwo.Text = null;
        showTextThree.Text = null;

        rightText = positionRightOne.GetComponent<SpriteText>();
        rightTextTwo = positionRightTwo.GetComponent<SpriteText>();
        rightTextThree = positionRightThree.GetComponent<SpriteText>();

        rightText.Text = null;
        rightTextTwo.Text = null;
        rightTextThree.Text = null;

        // The left labels are stacked one unit apart at UICam y+8, y+7 and y+6, each 5 units ahead
        // in z; the first right label sits at the camera's own x and y, 0.1 behind.
        positionTextOne.transform.position = new Vector3(GameObject.FindWithTag("UICam").transform.position.x, GameObject.FindWithTag("UICam").transform.position.y + 8.0f, GameObject.FindWithTag("UICam").transform.position.z + 5.0f);
        positionTextTwo.transform.position = new Vector3(GameObject.FindWithTag("UICam").transform.position.x, GameObject.FindWithTag("UICam").transform.position.y + 7.0f, GameObject.FindWithTag("UICam").transform.position.z + 5.0f);
        positionTextThree.transform.position = new Vector3(GameObject.FindWithTag("UICam").transform.position.x, GameObject.FindWithTag("UICam").transform.position.y + 6.0f, GameObject.FindWithTag("UICam").transform.position.z + 5.0f);
        positionRightOne.transform.position = new Vector3(GameObject.FindWithTag("UICam").transform.position.x, GameObject.FindWithTag("UICam").transform.position.y, GameObject.FindWithTag("UICam").transform.position.z - 0.1f);
    }

    /// <summary>
    /// Handles a pick from listScroll: it decodes the selected item's packed ID, hides the choice
    /// panel and heads, and runs the matching script.
    /// </summary>
    public void SelectList()
    {
        long Data = (long)listScroll.SelectedItem.Data;
        int modID = (int)(Data / SCR_MOD_OFF);
        // Example: Data 35000000012 gives modID 35 and dataID 12. The casts to int require both
        // parts to fit in an int.
        int dataID = (int)(Data % SCR_MOD_OFF);

        if (MovieManager.MovieMag.IsPlaying())
        {
            // Shrinking the box collider to zero size leaves it no extent to receive pointer hits
            // while the panel is switched off.
            itemTextGo.GetComponent<BoxCollider>().size = new Vector3(0, 0, 0);
            itemTextGo.SetActiveRecursively(false);
            m_talkHeadLeft.SetActive(false);
            m_talkHeadRight.SetActive(false);
            // Modules 35 and 31 use the two-argument Exec; every other module gets a third
            // argument of 0.
            if (modID == 35 || modID == 31)
            {
                GameData.Instance.ScrMan.Exec(modID, dataID);
            }
            else
            {
                GameData.Instance.ScrMan.Exec(modID, dataID, 0);
            }
        }
        else
        {
            itemTextGo.GetComponent<BoxCollider>().size = new Vector3(0, 0, 0);
            itemTextGo.SetActiveRecursively(false);
            m_talkHeadLeft.SetActive(false);
            m_talkHeadRight.SetActive(false);
            if (modID == 35 || modID == 31)
            {
                GameData.Instance.ScrMan.Exec(modID, dataID);
            }
            else
            {
                GameData.Instance.ScrMan.Exec(modID, dataID, 0);
            }
        }
        // Escape pressed this frame, or one of the listed module IDs, ends the talk entirely. Any
        // other module leaves the cursor, the hotkeys and the talk flags as the script set them.
        if (Input.GetKeyDown(KeyCode.Escape) || modID == 10001 || modID == 35 || modID == 31 || modID == 4 || modID == 5 || modID == 25)
        {
            itemTextGo.GetComponent<BoxCollider>().size = new Vector3(0, 0, 0);
            itemTextGo.SetActiveRecursively(false);
            m_talkHeadLeft.SetActive(false);
            m_talkHeadRight.SetActive(false);
            NpcTalkTest.showTalk = false;
            MouseManager.ShowCursor(false);
            KeyManager.hotKeyEnabled = true;
            _bEnabled = false;
            Messenger<int, int>.Broadcast("game movie", 0, 0);
        }
    }

    public void SelectTask()
    {
    }

    /// <summary>
    /// Completion callback for a fade animation: the animation's Data must be the label's
    /// GameObject. Its text is emptied and its color reset to white so it can be reused.
    /// </summary>
    public static void DoneOneFading(EZAnimation ani)
    {
        GameObject Data = ani.Data as GameObject;
        if (Data)
        {
            Data.GetComponent<SpriteText>().Text = null;
            Data.GetComponent<SpriteText>().SetColor(Color.white);
        }
    }

    public static void DoneTwoFading(EZAnimation ani)
    {
        GameObject Data = ani.Data as GameObject;
        if (Data)
        {
            Data.GetComponent<SpriteText>().Text = null;
            Data.GetComponent<SpriteText>().SetColor(Color.white);
        }
    }

    public static void DoneThreeFading(EZAnimation ani)
    {
        GameObject Data = ani.Data as GameObject;
        if (Data)
        {
            Data.GetComponent<SpriteText>().Text = null;
            Data.GetComponent<SpriteText>().SetColor(Color.white);
        }
    }

    public static void Image(GameObject list, int modID, int ID)
    {
        switch (modID)
        {
            case 0:
                break;
            case 1:
                break;
            case 2:
                break;
        }
    }

    /// <summary>
    /// Closes whichever talk panel is open, checking movieText first and itemTextGo only when
    /// movieText is inactive. Each path clears the flags and broadcasts "game movie", but it runs
    /// no linked script.
    /// </summary>
    public void CloseTextEx()
    {
        if (movieText == null)
        {
            return;
        }
        if (movieText.active)
        {
            damageText.transform.GetComponent<BoxCollider>().size = new Vector3(0, 0, 0);
            movieText.GetComponent<UIBistateInteractivePanel>().Hide();
            damageText.transform.FindChild("Text").GetComponent<SpriteText>().Text = null;
            movieText.SetActiveRecursively(false);
            if (m_talkHeadLeft.active)
                m_talkHeadLeft.SetActive(false);
            if (m_talkHeadRight.active)
                m_talkHeadRight.SetActive(false);
            MouseManager.ShowCursor(false);
            _bEnabled = false;
            Messenger<int, int>.Broadcast("game movie", 0, 0);
        }
        else if (itemTextGo.active)
        {
            // Closing a list choice also clears NpcTalkTest.showTalk, which the movieText path
            // leaves untouched.
            itemTextGo.GetComponent<BoxCollider>().size = new Vector3(0, 0, 0);
            itemTextGo.SetActiveRecursively(false);
            if (m_talkHeadLeft.active)
                m_talkHeadLeft.SetActive(false);
            if (m_talkHeadRight.active)
                m_talkHeadRight.SetActive(false);
            NpcTalkTest.showTalk = false;
            MouseManager.ShowCursor(false);
            _bEnabled = false;
            Messenger<int, int>.Broadcast("game movie", 0, 0);
        }
    }

    /// <summary>
    /// Advances or ends a two-part talk. It reads the talk ID stored on damageText's button, plays
    /// the speaker's end face and animation, and then either closes the talk or runs its linked
    /// script.
    /// </summary>
    public void CloseText()
    {
        // Returns quietly if no talk ID has been stored yet, for example when Space is pressed
        // before any talk has started.
        if (damageText == null || damageText.GetComponent<UIButton>() == null || damageText.GetComponent<UIButton>().data == null)
        {
            return;
        }
        if (!movieText.active)
        {
            return;
        }
        // The button data must be a boxed int; another boxed type would make this unboxing cast
        // throw.
        int ID = (int)damageText.GetComponent<UIButton>().data;
        NpcTalk_2_DataMan.Talk_2_Data A = GameData.Instance.NpcTalk2Data.GetDataByID(ID);
        // All pending timeouts of the current talk are cancelled and the list emptied before
        // moving on, so that none of them fire after the close.
        for (int i = 0; i < NpcTalk_2.TimeOutList.Count; i++)
        {
            if (NpcTalk_2.TimeOutList[i] != null)
            {
                NpcTalk_2.TimeOutList[i].ClearTimeOut();
            }
        }
        NpcTalk_2.TimeOutList.Clear();
        // Type 1 means the current player speaks. Any other Type is cast to ROLE_TYPE and looked
        // up together with MonsterID.
        if (A.Type == 1)
        {
            Role r = SceneManager.RoleMan.GetRole(Player.currentPlayerId);
            if (r != null)
            {
                ModAnimation modAni = r.GetModule(MODULE_TYPE.MT_MOTION) as ModAnimation;

                // A value of -1 in EndFaceName or EndAniID means no animation is played. The face
                // uses true for the fourth PlayAnimation argument and the body animation uses
                // false.
                if (A.EndFaceName != -1)
                {
                    modAni.PlayAnimation((ACTION_INDEX)A.EndFaceName, 1f, WrapMode.Loop, true, false);
                }

                if (A.EndAniID != -1)
                {
                    modAni.PlayAnimation((ACTION_INDEX)A.EndAniID, 1f, WrapMode.Loop, false, false);
                }
            }
        }
        else
        {
            Role rt2 = SceneManager.RoleMan.GetRoleByType((ROLE_TYPE)A.Type, A.MonsterID);
            if (rt2 != null)
            {
                ModAnimation modAni = rt2.GetModule(MODULE_TYPE.MT_MOTION) as ModAnimation;
                if (A.EndFaceName != -1)
                {
                    modAni.PlayAnimation((ACTION_INDEX)A.EndFaceName, 1f, WrapMode.Loop, true, false);
                }
                if (A.EndAniID != -1)
                {
                    modAni.PlayAnimation((ACTION_INDEX)A.EndAniID, 1f, WrapMode.Loop, false, false);
                }
                // The stored source rotation is put back only when a rotation speed is set and the
                // link continues past modules 0 and 1.
                if (A.fSpeedRotation != -1 && A.LinkMoudleID != 1 && A.LinkMoudleID != 0)
                {
                    rt2.GetTrans().rotation = A.srcRotation;
                }
            }
            else
            {
                // If the speaker is missing from the scene, the panel is hidden and the linked
                // script is skipped. No "game movie" broadcast is sent and the cursor is left as
                // it is.
                movieText.GetComponent<UIBistateInteractivePanel>().Hide();
                movieText.SetActiveRecursively(false);
                m_talkHeadLeft.SetActive(false);
                m_talkHeadRight.SetActive(false);
                return;   
            }
        }
        // Links 10001, 35 and 25, or Escape pressed this frame, end the conversation instead of
        // following the link.
        if (A.LinkMoudleID == 10001 || A.LinkMoudleID == 35 || A.LinkMoudleID == 25 || Input.GetKeyDown(KeyCode.Escape))
        {
            damageText.transform.GetComponent<BoxCollider>().size = new Vector3(0, 0, 0);
            movieText.GetComponent<UIBistateInteractivePanel>().Hide();
            damageText.transform.FindChild("Text").GetComponent<SpriteText>().Text = null;
            movieText.SetActiveRecursively(false);
            m_talkHeadLeft.SetActive(false);
            m_talkHeadRight.SetActive(false);
            MouseManager.ShowCursor(false);
            _bEnabled = false;
            // Hotkeys are turned back on only outside a movie, because a playing movie keeps them
            // as it has set them.
            if (!MovieManager.MovieMag.IsPlaying() && !KeyManager.hotKeyEnabled)
            {
                KeyManager.hotKeyEnabled = true;
            }
            Messenger<int, int>.Broadcast("game movie", 0, 0);
        }
        else
        {
            // Link module 1 keeps the panel open and empties only its text, so the next line can
            // reuse it. Every other link hides the panel and heads.
            if (A.LinkMoudleID == 1)
            {
                damageText.transform.FindChild("Text").GetComponent<SpriteText>().Text = null;
                damageText.transform.GetComponent<BoxCollider>().size = new Vector3(0, 0, 0);
            }
            else
            {
                damageText.transform.FindChild("Text").GetComponent<SpriteText>().Text = null;
                damageText.transform.GetComponent<BoxCollider>().size = new Vector3(0, 0, 0);
                movieText.GetComponent<UIBistateInteractivePanel>().Hide();
                movieText.SetActiveRecursively(false);
                m_talkHeadLeft.active = false;
                m_talkHeadRight.active = false;
            }

            // The third Exec argument is 0 while a movie plays and 1 otherwise; the trigger class
            // uses the same convention.
            if (MovieManager.MovieMag.IsPlaying())
            {
                GameData.Instance.ScrMan.Exec(A.LinkMoudleID, A.LinkDataID, 0);
            }
            else
            {
                GameData.Instance.ScrMan.Exec(A.LinkMoudleID, A.LinkDataID, 1);
            }
        }
    }

    /// <summary>
    /// The three-part version of CloseText, driven by NpcTalk_3 data. It also checks whether the
    /// talk still has lines left before following the link.
    /// </summary>
    public void CloseTextThree()
    {
        int ID = (int)damageText.GetComponent<UIButton>().data;
        NpcTalk_3_DataMan.Talk_3_Data A = GameData.Instance.NpcTalk3Data.GetDataByID(ID);
        for (int i = 0; i < NpcTalk_3.TimeOutList.Count; i++)
        {
            if (NpcTalk_3.TimeOutList[i] != null)
            {
                NpcTalk_3.TimeOutList[i].ClearTimeOut();
            }
        }
        NpcTalk_3.TimeOutList.Clear();
        if (A.Type == 1)
        {
            Role r = SceneManager.RoleMan.GetRole(Player.currentPlayerId);
            if (r != null)
            {
                ModAnimation modAni = r.GetModule(MODULE_TYPE.MT_MOTION) as ModAnimation;

                if (A.EndFaceName != -1)
                {
                    modAni.PlayAnimation((ACTION_INDEX)A.EndFaceName, 1f, WrapMode.Loop, true, false);
                }

                if (A.EndAniID != -1)
                {
                    modAni.PlayAnimation((ACTION_INDEX)A.EndAniID, 1f, WrapMode.Loop, false, false);
                }
            }
        }
        else
        {
            Role r2 = SceneManager.RoleMan.GetRoleByType((ROLE_TYPE)A.Type, A.MonsterID);
            if (r2 != null)
            {
                ModAnimation modAni = r2.GetModule(MODULE_TYPE.MT_MOTION) as ModAnimation;
                if (A.EndFaceName != -1)
                {
                    modAni.PlayAnimation((ACTION_INDEX)A.EndFaceName, 1f, WrapMode.Loop, true, false);
                }
                if (A.EndAniID != -1)
                {
                    modAni.PlayAnimation((ACTION_INDEX)A.EndAniID, 1f, WrapMode.Loop, false, false);
                }
            }
            else
            {
                movieText.GetComponent<UIBistateInteractivePanel>().Hide();
                movieText.SetActiveRecursively(false);
                m_talkHeadLeft.active = false;
                m_talkHeadRight.active = false;
                return;   
            }
        }
        // Modules 25 and 35, or Escape, close immediately, ahead of any remaining-lines check.
        if (A.LinkMoudleID == 25 || Input.GetKeyDown(KeyCode.Escape) || A.LinkMoudleID == 35)
        {
            damageText.transform.GetComponent<BoxCollider>().size = new Vector3(0, 0, 0);
            movieText.GetComponent<UIBistateInteractivePanel>().Hide();
            movieText.SetActiveRecursively(false);
            m_talkHeadLeft.active = false;
            m_talkHeadRight.active = false;
            MouseManager.ShowCursor(false);
            damageText.transform.FindChild("Text").GetComponent<SpriteText>().Text = null;
            if (!MovieManager.MovieMag.IsPlaying() && !KeyManager.hotKeyEnabled)
            {
                KeyManager.hotKeyEnabled = true;
            }
            _bEnabled = false;
            Messenger<int, int>.Broadcast("game movie", 0, 0);
        }
        else if (NpcTalk_3.Index < A.TextArr.Length)
        {
            // When NpcTalk_3.Index is still below the number of lines in TextArr, the talk is not
            // finished. Module 29 is re-run with this talk's ID to show the next line, and the
            // panel stays open.
            NpcTalk_3.IsPlaying = false;
            damageText.transform.FindChild("Text").GetComponent<SpriteText>().Text = null;
            if (MovieManager.MovieMag.IsPlaying())
            {
                GameData.Instance.ScrMan.Exec(29, A.ID, 0);
            }
            else
            {
                GameData.Instance.ScrMan.Exec(29, A.ID, 1);
            }
        }
        else if (A.LinkMoudleID == 10001 || A.LinkMoudleID == 35)
        {
            // Reached only after every line has been shown and the link is 10001.
            damageText.transform.GetComponent<BoxCollider>().size = new Vector3(0, 0, 0);
            movieText.GetComponent<UIBistateInteractivePanel>().Hide();
            movieText.SetActiveRecursively(false);
            m_talkHeadLeft.active = false;
            m_talkHeadRight.active = false;
            MouseManager.ShowCursor(false);
            damageText.transform.FindChild("Text").GetComponent<SpriteText>().Text = null;
            _bEnabled = false;
            if (!MovieManager.MovieMag.IsPlaying() && !KeyManager.hotKeyEnabled)
            {
                KeyManager.hotKeyEnabled = true;
            }
            Messenger<int, int>.Broadcast("game movie", 0, 0);
        }
        else
        {
            // Same split as CloseText: link module 1 keeps the panel and only clears its text,
            // while other modules hide everything before the script runs.
            if (A.LinkMoudleID == 1)
            {
                damageText.transform.FindChild("Text").GetComponent<SpriteText>().Text = null;
                damageText.transform.GetComponent<BoxCollider>().size = new Vector3(0, 0, 0);
                if (MovieManager.MovieMag.IsPlaying())
                {
                    GameData.Instance.ScrMan.Exec(A.LinkMoudleID, A.LinkDataID, 0);
                }
                else
                {
                    GameData.Instance.ScrMan.Exec(A.LinkMoudleID, A.LinkDataID, 1);
                }
            }
            else
            {
                damageText.transform.FindChild("Text").GetComponent<SpriteText>().Text = null;
                damageText.transform.GetComponent<BoxCollider>().size = new Vector3(0, 0, 0);
                movieText.GetComponent<UIBistateInteractivePanel>().Hide();
                movieText.SetActiveRecursively(false);
                m_talkHeadLeft.active = false;
                m_talkHeadRight.active = false;
                if (MovieManager.MovieMag.IsPlaying())
                {
                    GameData.Instance.ScrMan.Exec(A.LinkMoudleID, A.LinkDataID, 0);
                }
                else
                {
                    GameData.Instance.ScrMan.Exec(A.LinkMoudleID, A.LinkDataID, 1);
                }
            }
        }
    }

    /// <summary>
    /// Moves the list slider down by raising its value. A PRESS adds 0.005 in the switch and again
    /// below, 0.01 in total. Events not listed leave m_bRotate as it is, so while it is still set
    /// each such event adds another 0.005.
    /// </summary>
    static void OnCallBootom(ref POINTER_INFO pt)
    {
        switch (pt.evt)
        {
            case POINTER_INFO.INPUT_EVENT.PRESS:
                m_bRotate = true;
                itemTextGo.transform.FindChild("slider").GetComponent<UISlider>().Value += 0.005f;
                break;
            case POINTER_INFO.INPUT_EVENT.MOVE:
                m_bRotate = false;
                break;
            case POINTER_INFO.INPUT_EVENT.TAP:
                m_bRotate = false;
                break;
            case POINTER_INFO.INPUT_EVENT.MOVE_OFF:
                m_bRotate = false;
                break;
            case POINTER_INFO.INPUT_EVENT.RELEASE_OFF:
                m_bRotate = false;
                break;
            case POINTER_INFO.INPUT_EVENT.RELEASE:
                m_bRotate = false;
                break;
        }

        // Second step that repeats the adjustment for any event arriving while m_bRotate is still
        // set from an earlier press.
        if (m_bRotate)
        {
            itemTextGo.transform.FindChild("slider").GetComponent<UISlider>().Value += 0.005f;
        }
    }

    /// <summary>
    /// Mirror of OnCallBootom, lowering the slider value: a PRESS removes 0.01 in total, and later
    /// unlisted events remove 0.005 each while m_bRotate stays set.
    /// </summary>
    static void OnCallTop(ref POINTER_INFO pt)
    {
        switch (pt.evt)
        {
            case POINTER_INFO.INPUT_EVENT.PRESS:
                m_bRotate = true;
                itemTextGo.transform.FindChild("slider").GetComponent<UISlider>().Value -= 0.005f;
                break;
            case POINTER_INFO.INPUT_EVENT.MOVE:
                m_bRotate = false;
                break;
            case POINTER_INFO.INPUT_EVENT.TAP:
                m_bRotate = false;
                break;
            case POINTER_INFO.INPUT_EVENT.MOVE_OFF:
                m_bRotate = false;
                break;
            case POINTER_INFO.INPUT_EVENT.RELEASE_OFF:
                m_bRotate = false;
                break;
            case POINTER_INFO.INPUT_EVENT.RELEASE:
                m_bRotate = false;
                break;
        }

        if (m_bRotate)
        {
            itemTextGo.transform.FindChild("slider").GetComponent<UISlider>().Value -= 0.005f;
        }
    }

    /// <summary>
    /// Hides both talk panels without touching the heads, the cursor or the "game movie" broadcast.
    /// </summary>
    public override void Hide()
    {
        if (itemTextGo.active)
        {
            itemTextGo.SetActiveRecursively(false);
        }
        if (movieText.active)
        {
            movieText.SetActiveRecursively(false);
        }
    }

    public override void Show()
    {
    }
}
