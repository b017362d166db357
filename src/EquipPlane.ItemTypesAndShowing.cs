/*
 * Equipment panel logic: data types for item rows, tap handling for two equipment slots, turning
 * the preview model and scrolling the list, and opening and closing the panel. Show clears and
 * refills the lists, then UpdateTexture paints each slot from the current player's worn items and
 * stores the worn ids in the m_UIID_ fields that the slot callbacks act on. A tap on a slot shows
 * the item's info. A second tap on the same slot within fSpaceTimer either clears the slot and
 * calls OnListOperate, when OnListShow finds the item among the list rows, or takes the item off
 * through the player's wear operations. The turn and scroll handlers share the m_bRotate flag,
 * which is set on press and cleared on release or move-off. Hide reverses Show and stops rendering
 * the preview model.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System;

using MedicineImage = UpdateEvents.SetPanelTextureImage.EquipMedicineImage;

public partial class EquipPlane : GUIBase
{
    #region 对外公开属性
    /// <summary>
    /// Plain holder pairing a numeric id with a type name and a count; the constructor sets all
    /// three and the setters allow later change.
    /// </summary>
    public class EquipItemType
    {
        public EquipItemType(int id, string type, int cnt)
        {
            ID = id;
            TYPE_NAME = type;
            COUNT = cnt;
        }

        private int id;
        public int ID
        {
            get { return id; }
            set { id = value; }
        }

        private string TypeName;
        public string TYPE_NAME
        {
            get { return TypeName; }
            set { TypeName = value; }
        }

        private int Count;
        public int COUNT
        {
            get { return Count; }
            set { Count = value; }
        }
    }

    /// <summary>
    /// Data for one item row; OnListShow reads it back from each row's drag-drop Data and sets
    /// IS_USER, and the slot callbacks clear IS_USER after a take-off.
    /// </summary>
    public class EquipItemInfo
    {
        /// <summary>
        /// The constructor fills every field except COUNT, IS_ZHUFU and the three IS_SANFU flags,
        /// so a new instance has COUNT 0 and those four flags true until they are assigned.
        /// </summary>
        public EquipItemInfo(ulong id, string name, int typeID, string type, string ico, string bigIco, string att1, string att2, string addatt1, string addatt2, string addatt3, string addatt4, string desc, bool bUser, bool bTrash,bool is_new,string strFuText)
        {
            ID = id;
            NAME = name;	/** 道具名称 */
            TYPE_ID = typeID;	/** 类型id */
            TYPEDESC = type;
            ICOPATH = ico;
            BIGICOPATH = bigIco;
            ATTDESC1 = att1;
            ATTDESC2 = att2;
            ADDATTDESC1 = addatt1;
            ADDATTDESC2 = addatt2;
            ADDATTDESC3 = addatt3;
            ADDATTDESC4 = addatt4;
            EQUIPDESC = desc;
            IS_USER = bUser;
            IS_TRASH = bTrash;
            IS_NEW = is_new;
            FU_DESC = strFuText;
        }

        private ulong id;
        public ulong ID
        {
            get { return id; }
            set { id = value; }
        }

        private bool bIsUser;
        public bool IS_USER
        {
            get { return bIsUser; }
            set { bIsUser = value; }
        }

        private bool bIsNew;
        public bool IS_NEW
        {
            get { return bIsNew; }
            set { bIsNew = value; }
        }

        private bool bIsTrash;
        public bool IS_TRASH
        {
            get { return bIsTrash; }
            set { bIsTrash = value; }
        }

        private bool bIsZf = true;
        public bool IS_ZHUFU
        {
            get { return bIsZf; }
            set { bIsZf = value; }
        }

        private bool bIsSan1 = true;
        public bool IS_SANFU1
        {
            get { return bIsSan1; }
            set { bIsSan1 = value; }
        }

        private bool bIsSan2 = true;
        public bool IS_SANFU2
        {
            get { return bIsSan2; }
            set { bIsSan2 = value; }
        }

        private bool bIsSan3 = true;
        public bool IS_SANFU3
        {
            get { return bIsSan3; }
            set { bIsSan3 = value; }
        }

        private string ItemName;
        public string NAME
        {
            get { return ItemName; }
            set { ItemName = value; }
        }

        private int TypeID;
        public int TYPE_ID
        {
            get { return TypeID; }
            set { TypeID = value; }
        }

        private string TypeName;
        public string TYPEDESC
        {
            get { return TypeName; }
            set { TypeName = value; }
        }

        private string IcoPath;
        public string ICOPATH
        {
            get { return IcoPath; }
            set { IcoPath = value; }
        }

        private string EquipDesc;
        public string EQUIPDESC
        {
            get { return EquipDesc; }
            set { EquipDesc = value; }
        }

        private string EqAtt1;
        public string ATTDESC1
        {
            get { return EqAtt1; }
            set { EqAtt1 = value; }
        }

        private string EqAtt2;
        public string ATTDESC2
        {
            get { return EqAtt2; }
            set { EqAtt2 = value; }
        }

        private string AddEqAtt1;
        public string ADDATTDESC1
        {
            get { return AddEqAtt1; }
            set { AddEqAtt1 = value; }
        }

        private string AddEqAtt2;
        public string ADDATTDESC2
        {
            get { return AddEqAtt2; }
            set { AddEqAtt2 = value; }
        }

        private string AddEqAtt3;
        public string ADDATTDESC3
        {
            get { return AddEqAtt3; }
            set { AddEqAtt3 = value; }
        }

        private string AddEqAtt4;
        public string ADDATTDESC4
        {
            get { return AddEqAtt4; }
            set { AddEqAtt4 = value; }
        }

        private int Count;
        public int COUNT
        {
            get { return Count; }
            set { Count = value; }
        }

        private string BigIcoPath;
        public string BIGICOPATH
        {
            get { return BigIcoPath; }
            set { BigIcoPath = value; }
        }

        private string FuDesc;
        public string FU_DESC
        {
            get { return FuDesc; }
            set { FuDesc = value; }
        }
    }
    #endregion

    #region 对象成员
    /// <summary>
    /// Eleven keys numbered in declaration order from SCK_WX_JIN = 0, so SCK_WX_TU is 4, SCK_WX is
    /// 5 and SCK_HX is 10.
    /// </summary>
    public enum SET_CONNECT_KEY
    {
        SCK_WX_JIN = 0,		//wx金
        SCK_WX_MU,			//wx木
        SCK_WX_SHUI,		//wx水
        SCK_WX_HUO,			//wx火
        SCK_WX_TU,			//wx土

        SCK_WX,				//wx

        SCK_TG,				//天工
        SCK_TF,				//天风

        SCK_FG,				//氛感
        SCK_FF,				//氛花

        SCK_HX,				//花香
    }
    #endregion

    #region 装备栏位置点击回调
    // 戒指位置的回调
    private void OnCallBackFingerRing(ref POINTER_INFO pt)
    {
        // Only TAP is handled; any other pointer event leaves the slot, the info panel and the
        // double-tap record untouched.
        switch (pt.evt)
        {
            case POINTER_INFO.INPUT_EVENT.TAP:	// tap注册的button事件
                {
                    CloseRightMenu();
                    EquipPlane.EquipItemInfo item = null;
                    // Unity compares Texture objects by instance, so this test and the ones below
                    // hold only while ResourceLoader.Load returns the same object for a path. The
                    // IMAGEPATH image is what a cleared slot shows, so info is shown only for a
                    // filled slot whose id is in m_mapItemInfo_Shiwu.
                    if (m_MRBT_Jie.material.mainTexture != (Texture)ResourceLoader.Load(EquipPlane.IMAGEPATH, typeof(Texture)) && m_mapItemInfo_Shiwu.TryGetValue(m_UIID_Jie, out item))
                    {
                        SetItemInfo(item, false, false);
                    }
                    // A repeat is a second tap on the same slot id within fSpaceTimer seconds of
                    // fixed time. For instance, with fSpaceTimer 0.5, taps at 12.0 and 12.4 differ
                    // by 0.4 and count as a repeat, while taps at 12.0 and 12.6 do not. This must
                    // be computed before fLastKey and fLastTimer are overwritten below.
                    bool _repeat = Time.fixedTime - fLastTimer <= fSpaceTimer && m_UIID_Jie.ToString() == fLastKey;
                    // OnListShow returns true and selects the row (m_Index, m_oData) when the worn
                    // id is also a row in the current list; a double tap then resets the slot
                    // image and passes to OnListOperate instead of calling TakeOff here.
                    if (OnListShow(m_UIID_Jie))
                    {
                        if (_repeat)
                        {
                            m_MRBT_Jie.material.mainTexture = (Texture)ResourceLoader.Load(EquipPlane.IMAGEPATH, typeof(Texture));

                            OnListOperate(false, 0, false);
                        }
                    }
                    else
                    {
                        // Returning here skips the fLastKey and fLastTimer update, so the next tap
                        // is judged against the older tap.
                        Player player = SceneManager.RoleMan.GetRole(Player.currentPlayerId) as Player;
                        if (player == null)
                            return;

                        CItemBase tempItemBase;

                        // When the item is not in the list rows, a double tap takes it off
                        // directly, provided ItemMan still knows the id; a single tap only shows
                        // the info above.
                        if (_repeat && GameData.Instance.ItemMan.TryGetItemByID(m_UIID_Jie, out tempItemBase))
                        {
                            player.ItemFolder.WearOperate.TakeOff(tempItemBase);

                            if (m_mapItemInfo_Shiwu.TryGetValue(m_UIID_Jie, out item))
                            {
                                item.IS_USER = false;
                            }
                            m_MRBT_Jie.material.mainTexture = (Texture)ResourceLoader.Load(EquipPlane.IMAGEPATH, typeof(Texture));
                        }
                    }

                    // Both values are recorded on every handled tap, repeat or not, so a third
                    // quick tap counts as a repeat of the second.
                    fLastKey = m_UIID_Jie.ToString();
                    fLastTimer = Time.fixedTime;
                    ShowPuppet(false);
                    // This test compares against a fixed atlas icon texture, not IMAGEPATH, to
                    // choose between UIC_STATE and UIC_STATEClose; both get the same pointer info.
                    if (m_MRBT_Jie.material.mainTexture == (Texture)ResourceLoader.Load("ItemAtlas/icon/Item_icon_0", typeof(Texture)))
                    {
                        UIC_STATE(pt);
                    }
                    else
                    {
                        UIC_STATEClose(pt);
                    }
                }
                break;
        }
    }

    // 护符位置的回调
    private void OnCallBackPhylactery(ref POINTER_INFO pt)
    {
        // Same flow as OnCallBackFingerRing for the m_UIID_Fu slot. Here the repeat flag is taken
        // before the info panel is set, and the right menu is closed a second time when the item
        // is found in the list.
        switch (pt.evt)
        {
            case POINTER_INFO.INPUT_EVENT.TAP:	// tap注册的button事件
                {
                    CloseRightMenu();
                    bool _repeat = Time.fixedTime - fLastTimer <= fSpaceTimer && m_UIID_Fu.ToString() == fLastKey;
                    EquipPlane.EquipItemInfo item = null;
                    if (m_MRBT_Fu.material.mainTexture != (Texture)ResourceLoader.Load(EquipPlane.IMAGEPATH, typeof(Texture)) && m_mapItemInfo_Shiwu.TryGetValue(m_UIID_Fu, out item))
                    {
                        SetItemInfo(item, false, false);
                    }
                    if (OnListShow(m_UIID_Fu))
                    {
                        CloseRightMenu();
                        if (_repeat)
                        {
                            m_MRBT_Fu.material.mainTexture = (Texture)ResourceLoader.Load(EquipPlane.IMAGEPATH, typeof(Texture));
                            OnListOperate(false, 0, false);
                        }
                    }
                    else
                    {
                        Player player = SceneManager.RoleMan.GetRole(Player.currentPlayerId) as Player;
                        if (player == null)
                            return;

                        CItemBase tempItemBase;

                        if (_repeat && GameData.Instance.ItemMan.TryGetItemByID(m_UIID_Fu, out tempItemBase))
                        {
                            player.ItemFolder.WearOperate.TakeOff(tempItemBase);

                            if (m_mapItemInfo_Shiwu.TryGetValue(m_UIID_Fu, out item))
                            {
                                item.IS_USER = false;
                            }
                            // The slot reverts to the cleared image only after a successful
                            // take-off; a failed ItemMan lookup leaves it showing the item.
                            m_MRBT_Fu.material.mainTexture = (Texture)ResourceLoader.Load(EquipPlane.IMAGEPATH, typeof(Texture));
                        }
                    }
                    fLastKey = m_UIID_Fu.ToString();
                    fLastTimer = Time.fixedTime;
                    ShowPuppet(false);
                    if (m_MRBT_Fu.material.mainTexture == (Texture)ResourceLoader.Load("ItemAtlas/icon/Item_icon_0", typeof(Texture)))
                    {
                        UIC_STATE(pt);
                    }
                    else
                    {
                        UIC_STATEClose(pt);
                    }
                }
                break;
        }
    }
    #endregion

    #region 角色旋转
    /// <summary>
    /// Turns the preview model in +3 degree steps about the world up axis. m_bRotate is shared with
    /// OnCallRightRotate, OnCallBootom and OnCallTop.
    /// </summary>
    private void OnCallLeftRotate(ref POINTER_INFO pt)
    {
        switch (pt.evt)
        {
            // The trailing block below also runs on this call because m_bRotate is now true, so a
            // PRESS calls SetRat twice with +3 each.
            case POINTER_INFO.INPUT_EVENT.PRESS:
                {
                    m_bRotate = true;
                    PuppetRole.Instance.SetRat(Quaternion.AngleAxis(PuppetRole.Instance.GetTrans().rotation.eulerAngles.y + 3, Vector3.up));
                }
                break;
            // Any of these release or move-off events stops the turn. Events not listed keep
            // m_bRotate as it is, so each one that arrives while the button is held adds another
            // step.
            case POINTER_INFO.INPUT_EVENT.RELEASE_OFF:
                {
                    m_bRotate = false;
                }
                break;
            case POINTER_INFO.INPUT_EVENT.RELEASE:
                {
                    m_bRotate = false;
                }
                break;
            case POINTER_INFO.INPUT_EVENT.RELEASE_OUTSIDE:
                {
                    m_bRotate = false;
                }
                break;
            case POINTER_INFO.INPUT_EVENT.RELEASE_ALL_OFF:
                {
                    m_bRotate = false;
                }
                break;
            case POINTER_INFO.INPUT_EVENT.MOVE_OFF:
                {
                    m_bRotate = false;
                }
                break;
        }

        if (m_bRotate)
        {
            // The angle is read back from the model's transform for each step and stored in
            // m_fPosY. eulerAngles.y lies in [0, 360), so from 358 the step asks for 361, which
            // AngleAxis treats the same as 1.
            PuppetRole.Instance.SetRat(Quaternion.AngleAxis(PuppetRole.Instance.GetTrans().rotation.eulerAngles.y + 3, Vector3.up));
            m_fPosY = PuppetRole.Instance.GetTrans().rotation.eulerAngles.y;
        }
    }

    /// <summary>
    /// Mirror of OnCallLeftRotate with -3 degree steps; from a y of 1 the step asks for -2, which
    /// is the same turn as 358.
    /// </summary>
    private void OnCallRightRotate(ref POINTER_INFO pt)
    {
        switch (pt.evt)
        {
            case POINTER_INFO.INPUT_EVENT.PRESS:
                {
                    m_bRotate = true;
                    PuppetRole.Instance.SetRat(Quaternion.AngleAxis(PuppetRole.Instance.GetTrans().rotation.eulerAngles.y - 3, Vector3.up));
                }
                break;
            case POINTER_INFO.INPUT_EVENT.RELEASE_OFF:
                {
                    m_bRotate = false;
                }
                break;
            case POINTER_INFO.INPUT_EVENT.RELEASE:
                {
                    m_bRotate = false;
                }
                break;
            case POINTER_INFO.INPUT_EVENT.RELEASE_OUTSIDE:
                {
                    m_bRotate = false;
                }
                break;
            case POINTER_INFO.INPUT_EVENT.RELEASE_ALL_OFF:
                {
                    m_bRotate = false;
                }
                break;
            case POINTER_INFO.INPUT_EVENT.MOVE_OFF:
                {
                    m_bRotate = false;
                }
                break;
        }

        if (m_bRotate)
        {
            PuppetRole.Instance.SetRat(Quaternion.AngleAxis(PuppetRole.Instance.GetTrans().rotation.eulerAngles.y - 3, Vector3.up));
            m_fPosY = PuppetRole.Instance.GetTrans().rotation.eulerAngles.y;
        }
    }

    /// <summary>
    /// Raises m_slider.Value by 0.005 per step under the same press and release rules as the turn
    /// handlers, so the PRESS call itself adds 0.010.
    /// </summary>
    private void OnCallBootom(ref POINTER_INFO pt)
    {
        switch (pt.evt)
        {
            case POINTER_INFO.INPUT_EVENT.PRESS:
                {
                    m_bRotate = true;
                    m_slider.Value = m_slider.Value + 0.005f;
                }
                break;
            case POINTER_INFO.INPUT_EVENT.RELEASE_OFF:
                {
                    m_bRotate = false;
                }
                break;
            case POINTER_INFO.INPUT_EVENT.RELEASE:
                {
                    m_bRotate = false;
                }
                break;
            case POINTER_INFO.INPUT_EVENT.RELEASE_OUTSIDE:
                {
                    m_bRotate = false;
                }
                break;
            case POINTER_INFO.INPUT_EVENT.RELEASE_ALL_OFF:
                {
                    m_bRotate = false;
                }
                break;
            case POINTER_INFO.INPUT_EVENT.MOVE_OFF:
                {
                    m_bRotate = false;
                }
                break;
        }

        if (m_bRotate)
        {
            m_slider.Value = m_slider.Value + 0.005f;
        }
    }

    /// <summary>
    /// Counterpart of OnCallBootom that lowers the slider value by 0.005 per step, 0.010 on the
    /// PRESS call.
    /// </summary>
    private void OnCallTop(ref POINTER_INFO pt)
    {
        switch (pt.evt)
        {
            case POINTER_INFO.INPUT_EVENT.PRESS:
                {
                    m_bRotate = true;
                    m_slider.Value = m_slider.Value - 0.005f;
                }
                break;
            case POINTER_INFO.INPUT_EVENT.RELEASE_OFF:
                {
                    m_bRotate = false;
                }
                break;
            case POINTER_INFO.INPUT_EVENT.RELEASE:
                {
                    m_bRotate = false;
                }
                break;
            case POINTER_INFO.INPUT_EVENT.RELEASE_OUTSIDE:
                {
                    m_bRotate = false;
                }
                break;
            case POINTER_INFO.INPUT_EVENT.RELEASE_ALL_OFF:
                {
                    m_bRotate = false;
                }
                break;
            case POINTER_INFO.INPUT_EVENT.MOVE_OFF:
                {
                    m_bRotate = false;
                }
                break;
        }

        if (m_bRotate)
        {
            m_slider.Value = m_slider.Value - 0.005f;
        }
    }
    #endregion

    #region virtual interface
    //外部点击todeatil接口
    private bool OnListShow(ulong id)
    {
        // Without a current player no row can be selected and the callers fall back to their
        // take-off path.
        Player player = SceneManager.RoleMan.GetRole(Player.currentPlayerId) as Player;
        if (player == null)
            return false;

        // Walks every group in m_mapUINowGroup in dictionary order and stops at the first row
        // whose item id matches.
        foreach (var childTemp in m_mapUINowGroup.Values)
        {
            for (int i = 0; i < childTemp.Count; i++)
            {
                // Rows without an ItemBtn child holding a UIButton are skipped before their Data
                // is read.
                Transform trans = ((IUIObject)childTemp[i]).transform.FindChild("ItemBtn");
                if (trans == null)
                    continue;
                UIButton i_uiButton = trans.GetComponent<UIButton>();
                if (i_uiButton == null)
                    continue;
                // Each remaining row's drag-drop Data must be an EquipItemInfo: the explicit cast
                // throws for any other type, and a null Data fails when ID is read.
                EquipPlane.EquipItemInfo itemInfo = (EquipPlane.EquipItemInfo)(((IEZDragDrop)childTemp[i]).Data);
                if (itemInfo.ID == id)
                {
                    m_Index = itemInfo.ID;
                    m_oData = childTemp[i];

                    // IS_USER is set true when the id is the worn main weapon and false when it is
                    // the worn spare weapon; for any other item it keeps its value.
                    if (player.ItemFolder.WearOperate[RoleWearEquipPos.WEAR_WEAPON] != null
                        && player.ItemFolder.WearOperate[RoleWearEquipPos.WEAR_WEAPON].ID == id)
                    {
                        ((EquipPlane.EquipItemInfo)(((IEZDragDrop)m_oData).Data)).IS_USER = true;
                    }
                    if (player.ItemFolder.WearOperate[RoleWearEquipPos.WEAR_SPAREWEAPON] != null
                        && player.ItemFolder.WearOperate[RoleWearEquipPos.WEAR_SPAREWEAPON].ID == id)
                    {
                        ((EquipPlane.EquipItemInfo)(((IEZDragDrop)m_oData).Data)).IS_USER = false;
                    }
                    return true;
                }
            }
        }
        // A false result means the id is in none of the visible rows, which sends the slot
        // callbacks to the direct TakeOff path.
        return false;
    }
    #endregion

    #region 容器操作
    private void CloseRightMenu()
    {
        // rightMenu is dereferenced without a check, so it must exist before any callback, Show or
        // Hide runs.
        rightMenu.CloseMenu();
    }
    #endregion

    #region 状态接口
    //界面Show接口
    public override void Show()
    {
        // Without the plane object or the shared list nothing is shown, and _bHelp keeps its
        // earlier value.
        if (null == m_PlaneObject || null == EquipPlane.m_EquipList)
        {
            return;
        }
        _bHelp = false;
        // Opened for a help step that leads here (PlayerUIManager._help), the weapon rows stay
        // open and the first one is highlighted for the player to take.
        if (PlayerUIManager._help == GUIName)
        {
            _bHelp = true;
        }
        // Old rows and weapon-tab data are cleared before the prefabs are loaded and before
        // PushData and MPushData refill the lists.
        ClearList();

        this.ClearData(EquipCfgType.EQCHILD_CT_WEAPON);

        PlayerUIManager playerUIManager = Singleton<EZGUIManager>.GetInstance().GetGUI<PlayerUIManager>();
        // The ItemNew child under the player UI's item button is hidden each time the panel opens;
        // if FindChild returns null, reading .gameObject throws.
        GameObject newIconMenu = playerUIManager._buttonItem.transform.FindChild("ItemNew").gameObject;

        newIconMenu.SetActive(false);
        m_LeftChildPrefab = ResourceLoader.Load(KEY_LIST_LPB_CHILD, typeof(GameObject)) as GameObject;
        m_ListParentPrefab = ResourceLoader.Load(KEY_LIST_PB_PARENT, typeof(GameObject)) as GameObject;
        m_ListChildPrefab = ResourceLoader.Load(KEY_LIST_PB_CHILD, typeof(GameObject)) as GameObject;
        // The plane's own BoxCollider, when there is one, is disabled every time the panel opens.
        BoxCollider planeCollider = m_PlaneObject.GetComponent<BoxCollider>();
        if (planeCollider != null)
        {
            planeCollider.enabled = false;
        }
        m_PlaneObject.SetActive(true);
        if (Singleton<EZGUIManager>.GetInstance().GetGUI("SystemPlane") != null)
        {
            Singleton<EZGUIManager>.GetInstance().GetGUI<SystemPlane>().ResetText(m_PlaneObject.transform, 3);
        }
        AdjustPosition();
        m_bTest = false;
        // UpdateTexture runs after both data pushes and before ChangeTag, so the slots show the
        // worn items before the weapon tab is chosen.
        PushData();
        MPushData();
        UpdateTexture();
        ChangeTag(EquipCfgType.EQCHILD_CT_WEAPON);
        // Every button in m_button is reset to enabled and NORMAL, and then m_RightUI_Fabao alone
        // is disabled.
        for (int i = 0; i < m_button.Count; i++)
        {
            m_button[i].controlIsEnabled = true;
            m_button[i].SetControlState(UIButton.CONTROL_STATE.NORMAL);
        }
        m_RightUI_Fabao.SetControlState(UIButton.CONTROL_STATE.DISABLED);
        m_RightUI_Fabao.controlIsEnabled = false;

        // Rendering of the preview model is enabled before ShowPuppet(true); Hide turns it off
        // again.
        PuppetRole.Instance.SetRender(true);
        ShowPuppet(true);
        CloseRightMenu();
        UpdateParentPos();
       
        // The slider and its top and bottom buttons are shown only when the rows overflow the
        // view, meaning their total height is at least viewableArea.y.
        if (m_EquipList.items.Count * (1.3f + m_EquipList.itemSpacing) < m_EquipList.viewableArea.y)
        {
            m_EquipList.slider.transform.active = false;
            m_UIC_TopSlider.active = false;
            m_UIC_BottomSlider.active = false;
        }
        else
        {
            m_EquipList.slider.transform.active = true;
            m_UIC_TopSlider.active = true;
            m_UIC_BottomSlider.active = true;
        }
    }
    
    /// <summary>
    /// Rebuilds every equipment slot image from the current player's worn items and records each
    /// slot's item id for the tap callbacks.
    /// </summary>
    public void UpdateTexture()
    {
        // Each slot first gets the IMAGEPATH image and both weapon ids drop to 0, so a slot with
        // nothing worn ends up cleared; the m_UIID_ fields are only assigned in this method, never
        // reset.
        if (m_MRBT_Fu != null)
        {
            m_MRBT_Fu.material.mainTexture = (Texture)ResourceLoader.Load(EquipPlane.IMAGEPATH, typeof(Texture));
        }
        if (m_MRBT_Tou != null)
        {
            m_MRBT_Tou.material.mainTexture = (Texture)ResourceLoader.Load(EquipPlane.IMAGEPATH, typeof(Texture));
        }
        if (m_MRBT_Xiong != null)
        {
            m_MRBT_Xiong.material.mainTexture = (Texture)ResourceLoader.Load(EquipPlane.IMAGEPATH, typeof(Texture));
        }
        if (m_MRBT_Zu != null)
        {
            m_MRBT_Zu.material.mainTexture = (Texture)ResourceLoader.Load(EquipPlane.IMAGEPATH, typeof(Texture));
        }
        if (m_MRBT_Jie != null)
        {
            m_MRBT_Jie.material.mainTexture = (Texture)ResourceLoader.Load(EquipPlane.IMAGEPATH, typeof(Texture));
        }
        if (m_MRBT_Wan != null)
        {
            m_MRBT_Wan.material.mainTexture = (Texture)ResourceLoader.Load(EquipPlane.IMAGEPATH, typeof(Texture));
        }
        if (m_weaponMain != null)
        {
            m_weaponMain.material.mainTexture = (Texture)ResourceLoader.Load(EquipPlane.IMAGEPATH, typeof(Texture));
            m_MainWeapon = 0;
        }
        if (m_weaponAdd != null)
        {
            m_weaponAdd.material.mainTexture = (Texture)ResourceLoader.Load(EquipPlane.IMAGEPATH, typeof(Texture));
            m_AddWeapon = 0;
        }

        // With no current player every slot stays on the cleared image.
        Player player = SceneManager.RoleMan.GetRole(Player.currentPlayerId) as Player;
        if (player == null)
            return;

        List<CItemBase> templist = player.ItemFolder.WearOperate.GetWearTable();
        // The spare weapon is appended to the list from GetWearTable so that the loop below also
        // sees it.
        if (player.ItemFolder.WearOperate._WearTable.ContainsKey(RoleWearEquipPos.WEAR_SPAREWEAPON))
        {
            templist.Add(player.ItemFolder.WearOperate._WearTable[RoleWearEquipPos.WEAR_SPAREWEAPON]);
        }

        if (templist == null || templist.Count == 0)
            return;

        // Slots are matched by CHILD_TYPE_ID: 21 for Fu, 11 for Tou, 12 for Xiong, 13 for Wan, 14
        // for Zu, 15 for Jie, and 1 to 3 for both weapon slots. Items of any other child type
        // change nothing.
        foreach (var item in templist)
        {
            if (m_MRBT_Fu != null)
            {
                if (item.CHILD_TYPE_ID == 21)
                {
                    Material material = m_MRBT_Fu.renderer.material;
                    // The atlas image is picked by the item id divided by 10 in integer
                    // arithmetic, so an id of 123457 gives 12345. The material is fetched, changed
                    // by ref and assigned back to the renderer.
                    GameData.Instance.ItemStaticMan.ItemAtlasMan.SetImgInAtlasByEZGUI(item.ID / 10, ref material);
                    m_MRBT_Fu.renderer.material = material;
                    m_UIID_Fu = item.ID;
                }
            }
            if (m_MRBT_Tou != null)
            {
                if (item.CHILD_TYPE_ID == 11)
                {
                    Material material = m_MRBT_Tou.renderer.material;
                    GameData.Instance.ItemStaticMan.ItemAtlasMan.SetImgInAtlasByEZGUI(item.ID / 10, ref material);
                    m_MRBT_Tou.renderer.material = material;
                    m_UIID_Tou = item.ID;
                }
            }
            if (m_MRBT_Xiong != null)
            {
                if (item.CHILD_TYPE_ID == 12)
                {
                    Material material = m_MRBT_Xiong.renderer.material;
                    GameData.Instance.ItemStaticMan.ItemAtlasMan.SetImgInAtlasByEZGUI(item.ID / 10, ref material);
                    m_MRBT_Xiong.renderer.material = material;
                    m_UIID_Xiong = item.ID;
                }
            }
            if (m_MRBT_Zu != null)
            {
                if (item.CHILD_TYPE_ID == 14)
                {
                    Material material = m_MRBT_Zu.renderer.material;
                    GameData.Instance.ItemStaticMan.ItemAtlasMan.SetImgInAtlasByEZGUI(item.ID / 10, ref material);
                    m_MRBT_Zu.renderer.material = material;
                    m_UIID_Zu = item.ID;
                }
            }
            if (m_MRBT_Jie != null)
            {
                if (item.CHILD_TYPE_ID == 15)
                {
                    Material material = m_MRBT_Jie.renderer.material;
                    GameData.Instance.ItemStaticMan.ItemAtlasMan.SetImgInAtlasByEZGUI(item.ID / 10, ref material);
                    m_MRBT_Jie.renderer.material = material;
                    m_UIID_Jie = item.ID;
                }
            }
            if (m_MRBT_Wan != null)
            {
                if (item.CHILD_TYPE_ID == 13)
                {
                    Material material = m_MRBT_Wan.renderer.material;
                    GameData.Instance.ItemStaticMan.ItemAtlasMan.SetImgInAtlasByEZGUI(item.ID / 10, ref material);
                    m_MRBT_Wan.renderer.material = material;
                    m_UIID_Wan = item.ID;
                }
            }
            if (m_weaponMain != null)
            {
                // For any weapon-type item, both worn weapons are read straight from WEAR_WEAPON
                // and WEAR_SPAREWEAPON rather than from the loop item, so meeting a weapon twice
                // gives the same result. Only the main weapon's image goes on m_weaponMain.
                if (item.CHILD_TYPE_ID == 1 ||
                  item.CHILD_TYPE_ID == 2 ||
                  item.CHILD_TYPE_ID == 3)
                {
                    if (player.ItemFolder.WearOperate[RoleWearEquipPos.WEAR_WEAPON] != null)
                    {
                        m_MainWeapon = player.ItemFolder.WearOperate[RoleWearEquipPos.WEAR_WEAPON].ID;
                        Material material = m_weaponMain.renderer.material;
                        GameData.Instance.ItemStaticMan.ItemAtlasMan.SetImgInAtlasByEZGUI(player.ItemFolder.WearOperate[RoleWearEquipPos.WEAR_WEAPON].ID / 10, ref material);
                        m_weaponMain.renderer.material = material;
                        m_UIID_FirstWeapon = player.ItemFolder.WearOperate[RoleWearEquipPos.WEAR_WEAPON].ID;
                    }
                    if (player.ItemFolder.WearOperate[RoleWearEquipPos.WEAR_SPAREWEAPON] != null)
                    {
                        m_AddWeapon = player.ItemFolder.WearOperate[RoleWearEquipPos.WEAR_SPAREWEAPON].ID;
                        m_UIID_SecondWeapon = player.ItemFolder.WearOperate[RoleWearEquipPos.WEAR_SPAREWEAPON].ID;
                    }
                }
            }
            if (m_weaponAdd != null)
            {
                // m_weaponAdd shows only the spare weapon's image; the main weapon id is recorded
                // here as well, so it is set even when m_weaponMain is null.
                if (item.CHILD_TYPE_ID == 1 ||
                    item.CHILD_TYPE_ID == 2 ||
                    item.CHILD_TYPE_ID == 3)
                {
                    if (player.ItemFolder.WearOperate[RoleWearEquipPos.WEAR_WEAPON] != null)
                    {
                        m_MainWeapon = player.ItemFolder.WearOperate[RoleWearEquipPos.WEAR_WEAPON].ID;
                        m_UIID_FirstWeapon = player.ItemFolder.WearOperate[RoleWearEquipPos.WEAR_WEAPON].ID;
                    }
                    if (player.ItemFolder.WearOperate[RoleWearEquipPos.WEAR_SPAREWEAPON] != null)
                    {
                        m_AddWeapon = player.ItemFolder.WearOperate[RoleWearEquipPos.WEAR_SPAREWEAPON].ID;
                        m_UIID_SecondWeapon = player.ItemFolder.WearOperate[RoleWearEquipPos.WEAR_SPAREWEAPON].ID;

                        Material material = m_weaponAdd.renderer.material;
                        GameData.Instance.ItemStaticMan.ItemAtlasMan.SetImgInAtlasByEZGUI(player.ItemFolder.WearOperate[RoleWearEquipPos.WEAR_SPAREWEAPON].ID / 10, ref material);
                        m_weaponAdd.renderer.material = material;
                    }
                }
            }
        }
    }

    void Update()
    {
        // Unity calls this every frame; the Q key switches weapons only while the panel object is
        // active.
        if (m_PlaneObject != null)
        {
            if (m_PlaneObject.active == true)
            {
                if (Input.GetKeyDown(KeyCode.Q))
                {
                    SwitchWeapon();
                }
            }
        }
    }

    //界面Hide接口
    public override void Hide()
    {
        // Undoes Show. It clears the rows, the attribute list and the weapon-tab data, resets the
        // buttons, hides the plane, hides AttachMagicPlane when it is registered, closes the right
        // menu and stops rendering the preview model.
        if (null == m_PlaneObject || null == m_EquipList)
        {
            return;
        }
        // Help mode ends on every hide, so only a later Show for the help step turns it back on.
        _bHelp = false;
        ClearList();
        m_AttList.Clear();
        ClearData(EquipCfgType.EQCHILD_CT_WEAPON);
        for (int i = 0; i < m_button.Count; i++)
        {
            m_button[i].controlIsEnabled = true;
            m_button[i].SetControlState(UIButton.CONTROL_STATE.NORMAL);
        }
        m_PlaneObject.SetActive(false);

        if (Singleton<EZGUIManager>.GetInstance().GetGUI("AttachMagicPlane") != null)
        {
            Singleton<EZGUIManager>.GetInstance().GetGUI("AttachMagicPlane").Hide();
        }

        CloseRightMenu();
        // m_MedicineObject is used without a null check, so it must exist whenever the plane does.
        m_MedicineObject.SetActive(false);
        PuppetRole.Instance.SetRender(false);
    }
    #endregion
}
