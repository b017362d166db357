/*
 * Shows a handbook panel of culture entries in four categories, built from the ids in the player's
 * handbook known-culture set. SetInfo sorts those ids into one list per category, with active
 * entries first. ActiveItem, or a released radio button, rebuilds the scroll list for the chosen
 * category through ChangeOption and SetList. A released row calls SetContent, which fills the
 * title, description, image and up to three achievement link buttons. Option, link and row buttons
 * report back through OnChildEZMessage with a string key, while the two arrow buttons drive the
 * slider directly; Init must run first because later methods use the components that SetComponents
 * finds.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class CultureDisplayPlane : SynopsisChildBase
{
	/// <summary>
	/// Used by both OnCallTop and OnCallBootom and, being static, by every instance. It is true
	/// while an arrow is held, so later pointer events keep scrolling.
	/// </summary>
	private static bool m_bmove = false;
	public CultureDisplayPlane()
	{

	}
	//总界面路径
	private const string uiPath="EZGUI/NotePlane/CulturePLane";
	//可选条目路径
	private const string listItemPath="EZGUI/NotePlane/ListItem";
	
	//四个分类的数量
	private const int OPTION_COUNT = 4;
	//成就链接按钮数量
    private const int LINK_COUNT = 3;
	#region 路径
	/// <summary>
	/// These paths are resolved with Transform.Find from the instantiated root, so they must match
	/// the prefab hierarchy; pathItemBack and pathItemMark are instead looked up inside each list
	/// row container.
	/// </summary>
	private const string pathContent="Middle/Content";
	private const string pathMiddle="Middle";
	private const string pathLeft="Left";
	private const string pathScrollList="Left/ScrollList";
	private const string pathAchTitle="Middle/Content/Achievement/Title";
	private const string pathTitle="Middle/Content/Title";
	private const string pathDes="Middle/Content/Description";
	private const string pathRoleRender="Middle/Content/Image";//背景
	private const string pathItemBack="Back";
	private const string pathItemMark="Mark";
	#endregion
	#region 组件显示
	//代表本界面的object
	private GameObject uiObject;
	//可选条目预制
	private GameObject listItemPre;
	//成就链接按钮的路径
	private string[] pathAchBtn = new string[]{
		"Middle/Content/Achievement/Button1",
		"Middle/Content/Achievement/Button2",
		"Middle/Content/Achievement/Button3"
	};
	//选项按钮与成就链接按钮
	private UIRadioBtn[] optionBtn = new UIRadioBtn[OPTION_COUNT];
	private UIButton[] achBtn = new UIButton[LINK_COUNT];
	private UIButton m_top;
	private UIButton m_down;
	private UISlider m_slider;
	/// <summary>
	/// Index 0..3 means the same category here, in optionKey and in the switch statements of
	/// SetList and SetContent: district, food, culture, treasure.
	/// </summary>
	private string[] pathOption =new string[]{
		"Left/Option/Selection1",
		"Left/Option/Selection2",
		"Left/Option/Selection3",
		"Left/Option/Selection4",
		};
	//内容框父对象
	private GameObject content;
	//内容层
	private Transform middleTrans;
	//条目层
	private Transform leftTrans;
	//可选条目列表
	private UIScrollList scrollList;
	//条目内容说明
	private SpriteText description;
	//条目显示标题
	private SpriteText title;
	//条目显示图片
	private MeshRenderer roleRender;
	//条目成就标题
	private SpriteText achTitle;
	#endregion
	#region 数据
	//地图列表
	private List<int> district = new List<int>();
	//粮食列表
	private List<int> food=new List<int>();
	//文化列表
	private List<int> culture=new List<int>();
	//宝物列表
	private List<int> treasure=new List<int>();
	//当前选择的选项
	private int currentOption=-1;
	//当前显示的条目id
	private int currentID=-1;
	//上一个被激活的条目索引
	private int lastItemIndex=-1;
	//成就id
	private int[] linkId = new int[LINK_COUNT] {-1,-1,-1};
	//选项按键关联的字符串
	private string[] optionKey = new string[OPTION_COUNT] {"district","food","culture","treasure"};
	//成就关联字符串
	private string[] linkKey = new string[LINK_COUNT] {"link1","link2","link3"};
	#endregion
	
	private void Awake()
	{
		RegisterGUI();
	}
	
	//读取界面资源
	public override bool Init()
	{
		// A null listItemPre does not make Init fail; SetList then simply stops adding new rows.
		uiObject=ResourceLoader.Load(uiPath,typeof(GameObject)) as GameObject;
		listItemPre=ResourceLoader.Load(listItemPath,typeof(GameObject)) as GameObject;
		if(uiObject==null)
		{
			return false;
		}
		// The loaded asset is replaced by its clone, so from here on uiObject refers to the scene
		// instance.
		uiObject=Instantiate(uiObject) as GameObject;
		uiObject.transform.position=Position(GUI_LAYER.UILAYER_ESC,GUI_POS.UIPOS_MIDDLE,0,0);
		SetParentEx(uiObject);
		// Must come before CorrectPos, which reads leftTrans, middleTrans and the left panel's
		// UIButton size.
		SetComponents(uiObject.transform);
		CorrectPos();
		//默认隐藏
		Hide();
		return true;
	}
	
	//个体消息相应处理
	public override int OnChildEZMessage(GUI_TYPE type, string key, POINTER_INFO pt)
	{
		
		// Only releases are handled; presses and drags on these buttons are ignored.
		if(pt.evt==POINTER_INFO.INPUT_EVENT.RELEASE)
		{
			//选项按键被按下
			for(int i=0;i<OPTION_COUNT;i++)
			{
				if(key==optionKey[i])
				{
					// ChangeOption rebuilds the list, then ActiveItem checks the radio button,
					// shows the category's first entry and highlights row 0; pressing the current
					// category again does nothing.
					if(currentOption!=i)
					{
						ChangeOption(i);
						ActiveItem(i,0);
					}				
					return 0;
				}
			}
			//成就跳转按键被按下
			for(int i=0;i<LINK_COUNT;i++)
			{
				if(key==linkKey[i])
				{
					// -1 marks a slot that SetAch left empty.
					if(linkId[i]>0)
					{
						//进行跳转
						SynopsisPlane plane=Singleton<EZGUIManager>.GetInstance().GetGUI<SynopsisPlane>();
						plane.OpenById(0,linkId[i]);
					}
					return 0;
				}
			}
			//判断条目是否被点击
			int index=int.Parse(key);
			// Clicking the row that is already highlighted is skipped, so its content and
			// highlight stay as they are.
			if(index!=lastItemIndex)
			{
				SetContent(currentOption,index);
				ActiveItem(index);
			}
		}
		return 0;
	}
	
	//更新信息,已知信息显示在前面,未知信息显示在后面
	public override void SetInfo()
	{	
		// The lists are cleared before the player check, so with no player all four categories end
		// up empty.
		district.Clear();
		food.Clear();
		culture.Clear();
		treasure.Clear();
		Player player=Player.Instance;
		if(player==null)
		{
			return;
		}
        List<int> dlist = new List<int>();
        List<int> flist = new List<int>();
        List<int> clist = new List<int>();
        List<int> tlist = new List<int>();
		// Example: known ids 5, 7 and 9, all districts, with only 7 active, give district = [7, 5,
		// 9]; each group keeps handbook order. Ids without data, or with a type outside the four
		// categories, are dropped.
		foreach(int id in player.SystemHandbook.CultureKnown){
			CultureData.Data data=Singleton<CultureData>.GetInstance().GetData(id);
			if(data==null)
			{
				continue;
			}
			switch((CULTURE_TYPE)data.Type)
			{
			case CULTURE_TYPE.DISTRICT:
				if(data.Active){
					district.Add(id);
				}
				else{
					dlist.Add(id);
				}
				break;
			case CULTURE_TYPE.FOOD:
				if(data.Active){
					food.Add(id);
				}
				else{
					flist.Add(id);
				}
				break;
			case CULTURE_TYPE.CULTURE:
				if(data.Active){
					culture.Add(id);
				}
				else{
					clist.Add(id);
				}
				break;
			case CULTURE_TYPE.TREASURE:
				if(data.Active){
					treasure.Add(id);
				}
				else{
					tlist.Add(id);
				}
				break;
			default:
				break;
			}
		}
		district.AddRange(dlist);
		food.AddRange(flist);
		culture.AddRange(clist);
		treasure.AddRange(tlist);
	}
	public override void Start()
	{
		// ActiveItem(0,0) opens the first category and row, which shows content;
		// SetContentActive(false) then hides the content panel again, so nothing is shown until a
		// row is clicked.
		SetInfo();
		//默认选项显示
		ActiveItem(0,0);
		//默认内容层是不显示的
		SetContentActive(false);
	}

	#region 组件
    /// <summary>
    /// 由Init()自动调用
    /// </summary>
    protected override void SetComponents(Transform father)
	{
       
	    //容器
		Transform tmp=father.Find (pathContent);
		if(tmp!=null)
		{
			content=tmp.gameObject;
		}
		//三个容器Middle概貌,Content详图,Left选项
		middleTrans=father.Find(pathMiddle);
		leftTrans=father.Find(pathLeft);
		
		//上下按键
		m_slider = leftTrans.FindChild ("ScrollList/Slider").GetComponent<UISlider>();
		m_top = leftTrans.FindChild ("top").GetComponent<UIButton>();
		if(m_top != null)
			m_top.AddInputDelegate(OnCallTop);
		m_down = leftTrans.FindChild ("down").GetComponent<UIButton>();
		if(m_down != null)
			m_down.AddInputDelegate(OnCallBootom);
		//概貌显示content
		tmp=father.Find(pathScrollList);
		if(tmp!=null)
		{
			scrollList=tmp.GetComponent<UIScrollList>();
		}
		tmp=father.Find(pathDes);
		if(tmp!=null)
		{
			description=tmp.GetComponent<SpriteText>();
		}
		tmp=father.Find(pathTitle);
		if(tmp!=null)
		{
			title=tmp.GetComponent<SpriteText>();
		}
		tmp=father.Find(pathRoleRender);
		if(tmp!=null)
		{
			roleRender=tmp.GetComponent<MeshRenderer>();
		}
		//可选项option
		for(int i=0;i<OPTION_COUNT;i++)
		{
			tmp=father.Find(pathOption[i]);
			if(tmp!=null)
			{
				optionBtn[i]=tmp.GetComponent<UIRadioBtn>();
			}
			// Only option buttons that were found get a handler, registered under their optionKey,
			// which is the key OnChildEZMessage matches.
			if(optionBtn[i]!=null)
			{
				//添加消息响应函数
				EventEZMsg msg=RegisterChildEZMsg(GUI_TYPE.UICMD_NONE,optionKey[i]);
				optionBtn[i].AddInputDelegate(msg.OnCallBackMethod);
			}
		}
		//成就achievement
		tmp=father.Find(pathAchTitle);
		if(tmp!=null)
		{
			achTitle=tmp.GetComponent<SpriteText>();
		}
		for(int i=0;i<LINK_COUNT;i++)
		{
			tmp=father.Find(pathAchBtn[i]);
			if(tmp!=null)
			{
				achBtn[i]=tmp.GetComponent<UIButton>();
			}
			if(achBtn[i]!=null)
			{
				//添加消息响应函数
				EventEZMsg msg=RegisterChildEZMsg(GUI_TYPE.UICMD_NONE,linkKey[i]);
				achBtn[i].AddInputDelegate(msg.OnCallBackMethod);
			}
		}
	}
	/// <summary>
	/// Scrolls up by lowering Value. On PRESS both the case and the check below subtract, so one
	/// press moves the slider 0.01, for example from 0.50 to 0.49. RELEASE, RELEASE_OFF, MOVE,
	/// MOVE_OFF and TAP clear m_bmove; any other event leaves it set, and while it is true each
	/// such event subtracts another 0.005.
	/// </summary>
	void OnCallTop(ref POINTER_INFO pt)
	{
		switch(pt.evt)
		{
		case POINTER_INFO.INPUT_EVENT.PRESS:
			m_bmove = true;
			m_slider.Value = m_slider.Value - 0.005f;
			break;
		case POINTER_INFO.INPUT_EVENT.RELEASE:
			m_bmove = false;
			break;
		case POINTER_INFO.INPUT_EVENT.RELEASE_OFF:
			m_bmove = false;
			break;
		case POINTER_INFO.INPUT_EVENT.MOVE:
			m_bmove = false;
			break;
		case POINTER_INFO.INPUT_EVENT.MOVE_OFF:
			m_bmove = false;
			break;
		case POINTER_INFO.INPUT_EVENT.TAP:
			m_bmove = false;
			break;
		}
		if(m_bmove)
		{
			m_slider.Value = m_slider.Value - 0.005f;
		}
	}
	/// <summary>
	/// Mirrors OnCallTop but raises Value, so one press moves 0.50 to 0.51.
	/// </summary>
	void OnCallBootom(ref POINTER_INFO pt)
	{
		switch(pt.evt)
		{
		case POINTER_INFO.INPUT_EVENT.PRESS:
			m_bmove = true;
			m_slider.Value = m_slider.Value+0.005f;
			break;
		case POINTER_INFO.INPUT_EVENT.RELEASE:
			m_bmove = false;
			break;
		case POINTER_INFO.INPUT_EVENT.RELEASE_OFF:
			m_bmove = false;
			break;
		case POINTER_INFO.INPUT_EVENT.MOVE:
			m_bmove = false;
			break;
		case POINTER_INFO.INPUT_EVENT.MOVE_OFF:
			m_bmove = false;
			break;
		case POINTER_INFO.INPUT_EVENT.TAP:
			m_bmove = false;
			break;
		}
		if(m_bmove)
		{
			m_slider.Value = m_slider.Value+0.005f;
		}
	}
	//更正位置
	public override void CorrectPos()
	{
		//所有层自适应屏幕位置
		if(uiObject!=null)
		{
			// Replaces the UILAYER_ESC position set in Init with the child-plane layer.
			uiObject.transform.position=Position(GUI_LAYER.UILAYER_ESC_CHILDPLANE,GUI_POS.UIPOS_MIDDLE,0,0);																
			//左
			UIButton temp=leftTrans.GetComponent<UIButton>();
			// The left panel is anchored using its own UIButton width and height, then shifted 7.5
			// units to the right.
			leftTrans.position=Position(GUI_LAYER.UILAYER_ESC_CHILDPLANE,GUI_POS.UIPOS_LEFT,temp.width,temp.height);
			leftTrans.position = new Vector3(leftTrans.position.x + 7.5f,leftTrans.position.y,leftTrans.position.z);
			//中
			middleTrans.position=Position(GUI_LAYER.UILAYER_ESC_CHILDPLANE,GUI_POS.UIPOS_MIDDLE,0,0);
		}
	}
	#endregion
	#region 可选项显示
	//mask:切换选项,默认显示该项的第一个条目	
	protected override void ChangeOption(int index)
	{
		// Out-of-range indices are clamped; for example 7 becomes 3, the treasure category.
		index=Mathf.Clamp(index,0,OPTION_COUNT-1);
		//设置层
		SetList(index);
		//记录当前选项
		currentOption=index;
		// Rows are reused across categories and SetList already reset them to NORMAL, so the old
		// index has nothing left to un-highlight.
		lastItemIndex=-1;//目的是为了解决第一个条目不显示内容
	}
	//选项被选中
	public override void ActiveOption(int index)
	{
		index=Mathf.Clamp(index,0,OPTION_COUNT-1);
		if(optionBtn[index]!=null)
		{
			// Setting Value checks the radio button; ChangeOption runs only when the button
			// exists, so a missing button leaves the list unchanged.
			optionBtn[index].Value=true;
			ChangeOption(index);
		}
	}
	//content层
	protected override void SetContent(int option, int index)
	{
		// Row i of the scroll list shows entry i of the category. An index past the end hides the
		// content panel, and an option outside 0..3 does nothing.
		switch(option)
		{
		case 0:
			if(index<district.Count){
				SetContent(district[index]);
			}
			else{
				SetContentActive(false);
			}
			break;
		case 1:
			if(index<food.Count){
				SetContent(food[index]);
			}
			else{
				SetContentActive(false);
			}
			break;
		case 2:
			if(index<culture.Count){
				SetContent(culture[index]);
			}
			else{
				SetContentActive(false);
			}
			break;
		case 3:
			if(index<treasure.Count){
				SetContent(treasure[index]);
			}
			else{
				SetContentActive(false);
			}
			break;
		}
	}
	//设置内容
	protected override void SetContent(int id)
	{
		CultureData.Data data=Singleton<CultureData>.GetInstance().GetData(id);
		if(data==null){
			SetContentActive(false);
			return;
		}
		//描述
		description.Text=data.Description;
		//标题
		title.Text=data.Name;
		//更新宝物的图片
		Texture2D bgTex=ResourceLoader.Load(data.ImagePath,typeof(Texture2D)) as Texture2D;
		// A missing image disables the renderer, so the previous entry's texture is not left
		// showing.
		if(bgTex!=null)
		{
			roleRender.enabled=true;
			roleRender.material.mainTexture=bgTex;
		}
		else
		{
			roleRender.enabled=false;
		}
		currentID=id;
		SetContentActive(true);
		// Viewing an entry marks its data active, so the next SetInfo puts it in the first group
		// and SetList hides its mark.
		data.Active=true;
		SetAch(data.AchievementID);
	}
	#endregion
	
	#region 列表显示
	//对单个项目的响应入口
	//mask:规定最上层的title,所以需要消息传入,以减轻代码量
	//选项与条目均以0开始
	public override void ActiveItem(int option,int index)
	{
		// ActiveOption rebuilds the list before SetContent and ActiveListItem read it.
		option=Mathf.Clamp(option,0,OPTION_COUNT-1);
		ActiveOption(option);
		SetContent(option,index);
		ActiveListItem(index);
	}
	//mask:确定当前正确的容器位置索引
	private void ActiveListItem(int index)
	{
		// An index past the end of the rebuilt list leaves lastItemIndex unchanged.
		if(index>=scrollList.Count)
		{
			return;
		}
		// The new row is highlighted before the old one is reset, and the old index is used only
		// if it still lies within the list.
		SetContainerActive(index,true);
		if(lastItemIndex>=0 && lastItemIndex<scrollList.Count)
		{
			SetContainerActive(lastItemIndex,false);
		}
		lastItemIndex=index;
	}
	protected override void SetContainerActive(int index,bool active)
	{
		if(scrollList.Count==0)
		{
			return;
		}
		// Each row is expected to be a UIListItemContainer with Back and Mark elements, as built
		// from the list item prefab.
		UIListItemContainer container=scrollList.GetItem(index) as UIListItemContainer;
		UIButton back=container.GetElement(pathItemBack) as UIButton;
		UIButton mark=container.GetElement(pathItemMark) as UIButton;
		//active状态为true时为激活状态
		if(active){
			// A disabled Back marks the selected row, and the mark is made transparent because
			// viewing the entry made it active. Resetting only restores Back, so the mark stays
			// hidden.
			back.SetControlState(UIButton.CONTROL_STATE.DISABLED);
			Color color=mark.Color;
			color.a=0;
			mark.Color=color;
		}
		else{
			back.SetControlState(UIButton.CONTROL_STATE.NORMAL);
		}
	}
	#endregion
	
	//设置当前选项的目录
	protected override void SetList(int index)
	{
		//选出当前列表
		List<int> list=new List<int>();
		// An index outside 0..3 keeps the new empty list, which clears the scroll list below.
		switch(index)
		{
		case 0:
			list=district;
			break;
		case 1:
			list=food;
			break;
		case 2:
			list=culture;
			break;
		case 3:
			list=treasure;
			break;
		}
		
		if(scrollList==null)
		{
			return;
		}
		
            if (list == null || list.Count == 0)
            {
                scrollList.ClearList(true);
                return;
            }
            //超过的剔除掉 
            if (scrollList.Count > list.Count)
            {
                // Surplus rows are removed from the end; for example 8 rows for 5 entries removes
                // rows 7, 6 and 5.
                int number = scrollList.Count - list.Count;
                for (int i = 0; i < number; i++)
                {
                    scrollList.RemoveItem(scrollList.Count - 1, true);
                }
            }
            // Rows below maxCount are reused in place, and higher indices are cloned from
            // listItemPre.
            int maxCount = scrollList.Count;
            for (int i = 0; i < list.Count; i++)
            {
                CultureData.Data data = Singleton<CultureData>.GetInstance().GetData(list[i]);
                if (data == null)
                {
                    continue;
                }

                if (i >= maxCount)
                {
                    if (listItemPre == null)
                    {
                        return;
                    }
                    GameObject copyItem = Instantiate(listItemPre) as GameObject;
                    SetItemContent(copyItem, i.ToString(), data.Name, data.Active);
                    scrollList.AddItem(copyItem);
                }
                else
                {
                    GameObject container = scrollList.GetItem(i).gameObject;
                    SetItemContent(container, i.ToString(), data.Name, data.Active);
                }
            }
        // The slider knob is hidden when the row count is below viewableArea.y, and shown
        // otherwise.
        if (scrollList.items.Count < scrollList.viewableArea.y)
        {
            scrollList.slider.knob.transform.active = false;
        }
        else
        {
            scrollList.slider.knob.transform.active = true;
        }
	}

	//由于待显示的数据为集合,所以可选项显不显示非常麻烦.只能逐个显示,能显示一个就显示一个
	private void SetItemContent(GameObject container,string key,string text,bool active)
	{
		if(container==null){
			return;
		}
		UIListItemContainer listItem=container.GetComponent<UIListItemContainer>();
		if(listItem==null){
			return;
		}
		//设置Back元素
		UIButton tmp=listItem.GetElement(pathItemBack) as UIButton;
		if(tmp!=null)
		{
			//为整个Item添加消息函数
			tmp.SetControlState(UIButton.CONTROL_STATE.NORMAL);
			tmp.Text=text;
			EventEZMsg msg=RegisterChildEZMsg(GUI_TYPE.UICMD_NONE,key);
			// SetInputDelegate replaces the previous handler, so a reused row answers only to its
			// new index key.
			tmp.SetInputDelegate(msg.OnCallBackMethod);
		}
		//设置Mark元素
		tmp=listItem.GetElement(pathItemMark) as UIButton;
		if(tmp!=null)
		{
			// The mark is transparent for active entries and opaque for inactive ones.
			if(active){
				Color color=tmp.Color;
				color.a=0;
				tmp.Color=color;
			}
			else{
				Color color=tmp.Color;
				color.a=1;
				tmp.Color=color;
			}
		}
	}
	private void SetContentActive(bool active)
	{
		if(content==null)
		{
			return;
		}
		// Recursive activation is skipped when the panel is already in the requested state.
		if(content.active!=active)
		{
			content.SetActiveRecursively(active);
		}
	}
	//设置成就
	private void SetAch(int[] id)
	{
		// A null array hides the achievement area and stops. An empty array also hides it, then
		// only resets linkId.
		if(id==null || id.Length==0)
		{
			SetAchActive(false);
			if(id==null)
			{
				return;
			}
		}
		SetAchActive(false);
		for(int i=0;i<LINK_COUNT;i++)
		{
			linkId[i]=-1;
		}
		int number=0;
		// Slots follow array positions. Only the first LINK_COUNT ids are used, and an id without
		// data leaves its slot hidden with linkId -1; for example, ids [4, 99, 6] with no data for
		// 99 show buttons 0 and 2.
		for(int i=0;i<id.Length;i++ )
		{
			if(i<LINK_COUNT){
				AchievementData.AchData data=Singleton<AchievementData>.GetInstance().GetAchData(id[i]);
				if(data!=null)
				{
					achBtn[i].Hide(false);
					achBtn[i].Text=data.Name;
					linkId[i]=id[i];
					number++;
				}
			}
		}
		// The achievement title appears only when at least one link is valid.
		if(number>0)
		{
			achTitle.Hide(false);
			//将多余的隐藏
			for(int i=0;i<LINK_COUNT;i++)
			{
				achBtn[i].Hide(linkId[i]<0);
			}
		}
	}
	//活动成就
	void SetAchActive(bool active)
	{
		//hide为反值
		bool nactive=!active;
		//成就标题
		achTitle.Hide(nactive);
		//忽略LINK_COUNT为3这个值
		foreach(UIButton button in achBtn)
		{
			button.Hide(nactive);
		}
	}
	public override void Show()
	{
        base.Show();
        // Recursive activation runs only when the panel is hidden. It also turns on the content
        // panel, so an empty list hides that panel again.
        if (!uiObject.active)
        {
            uiObject.SetActiveRecursively(true);
            if (scrollList.Count == 0)
            {
                //如果条目为空的时候进行隐藏
                SetContentActive(false);
            }
        }
        //修改字号
        if (Singleton<EZGUIManager>.GetInstance().GetGUI("SystemPlane") != null)
        {
            // Passes the panel root and size 19 to SystemPlane.ResetText, but only when a GUI
            // named SystemPlane is found.
            Singleton<EZGUIManager>.GetInstance().GetGUI<SystemPlane>().ResetText(uiObject.transform, 19);
        }
        // The knob rule is applied again here because recursive activation also turns the knob
        // back on.
        if (scrollList.items.Count < scrollList.viewableArea.y)
        {
            scrollList.slider.knob.transform.active = false;
        }
        else
        {
            scrollList.slider.knob.transform.active = true;
        }
	}
	public override void Hide()
	{
        base.Hide();
        // Only an active panel is deactivated and triggers the asset unload, so repeated Hide
        // calls do not unload again.
        if (uiObject.active)
        {
            uiObject.SetActiveRecursively(false);
            //卸载图片资源
            ResourceLoader.UnloadUnusedAssets();
        }
	}
}
