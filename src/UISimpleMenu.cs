/*
 * Builds a pop-up menu of EZGUI buttons cloned from one prefab under an empty container object,
 * with a nine-grid background plane behind it. CreateMenu must succeed first, since ShowMenu and
 * CloseMenu do nothing while IsInvalid is true. Callers then register item data with AddMenuItem
 * and RemoveMenu, call ShowMenu to rebuild the buttons when the item set changed and reveal them,
 * and call SetPos to place the menu and its background. Buttons and their message records are
 * pooled by slot position and reused across rebuilds, so a button's slot, not the caller's item
 * index, ties it to its callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 菜单服务类
/// 此类需要需要使用者新建一个菜单itemPrefab，并挂接UIButton与SpriteText，然后在Resources目录下转为预置模型
/// 然数据clone出menuitem，实现细节根本是如何隐藏或显示menuitem
/// </summary>
public class UISimpleMenu
{
    /// <summary>
    /// Resource path of the item prefab, stored by CreateMenu only after its checks pass; AddItem
    /// loads it again each time it needs a new button.
    /// </summary>
    private string _Itemprefb = null;
    /// <summary>
    /// Empty container that parents every item button; its position is the menu's anchor for
    /// Position, SetPos and ContainsPos.
    /// </summary>
    private GameObject _MenuObject = null;

    //--------------menu属性------------------------
    //方向
    public MENUORIENTATION _Dir = MENUORIENTATION.VERTICAL;

    /// <summary>
    /// Chooses the layout axis read by AddItem and Show: HORIZONTAL adds button widths along x,
    /// VERTICAL stacks button heights downward along y.
    /// </summary>
    public enum MENUORIENTATION
    {
        HORIZONTAL,
        VERTICAL,
    }

    //menuitem之间的距离偏移量
    //3d 距离
    public float _ZAxis_Pos = 0.3f;
    //消息派发delegate
    private OnMenuMsgDelegate _MenuMsg = null;

    //uicamera
    private Camera _uiCam = null;

    // 是否init
    private bool _bIsInited = false;
    	
    //是否支持scrollrect多行文本  由于SPRITETEXT组造成换行误差，暂时都使用单行文本
    private bool _bIsMultiline = false;

    /// <summary>
    /// Menu size as last laid out: for VERTICAL the width is the last button's width and the height
    /// is the sum of heights, and for HORIZONTAL the reverse; ShowMenu and Show both reset and
    /// recompute it.
    /// </summary>
    private float _fMenuWidth = 0.0f;
    private float _fMenuHeigt = 0.0f;
    /// <summary>
    /// Dirty flag: when true, the next ShowMenu rebuilds every slot from _MenuInfos; adding,
    /// removing or destroying items sets it.
    /// </summary>
    private bool _bIsLastDestroy = true;
    //是否能够动态变更textbar？
    private bool _bIsDynamicLength = true;
    /// <summary>
    /// True only between a ShowMenu that found items and the next CloseMenu; CloseMenu returns
    /// early while it is false.
    /// </summary>
    private bool _IsRender = false;

    /// <summary>
    /// Message records kept in step with _UIMenuItems by slot, so _MenuMsgs[i] carries the callback
    /// for _UIMenuItems[i].
    /// </summary>
    private List<MenuMsg> _MenuMsgs = new List<MenuMsg>();
    /// <summary>
    /// Item data keyed by the caller's index; AddMenuItem ignores a key that already exists.
    /// </summary>
    private Dictionary<int, MenuItemData> _MenuInfos = new Dictionary<int, MenuItemData>();
    /// <summary>
    /// Zero-based slot of the last item laid out, not a count; Show lays out slots 0 through this
    /// value inclusive.
    /// </summary>
    private int showitemcnt = 0;
    /// <summary>
    /// Pool of cloned buttons by slot; slots beyond the current item count are kept but hidden by
    /// Show.
    /// </summary>
    private List<UIButton> _UIMenuItems = new List<UIButton>();
    /// <summary>
    /// Half the height of the first button, added back to every vertical y so the first button's
    /// centre sits half a button below the anchor.
    /// </summary>
    private float firtButHeight = 0.0f;
    /// <summary>
    /// Background plane made by ShowBack; ShowMenu and CloseMenu destroy it, so a fresh one exists
    /// only after SetPos.
    /// </summary>
    private GameObject _backPlane = null;


    #region MenuMsgData
    public class MenuItemData
    {
        public string _Name;
        public int _Index;
        public object _Data;

        public MenuItemData(int index, string name, object pData)
        {
            _Index = index;
            _Name = name;
            _Data = pData;
        }
    }

    /// <summary>
    /// Binds one pooled button to the item currently in its slot; AddItem rewrites every field when
    /// a slot is reused.
    /// </summary>
    public class MenuMsg
    {
        public int _Index;
        public string _Name;
        public object _Data;


        public UIButton _UIObj;
        public OnMenuMsgDelegate msgCall;
        /// <summary>
        /// Set by RemoveMenu when the button is kept, silencing the callback until AddItem reuses
        /// the record and clears it.
        /// </summary>
        public bool _Stop = false;

        public MenuMsg(int index, string name, object pData, UIButton uiObj)
        {
            _Index = index;
            _Name = name;
            _Data = pData;
            _UIObj = uiObj;
        }

        /// <summary>
        /// Handler registered on the button; it forwards the pointer info with this record's
        /// current index, name and data, so reused slots report the new item.
        /// </summary>
        public void OnCallBackMethod(ref POINTER_INFO pt)
        {
            if (!_Stop && msgCall != null)
                msgCall(pt, this._Index, this._Name, this._Data);
        }
    }
    #endregion

    #region Property

    public bool IsMultiline
    {
        set
        {
            _bIsMultiline = value;
        }
        get
        {
            return _bIsMultiline;
        }
    }

    public bool IsDynamicLength
    {
        set
        {
            _bIsDynamicLength = value;
        }
        get
        {
            return _bIsDynamicLength;
        }
    }

    public Dictionary<int,MenuItemData> MenuInfos
    {
        get { return _MenuInfos; }
        private set { _MenuInfos = value; }
    }

    public bool IsRender
    {
        get { return _IsRender; }
    }

	public GameObject  MenuObject
	{ get{return _MenuObject; } set{_MenuObject = value;}}

    /// <summary>
    /// Hands out the live list itself, so callers see and can alter the records AddItem reuses.
    /// </summary>
    public List<MenuMsg> MenuButtonMsg
    { get { return _MenuMsgs; } }

    //position
    public Vector3 Position
    {
        get
        {
            // Without a container the menu reports the origin, which ContainsPos then uses as the
            // anchor.
            if (_MenuObject == null)
                return Vector3.zero;

            return _MenuObject.transform.position;
        }
    }

    //width
    public float width
    {
        get { return _fMenuWidth; }
    }

    //height
    public float height
    {
        get { return _fMenuHeigt; }
    }
    #endregion

    //创建菜单对象，并配置菜单显示item条件
    public bool CreateMenu(string name, Transform transParent, string menuitemprefb, OnMenuMsgDelegate pMenuMsg)
    {
        // Cleared first so any early return leaves the menu invalid; the dirty flag forces a full
        // build on the first ShowMenu.
        _bIsInited = false;
        _bIsLastDestroy = true;

        if (transParent == null)
            return false;

        // Loaded here only to check for a UIButton with a SpriteText; AddItem loads and clones it
        // separately for each button.
        GameObject menuitem = (GameObject)ResourceLoader.Load(menuitemprefb, typeof(GameObject));
        if (menuitem == null)
        {
            Debug.LogError("UISimpleMenu Error : CreateMenu no find " + menuitemprefb);
            return false;
        }

        //menuitem 需要关联挂接UIButton脚本
        if (menuitem.GetComponent<UIButton>() == null)
        {
            Debug.LogError("UISimpleMenu Error : menuitem is no associated UIButton Component!");
            // The object returned by the loader is left to the loader.
            return false;
        }

        if (menuitem.GetComponent<UIButton>().spriteText == null)
        {
            Debug.LogError("UISimpleMenu Error : menuitem is no associated SpriteText Object!");
            return false;
        }

        _Itemprefb = menuitemprefb;

        //创建菜单保存的依托对象
        _MenuObject = new GameObject();
        if (_MenuObject == null)
            return false;


        _MenuObject.name = name;
        _MenuObject.tag = "EZGUI";
        // Layer 10 matches the layer AddItem gives each button and ShowBack gives the background.
        _MenuObject.layer = 10;
        _MenuObject.transform.parent = transParent;
        // This z, taken from the parent's y, is passed as the depth in every ScreenToViewportPoint
        // call during layout.
        _ZAxis_Pos = transParent.position.y - 0.15f;


        //消息派发代理
        if (pMenuMsg == null)
            Debug.LogWarning("UISimpleMenu Warning : UISimpleMenu is no associated msg Delegate!");
        else
            _MenuMsg = pMenuMsg;

        //寻找EZGUI使用的UI相机
        GameObject obj = GameObject.Find("UICamera/UICam");
        // A missing camera only warns: CreateMenu still succeeds, but AddItem and Show use _uiCam
        // for layout and SetPos does nothing without it.
        if (obj != null)
        {
            _uiCam = obj.GetComponent<Camera>();
            if (_uiCam == null)
                Debug.LogWarning("UISimpleMenu Warning : UISimpleMenu is no find Camera!");
        }

        else
        {
            Debug.LogWarning("UISimpleMenu Warning : UISimpleMenu is no find Camera!");
        }

        _bIsInited = true;

        return true;
    }

    //---- menu item接口-----
    public void AddMenuItem(int index, string menuname, object data)
    {
        // A duplicate index keeps the first entry's name and data.
        if (this._MenuInfos.ContainsKey(index))
            return;

        this._MenuInfos.Add(index, new MenuItemData(index, menuname, data));

        this._bIsLastDestroy = true;
    }

    public void RemoveMenu(int index, bool bIsDestroy)
    {
        if (!(this._MenuInfos.ContainsKey(index)))
            return;

        MenuMsg menumsg = null;
        // The loop does not stop at a match, so if several records share the index the last one is
        // chosen.
        for (int i = 0; i < this._MenuMsgs.Count; i++)
        {
            if (_MenuMsgs[i]._Index == index)
            {
                menumsg = _MenuMsgs[i];
            }
        }

        //set menumsg's state is stop.
        if (menumsg != null)
        {
            // With bIsDestroy the button and its record are destroyed and dropped from both pools;
            // otherwise the record is only stopped and the button stays in its slot.
            if (menumsg._UIObj != null && bIsDestroy)
            {
                if (this._UIMenuItems.Contains(menumsg._UIObj))
                {
                    this._UIMenuItems.Remove(menumsg._UIObj);

                    GameObject.DestroyImmediate(menumsg._UIObj.gameObject, true);
                }

                this._MenuMsgs.Remove(menumsg);
            }

            else
            {
                menumsg._Stop = true;
            }

        }

        this._MenuInfos.Remove(index);

        // Forces ShowMenu to rebuild, which moves every later item down one slot.
        this._bIsLastDestroy = true;
    }

    //菜单显示接口
    public bool ShowMenu()
    {
        if (IsInvalid())
            return false;


        //destrory old _backPlane
        if (_backPlane != null)
        {
            // The old background is always dropped here; SetPos must be called again to draw a new
            // one.
            GameObject.DestroyImmediate(_backPlane.gameObject);
        }

        //定制化菜单
        if (this._bIsLastDestroy)
        {
            // Rebuild: each item, in the dictionary's enumeration order, gets slot 0, 1, 2 and so
            // on, reusing a pooled button when that slot exists.
            _fMenuWidth = 0.0f;
            _fMenuHeigt = 0.0f;
            int order = 0;
            foreach(MenuItemData iterator in this._MenuInfos.Values)
            {
                this.AddItem(iterator, order);
                order++;
            }
            _bIsLastDestroy = false;
        }

        //显示菜单
        if (this._MenuInfos.Count > 0)  
            this.Show();

        // An empty item set leaves the menu unrendered and skips Show, so a stale layout is never
        // revealed.
        _IsRender = (this._MenuInfos.Count > 0);
        

        return _IsRender;
    }

    public void ShowBack(float width, float height, int count, Transform trans, string path, Vector3 pos)
    {
        // The plane is 0.5 larger than the menu in each direction; for width 4, height 3 and pos
        // (10,5,0) it is 4.5 by 3.5 and placed at (7.75, 1.75, 0.1).
        _backPlane = NineGridsMesh.CreateNineGridsEx(width + 0.5f, height + 0.5f, trans, path, 1, 1);
        _backPlane.layer = 10;

        _backPlane.transform.position = new Vector3(pos.x - width / 2 - 0.25f, pos.y - height - 0.25f, pos.z + 0.1f);
    }

    //关闭当前菜单对象
    public void CloseMenu(bool bIsDestroy = false)
    {
        if (!IsRender)
        {
            return;
        }

        if (IsInvalid())
            return;

        // Hides the container and with it all buttons; the pools survive unless bIsDestroy is set.
        _MenuObject.SetActiveRecursively(false);

        //destrory old _backPlane
        if (_backPlane != null)
        {
            GameObject.DestroyImmediate(_backPlane.gameObject);
        }

        // Destroying clears data, records and buttons together, so the three lists stay the same
        // length (all empty).
        if (bIsDestroy)
        {
            _MenuInfos.Clear();
            _MenuMsgs.Clear();

            for (int i = 0; i < _UIMenuItems.Count; i++)
            {
                UIButton button = _UIMenuItems[i];
                if (button != null)
                {
                    GameObject.DestroyImmediate(button.gameObject);

                }
            }
            _UIMenuItems.Clear();


        }
        // A plain close keeps any pending rebuild, and a destroying close always requests one.
        this._bIsLastDestroy = this._bIsLastDestroy || bIsDestroy;
        _IsRender = false;
    }

    public bool IsInvalid()
    {

        if (!_bIsInited)
            return true;

        if (_MenuObject == null)
            return true;

        return false;
    }

    /// <summary>
    /// Fills slot order with the given item: reuses or clones a button, lays it out, attaches a
    /// message record and sets its text, returning false only when invalid or the prefab cannot be
    /// loaded.
    /// </summary>
    private bool AddItem(MenuItemData menuitem, int order)
    {
        if (IsInvalid())
            return false;

        GameObject obj = null;
        UIButton button = null;
        bool bInstanceNew = false;
        //1.生成菜单item
        if (this._UIMenuItems.Count <= 0 || order >= _UIMenuItems.Count)
        {
            // Reached when the slot lies past the end of the pool, so a new button is cloned and
            // appended at step 4.
            obj = ResourceLoader.Load(this._Itemprefb, typeof(GameObject)) as GameObject;
            if (obj == null)
            {
                Debug.LogError("UISimpleMenu Error : CreateMenu no find " + this._Itemprefb);
                return false;
            }

            //实体化菜单模型
            obj = GameObject.Instantiate(obj) as GameObject;
            obj.tag = "EZGUI";
            obj.layer = 10;

            button = obj.GetComponent<UIButton>();
            if (button == null)
            {
                Debug.LogError("UISimpleMenu Error : menuitem is no associated UIButton Component!");
                GameObject.DestroyImmediate(obj);
                return false;
            }

            bInstanceNew = true;
        }

        else
        {
            // Reused button: its old text, record and position are all overwritten below.
            button = _UIMenuItems[order];
            obj = button.gameObject;
        }
				
		button.name = menuitem._Name;
				

        obj.transform.parent = this._MenuObject.transform;
		
				
        //自动排序并修改其位置坐标
        if (this._Dir == MENUORIENTATION.HORIZONTAL)
        {
            //calc menu width and height,3d world default width.
            _fMenuWidth += button.width;
            _fMenuHeigt = button.height;


            // 世界坐标展开为以相机为基准的view坐标，不能直接在内部叠加世界坐标差。
            // menu中的attributebar和skill以竖直对齐
            Vector3 screenpos = _uiCam.ScreenToViewportPoint(new Vector3(_fMenuWidth, _fMenuHeigt, this._ZAxis_Pos));
            // This is a world position and only provisional; Show later overwrites it with a local
            // position for every visible slot.
            button.transform.position = new Vector3(_fMenuWidth, screenpos.y, screenpos.z);
		}
		else
		{
            _fMenuWidth = button.width;
            _fMenuHeigt += button.height;
            if (order == 0)
            {
                // Only slot 0 sets the half-height offset, so the first button's size fixes the
                // vertical anchor for all.
                firtButHeight = button.height * 0.5f;
            }

            Vector3 screenpos = _uiCam.ScreenToViewportPoint(new Vector3(_fMenuWidth, _fMenuHeigt, this._ZAxis_Pos));
            button.transform.position = new Vector3(screenpos.x, -_fMenuHeigt + firtButHeight, screenpos.z);
		}
				
		//2. addMsg
        MenuMsg msgdata = null;
        bool bInstanceMsg = false;
        if (this._MenuMsgs.Count <= 0 || order >= _MenuMsgs.Count)
        {
            // A new record is made when the slot has none yet; otherwise the existing record is
            // reset and reused.
            msgdata = new MenuMsg(menuitem._Index, menuitem._Name, menuitem._Data, button);
            bInstanceMsg = true;
        }

        else
        {
            msgdata = this._MenuMsgs[order];
            msgdata._Index = menuitem._Index;
            msgdata._Name = menuitem._Name;
            msgdata._Data = menuitem._Data;
            msgdata._UIObj = button;
            msgdata._Stop = false;
            msgdata.msgCall = null;
        }

        if (_MenuMsg == null)
            msgdata.msgCall = null;
        else
            msgdata.msgCall = _MenuMsg;

        //UI关联消息回调接口
        button.RemoveInputDelegate(msgdata.OnCallBackMethod);
        // The removal just before this keeps a reused button from holding this record's handler
        // twice.
        button.AddInputDelegate(msgdata.OnCallBackMethod);
        if (bInstanceMsg)
        {
            this._MenuMsgs.Add(msgdata);
        }

        //3.updateItemstyle
        if (button.spriteText != null)
        {
            // Text style follows the menu's current IsMultiline and IsDynamicLength, so changes
            // apply on the next rebuild.
            button.spriteText.multiline = this._bIsMultiline;
            button.spriteText.dynamicLength = this._bIsDynamicLength;
            button.spriteText.Text = menuitem._Name;
        }

        //4.add to buffer
        if (bInstanceNew)
        {
            this._UIMenuItems.Add(button);
        }

        // Records the slot just filled; after a rebuild it is the last slot, one less than the
        // item count.
        this.showitemcnt = order;
        return true;
    }

    private void Show()
    {
        // Bails out when showitemcnt points past the pool.
        if ((null == this._UIMenuItems) || this.showitemcnt > this._UIMenuItems.Count)
        {
            return;
        }

        this._MenuObject.SetActiveRecursively(true);
        //设置menu下的item可见状态为false

        for (int i = 0; i < this._UIMenuItems.Count; i++)
        {
            // Every pooled button is hidden first, so slots beyond the current items stay hidden.
            this._UIMenuItems[i].gameObject.SetActiveRecursively(false);
        }

        //设置可见状态，并设置偏移位置
        _fMenuWidth = 0.0f;
        _fMenuHeigt = 0.0f;

        // Vertical example with three buttons of height 1: the running height becomes 1, 2, 3 and
        // the local y values are -0.5, -1.5 and -2.5, ending with a menu height of 3.
        for (int i = 0; i <= showitemcnt; i++)
        {
            UIButton button = _UIMenuItems[i];
            if (this._Dir == MENUORIENTATION.HORIZONTAL)
            {
                _fMenuWidth += button.width;
                _fMenuHeigt = button.height;

                Vector3 screenpos = _uiCam.ScreenToViewportPoint(new Vector3(_fMenuWidth, _fMenuHeigt, this._ZAxis_Pos));
                button.transform.localPosition = new Vector3(_fMenuWidth, screenpos.y, screenpos.z);
            }

            else
            {
                _fMenuWidth = button.width;
                _fMenuHeigt += button.height;

                if (i == 0)
                {
                    this.firtButHeight = button.height * 0.5f;
                }

                Vector3 screenpos = _uiCam.ScreenToViewportPoint(new Vector3(_fMenuWidth, _fMenuHeigt, this._ZAxis_Pos));
                // Vertical items sit 0.5 closer in z than the converted depth.
                button.transform.localPosition = new Vector3(screenpos.x, -_fMenuHeigt + this.firtButHeight, screenpos.z - 0.5f);
            }


            button.gameObject.SetActiveRecursively(true);
        }
    }

    public void SetButtonContorlState(int index, UIButton.CONTROL_STATE controlState)
    {
        // The index is a pool slot, not the caller's item index; out-of-range values are ignored.
        if (index < 0 || index >= _UIMenuItems.Count)
            return;

        _UIMenuItems[index].SetControlState(controlState);
    }

    //设置菜单3dworld位置
    public void SetPos(Vector3 pos, float zOffset)
    {
        if (_uiCam != null)
        {
            //换算为以摄像机为基点的view的坐标量
            Vector3 viewPos = _uiCam.gameObject.transform.InverseTransformPoint(pos);

            //如果超过屏幕高度则显示为正常以父类为定点的高度。
            float height = _uiCam.orthographicSize;
            // If the menu is taller than the room below the point, it is raised by its own height;
            // e.g. orthographicSize 5, viewPos.y -3 leaves 2, so a menu 3 high is moved up 3.
            if (viewPos.y + height < _fMenuHeigt)
            {
                // The container is offset right by half the width because items hang from it and
                // ContainsPos treats its x as the menu's centre.
                _MenuObject.transform.position = new Vector3(pos.x + _fMenuWidth * 0.5f, pos.y + _fMenuHeigt, (pos.z + zOffset)); //默认表现为item y轴排列
            }

            else
            {
                _MenuObject.transform.position = new Vector3(pos.x + _fMenuWidth * 0.5f, pos.y, (pos.z + zOffset)); //默认表现为item y轴排列
            }


            //6.create pop back
            this.ShowBack(this._fMenuWidth, this._fMenuHeigt, this._MenuInfos.Count, Singleton<EZGUIManager>.GetInstance().ParentTrans, "EZGUI/Pop/Back", new Vector3(this._MenuObject.transform.position.x, this._MenuObject.transform.position.y, this._MenuObject.transform.position.z - 0.6f));
        }
    }

    public int GetButtonCount()
    {
        return _UIMenuItems.Count;
    }

    /// <summary>
    /// Determines whether ContainsPos the specified position isScreenPos.通过screenpos进行计算，而非当前相机坐标
    /// </summary>
    /// <param name="position">Position.</param>
    /// <param name="isScreenPos">If set to <c>true</c> is screen position.</param>
    public bool ContainsPos(Vector3 position, bool isScreenPos)
    {
        // Screen positions are converted to world space with the UI camera; other positions are
        // used as given.
        Vector3 HitppNew = position;

        if (isScreenPos)
        {
            // minimap处于固定显示位置，所有需要转换坐标
            HitppNew = _uiCam.ScreenToWorldPoint(position);
        }

        // The hit box is centred on the container in x and hangs down from it in y: for Position
        // (0,0), width 4 and height 3 it spans x from -2 to 2 and y from -3 to 0.
        float fLeft = Position.x - width * 0.5f;
        float fRight = Position.x + width * 0.5f;
        float fBottom = Position.y - height;
        float fTop = Position.y;

        // Edges count as inside.
        if (HitppNew.x <= fRight && HitppNew.x >= fLeft && HitppNew.y <= fTop && HitppNew.y >= fBottom)
        {
            return true;
        }

        return false;
    }

	public void Awake () 
	{
	}
			
	void Update () 
	{
                
    }
}
