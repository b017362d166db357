/*
 * Builds a pop-up menu on the attached UIScrollList. CreateMenu must succeed first, because it
 * stores the item prefab, the tap callback and the UI camera. After that, AddMenuItem and
 * RemoveMenu edit a dictionary of entries keyed by index. ShowMenu rebuilds the list items from
 * that dictionary only when _bIsLastDestroy says the previous items were cleared. It wires each
 * item's input to a MenuMsg that forwards the pointer event with the entry's index, name and data,
 * and it places the menu at the mouse position. CloseMenu hides the list and either empties
 * everything or keeps the entries for the next ShowMenu.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Called by OnCallBackMethod for every event it receives, with no filtering by event type, so
/// handlers must check ptr.evt themselves.
/// </summary>
public delegate void OnMenuMsgDelegate(POINTER_INFO ptr, int index, string name, object data);

[AddComponentMenu("EZ GUI/Controls/UIPopMenu")]
[RequireComponent(typeof(UIScrollList))]
public class UIPopMenu : MonoBehaviour
{
    /// <summary>
    /// Entry definition kept in MenuInfos until ShowMenu turns it into a list item.
    /// </summary>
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
    /// Per-item binding created by AddItem; its OnCallBackMethod is registered as the item's input
    /// delegate so the entry's index, name and data travel with each event, and _ListObj lets
    /// RemoveMenu take the matching item out of the scroll list.
    /// </summary>
    public class MenuMsg
    {
        public int _Index;
        public string _Name;
        public object _Data;
        public IUIListObject _ListObj;
        public OnMenuMsgDelegate msgCall;
        public MenuMsg(int index, string name, object pData, IUIListObject uiObj)
        {
            _Index = index;
            _Name = name;
            _Data = pData;
            _ListObj = uiObj;
        }

        /// <summary>
        /// msgCall stays null when CreateMenu got no delegate, and events are then dropped.
        /// </summary>
        public void OnCallBackMethod(ref POINTER_INFO pt)
        {
            if (null != msgCall)
                msgCall(pt, _Index, _Name, _Data);
        }
    }

    private UIScrollList _uiScrollist;
    private GameObject _pItemChild;
    private OnMenuMsgDelegate _MenuMsg;

    public float _ZAxis_Pos = -0.1f;
    private Camera _uiCam;

    /// <summary>
    /// Set only at the end of a successful CreateMenu; IsInvalid blocks ShowMenu, CloseMenu and
    /// AddItem until then.
    /// </summary>
    private bool _bIsInited = false;
    private bool _bIsMultiline = false;
    /// <summary>
    /// True means the scroll list's items may not match MenuInfos and ShowMenu must rebuild them;
    /// AddMenuItem and CreateMenu set it, a destroying CloseMenu sets it, and a rebuild clears it.
    /// </summary>
    private bool _bIsLastDestroy = true;
    private bool _bIsDynamicLength = true;

    private List<MenuMsg> _MenuMsgs = new List<MenuMsg>();
    private Dictionary<int, MenuItemData> _MenuInfos = new Dictionary<int, MenuItemData>();

    /// <summary>
    /// Accumulated by AddItem along the list's orientation and compared with viewableArea after a
    /// rebuild.
    /// </summary>
    private float _fMenuWidth = 0f;
    private float _fMenuHeigt = 0f;

    public bool IsMultiline
    {
        get { return _bIsMultiline; }
        set { _bIsMultiline = value; }
    }

    public bool IsDynamicLength
    {
        get { return _bIsDynamicLength; }
        set { _bIsDynamicLength = value; }
    }

    public UIScrollList UiScrollist
    {
        get { return _uiScrollist; }
        set { _uiScrollist = value; }
    }

    public Dictionary<int, MenuItemData> MenuInfos
    {
        get { return _MenuInfos; }
        private set { _MenuInfos = value; }
    }

    /// <summary>
    /// Clears the init flag first, so a failed call leaves the menu invalid even after an earlier
    /// success; the prefab must carry a UIListItem with a spriteText, while a null delegate or
    /// missing camera only warns.
    /// </summary>
    public bool CreateMenu(GameObject uiItemChild, OnMenuMsgDelegate pMenuMsg)
    {
        _bIsInited = false;
        _bIsLastDestroy = true;

        if (null == uiItemChild)
        {
            Debug.LogError("UIPopMenu Error : InitRightMenu had invalid parameter!");
            return false;
        }

        _uiScrollist = GetComponent<UIScrollList>();
        _uiScrollist.alignment = UIScrollList.ALIGNMENT.CENTER;
        if (null == _uiScrollist)
        {
            Debug.LogError("UIPopMenu Error : uiScrollist gameObject is null!");
            return false;
        }

        if (null == uiItemChild.GetComponent<UIListItem>())
        {
            Debug.LogError("UIPopMenu Error : uiItemChild is no associated UIListItem Component!");
            return false;
        }

        if (null == uiItemChild.GetComponent<UIListItem>().spriteText)
        {
            Debug.LogError("UIPopMenu Error : uiItemChild is no associated SpriteText Object!");
            return false;
        }
        _pItemChild = uiItemChild;

        if (null == pMenuMsg)
            Debug.LogWarning("UIPopMenu Warning : UIPopMenu is no associated msg Delegate!");
        else
            _MenuMsg = pMenuMsg;

        // Found by hierarchy path; without it ShowMenu still shows the menu but leaves its
        // position unchanged.
        GameObject manager = GameObject.Find("UICamera/UICam");
        if (null != manager)
        {
            _uiCam = manager.GetComponent<Camera>();
            if (null == _uiCam)
                Debug.LogWarning("UIPopMenu Warning : UIPopMenu is no find Camera!");
        }
        else
            Debug.LogWarning("UIPopMenu Warning : UIPopMenu is no find Camera!");

        _bIsInited = true;
        return true;
    }

    public void AddMenuItem(int index, string menuname, object data)
    {
        // Duplicate indices are ignored, keeping the first name and data.
        if (_MenuInfos.ContainsKey(index))
            return;

        _MenuInfos.Add(index, new MenuItemData(index, menuname, data));
        // Forces the next ShowMenu to rebuild so the new entry appears.
        _bIsLastDestroy = true;
    }

    public void RemoveMenu(int index, bool bIsDestroy)
    {
        if (!_MenuInfos.ContainsKey(index))
            return;

        // A binding exists only if a rebuild has happened since the entry was added, so an entry
        // that was never shown is just dropped from the dictionary.
        MenuMsg menumsg = null;
        for (int i = 0; i < _MenuMsgs.Count; i++)
        {
            if (_MenuMsgs[i]._Index == index)
                menumsg = _MenuMsgs[i];
        }

        if (null != menumsg)
        {
            if (null != menumsg._ListObj)
                _uiScrollist.RemoveItem(menumsg._ListObj, bIsDestroy);

            _MenuMsgs.Remove(menumsg);
        }
        _MenuInfos.Remove(index);
    }

    public bool ShowMenu()
    {
        if (IsInvalid())
            return false;

        // Rebuild path: old items are cleared with destroy set, then one item is created per entry
        // in the dictionary's enumeration order.
        if (_bIsLastDestroy)
        {
            _uiScrollist.ClearList(_bIsLastDestroy);
            _MenuMsgs.Clear();

            _fMenuWidth = 0f;
            _fMenuHeigt = 0f;

            foreach (MenuItemData item in _MenuInfos.Values)
                AddItem(item);

            if (_uiScrollist.viewableArea.x < _fMenuWidth || _uiScrollist.viewableArea.y < _fMenuHeigt)
                Debug.LogWarning("UIPopMenu Warning : UIPopMenu viewableArea less than MenuSize!");

            _bIsLastDestroy = false;
        }

        // An empty menu is not activated; the return value tells the caller whether anything was
        // shown.
        if (_MenuInfos.Count > 0)
        {
            if (!_uiScrollist.gameObject.active)
                _uiScrollist.gameObject.SetActiveRecursively(true);

            // The mouse position becomes the menu's world position, with _ZAxis_Pos passed as the
            // depth to ScreenToWorldPoint.
            if (null != _uiCam)
                gameObject.transform.position = _uiCam.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, _ZAxis_Pos));
        }

        return _MenuInfos.Count > 0;
    }

    /// <summary>
    /// A destroying close empties the list and makes the next ShowMenu rebuild; a non-destroying
    /// close only hides the items, keeping the entries and bindings and any rebuild still due.
    /// </summary>
    public void CloseMenu(bool bIsDestroy)
    {
        if (IsInvalid())
            return;

        _uiScrollist.gameObject.SetActiveRecursively(false);
        if (bIsDestroy)
        {
            _MenuInfos.Clear();
            _MenuMsgs.Clear();
            _uiScrollist.ClearList(bIsDestroy);
        }
        _bIsLastDestroy = _bIsLastDestroy || bIsDestroy;
    }

    public bool IsInvalid()
    {
        if (!_bIsInited)
            return true;
        if (null == _uiScrollist || null == _pItemChild)
            return true;
        return false;
    }

    /// <summary>
    /// Horizontal lists add item widths and keep the last height; vertical lists add heights and
    /// keep the last width, e.g. three vertical 100x20 items give 100x60.
    /// </summary>
    private bool AddItem(MenuItemData menuitem)
    {
        if (IsInvalid())
            return false;

        IUIListObject item = _uiScrollist.CreateItem(_pItemChild, menuitem._Name);
        item.gameObject.name = menuitem._Name;

        UIListItem uiItem = item.gameObject.GetComponent<UIListItem>();
        if (null != uiItem)
        {
            if(_uiScrollist.orientation == UIScrollList.ORIENTATION.HORIZONTAL)
            {
                _fMenuWidth += uiItem.width;
                _fMenuHeigt = uiItem.height;
            }
            else
            {
                _fMenuWidth = uiItem.width;
                _fMenuHeigt += uiItem.height;
            }

            MenuMsg menuMsg = new MenuMsg(menuitem._Index, menuitem._Name, menuitem._Data, item);
            if (null == _MenuMsg)
                menuMsg.msgCall = null;
            else
                menuMsg.msgCall = _MenuMsg;
            // The binding is kept in _MenuMsgs so RemoveMenu can find this item by index.
            uiItem.AddInputDelegate(menuMsg.OnCallBackMethod);
            _MenuMsgs.Add(menuMsg);

            if (null != uiItem.spriteText)
            {
                uiItem.spriteText.multiline = _bIsMultiline;
                uiItem.spriteText.dynamicLength = _bIsDynamicLength;
                uiItem.spriteText.Text = menuitem._Name;
            }
        }
        return true;
    }

    public void Awake()
    {

    }

    void Update()
    {

    }
}
