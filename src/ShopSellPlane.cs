/*
 * Runs the shop's sell panel. Init creates the panel once and caches its widgets, and ShowPlane
 * stores the shop data before Show builds tabs for the item categories found among the owned items
 * and fills one scroll list with collapsible groups of item rows. itemParentTag counts each
 * group's rows that are in the list, and hideObj holds the rows taken out while a group is
 * collapsed, so both must change in step with the list. The plus and minus row buttons move units
 * between the owned and to-sell counts in _shopProp.preSellOwnedInfo while yushouls sums the
 * pending price. The confirm button sells the marked units, credits yushouls and rebuilds the list
 * through ItemSellSuccess. Item rows are named after the item's static ID, and every row handler
 * parses that name back to find its item.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

using UnityEngine;

public class ShopSellPlane : GUIBase
{
    /// <summary>
    /// Resource paths passed to ResourceLoader.Load; the tab-button prefabs are found by appending
    /// a sub-name such as "/WeaponTag" to KEY_ITEM_TAG.
    /// </summary>
    public const string KEY_OBJ = "EZGUI/ShopSellPlane";
    public const string KEY_ITEM_CHILD_SS = "EZGUI/ItemChild_ShopSell";
    public const string KEY_ITEM_PARENT = "EZGUI/ItemParent_Shop";
    public const string KEY_ITEM_TAG = "EZGUI/ShopTagBtn";

    /// <summary>
    /// Child paths under the instantiated panel, resolved with FindChild; if a node is missing, the
    /// chained GetComponent call in Init has nothing to run on.
    /// </summary>
    public const string KEY_ITEM_INFO = "ShopMain/ItemInfo";
    public const string KEY_M_LAYER = "ShopMain";
    public const string KEY_SELL_LIST = "ShopMain/ItemSellList";
    public const string KEY_TAG_LIST = "ShopMain/TagList";
    public const string KEY_POSSESSION_LS = "ShopMain/possessionLS";
    public const string KEY_EQ_LIST = "ShopMain/ItemInfo/AttList";
    public const string KEY_BASEEQ_LIST = "ShopMain/ItemInfo/EquipList";
    public const string KEY_LIST_LPB_CHILD = "EZGUI/ItemChild_LeftEquip";

    #region Public Variable
    /// <summary>
    /// Static, so it is shared across instances; each Init replaces it with a fresh instance of the
    /// panel prefab.
    /// </summary>
    public static GameObject planeObj;

    /// <summary>
    /// Row prefab for one item; AddItem logs and returns without creating a row while this is null.
    /// </summary>
    private GameObject itemPrefab;                              // 子物件实例;
    /// <summary>
    /// Header prefab for a child-type group, appended by UpdateList the first time a group appears.
    /// </summary>
    private GameObject itemParentPrefab;

    /// <summary>
    /// One flat list holds both group headers and item rows, with a group's item rows placed
    /// directly after its header.
    /// </summary>
    private UIScrollList shopSellScrollList;                    // 父物体;
    /// <summary>
    /// Receives the category buttons from CreateGoodsTagBtn and a trailing separator item.
    /// </summary>
    private UIScrollList itemTagScrollList;                     // 类型按钮列;

    private UIButton yesToSellBtn;                              // 全部出售;
    private UIButton leaveShopBtn;                              // 离开;
    private UIButton sellGarbageBtn;                            // 出售杂物;

    /// <summary>
    /// Large icon in the detail area; it shows a placeholder texture when no valid item is
    /// selected, and its x position is used to align the name text.
    /// </summary>
    UIButton itemInfo_Ico;
    private SpriteText itemInfo_Name;                           // 装备名称;
    private SpriteText itemInfo_Description;                    // 装备描述;
    private SpriteText itemInfo_Story;                          // 装备预留说明;

    private SpriteText itemAbility;                             // 装备物品说明;
    private SpriteText _possessionStone;
    private SpriteText _sumLS;

    /// <summary>
    /// Static, so these lists are shared across instances and reassigned by every Init;
    /// PushAttribute fills m_LeftEquipList, while this class only ever clears m_BaseList.
    /// </summary>
    public static UIScrollList m_LeftEquipList;                 // 左键界面装备基础属性;
    public static UIScrollList m_BaseList;                      // 基础属性列表;
    /// <summary>
    /// Row prefab for one attribute line in the detail list.
    /// </summary>
    private GameObject m_LeftChildPrefab;                       // 预制体;

    /// <summary>
    /// Shop data given to ShowPlane; LoadTagInfo, UpdateList and the sell handlers dereference it
    /// with no null check, so it must be set before Show runs.
    /// </summary>
    public ShopProp _shopProp;                                  // 点到物品;
    /// <summary>
    /// Category whose items UpdateList shows; set by SelectDefaultTag and by the tab handlers.
    /// </summary>
    private ItemTradeTag curTag;                                // 当前所选标签;
    /// <summary>
    /// PushAttribute clears this on every call, so it holds at most the lines of the item currently
    /// shown.
    /// </summary>
    private Dictionary<ulong, List<string>> m_AttList =
        new Dictionary<ulong, List<string>>();                  // 卖出物品属性列表;
    /// <summary>
    /// Set to true in Show and to false in Hide.
    /// </summary>
    public bool isShowing;                                      // 判断当前窗口的状态;
    #endregion
    #region Private Variable
    /// <summary>
    /// Only membership is used: LoadTagInfo stores 1 for each category it finds, and
    /// CreateGoodsTagBtn and SelectDefaultTag test ContainsKey.
    /// </summary>
    private Dictionary<ItemTradeTag, int> tagState = new Dictionary<ItemTradeTag, int>();

    /// <summary>
    /// Maps CHILD_TYPE_ID to the number of that group's item rows currently in the scroll list. The
    /// index math walks this dictionary in enumeration order and assumes that order matches the
    /// order of the headers in the list.
    /// </summary>
    private Dictionary<int, int> itemParentTag = new Dictionary<int, int>();                     // 父物体以及子物体数量记录;
    /// <summary>
    /// Rows taken out of the list while their group is collapsed, keyed by CHILD_TYPE_ID; each list
    /// holds the rows last first, so expanding pops from its end to restore the order.
    /// </summary>
    private Dictionary<int, List<IUIListObject>> hideObj = new Dictionary<int, List<IUIListObject>>();      // 折叠的物体;

    /// <summary>
    /// Every row created by AddItem; SellThisAllClick searches it by row name to take a sold item's
    /// row out of the list.
    /// </summary>
    private List<IUIListObject> Sell_item = new List<IUIListObject>();                          //出售物品;
    /// <summary>
    /// Total sell price of the units currently marked. IncSellNumClick adds to it, DecSellNumClick
    /// and SellThisAllClick subtract from it, and YesToSellClick credits and resets it.
    /// ClearItemList and LeaveShopClick set it to zero.
    /// </summary>
    private float yushouls;
    #endregion

    #region OnMessage
    /// <summary>
    /// 初始化.
    /// </summary>
    /// <returns></returns>
    public override bool Init()
    {
        // Creates the panel from its prefab; every later FindChild lookup runs against this
        // instance.
        UnityEngine.Object prefab = ResourceLoader.Load(KEY_OBJ, typeof(GameObject));
        planeObj = (GameObject)Instantiate(prefab, Vector3.zero, Quaternion.identity);
        itemPrefab = ResourceLoader.Load(KEY_ITEM_CHILD_SS, typeof(GameObject)) as GameObject;
        itemParentPrefab = ResourceLoader.Load(KEY_ITEM_PARENT, typeof(GameObject)) as GameObject;
        // A missing prefab is only logged here; AddItem checks itemPrefab again before each row.
        if (null == itemPrefab)
        {
            Debug.Log("Prefab : " + KEY_ITEM_CHILD_SS + "not found!");
        }
        if (null == itemParentPrefab)
        {
            Debug.Log("Prefab : " + KEY_ITEM_PARENT + " not found!");
        }
        shopSellScrollList = planeObj.transform.FindChild(KEY_SELL_LIST).GetComponent<UIScrollList>();
        itemTagScrollList = planeObj.transform.FindChild(KEY_TAG_LIST).GetComponent<UIScrollList>();

        yesToSellBtn = planeObj.transform.FindChild("ShopMain/YesToSellBtn").GetComponent<UIButton>();
        // The confirm and leave buttons get their delegates here, once per Init; tab and row
        // buttons are wired when they are created.
        if (yesToSellBtn != null) 
        {
            yesToSellBtn.AddInputDelegate(YesToSellClick);
        }

        leaveShopBtn = planeObj.transform.FindChild("ShopMain/LeaveShopBtn").GetComponent<UIButton>();
        if (leaveShopBtn != null)
        {
            leaveShopBtn.AddInputDelegate(LeaveShopClick);
        }

        sellGarbageBtn = planeObj.transform.FindChild("ShopMain/SellGarbageBtn").GetComponent<UIButton>();
        if (sellGarbageBtn != null)
        {
        }

        // The detail widgets are looked up only while still null, so a repeated Init keeps the
        // references found by an earlier call.
        if (null == itemInfo_Ico)
        {
            itemInfo_Ico = planeObj.transform.FindChild("ShopMain/ItemInfo/ItemIcon").GetComponent<UIButton>();
        }
        if (null == itemInfo_Name)
        {
            itemInfo_Name = planeObj.transform.FindChild("ShopMain/ItemInfo/ItemName").GetComponent<SpriteText>();
        }
        if (null == itemInfo_Description)
        {
            itemInfo_Description = planeObj.transform.FindChild("ShopMain/ItemInfo/ItemDescription").GetComponent<SpriteText>();
        }
        if (null == itemInfo_Story)
        {
            itemInfo_Story = planeObj.transform.FindChild("ShopMain/ItemInfo/ItemStory").GetComponent<SpriteText>();
        }
        if (null == itemAbility)
        {
            itemAbility = planeObj.transform.FindChild("ShopMain/ItemAbility").GetComponent<SpriteText>();
        }

        if (_possessionStone == null)
        {
            _possessionStone = planeObj.transform.FindChild(KEY_POSSESSION_LS).GetComponent<SpriteText>();
        }
        if (_sumLS == null)
        {
            _sumLS = planeObj.transform.FindChild("ShopMain/sumLS").GetComponent<SpriteText>();
        }

        m_LeftEquipList = planeObj.transform.FindChild(KEY_EQ_LIST).GetComponent<UIScrollList>();
        m_BaseList = planeObj.transform.FindChild(KEY_BASEEQ_LIST).GetComponent<UIScrollList>();
        m_LeftChildPrefab = ResourceLoader.Load(KEY_LIST_LPB_CHILD, typeof(GameObject)) as GameObject;

        // Parents and places the panel, then deactivates it so it stays hidden until Show.
        SetParentEx(planeObj);
        AdjustPosition();

        planeObj.SetActiveRecursively(false);
        return true;
    }

    /// <summary>
    /// Writes the player's money into the possession text. It returns early when the player role is
    /// not found or the panel is inactive, which is why Show calls it only after activating the
    /// panel.
    /// </summary>
    public void PushData()
    {
        Player player = (Player)SceneManager.RoleMan.GetRole(Player.currentPlayerId); //current Main Player;
        if (player == null) return;
        if (!planeObj.active) return;
        //仙币数量;
        _possessionStone.Text = player.m_cModAttribute.GetAttributeValue(ATTRIBUTE_TYPE.ATT_MONEY).ToString();
    }

    /// <summary>
    /// 显示.
    /// </summary>
    public override void Show()
    {
        // Game time stays stopped while the shop is open; Hide starts it again.
        GameTime.Stop();//关闭系统时间;
        isShowing = true;

        // Categories must be collected first, because CreateGoodsTagBtn builds buttons only for
        // the keys already in tagState.
        LoadTagInfo();
        CreateGoodsTagBtn();

        planeObj.SetActiveRecursively(true);
        EZGUIManager.SetSoundEx(5004, EZGUIManager._aEscOpen);
        planeObj.transform.GetComponent<UIBistateInteractivePanel>().Reveal();
        // Runs after SetActiveRecursively(true), since PushData does nothing while the panel is
        // inactive.
        PushData();

        // The panel's texts are reset through SystemPlane only when that GUI is registered.
        if (Singleton<EZGUIManager>.GetInstance().GetGUI("SystemPlane") != null)
        {
            Singleton<EZGUIManager>.GetInstance().GetGUI<SystemPlane>().ResetText(planeObj.transform, 9);
        }

        // SelectDefaultTag sets curTag, and UpdateList uses curTag as its filter, so this order is
        // required.
        SelectDefaultTag();
        UpdateList();

        MenuGUI("ShopSellPlane", planeObj);
    }

    /// <summary>
    /// 隐藏.
    /// </summary>
    public override void Hide()
    {
        // Guarded by the active flag, so a second call while hidden neither restarts game time
        // again nor clears anything again.
        if (planeObj.active == true)
        {
            GameTime.Start();//打开系统时间;
            isShowing = false;

            // ClearALL also empties the collections inside _shopProp, so after Hide the ShopProp
            // given to ShowPlane holds no items until its collections are filled again.
            ClearALL();
            planeObj.SetActiveRecursively(false);
            MouseManager.ShowCursor(false);
            KeyManager.hotKeyEnabled = true;
        }
    }

    /// <summary>
    /// ez子物件通用回调函数.
    /// </summary>
    /// <param name="type"></param>
    /// <param name="key"></param>
    /// <param name="pt"></param>
    /// <returns></returns>
    public override int OnChildEZMessage(GUI_TYPE type, string key, POINTER_INFO pt)
    {
        // Events with no key or no target object return 0. A tap passes through the switch with no
        // extra work, and every other event also ends up in the base class.
        if (null == key || null == pt.targetObj)
        {
            return 0;
        }
        switch (pt.evt)
        {
            case POINTER_INFO.INPUT_EVENT.TAP:
                {
                    break;
                }
            default:
                break;
        }
        return base.OnChildEZMessage(type, key, pt);
    }

    /// <summary>
    /// MonoBehaviour行为入口.
    /// </summary>
    void Awake()
    {
        // Registers this GUI with the base class as soon as the component wakes.
        RegisterGUI();
    }

    #endregion
    #region PublicMethod

    /// <summary>
    /// 调整窗口位置.
    /// </summary>
    private void AdjustPosition()
    {
        if (null == planeObj)
        {
            return;
        }
        // The panel's size comes from the UIButton on its root object, and Position places it in
        // the middle of the local middle layer.
        float w = planeObj.transform.GetComponent<UIButton>().width;
        float h = planeObj.transform.GetComponent<UIButton>().height;
        planeObj.transform.position = Position(GUI_LAYER.LOCAL_MID, GUI_POS.UIPOS_MIDDLE, w, h);
    }

    /// <summary>
    /// 显示出售窗口.
    /// </summary>
    public void ShowPlane(ShopProp shopProp)
    {
        // Returns without doing anything if Init has not created the panel.
        if (null == planeObj)
        {
            return;
        }
        // Rows and tabs from an earlier opening are removed first; clearing tagState as well means
        // only the new shop's categories get buttons.
        ClearItemList();
        ClearTagList();
        _shopProp = shopProp;
        Show();
    }

    /// <summary>
    /// 读取物品类型标签.
    /// </summary>
    private void LoadTagInfo()
    {
        // Each ownedData value is a list stored under a static ID, and its category is read from
        // the first element, so every list must be non-empty. Several entries of the same category
        // collapse into one key.
        foreach (var ownedData in _shopProp.ownedData)
        {
            ItemTradeTag addToTag = GameData.Instance.ShopMan.GetItemTradeTagByItemInfo(ownedData.Value[0].DynamicData);
            if (!tagState.ContainsKey(addToTag))
            {
                tagState.Add(addToTag, 1);
            }
        }
    }

    /// <summary>
    /// 创建物品类型按钮.
    /// </summary>
    private void CreateGoodsTagBtn()
    {
        // Buttons are appended in a fixed order: weapon, equip, pellet, material, accouterment,
        // then sundry. SelectDefaultTag checks categories in the same priority, so when the
        // default is one of these its button is list item 0. ITEM_TAG_ANECDOTE gets no button
        // here.
        if (tagState.ContainsKey(ItemTradeTag.ITEM_TAG_WEAPON))
        {
            GameObject weaponBtnPrefab = ResourceLoader.Load(KEY_ITEM_TAG + "/WeaponTag", typeof(GameObject)) as GameObject;
            IUIListObject weaponBtn = itemTagScrollList.CreateItem(weaponBtnPrefab, "Weapon");
            // The delegate goes on the child named Btn, so tagBtnStateRefresh and SelectDefaultTag
            // look for Btn under each list item.
            UIButton btn = weaponBtn.transform.FindChild("Btn").GetComponent<UIButton>();
            if (btn != null)
            {
                btn.AddInputDelegate(WeaponTagClick);
            }
        }
        if (tagState.ContainsKey(ItemTradeTag.ITEM_TAG_EQUIP))
        {
            GameObject equipBtnPrefab = ResourceLoader.Load(KEY_ITEM_TAG + "/EquipTag", typeof(GameObject)) as GameObject;
            IUIListObject equipBtn = itemTagScrollList.CreateItem(equipBtnPrefab, "Equip");
            UIButton btn = equipBtn.transform.FindChild("Btn").GetComponent<UIButton>();
            if (btn != null)
            {
                btn.AddInputDelegate(EquipTagClick);
            }
        }
        if (tagState.ContainsKey(ItemTradeTag.ITEM_TAG_PELLET))
        {
            GameObject pelletBtnPrefab = ResourceLoader.Load(KEY_ITEM_TAG + "/PelletTag", typeof(GameObject)) as GameObject;
            IUIListObject pelletBtn = itemTagScrollList.CreateItem(pelletBtnPrefab, "Pellet");
            UIButton btn = pelletBtn.transform.FindChild("Btn").GetComponent<UIButton>();
            if (btn != null)
            {
                btn.AddInputDelegate(PelletTagClick);
            }
        }
        if (tagState.ContainsKey(ItemTradeTag.ITEM_TAG_MATERIAL))
        {
            GameObject materialBtnPrefab = ResourceLoader.Load(KEY_ITEM_TAG + "/MaterialTag", typeof(GameObject)) as GameObject;
            IUIListObject materialBtn = itemTagScrollList.CreateItem(materialBtnPrefab, "Material");
            UIButton btn = materialBtn.transform.FindChild("Btn").GetComponent<UIButton>();
            if (btn != null)
            {
                btn.AddInputDelegate(MaterialTagClick);
            }
        }
        if (tagState.ContainsKey(ItemTradeTag.ITEM_TAG_ACCOUTERMENT))
        {
            GameObject immortalPaperBtnPrefab = ResourceLoader.Load(KEY_ITEM_TAG + "/ImmortalPaperTag", typeof(GameObject)) as GameObject;
            IUIListObject immortalPaperBtn = itemTagScrollList.CreateItem(immortalPaperBtnPrefab, "ImmortalPaper");
            UIButton btn = immortalPaperBtn.transform.FindChild("Btn").GetComponent<UIButton>();
            if (btn != null)
            {
                btn.AddInputDelegate(ImmortalPaperTagClick);
            }
        }
        if (tagState.ContainsKey(ItemTradeTag.ITEM_TAG_SUNDRY))
        {
            GameObject sundryBtnPrefab = ResourceLoader.Load(KEY_ITEM_TAG + "/SundryTag", typeof(GameObject)) as GameObject;
            IUIListObject sundryBtn = itemTagScrollList.CreateItem(sundryBtnPrefab, "Sundry");
            UIButton btn = sundryBtn.transform.FindChild("Btn").GetComponent<UIButton>();
            if (btn != null)
            {
                btn.AddInputDelegate(SundryTagClick);
            }
        }

        // The separator item is appended after the category buttons on every call, even when no
        // category button was created, and it gets no delegate.
        GameObject separateDeskPrefab = ResourceLoader.Load(KEY_ITEM_TAG + "/SeparateTag", typeof(GameObject)) as GameObject;               // 载入台;
        itemTagScrollList.CreateItem(separateDeskPrefab, "Separate");
    }

    /// <summary>
    /// Select Default Tag.
    /// </summary>
    private void SelectDefaultTag()
    {
        // Picks the first category present in priority order. When none of the listed categories
        // is present, curTag falls back to ITEM_TAG_BUYBACK.
        if (tagState.ContainsKey(ItemTradeTag.ITEM_TAG_WEAPON))
        {
            curTag = ItemTradeTag.ITEM_TAG_WEAPON;
        }
        else if (tagState.ContainsKey(ItemTradeTag.ITEM_TAG_EQUIP))
        {
            curTag = ItemTradeTag.ITEM_TAG_EQUIP;
        }
        else if (tagState.ContainsKey(ItemTradeTag.ITEM_TAG_PELLET))
        {
            curTag = ItemTradeTag.ITEM_TAG_PELLET;
        }
        else if (tagState.ContainsKey(ItemTradeTag.ITEM_TAG_MATERIAL))
        {
            curTag = ItemTradeTag.ITEM_TAG_MATERIAL;
        }
        else if (tagState.ContainsKey(ItemTradeTag.ITEM_TAG_ACCOUTERMENT))
        {
            curTag = ItemTradeTag.ITEM_TAG_ACCOUTERMENT;
        }
        else if (tagState.ContainsKey(ItemTradeTag.ITEM_TAG_ANECDOTE))
        {
            curTag = ItemTradeTag.ITEM_TAG_ANECDOTE;
        }
        else if (tagState.ContainsKey(ItemTradeTag.ITEM_TAG_SUNDRY))
        {
            curTag = ItemTradeTag.ITEM_TAG_SUNDRY;
        }
        else
        {
            curTag = ItemTradeTag.ITEM_TAG_BUYBACK;
        }
        // Item 0 is set active and has input disabled so it stays highlighted; every other item's
        // Btn is reset to normal and enabled. Items without a Btn child, such as one built from a
        // prefab lacking it, are skipped.
        for (int i = 0; i < itemTagScrollList.Count; i++)
        {
            Transform btnTrans = itemTagScrollList.GetItem(i).transform.FindChild("Btn");
            if (btnTrans != null)
            {
                UIButton btn = btnTrans.GetComponent<UIButton>();
                if (btn != null)
                {
                    if (i == 0)
                    {
                        btn.SetControlState(UIButton.CONTROL_STATE.ACTIVE);
                        btn.controlIsEnabled = false;
                    }
                    else
                    {
                        btn.controlIsEnabled = true;
                        btn.SetControlState(UIButton.CONTROL_STATE.NORMAL);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Switching tabs goes through ItemSellSuccess, which zeroes the shown sell counts, reloads the
    /// shop data and rebuilds the list for the new curTag.
    /// </summary>
    private void ChangeTag()
    {
        ItemSellSuccess();
    }

    /// <summary>
    /// Rebuilds the list for curTag in two passes. The first creates a header per child type and
    /// inserts each item row after its group's existing rows. The second takes every item row back
    /// out and stores it in hideObj, so every group starts collapsed with only its header showing.
    /// </summary>
    private void UpdateList()
    {
        // Also resets itemParentTag, hideObj, the detail area and the pending total before
        // rebuilding.
        ClearItemList();
        foreach (var ownedData in _shopProp.ownedData)
        {
            ItemTradeTag goodTag = GameData.Instance.ShopMan.GetItemTradeTagByItemInfo(ownedData.Value[0].DynamicData);   // 得到背包物品类型;
            if (goodTag != curTag)
            {
                continue;   // 判断筛选类型;
            }
            // A new child type gets its header appended to the end of the list and a count of 1;
            // the header is named with the CHILD_TYPE_ID so ToggleParent can parse it back.
            if (!itemParentTag.ContainsKey(ownedData.Value[0].CHILD_TYPE_ID))
            {
                // 加载父物体;
                IUIListObject parentObj = shopSellScrollList.CreateItem(itemParentPrefab, ownedData.Value[0].DynamicData.ITEM_CHILDTYPE_NAME);
                parentObj.gameObject.name = ownedData.Value[0].CHILD_TYPE_ID.ToString();
                Transform itemName = parentObj.transform.FindChild("ItemName");
                if (itemName != null)
                {
                    SpriteText spriteText = itemName.GetComponent<SpriteText>();
                    if (spriteText != null)
                    {
                        spriteText.Text = ownedData.Value[0].DynamicData.ITEM_CHILDTYPE_NAME;
                    }
                }
                Transform itemBtn = parentObj.transform.FindChild("ItemBtn");
                if (itemBtn != null)
                {
                    UIStateToggleBtn stateBtn = itemBtn.GetComponent<UIStateToggleBtn>();
                    if (stateBtn != null)
                    {
                        stateBtn.AddValueChangedDelegate(ToggleParent);
                    }
                }
                itemParentTag.Add(ownedData.Value[0].CHILD_TYPE_ID, 1);
            }
            else
            {
                itemParentTag[ownedData.Value[0].CHILD_TYPE_ID]++;
            }
            // pos becomes the index of the group's last item row: each group up to and including
            // this one adds one for its header plus its row count. Example: A has 2 rows and B was
            // just created with 1; A gives -1+1+2=2, then B gives 2+1+1=4, so the new B row goes
            // to index 4, right after B's header at 3.
            int pos = -1;
            foreach (var parentObj in itemParentTag)
            {
                pos++;
                pos += parentObj.Value;
                if (parentObj.Key == ownedData.Value[0].CHILD_TYPE_ID)
                {
                    break;
                }
            }
            // One row per ownedData entry, built from its first item; the entry's length is passed
            // as the owned count to show.
            AddItem(ownedData.Value[0], ownedData.Value.Count, pos);
        }

        // Second pass: the first entry of a group removes all of that group's rows. Later entries
        // of the same group find a count of 0, collect nothing and leave the stored list alone
        // because the key already exists.
        foreach (var ownedData in _shopProp.ownedData)
        {
            ItemTradeTag goodTag = GameData.Instance.ShopMan.GetItemTradeTagByItemInfo(ownedData.Value[0].DynamicData);
            if (goodTag != curTag || !itemParentTag.ContainsKey(ownedData.Value[0].CHILD_TYPE_ID))
            {
                continue;
            }
            List<IUIListObject> hideList = new List<IUIListObject>();
            // Each step recomputes pos and removes the group's last row, so hideList ends up
            // holding the rows last first. RemoveItem is called with false, so the rows leave the
            // list without being destroyed and can be inserted again.
            while (itemParentTag[ownedData.Value[0].CHILD_TYPE_ID] != 0)
            {
                int pos = -1;
                foreach (var parentObj in itemParentTag)
                {
                    pos++;
                    pos += parentObj.Value;
                    if (parentObj.Key == ownedData.Value[0].CHILD_TYPE_ID)
                    {
                        break;
                    }
                }
                IUIListObject item = shopSellScrollList.GetItem(pos);
                hideList.Add(item);
                shopSellScrollList.RemoveItem(pos, false);
                itemParentTag[ownedData.Value[0].CHILD_TYPE_ID]--;
            }
            if (!hideObj.ContainsKey(ownedData.Value[0].CHILD_TYPE_ID))
            {
                hideObj.Add(ownedData.Value[0].CHILD_TYPE_ID, hideList);
            }
        }
    }

    /// <summary>
    /// 清除所有数据.
    /// </summary>
    public void ClearALL()
    {
		
        // Empties the item list, the tabs, the shop collections and the row registry.
        ClearItemList();
        ClearTagList();
        ClearShopInfo();
        Sell_item.Clear();
    }

    /// <summary>
    /// 清除商店信息;
    /// </summary>
    public void ClearShopInfo()
    {
        // Clears the buy, pre-buy, owned and pre-sell collections of the ShopProp in place, so any
        // other holder of the same object also sees them empty.
        _shopProp.itemBuyInfoList.Clear();
        _shopProp.preBuyItemInfoList.Clear();
        _shopProp.ownedData.Clear();
        _shopProp.preSellOwnedInfo.Clear();
    }

    /// <summary>
    /// 清除物品列表.
    /// </summary>
    public void ClearItemList()
    {
        if (shopSellScrollList != null)
        {
            // ClearList(true) is asked to destroy the rows it holds. itemParentTag and hideObj are
            // reset with it so the index math starts again from an empty list.
            shopSellScrollList.ClearList(true);
        }
        itemParentTag.Clear();
        hideObj.Clear();

        // These static lists are used with no null check, so Init must have run first.
        m_LeftEquipList.ClearList(true);
        m_BaseList.ClearList(true);

        #region 清除物品详细;
        // Resets the detail area to empty, including the ItemDescription1 and ItemStory1 siblings
        // that hold the split texts, and shows the placeholder icon.
        if (itemInfo_Name != null)
        {
            itemInfo_Name.Text = string.Empty;
        }
        if (null != itemInfo_Description)
        {
            itemInfo_Description.Text = string.Empty;
            itemInfo_Description.transform.parent.FindChild("ItemDescription1").GetComponent<SpriteText>().Text = string.Empty;
        }
        if (null != itemInfo_Story)
        {
            itemInfo_Story.Text = string.Empty;
            itemInfo_Story.transform.parent.FindChild("ItemStory1").GetComponent<SpriteText>().Text = string.Empty;
        }
        if (null != itemAbility)
        {
            itemAbility.Text = string.Empty;
        }
        if (null != itemInfo_Ico)
        {
            itemInfo_Ico.gameObject.renderer.material.mainTexture =
                ResourceLoader.Load("GameLegend/Icon/Item/biglock", typeof(Texture2D)) as Texture2D;
        }
        #endregion

        // The registry is emptied because the rows it pointed to have just been cleared from the
        // list.
        Sell_item.Clear();

        #region 卖出物品最后显示为0;
        // The pending total and its label are reset together, and only when the label exists.
        if (null != _sumLS)
        {
            yushouls = 0;
            _sumLS.Text = "0";
        }
        #endregion
    }

    /// <summary>
    /// Clear TagList.
    /// </summary>
    public void ClearTagList()
    {
        // Tab buttons and tagState are cleared together, so LoadTagInfo and CreateGoodsTagBtn
        // start from nothing.
        if (itemTagScrollList != null)
        {
            itemTagScrollList.ClearList(true);
        }
        tagState.Clear();
    }

    /// <summary>
    /// 添加子物体;
    /// </summary>
    public void AddItem(CItemBase itemBase, int ownedDataCount, int pos)
    {
        // Creates one item row at index pos and wires its buttons. Nothing is created when the row
        // prefab is missing or the item has an empty name; both cases are only logged.
        if (null == itemPrefab)
        {
            Debug.Log("Shop Sell Plane List Child Prefab Error!");
            return;
        }
        string itemName = itemBase.Name;
        if (null == itemName || itemName.Length <= 0)
        {
            Debug.Log("Shop Sell Plane AddItem Error By " + itemBase.ITEM_STATIC_ID);
            return;
        }
        // Inserted at pos rather than appended, so the row lands directly below its group's
        // earlier rows.
        IUIListObject obj = shopSellScrollList.CreateItem(itemPrefab, pos, itemName);
        // The handlers parse this name with Convert.ToUInt32 and compare it with
        // ITEM_STATIC_ID.ToString(), and ItemSellSuccess finds the row by it under Mover, so it
        // must stay the plain number.
        obj.gameObject.name = itemBase.ITEM_STATIC_ID.ToString();            // 以静态id为当前物体名称,便于查找;
        // Each created row is kept for SellThisAllClick, which searches this list by name.
        if (!Sell_item.Contains(obj))
        {
            Sell_item.Add(obj);
        }

        #region 背包中物品颜色;
        // Name colour depends on TYPE_ID: type 1 gets one colour and every other type another,
        // which type 4 then overrides with white.
        if (itemBase.TYPE_ID == 1)
        {
            ((obj.transform.FindChild("ItemName").GetComponent<MeshRenderer>())).material.color = new Color(1, 0.938f, 0.031f, 1);
        }
        else
        {
            (obj.transform.FindChild("ItemName").GetComponent<MeshRenderer>()).material.color = new Color(0.2f, 0.9f, 0.8f, 1f);
            if (itemBase.TYPE_ID == 4)
            {
                (obj.transform.FindChild("ItemName").GetComponent<MeshRenderer>()).material.color = new Color(1, 1, 1);
            }
        }

        // Every mixture entry is then checked; a match sets a colour by mixture type, and a later
        // match overrides an earlier one. The test is a substring match on the decimal text, so
        // mixture ID 12 also matches static ID 5123.
        for (int i = 0; i < Player.Instance.m_cMixtureSmelt.MixtureDatas.Count; i++)
        {
            if (itemBase.ITEM_STATIC_ID.ToString().Contains(Player.Instance.m_cMixtureSmelt.MixtureDatas[i].ID.ToString()) &&
                Player.Instance.m_cMixtureSmelt.MixtureDatas[i].Type.ToString() == "MIT_PILL")
            {
                (obj.transform.FindChild("ItemName").GetComponent<MeshRenderer>()).material.color = new Color(0.2f, 0.7f, 0.2f, 1.0f);               // 绿色;
            }
            if (itemBase.ITEM_STATIC_ID.ToString().Contains(Player.Instance.m_cMixtureSmelt.MixtureDatas[i].ID.ToString()) &&
                Player.Instance.m_cMixtureSmelt.MixtureDatas[i].Type.ToString() == "MIT_AMULET")
            {
                (obj.transform.FindChild("ItemName").GetComponent<MeshRenderer>()).material.color = new Color(0.3f, 0.3f, 0.9f, 1.0f);               // 蓝色;
            }
            if (itemBase.ITEM_STATIC_ID.ToString().Contains(Player.Instance.m_cMixtureSmelt.MixtureDatas[i].ID.ToString()) &&
                Player.Instance.m_cMixtureSmelt.MixtureDatas[i].Type.ToString() == "MIT_WARE")
            {
                (obj.transform.FindChild("ItemName").GetComponent<MeshRenderer>()).material.color = new Color(1.0f, 0.329f, 0.031f, 1.0f);                // 红色;
            }
        }
        #endregion

        // Shows the length of the owned entry passed in by UpdateList.
        Transform ownedCount = obj.transform.FindChild("OwnedCount");
        if (ownedCount != null)
        {
            SpriteText spriteText = ownedCount.GetComponent<SpriteText>();
            if (spriteText != null)
            {
                spriteText.Text = ownedDataCount.ToString();
            }
        }

        Transform itemIcon = obj.transform.FindChild("ItemIcon");
        if (itemIcon != null)
        {
            UIButton btn = itemIcon.GetComponent<UIButton>();
            if (btn != null)
            {
                btn.renderer.material.mainTexture = ResourceLoader.Load(itemBase.SmallIco, typeof(Texture2D)) as Texture2D;
            }
        }

        Transform itemBtn = obj.transform.FindChild("ItemBtn");                                                         // 注入的按键回调无法获取,所以放到外层;
        if (itemBtn != null)
        {
            UIButton btn = itemBtn.GetComponent<UIButton>();
            if (btn != null)
            {
                btn.AddInputDelegate(SelectOneItemClick);
            }
        }

        // The minus and plus buttons move single units between the owned and sell counts; see
        // DecSellNumClick and IncSellNumClick.
        Transform decNumIcon = obj.transform.FindChild("DecNumIcon");
        if (decNumIcon != null)
        {
            UIButton btn = decNumIcon.GetComponent<UIButton>();
            if (btn != null)
            {
                btn.AddInputDelegate(DecSellNumClick);
            }
        }
        Transform incNumIcon = obj.transform.FindChild("IncNumIcon");
        if (incNumIcon != null)
        {
            UIButton btn = incNumIcon.GetComponent<UIButton>();
            if (btn != null)
            {
                btn.AddInputDelegate(IncSellNumClick);
            }
        }

        // A row without SellThisAllBtn, or without a UIButton on it, stops here, so its price and
        // sell-count texts keep whatever the prefab holds.
        Transform sellThisAllBtn = obj.transform.FindChild("SellThisAllBtn");
        if (sellThisAllBtn == null)
        {
            return;
        }
        UIButton sellBtn = sellThisAllBtn.GetComponent<UIButton>();
        if (sellBtn == null)
        {
            return;
        }
        sellBtn.AddInputDelegate(SellThisAllClick);
        // The button's name holds the row's list index at creation; SellThisAllClick parses it
        // with Convert.ToInt16, so it must stay numeric.
        sellBtn.name = obj.Index.ToString();

        //设置出售价格;
        if (_shopProp.IfItemCanSellByID(itemBase.ID))
        {
            // A sellable item shows its IAT_SELL_PRICE, which the dynamic attribute map must
            // contain, and a sell count of 0.
            Transform itemPrice = obj.transform.FindChild("ItemPrice");
            if (itemPrice != null)
            {
                SpriteText price = itemPrice.GetComponent<SpriteText>();
                if (price != null)
                {
                    price.Text = itemBase.DynamicData.ITEM_ITEMATT_MAP[ITEM_ATTRIBUTE_TYPE.IAT_SELL_PRICE].ToString();
                }
            }
            Transform sellCount = obj.transform.FindChild("SellCount");
            if (sellCount != null)
            {
                SpriteText count = sellCount.GetComponent<SpriteText>();
                if (count != null)
                {
                    count.Text = "0";
                }
            }
        }
        else
        {
            // Items the shop will not buy show " - " in both texts and get a disabled sell button;
            // the count handlers treat a " - " sell count as not sellable and skip it.
            Transform itemPrice = obj.transform.FindChild("ItemPrice");
            if (itemPrice != null)
            {
                SpriteText price = itemPrice.GetComponent<SpriteText>();
                if (price != null)
                {
                    price.Text = " - ";
                }
            }
            Transform sellCount = obj.transform.FindChild("SellCount");
            if (sellCount != null)
            {
                SpriteText count = sellCount.GetComponent<SpriteText>();
                if (count != null)
                {
                    count.Text = " - ";
                }
            }
            sellBtn.SetControlState(UIButton.CONTROL_STATE.DISABLED);
        }
    }

    #region 点按物品物品或出售物品，让出售物品物品属性显示;
    /// <summary>
    /// SelectOneItemClick.
    /// </summary>
    /// <param name="pt"></param>
    private void SelectOneItemClick(ref POINTER_INFO pt)
    {
        // Only taps are handled; other events pass through the switch.
        switch (pt.evt)
        {
            case POINTER_INFO.INPUT_EVENT.TAP:
                {
                    // Resets the ItemBtn of every row now in the list, then marks the tapped row's
                    // ItemBtn active and disables it so the highlight stays.
                    for (int i = 0; i < shopSellScrollList.Count; i++)
                    {
                        Transform itemBtnTrans = shopSellScrollList.GetItem(i).transform.FindChild("ItemBtn");
                        if (itemBtnTrans != null)
                        {
                            UIButton itemBtn = itemBtnTrans.GetComponent<UIButton>();
                            if (itemBtn != null)
                            {
                                itemBtn.controlIsEnabled = true;
                                itemBtn.SetControlState(UIButton.CONTROL_STATE.NORMAL);
                            }
                        }
                    }
                    // targetObj can be ItemBtn itself or a sibling button that forwarded its
                    // event, and in both cases its parent is the row.
                    Transform tmpItemBtnTrans = pt.targetObj.transform.parent.FindChild("ItemBtn");
                    if (tmpItemBtnTrans != null)
                    {
                        UIButton itemBtn = tmpItemBtnTrans.GetComponent<UIButton>();
                        if (itemBtn != null)
                        {
                            itemBtn.SetControlState(UIButton.CONTROL_STATE.ACTIVE);
                            itemBtn.controlIsEnabled = false;
                        }
                    }

                    EZGUIManager.SetSoundEx(5018, EZGUIManager._aClick);
                    m_LeftEquipList.ClearList(true);
                    m_BaseList.ClearList(true);
                    // The row name is the static ID. It is parsed as UInt32 and widened to ulong,
                    // so a name outside the UInt32 range makes Convert.ToUInt32 throw an
                    // OverflowException.
                    ulong ulItemStaticID = Convert.ToUInt32(pt.targetObj.transform.parent.gameObject.name);
                    ItemPropertyConfig config;
                    // When no static config exists for the ID, the detail area is blanked the same
                    // way ClearItemList does it.
                    if (!GameData.Instance.ItemStaticMan.TryGetItemInfoByID(ulItemStaticID, out config))
                    {
                        #region 当前物品不存在时的样式设置;
                        if (null != itemInfo_Name)
                        {
                            itemInfo_Name.Text = string.Empty;
                        }
                        if (null != itemInfo_Description)
                        {
                            itemInfo_Description.Text = string.Empty;
                            itemInfo_Description.transform.parent.FindChild("ItemDescription1").GetComponent<SpriteText>().Text = string.Empty;
                        }
                        if (null != itemInfo_Story)
                        {
                            itemInfo_Story.Text = string.Empty;
                            itemInfo_Story.transform.parent.FindChild("ItemStory1").GetComponent<SpriteText>().Text = string.Empty;
                        }
                        if (null != itemAbility)
                        {
                            itemAbility.Text = string.Empty;
                        }
                        if (null != itemInfo_Ico)
                        {
                            itemInfo_Ico.gameObject.renderer.material.mainTexture =
                                ResourceLoader.Load("GameLegend/Icon/Item/biglock", typeof(Texture2D)) as Texture2D;
                        }
                        #endregion 
                    }
                    else
                    {
                        #region 当前物品存在时的样式设置;
                        if (null != itemInfo_Ico)
                        {
                            itemInfo_Ico.gameObject.renderer.material.mainTexture =
                                ResourceLoader.Load(config.ITEM_ICOPATH_BIG, typeof(Texture2D)) as Texture2D;
                        }
                        if (null != itemInfo_Name)
                        {
                            itemInfo_Name.Text = config.ITEM_NAME;
                            // The name is aligned to the icon's x first, because the description
                            // and the story are then placed relative to the name.
                            itemInfo_Name.transform.position = new Vector3(itemInfo_Ico.transform.position.x, itemInfo_Name.transform.position.y, itemInfo_Name.transform.position.z);
                        }
                        if (null != itemInfo_Description)
                        {
                            // The description goes 2.3 left of the name and one text line
                            // (characterSize times lineSpacing) plus 1.5 below it.
                            itemInfo_Description.transform.position = new Vector3(itemInfo_Name.transform.position.x - 2.3f, itemInfo_Name.transform.position.y - 1.0f * itemInfo_Name.characterSize * itemInfo_Name.lineSpacing - 1.5f, itemInfo_Name.transform.position.z);
                            // Characters 0 to 5 go into tmp1 and the rest into tmp2. For
                            // "ABCDEFGHIJ", tmp1 is "ABCDEF" and tmp2 is "GHIJ"; a description of
                            // six characters or fewer leaves tmp2 empty.
                            char[] tmpChar =  config.ITEM_DESC.ToCharArray();
                            string tmp1 = string.Empty;
                            string tmp2 = string.Empty;
                            for (int line = 0; line < config.ITEM_DESC.Length; line++)
                            {
                                if (line <= 5)
                                {
                                    tmp1 += tmpChar[line];
                                }
                                else
                                {
                                    tmp2 += tmpChar[line];
                                }
                            }
                            itemInfo_Description.Text = tmp2;
                            // The first six characters go to ItemDescription1 after eight spaces,
                            // placed 0.6 above the main description, which shows the rest.
                            itemInfo_Description.transform.parent.FindChild("ItemDescription1").GetComponent<SpriteText>().Text = "        " +  tmp1;
                            itemInfo_Description.transform.parent.FindChild("ItemDescription1").transform.position = new Vector3(itemInfo_Description.transform.position.x, itemInfo_Description.transform.position.y + 0.6f, itemInfo_Description.transform.position.z);
                        }

                        // PushAttribute runs before the story text is set; for items with
                        // ITEM_TYPE_ID 1 it also writes the first base attribute into ItemStory1.
                        PushAttribute(config.ITEM_STATIC_ID, config.ITEM_NAME, config, m_LeftEquipList);

                        // 装备介绍;
                        if (config.ITEM_TYPE_ID == (int)E_ITEMTYPE.IT_EQUIP)
                        { 
                            // Only equipment shows its intro text; for every other type the story
                            // is cleared.
                            itemInfo_Story.Text = config.ITEM_INTRO;
                        }
                        else
                        {
                            itemInfo_Story.Text = string.Empty;
                        }
                        // The story goes 1.0 below the name, and ItemStory1 is moved onto the same
                        // spot.
                        itemInfo_Story.transform.position = new Vector3(itemInfo_Name.transform.position.x, itemInfo_Name.transform.position.y - 1.0f, itemInfo_Name.transform.position.z);
                        itemInfo_Story.transform.parent.FindChild("ItemStory1").position = itemInfo_Story.transform.position;
                        #endregion
                    }
                }
                break;
        }
    }
    /// <summary>
    /// 添加点按物品属性列表.
    /// </summary>
    /// <param name="id"></param>
    /// <param name="name"></param>
    /// <param name="config"></param>
    /// <param name="scrol"></param>
    #region 添加点按物品属性列表;
    private void PushAttribute(ulong id, string name, ItemPropertyConfig config, UIScrollList scrol)
    {
        // Builds the attribute lines for one item and appends one row per line to scrol: at most
        // two base attributes from ITEM_ATTRIBUTES_MAP, then every entry of
        // ITEM_ADDATTRIBUTES_MAP.
        m_AttList.Clear();//清除数据
        string[] info1 = new string[2];
        info1[0] = string.Empty;
        info1[1] = string.Empty;
        // info2 has four slots and the add-attribute loop has no bound of its own, so the config
        // is expected to hold at most four add-attributes.
        string[] info2 = new string[4];
        info2[0] = string.Empty;
        info2[1] = string.Empty;
        info2[2] = string.Empty;
        info2[3] = string.Empty;
        string separate = ":";
        List<ATTRIBUTE_TYPE> attTypeList = new List<ATTRIBUTE_TYPE>();//安装数值类型
        List<ITEM_ADD_ATTRIBUTE> itemAddAttList = new List<ITEM_ADD_ATTRIBUTE>();//安装加成系数类型
        List<string> list = new List<string>();

        if (config.ITEM_ATTRIBUTES_MAP.Count > 0)
        {
            int i = 0;
            // The map's enumeration order decides which two base attributes are shown and in what
            // order.
            foreach (var info in config.ITEM_ATTRIBUTES_MAP)
            {
                if (i > 1)
                {
                    break;
                }
                // Each line is name, colon, value, with "+" added only above zero: 5 shows as
                // "+5", -3 as "-3" and 0 as "0".
                info1[i] = ModAttribute.GetAttributeName(info.Key);
                info1[i] += separate;
                float fValue = config.ITEM_ATTRIBUTES_MAP[info.Key];
                info1[i] += fValue > 0 ? "+" : string.Empty;
                info1[i] += fValue.ToString();
                list.Add(info1[i]);//保存数据
                // The first base attribute is also written to ItemStory1 when ITEM_TYPE_ID is 1;
                // otherwise ItemStory1 is blanked.
                if (i == 0)
                {
                    if (config.ITEM_TYPE_ID == 1)
                    {
                        itemInfo_Story.transform.parent.FindChild("ItemStory1").GetComponent<SpriteText>().Text = info1[i];
                    }
                    else
                    {
                        itemInfo_Story.transform.parent.FindChild("ItemStory1").GetComponent<SpriteText>().Text = string.Empty;
                    }
                }
                i++;
            }
        }
        if (config.ITEM_ADDATTRIBUTES_MAP.Count > 0)
        {
            int j = 0;
            foreach (var info in config.ITEM_ADDATTRIBUTES_MAP)
            {
                // GetItemAddAttributeName returns a pair of display name (Key) and suffix (Value),
                // and it is called for each entry to read both.
                info2[j] = CItemStaticManager.GetItemAddAttributeName(info.Key).Key;
                info2[j] += separate;
                float value = config.ITEM_ADDATTRIBUTES_MAP[info.Key];
                info2[j] += value > 0 ? "+" : string.Empty;
                // With a non-empty suffix the value is scaled by 100, so 0.5 shows as "+50"
                // followed by the suffix; with an empty suffix the raw value is shown.
                if (CItemStaticManager.GetItemAddAttributeName(info.Key).Value != string.Empty)
                {
                    info2[j] += value * 100 +  CItemStaticManager.GetItemAddAttributeName(info.Key).Value;
                }
                else
                {
                    info2[j] += value;
                }
                list.Add(info2[j]);//保存数据
                j++;
            }
        }
        // m_AttList was cleared on entry, so the new list is stored on every call and TryGetValue
        // below finds it.
        if (!m_AttList.ContainsKey(id))
        {
            m_AttList.Add(id, list);
        }

        List<string> _addList;//添加列表物体;
        if (m_AttList.TryGetValue(id, out _addList))
        {
            for (int i = 0; i < _addList.Count; i++)
            {
                // Each row takes the item name as its list-item name and one attribute line as its
                // text.
                IUIListObject newItem = scrol.CreateItem(m_LeftChildPrefab, name);
                Transform trans = newItem.transform.FindChild("ItemName");
                if (trans != null)
                {
                    SpriteText spriteText = trans.GetComponent<SpriteText>();
                    if (null != spriteText)
                    {
                        spriteText.Text = _addList[i];
                    }
                }
            }
        }
    }
    #endregion;
    #endregion;

    /// <summary>
    /// Dec All Sell Number.
    /// </summary>
    /// <param name="pt"></param>
    private void DecSellNumClick(ref POINTER_INFO pt)
    {
        // Moves one unit from the sell count back to the owned count. PRESS and RELEASE are only
        // forwarded unchanged to the row's ItemBtn.
        Transform ownedCountTrans = null;
        Transform sellCountTrans = null;
        switch (pt.evt)
        {
            case POINTER_INFO.INPUT_EVENT.TAP:
                {
                    ownedCountTrans = pt.targetObj.transform.parent.FindChild("OwnedCount");
                    sellCountTrans = pt.targetObj.transform.parent.FindChild("SellCount");
                    // The tap is forwarded to the row's ItemBtn through OnInput before the counts
                    // change.
                    Transform itemBtn = pt.targetObj.transform.parent.FindChild("ItemBtn");
                    if (itemBtn != null)
                    {
                        UIButton btn = itemBtn.GetComponent<UIButton>();
                        if (btn != null)
                        {
                            btn.OnInput(ref pt);
                        }
                    }
                    // itemCID is the row's static ID and the key into _shopProp.preSellOwnedInfo,
                    // which must already hold an entry for it.
                    ulong itemCID = Convert.ToUInt32(pt.targetObj.transform.parent.gameObject.name);
                    if (ownedCountTrans != null && sellCountTrans != null)
                    {
                        SpriteText ownedCount = ownedCountTrans.GetComponent<SpriteText>();
                        SpriteText sellCount = sellCountTrans.GetComponent<SpriteText>();
                        if (ownedCount != null && sellCount != null && sellCount.Text != " - ")
                        {
                            // The sell-count text is parsed as Int16. A unit moves back only while
                            // something is marked for sale and the owned count is below 99.
                            // Example: owned 3 and sell 2 become owned 4 and sell 1, and one sell
                            // price is subtracted from yushouls.
                            int leftNum = Convert.ToInt16(sellCount.Text);
                            if (leftNum > 0 && _shopProp.preSellOwnedInfo[itemCID] < 99)
                            {
                                _shopProp.preSellOwnedInfo[itemCID]++;
                                leftNum--;
                                // When nothing is left marked, the owned count's colour changes
                                // away from the red that IncSellNumClick sets.
                                if (leftNum == 0)
                                {
                                    Color color = new Color(199.0f / 255.0f, 1.0f, 0.0f, 1.0f);
                                    ownedCount.Color = color;
                                }
                                ownedCount.Text = _shopProp.preSellOwnedInfo[itemCID].ToString();
                                sellCount.Text = leftNum.ToString();
                                #region 点击预出售物品的数值减去七夕;
                                // The price comes from the first item of the ownedData entry whose
                                // static ID text equals the row name.
                                foreach (var ownedData in _shopProp.ownedData)
                                {
                                    ulong ItemStaticID = ownedData.Value[0].ITEM_STATIC_ID;
                                    if (ItemStaticID.ToString() == pt.targetObj.transform.parent.name)
                                    {
                                        yushouls -= ownedData.Value[0].DynamicData.ITEM_ITEMATT_MAP[ITEM_ATTRIBUTE_TYPE.IAT_SELL_PRICE];
                                    }
                                }
                                #endregion
                            }
                        }
                    }
                    // The total label is refreshed on every tap, even when no count changed.
                    _sumLS.Text = yushouls.ToString();
                }
                break;
            // PRESS and RELEASE go to ItemBtn unchanged, with no count changes.
            case POINTER_INFO.INPUT_EVENT.PRESS:
                {
                    Transform btnTrans = pt.targetObj.transform.parent.FindChild("ItemBtn");
                    if (btnTrans != null)
                    {
                        UIButton btn = btnTrans.GetComponent<UIButton>();
                        if (btn != null)
                        {
                            btn.OnInput(ref pt);
                        }
                    }
                }
                break;
            case POINTER_INFO.INPUT_EVENT.RELEASE:
                {
                    Transform btnTrans = pt.targetObj.transform.parent.FindChild("ItemBtn");
                    if (btnTrans != null)
                    {
                        UIButton btn = btnTrans.GetComponent<UIButton>();
                        if (btn != null)
                        {
                            btn.OnInput(ref pt);
                        }
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Inc All Sell Number.
    /// </summary>
    /// <param name="pt"></param>
    private void IncSellNumClick(ref POINTER_INFO pt)
    {
        // Works like DecSellNumClick in the other direction: it marks one more unit for sale while
        // the owned count is above zero.
        Transform ownedCountTrans = null;
        Transform sellCountTrans = null;
        switch (pt.evt)
        {
            case POINTER_INFO.INPUT_EVENT.TAP:
                {
                    ownedCountTrans = pt.targetObj.transform.parent.FindChild("OwnedCount");
                    sellCountTrans = pt.targetObj.transform.parent.FindChild("SellCount");
                    Transform itemBtn = pt.targetObj.transform.parent.FindChild("ItemBtn");
                    if (itemBtn != null)
                    {
                        UIButton btn = itemBtn.GetComponent<UIButton>();
                        if (btn != null)
                        {
                            btn.OnInput(ref pt);
                        }
                    }
                    ulong itemCID = Convert.ToUInt32(pt.targetObj.transform.parent.gameObject.name);
                    if (ownedCountTrans != null && sellCountTrans != null)
                    {
                        SpriteText ownedCount = ownedCountTrans.GetComponent<SpriteText>();
                        SpriteText sellCount = sellCountTrans.GetComponent<SpriteText>();
                        if (ownedCount != null && sellCount != null && sellCount.Text != " - ")
                        {
                            int leftNum = Convert.ToInt16(sellCount.Text);
                            // Example: owned 4 and sell 1 become owned 3 and sell 2; the owned
                            // count turns red and one sell price is added to yushouls.
                            if (_shopProp.preSellOwnedInfo[itemCID] > 0)
                            {
                                _shopProp.preSellOwnedInfo[itemCID]--;
                                ownedCount.Color = Color.red;
                                leftNum++;
                                ownedCount.Text = _shopProp.preSellOwnedInfo[itemCID].ToString();
                                sellCount.Text = leftNum.ToString();
                                #region 点击预出售物品的数值加上七夕;
                                foreach (var ownedData in _shopProp.ownedData)
                                {
                                    ulong ItemStaticID = ownedData.Value[0].ITEM_STATIC_ID;
                                    if (ItemStaticID.ToString() == pt.targetObj.transform.parent.name)
                                    {
                                        yushouls += ownedData.Value[0].DynamicData.ITEM_ITEMATT_MAP[ITEM_ATTRIBUTE_TYPE.IAT_SELL_PRICE];
                                    }
                                }
                                #endregion
                            }
                        }
                    }
                    _sumLS.Text = yushouls.ToString();
                }
                break;
            case POINTER_INFO.INPUT_EVENT.PRESS:
                {
                    Transform btnTrans = pt.targetObj.transform.parent.FindChild("ItemBtn");
                    if (btnTrans != null)
                    {
                        UIButton btn = btnTrans.GetComponent<UIButton>();
                        if (btn != null)
                        {
                            btn.OnInput(ref pt);
                        }
                    }
                }
                break;
            case POINTER_INFO.INPUT_EVENT.RELEASE:
                {
                    Transform btnTrans = pt.targetObj.transform.parent.FindChild("ItemBtn");
                    if (btnTrans != null)
                    {
                        UIButton btn = btnTrans.GetComponent<UIButton>();
                        if (btn != null)
                        {
                            btn.OnInput(ref pt);
                        }
                    }
                }
                break;
        }
    }

    /// <summary>
    /// SellThisAll Button Click;
    /// </summary>
    private void SellThisAllClick(ref POINTER_INFO pt)
    {
        // Sells a row's whole owned entry at once. On TAP it forwards the event to ItemBtn,
        // removes the row's pending sell count from yushouls and credits the player. It then asks
        // _shopProp to sell the items and removes the row and its bookkeeping.
        switch (pt.evt)
        {
            case POINTER_INFO.INPUT_EVENT.TAP:
                {
                    Transform itemBtn = pt.targetObj.transform.parent.FindChild("ItemBtn");
                    if (itemBtn != null)
                    {
                        UIButton btn = itemBtn.GetComponent<UIButton>();
                        if (btn != null)
                        {
                            btn.OnInput(ref pt);
                        }
                    }
                    Transform countTrans = pt.targetObj.transform.parent.FindChild("SellCount");
                    if (countTrans == null)
                    {
                        break;
                    }
                    SpriteText count = countTrans.GetComponent<SpriteText>();
                    #region 出售全部的物品减去七夕;
                    // The row's marked units are taken out of yushouls, since the whole entry is
                    // sold here. Example: a sell count of 2 at price 10 takes 20 off the total.
                    int sellNum = Convert.ToInt16(count.Text);
                    foreach (var ownedData in _shopProp.ownedData)
                    {
                        ulong ItemStaticID = ownedData.Value[0].ITEM_STATIC_ID;
                        if (ItemStaticID.ToString() == pt.targetObj.transform.parent.name)
                        {
                            if (sellNum != 0)
                            {
                                yushouls -= sellNum * ownedData.Value[0].DynamicData.ITEM_ITEMATT_MAP[ITEM_ATTRIBUTE_TYPE.IAT_SELL_PRICE];
                            }
                            // The player's money is raised directly by the entry's length times
                            // the sell price, without going through yushouls.
                            Player.Instance.m_cModAttribute.UpdateAttributeNum(ATTRIBUTE_TYPE.ATT_MONEY, ownedData.Value.Count * ownedData.Value[0].DynamicData.ITEM_ITEMATT_MAP[ITEM_ATTRIBUTE_TYPE.IAT_SELL_PRICE], true);
                        }
                    }
                    #endregion
                   
                    _sumLS.Text = yushouls.ToString();
                    if (count == null)
                    {
                        break;
                    }
                    if (count.Text != " - ")
                    {
                        ulong itemStaticID = Convert.ToUInt32(pt.targetObj.transform.parent.gameObject.name);
                        // count2 is the full length of the owned entry, not the marked count.
                        int count2 = _shopProp.ownedData[itemStaticID].Count;
                        // A failed sale closes the shop through ItemSellFailed.
                        if (!_shopProp.SellItemByID(itemStaticID, count2, ItemOwner.ITO_HEROFOLDER))
                        {
                            ItemSellFailed();
                            break;
                        }

                        count.Text = "0";
                        int partIndex = Convert.ToInt16(pt.targetObj.name);
                        // Every registered row named after this static ID is taken out of the
                        // list, with RemoveItem called with false as elsewhere.
                        for (int i = 0; i < Sell_item.Count; i++)
                        {
                            if (Sell_item[i].name == itemStaticID.ToString() && Sell_item[i] != null)
                            {
                                shopSellScrollList.RemoveItem(Sell_item[i], false);
                                Sell_item.Remove(Sell_item[i]);
                            }
                        }
                        // The group's count is lowered before the entry is removed, because the
                        // group key is read from that entry; the header stays even when the count
                        // reaches 0.
                        itemParentTag[_shopProp.ownedData[itemStaticID][0].CHILD_TYPE_ID]--;
                        // Removing the owned and pre-sell entries keeps the count handlers and the
                        // confirm button from seeing this item again.
                        _shopProp.ownedData.Remove(itemStaticID);
                        _shopProp.preSellOwnedInfo.Remove(itemStaticID);
                    }
                    EZGUIManager.SetSoundEx(5022, EZGUIManager._aButtonTwoClick);
                }
                break;
            case POINTER_INFO.INPUT_EVENT.PRESS:
                {
                    Transform btnTrans = pt.targetObj.transform.parent.FindChild("ItemBtn");
                    if (btnTrans != null)
                    {
                        UIButton btn = btnTrans.GetComponent<UIButton>();
                        if (btn != null)
                        {
                            btn.OnInput(ref pt);
                        }
                    }
                }
                break;
            case POINTER_INFO.INPUT_EVENT.RELEASE:
                {
                    Transform btnTrans = pt.targetObj.transform.parent.FindChild("ItemBtn");
                    if (btnTrans != null)
                    {
                        UIButton btn = btnTrans.GetComponent<UIButton>();
                        if (btn != null)
                        {
                            btn.OnInput(ref pt);
                        }
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Yes To Sell;
    /// </summary>
    private void YesToSellClick(ref POINTER_INFO pt)
    {
        // Confirms all marked sales. For each pre-sell entry, the number sold is the owned length
        // minus the count left in preSellOwnedInfo, so 5 owned with 3 left sells 2. Entries with
        // nothing marked are skipped, and a failed sale closes the shop and ends the loop.
        POINTER_INFO.INPUT_EVENT evt = pt.evt;
        switch (evt)
        {
            case POINTER_INFO.INPUT_EVENT.TAP:
                {
                    #region 出售全部物品增加七夕;
                    foreach (var soldData in _shopProp.preSellOwnedInfo)
                    {
                        int count = _shopProp.ownedData[soldData.Key].Count;
                        if (soldData.Value != count)
                        {
                            if (!_shopProp.SellItemByID(soldData.Key, count - soldData.Value, ItemOwner.ITO_HEROFOLDER))
                            {
                                ItemSellFailed();
                                break;
                            }
                        }
                    }
                    #endregion

                    // Then yushouls is added to the player's money, the money label is refreshed
                    // and the total reset, and ItemSellSuccess reloads the data and rebuilds the
                    // list.
                    Player player = (Player)SceneManager.RoleMan.GetRole(Player.currentPlayerId); //current Main Player;
                    _sumLS.Text = "0";
                    Player.Instance.m_cModAttribute.UpdateAttributeNum(ATTRIBUTE_TYPE.ATT_MONEY, yushouls, true);
                    _possessionStone.Text = player.m_cModAttribute.GetAttributeValue(ATTRIBUTE_TYPE.ATT_MONEY).ToString();
                    yushouls = 0;
                    ItemSellSuccess();
                    EZGUIManager.SetSoundEx(5022, EZGUIManager._aButtonTwoClick);

                    // The counts of the player's E and R items are copied into the skill and props
                    // panels. A count of "0" changes that slot's texture through
                    // SetOneItemTexture.
                    SkillUIManager.m_AValue.Text = GameData.Instance.ItemMan.GetItemCount(Player.Instance.m_RoleGrowDatas.E).ToString();
                    SkillUIManager.m_BValue.Text = GameData.Instance.ItemMan.GetItemCount(Player.Instance.m_RoleGrowDatas.R).ToString();

                    PropsPlane.m_AValue.Text = GameData.Instance.ItemMan.GetItemCount(Player.Instance.m_RoleGrowDatas.E).ToString();
                    PropsPlane.m_BValue.Text = GameData.Instance.ItemMan.GetItemCount(Player.Instance.m_RoleGrowDatas.R).ToString();

                    if (SkillUIManager.m_AValue.Text == "0")
                    {
                        SkillUIManager.instance.SetOneItemTexture(0, Player.Instance.m_RoleGrowDatas.m_proE, true, TYPE.ALL);
                    }
                    if (SkillUIManager.m_BValue.Text == "0")
                    {
                        SkillUIManager.instance.SetOneItemTexture(1, Player.Instance.m_RoleGrowDatas.m_proR, true, TYPE.ALL);
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Leave Shop;
    /// </summary>
    private void LeaveShopClick(ref POINTER_INFO pt)
    {
        // On TAP the panel's own Hide starts at once, and this class's Hide, which restarts game
        // time and clears everything, runs 0.4 seconds later through TimeOutManager.
        POINTER_INFO.INPUT_EVENT evt = pt.evt;
        switch (evt)
        {
            case POINTER_INFO.INPUT_EVENT.TAP:
                {
                    //隐藏出售和其他;
                    (planeObj.transform.GetComponent<UIBistateInteractivePanel>()).Hide();
                    TimeOutManager.SetTimeOut(Main.Instance.transform, 0.4f, Hide);
                    // Marked units are dropped without being sold, and the E and R item counts are
                    // refreshed the same way as after a confirmed sale.
                    _sumLS.Text = "0";
                    yushouls = 0;
                    EZGUIManager.SetSoundEx(5026, EZGUIManager._aPickAllPick);

                    SkillUIManager.m_AValue.Text = GameData.Instance.ItemMan.GetItemCount(Player.Instance.m_RoleGrowDatas.E).ToString();
                    SkillUIManager.m_BValue.Text = GameData.Instance.ItemMan.GetItemCount(Player.Instance.m_RoleGrowDatas.R).ToString();

                    PropsPlane.m_AValue.Text = GameData.Instance.ItemMan.GetItemCount(Player.Instance.m_RoleGrowDatas.E).ToString();
                    PropsPlane.m_BValue.Text = GameData.Instance.ItemMan.GetItemCount(Player.Instance.m_RoleGrowDatas.R).ToString();

                    if (SkillUIManager.m_AValue.Text == "0")
                    {
                        SkillUIManager.instance.SetOneItemTexture(0, Player.Instance.m_RoleGrowDatas.m_proE, true, TYPE.ALL);
                    }
                    if (SkillUIManager.m_BValue.Text == "0")
                    {
                        SkillUIManager.instance.SetOneItemTexture(1, Player.Instance.m_RoleGrowDatas.m_proR, true, TYPE.ALL);
                    }
                }
                break;
        }
    }

    
    /// <summary>
    /// 展开闭合物体菜单项.
    /// </summary>
    /// <param name="obj"></param>
    private void ToggleParent(IUIObject obj)
    {
        // Returns for a null object, or for one that has no UIStateToggleBtn.
        if (null == obj || null == obj.gameObject)
        {
            return;
        }
        UIStateToggleBtn stateToggleBtn = obj.transform.GetComponent<UIStateToggleBtn>();
        if (stateToggleBtn == null)
        {
            return;
        }
        EZGUIManager.SetSoundEx(5006, EZGUIManager._aTagTwo);
        // The toggle's parent is the header, whose name is the CHILD_TYPE_ID set in UpdateList.
        int hashCode = Convert.ToInt32(obj.transform.parent.gameObject.name);
        #region hide and show child object;
        List<IUIListObject> childList = new List<IUIListObject>();
        // StateNum 1 collapses the group: rows are removed from its end and stored last first in
        // hideObj. Add needs the group to have no stored list yet, which holds because expanding
        // removes it.
        if (stateToggleBtn.StateNum == 1)
        {
            while (itemParentTag[hashCode] != 0)
            {
                int pos = -1;
                foreach (var parentObj in itemParentTag)
                {
                    pos++;
                    pos += parentObj.Value;
                    if (parentObj.Key == hashCode)
                    {
                        break;
                    }
                }
                IUIListObject item = shopSellScrollList.GetItem(pos);
                childList.Add(item);
                shopSellScrollList.RemoveItem(pos, false);
                itemParentTag[hashCode]--;
            }
            hideObj.Add(hashCode, childList);
        }
        else
        {
            // Any other state expands the group. Rows are taken from the end of the stored list,
            // each inserted right after the group's current last row. Example: c1, c2, c3 stored
            // as [c3, c2, c1] with the header at 0 go back as c1 at 1, c2 at 2 and c3 at 3.
            while (hideObj[hashCode].Count > 0)
            {
                int pos = -1;
                foreach (var parentObj in itemParentTag)
                {
                    pos++;
                    pos += parentObj.Value;
                    if (parentObj.Key == hashCode)
                    {
                        break;
                    }
                }
                shopSellScrollList.InsertItem(hideObj[hashCode][hideObj[hashCode].Count - 1], pos + 1);
                hideObj[hashCode].RemoveAt(hideObj[hashCode].Count - 1);
                itemParentTag[hashCode]++;
            }
            // The emptied list is dropped so the next collapse can Add it again.
            if (hideObj[hashCode].Count <= 0)
            {
                hideObj.Remove(hashCode);
            }
        }
        #endregion
    }

    /// <summary>
    /// 出售物品成功.
    /// </summary>
    private void ItemSellSuccess()
    {
        // Zeroes the sell-count text of each pre-sell row, found by the path Mover/<static
        // ID>/SellCount under the scroll list, so it depends on rows being named after their
        // static ID.
        foreach (var soldInfo in _shopProp.preSellOwnedInfo)
        {
            Transform sellCountTrans = shopSellScrollList.transform.FindChild("Mover/" + soldInfo.Key.ToString() + "/SellCount");
            if (sellCountTrans != null)
            {
                SpriteText sellCount = sellCountTrans.GetComponent<SpriteText>();
                if (sellCount != null)
                {
                    sellCount.Text = "0";                                                                                   // 设置预出售物品个数为0;
                }
            }
        }

        // The shop data is reloaded before UpdateList, since UpdateList reads ownedData and also
        // resets the pending total.
        _shopProp.LoadItemBuyInfo();
        _shopProp.LoadItemOwnedInfo();
        _shopProp.LoadDynamicTradeInfo();
        UpdateList();
    }

    #region ToggleTagButton Control
    /// <summary>
    /// WeaponTag Button Click.
    /// </summary>
    /// <param name="pt"></param>
    private void WeaponTagClick(ref POINTER_INFO pt)
    {
        // Each tab handler does the same on TAP: highlight the tapped button, set curTag, then
        // rebuild the list through ChangeTag.
        POINTER_INFO.INPUT_EVENT evt = pt.evt;
        switch (evt)
        {
            case POINTER_INFO.INPUT_EVENT.TAP:
                {
                    tagBtnStateRefresh(ref pt);
                    curTag = ItemTradeTag.ITEM_TAG_WEAPON;
                    ChangeTag();
                }
                break;
        }
    }

    /// <summary>
    /// EquipTag Button Click.
    /// </summary>
    /// <param name="pt"></param>
    private void EquipTagClick(ref POINTER_INFO pt)
    {
        POINTER_INFO.INPUT_EVENT evt = pt.evt;
        switch (evt)
        {
            case POINTER_INFO.INPUT_EVENT.TAP:
                {
                    tagBtnStateRefresh(ref pt);
                    curTag = ItemTradeTag.ITEM_TAG_EQUIP;
                    ChangeTag();
                }
                break;
        }
    }

    /// <summary>
    /// PelletTag Button Click.
    /// </summary>
    /// <param name="pt"></param>
    private void PelletTagClick(ref POINTER_INFO pt)
    {
        POINTER_INFO.INPUT_EVENT evt = pt.evt;
        switch (evt)
        {
            case POINTER_INFO.INPUT_EVENT.TAP:
                {
                    tagBtnStateRefresh(ref pt);
                    curTag = ItemTradeTag.ITEM_TAG_PELLET;
                    ChangeTag();
                }
                break;
        }
    }

    /// <summary>
    /// MaterialTag Button Click.
    /// </summary>
    /// <param name="pt"></param>
    private void MaterialTagClick(ref POINTER_INFO pt)
    {
        POINTER_INFO.INPUT_EVENT evt = pt.evt;
        switch (evt)
        {
            case POINTER_INFO.INPUT_EVENT.TAP:
                {
                    tagBtnStateRefresh(ref pt);
                    curTag = ItemTradeTag.ITEM_TAG_MATERIAL;
                    ChangeTag();
                }
                break;
        }
    }

    /// <summary>
    /// ImmortalPaperTag Button Click.
    /// </summary>
    /// <param name="pt"></param>
    private void ImmortalPaperTagClick(ref POINTER_INFO pt)
    {
        POINTER_INFO.INPUT_EVENT evt = pt.evt;
        switch (evt)
        {
            case POINTER_INFO.INPUT_EVENT.TAP:
                {
                    tagBtnStateRefresh(ref pt);
                    // The ImmortalPaper tab selects ITEM_TAG_ACCOUTERMENT.
                    curTag = ItemTradeTag.ITEM_TAG_ACCOUTERMENT;
                    ChangeTag();
                }
                break;
        }
    }

    /// <summary>
    /// SundryTag Button Click.
    /// </summary>
    /// <param name="pt"></param>
    private void SundryTagClick(ref POINTER_INFO pt)
    {
        POINTER_INFO.INPUT_EVENT evt = pt.evt;
        switch (evt)
        {
            case POINTER_INFO.INPUT_EVENT.TAP:
                {
                    tagBtnStateRefresh(ref pt);
                    curTag = ItemTradeTag.ITEM_TAG_SUNDRY;
                    ChangeTag();
                }
                break;
        }
    }

    /// <summary>
    /// Tag Button State Refresh.
    /// </summary>
    /// <param name="pt"></param>
    private void tagBtnStateRefresh(ref POINTER_INFO pt)
    {
        // Resets every tab's Btn to normal and enabled, then makes the tapped Btn active with
        // input disabled, so it cannot be tapped again until another tab is chosen.
        for (int i = 0; i < itemTagScrollList.Count; i++)
        {
            Transform btnTrans = itemTagScrollList.GetItem(i).transform.FindChild("Btn");
            if (btnTrans != null)
            {
                UIButton btn = btnTrans.GetComponent<UIButton>();
                if (btn != null)
                {
                    btn.controlIsEnabled = true;
                    btn.SetControlState(UIButton.CONTROL_STATE.NORMAL);
                }
            }
        }
        Transform tmpBtnTrans = pt.targetObj.transform.parent.FindChild("Btn");
        if (tmpBtnTrans != null)
        {
            UIButton btn = tmpBtnTrans.GetComponent<UIButton>();
            if (btn != null)
            {
                btn.SetControlState(UIButton.CONTROL_STATE.ACTIVE);
                btn.controlIsEnabled = false;
            }
        }
    }
    #endregion

    /// <summary>
    /// Item Sell Failed;
    /// </summary>
    private void ItemSellFailed()
    {
        // A failed sale closes the shop through Hide, which also clears the lists and the shop
        // data.
        Hide();
    }
    #endregion
    #region MonoBehaviour
    void Start()
    {
    }

    void Update()
    {
    }
    #endregion
}
