/*
 * Gathers picked-up items in a temporary map, merging repeats of the same item into one entry with
 * a summed count, and then hands them all to the item manager. AddItem and AddItemEx check each
 * item against GameData.Instance.ItemStaticMan before storing it. PushItemManager creates every
 * entry through GameData.Instance.ItemMan.CreateItem and clears the map only when all of them
 * succeed. OpenPickPlane only reports whether anything is waiting.
 */
using UnityEngine;
using System.Collections.Generic;



public class ItemBindContainer
{
	public class ItemTempData
	{
		string strKey;
		int    nTypeID;
		int    nChildTypeID;
		ulong  ItemID;
		int    nCount;
		ItemOwner Owner;
		
		public string DATA_KEY
		{
			get{return strKey;}
			set{strKey = value;}
		}
		public int DATA_TYPE_ID
		{
			get{return nTypeID;}
			set{nTypeID = value;}
		}
		public int DATA_CHILDTYPE_ID
		{
			get{return nChildTypeID;}
			set{nChildTypeID = value;}
		}
		
		public ulong DATA_ITEM_STATIC_ID
		{
			get {return ItemID;}
			set {ItemID = value;}
		}
		
		public int DATA_ITEM_COUNT
		{
			get{return nCount;}
			set{nCount = value;}
		}
		
		public ItemOwner OWNER
		{
			get{return Owner;}
			set{Owner = value;}
		}
	}
	
	/// <summary>
	/// The setter swaps in a whole new map. Count, AddItem, Clear and PushItemManager all work on
	/// whichever map is currently set.
	/// </summary>
	public Dictionary<string, ItemTempData> ITEM_TEMP_PACKAGE
	{
		get{return m_mapTempItemInfo;}
		set{m_mapTempItemInfo = value;}
	}
	
	Dictionary<string, ItemTempData> m_mapTempItemInfo	= new Dictionary<string, ItemTempData>();
	
	public ItemBindContainer()
	{
		Clear();
	}
	
	public int Count
	{
		get{return ITEM_TEMP_PACKAGE.Count;}
	}
	
	public bool AddItem(ulong ItemID, int nCount, ItemOwner Owner)
	{
		// A zero or negative count is rejected before any lookup, so the map never holds such an
		// entry.
		if (nCount <= 0)
			return false;
			
		ItemPropertyConfig itemconfig;
		
		if ( !GameData.Instance.ItemStaticMan.TryGetItemInfoByID(ItemID, out itemconfig) )
			return false;
			
		// The key is the static ID in decimal followed by "x", so ID 1234 gives "1234x". Every add
		// of the same static ID lands on one entry.
		string strKey = itemconfig.ITEM_STATIC_ID.ToString() + "x";
				
		if (ITEM_TEMP_PACKAGE.ContainsKey(strKey))
		{	
			// When an entry is merged, only the count grows. The Owner passed in this call is
			// ignored, and the entry keeps the owner from its first add.
			ITEM_TEMP_PACKAGE[strKey].DATA_ITEM_COUNT += nCount;
		}
		else
		{
			ItemTempData NewItemTempData = new ItemTempData();
			NewItemTempData.DATA_KEY			 = strKey;
			NewItemTempData.DATA_TYPE_ID		 = itemconfig.ITEM_TYPE_ID;
			NewItemTempData.DATA_CHILDTYPE_ID	 = itemconfig.ITEM_CHILDTYPE_ID;
			NewItemTempData.DATA_ITEM_STATIC_ID	 = itemconfig.ITEM_STATIC_ID;
			NewItemTempData.DATA_ITEM_COUNT		 = nCount;
			NewItemTempData.OWNER				 = Owner;
				
			ITEM_TEMP_PACKAGE.Add(NewItemTempData.DATA_KEY, NewItemTempData);
		}
		
		return true;
	}
	
	public bool AddItemEx(int nTypeID, int nChildTypeID, int nSelfID, int nCount, ItemOwner Owner)
	{
		if (nCount <= 0)
			return false;
		
		ulong uId = 0;
		// Builds the ID by joining decimal digits. For example, type 1, child 2 and self 34 give
		// "1234", which parses to 1234. A negative argument adds a "-" and makes the parse fail,
		// and so does a result too large for ulong. Either way the method returns false.
		if ( !ulong.TryParse( nTypeID.ToString() + nChildTypeID.ToString() + nSelfID.ToString(), out uId ) )
			return false;
		
		return AddItem( uId, nCount, Owner );
	}
	
	public bool OpenPickPlane()
	{
		if (Count <= 0)
			return false;
		
		return true;
	}
	
	public void Clear()
	{
		ITEM_TEMP_PACKAGE.Clear();
	}
	
	public bool PushItemManager()
	{
		
		if (ITEM_TEMP_PACKAGE.Count <= 0)
			return false;
		
		foreach(ItemTempData data in new List<ItemTempData>(ITEM_TEMP_PACKAGE.Values))
		{
			// The loop runs over a copy of the entries, so each created entry can be removed
			// from ITEM_TEMP_PACKAGE as it goes. On the first failure the method
			// returns at once without Clear, so the map still holds every entry not yet created.
			if ( !GameData.Instance.ItemMan.CreateItem(data.DATA_ITEM_STATIC_ID, data.DATA_ITEM_COUNT, data.OWNER) )
				return false;
			ITEM_TEMP_PACKAGE.Remove(data.DATA_KEY);
		}
		
		Clear();
		
		return true;		
	}
	
}
