/*
 * Builds and runs a character attribute screen: Init instantiates the EZGUI/PlayerAttribute prefab
 * into the static m_AttributeGo, hooks the two rotate buttons of the middle layer, lays out the
 * three layers and leaves the tree inactive. Show activates it, lays it out again, fills every
 * label through PushData and places the shared PuppetRole model at the RoleRef child in a looping
 * idle animation. Hide deactivates it and stops rendering that model. Text refresh depends on the
 * screen being active, so Init must run before Show, and Show activates before it calls PushData.
 */
using UnityEngine;

public class PlayerAttribute : GUIBase
{

    /// <summary>
    /// Child names of the three layers under the root; Init, AdjustPosition and ShowText find them
    /// by these names, while ShowBlood writes the LeftLayer path out in full.
    /// </summary>
    public const string KEY_M_LAYER     = "MiddleLayer";
    public const string KEY_L_LAYER     = "LeftLayer";
    public const string KEY_R_LAYER     = "RightLayer";
	
	public static FiveElementCharts fiveCharts;
    
	
    /// <summary>
    /// Static, so every instance shares one root; each Init call instantiates a new prefab and
    /// overwrites it.
    /// </summary>
    public static GameObject m_AttributeGo       = null;
    
    void Awake()
    {
        RegisterGUI();
    }

    public override bool Init()
    {
        Object res = ResourceLoader.Load("EZGUI/PlayerAttribute", typeof(GameObject));
        m_AttributeGo = Instantiate(res, Vector3.zero, Quaternion.identity) as GameObject;
        
        // The rotate buttons are wired only when MiddleLayer exists; otherwise m_MiddleUI_Left and
        // m_MiddleUI_Right stay null.
        Transform middle = m_AttributeGo.transform.FindChild(KEY_M_LAYER);
        if(middle != null)
        {
            m_MiddleUI_Left = middle.FindChild("Left").GetComponent<UIButton>();
            if (null != m_MiddleUI_Left)
            {
                m_MiddleUI_Left.AddInputDelegate(OnCallLeftRotate);
            }
            m_MiddleUI_Right = middle.FindChild("Right").GetComponent<UIButton>();
            if (null != m_MiddleUI_Right)
            {
                m_MiddleUI_Right.AddInputDelegate(OnCallRightRotate);
            }
        }
        SetParentEx(m_AttributeGo);
        AdjustPosition();
        
        // The screen starts hidden; Show relies on the inactive state to run its setup once per
        // opening.
        m_AttributeGo.SetActiveRecursively(false);
        return true;
    }
	
