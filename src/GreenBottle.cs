/*
 * Runs a three-tab item panel. The right side lists the player's items that are sources in the
 * bottle system, grouped under collapsible headers; the left side describes a tapped item; the
 * middle side shows one selected source with its required counts, a multiplier and five product
 * slots. Init builds the UI once from prefabs and wires input. Show reloads data through PushData,
 * which files each item through AddData into per-tab maps, and ChangeTag then clears and rebuilds
 * headers and rows from those maps. Rows are created outside the scroll list and inserted only
 * when ToggleParent expands their header. Brewing runs through ClickPeiyu or ClickSuiji and ends
 * in UpdateRight, which reloads data and rebuilds the current tab; several fields are static and
 * shared by every instance.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Registered in Awake and then driven through the GUIBase calls Init, Show and Hide. Children
/// registered with RegisterChildEZMsg come back to OnChildEZMessage with their registration name as
/// the key.
/// </summary>
public class GreenBottle : GUIBase
{
    /// <summary>
    /// 按键精灵 - 背包帮助物件
    /// </summary>
    public const string KEY_OBJ = "EZGUI/GreenBottle";
    public string HelpDirectKey = "GreenBottle";
    
    /// <summary>
    /// 子物件
    /// </summary>
    public const string MED_OBJ = "EZGUI/DragItemChild_prop";

    /// <summary>
    /// key mid
    /// </summary>
    public const string KEY_M_LAYER = "MidLayer";

    /// <summary>
    /// key right
    /// </summary>
    public const string KEY_R_LAYER = "RightLayer";

    /// <summary>
    /// key left
    /// </summary>
    public const string KEY_L_LAYER = "LeftLayer";

    /// <summary>
    /// 列表元素子物件的路径
    /// </summary>
    public const string KEY_LIST_PB_CHILD = "EZGUI/ItemChild_prop";

    /// <summary>
    /// 列表元素父物件的路径
    /// </summary>
    public const string KEY_LIST_PB_PARENT = "EZGUI/ItemParent_prop";

    /// <summary>
    /// 按键精灵清除Key
    /// </summary>
    public const int HelpClickItem = 3020011;

    /// <summary>
    /// 背包的透明的背景板
    /// </summary>
    private GameObject m_PlaneObject = null;
    /// <summary>
    /// 左侧背景板
    /// </summary>
    public static GameObject m_PlaneLeft = null;
    /// <summary>
    /// 中间背景板
    /// </summary>
    public static GameObject m_PlaneMiddle = null;
    /// <summary>
    /// 右侧背景板
    /// </summary>
    public static GameObject m_PlaneRight = null;

    /// <summary>
    /// Texture put into the left pane's big icon whenever no item is described, in Init and in
    /// ClearLeftDesc.
    /// </summary>
    private const string IMAGEPATH = "GameLegend/Icon/Item/biglock";

    /// <summary>
    /// 背包留态物件对象
    /// </summary>
    public static GameObject m_MedicineObject = null;
    /// <summary>
    /// Renderer of the DanYao child of the drag icon; OnLDrag puts the dragged item's small icon on
    /// its material.
    /// </summary>
    private MeshRenderer m_MecRenderer = null;
    /// <summary>
    /// 列表中子项GameObject的模板
    /// </summary>
    private GameObject m_ListChildPrefab = null;

    // 右侧按钮
    public UIButton m_UIBT_Dan = null;      // 炼丹按钮
    public UIButton m_UIBT_Cai = null;      // 采药按钮
    public UIButton m_UIBT_Za = null;       // 杂项按钮

    /// <summary>
    /// Progress bar in the middle pane. ClickPeiyu fills it over one second and turns its collider
    /// on; Succeed, OnDLCick, Show and Init set it back to 0 with the collider off.
    /// </summary>
    private UIProgressBar _energy;

    // 详细说明
    private SpriteText m_UIDescTitle = null; // 说明标题
    /// <summary>
    /// Second label of the left pane; ClearLeftDesc narrows it with maxWidth 50, OnLCick writes a
    /// fixed heading into it, and m_UIIntro is moved onto its position.
    /// </summary>
    private SpriteText m_UISkillAttText = null;
    private SpriteText m_UIDescText = null; // 说明详细
    /// <summary>
    /// Holds the first eight characters of the intro, split off in OnLCick.
    /// </summary>
    private SpriteText m_UIDescText0 = null;
    private SpriteText m_UIIntro = null;
    private GameObject m_BigIco = null;

	// 显示中间层的键盘
	public UIButton m_UIBT_JoyKeyA = null;
	/// <summary>
	/// Static like the pane references: Init fills it only while it is still null, so a later
	/// instance keeps the objects found by the first one.
	/// </summary>
	public static MeshRenderer m_MecJoyKeyA = null;
	public static SpriteText m_AValue = null;

    /// <summary>
    /// 列表中父项GameObject的模板
    /// </summary>
    private GameObject m_ListParentPrefab = null;

    /// <summary>
    /// 是为了不让界面总是刷新！左右结构
    /// </summary>
    private ItemCfgType m_NowTag = ItemCfgType.ITCT_NONE;

    /// <summary>
    /// 鼠标点击的目标
    /// </summary>
    private POINTER_INFO m_ptCmd;

    /// <summary>
    /// 要删除的物品的信息
    /// </summary>
    private static GreenBottleInfo m_infoDel = null;

    /// <summary>
    /// 滚动区域
    /// </summary>
    public static UIScrollList m_GBList;

    /// <summary>
    /// Arrow buttons beside the list. UpdateListPos and ToggleParent show or hide them together
    /// with the slider by row height, and OnCallTop and OnCallBootom step the slider through them.
    /// </summary>
    private UIButton m_UIC_TopSlider;
    private UIButton m_UIC_BottomSlider;
    private UISlider m_slider;

    public static int m_nInHelp = 0;

    /// <summary>
    /// 是否正在旋转滚动条
    /// </summary>
    private static bool m_bRotate = false;
    /// <summary>
    /// 日志物品列表父子结构的类型
    /// </summary>
    private Dictionary<int, UIButton> m_topButton = new Dictionary<int, UIButton>();

    /// <summary>
    /// log:物品存贮 按类型分开存储所有给定的配方(炼丹tag,采药tag,杂项tag)
    /// </summary>
    public Dictionary<ulong, GreenBottleInfo> m_mapItemInfo_Dan = new Dictionary<ulong, GreenBottleInfo>();
    /// <summary>
    /// Same layout as m_mapItemInfo_Dan for the second tab (ITCT_STUFF, bottle-system list 1); each
    /// value collects every CItemBase with the key's static ID.
    /// </summary>
    public Dictionary<ulong, GreenBottleInfo> m_mapItemInfo_Cai = new Dictionary<ulong, GreenBottleInfo>();
    /// <summary>
    /// Same layout for the third tab (ITCT_OTHER, bottle-system list 2).
    /// </summary>
    public Dictionary<ulong, GreenBottleInfo> m_mapItemInfo_Ta = new Dictionary<ulong, GreenBottleInfo>();
    /// <summary>
    /// Rows the pointer has already hovered, keyed by row object name; the MOVE handler adds each
    /// name once and SliderMoved uses it to keep those markers hidden.
    /// </summary>
    private Dictionary<string, IUIListObject> m_mapItmeInfo_NEW = new Dictionary<string, IUIListObject>();

    // log:当前子父结构列表中的元素
    private float fLastTimer = 0;
    /// <summary>
    /// Key and Time.fixedTime of the previous tap; a second tap on the same key inside fSpaceTimer
    /// counts as a double click.
    /// </summary>
    private string fLastKey = "nokey";
    /// <summary>
    /// Double-click window in seconds: taps 0.25 apart on one row run OnDLCick, taps 0.4 apart do
    /// not.
    /// </summary>
    private float fSpaceTimer = 0.3f;
    /// <summary>
    /// Infos of the current tab grouped by ChildTypeID; UpdateList rebuilds it and ClearData
    /// empties it.
    /// </summary>
    private Dictionary<int, List<GreenBottleInfo>> m_mapNowTypeGroup = new Dictionary<int, List<GreenBottleInfo>>();
    /// <summary>
    /// Row objects per ChildTypeID, including rows that are currently outside m_GBList. Its keys
    /// match m_mapUITypeNode, since LocateTypeNode adds to both and ClearList clears both.
    /// </summary>
    private Dictionary<int, List<IUIListObject>> m_mapUINowGroup = new Dictionary<int, List<IUIListObject>>();
    /// <summary>
    /// Header object per ChildTypeID; LocateTypeNode creates them only for types 1, 2 and 3.
    /// </summary>
    private Dictionary<int, GameObject> m_mapUITypeNode = new Dictionary<int, GameObject>();
    /// <summary>
    /// Tab index 0, 1 or 2, set by the tab callbacks and Show; LocateTypeNode passes it to
    /// GetSubTagName for header titles and UpdateRight branches on it.
    /// </summary>
    protected int m_iParType = 0;  //从0开始
    /// <summary>
    /// Row count of the group being expanded, set by ToggleParent just before UpdateListPos reads
    /// it.
    /// </summary>
    private int m_count;
    private bool m_bPos = true; //log:判断listtem添加之前要不要改变父的位置
    /// <summary>
    /// Maps a static ID's decimal text without its last digit to the first item PushData met with
    /// that prefix.
    /// </summary>
    public Dictionary<string, CItemBase> m_addAtt = new Dictionary<string, CItemBase>();
    /// <summary>
    /// Static IDs in this map are skipped by AddData and taken out of groups by UpdateList.
    /// </summary>
    public Dictionary<ulong, GreenBottleInfo> m_mapItemInfo_DiuQi = new Dictionary<ulong, GreenBottleInfo>();
    /// <summary>
    /// Rows of the expanded group missing from the player's seen set. ToggleParent fills it, the
    /// MOVE handler removes rows as they are hovered, and SliderMoved re-lights their markers on
    /// scroll.
    /// </summary>
    private List<IUIListObject> _list_new = new List<IUIListObject>();
    /// <summary>
    /// Rows of the expanded group already in the player's seen set, filled by ToggleParent.
    /// </summary>
    private List<IUIListObject> _list_old = new List<IUIListObject>();
    /// <summary>
    /// Stay true until the second and the third tab are first opened; once false, PushData keeps
    /// that tab's new marker hidden on later reloads.
    /// </summary>
    private bool _isnew1 = true;
    private bool _isnew2 = true;

    /// <summary>
    /// Confirm button; UpdateMiddle enables it only when CheckPeiyu passes.
    /// </summary>
    UIButton btPeiyu;

    /// <summary>
    /// Set on the first DRAG event so the drag sound plays once per drag; RELEASE_OFF, MOVE_OFF and
    /// PRESS clear it.
    /// </summary>
    private bool m_bDragSound = false;

    /// <summary>
    /// Static ID of the selected source; 0 means none, and UpdateMiddle then shows the empty state.
    /// </summary>
    private ulong m_CurCaiLiao = 0;
    /// <summary>
    /// Multiplier applied to every middle-pane amount; ClickRight raises it, ClickLeft lowers it,
    /// and the checks keep it at 1 or more.
    /// </summary>
    private int m_CurRate = 1;
    /// <summary>
    /// Passed to ComposeFix as the product choice; starts at -1.
    /// </summary>
    private int m_CurDst = -1;

    /// <summary>
    /// Found by path; it is the same KeyA object that Init also stores in m_MecJoyKeyA.
    /// </summary>
    private Renderer m_RenderCailiao;
    private Renderer m_RenderLingye;
    private SpriteText m_TextCailiao;
    private SpriteText m_TextLingye;
    private UIButton m_ButtonLeft;
    private UIButton m_ButtonRight;
    /// <summary>
    /// Five product slots; index i is bound to MiddleLayer/JoyKey(i+1), and UpdateMiddle fills them
    /// from DstFixIds and DstFixNums.
    /// </summary>
    Renderer[] m_RenderDstFix = new Renderer[5];
    SpriteText[] m_TextDstFix = new SpriteText[5];
    UIButton[] m_ButtonDst = new UIButton[5];
    private SpriteText m_TextRate;
    private SpriteText m_TextHadLingye;
    /// <summary>
    /// Copy of EZGUI/Material/IconMat made once in Init; SetMatAndCnt starts each slot's icon from
    /// it and SetDefaultMatAndCnt puts it back.
    /// </summary>
    private Material m_DefaultMat;

    /// <summary>
    /// Grey tint, 66/255 on each colour channel, put on slot icons when the player holds too few
    /// source items.
    /// </summary>
    public static Color col = new Color(66.0f/255.0f, 66.0f/255.0f, 66.0f/255.0f, 1);

    /// <summary>
    /// Shows the time formatted by UpdateLingye.
    /// </summary>
    private SpriteText m_TexTime;

    void Awake()
    {
        RegisterGUI();
    }

    /// <summary>
    /// Builds the whole panel once. Most FindChild results below are used without a null check, so
    /// each path has to exist in the prefab.
    /// </summary>
    public override bool Init()
    {
        // 背包使用的主背景物件
        UnityEngine.Object goOBj = ResourceLoader.Load(KEY_OBJ, typeof(GameObject));
        // Instantiated at the origin; AdjustPosition at the end moves the three panes into place.
        m_PlaneObject = UnityEngine.Object.Instantiate(goOBj, Vector3.zero, Quaternion.identity) as GameObject;

        m_ListParentPrefab = ResourceLoader.Load(KEY_LIST_PB_PARENT, typeof(GameObject)) as GameObject;
        // Templates: LocateTypeNode instantiates headers from the parent prefab and AddItemChild
        // passes the child prefab to m_GBList.CreateItem. Show loads both again.
        m_ListChildPrefab = ResourceLoader.Load(KEY_LIST_PB_CHILD, typeof(GameObject)) as GameObject;

        // 从主背景子物件中找列表容器对象
        m_GBList = m_PlaneObject.transform.FindChild("RightLayer/GB_List").GetComponent<UIScrollList>();

        // 绑定列表滚动事件以显示按钮高亮
        if (null != m_GBList && null != m_GBList.slider)
        {
            // Both the slider and the list report scroll changes to SliderMoved, which re-lights
            // the markers of unseen rows.
            m_GBList.slider.AddValueChangedDelegate(SliderMoved);
            m_GBList.AddValueChangedDelegate(SliderMoved);
        }

        // 从主背景子物件中找到右侧层(右侧部分属于按钮及列表)
        Transform tOOBj = m_PlaneObject.transform.FindChild(KEY_R_LAYER);
        if (null != tOOBj)
        {
            
            Transform tOObj_Dan = tOOBj.FindChild("DAN");
            if (null !=tOObj_Dan)
           {
                //切换到炼丹TAG
                m_UIBT_Dan = tOObj_Dan.GetComponent<UIButton>();
                if (null != m_UIBT_Dan)
                {
                    m_UIBT_Dan.AddInputDelegate(OnCallBackDan);

                    // Keys 1, 2 and 3 stand for the three tabs; setTopButton walks these values to
                    // reset them.
                    if (!m_topButton.ContainsValue(m_UIBT_Dan))
                    {
                        m_topButton.Add(1, m_UIBT_Dan);
                    }
                } 
              
           }
            Transform tOObj_Cai = tOOBj.FindChild("CAI");
            if (null != tOObj_Cai)
            {
                //切换到采药TAG
                m_UIBT_Cai = tOObj_Cai.GetComponent<UIButton>();
                if (null != m_UIBT_Cai)
                {
                    m_UIBT_Cai.AddInputDelegate(OnCallBackCai);

                    if (!m_topButton.ContainsValue(m_UIBT_Cai))
                    {
                        m_topButton.Add(2, m_UIBT_Cai);
                    }
                }
            }
            Transform tOObj_Bag = tOOBj.FindChild("ZA");
            if (null != tOObj_Bag)
            {
                //切换到杂项TAG
                m_UIBT_Za = tOObj_Bag.GetComponent<UIButton>();
                if (null != m_UIBT_Za)
                {
                    m_UIBT_Za.AddInputDelegate(OnCallBackTa);

                    if (!m_topButton.ContainsValue(m_UIBT_Za))
                    {
                        m_topButton.Add(3, m_UIBT_Za);
                    }
                }
            }
            
            // 绑定容器滚动 下 右侧的滚动条按钮
            Transform tOOBj_UP = tOOBj.FindChild("Top");
            if (null != tOOBj_UP)
            {
                m_UIC_TopSlider = tOOBj_UP.GetComponent<UIButton>();
                if (null != m_UIC_TopSlider)
                {
                    m_UIC_TopSlider.AddInputDelegate(OnCallTop);
                }
            }
            Transform tOOBj_Bottom = tOOBj.FindChild("Bottom");
            if (null != tOOBj_Bottom)
            {
                m_UIC_BottomSlider = tOOBj_Bottom.GetComponent<UIButton>();
                if (null != m_UIC_BottomSlider)
                {
                    m_UIC_BottomSlider.AddInputDelegate(OnCallBootom);
                }
            }

            // The list's own slider, which the arrow buttons step and UpdateListPos positions.
            Transform Tran_slider = tOOBj.FindChild("GB_List/Slider");
            if (null != Tran_slider)
            {
                m_slider = Tran_slider.GetComponent<UISlider>();
            }
        }

        
        // 背包自带的碰撞框
        BoxCollider bOxColl = m_PlaneObject.GetComponent<BoxCollider>();
        if (null != bOxColl)
        {
            bOxColl.enabled = false;
        }

        // 调用 PropsPlane 的方法
        m_GBList.scriptWithMethodToInvoke = GameObject.FindWithTag("UICam").GetComponent<PropsPlane>();
        // Together with the line above, selections in the scroll list invoke OnEZCallBack on the
        // PropsPlane component of the UICam object rather than on this class.
        m_GBList.methodToInvokeOnSelect = "OnEZCallBack";

        // The pane references are static and filled only while null, so a second instance reuses
        // the panes of the first.
        if (null == m_PlaneLeft)
        {
            m_PlaneLeft = m_PlaneObject.transform.FindChild(KEY_L_LAYER).gameObject;
        }
        if (null == m_PlaneMiddle)
        {
            m_PlaneMiddle = m_PlaneObject.transform.FindChild("MiddleLayer").gameObject;
        }
        if (null == m_PlaneRight)
        {
            m_PlaneRight = m_PlaneObject.transform.FindChild(KEY_R_LAYER).gameObject;
        }

        // The big icon starts with the IMAGEPATH image; OnLCick swaps in the item's big icon and
        // ClearLeftDesc restores it.
        if (null == m_BigIco)
        {
             // 根据路径反射出图片
            m_BigIco = m_PlaneLeft.transform.FindChild("DescIco").gameObject;
            m_BigIco.GetComponent<MeshRenderer>().material.mainTexture = ResourceLoader.Load(IMAGEPATH, typeof(Texture)) as Texture;
        }
        if (null == m_UIDescTitle)
        {
            m_UIDescTitle = m_PlaneLeft.transform.FindChild("DescTitle").GetComponent<SpriteText>();
        }
        if (null == m_UISkillAttText)
        {
            m_UISkillAttText = m_PlaneLeft.transform.FindChild("DescSkillText").GetComponent<SpriteText>();
        }
        if (null == m_UIDescText)
        {
            m_UIDescText = m_PlaneLeft.transform.FindChild("DescText").GetComponent<SpriteText>();
        }
        if (null == m_UIDescText0)
        {
            m_UIDescText0 = m_PlaneLeft.transform.FindChild("DescText0").GetComponent<SpriteText>();
        }
        if (null == m_UIIntro)
        {
            m_UIIntro = m_PlaneLeft.transform.FindChild("DescIntro").GetComponent<SpriteText>();
        }

		// 中间层的键盘
		if(null == m_UIBT_JoyKeyA)
		{
			m_UIBT_JoyKeyA = m_PlaneMiddle.transform.FindChild("CaiLiao").GetComponent<UIButton>();
		}
		if(null == m_MecJoyKeyA)
		{
			m_MecJoyKeyA = m_UIBT_JoyKeyA.transform.FindChild("KeyA").GetComponent<MeshRenderer>();			
		}
		if(null == m_AValue)
		{
			m_AValue = m_UIBT_JoyKeyA.transform.FindChild("Value").GetComponent<SpriteText>();			
		}

        // Starts empty with its collider off until a brew begins.
        _energy = m_PlaneMiddle.transform.FindChild("energy").GetComponent<UIProgressBar>();
        _energy.Value = 0;
        _energy.transform.collider.enabled = false;
 
        // These paths reach the middle pane through the panel root; the source slot here is the
        // same KeyA object as m_MecJoyKeyA.
        m_RenderCailiao = m_PlaneObject.transform.FindChild("MiddleLayer/CaiLiao/KeyA").GetComponent(typeof(Renderer)) as Renderer;
        m_TextCailiao = m_PlaneObject.transform.FindChild("MiddleLayer/CaiLiao/Value").GetComponent(typeof(SpriteText)) as SpriteText;    
        m_RenderLingye = m_PlaneObject.transform.FindChild("MiddleLayer/LingYe/Key").GetComponent(typeof(Renderer)) as Renderer;
        m_TextLingye = m_PlaneObject.transform.FindChild("MiddleLayer/LingYe/Value").GetComponent(typeof(SpriteText)) as SpriteText;      

        m_ButtonLeft = m_PlaneObject.transform.FindChild("MiddleLayer/left").GetComponent(typeof(UIButton)) as UIButton;
        m_ButtonLeft.AddInputDelegate(ClickLeft);
        m_ButtonRight = m_PlaneObject.transform.FindChild("MiddleLayer/right").GetComponent(typeof(UIButton)) as UIButton;
        m_ButtonRight.AddInputDelegate(ClickRight);

        m_TextRate = m_PlaneObject.transform.FindChild("MiddleLayer/num_cai").GetComponent(typeof(SpriteText)) as SpriteText;
        m_TextHadLingye = m_PlaneObject.transform.FindChild("MiddleLayer/num_lingye").GetComponent(typeof(SpriteText)) as SpriteText;
        m_TexTime = m_PlaneObject.transform.FindChild("MiddleLayer/time").GetComponent(typeof(SpriteText)) as SpriteText;

        // Binds the five product slots. Each BK button registers a child message named ChooseDst0
        // to ChooseDst4, which OnChildEZMessage turns back into the index; e.g. i = 2 reads
        // MiddleLayer/JoyKey3/Key3 and registers ChooseDst2.
        for(int i = 0; i < 5; i++)
        {
            string keyname = "MiddleLayer/JoyKey" + (i + 1);
            string tail = "/Key" + (i + 1);
            m_RenderDstFix[i] = m_PlaneObject.transform.FindChild(keyname + tail).GetComponent(typeof(Renderer)) as Renderer;
            m_TextDstFix[i] = m_PlaneObject.transform.FindChild(keyname + "/Value").GetComponent(typeof(SpriteText)) as SpriteText;
            m_ButtonDst[i] = m_PlaneObject.transform.FindChild(keyname + "/BK").GetComponent(typeof(UIButton)) as UIButton;
            EventEZMsg eventMsg = RegisterChildEZMsg(GUI_TYPE.UICMD_NONE, "ChooseDst" + i);
            if (null == eventMsg)
            {
                // Without a registered message the slot keeps its renderer and text, but its
                // button gets no input delegate.
                continue;
            }
            if (null != m_ButtonDst[i])
            {
                m_ButtonDst[i].AddInputDelegate(eventMsg.OnCallBackMethod);
            }
        }

        Material goMat = ResourceLoader.Load("EZGUI/Material/IconMat", typeof(Material)) as Material;            
        if (null != goMat)
        {
            // A copy, so changes made through m_DefaultMat do not reach the loaded asset.
            m_DefaultMat = Instantiate(goMat) as Material;
        }

        btPeiyu = m_PlaneObject.transform.FindChild("MiddleLayer/QueDingbutton").GetComponent(typeof(UIButton)) as UIButton;
        btPeiyu.soundOnOver = EZGUIManager._aButtonTwoOver;
        btPeiyu.soundOnClick = EZGUIManager._aButtonTwoClick;
        btPeiyu.AddInputDelegate(ClickPeiyu);

        UIButton suijiButton = m_PlaneObject.transform.FindChild("MiddleLayer/SuiJibutton").GetComponent(typeof(UIButton)) as UIButton;
        suijiButton.AddInputDelegate(ClickSuiji);

        // 创建一个拖拽物体
        // 根据键读取物体的信息并添加
        GameObject go = ResourceLoader.Load(MED_OBJ, typeof(GameObject)) as GameObject;
        // One shared drag icon, parented to the UI camera and placed at z 0.5; OnLDrag moves it to
        // the pointer and the tap, press and release handlers hide it.
        m_MedicineObject = Instantiate(go, Vector3.zero, Quaternion.identity) as GameObject;
        m_MedicineObject.transform.parent = GameObject.FindWithTag("UICam").transform;
        m_MecRenderer = m_MedicineObject.transform.FindChild("DanYao").GetComponent<MeshRenderer>();
        m_MedicineObject.transform.position = new Vector3(0f, 0f, 0.5f);

        SetParentEx(m_PlaneObject);
        AdjustPosition();
        // Init ends with the panel deactivated and Hide run, so Show has to be called to display
        // and fill it.
        m_PlaneObject.SetActiveRecursively(false);
        Hide();
        return true;
    }

    //UIScrollList右侧list的OnEz事件
    public void OnEZCallBack()
    {
       
    }

    /// <summary>
    /// Runs on scroll changes of both the slider and the list. Every row in _list_new gets its
    /// marker button set to ACTIVE again, and a row that is also in m_mapItmeInfo_NEW has its
    /// marker object hidden.
    /// </summary>
    public void SliderMoved(IUIObject slider)
    {
        if (null == slider)
        {
            return;
        }
        if (_list_new.Count > 0)
        {
            for (int i = 1; i <= _list_new.Count; ++i)
            {
                 _list_new[i - 1].transform.FindChild("ItemNew").GetComponent<UIButton>().controlIsEnabled = true;
                _list_new[i - 1].transform.FindChild("ItemNew").GetComponent<UIButton>().SetControlState(UIButton.CONTROL_STATE.ACTIVE);
                _list_new[i - 1].transform.FindChild("ItemNew").GetComponent<UIButton>().controlIsEnabled = false;
                if (m_mapItmeInfo_NEW.Count > 0)
                {
                    foreach (IUIListObject uilistObj in m_mapItmeInfo_NEW.Values)
                    {
                        if (uilistObj == _list_new[i - 1])
                        {
                            uilistObj.transform.FindChild("ItemNew").active = false;
                        }
                    }

                }
            }
        }
    }
    public void SetButtonState()
    {
        foreach (List<IUIListObject> list in m_mapUINowGroup.Values)
        {
            for (int i = 0; i < list.Count; ++i)
            {
                // Returns the icon and icon-background buttons of every row in every group, in the
                // list or not, to NORMAL and enabled; OnLCick calls it so the previous selection
                // loses its highlight.
                if ((null != list[i]) && (null != list[i].gameObject) && (list.Contains(list[i])))
                {
                    list[i].transform.FindChild("IcoPar/Item").GetComponent<UIButton>().controlIsEnabled = true;
                    list[i].transform.FindChild("IcoPar/Item").GetComponent<UIButton>().SetControlState(UIButton.CONTROL_STATE.NORMAL);
                    list[i].transform.FindChild("IcoPar/ItemBK").GetComponent<UIButton>().SetControlState(UIButton.CONTROL_STATE.NORMAL);
                    list[i].transform.FindChild("IcoPar/ItemBK").GetComponent<UIButton>().controlIsEnabled = true;
                }
            }
        }
    }
    // 清除左边的物品的说明内容
    private void ClearLeftDesc()
    {
        // Empties every label of the left pane and puts the IMAGEPATH image back in the big icon;
        // Show calls it so the pane opens with no item described.
        if (null != m_UIDescTitle)
        {
            m_UIDescTitle.Text = string.Empty;
        }
        if (null != m_UISkillAttText)
        {            
            m_UISkillAttText.maxWidth = 50;
            m_UISkillAttText.Text = string.Empty;
        }
        if (null != m_UIDescText)
        {
            m_UIDescText.Text = string.Empty;
        }
        if (null != m_UIDescText0)
        {
            m_UIDescText0.Text = string.Empty;
        }
        if (null != m_UIIntro)
        {
            m_UIIntro.Text = string.Empty;
        }
        if (null != m_BigIco)
        {
            m_BigIco.GetComponent<MeshRenderer>().material.mainTexture = null;
            m_BigIco.GetComponent<MeshRenderer>().material.mainTexture = ResourceLoader.Load(IMAGEPATH, typeof(Texture)) as Texture;
        }        
    }
    // 左键，点击Item
    private void OnLCick(POINTER_INFO ptCmd, string key)
    {
        // Handles a single tap on a row: plays sound 5018, moves the selection highlight to the
        // tapped row, and fills the left pane from the row's GreenBottleInfo. The highlight step
        // runs only when the row differs from the last one in m_ptCmd and its ItemBK button is not
        // already ACTIVE.
        if ((null == key) || (null == ptCmd.targetObj))
        {
            return;
        }
        // Rows carry their GreenBottleInfo in the IEZDragDrop Data slot, set by AddItemChild.
        GreenBottleInfo infos = (GreenBottleInfo)((IEZDragDrop)ptCmd.targetObj).Data;
        if (null == infos)
        {
            return;
        }

        // 5018 is one of the ids SetSound plays at once with PlayOneShot instead of binding to a
        // control.
        SetSound(true, 5018, EZGUIManager._aClick, null, null, null);
        
        if (m_ptCmd.targetObj != ptCmd.targetObj)
        {
            if (ptCmd.targetObj.transform.FindChild("IcoPar") != null && ptCmd.targetObj.transform.FindChild("IcoPar/ItemBK").GetComponent<UIButton>().controlState != UIButton.CONTROL_STATE.ACTIVE)
            {
                SetButtonState();
                UIButton uibutton = ptCmd.targetObj.transform.FindChild("IcoPar/Item").GetComponent<UIButton>();
                uibutton.SetControlState(UIButton.CONTROL_STATE.ACTIVE);
                ptCmd.targetObj.transform.FindChild("IcoPar/ItemBK").GetComponent<UIButton>().SetControlState(UIButton.CONTROL_STATE.ACTIVE);
                // Both buttons stay ACTIVE with input off until SetButtonState re-enables them on
                // the next selection.
                uibutton.controlIsEnabled = false;
                ptCmd.targetObj.transform.FindChild("IcoPar/ItemBK").GetComponent<UIButton>().controlIsEnabled = false;
            }

            // Stored whenever the row differs, even if the highlight step was skipped, so tapping
            // the same row again skips this whole block.
            m_ptCmd = ptCmd;
        }
        if (null != m_BigIco)
        {
            m_BigIco.GetComponent<MeshRenderer>().material.mainTexture = null;
            m_BigIco.GetComponent<MeshRenderer>().material.mainTexture = ResourceLoader.Load(infos.BIGIcoPath, typeof(Texture)) as Texture;
        }
        if (null != m_UIDescTitle)
        {
            m_UIDescTitle.Text = infos.Name;
            // The title is moved to the big icon's x; the text labels below are then placed
            // relative to the title.
            m_UIDescTitle.transform.position = new Vector3(m_BigIco.transform.position.x, m_UIDescTitle.transform.position.y, m_UIDescTitle.transform.position.z);
        }
        m_UISkillAttText.Text = "炼丹材料";
        if (null != m_UIDescText)
        {
            m_UIDescText0.transform.position = new Vector3(m_BigIco.transform.position.x, m_UIDescTitle.transform.position.y - 1.5f, m_UIDescTitle.transform.position.z);
            m_UIDescText.transform.position = new Vector3(m_BigIco.transform.position.x - 2.7f, m_UIDescTitle.transform.position.y - 1.8f, m_UIDescTitle.transform.position.z);
            // Splits the intro for two labels. Characters 0 to 7 go to DescText0 after seven
            // spaces; the rest go to DescText with a newline after indices 17, 27 … 77, i.e. ten
            // characters a line, and no breaks past 77. A 30-character intro gives DescText0 chars
            // 0–7 and DescText chars 8–17, newline, 18–27, newline, 28–29.
            char[] chars = infos.Intro.ToCharArray();
            string text = string.Empty;
            string First_text = string.Empty;
            for (int i = 0; i < infos.Intro.Length; i++)
            {
                if (i <= 7)
                {
                    text += chars[i];
                }
                else if (i == 17 || i == 27 || i == 37 || i == 47 || i == 57 || i == 67 || i == 77)
                {
                    First_text = First_text + chars[i] + "\n";
                }
                else
                {
                    First_text += chars[i];
                }
            }
            m_UIDescText0.Text = "       " + text;
            m_UIDescText.Text = First_text;
        }

        if (null != m_UIIntro)
        {
            m_UIIntro.transform.position = m_UISkillAttText.transform.position;
        }

    }
    // 外部事件
    public override int OnChildEZMessage(GUI_TYPE type, string key, POINTER_INFO ptCmd)
    {
        // Receives input from every registered child: the product-slot buttons under ChooseDst0 to
        // ChooseDst4, and each row under its static ID as decimal text. A null key or target
        // returns 0 without calling the base.
        if ((null == key) || (null == ptCmd.targetObj))
        {
            return 0;
        }

        // The length test needs a character after the prefix; ChooseDst3 has 10 characters and
        // yields index 3. Only TAP acts, and this branch returns through the base without reaching
        // the row cases.
        if (key.Length > 9 && key.Substring(0, 9) == "ChooseDst")
        {
            POINTER_INFO.INPUT_EVENT evt = ptCmd.evt;
            switch (evt)
            {
                case POINTER_INFO.INPUT_EVENT.TAP:
                    {
                        ClickDst(Convert.ToInt32(key.Substring(9)));
                        break;
                    }
            }
            return base.OnChildEZMessage(type, key, ptCmd);
        }

        switch (ptCmd.evt)
        {
            case POINTER_INFO.INPUT_EVENT.TAP:
                {
                    //左击
                    if (m_MedicineObject.active)
                    {
                        m_MedicineObject.SetActiveRecursively(false);
                    }

                    // A tap hides a leftover drag icon, selects the row and hides its new marker
                    // before the double-click test.
                    OnLCick(ptCmd, key);
                    ptCmd.targetObj.transform.FindChild("ItemNew").active = false;
                    // Time.fixedTime moves in fixed-step increments, so the window is measured in
                    // those steps. Taps at 12.10 and 12.30 on the same key give 0.20 ≤ 0.3 and run
                    // OnDLCick; the timer then restarts from the second tap, so a third tap 0.2
                    // later counts again.
                    bool isDouble = (Time.fixedTime - fLastTimer <= fSpaceTimer) && (key == fLastKey);
                    if (isDouble)
                    {
                        //双击
                        OnDLCick(ptCmd, key);
                    }
                    fLastKey = key;
                    fLastTimer = Time.fixedTime;
                }
                break;

            case POINTER_INFO.INPUT_EVENT.DRAG:
                {
                    // Touch scrolling of the list is switched off as soon as a row is dragged.
                    m_GBList.touchScroll = false;
                    //拖动
                    OnLDrag(ptCmd);

                    if(!m_bDragSound)
                    {
                        // Sound 5016 plays on the first DRAG event only; m_bDragSound blocks
                        // repeats until a release, press or move-off clears it.
                        EZGUIManager.SetSoundEx(5016, EZGUIManager._aDragItem);
                        m_bDragSound = true;
                    }
                }
                break;

            case POINTER_INFO.INPUT_EVENT.RELEASE_OFF:
                {
                    // On release away from the row, TextureShow checks whether the drag icon ended
                    // over the source slot and selects the item if so; the icon is hidden
                    // afterwards and the drag sound plays again.
                    m_GBList.touchScroll = false;
                    // 放下时 且包裹里还有
                    TextureShow(ptCmd, key);
                    if (m_MedicineObject.active)
                    {
                        m_MedicineObject.SetActiveRecursively(false);
                    }
                    
                    EZGUIManager.SetSoundEx(5016, EZGUIManager._aDragItem);
                    m_bDragSound = false;
                }
                break;
            case POINTER_INFO.INPUT_EVENT.MOVE_OFF:
                {
                    m_GBList.touchScroll = false;
                    if (m_MedicineObject.active)
                    {
                        m_MedicineObject.SetActiveRecursively(false);
                    }
                    // Rows are matched by object name, which AddItemChild builds from child type
                    // and static ID, so only the row the pointer left loses its hover look.
                    foreach (List<IUIListObject> list in m_mapUINowGroup.Values)
                    {
                        for (int i = 0; i < list.Count; ++i)
                        {
                            if (list[i].transform.name == ptCmd.targetObj.transform.name)
                            {
                                list[i].transform.FindChild("IcoPar").GetComponent<UIButton>().SetControlState(UIButton.CONTROL_STATE.NORMAL);
                            }
                        }
                    }
                    m_bDragSound = false;
                }
                break;
            case POINTER_INFO.INPUT_EVENT.PRESS:
                {
                    m_GBList.touchScroll = false;
                    if (m_MedicineObject.active)
                    {
                        m_MedicineObject.SetActiveRecursively(false);
                    }
                    
                    m_bDragSound = false;
                }
                break;
            case POINTER_INFO.INPUT_EVENT.MOVE:
                // Hover: the hovered row's IcoPar turns OVER and every other row goes back to
                // NORMAL. The first hover on a row marks it seen: the marker is hidden, its name
                // goes into m_mapItmeInfo_NEW, its static ID text into the player's
                // m_GBItmeInfo_NEW, and it leaves _list_new.
                foreach (List<IUIListObject> list in m_mapUINowGroup.Values)
                {
                    for (int i = 0; i < list.Count; ++i)
                    {
                        if (list[i].transform.name == ptCmd.targetObj.transform.name)
                        {
                            list[i].transform.FindChild("IcoPar").GetComponent<UIButton>().SetControlState(UIButton.CONTROL_STATE.OVER);
                            Transform New = list[i].transform.FindChild("ItemNew");
                            if (null == New)
                            {
                                continue;
                            }
                            UIButton bt = New.GetComponent<UIButton>();
                            GreenBottleInfo info = (GreenBottleInfo)((IEZDragDrop)list[i]).Data;
                            // The name check makes a later hover on the same row skip the
                            // recording.
                            if (!m_mapItmeInfo_NEW.ContainsKey(ptCmd.targetObj.transform.name))
                            {
                                bt.controlIsEnabled = true;
                                bt.SetControlState(UIButton.CONTROL_STATE.NORMAL);
                                bt.controlIsEnabled = false;
                                bt.active = false;
                                m_mapItmeInfo_NEW.Add(ptCmd.targetObj.transform.name, list[i]);
                                // This player set is what CountSeen and ToggleParent read to
                                // decide which rows are still new.
                                Player.Instance.m_RoleGrowDatas.m_GBItmeInfo_NEW.Add(info.ITEM_STATIC_ID.ToString());
                                if (_list_new.Contains(list[i]))
                                {
                                    _list_new.Remove(list[i]);
                                }
                            }

                        }
                        else
                        {
                            list[i].transform.FindChild("IcoPar").GetComponent<UIButton>().SetControlState(UIButton.CONTROL_STATE.NORMAL);
                        }
                    }
                }
                break;
            default:
                break;
        }
       
        return base.OnChildEZMessage(type, key, ptCmd);
    }

    // 双击
    private void OnDLCick(POINTER_INFO ptCmd, string key)
    {
        // Selects the tapped or dropped item as the brewing source. m_infoDel is assigned before
        // the count check, so it changes even for an info with no items.
        if ((null == key) || (null == ptCmd.targetObj))
        {
            return;
        }
        GreenBottleInfo infos = (GreenBottleInfo)((IEZDragDrop)ptCmd.targetObj).Data;
        m_infoDel = infos;
        if ((null == infos) || (infos.Count <= 0))
        {
            return;
        }

        // Called without force, so choosing the source that is already selected keeps the current
        // multiplier.
        ClickCailiao(infos.ITEM_STATIC_ID, false);

        _energy.Value = 0;
        _energy.transform.collider.enabled = false;
    }

    /// <summary>
    /// Deletes the row whose static ID matches infos from its group and destroys its object. The
    /// break ends only the inner loop, so the search goes on through later groups and the last
    /// group holding that ID is used; with no match key and keyChild stay -1 and nothing happens.
    /// </summary>
    private void Remove(GreenBottleInfo infos)
    {
        int key = -1;
        int keyChild = -1;
        foreach (KeyValuePair<int, List<IUIListObject>> pair in m_mapUINowGroup)
        {
            for (int i = 0; i < pair.Value.Count; ++i)
            {
                if (((GreenBottleInfo)((IEZDragDrop)pair.Value[i]).Data).ITEM_STATIC_ID == infos.ITEM_STATIC_ID)
                {
                    key = pair.Key;
                    keyChild = i;
                    break;
                }
            }
        }
        if (0 != key && keyChild != -1)
        {
            IUIListObject uiItem = m_mapUINowGroup[key][keyChild];
            Destroy(uiItem.gameObject);
            m_mapUINowGroup[key].RemoveAt(keyChild);
        }

    }

    //左键拖拽 
    public void OnLDrag(POINTER_INFO ptCmd)
    {
        // Runs on every DRAG event: shows the drag icon, converts the mouse position to world
        // space through the UI camera at the icon's current z, and loads the item's small icon
        // into its material. The camera lookup and the texture load repeat on each call.
        if (null == ptCmd.targetObj)
        {
            return;
        }
        GreenBottleInfo infos = (GreenBottleInfo)((IEZDragDrop)ptCmd.targetObj).Data;
        m_MedicineObject.SetActiveRecursively(true);
        Camera GUICamera = GameObject.FindWithTag("UICam").transform.GetComponent<Camera>();   
        m_MedicineObject.transform.position = GUICamera.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, m_MedicineObject.transform.position.z)); 

        m_MecRenderer.material.mainTexture = ResourceLoader.Load(infos.IcoPath, typeof(Texture)) as Texture;
    }

    /// <summary>
    /// Treats the drop as a selection when the drag icon lies in a 1.2 by 1.2 box around the source
    /// slot button: x and y within +0.6 (inclusive) and -0.6 (exclusive) of the button. Button at
    /// (2.0, 1.0), icon at (2.5, 0.5) passes and runs OnDLCick; icon at (1.4, 1.0) fails because
    /// 1.4 is not greater than 1.4.
    /// </summary>
    private void TextureShow(POINTER_INFO ptCmd, string key)
    {
        if (null == ptCmd.targetObj)
        {
            return;
        }
        GreenBottleInfo infos = (GreenBottleInfo)((IEZDragDrop)ptCmd.targetObj).Data;
        
		if(m_MedicineObject.transform.position.x <= m_UIBT_JoyKeyA.transform.position.x + 0.6f)
		{
			if(m_MedicineObject.transform.position.x > m_UIBT_JoyKeyA.transform.position.x - 0.6f)
			{
				if(m_MedicineObject.transform.position.y <= m_UIBT_JoyKeyA.transform.position.y + 0.6f)
				{
					if(m_MedicineObject.transform.position.y > m_UIBT_JoyKeyA.transform.position.y - 0.6f)
					{
						OnDLCick(ptCmd, key);
					}
				}
			}
		}
    }

    /// <summary>
    /// 调整背包位置
    /// </summary>
    public void AdjustPosition()
    {
        // Places the three panes through the base Position helper, then shifts the left pane 3
        // units right and 0.07 down and the right pane 0.07 down. Each call starts again from
        // Position, so repeated calls do not add up the offsets.
        if (null == m_PlaneObject)
        {
            return;
        }
        if (null != m_PlaneLeft)
        {
            m_PlaneLeft.transform.position = Position(GUI_LAYER.UILAYER_ESC_CHILD_CHILDPLANE, GUI_POS.UIPOS_LEFT,
                                                        7.524394f, 14.3f);
			m_PlaneLeft.transform.position = new Vector3(m_PlaneLeft.transform.position.x + 3, m_PlaneLeft.transform.position.y - 0.07f, m_PlaneLeft.transform.position.z);
        }
        if (null != m_PlaneMiddle)
        {
            m_PlaneMiddle.transform.position = Position(GUI_LAYER.UILAYER_ESC_CHILDPLANE,
                                                            GUI_POS.UIPOS_MIDDLE, 0.0f, 0.0f);
        }
        if (null != m_PlaneRight)
        {
            m_PlaneRight.transform.position = Position(GUI_LAYER.UILAYER_ESC_CHILD_CHILDPLANE, GUI_POS.UIPOS_RIGHT,
                                                         7.524394f, 14.3f);

			m_PlaneRight.transform.position = new Vector3(m_PlaneRight.transform.position.x, m_PlaneRight.transform.position.y - 0.07f, m_PlaneRight.transform.position.z);
			
        }
    }

    // 按钮收回所用状态
    private void setTopButton()
    {
        // Returns all registered tab buttons to NORMAL with input on; callers then mark one tab
        // ACTIVE and switch its input off, so the chosen tab stays highlighted.
        foreach (UIButton bt in m_topButton.Values)
        {
            bt.controlIsEnabled = true;
            bt.SetControlState(UIButton.CONTROL_STATE.NORMAL);
        }
    }

    /*
     * 切换到炼丹TAG
     * param1 POINTER_INFO ptCmd
     */
    private void OnCallBackDan(ref POINTER_INFO pt)
    {
        // First tab. m_iParType is set before ChangeTag because the headers created during the
        // rebuild take their titles from GetSubTagName with that index.
        switch (pt.evt)
        {
            case POINTER_INFO.INPUT_EVENT.TAP:
                {
                    m_iParType = 0;
                    ChangeTag(ItemCfgType.ITCT_PELLET);
                    setTopButton();
                    m_UIBT_Dan.SetControlState(UIButton.CONTROL_STATE.ACTIVE);
                    m_UIBT_Dan.controlIsEnabled = false;
                }
                break;
            default:
                break;
        }
    }

    // 切换到采药TAG
    private void OnCallBackCai(ref POINTER_INFO pt)
    {
        // Second tab; it also hides the tab's new marker and clears _isnew1, so later PushData
        // calls keep that marker hidden.
        switch (pt.evt)
        {
            case POINTER_INFO.INPUT_EVENT.TAP:
                {
                    m_iParType = 1;
                    ChangeTag(ItemCfgType.ITCT_STUFF);
                    setTopButton();
                    m_UIBT_Cai.SetControlState(UIButton.CONTROL_STATE.ACTIVE);
                    m_UIBT_Cai.controlIsEnabled = false;
                    m_UIBT_Cai.transform.FindChild("ItemNew").GetComponent<UIButton>().active = false;
                    _isnew1 = false;
                }
                break;
            default:
                break;
        }
    }

    // 切换到杂项TAG
    private void OnCallBackTa(ref POINTER_INFO pt)
    {
        // Third tab, handled like the second with _isnew2.
        switch (pt.evt)
        {
            case POINTER_INFO.INPUT_EVENT.TAP:
                {
                    m_iParType = 2;
                    ChangeTag(ItemCfgType.ITCT_OTHER);
                    setTopButton();
                    m_UIBT_Za.SetControlState(UIButton.CONTROL_STATE.ACTIVE);
                    m_UIBT_Za.controlIsEnabled = false;
                    m_UIBT_Za.transform.FindChild("ItemNew").GetComponent<UIButton>().active = false;
                     _isnew2 = false;
                }
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// Steps the slider value up by 0.005 on PRESS. m_bRotate is set in that case and tested right
    /// after the switch in the same call, so one press adds 0.01 in total, e.g. 0.40 becomes 0.41;
    /// the other listed events clear the flag, which is static and shared with OnCallTop.
    /// </summary>
    private void OnCallBootom(ref POINTER_INFO pt)
    {
        switch (pt.evt)
        {

            case POINTER_INFO.INPUT_EVENT.PRESS:
                m_bRotate = true;
                m_slider.Value += 0.005f;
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
            default:
                break;
        }
        if (m_bRotate)
        {
            m_slider.Value += 0.005f;
        }
    }
    /// <summary>
    /// Mirror of OnCallBootom: a press lowers the slider value by 0.005 in the case and again after
    /// the switch, 0.01 in all.
    /// </summary>
    private void OnCallTop(ref POINTER_INFO pt)
    {
        switch (pt.evt)
        {

            case POINTER_INFO.INPUT_EVENT.PRESS:
                m_bRotate = true;
                m_slider.Value -= 0.005f;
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
            default:
                break;
        }
        if (m_bRotate)
        {
            m_slider.Value -= 0.005f;
        }
    }

    #region 数据操作相关
    /// <summary>
    /// 清除仓库数据并且更新列表
    /// </summary>
    /// <param name="type"></param>
    public void ClearData(ItemCfgType tag, bool bIsFull)
    {
        // With bIsFull all three tab maps are emptied and tag is ignored; otherwise only the map
        // for tag, and any other tag empties none. m_mapNowTypeGroup is emptied in every case,
        // while row objects are left to ClearList.
        if (bIsFull)
        {
            m_mapItemInfo_Dan.Clear();
            m_mapItemInfo_Cai.Clear();
            m_mapItemInfo_Ta.Clear();

        }
        else
        {
            if (tag == ItemCfgType.ITCT_PELLET)
            {
                m_mapItemInfo_Dan.Clear();
            }
            else if (tag == ItemCfgType.ITCT_STUFF)
            {
                m_mapItemInfo_Cai.Clear();
            }
            else if (tag == ItemCfgType.ITCT_OTHER)
            {
                m_mapItemInfo_Ta.Clear();
            }
        }

        m_mapNowTypeGroup.Clear();
    }

    /// <summary>
    ///  单一添加数据 tag == ItemCfgType
    /// </summary>
    /// <param name="info"></param>
    public bool AddData(ItemCfgType tag, CItemBase info)
    {
        // Files one item under its tab. The tag picks both the map and the bottle-system list
        // (ITCT_PELLET 0, ITCT_STUFF 1, ITCT_OTHER 2); other tags return false. The item is kept
        // only if an element of that list has SrcId equal to its static ID and the ID is not in
        // m_mapItemInfo_DiuQi; handled tags return true even when nothing matched.
        if (null == info)
        {
            return false;
        }

        Dictionary<ulong, GreenBottleInfo> mapitem = null;
        int tagoj = 0;
        if (tag == ItemCfgType.ITCT_PELLET)
        {
            mapitem = m_mapItemInfo_Dan;
            tagoj = 0;
        }
        else if (tag == ItemCfgType.ITCT_STUFF)
        {
            mapitem = m_mapItemInfo_Cai;
            tagoj = 1;
        }
        else if (tag == ItemCfgType.ITCT_OTHER)
        {
            mapitem = m_mapItemInfo_Ta;
            tagoj = 2;
        }
        else
        {
            return false;
        }
        GreenBottleInfo infos;

        List<BottleSystem.BottleElement> listElement = Player.Instance.m_BottleSystem.GetListElementEx(tagoj);
        // Each matching element adds the item once: the first creates the GreenBottleInfo and
        // later ones append, so two elements with the same SrcId put one item into Count twice.
        for (int i = 0; i < listElement.Count; i++)
        {
            if (info.ITEM_STATIC_ID == listElement[i].SrcId)
            {
                if (!mapitem.TryGetValue(info.ITEM_STATIC_ID, out infos))
                {
                    if (!m_mapItemInfo_DiuQi.TryGetValue(info.ITEM_STATIC_ID, out infos))
                    {
                        // Different CItemBase objects with the same static ID end up in one info,
                        // whose Count is the number of objects.
                        infos = new GreenBottleInfo();
                        infos.Add(info);
                        mapitem.Add(infos.ITEM_STATIC_ID, infos);
                    }
                }
                else
                {
                    GreenBottleInfo infolist;
                    if (!m_mapItemInfo_DiuQi.TryGetValue(info.ITEM_STATIC_ID, out infolist))
                    {
                        infos.Add(info);
                    }

                }
            }
        }

        return true;
    }

    /// <summary>
    /// 从结构中读取数据
    /// </summary>
    private void PushData()
    {
        // Walks every item group of the current player's ItemFolder and hands each item to AddData
        // with the tab type derived from its TYPE_ID. Returns early without a player or without
        // item groups, before the tab flags are applied.
        Player currentPlayer = (Player)SceneManager.RoleMan.GetRole(Player.currentPlayerId);
        if (null == currentPlayer)
        {
            return;
        }

        List<ItemCfgType> listType = GameData.Instance.ItemStaticMan.GetItemEnumGroup();
        if ((null == listType) || (listType.Count <= 0))
        {
            return;
        }
        // Tabs already opened keep their new marker hidden across reloads.
        if (_isnew1 == false)
        {
            m_UIBT_Cai.transform.FindChild("ItemNew").GetComponent<UIButton>().active = false;
        }
        if (_isnew2 == false)
        {
            m_UIBT_Za.transform.FindChild("ItemNew").GetComponent<UIButton>().active = false;
        }

        for (int i = 0; i < listType.Count; ++i)
        {
            Dictionary<ulong, CItemBase> mapInfo;
            if (!currentPlayer.ItemFolder.TryGetItemsData(listType[i], out mapInfo))
            {
                continue;
            }
            if ((null == mapInfo) || (mapInfo.Count <= 0))
            {
                continue;
            }

            List<ulong> keyItem = new List<ulong>();
            keyItem.Clear();
            keyItem.AddRange(mapInfo.Keys);

            for (int j = 0; j < keyItem.Count; ++j)
            {
                CItemBase info = mapInfo[keyItem[j]];
                AddData(GameData.Instance.ItemStaticMan.GetItemCfgTpyeByID(info.TYPE_ID), info);
                // Builds the static ID's decimal text without its last digit, e.g. 4512 becomes
                // 451, and records the first item for each such prefix in m_addAtt.
                string back_item_id = string.Empty;
                char[] back_id = (keyItem[j].ToString().ToCharArray());
                int part = 0;
                while (part < keyItem[j].ToString().Length - 1)
                {
                    back_item_id += back_id[part];
                    part++;
                }
                if (!m_addAtt.ContainsKey(back_item_id))
                {
                    m_addAtt.Add(back_item_id, info);
                }
            }
        }
    }

    /// <summary>
    /// 更新列表UI
    /// </summary>
    private void UpdateList(ItemCfgType tag)
    {
        // Rebuilds one tab from its map. Infos are grouped by ChildTypeID, AddItem turns the
        // groups into headers and rows, and each header's count label and new marker are
        // refreshed. An empty map returns before m_NowTag is set, so m_NowTag names the last tab
        // whose map had entries.
        Dictionary<ulong, GreenBottleInfo> mapitem = null;
        int tagoj = 0;
        if (tag == ItemCfgType.ITCT_PELLET)
        {
            mapitem = m_mapItemInfo_Dan;
            tagoj = 0;
        }
        else if (tag == ItemCfgType.ITCT_STUFF)
        {
            mapitem = m_mapItemInfo_Cai;
            tagoj = 1;
        }
        else if (tag == ItemCfgType.ITCT_OTHER)
        {
            mapitem = m_mapItemInfo_Ta;
            tagoj = 2;
        }
        else
        {
            return;
        }
        if (null == mapitem)
        {
            return;
        }

        m_mapNowTypeGroup.Clear();

        if ((null == mapitem) || (mapitem.Count <= 0))
        {
            return;
        }
        GreenBottleInfo ItemInfo;

        foreach (GreenBottleInfo info in mapitem.Values)
        {
            if (m_mapNowTypeGroup.ContainsKey(info.ChildTypeID))
            {
                m_mapNowTypeGroup[info.ChildTypeID].Add(info);
                if (m_mapItemInfo_DiuQi.TryGetValue(info.ITEM_STATIC_ID, out ItemInfo))
                {
                    // List.Remove compares references here, as GreenBottleInfo does not override
                    // Equals, so the entry goes only when the discard map holds this same object.
                    m_mapNowTypeGroup[info.ChildTypeID].Remove(ItemInfo);
                }
            }
            else
            {
                List<GreenBottleInfo> itemLists = new List<GreenBottleInfo>();
                itemLists.Add(info);
                m_mapNowTypeGroup.Add(info.ChildTypeID, itemLists);
                if (m_mapItemInfo_DiuQi.TryGetValue(info.ITEM_STATIC_ID, out ItemInfo))
                {
                    m_mapNowTypeGroup[info.ChildTypeID].Remove(ItemInfo);
                }
            }
        }

        // AddItem creates the headers and rows; the rows start outside the scroll list.
        foreach (KeyValuePair<int, List<GreenBottleInfo>> pair in m_mapNowTypeGroup)
        {
            AddItem(pair.Key, pair.Value);
        }

        List<IUIListObject> keyVisiblity;
        List<IUIListObject> newItemAll = new List<IUIListObject>();  
        newItemAll.Clear();
        // For each header, the "new" marker lights up when the group's row count differs from the
        // number of its rows already seen. The count label shows "(n)", or stays empty when the group is
        // empty.
        foreach (KeyValuePair<int, GameObject> pair in m_mapUITypeNode)  
        {
             Transform tOObj = pair.Value.transform.FindChild("ItemCount");
             UIButton bt = tOObj.transform.parent.FindChild("ItemNew").GetComponent<UIButton>();        
                    if (m_mapUINowGroup.ContainsKey(pair.Key) && m_mapUINowGroup.TryGetValue(pair.Key, out keyVisiblity))
                    {
                        // Walks backward so removing a row does not skip the next one. Rows whose
                        // IDs are in the PropsPlane discard map leave the group list here, but
                        // their objects are not destroyed.
                        for (int i1 = keyVisiblity.Count - 1; i1 >= 0; --i1)
                        {
                            IUIListObject item = keyVisiblity[i1];
                            
                            GreenBottleInfo info1 = (GreenBottleInfo)((IEZDragDrop)item).Data;
                            if (Singleton<EZGUIManager>.GetInstance().GetGUI<PropsPlane>().m_mapItemInfo_DiuQi.ContainsKey(info1.ITEM_STATIC_ID))
                            {
                                keyVisiblity.Remove(item);
                            }
                        }
                    }
                    if (m_mapUINowGroup.ContainsKey(pair.Key) && m_mapUINowGroup.TryGetValue(pair.Key, out keyVisiblity))               
                    {   
                    // Every pass makes the same comparison, so the result equals one check; an
                    // empty group runs no pass and its marker keeps its previous state.
                    for (int j = 1; j <= keyVisiblity.Count; ++j) 
                        {
                        if (keyVisiblity.Count != CountSeen(keyVisiblity))
                        {
                            bt.controlIsEnabled = true;
                            bt.SetControlState(UIButton.CONTROL_STATE.ACTIVE);
                            bt.controlIsEnabled = false;
                        }
                        else
                        {
                            bt.controlIsEnabled = true;
                            bt.SetControlState(UIButton.CONTROL_STATE.NORMAL);
                            bt.controlIsEnabled = false;
                            bt.active = false;
                        }

                        }
                    }

            if (null != tOObj)
            {
                SpriteText componen = tOObj.gameObject.GetComponent<SpriteText>();
                if ((null != componen) && (m_mapUINowGroup.ContainsKey(pair.Key)))
                {
                    componen.Text = (m_mapUINowGroup[pair.Key].Count > 0 ? "(" + m_mapUINowGroup[pair.Key].Count + ")" : string.Empty);
                }
            
        }

        }
        m_NowTag = tag;
    }

    /// <summary>
    /// list仓库物品点按钮会询问此处索引物品的图片
    /// 小能手 物品Name 物品SIID
    /// </summary>
    /// <param name="infos"></param>
    public void AddItem(int nTypeID, List<GreenBottleInfo> infos)
    {
        // Creates one row per info and files it under its group, creating the header on first use
        // through LocateTypeNode. A null group, for a ChildTypeID outside 1 to 3 or a missing
        // prefab, logs and skips that info.
        Player currentPlayer = (Player)SceneManager.RoleMan.GetRole(Player.currentPlayerId);
        if (null == currentPlayer) 
        {
            return;
        }
        if ((null == infos) || (infos.Count <= 0))
        {
            return;
        }

        IUIListObject item = null;
        
        for (int i = 0; i < infos.Count; ++i)
        {
            List<IUIListObject> itmeGroup = LocateTypeNode(infos[i], i);

            if (null == itmeGroup)
            {
                Logger.Log("null :" + infos.Count);
                continue;
            }

            item = AddItemChild(infos[i]);
       

            if (null == item)
            {
                continue;
            }   

            itmeGroup.Add(item);
            // Removed right after creation with destroy false, so the row stays alive in its group
            // but outside the list until ToggleParent inserts it.
            m_GBList.RemoveItem(item, false);
          
        }
       
    }
    /// <summary>
    /// list 孩子
    /// </summary>
    /// <param name="infos"></param>
    private IUIListObject AddItemChild(GreenBottleInfo infos)
    {
        // Creates one row through m_GBList.CreateItem. It is named Child_<ChildTypeID>_<static
        // ID>, e.g. Child_2_4512, which the hover handlers compare by name; Data holds the info
        // for every handler that reads it back; and its child message is keyed by the static ID
        // text, the key OnChildEZMessage receives.
        if (null == m_ListChildPrefab)
        {
            Logger.LogError("Prop Plane List Child Prefab Error!");
            return null;
        }

        string key = "Child_" + infos.ChildTypeID + "_" + infos.ITEM_STATIC_ID;
        
        IUIListObject item_1 = m_GBList.CreateItem(m_ListChildPrefab);
        ((IEZDragDrop)item_1).Data = infos;
        ((IUIObject)item_1).gameObject.name = key;
        
        EventEZMsg eventMsg = RegisterChildEZMsg(GUI_TYPE.UICMD_NONE, infos.ITEM_STATIC_ID.ToString());
        item_1.AddInputDelegate(eventMsg.OnCallBackMethod);

        //Data(Name) And Ico
        //ItemCount 
        Transform tOObj_count = (((IUIObject)item_1).transform.FindChild("ItemCount"));
        if (null != tOObj_count)
        {
            SpriteText wCounter = tOObj_count.GetComponent<SpriteText>();
            if (null != wCounter)
            {
                // Shows Count, the number of CItemBase objects grouped in the info; UpdateRight
                // overwrites this label for a brewed result with the item manager's count.
                wCounter.Text = infos.Count.ToString();
            }
        }

        Transform tOObj_Nametext = (((IUIObject)item_1).transform.FindChild("ItemName"));
        if (null != tOObj_Nametext)
        {
            SpriteText wText = tOObj_Nametext.GetComponent<SpriteText>();
            if (null != wText)
            {
                wText.Text = infos.Name;
            }

            ((IUIObject)item_1).transform.FindChild("ItemIcoBack").GetComponent<MeshRenderer>().material.color = new Color(0.2f, 0.9f, 0.8f);
            // The name text and the icon background get the same tint (0.2, 0.9, 0.8).
            wText.GetComponent<MeshRenderer>().material.color = new Color(0.2f, 0.9f, 0.8f);
        }

        Transform tOObj_Ico = (((IUIObject)item_1).transform.FindChild("IcoPar").FindChild("Ico"));
        if (null != tOObj_Ico)
        {
            // The material is passed by ref so the atlas manager can set the icon image, and the
            // result is assigned back to the renderer.
            Material goMat = tOObj_Ico.renderer.material;
            GameData.Instance.ItemStaticMan.ItemAtlasMan.SetImgInAtlasByEZGUI(infos.ITEM_STATIC_ID, ref goMat);
            tOObj_Ico.renderer.material = goMat;
        }

        return item_1;
    }

    /// <summary>
    /// Returns the row list for the info's ChildTypeID, creating the header and the list the first
    /// time that type appears. Only types 1, 2 and 3 get a header; any other type logs an error and
    /// returns null. The header is named after the first info's type and static ID, e.g. 2_4512,
    /// and its title comes from GetSubTagName(m_iParType, type).
    /// </summary>
    private List<IUIListObject> LocateTypeNode(GreenBottleInfo typeinfos, int i)
    {
        if (null == m_ListParentPrefab)
        {
            Logger.LogError("Prop Plane List Child Prefab Error!");
            return null;
        }

        List<IUIListObject> itemList;
        GameObject item = null;
        //没了就给创建
        if (!m_mapUINowGroup.TryGetValue(typeinfos.ChildTypeID, out itemList))
        {
            string key = typeinfos.ChildTypeID + "_" + typeinfos.ITEM_STATIC_ID;
            if (typeinfos.ChildTypeID == 1)
            {
                item = Instantiate(m_ListParentPrefab) as GameObject;
                item.transform.parent = m_PlaneObject.transform.FindChild(KEY_R_LAYER).transform;
                item.transform.FindChild("ItemName").GetComponent<SpriteText>().Text = Player.Instance.m_BottleSystem.GetSubTagName(m_iParType, typeinfos.ChildTypeID);
                // Start heights step down by 0.685 per type: 4.63, 3.945 and 3.26 above the right
                // layer, the same slots UpdateParentPos computes.
                item.transform.position = new Vector3(item.transform.parent.transform.position.x - 0.03799438f, item.transform.parent.transform.position.y + 4.63f, item.transform.parent.transform.position.z - 0.5f);

            }
            else if (typeinfos.ChildTypeID == 2)
            {
                item = Instantiate(m_ListParentPrefab) as GameObject;
                item.transform.parent = m_PlaneObject.transform.FindChild(KEY_R_LAYER).transform;
                item.transform.FindChild("ItemName").GetComponent<SpriteText>().Text = Player.Instance.m_BottleSystem.GetSubTagName(m_iParType, typeinfos.ChildTypeID);
                item.transform.position = new Vector3(item.transform.parent.transform.position.x - 0.03799438f, item.transform.parent.transform.position.y + 3.945f, item.transform.parent.transform.position.z - 0.5f);
            }
            else if (typeinfos.ChildTypeID == 3)
            {
                item = Instantiate(m_ListParentPrefab) as GameObject;
                item.transform.parent = m_PlaneObject.transform.FindChild(KEY_R_LAYER).transform;
                item.transform.FindChild("ItemName").GetComponent<SpriteText>().Text = Player.Instance.m_BottleSystem.GetSubTagName(m_iParType, typeinfos.ChildTypeID);
                item.transform.position = new Vector3(item.transform.parent.transform.position.x - 0.03799438f, item.transform.parent.transform.position.y + 3.26f, item.transform.parent.transform.position.z - 0.5f);
            }
            if (null == item)
            {
                Logger.LogError("GreenBottle CreatParentItem failed! Info: " + key);
                return null;
            }

            item.gameObject.name = key;
            // m_mapUITypeNode and m_mapUINowGroup gain this key together, and ClearList empties
            // both together, which keeps their keys equal.
            m_mapUITypeNode.Add(typeinfos.ChildTypeID, item);
            
            Transform tOObj = item.transform.FindChild("ItemBtn");
            if (null != tOObj)
            {
                UIStateToggleBtn itemBtn = tOObj.GetComponent<UIStateToggleBtn>();
                if (null != itemBtn)
                {
                    // The toggle keeps the info as data; ToggleParent reads its ChildTypeID to
                    // find the group.
                    itemBtn.data = typeinfos;
                    itemBtn.AddValueChangedDelegate((ToggleParent));
                }
            }

            itemList = new List<IUIListObject>();
            m_mapUINowGroup.Add(typeinfos.ChildTypeID, itemList);
        }
        return itemList;
    }

    /// <summary>
    /// Packs the existing headers into consecutive slots in type order and places slot j at 4.63 -
    /// 0.685 × (j - 1) above the right layer. With headers for types 1 and 3 only, type 1 takes
    /// slot 1 (4.63) and type 3 slot 2 (3.945), closing the gap of type 2.
    /// </summary>
    private void UpdateParentPos()                               //父子物品的位置
    {
        Vector3 vec = m_PlaneObject.transform.FindChild(KEY_R_LAYER).transform.position;
        Dictionary<int, GameObject> dic = new Dictionary<int,GameObject>();
        int i = 1; 
        GameObject item;

            if (m_mapUITypeNode.Count == 3)
            {

                if (m_mapUITypeNode.ContainsKey(1) && m_mapUITypeNode.TryGetValue(1, out item))
                {
                    dic.Add(1, item);
                }
                if (m_mapUITypeNode.ContainsKey(2) && m_mapUITypeNode.TryGetValue(2, out item))
                {
                    dic.Add(2, item);
                }
                if (m_mapUITypeNode.ContainsKey(3) && m_mapUITypeNode.TryGetValue(3, out item))
                {
                    dic.Add(3, item);
                }
            }
            if (m_mapUITypeNode.Count == 2)
            {
                if (m_mapUITypeNode.ContainsKey(1) && m_mapUITypeNode.TryGetValue(1, out item))
                {
                    dic.Add(1, item);
                }
                if (m_mapUITypeNode.ContainsKey(2) && m_mapUITypeNode.TryGetValue(2, out item))
                {
                    if (dic.ContainsKey(1))
                    { 
                        dic.Add(2, item);
                    }
                    else
                    {
                       dic.Add(1, item);
                    }
                }
                if (m_mapUITypeNode.ContainsKey(3) && m_mapUITypeNode.TryGetValue(3, out item))
                {
                    dic.Add(2, item);
                }
            }
            if (m_mapUITypeNode.Count == 1)
            {
                if (m_mapUITypeNode.ContainsKey(1) && m_mapUITypeNode.TryGetValue(1, out item))
                {
                    dic.Add(1, item);
                }
                if (m_mapUITypeNode.ContainsKey(2) && m_mapUITypeNode.TryGetValue(2, out item))
                {
                    dic.Add(1, item);
                }
                if (m_mapUITypeNode.ContainsKey(3) && m_mapUITypeNode.TryGetValue(3, out item))
                {
                    dic.Add(1, item);
                }
            }
        for (int j = 1; j <= dic.Count; j++)
        {
            if (dic.ContainsKey(j))
            {
                dic[j].transform.position = new Vector3(vec.x - 0.03799438f, vec.y + (4.63f - 0.685f * (j - 1)), vec.z - 0.5f);
            }
        }
    }
    /// <summary>
    /// Positions the scroll list under the expanded header and moves later headers past its rows.
    /// The viewable height is 11 minus 0.685 per header, 8.945 with three headers, and the list is
    /// centred half a header step (0.3425) plus half that height below the header. Row height is
    /// taken as 1.3 plus itemSpacing.
    /// </summary>
    private void UpdateListPos(int childId, List<IUIListObject> parentLists)     //父子间listitem的位置
    {
        GameObject gameparent;
        if (m_mapUITypeNode.TryGetValue(childId, out gameparent))
        {
            m_GBList.viewableArea.y = 11f - m_mapUITypeNode.Count * 0.685f;
            m_GBList.SetupCameraAndSizes();
            m_GBList.transform.position = new Vector3(gameparent.transform.position.x, gameparent.transform.position.y - 0.3425f - m_GBList.viewableArea.y / 2, gameparent.transform.position.z + 0.2f);
      
            for (int i = 1; i <= m_mapUITypeNode.Count; i++)
            {
                GameObject  null_1;
                if (m_mapUITypeNode.TryGetValue(i,out null_1))
                {
                    // The header right after the expanded one goes below the rows when they fit,
                    // else a full view height lower. Three headers, type 1 open, two rows,
                    // itemSpacing 0: 2.6 < 8.945, so header 2 lands 0.885 + 2.6 + 0.65 = 4.135
                    // below header 1. From ToggleParent m_count equals parentLists.Count, so the
                    // last term adds nothing.
                    if (i > childId && i <= childId + 1)
                    {
                        GameObject parantObj;
                        if (m_mapUITypeNode.TryGetValue(i - 1, out parantObj))
                        {
                            if ((parentLists.Count) * (1.3f + m_GBList.itemSpacing) < m_GBList.viewableArea.y)
                            {
                                null_1.transform.position = new Vector3(parantObj.transform.position.x, parantObj.transform.position.y - 0.885f - (parentLists.Count) * (1.3f + m_GBList.itemSpacing) - 0.65f + (m_count - parentLists.Count) * 0.15f, parantObj.transform.position.z);     
                            }
                            else
                            {
                                null_1.transform.position = new Vector3(parantObj.transform.position.x, parantObj.transform.position.y - 0.685f - m_GBList.viewableArea.y, parantObj.transform.position.z);
                            }
                        }
                    }
                    else
                    {
                        // Any other header goes 0.685 below the header before it. When childId is
                        // below 3 and header i+1, or else i+2, exists, that header is also moved
                        // below the rows measured from header i; a later pass may move it again,
                        // and the last placement stands.
                        GameObject parantObj_;
                        if (m_mapUITypeNode.TryGetValue(i - 1, out parantObj_))
                        {
                            null_1.transform.position = new Vector3(parantObj_.transform.position.x, parantObj_.transform.position.y - 0.685f , parantObj_.transform.position.z);
                        }
                        if ((((childId < 3 && m_mapUITypeNode.ContainsKey(i + 1) && m_mapUITypeNode.TryGetValue(i + 1, out parantObj_)) || (childId < 3 && m_mapUITypeNode.ContainsKey(i + 2) && m_mapUITypeNode.TryGetValue(i + 2, out parantObj_)))))
                        {
                            if ((parentLists.Count) * (1.3f + m_GBList.itemSpacing) < m_GBList.viewableArea.y)
                            {
                                parantObj_.transform.position = new Vector3(parantObj_.transform.position.x, null_1.transform.position.y - (parentLists.Count) * (1.3f + m_GBList.itemSpacing) - 1.3f - 0.3425f + (m_count - parentLists.Count) * 0.2f, parantObj_.transform.position.z);
                            }
                            else
                            {
                                parantObj_.transform.position = new Vector3(parantObj_.transform.position.x, null_1.transform.position.y - 0.685f - m_GBList.viewableArea.y, parantObj_.transform.position.z);
                            }
                        }
                    }
               }
            }
        }
       
        // Compares the height of the list's rows with the viewable height in world units. The
        // slider and its arrow buttons are shown only when the rows reach that height.
        if (m_GBList.items.Count * (1.3f + m_GBList.itemSpacing) < m_GBList.viewableArea.y)
        {
            m_GBList.slider.transform.active = false;
            m_UIC_TopSlider.active = false;
            m_UIC_BottomSlider.active = false;
        }
        else
        {
            m_GBList.slider.transform.active = true;
            m_UIC_TopSlider.active = true;
            m_UIC_BottomSlider.active = true;
        }
        // The slider is placed just under the top arrow, lowered by the arrow's height and half
        // the slider's width.
        m_GBList.slider.transform.position = new Vector3(m_UIC_TopSlider.transform.position.x, m_UIC_TopSlider.transform.position.y - m_UIC_TopSlider.height - m_GBList.slider.width / 2, m_UIC_TopSlider.transform.position.z);
    }

    /// <summary>
    /// Handles a header toggle. State 1 collapses: the group's rows leave the list without being
    /// destroyed and the headers are repacked. Any other state expands this group, collapses all
    /// others, and reinserts its rows with unseen ones first. The slider check at the end runs in
    /// both cases.
    /// </summary>
    private void ToggleParent(IUIObject parentitem)             //父子间的收回与展开
    {
        if ((null == parentitem) || (null == parentitem.gameObject))
        {
            return;
        }
        UIStateToggleBtn toggleBtn = parentitem.gameObject.GetComponent<UIStateToggleBtn>();
        if (null == toggleBtn)
        {
            return;
        }
        GreenBottleInfo info = (GreenBottleInfo)((AutoSpriteControlBase)toggleBtn).Data;
        // 5006 is not one of the ids SetSound plays directly, so the audio is bound to the
        // toggle's soundToPlay.
        SetSound(true, 5006, EZGUIManager._aTagTwo, null, null, toggleBtn);
        List<IUIListObject> item;
        if (m_mapUINowGroup.TryGetValue(info.ChildTypeID, out item))
        {
            if (1 == toggleBtn.StateNum)
            {
                foreach (IUIListObject i in item)
                {
                    m_GBList.RemoveItem(i, false);
                }
                UpdateParentPos();
                m_bPos = false;
            }
            else
            {
                UIButton bt = toggleBtn.gameObject.transform.parent.FindChild("ItemNew").GetComponent<UIButton>();
                if (bt.active)
                {
                    bt.active = false;
                }
                m_count = item.Count;
                // Same viewable height as UpdateListPos, set here as well so the headers are
                // repacked before the list is resized.
                m_GBList.viewableArea.y = 11f - m_mapUITypeNode.Count * 0.685f;
                m_GBList.SetupCameraAndSizes();
                UpdateParentPos();
                List<IUIListObject> items;
                GameObject gameparent;

                // Every other group's rows leave the list and every other header is forced to
                // toggle state 1; the inner header loop runs once per removed row and repeats the
                // same settings.
                foreach (int i in m_mapUINowGroup.Keys)
                {
                    if (i != info.ChildTypeID && m_mapUINowGroup.TryGetValue(i, out items))
                    {
                        foreach (IUIListObject p in items)
                        {
                            m_GBList.RemoveItem(p, false);
                            foreach (int j in m_mapUITypeNode.Keys)
                            {
                                if (j != info.ChildTypeID && m_mapUITypeNode.TryGetValue(j, out gameparent))
                                {

                                    UIStateToggleBtn itemBtn = gameparent.gameObject.transform.FindChild("ItemBtn").GetComponent<UIStateToggleBtn>();
                                    itemBtn.curStateIndex = 1;
                                    itemBtn.SetToggleState(1);
                                    SetSound(true, 5006, EZGUIManager._aTagTwo, null, null, itemBtn);
                                }
                            }
                        }
                    }
                }
                
                if (item.Count != 0)
                {
                    UpdateListPos(info.ChildTypeID, item);
                 }
                _list_new.Clear();
                _list_old.Clear();
                // Splits the rows by the player's seen set, scanning from the last row to the
                // first. Rows A, B, C with only B unseen give _list_new [B] and _list_old [C, A],
                // so B is inserted at index 1, then C and A.
                for(int n = 1;n<=item.Count;++n)
                {
                    IUIListObject items_back = item[item.Count-n];
                    GreenBottleInfo  info_child = (GreenBottleInfo)((IEZDragDrop)items_back).Data;
                    if (null != items_back)
                    {
                        if (Player.Instance.m_RoleGrowDatas.m_GBItmeInfo_NEW.Contains(info_child.ITEM_STATIC_ID.ToString()))
                        {
                            _list_old.Add(items_back);
                        }
                        else
                        {
                            _list_new.Add(items_back);
                      
                        }
                    }
                }
                if (_list_new.Count > 0)
                {
                    for (int m = 1; m <= _list_new.Count; ++m)
                    {
                        // Unseen rows come first, counted from index 1, with their markers set
                        // ACTIVE.
                        m_GBList.InsertItem(_list_new[m - 1], m);
                        _list_new[m - 1].transform.FindChild("ItemNew").GetComponent<UIButton>().controlIsEnabled = true;
                        _list_new[m - 1].transform.FindChild("ItemNew").GetComponent<UIButton>().SetControlState(UIButton.CONTROL_STATE.ACTIVE);
                        _list_new[m - 1].transform.FindChild("ItemNew").GetComponent<UIButton>().controlIsEnabled = false;
                    }
                    for (int p1 = 1; p1 <= _list_old.Count; ++p1)
                    {
                        // Seen rows follow after the unseen ones, with their marker objects
                        // hidden.
                        m_GBList.InsertItem(_list_old[p1 - 1], _list_new.Count + p1);
                        _list_old[p1 - 1].transform.FindChild("ItemNew").GetComponent<UIButton>().controlIsEnabled = true;
                        _list_old[p1 - 1].transform.FindChild("ItemNew").GetComponent<UIButton>().SetControlState(UIButton.CONTROL_STATE.NORMAL);
                        _list_old[p1 - 1].transform.FindChild("ItemNew").GetComponent<UIButton>().controlIsEnabled = false;
                        _list_old[p1 - 1].transform.FindChild("ItemNew").GetComponent<UIButton>().active = false;
                    }
                }
                else
                {
                    // With no unseen rows, every row returns in stored order at indices 1 to n and
                    // all markers are hidden.
                    for (int n1 = 1; n1 <= item.Count; ++n1)
                    {
                        IUIListObject items_back1 = item[n1 - 1];
                        if (null != items_back1)
                        {
                            items_back1.transform.FindChild("ItemNew").GetComponent<UIButton>().controlIsEnabled = true;                           
                            items_back1.transform.FindChild("ItemNew").GetComponent<UIButton>().SetControlState(UIButton.CONTROL_STATE.NORMAL);
                            items_back1.transform.FindChild("ItemNew").GetComponent<UIButton>().controlIsEnabled = false;
                            items_back1.transform.FindChild("ItemNew").GetComponent<UIButton>().active = false;
                            m_GBList.InsertItem(items_back1, n1);
                        }
                    }
                }
                
                m_bPos = true;
            }
        }
          
        if (m_GBList.items.Count * (1.3f + m_GBList.itemSpacing) < m_GBList.viewableArea.y)
        {
            m_GBList.slider.transform.active = false;
            m_UIC_TopSlider.active = false;
            m_UIC_BottomSlider.active = false;
        }
        else
        {
            m_GBList.slider.transform.active = true;
            m_UIC_TopSlider.active = true;
            m_UIC_BottomSlider.active = true;
        }
    }
    #endregion

    #region 公用方法
    /// <summary>
    /// Creates the audio from clickID when none is given, initialising the sound table first. Ids
    /// 5002, 5018 and 5007 play at once with PlayOneShot; any other id is bound instead: to the
    /// toggle if given, else to the single button's click sound, else to each listed button as
    /// click or hover sound by isClick. A null list binds nothing.
    /// </summary>
    public void SetSound(bool isClick, int clickID, AudioSource audio, UIButton button, List<UIButton> buttons, UIStateToggleBtn toggle)
    {
        if (null == audio)
        {
            GameData.Instance.soundTable.initialize();
            audio = EZGUIManager.CreatAudio(clickID);
        }
        if (5002 == clickID || 5018 == clickID || 5007 == clickID) // 仿Zippo
        {
            if (null != audio)
            {
                audio.PlayOneShot(audio.clip);
            }
        }
        else if (null != toggle) // UIStateToggleBtn
        {
            toggle.soundToPlay = audio;
        }
        else if (null != button) // UIButton
        {
            button.soundOnClick = audio;
        }
        else if (isClick) // 多个UIButton 点击
        {
            if (null != buttons)
            {
                for (int i = 0; i < buttons.Count; ++i)
                {
                    buttons[i].soundOnClick = audio;
                }
            }
        }
        else // 多个UIButton 掠过
        {
            if (null != buttons)
            {
                for (int i = 0; i < buttons.Count; ++i)
                {
                    buttons[i].soundOnOver = audio;
                }
            }
        }
    }
    #endregion

    /// <summary>
    /// 清除列表
    /// </summary>
    public void ClearList()
    {
        // Destroys every row and header and empties both maps. m_GBList.ClearList(true) handles
        // rows now in the list; the loop then destroys every row kept in the groups, which covers
        // collapsed rows outside the list too. Exceptions in either loop are logged and the maps
        // are cleared anyway.
        m_GBList.ClearList(true);
        try
        {
            foreach (List<IUIListObject> group in m_mapUINowGroup.Values)
            {
                foreach (IUIListObject item in group)
                {
                    if ((null != item) && (null != item.gameObject))
                    {
                        Destroy(item.gameObject);
                    }
                }
            }
        }
        catch (Exception ex)
        {
            Debug.LogWarning(DU.Warning(ex.StackTrace));
        }
        m_mapUINowGroup.Clear();

        try
        {
            foreach (GameObject item in m_mapUITypeNode.Values)
            {
                if (null != item)
                {
                    Destroy(item.gameObject);
                }
            }
        }
        catch (Exception ex)
        {
            Debug.LogWarning(DU.Warning(ex.StackTrace));
        }
        m_mapUITypeNode.Clear();
    }

    /// <summary>
    /// 切换tag
    /// </summary>
    /// <param name="tag"></param>
    private void ChangeTag(ItemCfgType tag)
    {
        // Switching tabs rebuilds from the data maps only; items are reloaded by PushData, called
        // from Show and UpdateRight.
        ClearList();
        UpdateList(tag);
    }

    /// <summary>
    /// Without a panel nothing is done, base.Hide included.
    /// </summary>
    public override void Hide()
    {
        if (null == m_PlaneObject)
        {
            return;
        }
        m_PlaneObject.SetActiveRecursively(false);
        // The rows of every group and the headers are destroyed here. Show builds them again.
        ClearList();
        m_mapUINowGroup.Clear();
        base.Hide();
    }

    /// <summary>
    /// Opens on the second tab. The data maps are cleared, PushData refills them from the player's
    /// items and ChangeTag builds the rows; m_iParType is set to 1 before that so the headers get
    /// the second tab's titles. The middle pane ends with no source selected.
    /// </summary>
    public override void Show()
    {
        base.Show();

        if (null == m_PlaneObject)
        {
            return;
        }
        ClearLeftDesc();
        ClearData(ItemCfgType.ITCT_STUFF, true);

        // Hides the new marker on the button that opens this panel, reached through
        // PlayerUIManager.
        Singleton<EZGUIManager>.GetInstance().GetGUI<PlayerUIManager>()._buttonGB.transform.FindChild("ItemNew").active = false;

        m_ListParentPrefab = ResourceLoader.Load(KEY_LIST_PB_PARENT, typeof(GameObject)) as GameObject;
        m_ListChildPrefab = ResourceLoader.Load(KEY_LIST_PB_CHILD, typeof(GameObject)) as GameObject;
        m_PlaneObject.SetActiveRecursively(true);

        
        // 切换至采药

        m_iParType = 1;
        PushData();
    
        
        m_UIBT_Cai.SetControlState(UIButton.CONTROL_STATE.ACTIVE);
        m_UIBT_Cai.controlIsEnabled = false;
        m_GBList.slider.active = false;
        m_UIC_TopSlider.active = false;
        m_UIC_BottomSlider.active = false;

        _energy.Value = 0;
        _energy.transform.collider.enabled = false;

        ChangeTag(ItemCfgType.ITCT_STUFF);
        // Help steps 1001009 and 1001010 decide which tab's new marker is hidden on opening.
        if (Player.Instance._helpBase.m_HelpGroup.ContainsKey(1001009))
        {
            if (!Player.Instance._helpBase.m_HelpGroup.ContainsKey(1001010))
            {
                m_UIBT_Za.SetControlState(UIButton.CONTROL_STATE.ACTIVE);
                m_UIBT_Za.controlIsEnabled = false;
                m_UIBT_Za.transform.FindChild("ItemNew").GetComponent<UIButton>().active = false;
            }
            else
            {
                m_UIBT_Dan.SetControlState(UIButton.CONTROL_STATE.ACTIVE);
                m_UIBT_Dan.controlIsEnabled = false;
                m_UIBT_Dan.transform.FindChild("ItemNew").GetComponent<UIButton>().active = false;
            }
        }
        else
        {
            m_UIBT_Dan.SetControlState(UIButton.CONTROL_STATE.ACTIVE);
            m_UIBT_Dan.controlIsEnabled = false;
            m_UIBT_Dan.transform.FindChild("ItemNew").GetComponent<UIButton>().active = false;
        }
        // Resets every tab to NORMAL, undoing the ACTIVE state just set on the first or third tab;
        // only their hidden markers remain, and the second tab is marked active again below.
        setTopButton();
        m_UIBT_Cai.SetControlState(UIButton.CONTROL_STATE.ACTIVE);
        m_UIBT_Cai.controlIsEnabled = false;
        ClickCailiao(0, true);
    }

    /// <summary>
    /// Selects a source by static ID and resets the multiplier to 1. Without force, choosing the
    /// current source returns with no refresh; id 0 clears the selection, and force lets Show and
    /// Succeed refresh even when the id is unchanged.
    /// </summary>
    public void ClickCailiao(ulong id, bool force)
    {
        if(!force)
        {
            if(m_CurCaiLiao == id)
            {
                return;
            }
        }
        m_CurCaiLiao = id;
        m_CurRate = 1;
        UpdateMiddle();
    }

    /// <summary>
    /// 左侧按键
    /// </summary>
    /// <param name="bType"></param>
    public void ClickLeft(ref POINTER_INFO pt)
    {
        // A tap lowers the multiplier by one while a source is selected, stopping at 1.
        switch(pt.evt)
        {
            case POINTER_INFO.INPUT_EVENT.TAP:
            {
                if(m_CurCaiLiao != 0)
                {
                    if(m_CurRate > 1)
                    {
                        m_CurRate--;
                        UpdateMiddle();
                    }
                }
            }
            break;
        }
    }

    /// <summary>
    /// 右侧按键
    /// </summary>
    /// <param name="bType"></param>
    public void ClickRight(ref POINTER_INFO pt)
    {
        // A tap raises the multiplier only if the next step is covered by both source items and
        // LingyeNum. SrcNum 2, IchorNum 3, 7 items, LingyeNum 10, rate 2: the next step needs 6
        // and 9, so rate becomes 3; the step after needs 8 items and is refused.
        switch (pt.evt)
        {
            case POINTER_INFO.INPUT_EVENT.TAP:
                {
                    if (m_CurCaiLiao != 0)
                    {
                        BottleSystem.BottleElement element = Player.Instance.m_BottleSystem.GetElement(m_CurCaiLiao);
                        int cnt = MixtureSmelt.GetPropCount(element.SrcId);
                        if (cnt >= element.SrcNum * (m_CurRate + 1) && GetSystem().LingyeNum >= element.IchorNum * (m_CurRate + 1))
                        {
                            m_CurRate++;
                            UpdateMiddle();
                        }
                    }
                }
                break;
        }
    }

    public void ClickDst(int pos)
    {
    }

    /// <summary>
    /// Same tests as ClickPeiyu without the help messages: a selected source, at least SrcNum ×
    /// rate source items and IchorNum × rate LingyeNum. A rate below 1 is raised to 1 as a side
    /// effect.
    /// </summary>
    public bool CheckPeiyu()
   {
        if (m_CurCaiLiao < 1)
        {
            return false;
        }
        BottleSystem.BottleElement element = Player.Instance.m_BottleSystem.GetElement(m_CurCaiLiao);
        int cnt = MixtureSmelt.GetPropCount(element.SrcId);
        if (m_CurRate < 1)
        {
            m_CurRate = 1;
        }
        if (cnt < element.SrcNum * m_CurRate)
        {
            return false;
        }
        if (GetSystem().LingyeNum < element.IchorNum * m_CurRate)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// 开始配置
    /// </summary>
    /// <param name="bType"></param>
    public void ClickPeiyu(ref POINTER_INFO pt)
    {
        // Checks selection, source count and LingyeNum, each failure showing its help message and
        // stopping, then calls ComposeFix with m_CurDst and the multiplier. A failed compose only
        // logs the source id.
        switch (pt.evt)
        {
            case POINTER_INFO.INPUT_EVENT.TAP:
                {
                    if (m_CurCaiLiao < 1)
                    {
                        SM_HelpEnable.ExecHelp((int)GameDefine_Globe.HELP_INFO_ID.HELP_BOTTLE_MIX_NULL);
                        return;
                    }
                    BottleSystem.BottleElement element = Player.Instance.m_BottleSystem.GetElement(m_CurCaiLiao);
                    int cnt = MixtureSmelt.GetPropCount(element.SrcId);
                    if (m_CurRate < 1)
                    {
                        m_CurRate = 1;
                    }
                    if(cnt < element.SrcNum * m_CurRate)
                    {
                        SM_HelpEnable.ExecHelp((int)GameDefine_Globe.HELP_INFO_ID.HELP_BOTTLE_MIX_NOSRC);
                        return;
                    }
                    if (GetSystem().LingyeNum < element.IchorNum * m_CurRate)
                    {
                        SM_HelpEnable.ExecHelp((int)GameDefine_Globe.HELP_INFO_ID.HELP_BOTTLE_MIX_NOINCHOR);
                        return;
                    }

                    ulong retId = 0;
                    if (element.ComposeFix(m_CurDst, m_CurRate, out retId))
                    {
                        _energy.transform.collider.enabled = true;

                        // Float counter from 0 to 20 inclusive: 21 callbacks at 0, 0.05 … 1.0 s
                        // set the bar to the same fraction, so it ends full.
                        for (float i = 0; i <= 20; i++)
                        {
                            TimeOutManager.SetTimeOut(Main.Instance.transform, i / 20, new Callback<float>(SetEnergyProgress), i / 20);
                        }

                        UIBistateInteractivePanel keyPanel = _energy.transform.parent.FindChild("JoyKey1/Key1").GetComponent<UIBistateInteractivePanel>();
                        // The JoyKey1/Key1 panel and the bar panel appear at 1.1 s and hide at 1.8
                        // s.
                        TimeOutManager.SetTimeOut(Main.Instance.transform, 1.1f, new Callback(keyPanel.Reveal));
                        TimeOutManager.SetTimeOut(Main.Instance.transform, 1.8f, new Callback(keyPanel.Hide));
                        UIBistateInteractivePanel energyPanel = _energy.transform.GetComponent<UIBistateInteractivePanel>();
                        TimeOutManager.SetTimeOut(Main.Instance.transform, 1.1f, new Callback(energyPanel.Reveal));
                        TimeOutManager.SetTimeOut(Main.Instance.transform, 1.8f, new Callback(energyPanel.Hide));

                        // Succeed runs at 1.7 s, before the panels hide, so the list refresh
                        // happens while they are still shown.
                        TimeOutManager.SetTimeOut(Main.Instance.transform, 1.7f, new Callback<BottleSystem.BottleElement, ulong>(Succeed), element, retId);
                    }
                    else
                    {
                        Debug.LogWarning(DU.Warning(element.SrcId));
                    }
                }
                break;
        }
    }

    private void SetEnergyProgress(float pecent)
    {
        _energy.Value = pecent;
    }

    /// <summary>
    /// Finishes a timed brew: success help and sound 5035, then keeps the same source selected if
    /// any remains (multiplier back to 1) or clears the selection, rebuilds the list through
    /// UpdateRight and empties the bar.
    /// </summary>
    private void Succeed(BottleSystem.BottleElement element, ulong resultID)
    {
        SM_HelpEnable.ExecHelp((int)GameDefine_Globe.HELP_INFO_ID.HELP_BOTTLE_MIX_SUCCED);
        EZGUIManager.SetSoundEx(5035, EZGUIManager._aSucces);

        if (MixtureSmelt.GetPropCount(element.SrcId) < 1)
        {
            ClickCailiao(0, true);
        }
        else
        {
            ClickCailiao(element.SrcId, true);
        }
        UpdateRight(resultID);

        _energy.Value = 0;
        _energy.transform.collider.enabled = false;

    }

    /// <summary>
    /// Second brew path through ComposeUnfix. It resets the multiplier to 1, needs SrcNum source
    /// items and at least IchorNum + 1 LingyeNum, and on success refreshes at once, with no timed
    /// bar, panels or success sound.
    /// </summary>
    public void ClickSuiji(ref POINTER_INFO pt)
    {
        switch (pt.evt)
        {
            case POINTER_INFO.INPUT_EVENT.TAP:
                {
                    if (m_CurCaiLiao < 1)
                    {
                        SM_HelpEnable.ExecHelp((int)GameDefine_Globe.HELP_INFO_ID.HELP_BOTTLE_MIX_NULL);
                        return;
                    }
                    BottleSystem.BottleElement element = Player.Instance.m_BottleSystem.GetElement(m_CurCaiLiao);
                    int cnt = MixtureSmelt.GetPropCount(element.SrcId);
                    
                    m_CurRate = 1;
                    if (cnt < element.SrcNum)
                    {
                        SM_HelpEnable.ExecHelp((int)GameDefine_Globe.HELP_INFO_ID.HELP_BOTTLE_MIX_NOSRC);
                        return;
                    }
                    if (GetSystem().LingyeNum < element.IchorNum + 1)
                    {
                        SM_HelpEnable.ExecHelp((int)GameDefine_Globe.HELP_INFO_ID.HELP_BOTTLE_MIX_NOINCHOR);
                        return;
                    }

                    ulong retId = 0;
                    if (element.ComposeUnfix(out retId))
                    {
                        SM_HelpEnable.ExecHelp((int)GameDefine_Globe.HELP_INFO_ID.HELP_BOTTLE_MIX_SUCCED);
                        if (MixtureSmelt.GetPropCount(element.SrcId) < 1)
                        {
                            ClickCailiao(0, true);
                        }
                        else
                        {
                            ClickCailiao(element.SrcId, true);
                        }
                        UpdateRight(retId);
                    }
                    else
                    {
                        Debug.LogWarning(DU.Warning(element.SrcId));
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Redraws the middle pane from m_CurCaiLiao and m_CurRate. With no source it blanks every slot
    /// and disables the arrows and slot buttons. Otherwise each amount is the recipe figure times
    /// the multiplier, e.g. SrcNum 2 at rate 3 shows 6, and slot icons turn grey when the player
    /// holds fewer than SrcNum source items.
    /// </summary>
    public void UpdateMiddle()
    {
        if (m_CurCaiLiao < 1)
        {
            m_CurRate = 1;
            m_TextRate.Text = "0";
            EnableButton(m_ButtonLeft, false);
            EnableButton(m_ButtonRight, false);
            SetDefaultMatAndCnt(m_RenderCailiao, m_TextCailiao);
            SetDefaultMatAndCnt(null, m_TextLingye);

            for (int i = 0; i < 5; i++)
            {
                SetDefaultMatAndCnt(m_RenderDstFix[i], m_TextDstFix[i]);
                EnableCheckbox(false, m_ButtonDst);
            }
            EnableButton(btPeiyu, CheckPeiyu());
        }
        else
        {
            BottleSystem.BottleElement element = Player.Instance.m_BottleSystem.GetElement(m_CurCaiLiao);
            int cnt = MixtureSmelt.GetPropCount(element.SrcId);
            CheckRate();
            // The rate label is written before the shortage check below, which may reset m_CurRate
            // to 1; the amounts after it use the reset value.
            SetMatAndCnt(null, 0, m_TextRate, m_CurRate, false);
            if (cnt < element.SrcNum)
            {
                EnableButton(m_ButtonLeft, false);
                EnableButton(m_ButtonRight, false);
                m_CurRate = 1;
            }
            else
            {
                EnableButton(m_ButtonLeft, m_CurRate > 1 ? true : false);
                // Right is enabled only when the next multiplier is covered, the same test as
                // ClickRight.
                EnableButton(m_ButtonRight, cnt < element.SrcNum * (m_CurRate + 1) ? false : (GetSystem().LingyeNum < element.IchorNum * (m_CurRate + 1) ? false : true));
            }
            SetMatAndCnt(m_RenderCailiao, element.SrcId, m_TextCailiao, element.SrcNum * m_CurRate, cnt < element.SrcNum ? true : false);                      
            SetMatAndCnt(null, 0, m_TextLingye, element.IchorNum * m_CurRate, false);

            for (int i = 0; i < 5; i++)
            {
                SetMatAndCnt(m_RenderDstFix[i], element.DstFixIds[i], m_TextDstFix[i], element.DstFixNums[i] * m_CurRate, cnt < element.SrcNum ? true : false);               
            }
            // IsEnabledButton counts only NORMAL, so a first slot in any other state makes all
            // five go back to NORMAL.
            if (!IsEnabledButton(m_ButtonDst[0]))
            {
                EnableCheckbox(true, m_ButtonDst);
            }
            EnableButton(btPeiyu, CheckPeiyu());
        }
    }

    /// <summary>
    /// 更新灵液
    /// </summary>
    public void UpdateLingye(float leftTime)
    {
        // Shows LingyeNum and formats leftTime, clamped at 0, as 00:mm:ss. 75.6 gives minutes 1
        // and seconds floor(15.6) = 15, shown as 00:01:15; 9.4 gives 00:00:09. At 3600 or more
        // neither branch runs and the time text keeps its previous value.
        m_TextHadLingye.Text = GetSystem().LingyeNum.ToString();
        leftTime = Mathf.Clamp(leftTime, 0.0f, float.MaxValue);
        if (leftTime < 60)
        {
            float s = Mathf.Floor(leftTime);
            string seconds = s.ToString();
            if (s < 10)
            {
                seconds = "0" + s.ToString();
            }
            m_TexTime.Text = "00:00:" + seconds;
        }
        else if (leftTime < 60 * 60)
        {
            float min = Mathf.Floor(leftTime / 60);
            string minutes = min.ToString();            
            float s = Mathf.Floor(leftTime % 60);
            string seconds = s.ToString();
            if (min < 10)
            {
                minutes = "0" + minutes;
            }
            if (s < 10)
            {
                seconds = "0" + s.ToString();
            }
            m_TexTime.Text = "00:" + minutes.ToString() + ":" + seconds.ToString();
        }
    }

    /// <summary>
    /// 从结构中读取数据
    /// </summary>
    public void UpdateRight(ulong resultID)
    {
        // Reloads data after a brew. Each branch passes bIsFull true, so all three maps are
        // cleared whichever tab is current; PushData refills them and ChangeTag rebuilds m_NowTag,
        // the last tab whose map had entries.
        if (m_iParType == 0)
        {
            ClearData(ItemCfgType.ITCT_PELLET, true);
        }
        if (m_iParType == 1)
        {
            ClearData(ItemCfgType.ITCT_STUFF, true);
        }
        if (m_iParType == 2)
        {
            ClearData(ItemCfgType.ITCT_OTHER, true);
        }
        PushData();
        ChangeTag(m_NowTag);

        foreach (List<IUIListObject> which in m_mapUINowGroup.Values)
        {
            for (int i = 0; i < which.Count; ++i)
            {
                GreenBottleInfo infos = (GreenBottleInfo)((IEZDragDrop)which[i]).Data;
                // The count label of the brewed result is then set from the item manager.
                if (infos.ITEM_STATIC_ID == resultID)
                {
                    SpriteText Nametext = ((IUIObject)which[i]).transform.FindChild("ItemCount").transform.GetComponent<SpriteText>();
                    Nametext.Text = GameData.Instance.ItemMan.GetItemCount(resultID);
                }
            }
        }
    }

    /// <summary>
    /// Counts rows whose static ID text is in the player's seen set; UpdateList compares it to the
    /// row count, so 3 rows with 2 seen leave the marker lit.
    /// </summary>
    private int CountSeen(List<IUIListObject> rows)
    {
        int seen = 0;
        foreach (IUIListObject row in rows)
        {
            if (Player.Instance.m_RoleGrowDatas.m_GBItmeInfo_NEW.Contains(((GreenBottleInfo)((IEZDragDrop)row).Data).ITEM_STATIC_ID.ToString()))
            {
                ++seen;
            }
        }
        return seen;
    }

    private void CheckRate()
    {
        if(m_CurRate < 1)
        {
            m_CurRate = 1;
        }
    }

    private BottleSystem GetSystem()
    {
        return Player.Instance.m_BottleSystem;
    }

    /// <summary>
    /// Sets a slot's icon and count. The icon starts from m_DefaultMat, the atlas manager sets the
    /// image for id through the ref, and the tint is col when huidiao is true, else white. Either
    /// part is skipped when its target is null.
    /// </summary>
    private void SetMatAndCnt(Renderer render, ulong id, SpriteText spr, int cnt, bool huidiao)
    {
        if (null != render)
        {
            Material mat = m_DefaultMat;
            GameData.Instance.ItemStaticMan.ItemAtlasMan.SetImgInAtlas(id, ref mat);
            render.material = mat;
            if (huidiao)
            {
                render.material.color = col;
            }
            else
            {
                render.material.color = Color.white;
            }
        }
        if (null != spr)
        {
            spr.Text = cnt.ToString();
        }
    }

    /// <summary>
    /// Puts the shared default material back and empties the count text; null targets are skipped.
    /// </summary>
    private void SetDefaultMatAndCnt(Renderer render, SpriteText spr)
    {
        if (null != render)
        {
            render.material = m_DefaultMat;
        }
        if (null != spr)
        {
            spr.Text = string.Empty;
        }
    }

    /// <summary>
    /// Switches between the NORMAL and DISABLED control states; controlIsEnabled is left as it is.
    /// </summary>
    private void EnableButton(UIButton bt, bool bo)
    {
        if (bo)
        {
            bt.SetControlState(UIButton.CONTROL_STATE.NORMAL);
        }
        else
        {
            bt.SetControlState(UIButton.CONTROL_STATE.DISABLED);
        }
    }

    /// <summary>
    /// Only NORMAL counts as enabled; ACTIVE, OVER and DISABLED do not.
    /// </summary>
    private bool IsEnabledButton(UIButton bt)
    {
        return bt.controlState == UIButton.CONTROL_STATE.NORMAL;
    }

    private void EnableCheckbox(bool bo, UIButton[] bts)
    {
        foreach (UIButton bt in bts)
        {
            EnableButton(bt, bo);
        }
    }

    /// <summary>
    /// Marks slot index ACTIVE with input off and turns input back on for the other slots unless
    /// they are DISABLED.
    /// </summary>
    private void CheckCheckbox(int index, UIButton[] bts)
    {
        for (int i = 0; i < bts.Length; i++)
        {
            if (i == index)
            {
                bts[i].SetControlState(UIButton.CONTROL_STATE.ACTIVE);
                bts[i].controlIsEnabled = false;
            }
            else if (bts[i].controlState != UIButton.CONTROL_STATE.DISABLED)
            {
                bts[i].controlIsEnabled = true;
            }
        }
    }

    /// <summary>
    /// In the editor only, F2 adds one to LingyeNum while the panel is shown.
    /// </summary>
    void Update()
    {
        if (Application.isEditor && IsShow && Input.GetKeyDown(KeyCode.F2))
        {
            GetSystem().LingyeNum++;
        }
        // The essence count and the time to the next one, while the screen is open.
        if (IsShow && Player.Instance != null)
        {
            UpdateLingye(GetSystem().LeftTime);
        }
    }
    
    /// <summary>
    /// Groups every CItemBase with one static ID. Display fields come from the first item and are
    /// empty while there is none; the static ID comes from the last item added.
    /// </summary>
    public class GreenBottleInfo
    {
        /// <summary>
        /// Written only by Add; Clear leaves it unchanged.
        /// </summary>
        private ulong nStaticID;
        private string strDivMark = ":";
        public List<CItemBase> Items = new List<CItemBase>();
        private List<ATTRIBUTE_TYPE> lstKeys = new List<ATTRIBUTE_TYPE>();

        public GreenBottleInfo()
        {
            Clear();
        }

        public ulong ITEM_STATIC_ID
        { get { return nStaticID; } }

        public int Count
        {
            get
            {
                if ((null == Items) || (Items.Count <= 0))
                {
                    return 0;
                }
                return Items.Count;
            }
        }

        public string Name
        {
            get
            {
                if ((null == Items) || (Items.Count <= 0))
                {
                    return string.Empty;
                }
                return Items[0].OriginalData.ITEM_NAME;
            }
        }

        public string IcoPath
        {
            get
            {
                if ((null == Items) || (Items.Count <= 0))
                {
                    return string.Empty;
                }
                return Items[0].OriginalData.ITEM_ICOPATH_SMALL;
            }
        }

        public string BIGIcoPath
        {
            get
            {
                if ((null == Items) || (Items.Count <= 0))
                {
                    return string.Empty;
                }
                return Items[0].BigIco;
            }
        }

        /// <summary>
        /// Read from the bottle system on every access as the element's UISubPos; UpdateList,
        /// LocateTypeNode and AddItemChild use it as the group and header key.
        /// </summary>
        public int ChildTypeID
        {
            get
            {
                BottleSystem.BottleElement element = Player.Instance.m_BottleSystem.GetElement(ITEM_STATIC_ID);
                return element.UISubPos;
            }
        }

        public string Unit
        {
            get
            {
                if ((null == Items) || (Items.Count <= 0))
                {
                    return string.Empty;
                }
                return Items[0].OriginalData.ITEM_UNITNAME;
            }
        }

        public string Intro
        {
            get
            {
                if ((null == Items) || (Items.Count <= 0))
                {
                    return string.Empty;
                }
                return Items[0].OriginalData.ITEM_DESC;
            }
        }

        /// <summary>
        /// Null items are ignored, so they change neither Items nor the static ID.
        /// </summary>
        public void Add(CItemBase item)
        {
            if (null == item)
            {
                return;
            }
            Items.Add(item);
            nStaticID = item.ITEM_STATIC_ID;
        }

        public void Clear()
        {
            Items.Clear();
        }
    }   
}
