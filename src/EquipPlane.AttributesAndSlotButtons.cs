/*
 * Computes the comparison text shown when a candidate item is checked against what the current
 * player wears, and handles taps on the right-side category tabs and on the worn-equipment slot
 * buttons. AddAttribute returns either the size or the sign of the difference, so a caller gets
 * both by calling it twice with different type values. The slot handlers share fLastKey and
 * fLastTimer. A second tap on the same slot within fSpaceTimer either closes the open item list or
 * takes the item off and resets the slot icon to the texture at IMAGEPATH. After a tap, each slot
 * handler refreshes the puppet and updates the M_UIC_button set. SwitchWeapon swaps the main and
 * spare weapons and reloads both slot ids and icons from the player's wear table.
 */
using UnityEngine;
using NDebug = Debuger;
using System;
using Object = UnityEngine.Object;
using System.Collections.Generic;

public partial class EquipPlane : GUIBase
{
    /// <summary>
    /// 设置属性加成值
    /// </summary>
    /// <param name="val">基础值</param>
    private string AddAttribute(float val, EquipPlane.EquipItemInfo info, ITEM_ADD_ATTRIBUTE add, ATTRIBUTE_TYPE att,int type)
    {
        // With no current player, both the size text and the sign text come back empty.
        Player player = SceneManager.RoleMan.GetRole(Player.currentPlayerId) as Player;
        if (player == null)
        {
            return string.Empty;
        }
        // The wear table is read up front but only used by the flat and percentage path further
        // down; the attack and defence path returns before reaching it.
        List<CItemBase> list = player.ItemFolder.WearOperate.GetWearTable();
        float wearAddList;
        float addAttribute;
        float addSet;
        float setAttribute;
        string strVal = string.Empty;
        string strValTwo = string.Empty;
        int iVal = 0;  //需要获取的数值
        float fAttadd = 0f;
        CItemBase itemBase1;
        CItemBase itemBase2;
        int nAtkPhy;
        int nAtkMag;
        int nDefMag;
        int nDefPhy;
        // Everything is computed only when m_addAtt holds an entry keyed by the candidate's ID as
        // a string; otherwise both strings stay empty and the method falls through to the final
        // return with an empty result.
        if (m_addAtt.TryGetValue(info.ID.ToString(), out itemBase1))
        {
            // For these four attribute types the difference comes from the attribute managers, not
            // from summing map entries. This path runs only if ItemMan also finds the item; if
            // that lookup fails, the code continues into the wear-list path below.
            if (att == ATTRIBUTE_TYPE.ATT_PHY_ATK || att == ATTRIBUTE_TYPE.ATT_MAG_ATK || att == ATTRIBUTE_TYPE.ATT_MAG_DEF || att == ATTRIBUTE_TYPE.ATT_PHY_DEF)
            {
                if (GameData.Instance.ItemMan.TryGetItemByID(info.ID, out itemBase2))
                {
                    if (att == ATTRIBUTE_TYPE.ATT_PHY_ATK)
                    {
                        // GetSupposeValue gives the total with the candidate item assumed worn,
                        // and the current total is subtracted. For example, a supposed 130 against
                        // a current 120 gives 10, shown as "+" and "10"; a supposed 100 gives -20,
                        // shown as "-" and "20".
                        iVal = Mathf.RoundToInt(player.m_cModAttribute.PhyAttackMan.GetSupposeValue(itemBase2));
                        nAtkPhy = Mathf.RoundToInt(player.m_cModAttribute.GetAttributeValue(ATTRIBUTE_TYPE.ATT_PHY_ATK));
                        iVal -= nAtkPhy;
                    }
                    if (att == ATTRIBUTE_TYPE.ATT_MAG_ATK)
                    {
                        iVal = Mathf.RoundToInt(player.m_cModAttribute.MagAttackMan.GetSupposeValue(itemBase2));
                        nAtkMag = Mathf.RoundToInt(player.m_cModAttribute.GetAttributeValue(ATTRIBUTE_TYPE.ATT_MAG_ATK));
                        iVal -= nAtkMag;
                    }
                    if (att == ATTRIBUTE_TYPE.ATT_MAG_DEF)
                    {
                        iVal = Mathf.RoundToInt(player.m_cModAttribute.MagDefenceMan.GetSupposeValue(itemBase2));
                        nDefMag = Mathf.RoundToInt(player.m_cModAttribute.GetAttributeValue(ATTRIBUTE_TYPE.ATT_MAG_DEF));
                        iVal -= nDefMag;
                    }
                    if (att == ATTRIBUTE_TYPE.ATT_PHY_DEF)
                    {
                        iVal = Mathf.RoundToInt(player.m_cModAttribute.PhyDefenceMan.GetSupposeValue(itemBase2));
                        nDefPhy = Mathf.RoundToInt(player.m_cModAttribute.GetAttributeValue(ATTRIBUTE_TYPE.ATT_PHY_DEF));
                        iVal -= nDefPhy;
                    }

                    // A zero difference produces no sign and no number, so nothing is shown for an
                    // item that changes nothing.
                    if (iVal != 0)
                    {
                        strValTwo = iVal > 0 ? "+" : "-";
                    }
                    else
                    {
                        strValTwo = string.Empty;
                    }
                    if (iVal < 0)
                    {
                        iVal = Mathf.Abs(iVal);
                    }
                    if (iVal == 0)
                    {
                        strVal = string.Empty;
                    }
                    else
                    {
                        strVal = iVal.ToString();
                    }

                    // Type 0 selects the magnitude text and any other type selects the sign text.
                    if (type == 0)
                    {
                        return strVal;
                    }
                    else
                    {
                        return strValTwo;
                    }
                }
            }

            // fAttadd accumulates the percentage bonus of every worn item visited so far, in list
            // order, and is added before the identity check below.
            if (list != null)
            {
                foreach (CItemBase item in list)
                {
                    if (item.DynamicData.ITEM_ADDATTRIBUTES_MAP.TryGetValue(add, out addAttribute))
                    {
                        fAttadd += addAttribute;
                    }

                    // If the candidate is already worn, matched by ID or by name, the method
                    // returns empty at once and no comparison is shown.
                    if (info.ID == item.ID || info.NAME == item.Name)
                    {
                        return string.Empty;
                    }

                    // Only worn items with the same TYPE_ID as the candidate build up iVal, which
                    // here stands for the worn side of the comparison.
                    if (item.TYPE_ID == info.TYPE_ID)
                    {
                        if (item.DynamicData.ITEM_ADDATTRIBUTES_MAP.TryGetValue(add, out addAttribute))
                        {
                            // When this runs, fAttadd already includes this item's own entry, so
                            // the multiplier is addAttribute + fAttadd. For example, with val 100,
                            // iVal 0, a first worn item with 0.1 gives fAttadd 0.1 and iVal =
                            // round(100 × 0.2) = 20.
                            iVal = Mathf.RoundToInt(iVal + (val + iVal) * (addAttribute + fAttadd));
                        }
                        if (item.DynamicData.ITEM_ATTRIBUTES_MAP.TryGetValue(att, out wearAddList))
                        {
                            // The flat bonus is added and the cast truncates toward zero, so a
                            // worn flat 5.9 added to 20 yields 25.
                            iVal = (int)(iVal + wearAddList);
                        }
                    }
                }
            }

            // Only the candidate types 21, 11 to 15, and anything at or below 3 bring the
            // candidate's own values into the result; for other types iVal stays as the worn-side
            // total or zero.
            if (info.TYPE_ID == 21 ||
                info.TYPE_ID == 11 ||
                info.TYPE_ID == 12 ||
                info.TYPE_ID == 13 ||
                info.TYPE_ID == 14 ||
                info.TYPE_ID == 15 ||
                info.TYPE_ID <= 3)
            {
                // If a worn value is present, it is subtracted from the candidate's flat value.
                // Otherwise the candidate's flat value becomes the whole result.
                if (itemBase1.DynamicData.ITEM_ATTRIBUTES_MAP.TryGetValue(att, out setAttribute))
                {
                    if (iVal != 0)
                    {
                        // For example, a worn total of 25 against a candidate flat value of 40
                        // gives 40 - 25 = 15.
                        iVal = (int)(setAttribute - iVal);
                    }
                    else
                    {
                        iVal = (int)(setAttribute);
                    }
                }
                // The candidate's percentage applies on top, using the total fAttadd from the
                // whole wear list. With iVal 15, val 100, addSet 0.05 and fAttadd 0.1: 15 + 115 ×
                // 0.15 = 32.25, which rounds to 32.
                if (itemBase1.DynamicData.ITEM_ADDATTRIBUTES_MAP.TryGetValue(add, out addSet))
                {
                    iVal = Mathf.RoundToInt(iVal + (val + iVal) * (addSet + fAttadd));
                }
            }

            if (iVal != 0)
            {
                strValTwo = iVal > 0 ? "+" : "-";
            }
            else
            {
                strValTwo = string.Empty;
            }
            if (iVal < 0)
            {
                // Adding twice the negated value flips the sign; for example, -7 + 14 = 7.
                iVal += iVal * -2;
            }
            if (iVal == 0)
            {
                strVal = string.Empty;
            }
            else
            {
                strVal = iVal.ToString();
            }
        }
        // Reached with both strings empty when m_addAtt has no entry for the candidate.
        if (type == 0)
        {
            return strVal;
        }
        else
        {
            return strValTwo;
        }
    }
    // 让背景能自动调整宽度
    private void AdjustStrMaxWidth(SpriteText pUIText)
    {
        if (pUIText == null)
        {
            return;
        }
        // The width only grows, to three units per character, and is never reduced; a 12-character
        // text makes maxWidth at least 36.
        if (pUIText.maxWidth < pUIText.Text.Length * 3)
        {
            pUIText.maxWidth = pUIText.Text.Length * 3;
        }
    }
    // 让背景的位置能自动调整
    private void AdjustStrSpacing(SpriteText pUITextFront, SpriteText pUIText)
    {
        if (pUITextFront == null || pUIText == null)
        {
            return;
        }

        // The x coordinate is a fixed world value of 3.26, and y and z are copied from the front
        // text so the second text sits on the same row.
        pUIText.transform.position = new Vector3(3.26f, pUITextFront.transform.position.y, pUITextFront.transform.position.z);
    }
    //更新
    public void SliderMoved(IUIObject slider)
    { 
        // A null slider is ignored; beyond that check, the slider argument is not read.
        if (slider == null)
        {
            return;
        }
        Player player = SceneManager.RoleMan.GetRole(Player.currentPlayerId) as Player;
        if (player == null)
        {
            return;
        }
        int index;
        // Every item in every group of m_mapUINowGroup is checked. Unworn items are refreshed, and
        // a worn item is refreshed only if it is the current spare weapon.
        foreach (KeyValuePair<int, List<IUIListObject>> kvalist in m_mapUINowGroup)
        {
            // The loop counts from 1 and indexes with i - 1, so it covers every element from 0 to
            // Count - 1.
            for (int i = 1; i <= kvalist.Value.Count; i++)
            {
                index = i - 1;
                IUIListObject item = kvalist.Value[index];
                EquipPlane.EquipItemInfo info = (EquipPlane.EquipItemInfo)((IEZDragDrop)item).Data;
                if (!info.IS_USER)
                {
                    SetChildItemState(item);
                }
                else if (player.ItemFolder.WearOperate[RoleWearEquipPos.WEAR_SPAREWEAPON] != null && player.ItemFolder.WearOperate[RoleWearEquipPos.WEAR_SPAREWEAPON].ID == info.ID)
                {
                    SetChildItemState(item);
                }              
            }
        }

        if (_list_new.Count > 0)
        {
            // Each entry of _list_new has its ItemNew child button enabled, set to ACTIVE and
            // disabled again, so it keeps the active look but cannot be pressed.
            for (int i = 1; i <= _list_new.Count; i++)
            {
                ((IUIObject)_list_new[i - 1]).transform.FindChild("ItemNew").GetComponent<UIButton>().controlIsEnabled = true;
                ((IUIObject)_list_new[i - 1]).transform.FindChild("ItemNew").GetComponent<UIButton>().SetControlState(UIButton.CONTROL_STATE.ACTIVE);
                ((IUIObject)_list_new[i - 1]).transform.FindChild("ItemNew").GetComponent<UIButton>().controlIsEnabled = false;

                // An entry that is also a value in m_mapItmeInfo_NEW, compared by reference, then
                // has its ItemNew child hidden.
                if (m_mapItmeInfo_NEW.Count > 0)
                {
                    foreach (IUIListObject item in m_mapItmeInfo_NEW.Values)
                    {
                        if (item == _list_new[i - 1])
                        {
                            ((IUIObject)item).transform.FindChild("ItemNew").active = false;
                        }
                    }

                }
            }
        }


    }
    //打开法宝
    private void OnCallBackTrump(ref POINTER_INFO pt)
    {
        // Only tap events act; every other pointer event is ignored.
        if (pt.evt != POINTER_INFO.INPUT_EVENT.TAP)
        {
            return;
        }

        CloseRightMenu();

        // The tab change happens first. Then every tab button is reset to NORMAL and enabled, and
        // the chosen one is set ACTIVE and disabled so it shows as current and cannot be tapped
        // again.
        ChangeTag(EquipCfgType.EQCHILD_CT_WEAPON);
        for (int i = 0; i < m_button.Count; i++)
        {
            m_button[i].controlIsEnabled = true;
            m_button[i].SetControlState(UIButton.CONTROL_STATE.NORMAL);
        }
        //法宝置灰
        m_RightUI_Fabao.SetControlState(UIButton.CONTROL_STATE.ACTIVE);
        m_RightUI_Fabao.controlIsEnabled = false;

        // All three tab handlers play the same sound id with the same tag.
        SetSound(true, 5007, EZGUIManager._aTagOne);
    }     