    /// <summary>
    /// Places the root at the middle of the ESC child plane, then the left and right layers at that
    /// plane's left and right positions using each layer's own UIButton width and height, and the
    /// middle layer at the middle with zero size; a layer whose child is missing is skipped.
    /// </summary>
    public void AdjustPosition()
    {
        m_AttributeGo.transform.position = Position(GUI_LAYER.UILAYER_ESC_CHILDPLANE, GUI_POS.UIPOS_MIDDLE, 0, 0);
        m_AttributeGo.transform.position = new Vector3(m_AttributeGo.transform.position.x, m_AttributeGo.transform.position.y, m_AttributeGo.transform.position.z);
        

        Transform left = m_AttributeGo.transform.FindChild(KEY_L_LAYER);
        if (left != null)
        {
            float w = left.transform.GetComponent<UIButton>().width;
            float h = left.transform.GetComponent<UIButton>().height;
            left.transform.position = Position(GUI_LAYER.UILAYER_ESC_CHILDPLANE, GUI_POS.UIPOS_LEFT, w, h);
            left.transform.position = new Vector3(left.transform.position.x, left.transform.position.y, left.transform.position.z);
        }
        Transform middle = m_AttributeGo.transform.FindChild(KEY_M_LAYER);
        if (middle != null)
        {
            middle.transform.position = Position(GUI_LAYER.UILAYER_ESC_CHILDPLANE, GUI_POS.UIPOS_MIDDLE, 0, 0);
            middle.transform.position = new Vector3(middle.transform.position.x, middle.transform.position.y, middle.transform.position.z);
        }
        Transform right = m_AttributeGo.transform.FindChild(KEY_R_LAYER);
        if (right != null)
        {
            float w = right.GetComponent<UIButton>().width;
            float h = right.GetComponent<UIButton>().height;
            right.transform.position = Position(GUI_LAYER.UILAYER_ESC_CHILDPLANE, GUI_POS.UIPOS_RIGHT, w, h);
            right.transform.position = new Vector3(right.transform.position.x, right.transform.position.y, right.transform.position.z);
        }

    }
    /// <summary>
    /// Writes each string into a SpriteText under the right or left layer; the parameters do not
    /// follow screen order, e.g. bourn goes to left jingjie, and the element values fill the WXText
    /// children. Returns early only when the right layer is absent.
    /// </summary>
    public void ShowText( string force,string bourn,string stone, string ware ,string postRecovery,string postAttack,string hurt,string theuRecovery,string theuAttack,string metal,string wood,string water,string fire,string earth)
    {
        Transform right = m_AttributeGo.transform.FindChild(KEY_R_LAYER);
        Transform middle = m_AttributeGo.transform.FindChild(KEY_M_LAYER);
        Transform left = m_AttributeGo.transform.FindChild(KEY_L_LAYER);
        if (null == right)
        {
            return;
        }
        right.FindChild("huixin").GetComponent<SpriteText>().Text = force;
        left.FindChild("jingjie").GetComponent<SpriteText>().Text = bourn;
        right.FindChild("lingshi").GetComponent<SpriteText>().Text = stone;
        right.FindChild("qihun").GetComponent<SpriteText>().Text = ware;
        right.FindChild("tishuFY").GetComponent<SpriteText>().Text = postRecovery;
        right.FindChild("tishuGJ").GetComponent<SpriteText>().Text = postAttack;
        left.FindChild("wuxingSH").GetComponent<SpriteText>().Text = hurt;
        right.FindChild("xianshuFY").GetComponent<SpriteText>().Text = theuRecovery;
        right.FindChild("xianshuGJ").GetComponent<SpriteText>().Text = theuAttack;
        left.FindChild("WXText/ChartsEarth").GetComponent<SpriteText>().Text = earth;
        left.FindChild("WXText/ChartsFire").GetComponent<SpriteText>().Text = fire;
        left.FindChild("WXText/ChartsMetai").GetComponent<SpriteText>().Text = metal;
        left.FindChild("WXText/ChartsWater").GetComponent<SpriteText>().Text = water;
        left.FindChild("WXText/ChartsWood").GetComponent<SpriteText>().Text = wood;
		
		
    }

    /// <summary>
    /// Formats each pair as current/maximum, e.g. 75 and 200 give 75/200, into the LeftLayer
    /// JingXueText and LingLiText labels.
    /// </summary>
    public void ShowBlood(int hpMax, int hpCur, int mpMax, int mpCur)
    {
        m_AttributeGo.transform.FindChild("LeftLayer/JingXueText").GetComponent<SpriteText>().Text = hpCur.ToString() + "/" + hpMax.ToString();
        m_AttributeGo.transform.FindChild("LeftLayer/LingLiText").GetComponent<SpriteText>().Text  = mpCur.ToString() + "/" + mpMax.ToString();

    }

