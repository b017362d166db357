/*
 * Runs an in-game shop window. Init builds the plane from a prefab once and hides it. ShowPlane
 * takes a ShopProp, and Show then builds one tag button for each trade category in its buy list,
 * plus a buy-back tag, and fills the item list for the selected tag. UpdateList lays goods out as
 * collapsible groups: a header for each child type followed by its goods, with itemParentTag and
 * hideObj tracking which rows are shown and which are held back. The plus and minus buttons on
 * each row step pending buy counts, and the confirm button charges money and buys each pending
 * entry before the shop data is reloaded and the list rebuilt. Hide clears the lists and the
 * shop's own data and restarts game time.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShopBuyPlane : GUIBase
{
    /// <summary>
    /// Resource paths for the plane, the single-good row, the group header row and the tag button
    /// folder. Tag prefabs are loaded as KEY_ITEM_TAG plus a slash and a tag name.
    /// </summary>
    public const string KEY_OBJ = "EZGUI/ShopBuyPlane";
    public const string KEY_ITEM_CHILD_SB = "EZGUI/ItemChild_ShopBuy";
    public const string KEY_ITEM_PARENT = "EZGUI/ItemParent_Shop";
    public const string KEY_ITEM_TAG = "EZGUI/ShopTagBtn";

    public const string KEY_M_LAYER = "ShopMain";

    /// <summary>
    /// Child paths under planeObj, looked up with FindChild in Init. A wrong path gives a null
    /// Transform, and the GetComponent call on it then throws, so these must match the plane
    /// prefab.
    /// </summary>
    public const string KEY_BUY_LIST = "ShopMain/ItemBuyList";
    public const string KEY_TAG_LIST = "ShopMain/TagList";
    public const string KEY_ITEM_INFO = "ShopMain/ItemInfo";
    public const string KEY_POSSESSION_LS = "ShopMain/possessionLS";

    /// <summary>
    /// Scroll lists in the details panel. PushAttribute fills m_LeftEquipList with one row per
    /// attribute line, built from the KEY_LIST_LPB_CHILD prefab. Both lists are cleared whenever
    /// the goods list or the selection changes.
    /// </summary>
    public const string KEY_EQ_LIST = "ShopMain/ItemInfo/AttList";
    public const string KEY_BASEEQ_LIST = "ShopMain/ItemInfo/EquipList";
    public const string KEY_LIST_LPB_CHILD = "EZGUI/ItemChild_LeftEquip";
    /// <summary>
    /// Static, so every ShopBuyPlane shares one instantiated plane, and each call to Init replaces
    /// it.
    /// </summary>
    public static GameObject planeObj = null;
    /// <summary>
    /// Row prefab for a single good, used by AddItem. itemParentPrefab is the group header row that
    /// UpdateList creates once for each child type.
    /// </summary>
    private GameObject itemPrefab = null;
    private GameObject itemParentPrefab = null;

    private UIScrollList shopBuyScrollList = null;
    private UIScrollList itemTagScrollList = null;
    private UIButton yesToBuyBtn = null;
    private UIButton leaveShopBtn = null;

    /// <summary>
    /// Cached detail widgets. Init fills each one only while it is still null, and ClearItemList
    /// and SelectOneItemClick write to them.
    /// </summary>
    private UIButton itemInfo_Ico = null;
    private SpriteText itemInfo_Name = null;
    private SpriteText itemInfo_Description = null;
    private SpriteText itemInfo_Story = null;
    private SpriteText itemAbility = null;
    /// <summary>
    /// Shows the player's ATT_MONEY value. PushData refreshes it, and so does each paid purchase in
    /// YesToBuyClick.
    /// </summary>
    private SpriteText _possessionStone;//灵石

    public static UIScrollList m_LeftEquipList = null;
    public static UIScrollList m_BaseList = null;
    private GameObject m_LeftChildPrefab = null;

    /// <summary>
    /// Set of the trade tags present in the shop's buy list. The value is always 1, and only
    /// ContainsKey is used. CreateGoodsTagBtn and SelectDefaultTag read it in the same fixed order.
    /// </summary>
    private Dictionary<ItemTradeTag, int> tagState = new Dictionary<ItemTradeTag, int>();
    /// <summary>
    /// For each child type ID, the number of that group's goods currently in the scroll list below
    /// its header. Entries are added in the order headers are appended. Every index calculation
    /// walks this dictionary and assumes that same order, with each group taking one header row
    /// plus its count.
    /// </summary>
    private Dictionary<int, int> itemParentTag = new Dictionary<int, int>();
    /// <summary>
    /// Goods rows pulled out of the list while their group is collapsed, keyed by child type ID.
    /// ToggleParent inserts them again when the group is expanded.
    /// </summary>
    private Dictionary<int, List<IUIListObject>> hideObj = new Dictionary<int, List<IUIListObject>>();
    private List<IUIListObject> _childList = new List<IUIListObject>();

    /// <summary>
    /// Attribute lines for the item last shown in the details panel. PushAttribute clears it first,
    /// so it never holds more than one key.
    /// </summary>
    private Dictionary<ulong, List<string>> m_AttList = new Dictionary<ulong, List<string>>();

    /// <summary>
    /// Trade tag whose goods are listed. It decides whether rows are grouped, which ShopProp lookup
    /// the plus and minus buttons use, and whether confirming buys or buys back.
    /// </summary>
    private ItemTradeTag curTag;

    public bool isShowing = false;
    /// <summary>
    /// True from a PRESS on a plus or minus button until the next move, tap or release. While it is
    /// true, further input events step the count.
    /// </summary>
    private bool m_Buy = false;
    /// <summary>
    /// fLastTimer is the Time.fixedTime of the last count step, and fSpaceTimer is the minimum gap
    /// in seconds between steps. Both are shared by every row and by both buttons.
    /// </summary>
    private float fLastTimer = 0;
    private float fSpaceTimer = 0.4f;

    /// <summary>
    /// Shop data source. ShowPlane sets it, and Show, UpdateList, the buy handlers and
    /// ClearShopInfo all read it.
    /// </summary>
    public ShopProp _shopProp = null;

    /// <summary>
    /// Builds the plane once. It instantiates the root prefab, loads the row prefabs, caches every
    /// child widget by path and wires the confirm and leave buttons. It then places the plane and
    /// deactivates it, so nothing shows until Show.
    /// </summary>
    public override bool Init()
    {
        Object obj = ResourceLoader.Load(KEY_OBJ, typeof(GameObject));
        planeObj = Object.Instantiate(obj, Vector3.zero, Quaternion.identity) as GameObject;

        itemPrefab = ResourceLoader.Load(KEY_ITEM_CHILD_SB, typeof(GameObject)) as GameObject;
        itemParentPrefab = ResourceLoader.Load(KEY_ITEM_PARENT, typeof(GameObject)) as GameObject;
        // A missing row prefab is only logged, and AddItem then logs and adds nothing. A missing
        // header prefab is only logged as well and is passed on to CreateItem as it is.
        if (itemPrefab == null)
        {
            Debug.Log("Prefab : " + KEY_ITEM_CHILD_SB + " not found!");
        }
        if (itemParentPrefab == null)
        {
            Debug.Log("Prefab : " + KEY_ITEM_PARENT + " not found!");
        }

        shopBuyScrollList = planeObj.transform.FindChild(KEY_BUY_LIST).GetComponent<UIScrollList>();
        itemTagScrollList = planeObj.transform.FindChild(KEY_TAG_LIST).GetComponent<UIScrollList>();
        yesToBuyBtn = planeObj.transform.FindChild("ShopMain/YesToBuyBtn").GetComponent<UIButton>();
        if(yesToBuyBtn != null)
        {
            yesToBuyBtn.AddInputDelegate(YesToBuyClick);
        }
        leaveShopBtn = planeObj.transform.FindChild("ShopMain/LeaveShopBtn").GetComponent<UIButton>();
        if (leaveShopBtn != null)
        {
            leaveShopBtn.AddInputDelegate(LeaveShopClick);
        }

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
 
        m_LeftEquipList = planeObj.transform.FindChild(KEY_EQ_LIST).GetComponent<UIScrollList>();
        m_BaseList = planeObj.transform.FindChild(KEY_BASEEQ_LIST).GetComponent<UIScrollList>();
        m_LeftChildPrefab = ResourceLoader.Load(KEY_LIST_LPB_CHILD, typeof(GameObject)) as GameObject;
        // Parenting and positioning happen only here. Show just reactivates the plane where Init
        // left it.
        SetParentEx(planeObj);
        AdjustPosition();

        // Starts hidden. Hide checks planeObj.active, so it does nothing until Show has run.
        planeObj.SetActiveRecursively(false);
        return true;
    }

    /// <summary>
    /// Writes the current player's money into the possession text. It returns early if the player
    /// role isn't found or the plane is inactive, so a call before Show has no effect.
    /// </summary>
    public void PushData()
    {
        Player player = (Player)SceneManager.RoleMan.GetRole(Player.currentPlayerId);
        if (player == null)
            return;
        if (!planeObj.active)
            return;
        _possessionStone.Text = player.m_cModAttribute.GetAttributeValue(ATTRIBUTE_TYPE.ATT_MONEY).ToString();//灵石Money
    }

    /// <summary>
    /// Order matters here. LoadTagInfo must fill tagState before CreateGoodsTagBtn builds buttons
    /// from it. The tag rows exist before SelectDefaultTag sets their states. SelectDefaultTag must
    /// set curTag before UpdateList filters goods by it.
    /// </summary>
    public override void Show()
    {
        // Game time stays stopped while the shop is open, and Hide starts it again.
        GameTime.Stop();
        isShowing = true;
        EZGUIManager.SetSoundEx(5004, EZGUIManager._aEscOpen);
        LoadTagInfo();
        CreateGoodsTagBtn();
        planeObj.SetActiveRecursively(true);
        planeObj.transform.GetComponent<UIBistateInteractivePanel>().Reveal();
        PushData();
        // The text reset through SystemPlane happens only when that GUI is registered with the
        // manager.
        if (Singleton<EZGUIManager>.GetInstance().GetGUI("SystemPlane") != null)
            Singleton<EZGUIManager>.GetInstance().GetGUI<SystemPlane>().ResetText(planeObj.transform, 8);
        SelectDefaultTag();
        UpdateList();
        MenuGUI("ShopBuyPlane", planeObj);
    }

    /// <summary>
    /// Acts only while the plane is active, so repeated calls after the first do nothing. ClearALL
    /// also empties the ShopProp's own lists, so the shop has no goods until its data is loaded
    /// again.
    /// </summary>
    public override void Hide()
    {
        if (planeObj.active)
        {
            GameTime.Start();
            isShowing = false;
            ClearALL();
            planeObj.SetActiveRecursively(false);
            MouseManager.ShowCursor(false);
            KeyManager.hotKeyEnabled = true;
        }
    }

    /// <summary>
    /// A null key or a null target returns 0 without reaching the base class. The TAP case is
    /// empty, so every other message goes to the base handler.
    /// </summary>
    public override int OnChildEZMessage(GUI_TYPE type, string key, POINTER_INFO pt)
    {
        if (key == null || pt.targetObj == null)
        {
            return 0;
        }

        switch (pt.evt)
        {
            case POINTER_INFO.INPUT_EVENT.TAP:

                break;
        }

        return base.OnChildEZMessage(type, key, pt);
    }

    /// <summary>
    /// Registers this GUI as soon as Unity wakes the component.
    /// </summary>
    void Awake()
    {
        RegisterGUI();
    }

    /// <summary>
    /// Centres the plane on the main UI layer using the width and height of the UIButton on its
    /// root, then moves it one unit further along z.
    /// </summary>
    void AdjustPosition()
    {
        if (null == planeObj)
        {
            return;
        }

        float width = planeObj.transform.GetComponent<UIButton>().width;
        float height = planeObj.transform.GetComponent<UIButton>().height;
        planeObj.transform.position = Position(GUI_LAYER.UILAYER_MAIN, GUI_POS.UIPOS_MIDDLE,width,height);
        planeObj.transform.position = new Vector3(planeObj.transform.position.x, planeObj.transform.position.y, planeObj.transform.position.z + 1);
    }

    /// <summary>
    /// Entry point for opening a shop. It returns if Init hasn't made the plane. Otherwise it
    /// clears the previous shop's rows and tags, keeps shopProp and shows it. _shopProp must be set
    /// before Show, because Show reads its buy list.
    /// </summary>
    public void ShowPlane(ShopProp shopProp)
    {
        if (null == planeObj)
        {
            return;
        }
        ClearItemList();
        ClearTagList();

        _shopProp = shopProp;
        Show();
    }

    /// <summary>
    /// Adds each distinct trade tag in the buy list once, and the ContainsKey check skips
    /// duplicates. A buy-back entry adds its tag too, but CreateGoodsTagBtn ignores that tag and
    /// always adds the buy-back button anyway.
    /// </summary>
    private void LoadTagInfo()
    {
        foreach (ShopProp.ItemBuyInfo itemInfo in _shopProp.itemBuyInfoList)
        {
            if (!tagState.ContainsKey(itemInfo.tradeTag))
            {
                tagState.Add(itemInfo.tradeTag, 1);
            }
        }
    }

    /// <summary>
    /// Appends one tag button for each goods category present, in a fixed order: weapon, equip,
    /// pellet, material, accouterment, anecdote, sundry. A separator row and the buy-back button
    /// always follow, so buy-back is the last item. Each button is the Btn child of its row.
    /// Example: a shop with only pellets and sundries gets Pellet, Sundry, Separate and BuyBack at
    /// indices 0 to 3.
    /// </summary>
    private void CreateGoodsTagBtn()
    {
        if (tagState.ContainsKey(ItemTradeTag.ITEM_TAG_WEAPON))
        {
            GameObject weaponTagPrefab = ResourceLoader.Load(KEY_ITEM_TAG + "/" + "WeaponTag", typeof(GameObject)) as GameObject;
            IUIListObject weaponTag = itemTagScrollList.CreateItem(weaponTagPrefab, "Weapon");
            UIButton weaponTagBtn = weaponTag.transform.FindChild("Btn").GetComponent<UIButton>();
            if (weaponTagBtn != null)
            {
                weaponTagBtn.AddInputDelegate(WeaponTagClick);
            }
        }

        if (tagState.ContainsKey(ItemTradeTag.ITEM_TAG_EQUIP))
        {
            GameObject equipTagPrefab = ResourceLoader.Load(KEY_ITEM_TAG + "/" + "EquipTag", typeof(GameObject)) as GameObject;
            IUIListObject equipTag = itemTagScrollList.CreateItem(equipTagPrefab, "Equip");
            UIButton equipTagBtn = equipTag.transform.FindChild("Btn").GetComponent<UIButton>();
            if (equipTagBtn != null)
            {
                equipTagBtn.AddInputDelegate(EquipTagClick);
            }
        }

        if (tagState.ContainsKey(ItemTradeTag.ITEM_TAG_PELLET))
        {
            GameObject pelletTagPrefab = ResourceLoader.Load(KEY_ITEM_TAG + "/" + "PelletTag", typeof(GameObject)) as GameObject;
            IUIListObject pelletTag = itemTagScrollList.CreateItem(pelletTagPrefab, "Pellet");
            UIButton pelletTagBtn = pelletTag.transform.FindChild("Btn").GetComponent<UIButton>();
            if (pelletTagBtn != null)
            {
                pelletTagBtn.AddInputDelegate(PelletTagClick);
            }
        }

        if (tagState.ContainsKey(ItemTradeTag.ITEM_TAG_MATERIAL))
        {
            GameObject materialTagPrefab = ResourceLoader.Load(KEY_ITEM_TAG + "/" + "MaterialTag", typeof(GameObject)) as GameObject;
            IUIListObject materialTag = itemTagScrollList.CreateItem(materialTagPrefab, "Material");
            UIButton materialTagBtn = materialTag.transform.FindChild("Btn").GetComponent<UIButton>();
            if (materialTagBtn != null)
            {
                materialTagBtn.AddInputDelegate(MaterialTagClick);
            }
        }

        if (tagState.ContainsKey(ItemTradeTag.ITEM_TAG_ACCOUTERMENT))
        {
            GameObject immortalPaperTagPrefab = ResourceLoader.Load(KEY_ITEM_TAG + "/" + "ImmortalPaperTag", typeof(GameObject)) as GameObject;
            IUIListObject immortalPaperTag = itemTagScrollList.CreateItem(immortalPaperTagPrefab, "ImmortalPaper");
            UIButton immortalPaperTagBtn = immortalPaperTag.transform.FindChild("Btn").GetComponent<UIButton>();
            if (immortalPaperTagBtn != null)
            {
                immortalPaperTagBtn.AddInputDelegate(ImmortalPaperTagClick);
            }
        }

        if (tagState.ContainsKey(ItemTradeTag.ITEM_TAG_ANECDOTE))
        {
            GameObject recipeTagPrefab = ResourceLoader.Load(KEY_ITEM_TAG + "/" + "RecipeTag", typeof(GameObject)) as GameObject;
            IUIListObject recipeTag = itemTagScrollList.CreateItem(recipeTagPrefab, "Recipe");
            UIButton recipeTagBtn = recipeTag.transform.FindChild("Btn").GetComponent<UIButton>();
            if (recipeTagBtn != null)
            {
                recipeTagBtn.AddInputDelegate(RecipeTagClick);
            }
        }

        if (tagState.ContainsKey(ItemTradeTag.ITEM_TAG_SUNDRY))
        {
            GameObject sundryTagPrefab = ResourceLoader.Load(KEY_ITEM_TAG + "/" + "SundryTag", typeof(GameObject)) as GameObject;
            IUIListObject sundryTag = itemTagScrollList.CreateItem(sundryTagPrefab, "Sundry");
            UIButton sundryTagBtn = sundryTag.transform.FindChild("Btn").GetComponent<UIButton>();
            if (sundryTagBtn != null)
            {
                sundryTagBtn.AddInputDelegate(SundryTagClick);
            }
        }

        // The separator gets no input handler. If its prefab has a Btn child, SelectDefaultTag and
        // tagBtnStateRefresh still reset that button's state.
        GameObject separateTagPrefab = ResourceLoader.Load(KEY_ITEM_TAG + "/" + "SeparateTag", typeof(GameObject)) as GameObject;
        itemTagScrollList.CreateItem(separateTagPrefab, "Separate");

        GameObject buyBackTagPrefab = ResourceLoader.Load(KEY_ITEM_TAG + "/" + "BuyBackTag", typeof(GameObject)) as GameObject;
        IUIListObject buyBackTag = itemTagScrollList.CreateItem(buyBackTagPrefab, "BuyBack");
        UIButton buyBackTagBtn = buyBackTag.transform.FindChild("Btn").GetComponent<UIButton>();
        if (buyBackTagBtn != null)
        {
            buyBackTagBtn.AddInputDelegate(BuyBackTagClick);
        }
    }

    /// <summary>
    /// Picks the first present category in the same priority order that CreateGoodsTagBtn used.
    /// This way, when a goods category is present, the button at index 0 belongs to the selected
    /// tag, and that button is the one shown as active. With no goods categories present, the
    /// buy-back tag is selected, and its button is the last one.
    /// </summary>
    private void SelectDefaultTag()
    {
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
        // The chosen button is set active and disabled so it can't be tapped again, and every
        // other button is re-enabled and set to normal.
        for (int i = 0; i < itemTagScrollList.Count; i++)
        {
            Transform btnTransform = itemTagScrollList.GetItem(i).transform.FindChild("Btn");
            if (btnTransform != null)
            {
                UIButton btn = btnTransform.GetComponent<UIButton>();
                if (btn != null)
                {
                    // Example: with weapon and sundry tags there are four rows, curTag is weapon,
                    // and index 0 is made active. With only buy-back, the rows are Separate and
                    // BuyBack, and index 1 is made active.
                    if (i == (curTag == ItemTradeTag.ITEM_TAG_BUYBACK ? itemTagScrollList.Count - 1 : 0))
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
    /// Before the switch, ItemBuySuccess zeroes every pending buy count and reloads the shop's
    /// owned, buy and trade data, so counts set under the old tag don't carry over. The list is
    /// then rebuilt for the new curTag.
    /// </summary>
    private void ChangeTag()
    {
        ItemBuySuccess();
        UpdateList();
    }

    /// <summary>
    /// Rebuilds the goods rows for curTag in two passes. The first pass appends a header the first
    /// time a child type is seen and inserts each good right after the last row of its group.
    /// Buy-back goods are appended flat, with no headers. The second pass moves every group's goods
    /// into hideObj, so each group starts collapsed with only its header visible.
    /// </summary>
    private void UpdateList()
    {
        ClearItemList();
        foreach (ShopProp.ItemBuyInfo itemInfo in _shopProp.itemBuyInfoList)
        {
            if (itemInfo.tradeTag == curTag)
            {
                if (curTag != ItemTradeTag.ITEM_TAG_BUYBACK)
                {
                    // itemParentTag also records which headers exist. A child type not yet in it
                    // gets a new header appended at the end of the list.
                    if (!itemParentTag.ContainsKey(itemInfo.itemChildTypeID))
                    {
                        ItemPropertyConfig itemConfig = null;
                        // The config supplies the header's name and ID, so a good without one gets
                        // no header, no count and no row.
                        if (!GameData.Instance.ItemStaticMan.TryGetItemInfoByID(itemInfo.itemStaticID, out itemConfig))
                        {
                            // An item with no static config is skipped, and the items after it
                            // are still shown.
                            continue;
                        }

                        IUIListObject item = shopBuyScrollList.CreateItem(itemParentPrefab, itemConfig.ITEM_CHILDTYPE_NAME);

                        // The header's object name is its child type ID, and ToggleParent parses
                        // it back with ToInt32 to find the group.
                        item.gameObject.name = itemConfig.ITEM_CHILDTYPE_ID.ToString();

                        Transform itemNameTransform = item.transform.FindChild("ItemName");
                        if (itemNameTransform != null)
                        {
                            SpriteText itemNameSpriteText = itemNameTransform.GetComponent<SpriteText>();
                            if (itemNameSpriteText != null)
                            {
                                itemNameSpriteText.Text = itemConfig.ITEM_CHILDTYPE_NAME;
                            }
                        }

                        Transform itemBtnTransform = item.transform.FindChild("ItemBtn");
                        if (itemBtnTransform != null)
                        {
                            UIStateToggleBtn itemStateToggleBtn = itemBtnTransform.GetComponent<UIStateToggleBtn>();
                            if (itemStateToggleBtn != null)
                            {
                                // The header's toggle button expands and collapses its group
                                // through ToggleParent.
                                itemStateToggleBtn.AddValueChangedDelegate(ToggleParent);
                            }
                        }
                        // The count is raised before the position is computed, so the walk below
                        // lands on the new slot.
                        itemParentTag.Add(itemInfo.itemChildTypeID, 1);
                    }
                    else
                    {
                        itemParentTag[itemInfo.itemChildTypeID]++;
                    }

                    // The walk starts from -1. Each group adds one for its header plus its count,
                    // stopping at the target, so the result is the slot right after the group's
                    // previous last good. Example: groups A with 2 goods and B with 1 give rows A,
                    // a, a, B, b. A new B good raises B's count to 2, the walk gives 0+2=2 and
                    // then 3+2=5, and index 5 becomes B's last slot.
                    int i = -1;
                    foreach (KeyValuePair<int, int> kvp in itemParentTag)
                    {
                        i++;
                        i += kvp.Value;
                        if (kvp.Key == itemInfo.itemChildTypeID)
                        {
                            break;
                        }
                    }
                    AddItem(itemInfo, i);
                }
                else
                {
                    // Buy-back goods are appended in buy-list order.
                    AddItem(itemInfo, shopBuyScrollList.Count);
                }
            }
        }

        // Each group is emptied from its last good back to its first, so listObj ends up in
        // reverse display order. Later goods of the same type find the count already at 0 and
        // build an empty list, which isn't stored, because hideObj keeps the first list for each
        // key.
        foreach (ShopProp.ItemBuyInfo itemInfo in _shopProp.itemBuyInfoList)//把子物品移到父物品的子节点
        {
            if (itemInfo.tradeTag == curTag && curTag != ItemTradeTag.ITEM_TAG_BUYBACK)
            {
                if (itemParentTag.ContainsKey(itemInfo.itemChildTypeID))
                {
                    List<IUIListObject> listObj = new List<IUIListObject>();

                    // Example: for group A at index 0 with 2 goods, the walk gives 2, row 2 is
                    // removed and the count drops to 1. The walk then gives 1, row 1 is removed,
                    // and listObj holds the second good followed by the first.
                    while (itemParentTag[itemInfo.itemChildTypeID] != 0)
                    {
                        int i = -1;
                        foreach (KeyValuePair<int, int> kvp in itemParentTag)
                        {
                            i++;
                            i += kvp.Value;
                            if (kvp.Key == itemInfo.itemChildTypeID)
                            {
                                break;
                            }
                        }

                        IUIListObject tmp = shopBuyScrollList.GetItem(i);
                        listObj.Add(tmp);
                        // The removed row is kept in listObj so that ToggleParent can insert the
                        // same object again.
                        shopBuyScrollList.RemoveItem(i, false);
                        itemParentTag[itemInfo.itemChildTypeID]--;
                    }

                    if (!hideObj.ContainsKey(itemInfo.itemChildTypeID))
                    {
                        hideObj.Add(itemInfo.itemChildTypeID, listObj);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Clears the rows, the tag buttons and then the ShopProp's own lists. After this, _shopProp
    /// holds no goods until it is loaded again.
    /// </summary>
    public void ClearALL()
    {
        ClearItemList();
        ClearTagList();
        ClearShopInfo();
    }

    /// <summary>
    /// Empties the buy list, pending purchases, owned data and pending sale data of the current
    /// ShopProp, so it requires _shopProp to be set.
    /// </summary>
    public void ClearShopInfo()
    {
        _shopProp.itemBuyInfoList.Clear();
        _shopProp.preBuyItemInfoList.Clear();
        _shopProp.ownedData.Clear();
        _shopProp.preSellOwnedInfo.Clear();
    }

    /// <summary>
    /// Clears the goods list and both grouping maps together, because the maps describe rows of
    /// that list. The detail panel is blanked, and its icon is set to the lock texture.
    /// </summary>
    public void ClearItemList()
    {
        if (shopBuyScrollList != null)
        {
            shopBuyScrollList.ClearList(true);
        }
        itemParentTag.Clear();
        hideObj.Clear();

        m_LeftEquipList.ClearList(true);
        m_BaseList.ClearList(true);

        if (itemInfo_Name != null)
        {
            itemInfo_Name.Text = string.Empty;
        }
        if (itemInfo_Description != null)
        {
            itemInfo_Description.Text = string.Empty;
            itemInfo_Description.transform.parent.FindChild("ItemDescription1").GetComponent<SpriteText>().Text = string.Empty;
        }
        if (itemInfo_Story != null)
        {
            itemInfo_Story.Text = string.Empty;
            itemInfo_Story.transform.parent.FindChild("ItemStory1").GetComponent<SpriteText>().Text = string.Empty;
        }
        if (itemAbility != null)
        {
            itemAbility.Text = string.Empty;
        }
        if (itemInfo_Ico != null)
        {
            itemInfo_Ico.gameObject.renderer.material.mainTexture = ResourceLoader.Load("GameLegend/Icon/Item/biglock", typeof(Texture2D)) as Texture2D;
        }
    }

    /// <summary>
    /// Removes the tag buttons and forgets the tag set, so the next Show rebuilds both from the new
    /// shop's buy list.
    /// </summary>
    public void ClearTagList()
    {
        if (itemTagScrollList != null)
        {
            itemTagScrollList.ClearList(true);
        }
        tagState.Clear();

    }

    /// <summary>
    /// Creates one good row at pos in the goods list and fills it from itemInfo. It sets the name
    /// colour by item type and recipe, the price, the owned, pending and stock counts, and the
    /// small icon, and wires the select, plus and minus handlers. A missing row prefab or an empty
    /// item name only logs and adds nothing.
    /// </summary>
    public void AddItem(ShopProp.ItemBuyInfo itemInfo, int pos)
    {
        if (null == itemPrefab)
        {
            Debug.Log("Shop Buy Plane List Child Prefab Error!");
            return;
        }

        string pItemName = itemInfo.itemName;
        if (pItemName == null || pItemName.Length <= 0)
        {
            Debug.Log("Shop Buy Plane AddItem Error By " + itemInfo.itemStaticID);
            return;
        }

        // The row is inserted at pos rather than appended, which lets UpdateList keep each good
        // inside its group. Its object name is the static ID, which the click handlers and
        // ItemBuySuccess use to find both the row and its shop entry.
        IUIListObject item = shopBuyScrollList.CreateItem(itemPrefab, pos, pItemName);
        item.gameObject.name = itemInfo.itemStaticID.ToString();

        ItemPropertyConfig itemConfig = null;
        // Name colour is yellow for materials, white for skill books and cyan for other configured
        // items. Items without a config keep the prefab's colour unless a recipe match below
        // recolours them.
        if (GameData.Instance.ItemStaticMan.TryGetItemInfoByID(itemInfo.itemStaticID, out itemConfig))
        {
            if (itemConfig.ITEM_TYPE_ID == (int)ItemType.ITEM_MATERIAL)
            {
                item.transform.FindChild("ItemName").GetComponent<MeshRenderer>().material.color = new Color(1.0f, 0.938f, 0.031f);// FFEF08
            }
            else
            {
                //"33E6CC"
                item.transform.FindChild("ItemName").GetComponent<MeshRenderer>().material.color = new Color(0.2f, 0.9f, 0.8f);
                //FFFFFF
                if (itemConfig.ITEM_TYPE_ID == (int)ItemType.ITEM_SKILLBOOK)
                {
                    item.transform.FindChild("ItemName").GetComponent<MeshRenderer>().material.color = new Color(1.0f, 1.0f, 1.0f);
                }
            }
        }

        // Recipe colouring overrides the type colour. Each mixture entry of type MIT_PILL,
        // MIT_AMULET or MIT_WARE whose ID appears in the static ID text sets green, blue or
        // orange, and a later match wins. The check is a substring test on decimal text, so
        // mixture ID 23 matches static ID 1234.
        for (int i = 0; i < Player.Instance.m_cMixtureSmelt.MixtureDatas.Count; i++)
        {
            if (itemInfo.itemStaticID.ToString().Contains(Player.Instance.m_cMixtureSmelt.MixtureDatas[i].ID.ToString())//包含
                && Player.Instance.m_cMixtureSmelt.MixtureDatas[i].Type.ToString() == "MIT_PILL")
            {
                item.transform.FindChild("ItemName").GetComponent<MeshRenderer>().material.color = new Color(0.2f, 0.7f, 0.2f);
            }
            if (itemInfo.itemStaticID.ToString().Contains(Player.Instance.m_cMixtureSmelt.MixtureDatas[i].ID.ToString())//包含
                && Player.Instance.m_cMixtureSmelt.MixtureDatas[i].Type.ToString() == "MIT_AMULET")
            {
                item.transform.FindChild("ItemName").GetComponent<MeshRenderer>().material.color = new Color(0.3f, 0.3f, 0.9f);
            }
            if (itemInfo.itemStaticID.ToString().Contains(Player.Instance.m_cMixtureSmelt.MixtureDatas[i].ID.ToString())//包含
                && Player.Instance.m_cMixtureSmelt.MixtureDatas[i].Type.ToString() == "MIT_WARE")
            {
                item.transform.FindChild("ItemName").GetComponent<MeshRenderer>().material.color = new Color(1.0f, 0.329f, 0.031f);
            }
        }

        Transform decBuyNum = item.transform.FindChild("DecNumIcon");
        if (decBuyNum != null)
        {
            UIButton decBuyNumBtn = decBuyNum.GetComponent<UIButton>();
            if (decBuyNumBtn != null)
            {
                decBuyNumBtn.AddInputDelegate(DecBuyNumClick);
            }
        }

        Transform incBuyNum = item.transform.FindChild("IncNumIcon");
        if (incBuyNum != null)
        {
            UIButton incBuyNumBtn = incBuyNum.GetComponent<UIButton>();
            if (incBuyNumBtn != null)
            {
                incBuyNumBtn.AddInputDelegate(IncBuyNumClick);
            }
        }

        Transform itemPrice = item.transform.FindChild("ItemPrice");
        if (itemPrice != null)
        {
            SpriteText itemPriceSpriteText = itemPrice.GetComponent<SpriteText>();
            if (itemPriceSpriteText != null)
            {
                itemPriceSpriteText.Text = itemInfo.itemPrice.ToString();
            }
        }

        Transform ownedCount = item.transform.FindChild("OwnedCount");
        if (ownedCount != null)
        {
            SpriteText ownedCountSpriteText = ownedCount.GetComponent<SpriteText>();
            if (ownedCountSpriteText != null)
            {
                ownedCountSpriteText.Text = itemInfo.ownedCount.ToString();
            }
        }

        Transform itemIcon = item.transform.FindChild("ItemIcon");
        if (itemIcon != null)
        {
            UIButton itemIconBtn = itemIcon.GetComponent<UIButton>();
            if (itemIconBtn != null)
            {
                itemIconBtn.renderer.material.mainTexture = ResourceLoader.Load(itemInfo.smallPath, typeof(Texture2D)) as Texture2D;
            }
        }

        Transform buyCount = item.transform.FindChild("BuyCount");
        if (buyCount != null)
        {
            SpriteText buyCountSpriteText = buyCount.GetComponent<SpriteText>();
            if (buyCountSpriteText != null)
            {
                buyCountSpriteText.Text = itemInfo.buyCount.ToString();
            }
        }

        Transform storeCount = item.transform.FindChild("StoreCount");
        if (storeCount != null)
        {
            SpriteText storeCountSpriteText = storeCount.GetComponent<SpriteText>();
            if (storeCountSpriteText != null)
            {
                // A store count of -1 means unlimited stock and is shown as an asterisk. BuyLeft
                // and BuyRight keep the same rule.
                if (itemInfo.storeCount != -1)
                {
                    storeCountSpriteText.Text = itemInfo.storeCount.ToString();
                }
                else
                {
                    storeCountSpriteText.Text = "*";
                }
            }
        }

        // Tapping the row's ItemBtn shows the good's details through SelectOneItemClick.
        Transform itemBtn = item.transform.FindChild("ItemBtn");
        if (itemBtn != null)
        {
            UIButton itemUIBtn = itemBtn.GetComponent<UIButton>();
            if (itemUIBtn != null)
            {
                itemUIBtn.AddInputDelegate(SelectOneItemClick);
            }
        }
    }

    #region LP-B-8
    /// <summary>
    /// On TAP, highlights the tapped row and shows its details. Every row's ItemBtn is reset to
    /// normal and enabled, then the tapped row's button is set active and disabled. If the static
    /// ID has no config, the detail panel is blanked as in ClearItemList. Otherwise the icon, name,
    /// description and attributes are shown, plus the intro text for equipment.
    /// </summary>
    private void SelectOneItemClick(ref POINTER_INFO pt)
    {
        switch (pt.evt)
        {
            case POINTER_INFO.INPUT_EVENT.TAP:
                for (int i = 0; i < shopBuyScrollList.Count; i++)
                {
                    Transform btnTransform = shopBuyScrollList.GetItem(i).transform.FindChild("ItemBtn");
                    if (btnTransform != null)
                    {
                        UIButton btn = btnTransform.GetComponent<UIButton>();
                        if (btn != null)
                        {
                            btn.controlIsEnabled = true;
                            btn.SetControlState(UIButton.CONTROL_STATE.NORMAL);
                        }
                    }
                }
                Transform selectBtnTransform = pt.targetObj.transform.parent.FindChild("ItemBtn");
                if (selectBtnTransform != null)
                {
                    UIButton btn = selectBtnTransform.GetComponent<UIButton>();
                    if (btn != null)
                    {
                        btn.SetControlState(UIButton.CONTROL_STATE.ACTIVE);
                        btn.controlIsEnabled = false;
                    }
                }

                EZGUIManager.SetSoundEx(5018, EZGUIManager._aClick);
                m_LeftEquipList.ClearList(true);
                m_BaseList.ClearList(true);
                // AddItem set the row name to the static ID. ToUInt32 throws on text that isn't a
                // number in uint range.
                ulong id = System.Convert.ToUInt32(pt.targetObj.transform.parent.gameObject.name);
                ItemPropertyConfig itemConfig = null;
                if (!GameData.Instance.ItemStaticMan.TryGetItemInfoByID(id, out itemConfig))
                {
                    if (itemInfo_Name != null)
                    {
                        itemInfo_Name.Text = string.Empty;
                    }
                    if (itemInfo_Description != null)
                    {
                        itemInfo_Description.Text = string.Empty;
                        itemInfo_Description.transform.parent.FindChild("ItemDescription1").GetComponent<SpriteText>().Text = string.Empty;
                    }
                    if (itemInfo_Story != null)
                    {
                        itemInfo_Story.Text = string.Empty;
                        itemInfo_Story.transform.parent.FindChild("ItemStory1").GetComponent<SpriteText>().Text = string.Empty;
                    }
                    if (itemAbility != null)
                    {
                        itemAbility.Text = string.Empty;
                    }
                    if (itemInfo_Ico != null)
                    {
                        itemInfo_Ico.gameObject.renderer.material.mainTexture = ResourceLoader.Load("GameLegend/Icon/Item/biglock", typeof(Texture2D)) as Texture2D;
                    }
                    return;
                }

                if (itemInfo_Ico != null)
                {
                    itemInfo_Ico.gameObject.renderer.material.mainTexture = ResourceLoader.Load(itemConfig.ITEM_ICOPATH_BIG, typeof(Texture2D)) as Texture2D;
                }
                if (itemInfo_Name != null)
                {
                    itemInfo_Name.Text = itemConfig.ITEM_NAME;
                    // The name is aligned to the icon's x. The description and the story are
                    // placed relative to the name, so the name must be positioned first.
                    itemInfo_Name.transform.position = new Vector3(itemInfo_Ico.transform.position.x, itemInfo_Name.transform.position.y, itemInfo_Name.transform.position.z);
                }
                if (itemInfo_Description != null)
                {
                    // The description sits 2.3 units left of the name and one text line plus 1.5
                    // units below it, where a line is characterSize times lineSpacing. Example:
                    // size 1 and spacing 1.2 put it 2.7 units below the name.
                    itemInfo_Description.transform.position = new Vector3(itemInfo_Name.transform.position.x - 2.3f, itemInfo_Name.transform.position.y - 1.0f * itemInfo_Name.characterSize * itemInfo_Name.lineSpacing - 1.5f, itemInfo_Name.transform.position.z);


                    char[] ichar = itemConfig.ITEM_DESC.ToCharArray();
                    string a_ichar = string.Empty;
                    string b_ichar = string.Empty;
                    // Splits the description. Characters 0 to 5 go to ItemDescription1, indented
                    // by eight spaces and placed 0.6 units higher, and the rest go to
                    // ItemDescription. Example: a ten-character text puts six characters on the
                    // upper line and four below. Text of six characters or fewer leaves
                    // ItemDescription empty.
                    for (int i = 0; i < itemConfig.ITEM_DESC.Length; i++)
                    {
                        if (i <= 5)
                        {
                            a_ichar = a_ichar + ichar[i].ToString();
                        }
                        else
                        {
                            b_ichar = b_ichar + ichar[i].ToString();
                        }
                    }
                    itemInfo_Description.Text = b_ichar;
                    itemInfo_Description.transform.parent.FindChild("ItemDescription1").GetComponent<SpriteText>().Text = "        " + a_ichar;
                    itemInfo_Description.transform.parent.FindChild("ItemDescription1").transform.position = new Vector3(itemInfo_Description.transform.position.x, itemInfo_Description.transform.position.y + 0.6f, itemInfo_Description.transform.position.z);
                }
                // PushAttribute runs before the story is set because it writes ItemStory1 text for
                // materials. The story and ItemStory1 are then both moved to one unit below the
                // name.
                PushAttribute(itemConfig.ITEM_STATIC_ID, itemConfig.ITEM_NAME, itemConfig, m_LeftEquipList);
                if (itemConfig.ITEM_TYPE_ID == (int)ItemType.ITEM_EQUIP)
                {
                    itemInfo_Story.Text = itemConfig.ITEM_INTRO;
                }
                else
                {
                    itemInfo_Story.Text = string.Empty;
                }
                itemInfo_Story.transform.position = new Vector3(itemInfo_Name.transform.position.x, itemInfo_Name.transform.position.y - 1, itemInfo_Name.transform.position.z);
                itemInfo_Story.transform.parent.FindChild("ItemStory1").position = itemInfo_Story.transform.position;

                break;
        }
    }

    /// <summary>
    /// Builds the attribute lines for one item and adds one row per line to scrol. At most the
    /// first two base attributes are shown, each as the attribute name, a colon and the value, with
    /// a plus sign only when the value is positive, so 5 shows +5, -3 shows -3 and 0 shows 0. Added
    /// attributes follow in map order, each taking one of the four slots in textCount.
    /// </summary>
    private void PushAttribute(ulong id, string name, ItemPropertyConfig config, UIScrollList scrol)
    {
        m_AttList.Clear();

        //添加装备属性
        string[] attCount = { string.Empty, string.Empty };
        string[] textCount = { string.Empty, string.Empty,string.Empty, string.Empty};
        string colonInto = ":";
        List<ATTRIBUTE_TYPE> keys = new List<ATTRIBUTE_TYPE>();
        List<ITEM_ADD_ATTRIBUTE> keys1 = new List<ITEM_ADD_ATTRIBUTE>();
        List<string> strList = new List<string>();
        if (config.ITEM_ATTRIBUTES_MAP.Count > 0)
        {
            int num = 0;
            foreach (KeyValuePair<ATTRIBUTE_TYPE, float> iter in config.ITEM_ATTRIBUTES_MAP)
            {
                if (num > 1)
                {
                    break;
                }
                attCount[num] = ModAttribute.GetAttributeName(iter.Key);
                attCount[num] += colonInto;

                float equipAtt = config.ITEM_ATTRIBUTES_MAP[iter.Key];
                attCount[num] += equipAtt > 0 ? "+" : "";
                attCount[num] += equipAtt.ToString();
                strList.Add(attCount[num]);

                // For materials, the first base attribute also goes into ItemStory1. For other
                // item types, ItemStory1 is cleared. An item with no base attributes leaves
                // ItemStory1 as it was.
                if (num == 0)
                {
                    if (config.ITEM_TYPE_ID == (int)ItemType.ITEM_MATERIAL)
                    {
                        itemInfo_Story.transform.parent.FindChild("ItemStory1").GetComponent<SpriteText>().Text = attCount[num];
                    }
                    else
                    {
                        itemInfo_Story.transform.parent.FindChild("ItemStory1").GetComponent<SpriteText>().Text = string.Empty;
                    }
                }
                num = num + 1;
            }
        }
        if (config.ITEM_ADDATTRIBUTES_MAP.Count > 0)
        {
            int num = 0;
            foreach (KeyValuePair<ITEM_ADD_ATTRIBUTE, float> iter in config.ITEM_ADDATTRIBUTES_MAP)//执行加血，加蓝属性
            {
                textCount[num] = CItemStaticManager.GetItemAddAttributeName(iter.Key).Key;
                textCount[num] += colonInto;

                float equipAtt = config.ITEM_ADDATTRIBUTES_MAP[iter.Key];
                textCount[num] += equipAtt > 0 ? "+" : "";

                // When the added attribute's name pair carries a suffix, the value is multiplied
                // by 100 and the suffix appended, so 0.5 shows +50 followed by the suffix. Without
                // a suffix, the raw value is shown.
                if (CItemStaticManager.GetItemAddAttributeName(iter.Key).Value != string.Empty)
                {
                    textCount[num] += equipAtt * 100 + CItemStaticManager.GetItemAddAttributeName(iter.Key).Value;
                }
                else
                {
                    textCount[num] += equipAtt;
                }
                strList.Add(textCount[num]);
                num = num + 1;
            }
        }
        // m_AttList was cleared at the top, so this always stores strList under id, and the lookup
        // below returns it.
        if (!m_AttList.ContainsKey(id))
        {
            m_AttList.Add(id, strList);
        }
        //显示新属性
        List<string> lst;
        if (m_AttList.TryGetValue(id, out lst))
        {
            for (int i = 0; i < lst.Count; i++)
            {
                // Every attribute row gets the item name as its list item name; only its ItemName
                // text differs.
                IUIListObject item = scrol.CreateItem(m_LeftChildPrefab, name);
                Transform itemNameTransform = item.transform.FindChild("ItemName");
                if (itemNameTransform != null)
                {
                    SpriteText itemNameSpriteText = itemNameTransform.GetComponent<SpriteText>();
                    if (itemNameSpriteText != null)
                    {
                        itemNameSpriteText.Text = lst[i];
                    }
                }
            }
        }
    }

    /// <summary>
    /// Handles the minus button. PRESS arms m_Buy, while MOVE and MOVE_OFF disarm it and pass the
    /// event on to the row's ItemBtn. TAP, RELEASE and RELEASE_OFF disarm it. Events not listed
    /// leave m_Buy as it was, so after a PRESS any such event steps the count again once 0.4
    /// seconds have passed since the last step.
    /// </summary>
    private void DecBuyNumClick(ref POINTER_INFO pt)
    {
        switch (pt.evt)
        {
            case POINTER_INFO.INPUT_EVENT.PRESS:
                m_Buy = true;
                break;
            case POINTER_INFO.INPUT_EVENT.MOVE:
                m_Buy = false;
                Transform tap = pt.targetObj.transform.parent.FindChild("ItemBtn");
                if (tap != null)
                {
                    UIButton top = tap.GetComponent<UIButton>();
                    if (top != null)
                    {
                        top.OnInput(ref pt);
                    }
                }
                break;
            case POINTER_INFO.INPUT_EVENT.MOVE_OFF:
                m_Buy = false;
                Transform up = pt.targetObj.transform.parent.FindChild("ItemBtn");
                if (up != null)
                {
                    UIButton top = up.GetComponent<UIButton>();
                    if (top != null)
                    {
                        top.OnInput(ref pt);
                    }
                }
                break;
            case POINTER_INFO.INPUT_EVENT.TAP:
                m_Buy = false;
                break;
            case POINTER_INFO.INPUT_EVENT.RELEASE_OFF:
                m_Buy = false;
                break;
            case POINTER_INFO.INPUT_EVENT.RELEASE:
                m_Buy = false;
                break;
        }

        if (m_Buy)
        {
            // The gap is measured with Time.fixedTime. fLastTimer is shared with the plus button,
            // so alternating between the two buttons is throttled as well.
            bool intervalPassed = Time.fixedTime - fLastTimer > fSpaceTimer;
            if (intervalPassed)
            {
                BuyLeft(pt);
                fLastTimer = Time.fixedTime;
            }
        }
    }
    /// <summary>
    /// Takes one unit off the pending purchase of the row that owns the pressed button. The event
    /// is forwarded to the row's ItemBtn. The entry is fetched by the row's static ID from the
    /// pre-buy list, or from the buy-back list under the buy-back tag, and a failed lookup logs and
    /// stops. A step needs both the pending and the owned count above 0. Example: owned 5, pending
    /// 2 and stock 8 become owned 4, pending 1 and stock 9.
    /// </summary>
    private void BuyLeft(POINTER_INFO pt)
    {
        Transform ownedCount = pt.targetObj.transform.parent.FindChild("OwnedCount");
        Transform buyCount = pt.targetObj.transform.parent.FindChild("BuyCount");
        Transform storeCount = pt.targetObj.transform.parent.FindChild("StoreCount");
        Transform itemBtn = pt.targetObj.transform.parent.FindChild("ItemBtn");
        if (itemBtn != null)
        {
            UIButton itemUIBtn = itemBtn.GetComponent<UIButton>();
            if (itemUIBtn != null)
            {
                itemUIBtn.OnInput(ref pt);
            }
        }
        ShopProp.ItemBuyInfo itemInfo;
        ulong itemID = System.Convert.ToUInt32(pt.targetObj.transform.parent.gameObject.name);

        if (curTag != ItemTradeTag.ITEM_TAG_BUYBACK)
        {
            if (!_shopProp.TryGetItemPreBuyInfoByID(itemID, out itemInfo))
            {
                Debug.Log("Connect Error");
                return;
            }
        }
        else
        {
            if (!_shopProp.TryGetBuyBackItemInfoByID(itemID, out itemInfo))
            {
                Debug.Log("Connect Error");
                return;
            }
        }

        if (ownedCount != null && buyCount != null && storeCount != null)
        {
            SpriteText ownedCountSpriteText = ownedCount.GetComponent<SpriteText>();
            SpriteText buyCountSpriteText = buyCount.GetComponent<SpriteText>();
            SpriteText storeCountSpriteText = storeCount.GetComponent<SpriteText>();
            if (ownedCountSpriteText != null && buyCountSpriteText != null && storeCountSpriteText != null)
            {
                if (itemInfo.buyCount > 0 && itemInfo.ownedCount > 0)
                {
                    itemInfo.ownedCount--;
                    // A finite stock is given back. An unlimited stock
                    // (-1) stays -1.
                    if (itemInfo.storeCount != -1)
                    {
                        itemInfo.storeCount++;
                    }

                    itemInfo.buyCount--;
                    // When nothing is left pending, the counts go back to the idle yellow-green
                    // that ItemBuySuccess also uses. An unlimited stock keeps its colour.
                    if (itemInfo.buyCount == 0)
                    {
                        Color color = new Color(199.0f / 255.0f, 1.0f, 0.0f, 1.0f);
                        ownedCountSpriteText.Color = color;
                        if (itemInfo.storeCount != -1)
                        {
                            storeCountSpriteText.Color = color;
                        }
                    }

                    ownedCountSpriteText.Text = itemInfo.ownedCount.ToString();
                    buyCountSpriteText.Text = itemInfo.buyCount.ToString();
                    if (itemInfo.storeCount != -1)
                    {
                        storeCountSpriteText.Text = itemInfo.storeCount.ToString();
                    }
                    else
                    {
                        storeCountSpriteText.Text = "*";
                    }
                }
            }
        }
    }

    /// <summary>
    /// Adds one unit to the pending purchase of the pressed row, with the row found and the entry
    /// fetched as in BuyLeft. A step needs fewer than 99 pending, stock above 0 or unlimited (-1),
    /// and fewer than 99 owned. Example: pending 98, stock 3 and owned 10 become pending 99, stock
    /// 2 and owned 11. A further press changes nothing because pending has reached 99.
    /// </summary>
    private void BuyRight(POINTER_INFO pt)
    {
        Transform ownedCount = pt.targetObj.transform.parent.FindChild("OwnedCount");
        Transform buyCount = pt.targetObj.transform.parent.FindChild("BuyCount");
        Transform storeCount = pt.targetObj.transform.parent.FindChild("StoreCount");
        Transform itemBtn = pt.targetObj.transform.parent.FindChild("ItemBtn");
        if (itemBtn != null)
        {
            UIButton itemUIBtn = itemBtn.GetComponent<UIButton>();
            if (itemUIBtn != null)
            {
                itemUIBtn.OnInput(ref pt);
            }
        }
        ShopProp.ItemBuyInfo itemInfo;
        ulong itemID = System.Convert.ToUInt32(pt.targetObj.transform.parent.gameObject.name);

        if (curTag != ItemTradeTag.ITEM_TAG_BUYBACK)
        {
            if (!_shopProp.TryGetItemPreBuyInfoByID(itemID, out itemInfo))
            {
                Debug.Log("Connect Error");
                return;
            }
        }
        else
        {
            if (!_shopProp.TryGetBuyBackItemInfoByID(itemID, out itemInfo))
            {
                Debug.Log("Connect Error");
                return;
            }
        }

        if (ownedCount != null && buyCount != null && storeCount != null)
        {
            SpriteText ownedCountSpriteText = ownedCount.GetComponent<SpriteText>();
            SpriteText buyCountSpriteText = buyCount.GetComponent<SpriteText>();
            SpriteText storeCountSpriteText = storeCount.GetComponent<SpriteText>();

            if (ownedCountSpriteText != null && buyCountSpriteText != null && storeCountSpriteText != null)
            {
                if (itemInfo.buyCount < 99)
                {
                    if (itemInfo.storeCount > 0 || itemInfo.storeCount == -1)
                    {
                        if (itemInfo.ownedCount < 99)
                        {
                            itemInfo.ownedCount++;
                            if (itemInfo.storeCount != -1)
                            {
                                itemInfo.storeCount--;
                                // A finite stock turns red and the owned count green while a
                                // purchase is pending. BuyLeft and ItemBuySuccess restore the idle
                                // colour.
                                storeCountSpriteText.Color = Color.red;
                            }
                            itemInfo.buyCount++;
                            ownedCountSpriteText.Text = itemInfo.ownedCount.ToString();
                            buyCountSpriteText.Text = itemInfo.buyCount.ToString();
                            if (itemInfo.storeCount != -1)
                            {
                                storeCountSpriteText.Text = itemInfo.storeCount.ToString();
                            }
                            else
                            {
                                storeCountSpriteText.Text = "*";
                            }
                            ownedCountSpriteText.Color = Color.green;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Uses the same input handling as DecBuyNumClick but steps with BuyRight.
    /// </summary>
    private void IncBuyNumClick(ref POINTER_INFO pt)
    {
        switch (pt.evt)
        {
            case POINTER_INFO.INPUT_EVENT.PRESS:
                m_Buy = true;
                break;
            case POINTER_INFO.INPUT_EVENT.MOVE:
                m_Buy = false;
                Transform tap = pt.targetObj.transform.parent.FindChild("ItemBtn");
                if (tap != null)
                {
                    UIButton top = tap.GetComponent<UIButton>();
                    if (top != null)
                    {
                        top.OnInput(ref pt);
                    }
                }
                break;
            case POINTER_INFO.INPUT_EVENT.MOVE_OFF:
                m_Buy = false;
                Transform up = pt.targetObj.transform.parent.FindChild("ItemBtn");
                if (up != null)
                {
                    UIButton top = up.GetComponent<UIButton>();
                    if (top != null)
                    {
                        top.OnInput(ref pt);
                    }
                }
                break;
            case POINTER_INFO.INPUT_EVENT.TAP:
                m_Buy = false;
                break;
            case POINTER_INFO.INPUT_EVENT.RELEASE_OFF:
                m_Buy = false;
                break;
            case POINTER_INFO.INPUT_EVENT.RELEASE:
                m_Buy = false;
                break;
        }
        if (m_Buy)
        {

            bool intervalPassed = Time.fixedTime - fLastTimer > fSpaceTimer;
            if (intervalPassed)
            {
                BuyRight(pt);
                fLastTimer = Time.fixedTime;
            }
        }
    }

    /// <summary>
    /// On TAP, pays for and buys every pre-buy entry with a non-zero pending count, in list order.
    /// Each entry costs buyCount times itemPrice, so 3 units at price 20 need at least 60. If money
    /// runs short, a help message is shown and the loop stops, and entries already bought stay
    /// bought. ItemBuySuccess runs after the loop however the loop ended.
    /// </summary>
    private void YesToBuyClick(ref POINTER_INFO pt)
    {
        switch (pt.evt)
        {
            case POINTER_INFO.INPUT_EVENT.TAP:
                Player player = (Player)SceneManager.RoleMan.GetRole(Player.currentPlayerId);
                for (int i = 0; i < _shopProp.preBuyItemInfoList.Count; i++)
                {
                    if (_shopProp.preBuyItemInfoList[i].buyCount != 0)
                    {
                        if (player.m_cModAttribute.GetAttributeValue(ATTRIBUTE_TYPE.ATT_MONEY) >= _shopProp.preBuyItemInfoList[i].buyCount * _shopProp.preBuyItemInfoList[i].itemPrice)
                        {
                            // Money is taken before the item is granted. If the buy call below
                            // fails, the same amount is added back, the plane is hidden and the
                            // loop stops.
                            Player.Instance.m_cModAttribute.UpdateAttributeNum(ATTRIBUTE_TYPE.ATT_MONEY, -_shopProp.preBuyItemInfoList[i].buyCount * _shopProp.preBuyItemInfoList[i].itemPrice, true);
                            _possessionStone.Text = player.m_cModAttribute.GetAttributeValue(ATTRIBUTE_TYPE.ATT_MONEY).ToString();//灵石Money
                        }
                        else
                        {
                            SM_HelpEnable.ExecHelp(1000820);
                            break;
                        }


                        // curTag, not the entry's own tag, decides between a normal buy and a
                        // buy-back for every entry.
                        if (curTag != ItemTradeTag.ITEM_TAG_BUYBACK)
                        {
                            if (!_shopProp.BuyItemByID(_shopProp.preBuyItemInfoList[i].itemStaticID, _shopProp.preBuyItemInfoList[i].buyCount, ItemOwner.ITO_HEROFOLDER))
                            {
                                Debug.Log("Item Buy Error By ID : " + _shopProp.preBuyItemInfoList[i].itemStaticID + " break!");
                                Player.Instance.m_cModAttribute.UpdateAttributeNum(ATTRIBUTE_TYPE.ATT_MONEY, _shopProp.preBuyItemInfoList[i].buyCount * _shopProp.preBuyItemInfoList[i].itemPrice, true);
                                ItemBuyFailed();
                                break;
                            }
                        }
                        else
                        {
                            if (!_shopProp.BuyBackItemByID(_shopProp.preBuyItemInfoList[i].itemStaticID, _shopProp.preBuyItemInfoList[i].buyCount, ItemOwner.ITO_HEROFOLDER))
                            {
                                Debug.Log("Item Buy Back Error By ID : " + _shopProp.preBuyItemInfoList[i].itemStaticID + " break!");
                                Player.Instance.m_cModAttribute.UpdateAttributeNum(ATTRIBUTE_TYPE.ATT_MONEY, _shopProp.preBuyItemInfoList[i].buyCount * _shopProp.preBuyItemInfoList[i].itemPrice, true);
                                ItemBuyFailed();
                                break;
                            }
                        }
                    }
                }
                ItemBuySuccess();
                EZGUIManager.SetSoundEx(5022, EZGUIManager._aButtonTwoClick);
                break;
        }
    }

    /// <summary>
    /// On TAP, starts the panel's hide and calls Hide 0.4 seconds later through TimeOutManager, so
    /// the clearing and deactivation happen only after the panel has had that time.
    /// </summary>
    private void LeaveShopClick(ref POINTER_INFO pt)
    {
        switch (pt.evt)
        {
            case POINTER_INFO.INPUT_EVENT.TAP:
                planeObj.transform.GetComponent<UIBistateInteractivePanel>().Hide();
                TimeOutManager.SetTimeOut(Main.Instance.transform, 0.4f, Hide);
                EZGUIManager.SetSoundEx(5026, EZGUIManager._aPickAllPick);
                break;
        }
    }

    /// <summary>
    /// Expands or collapses a group when its header toggle changes. StateNum 1 collapses: goods are
    /// removed from the last one back, counted down in itemParentTag and stored in hideObj. Any
    /// other state expands: stored goods are taken from the end of the hideObj list, and each is
    /// inserted right after the group's current last row, which restores display order.
    /// </summary>
    private void ToggleParent(IUIObject obj)
    {

        if (obj == null || obj.gameObject == null)
        {
            return;
        }
        UIStateToggleBtn uiStateToggleBtn = obj.transform.GetComponent<UIStateToggleBtn>();
        if (uiStateToggleBtn == null)
        {
            return;
        }
        EZGUIManager.SetSoundEx(5006, EZGUIManager._aTagTwo);
        // The toggle's parent is the header row, whose name UpdateList set to the child type ID.
        int id = System.Convert.ToInt32(obj.transform.parent.gameObject.name);

        List<IUIListObject> lst = new List<IUIListObject>();
        if (uiStateToggleBtn.StateNum == 1)
        {
            while (itemParentTag[id] != 0)
            {
                int i = -1;
                foreach (KeyValuePair<int, int> kvp in itemParentTag)
                {
                    i++;
                    i += kvp.Value;
                    if (kvp.Key == id)
                    {
                        break;
                    }
                }

                IUIListObject tmp = shopBuyScrollList.GetItem(i);
                lst.Add(tmp);
                shopBuyScrollList.RemoveItem(i, false);
                itemParentTag[id]--;
            }

            // Add requires that hideObj holds no list for id yet. That holds when the group was
            // expanded, because expanding removes the key.
            hideObj.Add(id, lst);
        }
        else
        {
            // Expanding reads hideObj[id], so a list must exist for this group. UpdateList stores
            // one for each group it collapses.
            while (hideObj[id].Count > 0)
            {
                int i = -1;
                foreach (KeyValuePair<int, int> kvp in itemParentTag)
                {
                    i++;
                    i += kvp.Value;
                    if (kvp.Key == id)
                    {
                        break;
                    }
                }

                // The insert index is one past the group's current last row, found by the same
                // walk as in UpdateList. With a count of 0, the walk lands on the header itself.
                // Example: a stored list of second good then first good puts the first at header
                // plus 1, then the second at header plus 2.
                shopBuyScrollList.InsertItem(hideObj[id][hideObj[id].Count - 1], i + 1);
                hideObj[id].RemoveAt(hideObj[id].Count - 1);
                itemParentTag[id]++;
            }

            if (hideObj[id].Count <= 0)
            {
                hideObj.Remove(id);
            }
        }
    }

    /// <summary>
    /// Resets every pending buy count to 0 and updates the matching rows: it sets their pending
    /// count text and restores the idle colour, and skips any row it can't find. It then reloads
    /// owned items, the buy list and trade data into _shopProp and rebuilds the goods list from the
    /// reloaded data.
    /// </summary>
    private void ItemBuySuccess()
    {
        for (int i = 0; i < _shopProp.preBuyItemInfoList.Count; i++)
        {
            _shopProp.preBuyItemInfoList[i].buyCount = 0;
            // Rows are found by path under the list's Mover child, using the static ID that
            // AddItem gave each row as its name.
            Transform buyCount = shopBuyScrollList.transform.FindChild("Mover/" + _shopProp.preBuyItemInfoList[i].itemStaticID.ToString() + "/BuyCount");
            Transform storeCount = shopBuyScrollList.transform.FindChild("Mover/" + _shopProp.preBuyItemInfoList[i].itemStaticID.ToString() + "/StoreCount");
            Transform ownedCount = shopBuyScrollList.transform.FindChild("Mover/" + _shopProp.preBuyItemInfoList[i].itemStaticID.ToString() + "/OwnedCount");
            if (buyCount != null && storeCount != null && ownedCount != null)
            {
                SpriteText buyCountSpriteText = buyCount.GetComponent<SpriteText>();
                SpriteText storeCountSpriteText = storeCount.GetComponent<SpriteText>();
                SpriteText ownedCountSpriteText = ownedCount.GetComponent<SpriteText>();
                if (buyCountSpriteText != null && storeCountSpriteText != null && ownedCountSpriteText != null)
                {
                    Color color = new Color(199.0f / 255.0f, 1.0f, 0.0f, 1.0f);
                    buyCountSpriteText.Text = (_shopProp.preBuyItemInfoList[i].buyCount).ToString();
                    storeCountSpriteText.Color = color;
                    ownedCountSpriteText.Color = color;
                }
            }
        }
        _shopProp.LoadItemOwnedInfo();
        _shopProp.LoadItemBuyInfo();
        _shopProp.LoadDynamicTradeInfo();
        UpdateList();
    }

    /// <summary>
    /// A failed purchase closes the shop at once through Hide.
    /// </summary>
    private void ItemBuyFailed()
    {
        Hide();
    }

    /// <summary>
    /// Each tag handler follows the same steps on TAP: highlight the tapped button, set curTag to
    /// its tag, then call ChangeTag to drop pending counts and rebuild the list. The ImmortalPaper
    /// handler sets ITEM_TAG_ACCOUTERMENT and the Recipe handler ITEM_TAG_ANECDOTE, matching the
    /// buttons that CreateGoodsTagBtn made for those tags.
    /// </summary>
    private void WeaponTagClick(ref POINTER_INFO pt)
    {
        switch (pt.evt)
        {
            case POINTER_INFO.INPUT_EVENT.TAP:
                tagBtnStateRefresh(ref pt);
                curTag = ItemTradeTag.ITEM_TAG_WEAPON;
                ChangeTag();
                break;
        }
    }

    private void EquipTagClick(ref POINTER_INFO pt)
    {
        switch (pt.evt)
        {
            case POINTER_INFO.INPUT_EVENT.TAP:
                tagBtnStateRefresh(ref pt);
                curTag = ItemTradeTag.ITEM_TAG_EQUIP;
                ChangeTag();
                break;
        }
    }

    private void PelletTagClick(ref POINTER_INFO pt)
    {
        switch (pt.evt)
        {
            case POINTER_INFO.INPUT_EVENT.TAP:
                tagBtnStateRefresh(ref pt);
                curTag = ItemTradeTag.ITEM_TAG_PELLET;
                ChangeTag();
                break;
        }
    }

    private void MaterialTagClick(ref POINTER_INFO pt)
    {
        switch (pt.evt)
        {
            case POINTER_INFO.INPUT_EVENT.TAP:
                tagBtnStateRefresh(ref pt);
                curTag = ItemTradeTag.ITEM_TAG_MATERIAL;
                ChangeTag();
                break;
        }
    }

    private void ImmortalPaperTagClick(ref POINTER_INFO pt)
    {
        switch (pt.evt)
        {
            case POINTER_INFO.INPUT_EVENT.TAP:
                tagBtnStateRefresh(ref pt);
                curTag = ItemTradeTag.ITEM_TAG_ACCOUTERMENT;
                ChangeTag();
                break;
        }
    }

    private void RecipeTagClick(ref POINTER_INFO pt)
    {
        switch (pt.evt)
        {
            case POINTER_INFO.INPUT_EVENT.TAP:
                tagBtnStateRefresh(ref pt);
                curTag = ItemTradeTag.ITEM_TAG_ANECDOTE;
                ChangeTag();
                break;
        }
    }

    private void SundryTagClick(ref POINTER_INFO pt)
    {
        switch (pt.evt)
        {
            case POINTER_INFO.INPUT_EVENT.TAP:
                tagBtnStateRefresh(ref pt);
                curTag = ItemTradeTag.ITEM_TAG_SUNDRY;
                ChangeTag();
                break;
        }
    }

    private void BuyBackTagClick(ref POINTER_INFO pt)
    {
        switch (pt.evt)
        {
            case POINTER_INFO.INPUT_EVENT.TAP:
                tagBtnStateRefresh(ref pt);
                curTag = ItemTradeTag.ITEM_TAG_BUYBACK;
                ChangeTag();
                break;
        }
    }

    /// <summary>
    /// Resets every tag button to normal and enabled, then sets the tapped row's Btn active and
    /// disabled. That leaves one tag button shown as selected, and it can't be tapped again until
    /// another tag is chosen.
    /// </summary>
    private void tagBtnStateRefresh(ref POINTER_INFO pt)
    {
        for (int i = 0; i < itemTagScrollList.Count; i++)
        {
            Transform btnTransform = itemTagScrollList.GetItem(i).transform.FindChild("Btn");
            if (btnTransform != null)
            {
                UIButton btn = btnTransform.GetComponent<UIButton>();
                if (btn != null)
                {
                    btn.controlIsEnabled = true;
                    btn.SetControlState(UIButton.CONTROL_STATE.NORMAL);
                }
            }
        }
        Transform selectBtnTransform = pt.targetObj.transform.parent.FindChild("Btn");
        if (selectBtnTransform != null)
        {
            UIButton btn = selectBtnTransform.GetComponent<UIButton>();
            if (btn != null)
            {
                btn.SetControlState(UIButton.CONTROL_STATE.ACTIVE);
                btn.controlIsEnabled = false;
            }
        }
    }
    #endregion

    #region start and update
    /// <summary>
    /// Start and Update are empty, so the plane does no per-frame work of its own.
    /// </summary>
    private void Start()
    {
    }

    private void Update()
    {
    }

    #endregion
}