    //打开衣柜
    private void OnCallBackDress(ref POINTER_INFO pt)
    {
        if (pt.evt != POINTER_INFO.INPUT_EVENT.TAP)
        {
            return;
        }

        CloseRightMenu();
        // Uses the same reset pattern as the weapon tab, but switches to the clothes
        // configuration.
        ChangeTag(EquipCfgType.EQCHILD_CT_CLOTHES);
        for (int i = 0; i < m_button.Count; i++)
        {
            m_button[i].controlIsEnabled = true;
            m_button[i].SetControlState(UIButton.CONTROL_STATE.NORMAL);
        }
        //衣柜置灰
        m_RightUI_YiZhuo.SetControlState(UIButton.CONTROL_STATE.ACTIVE);
        // Opening this tab also hides the ItemNew marker under its button.
        m_RightUI_YiZhuo.controlIsEnabled = false;
        (m_RightUI_YiZhuo.transform.FindChild("ItemNew").GetComponent<UIButton>()).active = false;
        SetSound(true, 5007, EZGUIManager._aTagOne);
    }    

    //饰物
    private void OnCallBackAccouterment(ref POINTER_INFO pt)
    {
        if (pt.evt != POINTER_INFO.INPUT_EVENT.TAP)
        {
            return;
        }

        CloseRightMenu();
        // Uses the same tab pattern, switching to the ring configuration and hiding this tab's
        // ItemNew marker.
        ChangeTag(EquipCfgType.EQCHILD_CT_RING);
        for (int i = 0; i < m_button.Count; i++)
        {
            m_button[i].controlIsEnabled = true;
            m_button[i].SetControlState(UIButton.CONTROL_STATE.NORMAL);
        }
        //饰物置灰
        m_RightUI_Shiwu.SetControlState(UIButton.CONTROL_STATE.ACTIVE);
        m_RightUI_Shiwu.controlIsEnabled = false;
        (m_RightUI_Shiwu.transform.FindChild("ItemNew").GetComponent<UIButton>()).active = false;
        SetSound(true, 5007, EZGUIManager._aTagOne);
    }      