    /// <summary>
    /// Reads role Player.currentPlayerId and pushes its attributes into the labels; it does nothing
    /// when that role is not a Player or the screen is inactive, so Show calls it only after
    /// activating.
    /// </summary>
    public void PushData()
    {
        Player player = SceneManager.RoleMan.GetRole(Player.currentPlayerId) as Player;
        if(player == null)
        {
            return;
        }
        if(m_AttributeGo.active == false)
        {
            return;
        }

        // Health and mana are truncated by the int casts, e.g. 99.9 shows as 99, whereas the
        // values below use Mathf.RoundToInt.
        ShowBlood((int)(player.m_cModAttribute.GetAttributeValue(ATTRIBUTE_TYPE.ATT_MAXHP)),
                  (int)(player.m_cModAttribute.GetAttributeValue(ATTRIBUTE_TYPE.ATT_HP)),
                  (int)(player.m_cModAttribute.GetAttributeValue(ATTRIBUTE_TYPE.ATT_MAXMP)),
                  (int)(player.m_cModAttribute.GetAttributeValue(ATTRIBUTE_TYPE.ATT_MP)));
        // The first text combines the rounded critical value with the chance scaled to percent,
        // e.g. 12.6 and 0.153 give 13(15%).
        ShowText((Mathf.RoundToInt(player.m_cModAttribute.GetAttributeValue(ATTRIBUTE_TYPE.ATT_CRITICAL))).ToString() + "(" + (Mathf.RoundToInt(player.m_cModAttribute.GetAttributeValue(ATTRIBUTE_TYPE.ATT_CRITCHANCE)*100)).ToString() + "%)",
                AmbitSystem.GetLevelName(player.m_cModAttribute.GetAttributeValue(ATTRIBUTE_TYPE.ATT_LEVEL)),       // 修为
                (Mathf.RoundToInt(player.m_cModAttribute.GetAttributeValue(ATTRIBUTE_TYPE.ATT_MONEY))).ToString(),
                (Mathf.RoundToInt(player.m_cModAttribute.GetAttributeValue(ATTRIBUTE_TYPE.ATT_HunVal))).ToString(),
                (Mathf.RoundToInt(player.m_cModAttribute.GetAttributeValue(ATTRIBUTE_TYPE.ATT_PHY_DEF))).ToString(),
                (Mathf.RoundToInt(player.m_cModAttribute.GetAttributeValue(ATTRIBUTE_TYPE.ATT_PHY_ATK))).ToString(),
                (Mathf.RoundToInt(player.m_cModAttribute.GetAttributeValue(ATTRIBUTE_TYPE.ATT_FIVE_ELEMENT_ATK))).ToString(),
                (Mathf.RoundToInt(player.m_cModAttribute.GetAttributeValue(ATTRIBUTE_TYPE.ATT_MAG_DEF))).ToString(),
                (Mathf.RoundToInt(player.m_cModAttribute.GetAttributeValue(ATTRIBUTE_TYPE.ATT_MAG_ATK))).ToString(),
                (Mathf.RoundToInt(player.m_cModAttribute.GetAttributeValue(ATTRIBUTE_TYPE.ATT_METAL_ELEMENT))).ToString(),
                (Mathf.RoundToInt(player.m_cModAttribute.GetAttributeValue(ATTRIBUTE_TYPE.ATT_WOOD_ELEMENT))).ToString(),
                (Mathf.RoundToInt(player.m_cModAttribute.GetAttributeValue(ATTRIBUTE_TYPE.ATT_WATER_ELEMENT))).ToString(),
                (Mathf.RoundToInt(player.m_cModAttribute.GetAttributeValue(ATTRIBUTE_TYPE.ATT_FIRE_ELEMENT))).ToString(),
                (Mathf.RoundToInt(player.m_cModAttribute.GetAttributeValue(ATTRIBUTE_TYPE.ATT_EARTH_ELEMENT))).ToString()                
                );
    }

    public UIButton m_MiddleUI_Left;
    public UIButton m_MiddleUI_Right;

