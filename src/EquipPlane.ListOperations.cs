/*
 * Handles clicks, double-clicks, drags and right-menu choices on the equipment list, whose rows
 * sit in m_mapUINowGroup keyed by TYPE_ID and each carry an EquipItemInfo in Data. The handlers
 * share the selection in m_Index and m_oData, so the menu and wear code act on whatever row was
 * last chosen. Wearing and removing go through OnListOperate, which asks the player's WearOperate
 * to put on or take off an item. It then re-syncs every row's IS_USER flag and ItemInstall marker
 * with the main and spare weapon slots, and finishes with ShowPuppet, ConnectPlayerVal and
 * MPushData. Discarding a row removes it from both the group map and the visible list and lays the
 * list out again.
 */
using UnityEngine;
using System.Collections.Generic;

public partial class EquipPlane : GUIBase
{
    /// <summary>
    /// Acts only on TAP events, and index picks the menu entry: 0 wears the selected item
    /// (m_Index), 1 takes it off, and 2 discards the row in m_oData and rebuilds the list layout
    /// around the gap.
    /// </summary>
    void RightMenuCall(POINTER_INFO pt, int index, string menuname, object data)
    {
        if (pt.evt == POINTER_INFO.INPUT_EVENT.TAP)
        {
            if (index == 0)
            {
                // Passes m_Index as id with weapon false, so OnListOperate's wear path can match
                // either the ACTIVE row or the row whose ID equals m_Index.
                OnListOperate(true, m_Index, false);
                this.CloseRightMenu();
                // Integer division drops the last digit, so any m_Index from 10310000 to 10310009
                // passes. For example, 10310004 / 10 = 1031000 runs the script command, and
                // 10310010 / 10 = 1031001 does not.
                if ((int)(m_Index / 10) == 1031000)
                {
                    GameData.Instance.ScrMan.Exec(35, 3107005);
                }
                // -1 means no effect is held, and resetting to it stops a later tap from removing
                // the same effect twice.
                if (m_effAIndex != -1)
                {
                    Singleton<GUIEffectManager>.GetInstance().RemoveEffect(m_effAIndex, true);
                    m_effAIndex = -1;
                }
            }
            else if (index == 1)
            {
                // The id argument is ignored on the take-off path, which works from m_Index and
                // m_oData instead.
                OnListOperate(false, 0, false);
                this.CloseRightMenu();
            }
            else if (index == 2)
            {
                // Both the panel and the list must exist before any row can be destroyed or laid
                // out.
                if (null == m_PlaneObject ||
                    null == m_EquipList)
                {
                    return;
                }

                // m_oData is the row the menu was opened on, and its Data must be an EquipItemInfo
                // for this cast to work.
                EquipItemInfo infos = (EquipItemInfo)m_oData.Data;
                // Destroys the matching row object and removes it from m_mapUINowGroup, so the
                // group loops below no longer see it.
                Remove(infos);
                // The info object stays alive after its row is gone and is kept, flagged as trash,
                // in m_mapItmeInfo_Chuck under the key m_Index.
                infos.IS_TRASH = true;
                if (!m_mapItmeInfo_Chuck.ContainsKey(infos.ID))
                {
                    m_mapItmeInfo_Chuck.Add(m_Index, infos);
                }
                // Removes the row from the visible scroll list as well, which the group map
                // removal above does not do.
                m_EquipList.RemoveItem(m_oData, true);
                // _list_new must not keep a reference to a row that has left the list.
                if (_list_new.Contains(m_oData))
                    _list_new.Remove(m_oData);
                List<IUIListObject> list;
                // Only the group the discarded item belonged to is repositioned to close the gap.
                if (m_mapUINowGroup.TryGetValue(infos.TYPE_ID, out list))
                {
                    UpdateListPos(infos.TYPE_ID, list);
                }
                // This tests the whole list's count, not the group's, so the type header node is
                // destroyed only once the list has no rows at all.
                if (m_EquipList.Count == 0)
                {
                    GameObject node;
                    if (m_mapUITypeNode.TryGetValue(infos.TYPE_ID, out node))
                    {
                        GameObject.Destroy(node);
                        m_mapUITypeNode.Remove(infos.TYPE_ID);
                    }
                    UpdateParentPos();
                }
                // Must run before m_oData.Data is cleared below, because OnListOperate's take-off
                // path casts m_oData.Data and unwears the item if it was worn.
                OnListOperate(false, 0, false);
                ChangeUpInfo();
                // From here on, code must use the local infos and not m_oData.Data.
                m_oData.Data = null;
                // The slider and its arrows are shown only when the rows overflow the viewable
                // height.
                if (m_EquipList.items.Count * (1.3f + m_EquipList.itemSpacing) < m_EquipList.viewableArea.y)
                {
                    // For example, 5 rows with itemSpacing 0.2 take 5 × 1.5 = 7.5 units, so with
                    // viewableArea.y of 8 the slider and both arrow controls are hidden.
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
                this.CloseRightMenu();
                // If the header node was destroyed above because the list emptied, there is no
                // count label to update.
                if (!m_mapUITypeNode.ContainsKey(infos.TYPE_ID))
                {
                    return;
                }
                GameObject node2;
                if (m_mapUITypeNode.TryGetValue(infos.TYPE_ID, out node2))
                {
                    // The header label shows the total list count in brackets, such as "(3)", or
                    // nothing when the list is empty.
                    Transform item = node2.transform.FindChild("ItemCount");
                    if (item != null)
                    {
                        SpriteText text = item.gameObject.GetComponent<SpriteText>();
                        if (text != null)
                            text.Text = m_EquipList.Count > 0 ? "(" + m_EquipList.Count + ")" : string.Empty;
                    }
                }
                // Without a current player, rows cannot be compared with the spare weapon slot, so
                // their state is left as it is.
                Player mplayer = (Player)SceneManager.RoleMan.GetRole(Player.currentPlayerId);
                if (mplayer == null)
                {
                    return;
                }
                // Refreshes every row that is not worn and the row in the spare weapon slot. The
                // spare row keeps IS_USER false but still shows its install marker.
                foreach (KeyValuePair<int, List<IUIListObject>> kvp in m_mapUINowGroup)
                {
                    for (int i = 1; i <= kvp.Value.Count; i++)
                    {
                        IUIListObject st = kvp.Value[i - 1];
                        EquipItemInfo m_Item = (EquipItemInfo)st.Data;
                        if (!m_Item.IS_USER ||
                            (mplayer.ItemFolder.WearOperate[RoleWearEquipPos.WEAR_SPAREWEAPON] != null
                            && mplayer.ItemFolder.WearOperate[RoleWearEquipPos.WEAR_SPAREWEAPON].ID == m_Item.ID))
                        {
                            SetChildItemState(st);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Searches every group for a row whose Data ID equals infos.ID, then destroys that row's
    /// GameObject and removes it from its group list. The break leaves only the inner loop, so
    /// within a group the first match is taken, but a match in a later group overwrites an earlier
    /// one. If no row matches, nothing is changed.
    /// </summary>
    void Remove(EquipItemInfo infos)
    {
        int nGroupID = -1;
        int nIdx = -1;
        foreach (KeyValuePair<int, List<IUIListObject>> kvp in m_mapUINowGroup)
        {
            for (int i = 0; i < kvp.Value.Count; i++)
            {
                if (((EquipItemInfo)kvp.Value[i].Data).ID == infos.ID)
                {
                    nGroupID = kvp.Key;
                    nIdx = i;
                    break;
                }
            }
        }
        if (nGroupID != -1 && nIdx != -1)
        {
            IUIListObject st = m_mapUINowGroup[nGroupID][nIdx];
            GameObject.Destroy(st.gameObject);
            m_mapUINowGroup[nGroupID].RemoveAt(nIdx);
        }
    }

    /// <summary>
    /// With wear true, a first pass puts on or marks rows from the selected row, the given id and
    /// the two weapon slots. A second pass then clears marks on rows that no longer hold a slot.
    /// With wear false, it takes off the item m_Index refers to, using m_oData's row. Both paths
    /// then refresh the puppet and push player values.
    /// </summary>
    public void OnListOperate(bool wear, ulong id, bool weapon)
    {
        // Returns before touching any flag or slot when no current player exists.
        Player mplayer = (Player)SceneManager.RoleMan.GetRole(Player.currentPlayerId);
        if (mplayer == null)
        {
            return;
        }
        // Stays null when no row is worn or matched in this call, and ConnectPlayerVal then
        // receives null.
        EquipItemInfo m_Iteminfo = null;
        if (wear)
        {
            foreach (List<IUIListObject> item in m_mapUINowGroup.Values)
            {
                for (int i = 0; i < item.Count; i++)
                {
                    // Rows without an Item child under ItemBtn are skipped.
                    Transform mitem = item[i].transform.FindChild("ItemBtn").FindChild("Item");
                    if (mitem == null)
                    {
                        continue;
                    }
                    UIButton m_gameButton = mitem.GetComponent<UIButton>();
                    EquipItemInfo infos = (EquipItemInfo)item[i].Data;
                    CItemBase m_baseItem;
                    // The selected row is the one whose Item button is in ACTIVE state, and it is
                    // worn only while m_bState is false. The item is looked up by m_Index, not by
                    // the row's own ID.
                    if (m_gameButton.controlState == UIButton.CONTROL_STATE.ACTIVE && m_bState == false)
                    {
                        if(GameData.Instance.ItemMan.TryGetItemByID(m_Index,out m_baseItem))
                        {
                        // TakeOn decides success; when it fails, no flag, slot field or marker
                        // changes for this row.
                        if (mplayer.ItemFolder.WearOperate.TakeOn(m_baseItem))
                        {
                            m_Iteminfo = infos;
                            infos.IS_USER = true;
                            m_itypeID = infos.TYPE_ID;
                            m_MainWeapon = infos.ID;
                            // Each TYPE_ID branch stores the row's ID in its slot field and
                            // flashes that slot's panel, with Reveal at 0.2 seconds and Hide at
                            // 0.7 seconds, scheduled on Main.Instance.transform.
                            if (infos.TYPE_ID == 21)//fu
                            {
                                m_UIID_Fu = infos.ID;
                                TimeOutManager.SetTimeOut(Main.Instance.transform, 0.2f,
                                    new Callback(this.m_UIBT_Fu.transform.GetComponent<UIBistateInteractivePanel>().Reveal));
                                TimeOutManager.SetTimeOut(Main.Instance.transform, 0.7f,
                                    new Callback(this.m_UIBT_Fu.transform.GetComponent<UIBistateInteractivePanel>().Hide));
                            }
                            if (infos.TYPE_ID == 11)//tou
                            {
                                m_UIID_Tou = infos.ID;
                                TimeOutManager.SetTimeOut(Main.Instance.transform, 0.2f,
                                    new Callback(this.m_UIBT_Tou.transform.GetComponent<UIBistateInteractivePanel>().Reveal));
                                TimeOutManager.SetTimeOut(Main.Instance.transform, 0.7f,
                                    new Callback(this.m_UIBT_Tou.transform.GetComponent<UIBistateInteractivePanel>().Hide));
                            }
                            if (infos.TYPE_ID == 12)//xiong
                            {
                                m_UIID_Xiong = infos.ID;
                                TimeOutManager.SetTimeOut(Main.Instance.transform, 0.2f,
                                    new Callback(this.m_UIBT_Xiong.transform.GetComponent<UIBistateInteractivePanel>().Reveal));
                                TimeOutManager.SetTimeOut(Main.Instance.transform, 0.7f,
                                    new Callback(this.m_UIBT_Xiong.transform.GetComponent<UIBistateInteractivePanel>().Hide));
                            }
                            if (infos.TYPE_ID == 14)//yao
                            {
                                m_UIID_Zu = infos.ID;
                                TimeOutManager.SetTimeOut(Main.Instance.transform, 0.2f,
                                    new Callback(this.m_UIBT_Zu.transform.GetComponent<UIBistateInteractivePanel>().Reveal));
                                TimeOutManager.SetTimeOut(Main.Instance.transform, 0.7f,
                                    new Callback(this.m_UIBT_Zu.transform.GetComponent<UIBistateInteractivePanel>().Hide));
                            }
                            if (infos.TYPE_ID == 15)//jie
                            {
                                m_UIID_Jie = infos.ID;
                                TimeOutManager.SetTimeOut(Main.Instance.transform, 0.2f,
                                    new Callback(this.m_UIBT_Jie.transform.GetComponent<UIBistateInteractivePanel>().Reveal));
                                TimeOutManager.SetTimeOut(Main.Instance.transform, 0.7f,
                                    new Callback(this.m_UIBT_Jie.transform.GetComponent<UIBistateInteractivePanel>().Hide));
                            }
                            if (infos.TYPE_ID == 13)//wan
                            {
                                m_UIID_Wan = infos.ID;
                                TimeOutManager.SetTimeOut(Main.Instance.transform, 0.2f,
                                    new Callback(this.m_UIBT_Wan.transform.GetComponent<UIBistateInteractivePanel>().Reveal));
                                TimeOutManager.SetTimeOut(Main.Instance.transform, 0.7f,
                                    new Callback(this.m_UIBT_Wan.transform.GetComponent<UIBistateInteractivePanel>().Hide));
                            }
                            // TYPE_ID values of 3 or less are handled as the main weapon here,
                            // which matches the weapon/non-weapon split used in the second pass.
                            if (infos.TYPE_ID <= 3)//main
                            {
                                m_UIID_FirstWeapon = infos.ID;
                                TimeOutManager.SetTimeOut(Main.Instance.transform, 0.2f,
                                    new Callback(this.m_UIBT_MainWeapon.transform.GetComponent<UIBistateInteractivePanel>().Reveal));
                                TimeOutManager.SetTimeOut(Main.Instance.transform, 0.7f,
                                    new Callback(this.m_UIBT_MainWeapon.transform.GetComponent<UIBistateInteractivePanel>().Hide));
                            }
                            // The install marker is turned on only when the row's GameObject is
                            // active itself.
                            SetItemIcoState(item[i], true);
                            if (item[i].gameObject.activeSelf) item[i].transform.FindChild("ItemICO").FindChild("ItemInstall").gameObject.active = true;
                        }
                        }
                    }
                    //主武器的键被点过来的
                    else if (infos.TYPE_ID > 3 && GameData.Instance.ItemMan.TryGetItemByID(id, out m_baseItem) && infos.ID == id)
                    {
                        // This second path needs no ACTIVE button. It wears the non-weapon row
                        // whose ID equals id and sets the same slot fields and flashes. It does
                        // not touch m_MainWeapon and has no main-weapon case, because TYPE_ID is
                        // above 3 here.
                        if (mplayer.ItemFolder.WearOperate.TakeOn(m_baseItem))
                        {
                            m_Iteminfo = infos;
                            infos.IS_USER = true;
                            m_itypeID = infos.TYPE_ID;
                            if (infos.TYPE_ID == 21)//fu
                            {
                                m_UIID_Fu = infos.ID;
                                TimeOutManager.SetTimeOut(Main.Instance.transform, 0.2f,
                                    new Callback(this.m_UIBT_Fu.transform.GetComponent<UIBistateInteractivePanel>().Reveal));
                                TimeOutManager.SetTimeOut(Main.Instance.transform, 0.7f,
                                    new Callback(this.m_UIBT_Fu.transform.GetComponent<UIBistateInteractivePanel>().Hide));
                            }
                            if (infos.TYPE_ID == 11)//tou
                            {
                                m_UIID_Tou = infos.ID;
                                TimeOutManager.SetTimeOut(Main.Instance.transform, 0.2f,
                                    new Callback(this.m_UIBT_Tou.transform.GetComponent<UIBistateInteractivePanel>().Reveal));
                                TimeOutManager.SetTimeOut(Main.Instance.transform, 0.7f,
                                    new Callback(this.m_UIBT_Tou.transform.GetComponent<UIBistateInteractivePanel>().Hide));
                            }
                            if (infos.TYPE_ID == 12)//xiong
                            {
                                m_UIID_Xiong = infos.ID;
                                TimeOutManager.SetTimeOut(Main.Instance.transform, 0.2f,
                                    new Callback(this.m_UIBT_Xiong.transform.GetComponent<UIBistateInteractivePanel>().Reveal));
                                TimeOutManager.SetTimeOut(Main.Instance.transform, 0.7f,
                                    new Callback(this.m_UIBT_Xiong.transform.GetComponent<UIBistateInteractivePanel>().Hide));
                            }
                            if (infos.TYPE_ID == 14)//yao
                            {
                                m_UIID_Zu = infos.ID;
                                TimeOutManager.SetTimeOut(Main.Instance.transform, 0.2f,
                                    new Callback(this.m_UIBT_Zu.transform.GetComponent<UIBistateInteractivePanel>().Reveal));
                                TimeOutManager.SetTimeOut(Main.Instance.transform, 0.7f,
                                    new Callback(this.m_UIBT_Zu.transform.GetComponent<UIBistateInteractivePanel>().Hide));
                            }
                            if (infos.TYPE_ID == 15)//jie
                            {
                                m_UIID_Jie = infos.ID;
                                TimeOutManager.SetTimeOut(Main.Instance.transform, 0.2f,
                                    new Callback(this.m_UIBT_Jie.transform.GetComponent<UIBistateInteractivePanel>().Reveal));
                                TimeOutManager.SetTimeOut(Main.Instance.transform, 0.7f,
                                    new Callback(this.m_UIBT_Jie.transform.GetComponent<UIBistateInteractivePanel>().Hide));
                            }
                            if (infos.TYPE_ID == 13)//wan
                            {
                                m_UIID_Wan = infos.ID;
                                TimeOutManager.SetTimeOut(Main.Instance.transform, 0.2f,
                                    new Callback(this.m_UIBT_Wan.transform.GetComponent<UIBistateInteractivePanel>().Reveal));
                                TimeOutManager.SetTimeOut(Main.Instance.transform, 0.7f,
                                    new Callback(this.m_UIBT_Wan.transform.GetComponent<UIBistateInteractivePanel>().Hide));
                            }
							SetItemIcoState(item[i], true);
                            // Unlike the first path, this sets the install marker without checking
                            // whether the row is active.
                            item[i].transform.FindChild("ItemICO").FindChild("ItemInstall").gameObject.active = true;
                        }
                    }

                    // Runs for every row whatever happened above. The spare weapon row is shown as
                    // installed, but its IS_USER flag is set to false.
                    if (mplayer.ItemFolder.WearOperate[RoleWearEquipPos.WEAR_SPAREWEAPON] != null
                        && mplayer.ItemFolder.WearOperate[RoleWearEquipPos.WEAR_SPAREWEAPON].ID == infos.ID)
                    {
                        m_Iteminfo = infos;
                        infos.IS_USER = false;
                        if (item[i].gameObject.activeSelf) item[i].transform.FindChild("ItemICO").FindChild("ItemInstall").gameObject.active = true;
                        // m_AddWeapon remembers the last spare weapon ID, so the AddWeapon panel
                        // flashes only when the spare weapon has changed.
                        if (m_AddWeapon != infos.ID)
                        {
                            TimeOutManager.SetTimeOut(Main.Instance.transform, 0.2f,
                                new Callback(this.m_UIBT_AddWeapon.transform.GetComponent<UIBistateInteractivePanel>().Reveal));
                            TimeOutManager.SetTimeOut(Main.Instance.transform, 0.7f,
                                new Callback(this.m_UIBT_AddWeapon.transform.GetComponent<UIBistateInteractivePanel>().Hide));
                        }
                        m_AddWeapon = infos.ID;
                        m_UIID_SecondWeapon= infos.ID;
                        SetItemIcoState(item[i], true);
                    }
                    // The main weapon row is marked worn. Its panel flashes only when m_Shankey is
                    // set and the ID differs from the remembered m_MainWeapon.
                    if (mplayer.ItemFolder.WearOperate[RoleWearEquipPos.WEAR_WEAPON] != null
                        && mplayer.ItemFolder.WearOperate[RoleWearEquipPos.WEAR_WEAPON].ID == infos.ID)
                    {
                        m_Iteminfo = infos;
                        infos.IS_USER = true;
                        if (item[i].gameObject.activeSelf) item[i].transform.FindChild("ItemICO").FindChild("ItemInstall").gameObject.active = true;
                        if (m_Shankey && m_MainWeapon != infos.ID)
                        {
                            TimeOutManager.SetTimeOut(Main.Instance.transform, 0.2f,
                                new Callback(this.m_UIBT_MainWeapon.transform.GetComponent<UIBistateInteractivePanel>().Reveal));
                            TimeOutManager.SetTimeOut(Main.Instance.transform, 0.7f,
                                new Callback(this.m_UIBT_MainWeapon.transform.GetComponent<UIBistateInteractivePanel>().Hide));
                        }
                        m_MainWeapon= infos.ID;
                        m_UIID_FirstWeapon = infos.ID;
                        SetItemIcoState(item[i], true);
                    }
                }
            }
            // The second pass clears marks left on rows that the first pass made stale.
            foreach (List<IUIListObject> item in m_mapUINowGroup.Values)
            {
                for (int i = 0; i < item.Count; i++)
                {
                    Transform mitem = item[i].transform.FindChild("ItemBtn").FindChild("Item");
                    if (mitem == null)
                    {
                        continue;
                    }
                    UIButton m_gameButton = mitem.GetComponent<UIButton>();
                    EquipItemInfo infos = (EquipItemInfo)item[i].Data;
                    if (infos.TYPE_ID > 3)//不是武器
                    {
                        // m_itypeID is the type worn in this call, or kept from an earlier call.
                        // For example, wearing a new TYPE_ID 11 row with id X unmarks any other
                        // TYPE_ID 11 row still flagged as worn.
                        if (m_itypeID == infos.TYPE_ID && infos.ID != id && infos.IS_USER == true)
                        {
                            
                            infos.IS_USER = false;
                            item[i].transform.FindChild("ItemICO").FindChild("ItemInstall").gameObject.active = false;
                        }
                    }
                    else//是武器
                    {
                        if (weapon == true)
                        {
                            // Unmarks a weapon row when a main weapon is worn and the row is
                            // neither the main weapon nor the spare weapon, with an empty spare
                            // slot counting as no match.
                            if (mplayer.ItemFolder.WearOperate[RoleWearEquipPos.WEAR_WEAPON] != null
                                && mplayer.ItemFolder.WearOperate[RoleWearEquipPos.WEAR_WEAPON].ID != infos.ID
                                && ((mplayer.ItemFolder.WearOperate[RoleWearEquipPos.WEAR_SPAREWEAPON] != null && mplayer.ItemFolder.WearOperate[RoleWearEquipPos.WEAR_SPAREWEAPON].ID != infos.ID) || mplayer.ItemFolder.WearOperate[RoleWearEquipPos.WEAR_SPAREWEAPON] == null)
                                )
                            {
                                infos.IS_USER = false;
                                item[i].transform.FindChild("ItemICO").FindChild("ItemInstall").gameObject.active = false;
                            }
                        }
                        else
                        {
                            CItemBase spareWeapon;
                            // Unmarks a weapon row only when both slots are filled and the row
                            // matches neither of them.
                            if (mplayer.ItemFolder.WearOperate[RoleWearEquipPos.WEAR_WEAPON] != null
                                && mplayer.ItemFolder.WearOperate[RoleWearEquipPos.WEAR_WEAPON].ID != infos.ID
                                && mplayer.ItemFolder.WearOperate[RoleWearEquipPos.WEAR_SPAREWEAPON] != null
                                && mplayer.ItemFolder.WearOperate[RoleWearEquipPos.WEAR_SPAREWEAPON].ID != infos.ID
                                )
                            {
                                infos.IS_USER = false;
                                item[i].transform.FindChild("ItemICO").FindChild("ItemInstall").gameObject.active = false;
                            }
                            // With an empty spare slot, every weapon row other than the main
                            // weapon has its item taken off through WearOperate and is unmarked.
                            if (mplayer.ItemFolder.WearOperate[RoleWearEquipPos.WEAR_WEAPON] != null
                                && mplayer.ItemFolder.WearOperate[RoleWearEquipPos.WEAR_WEAPON].ID != infos.ID
                                && mplayer.ItemFolder.WearOperate[RoleWearEquipPos.WEAR_SPAREWEAPON] == null)
                            {
                                if(GameData.Instance.ItemMan.TryGetItemByID(infos.ID, out spareWeapon))
                                {
                                    mplayer.ItemFolder.WearOperate.TakeOff(spareWeapon);
                                }
                                infos.IS_USER = false;
                                item[i].transform.FindChild("ItemICO").FindChild("ItemInstall").gameObject.active = false;
                            }
                        }
                        // Every weapon row has its state refreshed after the checks, whether or
                        // not it changed.
                        SetChildItemState(item[i]);
                    }
                }
            }
        }
        else
        {
            // The take-off path ignores id and uses m_Index together with the selected row in
            // m_oData, so both must refer to the same item.
            CItemBase m_CItemBase;
            if (GameData.Instance.ItemMan.TryGetItemByID(m_Index, out m_CItemBase))
            {
                // If the selected item is worn, it is taken off, its icon and flag are cleared,
                // and its row is refreshed.
                if (((EquipItemInfo)m_oData.Data).IS_USER == true)
                {
                    mplayer.ItemFolder.WearOperate.TakeOff(m_CItemBase);
                    SetItemIcoState(m_oData, false);
                    ((EquipItemInfo)m_oData.Data).IS_USER = false;
                    SetChildItemState(m_oData);
                }

                // This is checked separately from the worn case, so an item sitting in the spare
                // slot is cleared from it through ClearSpareWeapon.
                if (mplayer.ItemFolder.WearOperate[RoleWearEquipPos.WEAR_SPAREWEAPON] != null
                    && mplayer.ItemFolder.WearOperate[RoleWearEquipPos.WEAR_SPAREWEAPON].ID == ((EquipItemInfo)m_oData.Data).ID)
                {
                    mplayer.ItemFolder.WearOperate.ClearSpareWeapon();
                    SetItemIcoState(m_oData, false);
                    ((EquipItemInfo)m_oData.Data).IS_USER = false;
                    SetChildItemState(m_oData);
                }
            }
        }
        // After either path, the puppet is refreshed, player values are linked to the affected
        // item, and the data is pushed.
        ShowPuppet(false);
        if (wear)
        {
            ConnectPlayerVal(m_Iteminfo, false);
            MPushData();
        }
        else
        {
            // m_oData.Data must still be set at this point, which is why RightMenuCall clears it
            // only after this call returns.
            ConnectPlayerVal((EquipItemInfo)m_oData.Data, false);
            MPushData();
        }
    }

    public void OnEZCallBack()
    {
    }

    /// <summary>
    /// Undoes the lock that OnCallSelect puts on the selected row: any row whose Item button is
    /// disabled has its Item and ItemBack buttons enabled again and set back to NORMAL.
    /// </summary>
    public void SetButtonState()
    {
        foreach (List<IUIListObject> item in m_mapUINowGroup.Values)
        {
            for (int i = 0; i < item.Count; i++)
            {
                if (item[i].transform.FindChild("ItemBtn").FindChild("Item").GetComponent<UIButton>().controlIsEnabled == false)
                {
                    item[i].transform.FindChild("ItemBtn").FindChild("Item").GetComponent<UIButton>().controlIsEnabled = true;
                    item[i].transform.FindChild("ItemICO/ItemBack").GetComponent<UIButton>().controlIsEnabled = true;
                    item[i].transform.FindChild("ItemICO/ItemBack").GetComponent<UIButton>().SetControlState(UIButton.CONTROL_STATE.NORMAL);
                    item[i].transform.FindChild("ItemBtn").FindChild("Item").GetComponent<UIButton>().SetControlState(UIButton.CONTROL_STATE.NORMAL);
                }
            }
        }
        
    }
    /// <summary>
    /// Gives the OVER look to the Item button of each disabled row, which is a row locked by
    /// OnCallSelect, and leaves enabled rows unchanged.
    /// </summary>
    public void SetButtonMove()
    {
        foreach (List<IUIListObject> item in m_mapUINowGroup.Values)
        {
            for (int i = 0; i < item.Count; i++)
            {
                if (item[i].transform.FindChild("ItemBtn").FindChild("Item").GetComponent<UIButton>().controlIsEnabled == false)
                {
                    item[i].transform.FindChild("ItemBtn").FindChild("Item").GetComponent<UIButton>().SetControlState(UIButton.CONTROL_STATE.OVER);
                }

            }
        }
        
    }
    /// <summary>
    /// Handles a single click. After playing the click sound, it unlocks all rows and closes the
    /// menu. It then takes the row whose ItemBtn button is ACTIVE, shows that row's info, and locks
    /// both of its buttons in ACTIVE state with input disabled. The break leaves only the current
    /// group's loop, so each group can lock at most one row.
    /// </summary>
    void OnCallSelect(POINTER_INFO pt, string key)
    {
        // A null key means no row was clicked, so the current selection and sound are left as they
        // are.
        if (null == key)
        {
            return;
        }
        SetSound(true, 5018, EZGUIManager._aClick );
        SetButtonState();
        CloseRightMenu();
        foreach (List<IUIListObject> item in m_mapUINowGroup.Values)
        {
            for (int i = 0; i < item.Count; i++)
            {
                Transform mitem = item[i].transform.FindChild("ItemBtn");
                if (mitem == null)
                {
                    continue;
                }
                UIButton m_gameButton = mitem.GetComponent<UIButton>();
                if (m_gameButton.controlState == UIButton.CONTROL_STATE.ACTIVE
                    && item[i].Data != null)
                {
                    EquipItemInfo infos = (EquipItemInfo)item[i].Data;
                    SetItemInfo(infos, false, true);
                    item[i].transform.FindChild("ItemBtn").FindChild("Item").GetComponent<UIButton>().SetControlState(UIButton.CONTROL_STATE.ACTIVE);
                    item[i].transform.FindChild("ItemICO/ItemBack").GetComponent<UIButton>().SetControlState(UIButton.CONTROL_STATE.ACTIVE);
                    item[i].transform.FindChild("ItemBtn").FindChild("Item").GetComponent<UIButton>().controlIsEnabled = false;
                    item[i].transform.FindChild("ItemICO/ItemBack").GetComponent<UIButton>().controlIsEnabled = false;
                    break;
                }
                
            }
        }
        
    }
    /// <summary>
    /// Handles a double-click. The key is the item ID and becomes the new m_Index, so ulong.Parse
    /// throws on a key that is not numeric. Weapon IDs are put on or set as the spare, the list is
    /// re-synced, and the preview texture and weapon display are updated.
    /// </summary>
    void OnDBCallSelect(POINTER_INFO pt, string key)
    {
        if (null == key)
        {
            return;
        }
        bool k = false;
        SetButtonState();
        CloseRightMenu();
        ulong id = ulong.Parse(key);
        m_Index = id;
        // This is the same ten-ID range check as in RightMenuCall, such as 10310007 / 10 =
        // 1031000.
        if ((int)(m_Index / 10) == 1031000)
        {
            GameData.Instance.ScrMan.Exec(35, 3107005);
        }
        // IDs above 11100000 skip the weapon slot logic and go straight to the wear path, which
        // matches them by id.
        if (id > 11100000)
        {
            Logger.Log("This Key isn't weapon!");
            OnListOperate(true, id, false);
        }
        else
        {
            Player mplayer = (Player)SceneManager.RoleMan.GetRole(Player.currentPlayerId);
            if (mplayer == null)
            {
                return;
            }
            CItemBase m_CItemBase;
            // TakeOn is used when both slots are empty or the spare slot is filled. Otherwise,
            // with a main weapon worn and the spare slot empty, the item becomes the spare weapon.
            if ((mplayer.ItemFolder.WearOperate[RoleWearEquipPos.WEAR_WEAPON] == null &&
                mplayer.ItemFolder.WearOperate[RoleWearEquipPos.WEAR_SPAREWEAPON] == null) ||

                mplayer.ItemFolder.WearOperate[RoleWearEquipPos.WEAR_SPAREWEAPON] != null)
            {
                if (GameData.Instance.ItemMan.TryGetItemByID(m_Index, out m_CItemBase))
                {
                    if (mplayer.ItemFolder.WearOperate.TakeOn(m_CItemBase) == true)
                    {
                        // k records only a successful TakeOn, and it decides the first argument
                        // passed to Weapon at the end.
                        k = true;
                        if (m_effAIndex != -1)
                        {
                            Singleton<GUIEffectManager>.GetInstance().RemoveEffect(m_effAIndex, true);
                            m_effAIndex = -1;
                        }
                    }
                }
            }
            else
            {
                if (GameData.Instance.ItemMan.TryGetItemByID(m_Index, out m_CItemBase))
                {
                    if (mplayer.ItemFolder.WearOperate.SetSpareWeapon(m_CItemBase) == true)
                    {
                        // Setting a spare weapon leaves k false, just as a failed TakeOn or a
                        // missing item does.
                        k = false;
                        if (m_effAIndex != -1)
                        {
                            Singleton<GUIEffectManager>.GetInstance().RemoveEffect(m_effAIndex, true);
                            m_effAIndex = -1;
                        }
                    }
                }
            }
            // Re-syncs the markers and slot fields for all rows after the slot change above.
            OnListOperate(true, id, false);

            //---武器纹理切换---
            foreach (List<IUIListObject> item in m_mapUINowGroup.Values)
            {
                // Loads the big icon of the row whose ID equals the key into m_MecRenderer. If no
                // row matches, the texture stays as it was.
                for (int i = 0; i < item.Count; i++)
                {
                    Transform mitem = item[i].transform.FindChild("ItemBtn");
                    if (mitem == null)
                    {
                        continue;
                    }
                    UIButton m_gameButton = mitem.GetComponent<UIButton>();
                    if (item[i].Data != null)
                    {
                        EquipItemInfo infos = (EquipItemInfo)item[i].Data;

                        ulong kid = ulong.Parse(key);
                        if (infos.ID == kid)
                        {
                            m_MecRenderer.material.mainTexture = (Texture)ResourceLoader.Load(infos.BIGICOPATH, typeof(Texture));
                        }
                    }
                }
            }
            // Weapon receives false after a successful TakeOn and true in every other case,
            // together with the texture just set.
            if (k == true)
            {
                this.Weapon(false, id, m_MecRenderer.material.mainTexture);
                return;
            }
            this.Weapon(true, id, m_MecRenderer.material.mainTexture);
        }
        
    }
    /// <summary>
    /// Begins a drag from the row whose ID equals the key. It records that row's type as m_Dtype,
    /// shows m_MedicineObject at the mouse position and gives m_MecRenderer the row's small icon.
    /// </summary>
    void OnDragSelect(POINTER_INFO pt, string key)
    {
        if (null == key)
        {
            return;
        }
        CloseRightMenu();
        foreach (List<IUIListObject> item in m_mapUINowGroup.Values)
        {
            for (int i = 0; i < item.Count; i++)
            {
                Transform mitem = item[i].transform.FindChild("ItemBtn");
                if (mitem == null)
                {
                    continue;
                }
                if (item[i].Data != null)
                {
                    EquipItemInfo infos = (EquipItemInfo)item[i].Data;
                    // The key is parsed again for each row with data, and a key that is not
                    // numeric throws here.
                    ulong kid = ulong.Parse(key);
                    if (infos.ID == kid)
                    {
                        m_Dtype = (EquipCfgType)infos.TYPE_ID;
                        m_MedicineObject.SetActiveRecursively(true);
                        // The UI camera is looked up by its "UICam" tag on every match, and this
                        // needs a GameObject with that tag to exist.
                        Camera UI_Camera = GameObject.FindWithTag("UICam").transform.GetComponent<Camera>();
                        // Converts the mouse's screen position through the UI camera and uses the
                        // object's current z as the depth argument.
                        m_MedicineObject.transform.position =
                            UI_Camera.ScreenToWorldPoint(
                                new Vector3(Input.mousePosition.x, Input.mousePosition.y, m_MedicineObject.transform.position.z));

                        m_MecRenderer.material.mainTexture = (Texture)ResourceLoader.Load(infos.ICOPATH, typeof(Texture));
                    }
                }
            }
        }
    }
}