    //双剑切换
    private void OnCallSwitchWeapon(ref POINTER_INFO pt)
    {
        if (pt.evt != POINTER_INFO.INPUT_EVENT.TAP)
        {
            return;
        }
        // The weapons are swapped before MPushData runs, so the data pushed reflects the new main
        // and spare weapons.
        SwitchWeapon();
        MPushData();

        // Clears the AddVal text next to m_UI_TiAtt so no comparison figure from before the swap
        // stays on screen.
        m_UI_TiAtt.transform.parent.FindChild("AddVal").GetComponent<SpriteText>().Text = string.Empty;
    }

    //执行双剑切换
    private void SwitchWeapon()
    {
        Player player = SceneManager.RoleMan.GetRole(Player.currentPlayerId) as Player;
        if (player == null)
        {
            return;
        }
        // The swap happens in the wear table first, and both positions are then read back from it.
        player.ItemFolder.WearOperate.SwitchWeapon();

        //主武器
        if (player.ItemFolder.WearOperate[RoleWearEquipPos.WEAR_WEAPON] != null)
        {
            // Both m_MainWeapon and m_UIID_FirstWeapon receive the ID; the slot tap handler looks
            // items up by m_UIID_FirstWeapon.
            m_MainWeapon = player.ItemFolder.WearOperate[RoleWearEquipPos.WEAR_WEAPON].ID;
            m_UIID_FirstWeapon = player.ItemFolder.WearOperate[RoleWearEquipPos.WEAR_WEAPON].ID;

            Material mainMat = m_weaponMain.renderer.material;
            // The icon is chosen by the item ID divided by 10 using integer division, so 12345
            // selects 1234. The material is read, changed through the ref argument and assigned
            // back to the renderer.
            GameData.Instance.ItemStaticMan.ItemAtlasMan.SetImgInAtlasByEZGUI(player.ItemFolder.WearOperate[RoleWearEquipPos.WEAR_WEAPON].ID / 10, ref mainMat);
            m_weaponMain.renderer.material = mainMat;            
        }
        else
        {
            // An empty main slot zeroes both ids and shows the texture loaded from IMAGEPATH.
            m_UIID_FirstWeapon = 0UL;
            m_MainWeapon = 0;
            m_weaponMain.renderer.material.mainTexture = (Texture)ResourceLoader.Load(IMAGEPATH, typeof(Texture));
        }

        //副武器
        if (player.ItemFolder.WearOperate[RoleWearEquipPos.WEAR_SPAREWEAPON] != null)
        {
            // Mirrors the main-weapon branch for the spare position, filling m_AddWeapon and
            // m_UIID_SecondWeapon.
            m_AddWeapon = player.ItemFolder.WearOperate[RoleWearEquipPos.WEAR_SPAREWEAPON].ID;
            m_UIID_SecondWeapon = player.ItemFolder.WearOperate[RoleWearEquipPos.WEAR_SPAREWEAPON].ID;

            Material addMat = m_weaponAdd.renderer.material;
            GameData.Instance.ItemStaticMan.ItemAtlasMan.SetImgInAtlasByEZGUI(player.ItemFolder.WearOperate[RoleWearEquipPos.WEAR_SPAREWEAPON].ID / 10, ref addMat);
            m_weaponAdd.renderer.material = addMat;
        }
        else
        {
            m_AddWeapon = 0;
            m_UIID_SecondWeapon = 0UL;
            m_weaponAdd.renderer.material.mainTexture = (Texture)ResourceLoader.Load(IMAGEPATH, typeof(Texture));
        }

        // Refreshes the puppet after both slots have been updated.
        ShowPuppet(false);

        //切换武器
        EZGUIManager.SetSoundEx(5003, EZGUIManager._aWeapon);
    }

