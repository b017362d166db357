/*
 * Shows a panel listing the items a player has found, kept as item static id to count, and moves
 * them into the inventory one at a time on a double tap or all together when the panel closes.
 * AddData fills m_mapItemInfo. ShowPlane(true) schedules ShowRun after a delay, which pauses game
 * time, builds one row per entry through UpdateList and AddItem, and shows the cursor. Hide,
 * PlaneClose, the Space key and emptying the list all reach PlaneCloseAndPickAll. It sets
 * IsDataAllPick and calls ShowPlane(false), and 0.7 s later ShowRun(false) grants what is left,
 * notifies linkOperable, clears everything, restores time and input, and triggers first-pick
 * guidance.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using FantasyTools;
using Object = System.Object;


public class PickPlane : GUIBase
{
/// <summary>
/// Resource paths: KEY_OBJ is the panel prefab that Init instantiates once, and KEY_PB_LIST is the
/// row prefab that AddItem clones into the scroll list.
/// </summary>
public const string KEY_OBJ = "EZGUI/PickPlane";
public const string KEY_PB_LIST = "EZGUI/ItemChild";

/// <summary>
/// Name of the panel's child that carries the UIScrollList.
/// </summary>
public const string KEY_LIST = "PICK_LIST";
/// <summary>
/// Set by Init to the instance that last ran it.
/// </summary>
public static PickPlane m_Inst ;

public GameObject m_PlaneObject = null ;



string[] strItemChilds = new string[]{"ItemICO","ItemCount"};

/// <summary>
/// Pending loot: item static id to total count. AddData adds to it, a successful double tap removes
/// one entry, and ShowRun(false) grants and clears the rest while IsDataAllPick is set.
/// </summary>
public Dictionary<ulong, int> m_mapItemInfo = new Dictionary<ulong, int>();
private GameObject m_ItemPrefab = null ;
private int m_TotalItemCount = 0;
private float fDeltaTime = 0;
/// <summary>
/// Static, so every instance shares the list found by the latest Init; ClearList and ShowRun test
/// it for null.
/// </summary>
public static UIScrollList m_UIList = null ;

/// <summary>
/// The object the loot came from. OnNotifyEndCallBack sends it the remaining entries, and its
/// effect is hidden on close when its exact type is OperableChest.
/// </summary>
public OperableItemBase linkOperable = null;

private UIButton m_ButtonListUp = null ;
private UIButton m_ButtonListDown = null ;

/// <summary>
/// Only the reparenting in InitPlane is guarded by this flag; the row prefab is reloaded on every
/// call.
/// </summary>
private bool IsBuild = false;                           //确保不重复buid
/// <summary>
/// Set by PlaneCloseAndPickAll just before closing and reset at the end of ShowRun(false); the
/// close grants the leftover entries only while this is true.
/// </summary>
public  bool IsDataAllPick = false ;                     //数据全搜刮
private ItemBindContainer m_PickData = new ItemBindContainer();
/// <summary>
/// Stops a second ShowPlane(true) from scheduling another ShowRun until ShowRun(false) clears it.
/// </summary>
private bool IsShowing = false ;
/// <summary>
/// Row GameObject name (id_name) to that row's icon button. It is used to highlight the tapped row
/// and to play each icon's reveal on close, and ShowPlane(false) empties it.
/// </summary>
private Dictionary<string, UIButton> Item_List = new Dictionary<string, UIButton>();

/// <summary>
/// Double-tap state: the key of the last tapped row, paired with the fDeltaTime of that tap.
/// </summary>
private string strLastClickKey = string.Empty;
/// <summary>
/// True between a PRESS on the up or down scroll button and a release event; while set, each input
/// event from that button nudges the slider.
/// </summary>
private bool _LastUpPress = false ;
private bool _LastDownPress = false ;
private Player player;
private Player MainPlayer
{ get { return Player.Instance; } }

private float fLastClickTime = 0;
public ItemBindContainer PickData
{
    get { return m_PickData; }
    set { m_PickData = value; }
}


/// <summary>
/// Instantiates the panel at the origin and finds the scroll list and the up/down buttons by child
/// name. It then positions the panel, deactivates it, empties data and rows, parents it under the
/// UICam object and registers it by name. ShowRun returns early while m_PlaneObject or m_UIList is
/// null, so a show before Init does nothing.
/// </summary>
public override bool Init()
{
    m_Inst = this;
    GameObject pPlane = ResourceLoader.Load(KEY_OBJ, typeof(GameObject)) as GameObject;
    m_PlaneObject = UnityEngine.Object.Instantiate(pPlane, Vector3.zero, Quaternion.identity) as GameObject;
    m_ItemPrefab = ResourceLoader.Load(KEY_PB_LIST, typeof(GameObject)) as GameObject;
    m_UIList = m_PlaneObject.transform.FindChild(KEY_LIST).GetComponent<UIScrollList>() ;

    m_ButtonListUp = m_PlaneObject.transform.FindChild("BT_LIST_UP").GetComponent<UIButton>() ;
    m_ButtonListUp.AddInputDelegate(OnListButtonUp) ;
    m_ButtonListDown = m_PlaneObject.transform.FindChild("BT_LIST_DOWN").GetComponent<UIButton>() ;
    m_ButtonListDown.AddInputDelegate(OnListButtonDown) ;

    AdjustPosition();

    m_PlaneObject.SetActiveRecursively(false);
    Clear();
    InitPlane();

    SetParentEx(m_PlaneObject);
    MenuGUI("PickPlane", m_PlaneObject);
   
    return true;
}

/// <summary>
/// Called from Init and from every ShowRun. The prefab reload repeats each time, but the panel is
/// moved under the object tagged UICam only on the first call, which needs such an object to exist.
/// </summary>
public void InitPlane()
{
    m_ItemPrefab = ResourceLoader.Load(KEY_PB_LIST, typeof(GameObject)) as GameObject;

    if (IsBuild)
        return;

    m_PlaneObject.transform.parent = GameObject.FindWithTag("UICam").transform;
    IsBuild = true;
}



/// <summary>
/// Adds count to the pending entry for an id and creates the entry if absent: AddData(id, 2)
/// followed by AddData(id, 3) leaves 5. Counts of zero or less, and ids the static item table has
/// no classification for, are logged and rejected with false. On success the id is also dropped
/// from the PropsPlane and EquipPlane maps.
/// </summary>
public bool AddData(UInt64 ItemStaticID, int count)
{
    if (count <= 0 || !GameData.Instance.ItemStaticMan.IsHaveClassify(ItemStaticID))
    {
        Logger.Log("Pick Plane Add Item Failed! id=" + ItemStaticID + " cnt=" + count);
        return false;
    }

    int nCount = 0 ;
    if (m_mapItemInfo.TryGetValue(ItemStaticID, out nCount) == false)
    {
        m_mapItemInfo.Add(ItemStaticID, count);
    }
    else
    {
        m_mapItemInfo[ItemStaticID] = m_mapItemInfo[ItemStaticID] + count;
    }

    if (Singleton<EZGUIManager>.GetInstance().GetGUI<PropsPlane>().m_mapItemInfo_DiuQi.ContainsKey(ItemStaticID))
    {
        Singleton<EZGUIManager>.GetInstance().GetGUI<PropsPlane>().m_mapItemInfo_DiuQi.Remove(ItemStaticID);
    }
    
    if (Singleton<EZGUIManager>.GetInstance().GetGUI<EquipPlane>().m_mapItmeInfo_Chuck.ContainsKey(ItemStaticID))
    {
        Singleton<EZGUIManager>.GetInstance().GetGUI<EquipPlane>().m_mapItmeInfo_Chuck.Remove(ItemStaticID);
    }

    return true;
}

public void Clear()
{
    ClearData();
    ClearList();
}

public void ClearData()
{
    m_mapItemInfo.Clear();
}

/// <summary>
/// Guarded because m_UIList is static and stays null until Init finds the list.
/// </summary>
public void ClearList()
{
    if (m_UIList != null)
    {
        m_UIList.ClearList(true);
    }
}

public override void Show()
{
    ShowPlane(true);
    base.Show();
}

/// <summary>
/// Hiding grants the leftover loot rather than discarding it.
/// </summary>
public override void Hide()
{
    PlaneClose();
    base.Hide();
}
public bool ShowPlane(bool bIsShow)
{
    return ShowPlane(bIsShow,1.5f);
}
public bool ShowPlane(bool bIsShow,float delayTime)
{
    // On the map with this exact name, neither opening nor closing does anything and the call
    // returns false.
    if(SceneManager.scenenInfo.mapName == "登陆界面")
        return false ;

    // Close path: it reveals every active icon, hides the panel after 0.5 s and runs
    // ShowRun(false) after 0.7 s, so granting and cleanup follow the animations. Item_List is
    // emptied at once because its rows are about to be cleared.
    if (bIsShow == false)
    {
        foreach (UIButton p in Item_List.Values)
        {
            if (p.active == true)
            {
                p.transform.GetComponent<UIBistateInteractivePanel>().Reveal();
            }
        }
        TimeOutManager.SetTimeOut(Main.Instance.transform, 0.5f,  m_PlaneObject.transform.GetComponent<UIBistateInteractivePanel>().Hide );

        TimeOutManager.SetTimeOut(Main.Instance.transform, 0.7f, ShowRun, bIsShow);

        Item_List.Clear();

        return true;

    }

    // Open path: a second call while an open is scheduled or the panel is up returns false.
    if (IsShowing)return false;

    IsShowing = true;

    TimeOutManager.SetTimeOut(Main.Instance.transform, delayTime, ShowRun, bIsShow);
    return true;
}

/// <summary>
/// Performs the open or close once ShowPlane's delay has passed. Both paths go through InitPlane
/// and AdjustPosition first. Opening reveals the panel, stops and pauses game time, plays the open
/// sound if the panel was inactive, disables hotkeys, activates the panel, builds the rows and
/// shows the cursor.
/// </summary>
public void ShowRun(bool bIsShow)
{
    if (null == m_PlaneObject || null == m_UIList)
        return;

    InitPlane();
    AdjustPosition();

    if (bIsShow == false)
    {
        TimeOutManager.SetTimeOut(Main.Instance.transform, 0.5f, m_PlaneObject.transform.GetComponent<UIBistateInteractivePanel>().Hide);
    }
    else
    {
        m_PlaneObject.transform.GetComponent<UIBistateInteractivePanel>().Reveal();
    }

    if (bIsShow == true)
    {
        PlayerUIManager._bIsUI = true;
        GameTime.Stop();
    }
    else
    {
        PlayerUIManager._bIsUI = false;

        // On close, game time restarts only when the PlayerUIManager GUI exists and its pause
        // panel is not active, so closing this panel does not resume a paused game.
        if( Singleton<EZGUIManager>.GetInstance().GetGUI("PlayerUIManager") != null && !Singleton<EZGUIManager>.GetInstance().GetGUI<PlayerUIManager>().pausePanelInstant.active)
            GameTime.Start();
    }

    // Press state is reset so that a scroll press held across an open or close does not keep
    // scrolling.
    _LastUpPress = false ;
    _LastDownPress = false ;

    if (bIsShow == false)
    {
        // The close sound plays only while the panel is still active and PlayerUIManager._bIsSound
        // is false.
        if( m_PlaneObject.active && !PlayerUIManager._bIsSound )
                EZGUIManager.SetSoundEx(5026, EZGUIManager._aPickAllPick);
               
        GameTime.ReturnGame();
        KeyManager.hotKeyEnabled = true;
        MouseManager.ShowCursor(false);

        // Ids that trigger one-time guidance. They are recorded during the grant and handled after
        // the panel is gone; 0 means none was found.
        UInt64 weapon_id = 0 ;
        UInt64 pill_id = 0 ;
        UInt64 cloth_id = 0 ;
        UInt64 herbal_id = 0 ;
        UInt64 magic_id = 0;
        UInt64 z_weapon_id = 0;

        if (IsDataAllPick == true && m_mapItemInfo.Count > 0)
        {
            foreach (var item in m_mapItemInfo)
            {
                
                // This id is paid into the player's ATT_MONEY attribute by its count and is never
                // created as an item; with no Player nothing is paid.
                if(item.Key == 5030070)
                {
                    if (Player.Instance != null)
                        Player.Instance.m_cModAttribute.UpdateAttributeNum(ATTRIBUTE_TYPE.ATT_MONEY, item.Value, true);
                    continue;
                }

                // Every other id becomes count items owned by ITO_HEROFOLDER. A failed create is
                // only logged, and the entry is still cleared below.
                bool bTryCreate = GameData.Instance.ItemMan.CreateItem(item.Key, item.Value, ItemOwner.ITO_HEROFOLDER);
                if (bTryCreate == false)
                    Logger.LogWarning("Pick Manager Push ItemManager Data Failed!");

                // Each guidance slot takes the first matching id while its first-pick flag is set.
                if (MainPlayer.m_RoleGrowDatas.bFirstPickPill == true && pill_id == 0 && item.Key == 2010001)
                {
                    pill_id = item.Key ;
                }
                if (MainPlayer.m_RoleGrowDatas.bFirstPickWeapon == true && weapon_id == 0 && item.Key == 1031000)
                {
                    weapon_id = item.Key ;
                }
                if (MainPlayer.m_RoleGrowDatas.bFirstPickClothes == true && cloth_id == 0 && item.Key == 1121001)
                {
                    cloth_id = item.Key ;
                }
                if (MainPlayer.m_RoleGrowDatas.bFirstHerbal == true && herbal_id == 0 && item.Key == 3020001)
                {
                    herbal_id = item.Key;
                }
                // These two slots match ranges, not single ids. For example, 1015000 lies in
                // [1011000, 1020000) and fills z_weapon_id, while 1021000 matches neither range.
                // Within a range, the first key met in dictionary order wins.
                if (MainPlayer.m_RoleGrowDatas.bFirstPickZWeapon == true && z_weapon_id == 0 && item.Key >= 1011000 && item.Key < 1020000)
                {
                    z_weapon_id = item.Key ;
                }
                if (MainPlayer.m_RoleGrowDatas.bFirstPickMagicWeapon == true && magic_id == 0 && item.Key >= 1021001 && item.Key < 1030000)
                {
                    magic_id = item.Key ;
                }
            }
            m_mapItemInfo.Clear();
            // The E and R item counts are recomputed after granting so that their labels and
            // stored counts follow the inventory.
            RefreshERCounts();
        }
        // The callback reads m_mapItemInfo as it stands here: empty after an all-pick grant,
        // otherwise holding whatever entries remain.
        OnNotifyEndCallBack();
        // Data and rows are emptied, the panel is deactivated and both flags are reset, so the
        // next open and close start fresh.
        Clear();
        m_PlaneObject.SetActiveRecursively(bIsShow);
        IsShowing = false;
        IsDataAllPick = false;

        // Guidance runs after the panel is inactive, in the fixed order pill, herbal, clothes,
        // weapon, z weapon, magic; OnFirstPickItem checks each flag again.
        if (pill_id != 0)
             OnFirstPickItem(0, pill_id);
        if (herbal_id != 0)
             OnFirstPickItem(1, herbal_id);
        if (cloth_id != 0)
             OnFirstPickItem(2, cloth_id);
        if (weapon_id != 0)
             OnFirstPickItem(3, weapon_id);
        if (z_weapon_id != 0)
             OnFirstPickItem(4, z_weapon_id);
        if (magic_id != 0)
             OnFirstPickItem(5, magic_id);
        
        return;
    }
    else
    {
        if (m_PlaneObject.active == false && !PlayerUIManager._bIsSound)
            EZGUIManager.SetSoundEx(5012, EZGUIManager._aPickOpen);

        KeyManager.hotKeyEnabled = false;
        GameTime.PauseGame();
        m_PlaneObject.SetActiveRecursively(bIsShow);
    }
    // Reached only when opening, because the close path has already returned.
    UpdateList();//把列表加出来。
    

    MouseManager.ShowCursor(true);

}

/// <summary>
/// Places the panel at a fixed spot. With ItemGapIndexX = 0 every x term is zero (Screen.width * 0,
/// 20 * 0, 0 * itemWidth), so the panel goes to (0, 122.8469, 30). The width lookup needs a
/// UIButton on the panel root.
/// </summary>
public void AdjustPosition()
{
    if (null == m_PlaneObject)
        return;

    float itemWidth = m_PlaneObject.transform.GetComponent<UIButton>().width;
    float itemHeight = m_PlaneObject.transform.GetComponent<UIButton>().height;


    int ItemColumn = 2;

    int ItemGapIndexX = 0;
    int ItemGapIndexY = 1;


    float Gapx = 20;
    float Gapy = 40;

    float xPosition = Screen.width * 0 + Gapx * ItemGapIndexX + ItemGapIndexX * itemWidth;
    float yPosition = 122.8469f;

    m_PlaneObject.transform.position = new Vector3(xPosition, yPosition, 30);
}



/// <summary>
/// Adds one row per pending entry and records each id, as a string, once in the player's _Pick
/// list; Player.Instance must exist. With up to 3 entries the slider and scroll buttons are hidden,
/// and with 4 or more they are shown.
/// </summary>
private void UpdateList()
{
    foreach (UInt64 IDkey in m_mapItemInfo.Keys)
    {            
        AddItem(IDkey);
        if(!Player.Instance.m_RoleGrowDatas._Pick.Contains(IDkey.ToString()))
        {
            Player.Instance.m_RoleGrowDatas._Pick.Add(IDkey.ToString());
        }
    }

    if (m_mapItemInfo.Count <= 3)
    {
        m_UIList.slider.active = false ;
        m_ButtonListUp.active = false ;
        m_ButtonListDown.active = false ;
    }
    else
    {
        m_UIList.slider.active = true;
        m_ButtonListUp.active = true;
        m_ButtonListDown.active = true;
    }

}



/// <summary>
/// One-time guidance after a first pick, chosen by type 0 to 5 as passed by the callers; each
/// branch acts only while its flag is still set.
/// </summary>
public void OnFirstPickItem( int type , UInt64 id )
{
    //-------------新增物品指引
    if (type == 0 && MainPlayer.m_RoleGrowDatas.bFirstPickPill == true)  //新增物品指引------回血药
    {
        // Pill: binds the item's id, small icon and current inventory count through
        // PropsPlane.SetKeyA, then runs script 44/1000047. If the config or PropsPlane is missing,
        // the flag stays set and a later pick retries.
        ItemPropertyConfig cItemPropertyConfig = null;
        if (GameData.Instance.ItemStaticMan.TryGetItemInfoByID(id, out cItemPropertyConfig))
        {
            PropsPlane PropsPlane = Singleton<EZGUIManager>.GetInstance().GetGUI<PropsPlane>();

            if (PropsPlane != null && cItemPropertyConfig != null)
            {
                PropsPlane.SetKeyA(cItemPropertyConfig.ITEM_STATIC_ID, cItemPropertyConfig.ITEM_ICOPATH_SMALL, GameData.Instance.ItemMan.GetItemCount((UInt64)cItemPropertyConfig.ITEM_STATIC_ID));
                MainPlayer.m_RoleGrowDatas.bFirstPickPill = false;
                GameData.Instance.ScrMan.Exec(44, 1000047);
                MainPlayer.m_RoleGrowDatas.bFirstPickPill = false;
            }
        }
    }
    else if (type == 1 && MainPlayer.m_RoleGrowDatas.bFirstHerbal == true)  //新增物品指引------药草
    {
        MainPlayer.m_RoleGrowDatas.bFirstHerbal = false;
    }
    else if (type == 2 && MainPlayer.m_RoleGrowDatas.bFirstPickClothes == true)  //新增物品指引------防具
    {
        // Clothes: only once the inventory holds items of this id does it add PlayerUIManager's
        // _buttonItem to _buttonState, run the script and clear the flag.
        Dictionary<UInt64, CItemBase> tempDic = null;
        if (GameData.Instance.ItemMan.TryGetItemsByID(id, out tempDic))
        {
            Singleton<EZGUIManager>.GetInstance().GetGUI<PlayerUIManager>()._buttonState.Add(Singleton<EZGUIManager>.GetInstance().GetGUI<PlayerUIManager>()._buttonItem);
            ModAttribute strength = (MainPlayer.GetModule(MODULE_TYPE.MT_ATTRIBUTE) as ModAttribute);
            GameData.Instance.ScrMan.Exec(44, 1000008);
            MainPlayer.m_RoleGrowDatas.bFirstPickClothes = false;
        }
    }
    else if (type == 3 && MainPlayer.m_RoleGrowDatas.bFirstPickWeapon == true) //新增物品指引------武器 两段
    {
        // Weapon: tries to wear every inventory instance of the id. The flag is cleared only when
        // instances were found, but both scripts run either way.
        Dictionary<UInt64, CItemBase> tempDic = null;
        if (GameData.Instance.ItemMan.TryGetItemsByID(id, out tempDic))
        {
            foreach (CItemBase tab in tempDic.Values)
            {
                if (MainPlayer.ItemFolder.WearOperate.TakeOn(tab))
                {
                    Debug.Log("Take On  " + tab.ID);
                }
            }
            MainPlayer.m_RoleGrowDatas.bFirstPickWeapon = false;
        }
        GameData.Instance.ScrMan.Exec(35, 3107005);
        GameData.Instance.ScrMan.Exec(44, 1000042);

    }
    else if (type == 4 && MainPlayer.m_RoleGrowDatas.bFirstPickZWeapon == true) //新增物品指引------瞄准之后
    {
        // Types 4 and 5 only clear their flag; type 4 also runs a script.
        MainPlayer.m_RoleGrowDatas.bFirstPickZWeapon = false;
        GameData.Instance.ScrMan.Exec(44, 1000074);
       
    }
    else if (type == 5 && MainPlayer.m_RoleGrowDatas.bFirstPickMagicWeapon == true) //新增物品指引------瞄准之后
    {
        MainPlayer.m_RoleGrowDatas.bFirstPickMagicWeapon = false;
       

    }
}


/// <summary>
/// Builds one row for a pending id from the row prefab, under the item's name. The row is named
/// id_name, which is the Item_List key that OnChildEZMessage matches against the tapped icon's
/// parent. It sets the icon and count, then colours the count, name and icon background. A missing
/// prefab or name logs an error and adds no row.
/// </summary>
public void AddItem(UInt64 itemid)
{
    if (null == m_ItemPrefab)
    {
        Logger.LogError("Pick Plane List Child Prefab Error!");
        return;
    }

    //上面已经有判断我们，不能修改这里的判定
    string ItemName = GameData.Instance.ItemStaticMan.GetItemNameByID(itemid);
    if (ItemName == null || ItemName.Length <= 0)
    {
        Logger.LogError("Pick PlaneAddItem Error By " + itemid);
        return;
    }

    IUIListObject obj = m_UIList.CreateItem(m_ItemPrefab, ItemName);

    //  设置实体对象 
    obj.gameObject.name = itemid.ToString() + "_" + ItemName;
    
    //  为了逻辑正确性和更改简单性， 这里还是像小项的架构一样：先显示图标， 再显示数量
    Transform itemIcon = obj.transform.FindChild("ItemICO");
    if (null != itemIcon)
    {
        UIButton ItemIco = itemIcon.GetComponent<UIButton>();
        if (null != ItemIco)
        {
            // Reading renderer.material gives this renderer its own material instance, so the
            // atlas image written here changes only this row's icon.
            Material material = ItemIco.renderer.material;
            GameData.Instance.ItemStaticMan.ItemAtlasMan.SetImgInAtlasByEZGUI(itemid, ref material);
            ItemIco.renderer.material = material;
        }
        
        // Dictionary.Add throws on a repeated row name, so an id must not get two rows before
        // Item_List is cleared; the stored icon may be null.
        Item_List.Add(obj.gameObject.name, ItemIco);
        // A tap on the row's icon comes back to OnChildEZMessage with the item id as its key.
        if (null != ItemIco)
        {
            // The key is the item id as a string, which OnChildEZMessage turns back into the id.
            ItemIco.AddInputDelegate(RegisterChildEZMsg(GUI_TYPE.UICMD_NONE, itemid.ToString()).OnCallBackMethod);
        }
    }
    //  设置数量
    Transform itemCount = obj.transform.FindChild("ItemCount");
    if (null != itemCount)
    {
        SpriteText ItemCount = (itemCount.GetComponent<SpriteText> ());
        if (null != ItemCount)
        {
            // Shows "x " followed by the pending count, for example "x 5".
            ItemCount.Text = "x " + m_mapItemInfo[itemid].ToString();

#region sw 颜色设置
            ItemPropertyConfig cProp = null;
            // Base colours: ST_PROP gets a yellow tint and everything else teal, which ST_FORMULA
            // then overrides with white. ItemName and the count copy the colour just set on
            // ItemIcoBack, which must exist as a child of ItemCount.
            if (GameData.Instance.ItemStaticMan.TryGetItemInfoByID(itemid, out cProp) == true)
            {
                //   灵石
                if (cProp.ITEM_TYPE_ID == (int)(STATIC_TYPE.ST_PROP))
                {
                    itemCount.transform.FindChild("ItemIcoBack").GetComponent<MeshRenderer>().material.color = new Color(1.0f ,239.0f/255.0f,  8.0f/255.0f);
                    itemCount.parent.transform.FindChild("ItemName").GetComponent<MeshRenderer>().material.color =  itemCount.transform.FindChild("ItemIcoBack").GetComponent<MeshRenderer>().material.color;
                    ItemCount.GetComponent<MeshRenderer>().material.color = itemCount.transform.FindChild("ItemIcoBack").GetComponent<MeshRenderer>().material.color;
                }
                else
                {
                    itemCount.transform.FindChild("ItemIcoBack").GetComponent<MeshRenderer>().material.color = new Color(51.0f/255.0f,230.0f/255.0f,204.0f/255.0f);
                    itemCount.parent.transform.FindChild("ItemName").GetComponent<MeshRenderer>().material.color = itemCount.transform.FindChild("ItemIcoBack").GetComponent<MeshRenderer>().material.color;
                    ItemCount.GetComponent<MeshRenderer>().material.color = itemCount.transform.FindChild("ItemIcoBack").GetComponent<MeshRenderer>().material.color;

                    //  药引
                    if (cProp.ITEM_TYPE_ID == (int)(STATIC_TYPE.ST_FORMULA))
                    {
                        itemCount.transform.FindChild("ItemIcoBack").GetComponent<MeshRenderer>().material.color = new Color(1.0f ,1.0f ,1.0f) ;
                        itemCount.parent.transform.FindChild("ItemName").GetComponent<MeshRenderer>().material.color = itemCount.transform.FindChild("ItemIcoBack").GetComponent<MeshRenderer>().material.color;
                        ItemCount.GetComponent<MeshRenderer>().material.color = itemCount.transform.FindChild("ItemIcoBack").GetComponent<MeshRenderer>().material.color;
                    }
                }
            }
#endregion

#region 颜色设置 sw 
            // Mixture colours run afterwards and override the base ones. The match is on decimal
            // substrings: a mixture ID of 123 matches item 51234 because "51234" contains "123".
            // When several mixtures match, the last one in MixtureDatas wins.
            for (int i = 0; i < Player.Instance.m_cMixtureSmelt.MixtureDatas.Count; i++)
            {
                if (itemid.ToString().Contains(Player.Instance.m_cMixtureSmelt.MixtureDatas[i].ID.ToString()) && Player.Instance.m_cMixtureSmelt.MixtureDatas[i].Type.ToString() == "MIT_PILL")
                {
                    itemCount.transform.FindChild("ItemIcoBack").GetComponent<MeshRenderer>().material.color = new Color(51.0f / 255.0f, 179.0f / 255.0f, 51.0f / 255.0f);
                    ItemCount.GetComponent<MeshRenderer>().material.color = new Color(51.0f / 255.0f, 179.0f / 255.0f, 51.0f / 255.0f);
                    ItemCount.transform.parent.FindChild("ItemName").GetComponent<MeshRenderer>().material.color = new Color(51.0f / 255.0f, 179.0f / 255.0f, 51.0f / 255.0f);
                }
                if (itemid.ToString().Contains(Player.Instance.m_cMixtureSmelt.MixtureDatas[i].ID.ToString()) && Player.Instance.m_cMixtureSmelt.MixtureDatas[i].Type.ToString() == "MIT_AMULET")
                {
                    itemCount.transform.FindChild("ItemIcoBack").GetComponent<MeshRenderer>().material.color = new Color(77.0f / 255.0f, 77.0f / 255.0f, 230.0f / 255.0f);
                    ItemCount.GetComponent<MeshRenderer>().material.color = new Color(77.0f / 255.0f, 77.0f / 255.0f, 230.0f / 255.0f);
                    ItemCount.transform.parent.FindChild("ItemName").GetComponent<MeshRenderer>().material.color = new Color(77.0f / 255.0f, 77.0f / 255.0f, 230.0f / 255.0f);
                }
                if (itemid.ToString().Contains(Player.Instance.m_cMixtureSmelt.MixtureDatas[i].ID.ToString()) && Player.Instance.m_cMixtureSmelt.MixtureDatas[i].Type.ToString() == "MIT_WARE")
                {
                    itemCount.transform.FindChild("ItemIcoBack").GetComponent<MeshRenderer>().material.color = new Color(255.0f / 255.0f, 84.0f / 255.0f, 8.0f / 255.0f);
                    ItemCount.transform.parent.FindChild("ItemName").GetComponent<MeshRenderer>().material.color = new Color(255.0f / 255.0f, 84.0f / 255.0f, 8.0f / 255.0f);
                    ItemCount.GetComponent<MeshRenderer>().material.color = new Color(255.0f / 255.0f, 84.0f / 255.0f, 8.0f / 255.0f);

                }
            }

#endregion
        }
    }

}

//  回调给摆放处
private void OnNotifyEndCallBack()
{
   // Each entry adds count many (id, count) pairs, with keys cast to Int32: {7: 2} gives [7, 2, 7,
   // 2], and an empty map sends an empty list.
   if(null != linkOperable)
   {
       List<Int32> aItem = new List<Int32>() ;
       aItem.Clear() ;
       foreach (var item in m_mapItemInfo)
       {
           for (int i = 0; i < item.Value; ++i )
           {
               aItem.Add((Int32)item.Key);
               aItem.Add(item.Value);
           }
       }
       linkOperable.CloseCallBack(aItem);
   }
}

/// <summary>
/// Handles taps on row icons. Null keys and non-tap events return 1 without reaching the base
/// handler. A tap highlights its row, and a second tap on the same row within 0.5 s takes that
/// item.
/// </summary>
public override int OnChildEZMessage(GUI_TYPE type, string strChildKey, POINTER_INFO pt)
{
    if (null == strChildKey)
    {
        return 1;
    }

    if (pt.evt != POINTER_INFO.INPUT_EVENT.TAP)
    {
        return 1;
    }

    if (pt.evt == POINTER_INFO.INPUT_EVENT.TAP)                                       //  选中了某个item， 显示某个颜色
    {
        // The tapped row's ItemICOBK is set ACTIVE and disabled, and every other row's is set
        // NORMAL and re-enabled, so only one row is highlighted at a time.
        foreach (UIButton p in Item_List.Values)
        {
            if((pt.targetObj.transform.parent.name == p.transform.parent.name))
            {
                p.transform.parent.FindChild("ItemICOBK").GetComponent<UIButton>().SetControlState(UIButton.CONTROL_STATE.ACTIVE);
                p.transform.parent.FindChild("ItemICOBK").GetComponent<UIButton>().controlIsEnabled = false;
            }
            else
            {
                p.transform.parent.FindChild("ItemICOBK").GetComponent<UIButton>().SetControlState(UIButton.CONTROL_STATE.NORMAL);
                p.transform.parent.FindChild("ItemICOBK").GetComponent<UIButton>().controlIsEnabled = true;
            }
        }
    }

    // The double tap is timed on fDeltaTime. For example, taps at 3.2 and 3.5 are 0.3 apart, which
    // is within 0.5, so the item is taken. A tap on another row only stores its key and time.
    if (strChildKey == strLastClickKey)
    {
        if (fDeltaTime - fLastClickTime <= 0.5f)
        {
            UInt64 itemid = Toolset.Get<UInt64>(strChildKey);
            if (m_mapItemInfo.ContainsKey(itemid))
            {
                UInt64 weapon_id = 0;
                UInt64 pill_id = 0;
                UInt64 cloth_id = 0;
                UInt64 herbal_id = 0 ;
                bool bTrypush = true;
                // Same money rule as the all-pick grant; bTrypush stays true so the row is still
                // removed.
                if (itemid == 5030070)
                {
                    if (Player.Instance != null)
                        Player.Instance.m_cModAttribute.UpdateAttributeNum(ATTRIBUTE_TYPE.ATT_MONEY, m_mapItemInfo[itemid], true);
                }
                else
                {
                    bTrypush = GameData.Instance.ItemMan.CreateItem( itemid , m_mapItemInfo[itemid], ItemOwner.ITO_HEROFOLDER);
                }

                // On failure the entry and its row stay, so the item can be tapped again.
                if (bTrypush == false)
                    Logger.LogWarning("Pick Manager Push ItemManager Data Failed!");
                else
                {
                    // Removal from the data map happens at once, but the list row goes 0.6 s later
                    // so the icon's reveal animation can play. Cntr.Index is read when the removal
                    // runs, so rows removed in between are accounted for.
                    m_mapItemInfo.Remove(itemid);
                    Item_List.Remove(pt.targetObj.transform.parent.name);
                    UIListItemContainer Cntr = pt.hitInfo.transform.parent.GetComponent<UIListItemContainer>();
                    TimeOutManager.SetTimeOut(Main.Instance.transform, 0.6f, () => m_UIList.RemoveItem(Cntr.Index, true));
                    Cntr.transform.FindChild("ItemICO").GetComponent<UIBistateInteractivePanel>().Reveal();

                    // Only the four single-id guidance types are checked here; z weapon and magic
                    // guidance runs only through the all-pick close.
                    if (MainPlayer.m_RoleGrowDatas.bFirstPickPill == true && pill_id == 0 && itemid == 2010001)
                    {
                        pill_id = itemid;
                    }
                    if (MainPlayer.m_RoleGrowDatas.bFirstPickWeapon == true && weapon_id == 0 && itemid == 1031000)
                    {
                        weapon_id = itemid;
                    }
                    if (MainPlayer.m_RoleGrowDatas.bFirstPickClothes == true && cloth_id == 0 && itemid == 1122001)
                    {
                        cloth_id = itemid;
                    }
                    if (MainPlayer.m_RoleGrowDatas.bFirstHerbal == true && herbal_id == 0 && itemid == 3020001)
                    {
                        herbal_id = itemid;
                    }                
                    

                    if (pill_id != 0)
                        OnFirstPickItem(0, pill_id);
                    if (herbal_id != 0)
                        OnFirstPickItem(1, herbal_id);
                    if (cloth_id != 0)
                        OnFirstPickItem(2, cloth_id);
                    if (weapon_id != 0)
                        OnFirstPickItem(3, weapon_id);
                }

           }

            // Taking the last entry closes the panel, and because the map is empty then, the close
            // grants nothing more.
            if (m_mapItemInfo.Count < 1)
            {
                PlaneCloseAndPickAll();
            }
            
        }
        // The time is refreshed on every tap of the same row, so a slow second tap becomes the
        // first tap of a new pair.
        fLastClickTime = fDeltaTime;
    }
    else
    {
        strLastClickKey = strChildKey;
        fLastClickTime = fDeltaTime;
    }

    return base.OnChildEZMessage(type, strChildKey, pt);
}

/// <summary>
/// While the button is held, every input event it delivers moves the slider up by 0.01, for example
/// from 0.50 to 0.40 after ten events. A release, tap or move-off stops it.
/// </summary>
public void OnListButtonUp(ref POINTER_INFO pt)
{
    if (pt.evt == POINTER_INFO.INPUT_EVENT.PRESS)
        _LastUpPress = true;

     if (CheckLastRelease(pt.evt))
    {
        _LastUpPress = false;
    }

     if (_LastUpPress == false)
     {
         return;
     }

     if (m_UIList.slider.Value >= 0)
     {
         m_UIList.slider.Value -= 0.01f;
     }
   
}

/// <summary>
/// Mirror of OnListButtonUp: steps toward 1 by 0.01 while the value is below 1.
/// </summary>
public void OnListButtonDown(ref POINTER_INFO pt)
{
    if (pt.evt == POINTER_INFO.INPUT_EVENT.PRESS)
        _LastDownPress = true;

     if (CheckLastRelease(pt.evt))
    {
        _LastDownPress = false;
    }

     if (_LastDownPress == false)
     {
         return;
     }

     if (m_UIList.slider.Value < 1)
     {
         m_UIList.slider.Value += 0.01f;
     }
}

/// <summary>
/// The input events that end a press on a scroll button.
/// </summary>
private bool CheckLastRelease(POINTER_INFO.INPUT_EVENT eve)
{
    return eve == POINTER_INFO.INPUT_EVENT.TAP
        || eve == POINTER_INFO.INPUT_EVENT.MOVE_OFF
        || eve == POINTER_INFO.INPUT_EVENT.RELEASE_OFF
        || eve == POINTER_INFO.INPUT_EVENT.RELEASE;
}


public void PlaneClose()
{
    // Closing goes through PlaneCloseAndPickAll, which schedules a single delayed close with
    // IsDataAllPick set, so the items are granted once.
    PlaneCloseAndPickAll();
}

/// <summary>
/// Shared close path. When the source's exact runtime type is OperableChest, its effect object is
/// switched off; a subclass fails the type equality. The if (chest) test relies on Unity's check
/// for a destroyed object. It then sets IsDataAllPick and starts the delayed close.
/// </summary>
public void PlaneCloseAndPickAll()
{
    if(null != linkOperable)
    {
        System.Type type = linkOperable.GetType() ;
        if(typeof(OperableChest) == type)
        {
            OperableChest chest = linkOperable as OperableChest;
            if (chest)
            {
                chest._effect.gameObject.SetActiveRecursively(false);
            }
        }
    }

    IsDataAllPick = true; 
    ShowPlane(false);
}

/// <summary>
/// Registers this GUI when Unity wakes the component.
/// </summary>
private void Awake()
{
    RegisterGUI();
}

/// <summary>
/// Reads the inventory counts of the item ids stored in m_RoleGrowDatas.E and R. Each count is
/// written to the SkillUIManager and PropsPlane labels and to the matching stored count.
/// </summary>
private void RefreshERCounts()
{
    SkillUIManager.m_AValue.Text = GameData.Instance.ItemMan.GetItemCount(Player.Instance.m_RoleGrowDatas.E);
    PropsPlane.m_AValue.Text = GameData.Instance.ItemMan.GetItemCount(Player.Instance.m_RoleGrowDatas.E);
    Player.Instance.m_RoleGrowDatas.m_proECount = GameData.Instance.ItemMan.GetItemCount(Player.Instance.m_RoleGrowDatas.E);
    SkillUIManager.m_BValue.Text = GameData.Instance.ItemMan.GetItemCount(Player.Instance.m_RoleGrowDatas.R);
    PropsPlane.m_BValue.Text = GameData.Instance.ItemMan.GetItemCount(Player.Instance.m_RoleGrowDatas.R);
    Player.Instance.m_RoleGrowDatas.m_proRCount = GameData.Instance.ItemMan.GetItemCount(Player.Instance.m_RoleGrowDatas.R);
}

private void Update()
{
    if (Input.GetKeyDown(KeyCode.Space))
    {
        if (m_PlaneObject != null)
        {
            if(m_PlaneObject.active)
            {
                // Space takes everything while the panel is active. The E and R counters are
                // refreshed once the delayed close has granted the items.
                PlaneCloseAndPickAll();
            }
        }
    }

    // The double-tap clock advances only while the panel is active and is never reset.
    if (null != m_PlaneObject && m_PlaneObject.activeSelf)
    {
        fDeltaTime += Time.deltaTime;
    }
}

}
