/*
 * Shows the player's magic figures in a scroll list for one weapon and lets the user attach one to
 * it or detach it. Init loads and clones the panel prefab, finds its widgets, builds a two-entry
 * right-click menu and hides the panel. SetListItem rebuilds the rows, and the free figures and
 * the one on this weapon are listed before those held by other weapons. Every input arrives at
 * OnChildEZMessage under a child key: "close", "detach" or a row index, which is also the index
 * into magicFiguresList and containerList. A double tap or the right-click menu calls Attach or
 * Detach, and these redraw the affected rows and the detach button.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 附魔界面
/// </summary>

public class AttachMagicPlane : GUIBase {
    /// <summary>
    /// Loaded through ResourceLoader in Init; the list item prefab is kept as a template that
    /// AddItem clones once per row.
    /// </summary>
    private const string uiPrefabPath = "EZGUI/AttachMagicPlane/AttachMagicPlane";
    private const string listItemPath = "EZGUI/AttachMagicPlane/MagicItem";
    private const string rightMenuItemPath = "EZGUI/AttachMagicPlane/AttachRightMenuItem";
    
    /// <summary>
    /// Element names looked up inside each row's UIListItemContainer by AddItem, RefreshListMsg,
    /// SetItemContent and ActiveBack.
    /// </summary>
    private const string containerMaskPath = "Mask";
    private const string containerBackPath = "Back";
    private const string containerMarkPath = "Mark";
    private const string containerNamePath = "Name";
    private const string containerAttachInfoPath = "AttachInfo";
    
    /// <summary>
    /// Paths under the cloned panel root that FindComponent resolves with Transform.Find.
    /// </summary>
    private const string scrollListPath = "List/ScrollList";
    private const string desNamePath = "Description/Name";
    private const string descriptionPath = "Description/Des";
    private const string iconPath = "Image/Icon";
    private const string detachButPath = "Image/Button";
    private const string closeButtonPath = "CloseBut";

    /// <summary>
    /// Built by InitRightMenu with button 0 for attach and button 1 for detach, which are the
    /// indices RightMenuCall switches on.
    /// </summary>
    private UISimpleMenu rightMenu = new UISimpleMenu();

    private GameObject uiGameObj;
    private GameObject magicItem;
    
    private SpriteText magicDes;
    private SpriteText magicName;
    private UIButton closeButton;
    private MeshRenderer magicIcon;
    private UIButton magicDetachBut;

    private UIScrollList magicList;
    /// <summary>
    /// Holds one container per row, in the same order as magicFiguresList, so index i in either
    /// list refers to the same figure.
    /// </summary>
    private List<UIListItemContainer> containerList = new List<UIListItemContainer>();

    //magic figure id 排序列表
    private List<ulong> magicFiguresList = new List<ulong>();
    //magic figure 字典
    private Dictionary<ulong, ItemMagicFigure> magicFigures = new Dictionary<ulong, ItemMagicFigure>();
    //武器id
    private ulong weaponId = 0;
    /// <summary>
    /// Row whose back button is currently highlighted and described; -1 means no row is selected.
    /// </summary>
    private int currentTapIndex = -1;
    /// <summary>
    /// Row of the figure attached to this weapon, or -1 if there is none; Attach and Detach use it
    /// to redraw that row after a swap or removal.
    /// </summary>
    private int currentUsemagicFigure = -1;
    private ItemWeapon weapon;
    private Player player;

    //最近点击及时间
    private float lastClickTime = -2.0f;
    /// <summary>
    /// The -2 starting values can never match a real row index (0 or more), so the first tap after
    /// a rebuild cannot count as a double tap.
    /// </summary>
    private int lastClickIndex = -2;

    //本地化所需key值
    private string[] key = { "close", "detach" };


    /// <summary>
    /// Registers with the GUI system before Init is called on it.
    /// </summary>
    private void Awake()
    {
        this.RegisterGUI();
    }

    /// <summary>
    /// Returns false if either prefab fails to load or the clone fails; on success the panel ends
    /// up hidden.
    /// </summary>
    public override bool Init()
    {
        uiGameObj = ResourceLoader.Load(uiPrefabPath, typeof(GameObject)) as GameObject;
        if(uiGameObj == null)
        {
            return false;
        }

        magicItem = ResourceLoader.Load(listItemPath, typeof(GameObject)) as GameObject;
        if (magicItem == null)
        {
            return false;
        }

        // The loaded template is replaced by its clone, so uiGameObj refers to the live panel from
        // here on.
        uiGameObj = GameObject.Instantiate(uiGameObj) as GameObject;
        if (uiGameObj == null)
        {
            return false;
        }

        this.SetParentEx(uiGameObj);

        uiGameObj.transform.position = Position(GUI_LAYER.UILAYER_LOADING, GUI_POS.UIPOS_MIDDLE, 0.0f, 0.0f);

        FindComponent(uiGameObj.transform);

        InitRightMenu();

        // Has to run after InitRightMenu, because Hide closes the right menu.
        Hide();

        return true;
    }

    /// <summary>
    /// 打开界面 更新附魔信息
    /// </summary>
    /// <param name="weaponID">需要装备附魔的武器id</param>
    public void SetListItem(ulong weaponID)
    {
        // Removes the old rows and resets the selection, the attached-row index and double-tap
        // tracking before the list is rebuilt.
        ClearDate();

        weaponId = weaponID;
        if (SceneManager.RoleMan != null)
        {
            player = SceneManager.RoleMan.GetPlayer();

            // The out parameter replaces the field's dictionary with the one the item folder
            // returns, keyed by figure ID.
            player.ItemFolder.TryGetAmuletData(out magicFigures);

            weapon = player.ItemFolder.GetFolderItem<ItemWeapon>(weaponID);
            // If the weapon is not in the folder, the method returns with an empty list and the
            // detach button still disabled.
            if (weapon == null)
            {
                return;
            }

            // With no figures no rows are built and SetIcon is skipped, so the detach button stays
            // disabled from ClearDate.
            if (magicFigures.Count > 0)
            {
                foreach(ItemMagicFigure figure in magicFigures.Values)
                {
                    magicFiguresList.Add(figure.ID);
                }

                //对列表中的附魔进行分类
                Dictionary<float, List<ulong>> noUseMagicFigures = new Dictionary<float, List<ulong>>();
                // Both maps group figure IDs by ITEM_STATIC_ID, so figures of the same kind stay
                // next to each other in the final order.
                Dictionary<float, List<ulong>> usedMagicFigures = new Dictionary<float, List<ulong>>();
                foreach(ulong magicFigureID in magicFiguresList)
                {
                    // Only figures held by a different weapon go to the used group. A free figure
                    // and the one on this weapon share the first group, so both stay selectable.
                    if (magicFigures[magicFigureID].IS_USED && magicFigures[magicFigureID].WeaponId != weaponId)
                    {
                        if (!usedMagicFigures.ContainsKey(magicFigures[magicFigureID].ITEM_STATIC_ID))
                        {
                            List<ulong> normalFigures = new List<ulong>();
                            normalFigures.Add(magicFigureID);
                            usedMagicFigures.Add(magicFigures[magicFigureID].ITEM_STATIC_ID, normalFigures);
                        }
                        else
                        {
                            usedMagicFigures[magicFigures[magicFigureID].ITEM_STATIC_ID].Add(magicFigureID);
                        }
                    }
                    else
                    {
                        if (!noUseMagicFigures.ContainsKey(magicFigures[magicFigureID].ITEM_STATIC_ID))
                        {
                            List<ulong> normalFigures = new List<ulong>();
                            normalFigures.Add(magicFigureID);
                            noUseMagicFigures.Add(magicFigures[magicFigureID].ITEM_STATIC_ID, normalFigures);
                        }
                        else
                        {
                            noUseMagicFigures[magicFigures[magicFigureID].ITEM_STATIC_ID].Add(magicFigureID);
                        }
                    }
                }

                //对分类好的列表进行排序
                //对未选择的魔晶按从最高级到最低级依次排序
                List<List<ulong>> noUseSort = new List<List<ulong>>();
                foreach (List<ulong> figureList in noUseMagicFigures.Values)
                {
                    noUseSort.Add(figureList);
                }

                // An exchange sort that orders groups by the level of each group's first figure,
                // highest first. For example, levels [2,5,3] become [5,2,3] after i=0 and then
                // [5,3,2] after i=1. Groups with equal levels are not kept in their original
                // order.
                for (int i = 0; i < noUseSort.Count - 1; i++)
                {
                    for (int j = i + 1; j < noUseSort.Count; j++)
                    {
                        if (magicFigures[noUseSort[i][0]].DynamicData.ITEM_ITEMATT_MAP[ITEM_ATTRIBUTE_TYPE.IAT_LEVEL]
                            < magicFigures[noUseSort[j][0]].DynamicData.ITEM_ITEMATT_MAP[ITEM_ATTRIBUTE_TYPE.IAT_LEVEL])
                        {
                            List<ulong> temp = noUseSort[i];
                            noUseSort[i] = noUseSort[j];
                            noUseSort[j] = temp;
                        }
                    }
                }

                //对已装备的魔晶按从最高级到最低级依次排序
                List<List<ulong>> usedSort = new List<List<ulong>>();
                foreach(List<ulong> figureList in usedMagicFigures.Values)
                {
                    usedSort.Add(figureList);
                }

                // Sorts the other-weapon groups the same way, highest level first.
                for (int i = 0; i < usedSort.Count - 1; i++)
                {
                    for (int j = i + 1; j < usedSort.Count; j++)
                    {
                        if (magicFigures[usedSort[i][0]].DynamicData.ITEM_ITEMATT_MAP[ITEM_ATTRIBUTE_TYPE.IAT_LEVEL]
                            < magicFigures[usedSort[j][0]].DynamicData.ITEM_ITEMATT_MAP[ITEM_ATTRIBUTE_TYPE.IAT_LEVEL])
                        {
                            List<ulong> temp = usedSort[i];
                            usedSort[i] = usedSort[j];
                            usedSort[j] = temp;
                        }
                    }
                }

                //重新构建
                magicFiguresList.Clear();

                // The selectable groups come first and the groups held by other weapons follow, so
                // the disabled rows sit at the bottom of the list.
                noUseSort.AddRange(usedSort);

                foreach (List<ulong> magicFigureList in noUseSort)
                {
                    magicFiguresList.AddRange(magicFigureList);
                }

                // Row i is built from magicFiguresList[i]; the row holding the weapon's current
                // figure is recorded in currentUsemagicFigure.
                for (int i = 0; i < magicFiguresList.Count; i++)
                {
                    AddItem(i);
                    if (weapon.HasMagicFigure && magicFigures[magicFiguresList[i]].ID == weapon.MagicFigureId)
                    {
                        currentUsemagicFigure = i;
                    }
                }

                // Enables the detach button when the weapon already carries a figure.
                SetIcon();
            }
        }
    }

    /// <summary>
    /// 添加item
    /// </summary>
    /// <param name="index"></param>
    private void AddItem(int index)
    {
        // Clones the row template and appends it to the scroll list; the row's position equals its
        // index in magicFiguresList.
        GameObject item = GameObject.Instantiate(magicItem) as GameObject;
        magicList.AddItem(item);

        UIListItemContainer itemContainer = item.GetComponent<UIListItemContainer>();
        containerList.Add(itemContainer);

        UIButton mask = itemContainer.GetElement(containerMaskPath) as UIButton;
        // The child key is the row index as a string, which OnChildEZMessage turns back into an
        // index with int.Parse.
        EventEZMsg itemCallBack = this.RegisterChildEZMsg(GUI_TYPE.UICMD_NONE, index.ToString());
        mask.AddInputDelegate(itemCallBack.OnCallBackMethod);

        SetItemContent(itemContainer, magicFigures[magicFiguresList[index]]);
    }

    /// <summary>
    /// 刷新绑定的事件
    /// </summary>
    private void RefreshListMsg()
    {
        // Rebinds each row's mask button to a child key equal to the row's current position, the
        // same keys AddItem assigns.
        for(int i = 0; i < containerList.Count; i++)
        {
            UIListItemContainer itemContainer = containerList[i];
            UIButton mask = itemContainer.GetElement(containerMaskPath) as UIButton;
            EventEZMsg itemCallBack = this.RegisterChildEZMsg(GUI_TYPE.UICMD_NONE, i.ToString());
            mask.AddInputDelegate(itemCallBack.OnCallBackMethod);
        }
    }

    /// <summary>
    /// item内容设置
    /// </summary>
    /// <param name="itemContainer"></param>
    /// <param name="magicFigure"></param>
    private void SetItemContent(UIListItemContainer itemContainer, ItemMagicFigure magicFigure)
    {
        // Draws one row's text, tick mark and back button from the figure's attach state.
        UIButton mark = itemContainer.GetElement(containerMarkPath) as UIButton;
        UIButton back = itemContainer.GetElement(containerBackPath) as UIButton;
        SpriteText content = itemContainer.GetTextElement(containerNamePath);
        SpriteText attachInfo = itemContainer.GetTextElement(containerAttachInfoPath);

        // Subtracting 1 from the alpha makes the mark transparent; it becomes visible again only
        // for the figure on this weapon.
        mark.Color = mark.Color - new Color(0, 0, 0, 1);

        content.Text = string.Format("{0}(等级{1})", magicFigure.Name, magicFigure.DynamicData.ITEM_ITEMATT_MAP[ITEM_ATTRIBUTE_TYPE.IAT_LEVEL].ToString());

        // There are three cases: a free figure gets empty info, a figure on this weapon gets "已装备"
        // and an opaque mark, and a figure on another weapon gets a disabled back button and that
        // weapon's name.
        if (magicFigure.IS_USED)
        {
            attachInfo.Text = "已装备 ";
            if (magicFigure.WeaponId != weaponId)
            {
                back.SetControlState(UIButton.CONTROL_STATE.DISABLED);
                // Looks up the other weapon in the player's folder to append its name.
                attachInfo.Text = attachInfo.Text + " " + player.ItemFolder.GetFolderItem<ItemWeapon>(magicFigure.WeaponId).Name;
            }
            else
            {
                mark.Color = new Color(mark.Color.r, mark.Color.g, mark.Color.b, 1);
            }
        }
        else
        {
            attachInfo.Text = string.Empty;
        }
    }

    /// <summary>
    /// 处理描述区和点击状态
    /// </summary>
    /// <param name="index"></param>
    private void ActiveBack(int index)
    {
        // Out-of-range indices and a tap on the row that is already selected are ignored.
        if (index >= 0 && index < containerList.Count && index != currentTapIndex)
        {
            ItemMagicFigure figure = magicFigures[magicFiguresList[index]];
            // Only free rows and the row on this weapon are highlighted; rows held by other
            // weapons stay disabled but still become the selection and get their description
            // shown.
            if (!figure.IS_USED || figure.WeaponId == weaponId)
            {
                UIListItemContainer itemContainer = containerList[index];
                UIButton back = itemContainer.GetElement(containerBackPath) as UIButton;
                back.SetControlState(UIButton.CONTROL_STATE.ACTIVE);

                // [金焰燎原]新手引导附魔操作
                // 如果前一步引导已完成,继续执行附魔引导
                HelpBase.HelpItem hp;
                if ((Player.Instance._helpBase.m_HelpGroup.TryGetValue(1001012, out hp)) && hp.finished)
                {
                    GameData.Instance.ScrMan.Exec(44, 1001013);
                }
            }
            // The previously selected row goes back to NORMAL only if it was selectable, so rows
            // that are disabled stay disabled.
            if (currentTapIndex >= 0 && currentTapIndex < containerList.Count)
            {
                figure = magicFigures[magicFiguresList[currentTapIndex]];
                if (!figure.IS_USED || figure.WeaponId == weaponId)
                {
                    UIListItemContainer itemContainer = containerList[currentTapIndex];
                    UIButton back = itemContainer.GetElement(containerBackPath) as UIButton;
                    back.SetControlState(UIButton.CONTROL_STATE.NORMAL);
                }
            }

            currentTapIndex = index;
            SetDes(index);
        }
    }

    /// <summary>
    /// 附魔卸载
    /// </summary>
    private void Detach()
    {
        // Removes the weapon's current figure, whichever row is selected.
        if(weapon != null)
        {
            if (weapon.HasMagicFigure)
            {
                // The detach button is disabled first; SetIcon at the end checks it again against
                // the weapon's state.
                ClearIcon();
                // The ID is read before DetachMagicFigure so the old figure can still be looked up
                // and its row redrawn afterwards.
                ulong oldMagicFigureId = weapon.MagicFigureId;
                weapon.DetachMagicFigure(true);

                //附魔卸载时清除自身能量转换出去的效果
                ItemMagicFigure oldMagicFigure = player.ItemFolder.GetFolderItem<ItemMagicFigure>(oldMagicFigureId);
                if (null != oldMagicFigure)
                {
                    oldMagicFigure.ClearFigureEnergy();
                }

                // Redraws the row recorded as attached; this depends on currentUsemagicFigure
                // pointing at the old figure's row.
                SetItemContent(containerList[currentUsemagicFigure], magicFigures[oldMagicFigureId]);

                // The player's weapon effect and figure energy are cleared only when this weapon
                // is the one currently worn.
                CItemBase weaponByBody = player.ItemFolder.WearOperate[RoleWearEquipPos.WEAR_WEAPON];
                if (weaponByBody != null && weaponByBody.ID == weapon.ID)
                {
                    player.SystemFigure.DeleteWeaponEffect();
                    player.SystemFigure.ClearFigureEnergy();
                }
                currentUsemagicFigure = -1;
            }
            SetIcon();
        }
    }

    /// <summary>
    /// 附魔卸载，包含右键
    /// </summary>
    /// <param name="index"></param>
    private void Detach(int index)
    {
        // Goes through Detach(), which acts on the weapon's current figure.
        Detach();
    }

    /// <summary>
    /// 附魔装备
    /// </summary>
    /// <param name="index"></param>
    private void Attach(int index)
    {
        // Indices outside the list are ignored.
        if(index >= 0 && index < magicFiguresList.Count)
        {
            ItemMagicFigure figure = magicFigures[magicFiguresList[index]];
            // Only a free figure can be attached. A figure already on this weapon or on another
            // one is left alone, and only SetIcon runs.
            if (!figure.IS_USED)
            {
                // Swapping detaches the current figure and redraws its row before the new one is
                // attached.
                if (weapon.HasMagicFigure)
                {
                    ItemMagicFigure oldMagicFigure = player.ItemFolder.GetFolderItem<ItemMagicFigure>(weapon.MagicFigureId);
                    weapon.DetachMagicFigure(true);
                    if (null != oldMagicFigure)
                    {
                        oldMagicFigure.ClearFigureEnergy();
                    }
                    SetItemContent(containerList[currentUsemagicFigure], magicFigures[magicFiguresList[currentUsemagicFigure]]);
                }

                figure.AttachToWeapon(weaponId, true);

                //附魔中转换出去的效果
                CItemBase weaponByBody = player.ItemFolder.WearOperate[RoleWearEquipPos.WEAR_WEAPON];
                // When the weapon is worn, the player's figure energy is cleared and the weapon
                // effect is bound again for the new figure.
                if (weaponByBody != null && weaponByBody.ID == weapon.ID)
                {
                    player.SystemFigure.ClearFigureEnergy();
                    player.SystemFigure.BindWeaponEffect();
                }

                currentUsemagicFigure = index;
                SetItemContent(containerList[index], magicFigures[magicFiguresList[index]]);
            }
            SetIcon();
        }
    }

    /// <summary>
    /// 设置图标状态
    /// </summary>
    private void SetIcon()
    {
        // The detach button is enabled when the weapon has a figure and disabled otherwise;
        // nothing changes when there is no weapon.
        if(weapon != null)
        {
            if (weapon.HasMagicFigure)
            {
                // This lookup needs the weapon's figure ID to be present in magicFigures, or the
                // dictionary indexer throws.
                ItemMagicFigure figure = magicFigures[weapon.MagicFigureId];
                magicDetachBut.SetControlState(UIButton.CONTROL_STATE.NORMAL);
            }
            else
            {
                ClearIcon();
            }
        }
    }

    /// <summary>
    /// 清除附魔信息
    /// </summary>
    private void ClearIcon()
    {
        magicDetachBut.SetControlState(UIButton.CONTROL_STATE.DISABLED);
    }

    /// <summary>
    /// 设置附魔描述
    /// </summary>
    /// <param name="index"></param>
    private void SetDes(int index)
    {
        // Fills the description area with the same "name(等级level)" text used for the row label.
        ItemMagicFigure figure = magicFigures[magicFiguresList[index]];
        magicName.Text = string.Format("{0}(等级{1})", figure.Name,
                figure.DynamicData.ITEM_ITEMATT_MAP[ITEM_ATTRIBUTE_TYPE.IAT_LEVEL].ToString());
        magicDes.Text = figure.Desc;
    }

    /// <summary>
    /// 清除附魔描述
    /// </summary>
    private void ClearDes()
    {
        magicName.Text = string.Empty;
        magicDes.Text = string.Empty;
    }

    /// <summary>
    /// 清空数据
    /// </summary>
    private void ClearDate()
    {
        ClearIcon();
        ClearDes();

        magicFiguresList.Clear();
        magicFigures.Clear();
        containerList.Clear();
        // ClearList(true) removes the row objects from the scroll list; containerList is cleared
        // to match.
        magicList.ClearList(true);
        currentTapIndex = -1;

        // The -2 values make sure no earlier tap can pair with the next one as a double tap.
        lastClickIndex = -2;
        lastClickTime = -2.0f;

        currentUsemagicFigure = -1;
    }

    /// <summary>
    /// 查找组件
    /// </summary>
    /// <param name="fatherTrans"></param>
    private void FindComponent(Transform fatherTrans)
    {
        // Caches the widgets and hooks the close and detach buttons to the child keys in key.
        magicList = fatherTrans.Find(scrollListPath).GetComponent<UIScrollList>();
        magicDes = fatherTrans.Find(descriptionPath).GetComponent<SpriteText>();
        magicName = fatherTrans.Find(desNamePath).GetComponent<SpriteText>();
        magicIcon = fatherTrans.Find(iconPath).GetComponent<MeshRenderer>();
        magicDetachBut = fatherTrans.Find(detachButPath).GetComponent<UIButton>();
        closeButton = fatherTrans.Find(closeButtonPath).GetComponent<UIButton>();

        EventEZMsg callBackItem = this.RegisterChildEZMsg(GUI_TYPE.UICMD_NONE, key[0]);
        closeButton.AddInputDelegate(callBackItem.OnCallBackMethod);

        callBackItem = this.RegisterChildEZMsg(GUI_TYPE.UICMD_NONE, key[1]);
        magicDetachBut.AddInputDelegate(callBackItem.OnCallBackMethod);
    }

    /// <summary>
    /// 鼠标事件
    /// </summary>
    /// <param name="type"></param>
    /// <param name="strChildKey"></param>
    /// <param name="pt"></param>
    /// <returns></returns>
    public override int OnChildEZMessage(GUI_TYPE type, string strChildKey, POINTER_INFO pt)
    {
        // The "close" and "detach" labels match key[0] and key[1], which FindComponent registered.
        switch (strChildKey)
        {
            case "close":
                if(pt.evt == POINTER_INFO.INPUT_EVENT.TAP)
                {
                    this.Hide();
                }
                break;
            case "detach":
                if (pt.evt == POINTER_INFO.INPUT_EVENT.TAP)
                {
                    this.Detach();
                }
                break;
            default:
                // Any other key is a row index as created by AddItem.
                int index = int.Parse(strChildKey);
                if (pt.evt == POINTER_INFO.INPUT_EVENT.TAP)
                {
                    // A second tap on the same row within 0.3 s attaches that figure. For example,
                    // tapping row 3 at t=10.0 and again at t=10.2 gives 0.2 < 0.3, so Attach(3)
                    // runs; ActiveBack(3) is then ignored because row 3 is already selected.
                    if (lastClickIndex == index)
                    {
                        if (Time.time - lastClickTime < 0.3f)
                        {
                            Attach(index);
                        }
                    }
                    ActiveBack(index);
                    // Time and row are updated on every tap, so each tap is measured from the one
                    // before it.
                    lastClickTime = Time.time;
                    lastClickIndex = index;
                }
                // A right tap selects the row, opens the menu for it and places the menu at the
                // pointer's hit point.
                if (pt.evt == POINTER_INFO.INPUT_EVENT.RIGHT_TAP)
                {
                    ActiveBack(index);
                    Vector3 v = pt.hitInfo.point;
                    this.OpenRightMenu(index);
                    rightMenu.SetPos(v, -0.01f);
                }
                break;
        }
        // Returns 0 for every key and event.
        return 0;
    }

    public override void Hide()
    {
        // Hide and Show change the panel only when its active state actually differs, and both
        // close the right menu.
        if(uiGameObj.active)
        {
            uiGameObj.SetActiveRecursively(false);
            this.CloseRightMenu();
        }
    }

    public override void Show()
    {
        if(!uiGameObj.active)
        {
            uiGameObj.SetActiveRecursively(true);
            // When a SystemPlane GUI is registered, it is asked to reset the texts under this
            // panel.
            if(Singleton<EZGUIManager>.GetInstance().GetGUI("SystemPlane") != null)
            {
                Singleton<EZGUIManager>.GetInstance().GetGUI<SystemPlane>().ResetText(uiGameObj.transform, 6);
            }
            this.CloseRightMenu();
        }
    }


    #region 右键菜单相关
    private void OpenRightMenu(int index)
    {
        rightMenu.ShowMenu();
        
        // Both menu buttons carry the row index as their data, which RightMenuCall reads back.
        if(rightMenu.MenuButtonMsg.Count >= 2)
        {
            rightMenu.MenuButtonMsg[0]._Data = index;
            rightMenu.MenuButtonMsg[1]._Data = index;
        }

        ItemMagicFigure figure = magicFigures[magicFiguresList[index]];
        // A figure on another weapon disables both buttons, the figure on this weapon allows only
        // detach, and a free figure allows only attach.
        if (figure.IS_USED && figure.WeaponId != weaponId)
        {
            rightMenu.SetButtonContorlState(0, UIButton.CONTROL_STATE.DISABLED);
            rightMenu.SetButtonContorlState(1, UIButton.CONTROL_STATE.DISABLED);
        }
        else if(figure.IS_USED && figure.WeaponId == weaponId)
        {
            rightMenu.SetButtonContorlState(0, UIButton.CONTROL_STATE.DISABLED);
            rightMenu.SetButtonContorlState(1, UIButton.CONTROL_STATE.NORMAL);
        }
        else
        {
            rightMenu.SetButtonContorlState(0, UIButton.CONTROL_STATE.NORMAL);
            rightMenu.SetButtonContorlState(1, UIButton.CONTROL_STATE.DISABLED);
        }
    }

    private void InitRightMenu()
    {
        // Button indices 0 and 1 added here are the ones RightMenuCall checks.
        rightMenu.CreateMenu("AttachRightMenu", Singleton<EZGUIManager>.GetInstance().ParentTrans, rightMenuItemPath, RightMenuCall);
        rightMenu.AddMenuItem(0, "装备", 0);
        rightMenu.AddMenuItem(1, "卸下", 0);
    }

    private void CloseRightMenu()
    {
        rightMenu.CloseMenu(false);
    }

    private void RightMenuCall(POINTER_INFO pt, int index, string menuname, object data)
    {
        if (pt.evt == POINTER_INFO.INPUT_EVENT.TAP)
        {
            // The data is the boxed row index that OpenRightMenu stored on the button.
            int dataIndex = (int)data;
            if (index == 0)
            {
                Attach(dataIndex);
                rightMenu.CloseMenu(false);
            }
            else if (index == 1)
            {
                Detach(dataIndex);
                rightMenu.CloseMenu(false);
            }
        }
    }

    void OnDestroy()
    {
        // Closes the menu with true, while every other close in this class passes false.
        rightMenu.CloseMenu(true);
    }

    private void Update()
    {
        // While the menu is showing, a left or right click outside it, or any scroll-wheel
        // movement, closes it.
        if (rightMenu.IsRender)
        {
            if(Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1))
            {
                if(!rightMenu.ContainsPos(Input.mousePosition, true))
                {
                    CloseRightMenu();
                }
            }

            if(Input.GetAxis("Mouse ScrollWheel") != 0.0f)
            {
                CloseRightMenu();
            }
        }
    }
    #endregion
}