    //UIC按胶囊状态
    private void UIC_STATE(POINTER_INFO pt)
    {
        // Buttons are matched to the tapped object by GameObject name. A match is set ACTIVE and
        // disabled, every other button is set NORMAL and enabled, and any buttons sharing that
        // name would all match.
        foreach (UIButton info in M_UIC_button.Values)
        {
            //排除当前触发物
            if (info.name == pt.targetObj.name)
            {
                info.SetControlState(UIButton.CONTROL_STATE.ACTIVE);
                info.controlIsEnabled = false;
                continue;
            }
            //非触发物设为显示状态
            info.SetControlState(UIButton.CONTROL_STATE.NORMAL);
            info.controlIsEnabled = true;
        }

    }

    //UIC按普通状态
    private void UIC_STATEClose(POINTER_INFO pt)
    {
        // Only the button whose name matches is set back to NORMAL and enabled; every other button
        // keeps its state.
        foreach (UIButton info in M_UIC_button.Values)
        {
            //排除当前触发物
            if (info.name == pt.targetObj.name)
            {
                info.SetControlState(UIButton.CONTROL_STATE.NORMAL);
                info.controlIsEnabled = true;
            }
        }

    }

    //兵器
    private void OnCallBackFirstWeapon(ref POINTER_INFO pt)
    {
        if (pt.evt != POINTER_INFO.INPUT_EVENT.TAP)
        {
            return;
        }

        // Like every slot handler below, this runs on taps only and closes the right menu before
        // anything else.
        CloseRightMenu();

        // The IMAGEPATH texture marks an empty slot, and slot textures are compared to it by
        // reference.
        Texture tempWhite = (Texture)ResourceLoader.Load(IMAGEPATH, typeof(Texture));

        EquipPlane.EquipItemInfo tempinfo;
        // Item details are shown only when the slot is not showing the empty texture and
        // m_mapItemInfo_Fabao knows the slot's id.
        if (m_weaponMain.material.mainTexture != tempWhite && m_mapItemInfo_Fabao.TryGetValue(m_UIID_FirstWeapon, out tempinfo))
        {
            SetItemInfo(tempinfo, false, false);
        }

        // A tap counts as a double tap when it comes within fSpaceTimer seconds of the previous
        // slot tap and has the same key. With fSpaceTimer 0.5, a previous tap at 10.0 and this tap
        // at 10.3, it is a double tap.
        bool bDblClick = false;
        //判断是否快速点击
        if (Time.fixedTime - fLastTimer <= fSpaceTimer && m_UIID_FirstWeapon.ToString() == fLastKey)
        {
            bDblClick = true;
        }
        //如果点开就是列表打开状态，并且是快速点击则关闭列表
        if (OnListShow(m_UIID_FirstWeapon))
        {
            // With the list open for this id, a double tap empties the icon and closes the list; a
            // single tap leaves the list open.
            if (bDblClick)
            {
                m_weaponMain.material.mainTexture = (Texture)ResourceLoader.Load(IMAGEPATH, typeof(Texture));
                OnListOperate(false, 0, false);
            }
        }
        else
        {
            //卸载
            Player player = SceneManager.RoleMan.GetRole(Player.currentPlayerId) as Player;
            // Returning here also skips the key and time update, the puppet refresh and the button
            // state update below.
            if (player == null)
            {
                return;
            }
            CItemBase item;
            // Taking the item off needs both a double tap and a successful item lookup. The
            // matching info entry is then marked as not worn and the slot shows the empty texture.
            if (bDblClick && GameData.Instance.ItemMan.TryGetItemByID(m_UIID_FirstWeapon, out item))
            {
                player.ItemFolder.WearOperate.TakeOff(item);
                EquipPlane.EquipItemInfo emet;
                if (m_mapItemInfo_Fabao.TryGetValue(m_UIID_FirstWeapon, out emet))
                {
                    emet.IS_USER = false;
                }
                m_weaponMain.material.mainTexture = (Texture)ResourceLoader.Load(IMAGEPATH, typeof(Texture));
            }
        }

        // The key and time are recorded after every tap that gets this far, so a third quick tap
        // on the same slot also counts as a double tap.
        fLastKey = m_UIID_FirstWeapon.ToString();
        fLastTimer = Time.fixedTime;

        ShowPuppet(false);

        // If the slot shows the texture at "ItemAtlas/icon/Item_icon_0", the tapped button is
        // highlighted through UIC_STATE; otherwise only that button is restored through
        // UIC_STATEClose.
        if (m_weaponMain.material.mainTexture == (Texture)ResourceLoader.Load("ItemAtlas/icon/Item_icon_0", typeof(Texture)))
        {
            UIC_STATE(pt);
        }
        else
        {
            UIC_STATEClose(pt);
        }
    }