    /// <summary>
    /// Static and shared by both handlers: a release on either button clears it for the other as
    /// well.
    /// </summary>
    static bool m_bRotate = false;
    /// <summary>
    /// Handles input on the left button. A press sets the flag and rotates the puppet 5 degrees
    /// about the vertical axis from its current yaw; MOVE, TAP, MOVE_OFF, RELEASE_OFF and RELEASE
    /// clear it. After the switch a still-set flag calls SetRat once more, so a press issues two
    /// rotation calls and any event not listed repeats the step while the flag stays set.
    /// </summary>
    private void OnCallLeftRotate(ref POINTER_INFO pt)
    {
        switch (pt.evt)
        {
            case POINTER_INFO.INPUT_EVENT.PRESS:
                {
                    m_bRotate = true;
                    PuppetRole.Instance.SetRat(Quaternion.AngleAxis(
                    PuppetRole.Instance.GetTrans().transform.rotation.eulerAngles.y + 5.0f, Vector3.up));
                }
                break;
            case POINTER_INFO.INPUT_EVENT.MOVE:
            case POINTER_INFO.INPUT_EVENT.TAP:
            case POINTER_INFO.INPUT_EVENT.MOVE_OFF:
            case POINTER_INFO.INPUT_EVENT.RELEASE_OFF:
            case POINTER_INFO.INPUT_EVENT.RELEASE: m_bRotate = false; break;
        }
        if (m_bRotate)
        {
            PuppetRole.Instance.SetRat(Quaternion.AngleAxis(PuppetRole.Instance.GetTrans().transform.rotation.eulerAngles.y + 5.0f, Vector3.up));
        }
    }
    /// <summary>
    /// Mirror of OnCallLeftRotate that subtracts 5 degrees from the yaw, turning the puppet the
    /// other way.
    /// </summary>
    private void OnCallRightRotate(ref POINTER_INFO pt)
    {
        switch (pt.evt)
        {
            case POINTER_INFO.INPUT_EVENT.PRESS:
                {
                    m_bRotate = true;
                    PuppetRole.Instance.SetRat(Quaternion.AngleAxis(
                        PuppetRole.Instance.GetTrans().transform.rotation.eulerAngles.y - 5.0f, Vector3.up));
                } break;
            case POINTER_INFO.INPUT_EVENT.MOVE:
            case POINTER_INFO.INPUT_EVENT.TAP:
            case POINTER_INFO.INPUT_EVENT.MOVE_OFF:
            case POINTER_INFO.INPUT_EVENT.RELEASE_OFF:
            case POINTER_INFO.INPUT_EVENT.RELEASE: m_bRotate = false; break;
        }
        if (m_bRotate)
        {
            PuppetRole.Instance.SetRat(Quaternion.AngleAxis(
                PuppetRole.Instance.GetTrans().rotation.eulerAngles.y - 5.0f, Vector3.up));
        }
    }

    /// <summary>
    /// Runs only when the screen is inactive, so calling it on an open screen neither lays it out
    /// again nor refreshes text.
    /// </summary>
    public override void Show()
    {
        if (m_AttributeGo.active == false)
        {
            m_AttributeGo.SetActiveRecursively(true);
			AdjustPosition();
            PushData();
            PuppetRole.Instance.SetRender(true);
            PuppetRole.Instance.modAnimation.PlayAnimation(ACTION_INDEX.AN_IDLE, WrapMode.Loop);
            // The RoleRef child of the middle layer gives the world position where the puppet is
            // drawn.
            Vector3 trans = m_AttributeGo.transform.FindChild("MiddleLayer/RoleRef").transform.position;
            PuppetRole.Instance.Flush(trans, 2, new Vector3(0.1f, 0, 0), true);
			// SystemPlane is looked up by name first, so ResetText runs only when that GUI is
			// registered.
			if(Singleton<EZGUIManager>.GetInstance().GetGUI("SystemPlane") != null)
			{
				Singleton<EZGUIManager>.GetInstance().GetGUI<SystemPlane>().ResetText(m_AttributeGo.transform,2);
			}		
		}
    }
    public override void Hide()
    {
        if (m_AttributeGo.active)
        {
            m_AttributeGo.SetActiveRecursively(false);
        }
        // The puppet is hidden even when the screen was already inactive.
        PuppetRole.Instance.SetRender(false);
    }

}
