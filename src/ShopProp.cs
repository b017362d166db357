/*
 * Models one shop's stock and runs buy, buy-back and sell trades against the current player's
 * items. OpenShopService loads in a fixed order. LoadItemOwnedInfo groups the player's items by
 * static ID into ownedData. LoadItemBuyInfo reads ownedData to build itemBuyInfoList from this
 * shop's stock plus the buy-back list shared through GameData.Instance.ShopMan.
 * LoadDynamicTradeInfo then snapshots both into preBuyItemInfoList and preSellOwnedInfo. The buy,
 * buy-back and sell methods change stock counts, the shared buy-back list and the item manager
 * directly. The loaded lists keep their old values until the load sequence runs again.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Timers;
using System.Resources;

public class ShopProp
{
    /// <summary>
    /// One display row for an item the player can buy or buy back, built by LoadItemBuyInfo from
    /// static item config plus a stock or buy-back entry.
    /// </summary>
    public class ItemBuyInfo
    {
        public UInt64 itemStaticID;
    
        public string itemName;
    
        /// <summary>
        /// Holds the IAT_BUY_PRICE attribute for shop stock rows and the IAT_SELL_PRICE attribute
        /// for buy-back rows.
        /// </summary>
        public float itemPrice;

        public string smallPath;

        /// <summary>
        /// Number of item instances with this static ID in ownedData at load time, or 0 when the
        /// player holds none.
        /// </summary>
        public int ownedCount;

        /// <summary>
        /// Every constructor call in this class passes 0 here.
        /// </summary>
        public int buyCount;

        /// <summary>
        /// Copied from the stock entry's count. A value of -1 means unlimited stock, matching
        /// BuyItemByID and the "∞" shown by ItemShopBuyTest.
        /// </summary>
        public int storeCount;

        public ItemTradeType tradeType;

        public ItemTradeTag tradeTag;

        public int itemChildTypeID;

        /// <summary>
        /// Used by the TryGet lookups to give the out parameter a non-null value when no row
        /// matches.
        /// </summary>
        public ItemBuyInfo()
        {
        }

        public ItemBuyInfo(UInt64 inputID, string inputName, float inputPrice, int inputOwnedCnt, int inputBuyCnt, int inputStoreCnt, ItemTradeType inputTradeType, ItemTradeTag inputTag, int inputChildTypeID,string smallIco)
        {
            itemStaticID = inputID;
            itemName = inputName;
            itemPrice = inputPrice;
            ownedCount = inputOwnedCnt;
            buyCount = inputBuyCnt;
            storeCount = inputStoreCnt;
            tradeType = inputTradeType;
            tradeTag = inputTag;
            itemChildTypeID = inputChildTypeID;
            smallPath = smallIco;
        }
    }
    private int _shopID;

    private string _shopName;

    /// <summary>
    /// The shop's stock. Entries with a limited count are removed by BuyItemByID once their count
    /// reaches 0, so the list shrinks as stock sells out.
    /// </summary>
    private List<ShopItemProp> _shopItemDataList = new List<ShopItemProp>();

    /// <summary>
    /// Maps each static item ID to every item instance the player holds with that ID. SellItemByID
    /// removes instances from the front of these lists.
    /// </summary>
    public Dictionary<UInt64, List<CItemBase>> ownedData = new Dictionary<ulong, List<CItemBase>>();
    
    /// <summary>
    /// Rebuilt from scratch on each LoadItemBuyInfo call. It holds stock rows first, followed by
    /// buy-back rows.
    /// </summary>
    public List<ItemBuyInfo> itemBuyInfoList = new List<ItemBuyInfo>();

    /// <summary>
    /// Snapshot of ownedData's counts per static ID, taken by LoadDynamicTradeInfo.
    /// </summary>
    public Dictionary<UInt64, int> preSellOwnedInfo = new Dictionary<ulong, int>();

    /// <summary>
    /// Snapshot of itemBuyInfoList. It holds the same ItemBuyInfo objects, not copies, so changes
    /// to a row's fields show through both lists.
    /// </summary>
    public List<ItemBuyInfo> preBuyItemInfoList = new List<ItemBuyInfo>();

    public int S_shopID
    {
        get { return _shopID; }
        set { _shopID = value; }
    }

    public string S_shopName
    {
        get { return _shopName; }
        set { _shopName = value; }
    }

    public List<ShopItemProp> S_shopItemDataList
    {
        get { return _shopItemDataList; }
        set { _shopItemDataList = value; }
    }

    /// <summary>
    /// The order matters because LoadItemBuyInfo reads ownedData, and the snapshot step reads both
    /// results.
    /// </summary>
    public void OpenShopService()
    {
        // Its result is not checked. With no player or an empty folder, ownedData stays empty and
        // every row gets ownedCount 0.
        LoadItemOwnedInfo();

        // On failure the snapshot step is skipped, so preBuyItemInfoList and preSellOwnedInfo keep
        // whatever the last successful open stored.
        if (!LoadItemBuyInfo())
        {
            Debug.Log("Load Item Buy Info Failed");
            return;
        }

        LoadDynamicTradeInfo();
    }

    /// <summary>
    /// Clears ownedData before any check, so a false return always leaves it empty rather than
    /// stale.
    /// </summary>
    public bool LoadItemOwnedInfo()
    {
        ownedData.Clear();

        var role = SceneManager.RoleMan.GetRole(Player.currentPlayerId) as Player;

        if (role == null)
        {
            return false;
        }

        Dictionary<UInt64, CItemBase> folderData = new Dictionary<ulong, CItemBase>();

        folderData = role.ItemFolder.FolderData();

        if (folderData == null || folderData.Count <= 0)
        {
            return false;
        }

        // Groups instances by static ID. For example, three folder entries sharing static ID 7
        // produce ownedData[7] holding all three, which gives an owned count of 3.
        foreach (var itemData in folderData)
        {
            if (!ownedData.ContainsKey(itemData.Value.ITEM_STATIC_ID))
            {
                List<CItemBase> ownedItemList = new List<CItemBase>();
                ownedItemList.Clear();
                ownedItemList.Add(itemData.Value);
                ownedData.Add(itemData.Value.ITEM_STATIC_ID, ownedItemList);
            }
            else
            {
                ownedData[itemData.Value.ITEM_STATIC_ID].Add(itemData.Value);
            }
        }

        return true;
    }

    /// <summary>
    /// Works in two passes: this shop's buyable stock, then the shared buy-back list. Both passes
    /// add rows to the same list.
    /// </summary>
    public bool LoadItemBuyInfo()
    {
        itemBuyInfoList.Clear();

        for(int i=0;i<_shopItemDataList.Count;i++)
        {
            ItemPropertyConfig tempConfig = new ItemPropertyConfig();

            // A missing config returns false at once. Rows already added in this call stay in
            // itemBuyInfoList.
            if(!GameData.Instance.ItemStaticMan.TryGetItemInfoByID(_shopItemDataList[i].S_shopItemID,out tempConfig))
            {
                Debug.Log("Get Item Info Failed By ID : " + _shopItemDataList[i].S_shopItemID);
                return false;
            }

            //Get Current Item Trade Tag
            ItemTradeTag currentItemTag = GameData.Instance.ShopMan.GetItemTradeTagByItemInfo(tempConfig);

            //Item Is Buyable
            if (IfItemCanBuyByID(tempConfig.ITEM_STATIC_ID))
            {
                //Current Item Not Owned
                if (ownedData.Count <= 0 || !ownedData.ContainsKey(tempConfig.ITEM_STATIC_ID))
                {
                    // The two branches differ only in ownedCount: 0 when the static ID is absent
                    // from ownedData, otherwise the size of its group. Entries whose first stock
                    // match is ITEM_TRADE_UNAVAILABLE or sell-only never reach here, because
                    // IfItemCanBuyByID rejects them.
                    ItemBuyInfo tempInfo = new ItemBuyInfo(tempConfig.ITEM_STATIC_ID, tempConfig.ITEM_NAME,
                                                            tempConfig.ITEM_ITEMATT_MAP[ITEM_ATTRIBUTE_TYPE.IAT_BUY_PRICE],
                                                            0, 0,
                                                            _shopItemDataList[i].S_shopItemCount,
                                                            _shopItemDataList[i].S_itemTradeType,
                                                            currentItemTag, tempConfig.ITEM_CHILDTYPE_ID,
                                                            tempConfig.ITEM_ICOPATH_SMALL);

                    itemBuyInfoList.Add(tempInfo);
                }
                else
                {
                    ItemBuyInfo tempInfo = new ItemBuyInfo(tempConfig.ITEM_STATIC_ID, tempConfig.ITEM_NAME,
                                                            tempConfig.ITEM_ITEMATT_MAP[ITEM_ATTRIBUTE_TYPE.IAT_BUY_PRICE],
                                                            ownedData[tempConfig.ITEM_STATIC_ID].Count, 0,
                                                            _shopItemDataList[i].S_shopItemCount,
                                                              _shopItemDataList[i].S_itemTradeType,
                                                            currentItemTag, tempConfig.ITEM_CHILDTYPE_ID,
                                                            tempConfig.ITEM_ICOPATH_SMALL);
                    itemBuyInfoList.Add(tempInfo);
                }
            }
        }
        // Every buy-back entry is listed, whatever its trade type. No IfItemCanBuyByID filter
        // applies in this pass.
        for (int i = 0; i < GameData.Instance.ShopMan.buyBackDataList.Count; i++)
        {
            ItemPropertyConfig tempConfig = new ItemPropertyConfig();

            if (!GameData.Instance.ItemStaticMan.TryGetItemInfoByID(GameData.Instance.ShopMan.buyBackDataList[i].S_shopItemID, out tempConfig))
            {
                Debug.Log("Get Item Info Failed By ID : " + GameData.Instance.ShopMan.buyBackDataList[i].S_shopItemID);
                return false;
            }

            // The buy-back tag lets TryGetBuyBackItemInfoByID tell these rows apart from stock
            // rows that share the same static ID.
            ItemTradeTag currentItemTag = ItemTradeTag.ITEM_TAG_BUYBACK;
            if (ownedData.Count <= 0 || !ownedData.ContainsKey(tempConfig.ITEM_STATIC_ID))
            {
                // Buy-back rows are priced at the item's sell price, so buying back costs what
                // selling paid.
                ItemBuyInfo tempInfo = new ItemBuyInfo(tempConfig.ITEM_STATIC_ID, tempConfig.ITEM_NAME,
                                                        tempConfig.ITEM_ITEMATT_MAP[ITEM_ATTRIBUTE_TYPE.IAT_SELL_PRICE],
                                                        0,0,
                                                        GameData.Instance.ShopMan.buyBackDataList[i].S_shopItemCount,
                                                        GameData.Instance.ShopMan.buyBackDataList[i].S_itemTradeType,
                                                        currentItemTag,tempConfig.ITEM_CHILDTYPE_ID, tempConfig.ITEM_ICOPATH_SMALL);
                itemBuyInfoList.Add(tempInfo);
            }
            else
            {
                ItemBuyInfo tempInfo = new ItemBuyInfo(tempConfig.ITEM_STATIC_ID, tempConfig.ITEM_NAME,
                                                        tempConfig.ITEM_ITEMATT_MAP[ITEM_ATTRIBUTE_TYPE.IAT_SELL_PRICE],
                                                        ownedData[tempConfig.ITEM_STATIC_ID].Count,0,
                                                        GameData.Instance.ShopMan.buyBackDataList[i].S_shopItemCount,
                                                        GameData.Instance.ShopMan.buyBackDataList[i].S_itemTradeType,
                                                        currentItemTag, tempConfig.ITEM_CHILDTYPE_ID, tempConfig.ITEM_ICOPATH_SMALL);
                itemBuyInfoList.Add(tempInfo);
            }
        }

        return true;
    }

    /// <summary>
    /// Takes a shallow copy of the current lists. Later reloads replace itemBuyInfoList's contents
    /// but leave this snapshot intact until the method runs again.
    /// </summary>
    public void LoadDynamicTradeInfo()
    {
        #region Back Up PreBuy Data

        preBuyItemInfoList.Clear();

        preSellOwnedInfo.Clear();

        foreach(var itemInfo in itemBuyInfoList)
        {
            preBuyItemInfoList.Add(itemInfo);
        }

        foreach(var itemInfo in ownedData)
        {
            // Add cannot hit a duplicate key here, because preSellOwnedInfo was just cleared and
            // ownedData's keys are unique.
            preSellOwnedInfo.Add(itemInfo.Key, itemInfo.Value.Count);
        }

        #endregion Back Up PreBuy Data
    }

    /// <summary>
    /// Linear scan that returns the first stock entry with this static ID. On a miss, itemProp is a
    /// fresh ShopItemProp rather than null.
    /// </summary>
    public bool TryGetItemPropByID(UInt64 itemStaticID, out ShopItemProp itemProp)
    {
        itemProp = new ShopItemProp();
        for (int i = 0; i < _shopItemDataList.Count; i++)
        {
            if (_shopItemDataList[i].S_shopItemID == itemStaticID)
            {
                itemProp = _shopItemDataList[i];
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Searches the snapshot, not the live itemBuyInfoList. A stock row comes before a buy-back row
    /// for the same static ID, so it is the one returned.
    /// </summary>
    public bool TryGetItemPreBuyInfoByID(UInt64 itemStaticID, out ItemBuyInfo itemInfo)
    {
        itemInfo = new ItemBuyInfo();
        for (int i = 0; i < preBuyItemInfoList.Count; i++)
        {
            if (preBuyItemInfoList[i].itemStaticID == itemStaticID)
            {
                itemInfo = preBuyItemInfoList[i];
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Same scan as the pre-buy lookup, but it also requires the buy-back tag. This skips any stock
    /// row with the same static ID.
    /// </summary>
    public bool TryGetBuyBackItemInfoByID(UInt64 itemStaticID, out ItemBuyInfo itemInfo)
    {
        itemInfo = new ItemBuyInfo();
        for (int i = 0; i < preBuyItemInfoList.Count; i++)
        {
            if (preBuyItemInfoList[i].itemStaticID == itemStaticID && preBuyItemInfoList[i].tradeTag == ItemTradeTag.ITEM_TAG_BUYBACK)
            {
                itemInfo = preBuyItemInfoList[i];
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Searches the live list rebuilt by LoadItemBuyInfo, so results change with every reload.
    /// </summary>
    public bool TryGetItemBuyInfoByID(UInt64 itemStaticID, out ItemBuyInfo itemInfo)
    {
        itemInfo = new ItemBuyInfo();
        for (int i = 0; i < itemBuyInfoList.Count; i++)
        {
            if (itemBuyInfoList[i].itemStaticID == itemStaticID)
            {
                itemInfo = itemBuyInfoList[i];
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Checks the live stock list. It returns false once a limited entry has sold out and been
    /// removed.
    /// </summary>
    public bool IsHaveItemByID(UInt64 itemStaticID)
    {
        for (int i = 0; i < _shopItemDataList.Count; i++)
        {
            if (_shopItemDataList[i].S_shopItemID == itemStaticID)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Decides by the first stock entry with this ID. Only ITEM_TRADE_AVAILABLE and ITEM_BUY_ONLY
    /// count as buyable, and an ID not in stock returns false.
    /// </summary>
    public bool IfItemCanBuyByID(UInt64 itemStaticID)
    {
        ShopItemProp tempProp;
        if(TryGetItemPropByID(itemStaticID,out tempProp))
        {
            if (tempProp.S_itemTradeType == ItemTradeType.ITEM_TRADE_AVAILABLE ||
                tempProp.S_itemTradeType == ItemTradeType.ITEM_BUY_ONLY)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Takes an item instance ID, not a static ID. It looks up the trade type across all shops
    /// through ShopMan rather than just this one. For example, an unused instance whose trade type
    /// is ITEM_TRADE_AVAILABLE and whose sell price is 20 returns true. A sell price of -1 or a
    /// used instance returns false.
    /// </summary>
    public bool IfItemCanSellByID(UInt64 itemSmartID)
    {
        CItemBase tempItem = new CItemBase();

        if (GameData.Instance.ItemMan.TryGetItemByID(itemSmartID, out tempItem))
        {
            ShopItemProp tempProp;

            if (!GameData.Instance.ShopMan.TryGetItemPropFromAllShopByID(tempItem.ITEM_STATIC_ID, out tempProp))
            {
                return false;
            }

            if (tempProp.S_itemTradeType == ItemTradeType.ITEM_BUY_ONLY || tempProp.S_itemTradeType == ItemTradeType.ITEM_TRADE_UNAVAILABLE)
            {
                return false;
            }

            // Checks that the key exists first, so that reading it below cannot fail for items
            // with no sell price attribute.
            if (!tempItem.DynamicData.ITEM_ITEMATT_MAP.ContainsKey(ITEM_ATTRIBUTE_TYPE.IAT_SELL_PRICE))
            {
                return false;
            }

            if (tempItem.DynamicData.ITEM_ITEMATT_MAP[ITEM_ATTRIBUTE_TYPE.IAT_SELL_PRICE] != -1)
            {
                if (!tempItem.IS_USED)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }


        return false;
    }

    /// <summary>
    /// Rejects zero or negative counts, then acts on the first stock entry matching the static ID.
    /// Purchased items are always created in ITO_HEROFOLDER.
    /// </summary>
    public bool BuyItemByID(UInt64 itemStaticID, int buyCount, ItemOwner owner)
    {
        if (buyCount <= 0)
        {
            return false;
        }

        for (int i = 0; i < _shopItemDataList.Count; i++)
        {
            if (_shopItemDataList[i].S_shopItemID == itemStaticID)
            {
                // A count of -1 is unlimited stock: items are created and the count is never
                // touched.
                if (_shopItemDataList[i].S_shopItemCount != -1)
                {
                    // For example, with a stock count of 3, a request for 4 is refused here and
                    // nothing is created.
                    if (_shopItemDataList[i].S_shopItemCount < buyCount)
                    {
                        Debug.Log("Item Count Out Of Range");
                        return false;
                    }

                    if (GameData.Instance.ItemMan.CreateItem(itemStaticID, buyCount, ItemOwner.ITO_HEROFOLDER))
                    {
                        // The count drops only after CreateItem succeeds, so a failed creation
                        // leaves stock unchanged. For example, a count of 5 and a purchase of 5
                        // leave 0, and the entry is removed.
                        _shopItemDataList[i].S_shopItemCount -= buyCount;

                        if (_shopItemDataList[i].S_shopItemCount == 0)
                        {
                            // The method returns straight after RemoveAt, so the index shift it
                            // causes never affects the loop.
                            _shopItemDataList.RemoveAt(i);
                        }

                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    if (GameData.Instance.ItemMan.CreateItem(itemStaticID, buyCount, ItemOwner.ITO_HEROFOLDER))
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }

            }
        }
        Debug.Log("Current Item Is Not Exist");
        return false;
    }

    /// <summary>
    /// Works like the limited-stock branch of BuyItemByID, but on the shared buy-back list. There
    /// is no -1 case: every buy-back count is compared and decremented directly.
    /// </summary>
    public bool BuyBackItemByID(UInt64 itemStaticID, int buyCount, ItemOwner owner)
    {
        if (buyCount <= 0)
        {
            return false;
        }
        for(int i = 0; i < GameData.Instance.ShopMan.buyBackDataList.Count; i++)
        {
            if(GameData.Instance.ShopMan.buyBackDataList[i].S_shopItemID == itemStaticID)
            {
                if (GameData.Instance.ShopMan.buyBackDataList[i].S_shopItemCount < buyCount)
                {
                    Debug.Log("Item Count Out Of Range");
                    return false;
                }

                if(GameData.Instance.ItemMan.CreateItem(itemStaticID, buyCount, ItemOwner.ITO_HEROFOLDER))
                {
                    GameData.Instance.ShopMan.buyBackDataList[i].S_shopItemCount -= buyCount;
                    if(GameData.Instance.ShopMan.buyBackDataList[i].S_shopItemCount == 0)
                    {
                        // Removing the emptied entry here also drops it from every shop that reads
                        // ShopMan.buyBackDataList.
                        GameData.Instance.ShopMan.buyBackDataList.RemoveAt(i);
                    }
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }
        Debug.Log("Current Item Is Not Exist");
        return false;
    }

    /// <summary>
    /// Takes a static ID and sells the first sellCount instances in that ID's ownedData group
    /// through ItemMan. The count then goes into the shared buy-back list.
    /// </summary>
    public bool SellItemByID(UInt64 itemStaticID, int sellCount, ItemOwner owner)
    {
        if (sellCount <= 0)
        {
            return false;
        }

        foreach (var ownedItemData in ownedData)
        {
            if (itemStaticID == ownedItemData.Key)
            {
                // For example, holding 2 instances and asking to sell 3 fails here before anything
                // is removed.
                if (sellCount > ownedItemData.Value.Count)
                {
                    Debug.Log("Don't Have This Item");
                    return false;
                }

                // Each instance is removed one at a time. If one step fails, the removals already
                // made stay done and the method returns false. ownedData itself is not updated in
                // either case.
                for (int i = 0; i < sellCount; i++)
                {
                    if (GameData.Instance.ItemMan.IsHaveItemByID(ownedItemData.Value[i].ID))
                    {
                        if (!GameData.Instance.ItemMan.RemoveItemByID(ownedItemData.Value[i].ID))
                        {
                            Debug.Log("Remove Item Failed");
                            return false;
                        }
                    }
                    else
                    {
                        Debug.Log("Don't Have This Item");
                        return false;
                    }
                }

                for (int i = 0; i < GameData.Instance.ShopMan.buyBackDataList.Count; i++)
                {
                    if (GameData.Instance.ShopMan.buyBackDataList[i].S_shopItemID == itemStaticID)
                    {
                        // Adds the sold count to the existing buy-back entry and caps it at 99.
                        // For example, 95 plus 10 gives 105, which is stored as 99.
                        GameData.Instance.ShopMan.buyBackDataList[i].S_shopItemCount += sellCount;
                        
                        if(GameData.Instance.ShopMan.buyBackDataList[i].S_shopItemCount > 99)
                        {
                            GameData.Instance.ShopMan.buyBackDataList[i].S_shopItemCount = 99;
                        }
                        return true;
                    }
                }
                // The first sale of an item creates a buy-back entry of type ITEM_BUY_SELL, with
                // the sold count as its stock.
                ShopItemProp newShopProp = new ShopItemProp(itemStaticID, sellCount, ItemTradeType.ITEM_BUY_SELL);
                GameData.Instance.ShopMan.buyBackDataList.Add(newShopProp);
                return true;
            }
        }
        Debug.Log("Item To Sell Not Found");
        return false;
    }

    /// <summary>
    /// Logs the shop header and every row of itemBuyInfoList. It needs non-empty stock, a non-empty
    /// buy list and a non-empty ownedData, and otherwise logs a reason and stops.
    /// </summary>
    public void ItemShopBuyTest()
    {
        if (this._shopItemDataList.Count <= 0 || itemBuyInfoList.Count <= 0)
        {
            Debug.Log("There Is Nothing To Buy");
            return;
        }

        if(ownedData.Count <= 0)
        {
            Debug.Log("Get Owned Item Failed");
            return;
        }

        Logger.Log("============= Item Buy =============");

        Logger.Log("*Shop ID : " + this._shopID);

        Logger.Log("*Shop Name : " + this._shopName);

        Logger.Log("============= Item List =============");

        foreach (var itemInfo in itemBuyInfoList)
        {
            Logger.Log("Item Name : " + itemInfo.itemName);
            Logger.Log("Buy Price : " + itemInfo.itemPrice);
            // Reads the owned count live from ownedData rather than the row's stored ownedCount,
            // so it reflects the most recent owned-item load.
            Logger.Log("Item Owned : " + (ownedData.ContainsKey(itemInfo.itemStaticID) ? ownedData[itemInfo.itemStaticID].Count : 0));
            Logger.Log("Buy Count : " + itemInfo.buyCount);
            if (itemInfo.storeCount != -1)
            {
                Logger.Log("Store Count : " + itemInfo.storeCount);
            }
            else
            {
                Logger.Log("Store Count : ∞");
            }

        }

        Logger.Log("============= End Trade =============");

    }

    /// <summary>
    /// Reloads ownedData itself before logging. Name, type and sell price come from the first
    /// instance in each group, and the count comes from the group size.
    /// </summary>
    public void ItemOwnedSellTest()
    {
        var role = SceneManager.RoleMan.GetRole(Player.currentPlayerId) as Player;

        if (role == null)
        {
            return;
        }

        if (!LoadItemOwnedInfo())
        {
            return;
        }

        if(ownedData.Count <= 0)
        {
            Debug.Log("Get Owned Item Failed");
            return;
        }

        Logger.Log("============= Item Sell =============");

        Logger.Log("*Role ID : " + role.ID);

        Logger.Log("*Role Name : " + role.RoleName);

        Logger.Log("============= Item List =============");

        foreach (var ownedItem in ownedData)
        {
            Logger.Log("Item Name : " + ownedItem.Value[0].Name);
            Logger.Log("Item Type : " + ownedItem.Value[0].DynamicData.ITEM_CHILDTYPE_NAME);
            Logger.Log("Sell Price : " + ownedItem.Value[0].DynamicData.ITEM_ITEMATT_MAP[ITEM_ATTRIBUTE_TYPE.IAT_SELL_PRICE]);
            Logger.Log("Owned Count : " + ownedItem.Value.Count);
        }

        Logger.Log("============= End Trade =============");
    }

    /// <summary>
    /// Copies into the instance passed in and returns that same instance. Only ID, name and stock
    /// are copied. ownedData, the buy lists and the snapshots of the target are left as they were.
    /// </summary>
    public ShopProp Clone(ShopProp clone)
    {
        clone._shopID = this._shopID;
        clone._shopName = this._shopName;
        // The target's stock is cleared first, so cloning into the same object twice does not
        // duplicate entries.
        clone._shopItemDataList.Clear();

        for (int i = 0; i < _shopItemDataList.Count; i++)
        {
            // Each stock entry is rebuilt as a new ShopItemProp, so buying from the clone changes
            // its counts without touching this shop's entries.
            ShopItemProp newItemProp = new ShopItemProp(_shopItemDataList[i].S_shopItemID,
                                                        _shopItemDataList[i].S_shopItemCount,
                                                        _shopItemDataList[i].S_itemTradeType);

            clone._shopItemDataList.Add(newItemProp);
        }   

        return clone;
    }
}