    //副武器
    private void OnCallBackSecondWeapon(ref POINTER_INFO pt)
    {
        if (pt.evt != POINTER_INFO.INPUT_EVENT.TAP)
        {
            return;
        }

        CloseRightMenu();

        Texture tempWhite = (Texture)ResourceLoader.Load(IMAGEPATH, typeof(Texture));

        EquipPlane.EquipItemInfo tempinfo;
        // Uses the same pattern as the main weapon slot, using m_UIID_SecondWeapon and
        // m_mapItemInfo_Fabao.
        if (m_weaponAdd.material.mainTexture != tempWhite && m_mapItemInfo_Fabao.TryGetValue(m_UIID_SecondWeapon, out tempinfo))
        {
            SetItemInfo(tempinfo, false, false);
        }

        bool bDblClick = false;

        //判断是否快速点击
        if (Time.fixedTime - fLastTimer <= fSpaceTimer && m_UIID_SecondWeapon.ToString() == fLastKey)
        {
            bDblClick = true;
        }

        //如果点开就是列表打开状态，并且是快速点击则关闭列表
        if (OnListShow(m_UIID_SecondWeapon))
        {
            if (bDblClick)
            {
                m_weaponAdd.material.mainTexture = (Texture)ResourceLoader.Load(IMAGEPATH, typeof(Texture));
                OnListOperate(false, 0, false);
            }
        }
        else
        {
            //卸载
            Player player = SceneManager.RoleMan.GetRole(Player.currentPlayerId) as Player;
            if (player == null)
            {
                return;
            }
            CItemBase item;
            if (bDblClick && GameData.Instance.ItemMan.TryGetItemByID(m_UIID_SecondWeapon, out item))
            {
                // The spare position is emptied with ClearSpareWeapon rather than TakeOff, so the
                // looked-up item only serves as an existence check.
                player.ItemFolder.WearOperate.ClearSpareWeapon();
                EquipPlane.EquipItemInfo emet;
                if (m_mapItemInfo_Fabao.TryGetValue(m_UIID_SecondWeapon, out emet))
                {
                    emet.IS_USER = false;
                }
                m_weaponAdd.material.mainTexture = (Texture)ResourceLoader.Load(IMAGEPATH, typeof(Texture));
            }
        }
        fLastKey = m_UIID_SecondWeapon.ToString();
        fLastTimer = Time.fixedTime;

        ShowPuppet(false);

        // Follows the same rule for the tapped button's state as the main weapon slot.
        if (m_weaponAdd.material.mainTexture == (Texture)ResourceLoader.Load("ItemAtlas/icon/Item_icon_0", typeof(Texture)))
        {
            UIC_STATE(pt);
        }
        else
        {
            UIC_STATEClose(pt);
        }
    }

