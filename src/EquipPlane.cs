/*
 * Builds and drives the equipment panel. Init loads the panel prefab once and looks up the left
 * description area, the middle equipment slots with their stat texts, and the right category list.
 * It wires input delegates to each control, creates a drag container under the UICam object,
 * builds the right-click menu, and then hides the panel. AddData sorts incoming item records into
 * one of three dictionaries by equipment type, ClearData empties them, and ClearList destroys the
 * scroll rows and type nodes that were built from them. The panel objects and both scroll lists
 * are static, so every instance shares them, and Init must have run before ClearList touches the
 * lists.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//--------------------------------------------//
//----------------装备UI部分------------------//
//--------------------------------------------//

public partial class EquipPlane : GUIBase 
{
    //UI资源读取路径
    public const string KEY_OBJ = "EZGUI/EquipPlane";
	/// <summary>
	/// Child names of the three layers under the panel root; Init uses them to fill m_PlaneLeft,
	/// m_PlaneMiddle and m_PlaneRight, and the middle and right names also locate the slot and
	/// category controls.
	/// </summary>
	public const string KEY_L_LAYER = "LeftLayer";
	public const string KEY_M_LAYER = "MiddleLayer";
	public const string KEY_R_LAYER = "RightLayer";

	//右边装备列表物件
    public const string KEY_EQ_RIST = "RightLayer/EQ_List";
	//描述部分物体 LeftLayer/DescLayer/DescTitle
	public const string KEY_EQ_LIST = "LeftLayer/DescLayer/DescScoList";
    //属性底版物体
    public const string KEY_EQ_DESC = "DescLayer";
    //升级、强度部分 ContentLayer
    public const string KEY_EQ_PTVAL = "ContentLayer";

	/// <summary>
	/// Row prefabs for the right list, loaded in Init; only the prefab asset is kept here, and no
	/// rows are created in this part of the class.
	/// </summary>
	public const string KEY_LIST_PB_PARENT = "EZGUI/ItemParent_Equip";					//列表模块
    public const string KEY_LIST_PB_CHILD = "EZGUI/ItemChild_Equip";					//列表模块
    /// <summary>
    /// Left-list row prefab; if it cannot be loaded, Init only logs an error and carries on.
    /// </summary>
    public const string KEY_LIST_LPB_CHILD = "EZGUI/ItemChild_LeftEquip";				//列表模块
    /// <summary>
    /// Instantiated once per build in Init as m_MedicineObject and parented under the object tagged
    /// UICam, not under the panel.
    /// </summary>
    public const string DRAG_LIST         = "EZGUI/DragItemChild_Equip";				//拖拽容器
	//拖拽备用图片路径
	public const string IMAGEPATH         = "EZGUI/Main/Target_Trans";					//装备头像路径
    /// <summary>
    /// Item prefab handed to rightMenu.CreateMenu in InitRightMenu.
    /// </summary>
    private const string rightMenuItemPath = "EZGUI/EquipPlane/EquipRightMenuItem";
	//--------------------------
	public static EquipPlane m_Inst;
	/// <summary>
	/// Static, so every EquipPlane instance shares the one panel object that Init instantiates.
	/// </summary>
	public static GameObject m_PlaneObject;									//UI载体物件
	public static GameObject m_PlaneLeft;
	public static GameObject m_PlaneMiddle;
	public static GameObject m_PlaneRight;
	/// info部分
	public SpriteText m_UI_MUAdd;//人物力量
	public SpriteText m_UI_ShuiAdd;
	public SpriteText m_UI_HuoAdd;
	public SpriteText m_UI_TuAdd;
	public SpriteText m_UI_TiAtt;//体攻
	public SpriteText m_UI_TiDef;//体防
	public SpriteText m_UI_TiAttAdd;//体攻加成
	public SpriteText m_UI_TiDefAdd;//体防加成

	private SpriteText m_UI_Jinjie;//境界
	private SpriteText m_UI_Lingshi;//灵石
	//左侧描述控件
	private SpriteText m_UIDescTitle;//名称
	private SpriteText m_UIDescEqType;//表明类型
	private SpriteText m_UIDescText;//描述部分
    private SpriteText m_UIDescAttText1; // 描述1
    private SpriteText m_UIDescAttText2; // 描述2
    private SpriteText m_UIDescFuText;

	//列表模块
	private GameObject m_ListParentPrefab;
	private GameObject m_ListChildPrefab;
	private GameObject m_LeftChildPrefab;

	/// <summary>
	/// Static like the panel object; Init assigns both lists, and ClearList empties both with
	/// ClearList(true).
	/// </summary>
	public static UIScrollList m_EquipList;
	public static UIScrollList m_LeftEquipList;
	/// <summary>
	/// Set to true only at the end of Init, after every lookup has run; it guards Init against
	/// building the panel a second time.
	/// </summary>
	private bool IsBuild=false;
	private UIButton m_UIBT_Player;//玩家按钮


	public UIButton m_UIBT_Fu;//法宝装备区域
	public UIButton m_UIBT_Tou;
	public UIButton m_UIBT_Xiong;
	public UIButton m_UIBT_Zu;
	public UIButton m_UIBT_Jie;
	public UIButton m_UIBT_Wan;
	public UIButton m_switchWeapon;
	public UIButton m_UIBT_MainWeapon;
	public UIButton m_UIBT_AddWeapon;
    public UIButton m_MiddleUI_Left;
    public UIButton m_MiddleUI_Right;

	//点击区域
	public UIButton m_UIC_Fu;//法宝点击区域
	public UIButton m_UIC_Tou;
	public UIButton m_UIC_Xiong;
	public UIButton m_UIC_Zu;
	public UIButton m_UIC_Jie;
	public UIButton m_UIC_Wan;
	public UIButton m_UIC_FirstWeapon;
	public UIButton m_UIC_SecondWeapon;
	public UIButton m_UIC_TopSlider;//左移滚动点击区域
    public UIButton m_UIC_BottomSlider;//右移滚动点击区域

	//法宝点击区域缓存信息live_id
	protected ulong m_UIID_Fu;
	protected ulong m_UIID_Tou;
	protected ulong m_UIID_Xiong;
	protected ulong m_UIID_Zu;
	protected ulong m_UIID_Jie;
	protected ulong m_UIID_Wan;
    protected ulong m_UIID_ShiZhuang;
    protected ulong m_UIID_FirstWeapon;       //装备武器的id
    protected ulong m_UIID_SecondWeapon;      //装备辅助武器的id

	//法宝点击区域缓存贴图
	public MeshRenderer m_MRBT_Fu;
	public MeshRenderer m_MRBT_Tou;
	public MeshRenderer m_MRBT_Xiong;
	public MeshRenderer m_MRBT_Zu;
	public MeshRenderer m_MRBT_Jie;
	public MeshRenderer m_MRBT_Wan;
	//主界面大图物体
	public MeshRenderer m_icoBig;
	//武器装备
	public MeshRenderer m_weaponMain;
	public MeshRenderer m_weaponAdd;

	public MeshRenderer m_MecRenderer;
    public UIButton m_RightUI_Fabao;
    public UIButton m_RightUI_YiZhuo;
    public UIButton m_RightUI_Shiwu;


	private UISlider m_slider=null;

	private EquipCfgType m_NowTag;
	private EquipPlane.EquipItemInfo infos=null;

	private static ulong m_Index;
	
	/// <summary>
	/// Static GUIDs of the main and auxiliary weapons, shared across instances; 0 is the starting
	/// value.
	/// </summary>
	public static ulong m_MainWeapon=0;//装备武器GUID
	public static ulong m_AddWeapon=0;//装备辅助武器GUID
	
	private static int m_itypeID;
	
	public static GameObject m_MedicineObject = null;	//拖拽箱容器
	
	private bool m_bTest = false;
	#region setstate
	private bool m_bState = false;						//当前状态
	private static bool m_bRotate = false;				//模型旋转中
	private float fLastTimer = 0;						//计时器
	#endregion
	
	private float m_fPosY = 0;
	
	private int m_effIndex = 0;
	
	private IUIListObject m_oData = null;								//滚动列表数据容器

	EquipCfgType type;						//当前分类
	EquipCfgType m_Dtype;					//当前分类下的子类型

	private static bool _bHelp = false;

	private bool m_bDragSound;

	private static bool m_bChange=false;									//物品是否有更改

	//界面刷新
	private bool m_Shankey = true;                                  //红点

    /// <summary>
    /// Child names that ClearList looks for under each row and destroys before it destroys the row
    /// itself; a row without some of these names is still handled, because each lookup is
    /// null-checked.
    /// </summary>
    public string[] MIDDLE_DESC_KEY ={ "ItemICO","ItemZhu", "ItemSan1", "ItemSan2", "ItemSan3" };

	/// <summary>
	/// Holds items whose tag is WEAPON, MAGICWEAPON or DWEAPON, keyed by info.ID; filled by AddData
	/// and emptied by ClearData.
	/// </summary>
	public Dictionary<UInt64,EquipPlane.EquipItemInfo> m_mapItemInfo_Fabao 	= new Dictionary<UInt64,EquipPlane.EquipItemInfo>();	//法宝
	/// <summary>
	/// Holds items whose tag is SHOULDER, CLOTHES, CUFF or FOOT.
	/// </summary>
	public Dictionary<UInt64,EquipPlane.EquipItemInfo> m_mapItemInfo_Yizhuo 	= new Dictionary<UInt64,EquipPlane.EquipItemInfo>();	//衣着
	/// <summary>
	/// Holds items whose tag is RING or SHELTER.
	/// </summary>
	public Dictionary<UInt64,EquipPlane.EquipItemInfo> m_mapItemInfo_Shiwu 	= new Dictionary<UInt64,EquipPlane.EquipItemInfo>();	//饰物
	/// <summary>
	/// AddData will not insert a new item whose ID is already a key in this map. ClearData never
	/// empties it, not even on a full clear.
	/// </summary>
	public Dictionary<UInt64,EquipPlane.EquipItemInfo> m_mapItmeInfo_Chuck 	= new Dictionary<UInt64,EquipPlane.EquipItemInfo>();	//chuck
	private Dictionary<string,IUIListObject> m_mapItmeInfo_NEW 	= new Dictionary<string,IUIListObject>();						//当前新物品
	
	//当前分类信息
	private Dictionary<int,List<EquipPlane.EquipItemInfo>> m_mapNowTypeGroup = new Dictionary<int, List<EquipPlane.EquipItemInfo>>();
	/// <summary>
	/// Row objects grouped by an int key; ClearList destroys every object in every list and then
	/// clears the map.
	/// </summary>
	private Dictionary<int,List<IUIListObject>> m_mapUINowGroup = new Dictionary<int, List<IUIListObject>>();
	
	//列表用分类节点
	private Dictionary<int,GameObject> m_mapUITypeNode = new Dictionary<int, GameObject>();

	//类描述列表
	private Dictionary<UInt64,List<string>> m_AttList = new Dictionary<UInt64, List<string>>();

    //增加的属性，装备，只增加一个
	public Dictionary<string,CItemBase> m_addAtt = new Dictionary<string, CItemBase>();
	/// <summary>
	/// Keyed by the click-area GameObject's name through Dictionary.Add, so two click areas with
	/// the same name would throw ArgumentException.
	/// </summary>
	private Dictionary<string,UIButton> M_UIC_button = new Dictionary<string, UIButton>();
	List<IUIListObject> _list_new = new List<IUIListObject>();
	List<IUIListObject> _list_old = new List<IUIListObject>();
	/// <summary>
	/// Collects the three right-side category buttons that Init finds, in the order Fabao, YiZhuo,
	/// Shiwu.
	/// </summary>
	List<UIButton> m_button = new List<UIButton>();
	
	private UISimpleMenu rightMenu = new UISimpleMenu();

    private string fLastKey = "nokey";
    private float fSpaceTimer = 0.3f;           //是否换类的计数器,0.3秒0.3秒的判断

	//属性值描述
    private List<ATTRIBUTE_TYPE> m_key = new List<ATTRIBUTE_TYPE>();

	/// <summary>
	/// Emptied at the end of ClearList together with the other UI maps.
	/// </summary>
	private Dictionary<int,GameObject> m_index = new Dictionary<int, GameObject>();

	private static int m_effAIndex=-1;
	private static int m_iTypeIndex = -1;
	
	/// <summary>
	/// Registration runs on Awake, before Init builds anything.
	/// </summary>
	void Awake()
	{
		RegisterGUI();
	}
	
	/// <summary>
	/// 初始化
	/// </summary>
	/// <returns></returns>
	public override bool Init()
    {   //读取大面板资源
        // A second call returns false at once, so the prefab is not instantiated twice and no
        // delegate is added twice.
        if (IsBuild == true)
            return false;
        UnityEngine.Object o1 = ResourceLoader.Load(KEY_OBJ, typeof(GameObject));
        // Instantiated at the origin; SetParentEx later places it under its parent.
        m_PlaneObject = (GameObject)UnityEngine.Object.Instantiate(o1, Vector3.zero, Quaternion.identity);

        m_ListParentPrefab = ResourceLoader.Load(KEY_LIST_PB_PARENT, typeof(GameObject)) as GameObject;
		m_ListChildPrefab  = ResourceLoader.Load(KEY_LIST_PB_CHILD, typeof(GameObject)) as GameObject;

        //右边列表部分
		m_EquipList = m_PlaneObject.transform.FindChild(KEY_EQ_RIST).GetComponent<UIScrollList>();
		
		// Both the slider and the list itself report value changes to SliderMoved.
		if(m_EquipList != null && m_EquipList.slider!=null)
		{
			m_EquipList.slider.AddValueChangedDelegate(SliderMoved);
			m_EquipList.AddValueChangedDelegate(SliderMoved);
		}
		
		// Selection callbacks go by method name to the EquipPlane component on the object tagged
		// UICam, which need not be this instance.
		m_EquipList.scriptWithMethodToInvoke = GameObject.FindWithTag("UICam").GetComponent<EquipPlane>();
		m_EquipList.methodToInvokeOnSelect = "OnEZCallBack";

		
		//-------------------------
		m_LeftChildPrefab  = ResourceLoader.Load(KEY_LIST_LPB_CHILD, typeof(GameObject)) as GameObject;
		// A missing left-row prefab does not stop Init; only the log records it.
		if(m_LeftChildPrefab == null)
			Logger.LogError("Prefab : EZGUI/ItemChild_LeftEquip no found!");

		m_LeftEquipList = m_PlaneObject.transform.FindChild(KEY_EQ_LIST).GetComponent<UIScrollList>();

		//中部分部分
        Transform trans = m_PlaneObject.transform.FindChild(KEY_M_LAYER);
		// Every slot lookup and delegate hookup for the middle layer sits inside this check; if
		// the layer is missing, those fields stay null.
		if( trans != null )
		{
            //------------------------------------------------------------
            //按钮赋值
            m_UIBT_Player = trans.FindChild("Roleheel").GetComponent<UIButton>();             //角色按钮
            m_UIBT_MainWeapon = trans.FindChild("First_WU").GetComponent<UIButton>();         //武器按钮
			m_UIBT_AddWeapon = trans.FindChild("Second_WU").GetComponent<UIButton>();         //辅助武器1
			m_UIBT_Fu = trans.FindChild("EQLST_BT_WU").GetComponent<UIButton>();              //法宝按钮
            m_UIBT_Xiong = trans.FindChild("EQLST_BT_XIONG").GetComponent<UIButton>();
            m_UIBT_Tou = trans.FindChild("EQLST_BT_TOU").GetComponent<UIButton>();
            m_UIBT_Zu = trans.FindChild("EQLST_BT_ZU").GetComponent<UIButton>();
            m_UIBT_Jie = trans.FindChild("EQLST_BT_JIE").GetComponent<UIButton>();
            m_UIBT_Wan = trans.FindChild("EQLST_BT_HU").GetComponent<UIButton>();
			#region 点击按钮设置条件			
			//第一辅助武器
			m_UIC_FirstWeapon = trans.FindChild("First_WU").FindChild("First").GetComponent<UIButton>();
			if (null!= m_UIC_FirstWeapon) 
			{
				m_UIC_FirstWeapon.AddInputDelegate(OnCallBackFirstWeapon);
			
				// The stored button is found one level further down, a child of the click area
				// with that same short name, and it is keyed by the click area's name.
				M_UIC_button.Add(m_UIC_FirstWeapon.name,m_UIC_FirstWeapon.transform.FindChild("First").GetComponent<UIButton>());
			}
			m_UIC_SecondWeapon = trans.FindChild("Second_WU").FindChild("Second").GetComponent<UIButton>();
			if (null!= m_UIC_SecondWeapon) 
            {
				m_UIC_SecondWeapon.AddInputDelegate(OnCallBackSecondWeapon);

				M_UIC_button.Add(m_UIC_SecondWeapon.name,m_UIC_SecondWeapon.transform.FindChild("Second").GetComponent<UIButton>());

			}
			//法宝（腰牌）
			m_UIC_Fu = trans.FindChild("EQLST_BT_WU/WU").GetComponent<UIButton>();
			if( null != m_UIC_Fu )
			{
                m_UIC_Fu.AddInputDelegate(OnCallBackPhylactery);

				M_UIC_button.Add(m_UIC_Fu.name,m_UIC_Fu.transform.FindChild("WU").GetComponent<UIButton>());
			}
			//衣服（胸甲）
            m_UIC_Xiong = trans.FindChild("EQLST_BT_XIONG/XIONG").GetComponent<UIButton>();
			if( null != m_UIC_Xiong )
			{
                m_UIC_Xiong.AddInputDelegate(OnCallBackClothing);

				M_UIC_button.Add(m_UIC_Xiong.name,m_UIC_Xiong.transform.FindChild("XIONG").GetComponent<UIButton>());
			}
			//帽子（头盔）
            m_UIC_Tou = trans.FindChild("EQLST_BT_TOU/TOU").GetComponent<UIButton>();
			if( null != m_UIC_Tou )
			{
                m_UIC_Tou.AddInputDelegate(OnCallBackHead);

				M_UIC_button.Add(m_UIC_Tou.name,m_UIC_Tou.transform.FindChild("TOU").GetComponent<UIButton>());
			}
			//鞋子（护腿）
            m_UIC_Zu = trans.FindChild("EQLST_BT_ZU/ZU").GetComponent<UIButton>();
			if( null != m_UIC_Zu )
			{
                m_UIC_Zu.AddInputDelegate(OnCallBackShoes);

				M_UIC_button.Add(m_UIC_Zu.name,m_UIC_Zu.transform.FindChild("ZU").GetComponent<UIButton>());
			}
			//戒指
            m_UIC_Jie = trans.FindChild("EQLST_BT_JIE/JIE").GetComponent<UIButton>();
			if( null != m_UIC_Jie )
			{
                m_UIC_Jie.AddInputDelegate(OnCallBackFingerRing);

				M_UIC_button.Add(m_UIC_Jie.name,m_UIC_Jie.transform.FindChild("JIE").GetComponent<UIButton>());
			}
			//手镯
            m_UIC_Wan = trans.FindChild("EQLST_BT_HU/HU").GetComponent<UIButton>();
			if( null != m_UIC_Wan ) 
			{
                m_UIC_Wan.AddInputDelegate(OnCallBackCuff);

				M_UIC_button.Add(m_UIC_Wan.name,m_UIC_Wan.transform.FindChild("HU").GetComponent<UIButton>());
			}
			#endregion
			//法宝点击贴图
            m_MRBT_Fu = trans.FindChild("EQLST_BT_WU").GetComponent<MeshRenderer>();
			m_MRBT_Xiong = trans.FindChild("EQLST_BT_XIONG").GetComponent<MeshRenderer>();
			m_MRBT_Tou = trans.FindChild("EQLST_BT_TOU").GetComponent<MeshRenderer>();
			m_MRBT_Zu = trans.FindChild("EQLST_BT_ZU").GetComponent<MeshRenderer>();
			m_MRBT_Jie = trans.FindChild("EQLST_BT_JIE").GetComponent<MeshRenderer>();
			m_MRBT_Wan = trans.FindChild("EQLST_BT_HU").GetComponent<MeshRenderer>();
			//武器贴图
			m_weaponMain = trans.FindChild("First_WU").GetComponent<MeshRenderer>() ;
			m_weaponAdd = trans.FindChild("Second_WU").GetComponent<MeshRenderer>();
			//武器切换按钮
			m_switchWeapon = trans.FindChild("SwitchW").GetComponent<UIButton>();
			if(m_switchWeapon != null )
			{
				m_switchWeapon.AddInputDelegate(OnCallSwitchWeapon);
			}
			//左右旋转
            m_MiddleUI_Left = trans.FindChild("Left").GetComponent<UIButton>();
            if (null != m_MiddleUI_Left)
            {
                m_MiddleUI_Left.AddInputDelegate(OnCallLeftRotate);
            }
            m_MiddleUI_Right = trans.FindChild("Right").GetComponent<UIButton>();
			if( null != m_MiddleUI_Right )
			{
                m_MiddleUI_Right.AddInputDelegate(OnCallRightRotate);
			}
		}
		
		//部分描述
        Transform trans_info = m_PlaneObject.transform.FindChild(KEY_R_LAYER);
        // The right layer supplies the category buttons, the Top/Bottom scroll arrows and the list
        // slider.
        if (trans_info != null)
        {
            //分类按钮赋值
            m_RightUI_Fabao = trans_info.FindChild("EQLST_BT_FABAO").GetComponent<UIButton>();
            if (null != m_UIBT_Fu)
            {
                m_RightUI_Fabao.AddInputDelegate(OnCallBackTrump);

                m_button.Add(m_RightUI_Fabao );
            }
            m_RightUI_YiZhuo = trans_info.FindChild("EQLST_BT_YIZHUO").GetComponent<UIButton>();
            if (null != m_RightUI_YiZhuo)
            {
                m_RightUI_YiZhuo.AddInputDelegate(OnCallBackDress);

                m_button.Add(m_RightUI_YiZhuo);
            }
            m_RightUI_Shiwu = trans_info.FindChild("EQLST_BT_SHIWU").GetComponent<UIButton>();
            if (null != m_RightUI_Shiwu)
            {
                m_RightUI_Shiwu.AddInputDelegate(OnCallBackAccouterment);

                m_button.Add(m_RightUI_Shiwu);
            }

            //列表左移->Top
            m_UIC_TopSlider = trans_info.FindChild("Top").GetComponent<UIButton>();
            if (m_UIC_TopSlider != null)
            {
                m_UIC_TopSlider.AddInputDelegate(OnCallTop);
            }
            //列表右移->Bottom
            m_UIC_BottomSlider = trans_info.FindChild("Bottom").GetComponent<UIButton>();
            if (m_UIC_BottomSlider != null)
            {
                m_UIC_BottomSlider.AddInputDelegate(OnCallBootom);
            }
            // The slider is looked up under the right list's own child path rather than taken from
            // m_EquipList.slider.
            m_slider = trans_info.FindChild("EQ_List/Slider").GetComponent<UISlider>();
        }
		
		// Both scroll arrows start hidden; these two lines run whenever Init gets this far.
		m_UIC_TopSlider.active=false;
		m_UIC_BottomSlider.active=false;

		// Once the panel has been built, Init returns false at its start, before the panel is
		// instantiated or any lookup or delegate hookup above runs again.
		if (IsBuild == true) 
			return false;

		//左边部分
		if( null == m_PlaneLeft)
            m_PlaneLeft = m_PlaneObject.transform.FindChild(KEY_L_LAYER).gameObject;
		//中间部分属性
		if( null == m_PlaneMiddle)
			m_PlaneMiddle = m_PlaneObject.transform.FindChild(KEY_M_LAYER).gameObject;
		//右边部分属性
		if( null == m_PlaneRight)
			m_PlaneRight = m_PlaneObject.transform.FindChild(KEY_R_LAYER).gameObject;
        //左边部分

		if( m_UIDescTitle == null )
			m_UIDescTitle = m_PlaneLeft.transform.FindChild("DescLayer/DescTitle").GetComponent<SpriteText>();//装备名称
		// The left description texts are looked up only while still null, so fields that are
		// already set keep their earlier references.
		if( m_UIDescEqType == null )
			m_UIDescEqType = m_PlaneLeft.transform.FindChild("DescLayer/DescAddText").GetComponent<SpriteText>();//装备类型
		if( m_UIDescText == null )
			m_UIDescText = m_PlaneLeft.transform.FindChild("DescLayer/DescText").GetComponent<SpriteText>();//描述部分
		if( m_UIDescFuText == null )
			m_UIDescFuText = m_PlaneLeft.transform.FindChild("DescLayer/DescFuText").GetComponent<SpriteText>();//描述部分
        //HA大图
		if( m_icoBig == null )
			m_icoBig = m_PlaneLeft.transform.FindChild("DescLayer/DescIco").GetComponent<MeshRenderer>();
        
		//中间部分初始化赋值
		m_UI_TiAtt = m_PlaneMiddle.transform.FindChild("ContentLayer/ContentTG/Val").GetComponent<SpriteText>();
		m_UI_TiDef = m_PlaneMiddle.transform.FindChild("ContentLayer/ContentTF/Val").GetComponent<SpriteText>();
		//体攻加成
		m_UI_TiAttAdd = m_PlaneMiddle.transform.FindChild("ContentLayer/ContentTG/AddVal").GetComponent<SpriteText>();
		//体防加成
		m_UI_TiDefAdd = m_PlaneMiddle.transform.FindChild("ContentLayer/ContentTF/AddVal").GetComponent<SpriteText>();
		//境界
		m_UI_Jinjie = m_PlaneMiddle.transform.FindChild("ContentLayer/JINJIE/Val").GetComponent<SpriteText>();
		//灵石
		m_UI_Lingshi = m_PlaneMiddle.transform.FindChild("ContentLayer/LINGSHI/Val").GetComponent<SpriteText>();

		//拖拽物品预设处理
        UnityEngine.Object o2 = ResourceLoader.Load(DRAG_LIST, typeof(GameObject));
        // The drag container is a separate object under the UICam; its Weapon child's renderer is
        // cached in m_MecRenderer.
        m_MedicineObject = (GameObject)UnityEngine.Object.Instantiate(o2, Vector3.zero, Quaternion.identity); 
		m_MedicineObject.transform.parent = GameObject.FindWithTag("UICam").transform;
		m_MecRenderer = m_MedicineObject.transform.FindChild("Weapon").GetComponent<MeshRenderer>();
		// Places the container at z = 0.5 in its parent's space.
		m_MedicineObject.transform.position = new Vector3(0,0,0.5f);

		// The panel is parented before IsBuild is set, and the right menu, positioning and Hide
		// follow. Only a full first build returns true.
		SetParentEx(m_PlaneObject);
		IsBuild=true;

		InitRightMenu();
		AdjustPosition();
		Hide();
		return true;
	}
	
	/// <summary>
	/// Gets an AudioSource, creating one from clickID when none is passed, then either plays it at
	/// once or attaches it to controls. For example, SetSound(false, 6000, null, null, list)
	/// creates the source, skips the play branch, finds no toggle or button, and sets soundOnOver
	/// on each button in list.
	/// </summary>
	public void SetSound(bool isClick,int clickID,AudioSource audio, UIButton button = null,List<UIButton> buttons = null,UIStateToggleBtn toggle = null)
	{
		if( audio == null )
		{
			// The sound table is initialized before CreatAudio builds a source from clickID; the
			// result can still be null, which the play branch checks.
			GameData.Instance.soundTable.initialize();
			audio = EZGUIManager.CreatAudio(clickID);
		}
		// Only click IDs 5002, 5018 and 5007 play immediately; any other ID only attaches the
		// source to a control.
		if(clickID == 5002  ||clickID == 5018 || clickID == 5007)
		{
			if( audio != null )
				audio.PlayOneShot(audio.clip);
		}
		else
		{
			// The order of precedence is toggle, then the single button, then the list; a list
			// given alongside a button is ignored.
			if( toggle != null )
				toggle.soundToPlay = audio;
			else if( button != null )
				button.soundOnClick = audio;
			else
			{
				// isClick chooses the slot: true sets soundOnClick on each button in the list,
				// false sets soundOnOver. A null list does nothing.
				if(isClick)
				{
					if(buttons != null)
					{
						for (int i = 0; i < buttons.Count; i++)
						{
							buttons[i].soundOnClick=audio;
						}
					}
				}
				else if (buttons != null)
				{
					for (int i = 0; i < buttons.Count; i++)
					{
						buttons[i].soundOnOver=audio;
					}
				}
			}
		}
	}

    /// <summary>
    /// 右键菜单
    /// </summary>
    void InitRightMenu()
    {
        // Menu clicks go to RightMenuCall; items 0, 1 and 2 carry the labels equip, take off and
        // destroy, and each is added with 0 as the third argument.
        rightMenu.CreateMenu("EquipMenu", Singleton<EZGUIManager>.GetInstance().ParentTrans, rightMenuItemPath, RightMenuCall);
        //装备
        rightMenu.AddMenuItem(0, "装备", 0);
        //脱下
        rightMenu.AddMenuItem(1, "脱下", 0);
        //摧毁
        rightMenu.AddMenuItem(2, "摧毁", 0);
    }
	
	/// <summary>
	/// 添加数据到列表用容器
	/// </summary>
    /// <param name="tag"></param>
    /// <param name="info"></param>
    /// <returns></returns>
	public bool AddData(EquipCfgType tag, EquipPlane.EquipItemInfo info)
    {
        // A null record is rejected with false, and nothing is stored.
        if (info == null)
            return false;

		// The tag picks the target map: weapon types go to Fabao, clothing types to Yizhuo, ring
		// and shelter to Shiwu. For example, EQCHILD_CT_RING selects m_mapItemInfo_Shiwu, and any
		// tag not listed returns false without storing anything.
		Dictionary<UInt64,EquipPlane.EquipItemInfo> mapitem=null;
        //法宝
        if (tag == EquipCfgType.EQCHILD_CT_WEAPON || tag == EquipCfgType.EQCHILD_CT_MAGICWEAPON || tag == EquipCfgType.EQCHILD_CT_DWEAPON)
			mapitem = m_mapItemInfo_Fabao;
        //衣着
        else if (tag == EquipCfgType.EQCHILD_CT_SHOULDER || tag == EquipCfgType.EQCHILD_CT_CLOTHES || 
            tag == EquipCfgType.EQCHILD_CT_CUFF || tag == EquipCfgType.EQCHILD_CT_FOOT)
			mapitem = m_mapItemInfo_Yizhuo;
        //饰物
        else if (tag == EquipCfgType.EQCHILD_CT_RING || tag == EquipCfgType.EQCHILD_CT_SHELTER)
			mapitem = m_mapItemInfo_Shiwu;
		else 
			return false;

		EquipPlane.EquipItemInfo oldinfo=null;
		// An existing entry is updated field by field rather than replaced, so references other
		// code holds to oldinfo stay valid. COUNT goes up by one on each repeat: the same ID added
		// three times is inserted once with its own COUNT, then incremented twice, ending two
		// higher.
		if( mapitem.TryGetValue( info.ID, out oldinfo))
		{
			oldinfo.NAME = info.NAME;
			oldinfo.TYPEDESC = info.TYPEDESC;
			oldinfo.ICOPATH = info.ICOPATH;
			oldinfo.BIGICOPATH = info.BIGICOPATH;
			oldinfo.EQUIPDESC = info.EQUIPDESC;
			oldinfo.ATTDESC1 = info.ATTDESC1;
			oldinfo.ATTDESC2 = info.ATTDESC2;
			oldinfo.ADDATTDESC1 = info.ADDATTDESC1;
			oldinfo.ADDATTDESC2 = info.ADDATTDESC2;
			oldinfo.ADDATTDESC3 = info.ADDATTDESC3;
			oldinfo.ADDATTDESC4 = info.ADDATTDESC4;
			oldinfo.IS_USER = info.IS_USER;
			oldinfo.IS_TRASH = info.IS_TRASH;
			oldinfo.IS_NEW = info.IS_NEW;
			oldinfo.COUNT ++;		//御物数量，仅用于重复御物
		}
		else if( !m_mapItmeInfo_Chuck.ContainsKey(info.ID) )
			mapitem.Add(info.ID, info);

		// True means the tag was recognised, not that the record was stored.
		return true;
	}
	
    /// <summary>
    /// 清除缓存的装备数据
    /// </summary>
    /// <param name="tag"></param> 
    /// <param name="bIsFull"></param>
	public void ClearData(EquipCfgType tag, bool bIsFull = false)
    {   //全部清除
        // A full clear ignores tag and empties all three type maps, but leaves m_mapItmeInfo_Chuck
        // untouched.
        if (bIsFull)
        {
            m_mapItemInfo_Fabao.Clear();
            m_mapItemInfo_Yizhuo.Clear();
            m_mapItemInfo_Shiwu.Clear();
        }
        else
        {   //法宝
            // These tag groups match the ones in AddData, so a given tag clears the same map it
            // fills. A tag outside all three groups clears none of them.
            if (tag == EquipCfgType.EQCHILD_CT_WEAPON || tag == EquipCfgType.EQCHILD_CT_MAGICWEAPON || tag == EquipCfgType.EQCHILD_CT_DWEAPON)
            {
                m_mapItemInfo_Fabao.Clear();
            }
            //衣着
            else if (tag == EquipCfgType.EQCHILD_CT_CLOTHES || tag == EquipCfgType.EQCHILD_CT_CUFF || 
                tag == EquipCfgType.EQCHILD_CT_FOOT || tag == EquipCfgType.EQCHILD_CT_SHOULDER)
            {
                m_mapItemInfo_Yizhuo.Clear();
            }
            //饰物
            else if (tag == EquipCfgType.EQCHILD_CT_RING || tag == EquipCfgType.EQCHILD_CT_SHELTER)
            {
                m_mapItemInfo_Shiwu.Clear();
            }
        }
		//可能存在尚未清理的物品
		m_mapNowTypeGroup.Clear();
	}
	
    /// <summary>
    /// 清除界面上的所有控件
    /// </summary>
	public void ClearList()
	{
		// Both scroll lists are emptied first; the tracked rows and nodes in the maps are then
		// destroyed one by one.
		m_EquipList.ClearList(true);
		m_LeftEquipList.ClearList(true);
		foreach (List<IUIListObject> list in m_mapUINowGroup.Values)
        {
			foreach( IUIListObject obj in list )
			{
				//0,"ItemICO", 1,"ItemZhu",2,"ItemSan1",3,"ItemSan2",4, "ItemSan3"
				for( int i=0; i < MIDDLE_DESC_KEY.Length; i ++ )
				{
                    // The named description children are destroyed before their row, and a missing
                    // child is skipped.
                    Transform t_tmp = ((IUIObject)obj).gameObject.transform.FindChild(MIDDLE_DESC_KEY[i]);
					if( t_tmp!=null ) 
						UnityEngine.GameObject.Destroy(t_tmp.gameObject);
				}
				UnityEngine.GameObject.Destroy(((IUIObject)obj).gameObject);
				obj.Delete();
				UnityEngine.GameObject.Destroy(((IUIObject)obj).gameObject);
			}
		}
		// The map is cleared only after every row in it has been processed.
		m_mapUINowGroup.Clear();
		// Type header nodes are destroyed and their map cleared, so the next build starts with no
		// headers.
		foreach (GameObject node in m_mapUITypeNode.Values)
			UnityEngine.GameObject.Destroy(node.gameObject);

        m_mapUITypeNode.Clear();

		// m_index is only emptied here; the GameObjects it refers to are not destroyed by this
		// call.
		m_index.Clear();
	}
}
