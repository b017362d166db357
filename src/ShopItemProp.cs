/*
 * One line of a shop's goods (or of the buy-back list): the item's static id, how many the shop
 * still holds (-1: no limit) and whether it can be bought, sold or both.
 */
using System;

public class ShopItemProp
{
	public UInt64 S_shopItemID;
	public int S_shopItemCount;
	public ItemTradeType S_itemTradeType;

	public ShopItemProp()
	{
	}

	public ShopItemProp(UInt64 itemId, int count, ItemTradeType tradeType)
	{
		S_shopItemID = itemId;
		S_shopItemCount = count;
		S_itemTradeType = tradeType;
	}
}