    //帽子
    private void OnCallBackHead(ref POINTER_INFO pt)
    {
        if (pt.evt != POINTER_INFO.INPUT_EVENT.TAP)
        {
            return;
        }

        CloseRightMenu();

        Texture tempWhite = (Texture)ResourceLoader.Load(IMAGEPATH, typeof(Texture));

        EquipPlane.EquipItemInfo tempinfo;
        // The head slot takes its details from m_mapItemInfo_Yizhuo and keys its double-tap check
        // on m_UIID_Tou.
        if (m_MRBT_Tou.material.mainTexture != tempWhite && m_mapItemInfo_Yizhuo.TryGetValue(m_UIID_Tou, out tempinfo))
        {
            SetItemInfo(tempinfo, false, false);
        }

        bool bDblClick = false;

        //判断是否快速点击
        if (Time.fixedTime - fLastTimer <= fSpaceTimer && m_UIID_Tou.ToString() == fLastKey)
        {
            bDblClick = true;
        }

        //如果点开就是列表打开状态，并且是快速点击则关闭列表
        if (OnListShow(m_UIID_Tou))
        {
            if (bDblClick)
            {
                m_MRBT_Tou.material.mainTexture = (Texture)ResourceLoader.Load(IMAGEPATH, typeof(Texture));
                OnListOperate(false, 0, false);
            }
        }
        else
        {
            //卸载
            Player player = SceneManager.RoleMan.GetRole(Player.currentPlayerId) as Player;
            if (player == null)
            {
                return;
            }
            CItemBase item;
            if (bDblClick && GameData.Instance.ItemMan.TryGetItemByID(m_UIID_Tou, out item))
            {
                // Taking off works as it does for the main weapon, using TakeOff with the
                // looked-up item.
                player.ItemFolder.WearOperate.TakeOff(item);
                EquipPlane.EquipItemInfo emet;
                if (m_mapItemInfo_Yizhuo.TryGetValue(m_UIID_Tou, out emet))
                {
                    emet.IS_USER = false;
                }
                m_MRBT_Tou.material.mainTexture = (Texture)ResourceLoader.Load(IMAGEPATH, typeof(Texture));
            }
        }

        // Writing this key means a quick tap on a different slot next does not count as a double
        // tap.
        fLastKey = m_UIID_Tou.ToString();
        fLastTimer = Time.fixedTime;

        ShowPuppet(false);

        if (m_MRBT_Tou.material.mainTexture == (Texture)ResourceLoader.Load("ItemAtlas/icon/Item_icon_0", typeof(Texture)))
        {
            UIC_STATE(pt);
        }
        else
        {
            UIC_STATEClose(pt);
        }
    }

    //衣物
    private void OnCallBackClothing(ref POINTER_INFO pt)
    {
        if (pt.evt != POINTER_INFO.INPUT_EVENT.TAP)
        {
            return;
        }

        CloseRightMenu();

        Texture tempWhite = (Texture)ResourceLoader.Load(IMAGEPATH, typeof(Texture));

        EquipPlane.EquipItemInfo tempinfo;
        // Uses the same flow keyed on m_UIID_Xiong and m_MRBT_Xiong, with details from
        // m_mapItemInfo_Yizhuo.
        if (m_MRBT_Xiong.material.mainTexture != tempWhite && m_mapItemInfo_Yizhuo.TryGetValue(m_UIID_Xiong, out tempinfo))
        {
            SetItemInfo(tempinfo, false, false);
        }

        bool bDblClick = false;
        //判断是否快速点击
        if (Time.fixedTime - fLastTimer <= fSpaceTimer && m_UIID_Xiong.ToString() == fLastKey)
        {
            bDblClick = true;
        }

        //如果点开就是列表打开状态，并且是快速点击则关闭列表
        if (OnListShow(m_UIID_Xiong))
        {
            if (bDblClick)
            {
                m_MRBT_Xiong.material.mainTexture = (Texture)ResourceLoader.Load(IMAGEPATH, typeof(Texture));
                OnListOperate(false, 0, false);
            }
        }
        else
        {
            //卸载
            Player player = SceneManager.RoleMan.GetRole(Player.currentPlayerId) as Player;
            if (player == null)
            {
                return;
            }
            CItemBase item;
            if (bDblClick && GameData.Instance.ItemMan.TryGetItemByID(m_UIID_Xiong, out item))
            {
                // A double tap while the list is closed takes off the item in this slot and marks
                // its entry as not worn.
                player.ItemFolder.WearOperate.TakeOff(item);
                EquipPlane.EquipItemInfo emet;
                if (m_mapItemInfo_Yizhuo.TryGetValue(m_UIID_Xiong, out emet))
                {
                    emet.IS_USER = false;
                }
                m_MRBT_Xiong.material.mainTexture = (Texture)ResourceLoader.Load(IMAGEPATH, typeof(Texture));
            }
        }

        fLastKey = m_UIID_Xiong.ToString();
        fLastTimer = Time.fixedTime;

        ShowPuppet(false);

        if (m_MRBT_Xiong.material.mainTexture == (Texture)ResourceLoader.Load("ItemAtlas/icon/Item_icon_0", typeof(Texture)))
        {
            UIC_STATE(pt);
        }
        else
        {
            UIC_STATEClose(pt);
        }
    }

    //鞋子
    private void OnCallBackShoes(ref POINTER_INFO pt)
    {
        if (pt.evt != POINTER_INFO.INPUT_EVENT.TAP)
        {
            return;
        }

        CloseRightMenu();

        Texture tempWhite = (Texture)ResourceLoader.Load(IMAGEPATH, typeof(Texture));

        EquipPlane.EquipItemInfo tempinfo;
        // Uses the same flow keyed on m_UIID_Zu and m_MRBT_Zu.
        if (m_MRBT_Zu.material.mainTexture != tempWhite && m_mapItemInfo_Yizhuo.TryGetValue(m_UIID_Zu, out tempinfo))
        {
            SetItemInfo(tempinfo, false, false);
        }

        bool bDblClick = false;

        //判断是否快速点击
        if (Time.fixedTime - fLastTimer <= fSpaceTimer && m_UIID_Zu.ToString() == fLastKey)
        {
            bDblClick = true;
        }

        //如果点开就是列表打开状态，并且是快速点击则关闭列表
        if (OnListShow(m_UIID_Zu))
        {
            if (bDblClick)
            {
                m_MRBT_Zu.material.mainTexture = (Texture)ResourceLoader.Load(IMAGEPATH, typeof(Texture));
                OnListOperate(false, 0, false);
            }
        }
        else
        {
            //卸载
            Player player = SceneManager.RoleMan.GetRole(Player.currentPlayerId) as Player;
            if (player == null)
            {
                return;
            }
            CItemBase item;
            if (bDblClick && GameData.Instance.ItemMan.TryGetItemByID(m_UIID_Zu, out item))
            {
                // Taking off works as in the other m_mapItemInfo_Yizhuo slots.
                player.ItemFolder.WearOperate.TakeOff(item);
                EquipPlane.EquipItemInfo emet;
                if (m_mapItemInfo_Yizhuo.TryGetValue(m_UIID_Zu, out emet))
                {
                    emet.IS_USER = false;
                }
                m_MRBT_Zu.material.mainTexture = (Texture)ResourceLoader.Load(IMAGEPATH, typeof(Texture));
            }
        }

        fLastKey = m_UIID_Zu.ToString();
        fLastTimer = Time.fixedTime;

        ShowPuppet(false);

        if (m_MRBT_Zu.material.mainTexture == (Texture)ResourceLoader.Load("ItemAtlas/icon/Item_icon_0", typeof(Texture)))
        {
            UIC_STATE(pt);
        }
        else
        {
            UIC_STATEClose(pt);
        }
    }

    //饰物
    private void OnCallBackCuff(ref POINTER_INFO pt)
    {
        if (pt.evt != POINTER_INFO.INPUT_EVENT.TAP)
        {
            return;
        }

        CloseRightMenu();

        Texture tempWhite = (Texture)ResourceLoader.Load(IMAGEPATH, typeof(Texture));

        EquipPlane.EquipItemInfo tempinfo;
        // Uses the same flow keyed on m_UIID_Wan and m_MRBT_Wan, with details from
        // m_mapItemInfo_Yizhuo.
        if (m_MRBT_Wan.material.mainTexture != tempWhite && m_mapItemInfo_Yizhuo.TryGetValue(m_UIID_Wan, out tempinfo))
        {
            SetItemInfo(tempinfo, false, false);
        }

        bool bDblClick = false;

        //判断是否快速点击
        if (Time.fixedTime - fLastTimer <= fSpaceTimer && m_UIID_Wan.ToString() == fLastKey)
        {
            bDblClick = true;
        }
        //如果点开就是列表打开状态，并且是快速点击则关闭列表
        if (OnListShow(m_UIID_Wan))
        {
            if (bDblClick)
            {
                m_MRBT_Wan.material.mainTexture = (Texture)ResourceLoader.Load(IMAGEPATH, typeof(Texture));
                OnListOperate(false, 0, false);
            }
        }
        else
        {
            //卸载
            Player player = SceneManager.RoleMan.GetRole(Player.currentPlayerId) as Player;
            if (player == null)
            {
                return;
            }
            CItemBase item;
            if (bDblClick && GameData.Instance.ItemMan.TryGetItemByID(m_UIID_Wan, out item))
            {
                // A double tap while the list is closed takes off the item in this slot and resets
                // its icon to the empty texture.
                player.ItemFolder.WearOperate.TakeOff(item);
                EquipPlane.EquipItemInfo emet;
                if (m_mapItemInfo_Yizhuo.TryGetValue(m_UIID_Wan, out emet))
                {
                    emet.IS_USER = false;
                }
                m_MRBT_Wan.material.mainTexture = (Texture)ResourceLoader.Load(IMAGEPATH, typeof(Texture));
            }
        }

        fLastKey = m_UIID_Wan.ToString();
        fLastTimer = Time.fixedTime;

        ShowPuppet(false);

        // The button state depends on which texture this slot shows after the tap, as in the other
        // slot handlers.
        if (m_MRBT_Wan.material.mainTexture == (Texture)ResourceLoader.Load("ItemAtlas/icon/Item_icon_0", typeof(Texture)))
        {
            UIC_STATE(pt);
        }
        else
        {
            UIC_STATEClose(pt);
        }
    }
}
