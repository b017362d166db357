/*
 * Builds and drives the equipment list panel: it turns the player's equipped-item data into list
 * rows grouped by child type, shows per-group counts and "new" badges, lays out the panel pieces,
 * and routes pointer events on rows into selection, double-click, drag and context-menu handling.
 * PushData reads each equip type from the player's ItemFolder and feeds EquipItemInfo records to
 * AddData, caching formatted attribute strings in m_AttList and item objects in m_addAtt.
 * ChangeTag clears the list, then UpdateList groups the items for the tag and calls AddItem per
 * group, which creates rows through AddItemChild. Because ChangeTag sets m_bChange first,
 * UpdateList finishes through ChangeUpInfo, which resets the detail area and clears m_bChange
 * again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class EquipPlane : GUIBase
{
    private void UpdateList(EquipCfgType tag)
    {
        // Picks the source dictionary for the tag's category. Any tag outside the three groups
        // returns before m_mapNowTypeGroup is touched, so the previous grouping stays intact.
        Dictionary<UInt64, EquipItemInfo> mtype = null;
        if (tag == EquipCfgType.EQCHILD_CT_WEAPON || tag == EquipCfgType.EQCHILD_CT_MAGICWEAPON || tag == EquipCfgType.EQCHILD_CT_DWEAPON)//法宝
        {
            mtype = m_mapItemInfo_Fabao;
        }
        else if (tag == EquipCfgType.EQCHILD_CT_SHOULDER || tag == EquipCfgType.EQCHILD_CT_CLOTHES || tag == EquipCfgType.EQCHILD_CT_CUFF || tag == EquipCfgType.EQCHILD_CT_FOOT)//衣着
        {
            mtype = m_mapItemInfo_Yizhuo;
        }
        else if (tag == EquipCfgType.EQCHILD_CT_RING || tag == EquipCfgType.EQCHILD_CT_SHELTER)//饰物
        {
            mtype = m_mapItemInfo_Shiwu;
        }
        else 
        {
            return;
        }

        // The category dictionary may not be built yet; bail out without clearing anything.
        if (null == mtype)
        {
            return;
        }

        m_mapNowTypeGroup.Clear();//本次点击归档数组清空
		// Groups the category's items by TYPE_ID and skips any whose ID is in m_mapItmeInfo_Chuck.
		// For example, items a(TYPE 1), b(TYPE 1, in Chuck) and c(TYPE 2) give {1:[a], 2:[c]}. A
		// TYPE_ID whose items are all in Chuck gets no key at all.
		foreach (EquipItemInfo infoItem in mtype.Values)
		{
			if (m_mapNowTypeGroup.ContainsKey(infoItem.TYPE_ID))
			{
				if (!m_mapItmeInfo_Chuck.ContainsKey(infoItem.ID))
				{
					m_mapNowTypeGroup[infoItem.TYPE_ID].Add(infoItem);
				}			
			}
			else 
			{
				if (!m_mapItmeInfo_Chuck.ContainsKey(infoItem.ID))
				{
					List<EquipItemInfo> listinfo = new List<EquipItemInfo>();
					listinfo.Add(infoItem);
					m_mapNowTypeGroup.Add(infoItem.TYPE_ID, listinfo);
				}
			}              
		} 

        //遍历类别归档数组，添加UI列表

        m_EquipList.viewableArea.y = 11.0f - m_mapNowTypeGroup.Count * 1.2f;
        // viewableArea.y is derived from the number of groups: 3 groups give 11.0 - 3 * 1.2 = 7.4.
        // It is set before SetupCameraAndSizes so that the list is sized for the new height.
        m_EquipList.SetupCameraAndSizes();
        foreach (KeyValuePair<int, List<EquipItemInfo>> pairInfo in m_mapNowTypeGroup)
        {
        	AddItem(pairInfo.Key, pairInfo.Value);
        }

        // For each type node, collects the rows in its m_mapUINowGroup entry that are not yet in
        // the player's m_EquipItmeInfo_NEW set, and shows the node's ItemNew badge only if such
        // rows remain.
        List<IUIListObject> ListChild;
        List<IUIListObject> list = new List<IUIListObject>();
        list.Clear();
        foreach (KeyValuePair<int,GameObject> pairInfo in m_mapUITypeNode)
        {
            Transform itemCount = pairInfo.Value.transform.FindChild("ItemCount");
            UIButton NewBtn = itemCount.transform.parent.FindChild("ItemNew").GetComponent<UIButton>();
            if (m_mapUINowGroup.ContainsKey(pairInfo.Key))
            {
                list.Clear();
                m_mapUINowGroup.TryGetValue(pairInfo.Key, out ListChild);
                // Walks the group's rows from last to first. Only the count of unseen rows matters
                // here, so the order has no effect.
                for (int i = 1; i <= ListChild.Count; i++)
                {
                    IUIListObject Child = ListChild[ListChild.Count - i];
                    char[] c = Child.name.ToCharArray();
                    string sChild = string.Empty;
                    // Rows are named "Child_" + TYPE_ID + "_" + ID by AddItemChild. The row's ID
                    // is recovered by skipping 8 characters for weapon tags and 9 for the others,
                    // which fits a one-digit or two-digit TYPE_ID. For example, "Child_12_5003"
                    // skips 9 characters and yields "5003".
                    for (int j = 0; j < Child.name.Length; j++)
                    {
                        if (tag == EquipCfgType.EQCHILD_CT_WEAPON || tag == EquipCfgType.EQCHILD_CT_MAGICWEAPON || tag == EquipCfgType.EQCHILD_CT_DWEAPON)
                        {
                            if (j >= 8)
                            {
                                sChild += c[j];
                            }
                        }
                        else
                        {
                            if (j >= 9)
                            {
                                sChild += c[j];
                            }
                        }
                    }
                    // The NEW set holds item IDs as decimal strings, the same form that PushData
                    // and the TAP handler use.
                    if (null != Child && !Player.Instance.m_RoleGrowDatas.m_EquipItmeInfo_NEW.Contains(sChild)) 
                    {
                        list.Add(Child);
                    }
                }
                if (list.Count > 0)
                {
                    // controlIsEnabled is toggled around SetControlState, so the badge is left in
                    // the chosen state with its input turned off. It is shown ACTIVE when unseen
                    // rows exist and hidden otherwise.
                    NewBtn.active = true;
                    NewBtn.controlIsEnabled = true;
                    NewBtn.SetControlState(UIButton.CONTROL_STATE.ACTIVE);
                    NewBtn.controlIsEnabled = false;
                }
                else {
                    NewBtn.controlIsEnabled = true;
                    NewBtn.SetControlState(UIButton.CONTROL_STATE.NORMAL);
                    NewBtn.controlIsEnabled = false;
                    NewBtn.active = false;
                }
            }

            if (null != itemCount)
            {

                SpriteText sp = itemCount.gameObject.GetComponent<SpriteText>();
                if (null != sp && m_mapUINowGroup.ContainsKey(pairInfo.Key))
                {
                    // Shows the total row count of the group, for example "(3)", and shows an
                    // empty string when the group has no rows. Nodes with no m_mapUINowGroup entry
                    // keep their previous text.
                    sp.Text = m_mapUINowGroup[pairInfo.Key].Count > 0 ? "(" + m_mapUINowGroup[pairInfo.Key].Count + ")" : string.Empty;
                }
            }
        }

        // m_bChange is set only by ChangeTag. A tag switch therefore resets the detail panel
        // through ChangeUpInfo, while any other refresh clears the selection through SetItemInfo.
        m_NowTag = tag;
        if (!m_bChange)
        {
            SetItemInfo(null, false, false);
        }
        else {
            ChangeUpInfo();
        }
    }

    /// <summary>
    /// Rebuilds the display data for every equipped item of the player: attribute lines are
    /// formatted, an EquipItemInfo is handed to AddData, and the side panels' "new" badges are
    /// raised. It returns early if there is no current player or no equip types are configured.
    /// </summary>
    private void PushData()
    {
        Player hPlayer = (Player)SceneManager.RoleMan.GetRole(Player.currentPlayerId);
        if (null == hPlayer)
        {
            return;
        }
		List<EquipCfgType> ListEquipType = GameData.Instance.ItemStaticMan.GetEquipEnumGroup ();
		if (null == ListEquipType || ListEquipType.Count <=0) {
			return;
		}
		Dictionary<UInt64, CItemBase> temData;
		List<UInt64> Itemlist = new List<UInt64>();
        List<ATTRIBUTE_TYPE> PerAtt = new List<ATTRIBUTE_TYPE>();
        List<ITEM_ADD_ATTRIBUTE> SideAttList = new List<ITEM_ADD_ATTRIBUTE>();
        // These buffers are reused for every item and reset at the start of each iteration, so no
        // text from one item carries over to the next.
        string[] sAtt ={ string.Empty, string.Empty};
        string sFlag = ":";

        string[] sAdd ={ string.Empty, string.Empty, string.Empty, string.Empty };
		for (int k=0; k<ListEquipType.Count; k++) 
		{
			// Types for which TryGetEquipData fails, or whose dictionary is null or empty, are
			// skipped.
			if(hPlayer.ItemFolder.TryGetEquipData(ListEquipType[k],out temData))
			{
				if (null == temData || temData.Count <= 0)
				{
					continue;
				}
				
				Itemlist.Clear();	
				// The keys are copied into Itemlist so that each item can be reached by index.
				Itemlist.AddRange(temData.Keys);	
				for (int i = 0; i < Itemlist.Count; i++)
				{
                    //临时数据清空
                    PerAtt.Clear();

                    //固定属性解析
                    CItemBase item = temData[Itemlist[i]];
                    PerAtt.Clear();
                    SideAttList.Clear();
                    for (int n = 0; n < sAtt.Length; n++) { sAtt[n] = string.Empty; }
                    for (int n = 0; n < sAdd.Length; n++) { sAdd[n] = string.Empty; }
                    List<string> att = new List<string>();  //详情使用
                    if (item.DynamicData.ITEM_ATTRIBUTE_COUNT > 0)
                    {
                        PerAtt.AddRange(item.DynamicData.ITEM_ATTRIBUTES_MAP.Keys);

                        for(int j = 0; j < PerAtt.Count; j++)
                        { 
                            // Only the first two fixed attributes are formatted, matching the two
                            // slots in sAtt. Later ones are skipped and do not appear in att
                            // either.
                            if (j > 1)
                            { continue; }

                            // The format is name + ":" + sign + value. A value of 12 gives
                            // "Name:+12", -3 gives "Name:-3", and 0 gives "Name:0", with no plus
                            // sign.
                            sAtt[j] = ModAttribute.GetAttributeName(PerAtt[j]);
                            sAtt[j] += sFlag;
                            float att_value = item.DynamicData.ITEM_ATTRIBUTES_MAP[PerAtt[j]];
                            sAtt[j] += (att_value > 0) ? "+" : string.Empty;
                            sAtt[j] += att_value.ToString();
                            att.Add(sAtt[j]);
                        }
                    }
                    //随机属性解析
                    if (item.DynamicData.ITEM_ADDATTRIBUTES_COUNT > 0)
                    {
                        SideAttList.AddRange(item.DynamicData.ITEM_ADDATTRIBUTES_MAP.Keys);

                        for (int j = 0; j < SideAttList.Count; j++)
                        {
                            // GetItemAddAttributeName returns the name in Key and a suffix in
                            // Value. With a non-empty suffix S, the value is multiplied by 100, so
                            // 0.5 is written as "Name:+50S". With an empty suffix the raw value is
                            // written.
                            sAdd[j] = CItemStaticManager.GetItemAddAttributeName(SideAttList[j]).Key;
                            sAdd[j] += sFlag;
                            float sideAtt_value = item.DynamicData.ITEM_ADDATTRIBUTES_MAP[SideAttList[j]];
                            sAdd[j] += (sideAtt_value > 0) ? "+" : string.Empty;
                            if (CItemStaticManager.GetItemAddAttributeName(SideAttList[j]).Value != string.Empty)
                            {
                                sAdd[j] += ( sideAtt_value * 100) + CItemStaticManager.GetItemAddAttributeName(SideAttList[j]).Value;
                            }
                            else {
                                sAdd[j] += sideAtt_value.ToString();
                            }
                            att.Add(sAdd[j]);
                        }
                    }

                    //绑定属性
                    AddData(GameData.Instance.ItemStaticMan.GetEquipCfgTpyeByID(temData[Itemlist[i]].CHILD_TYPE_ID),
					        new EquipItemInfo(temData[Itemlist[i]].ID, 
					                          temData[Itemlist[i]].Name, 
					                          temData[Itemlist[i]].CHILD_TYPE_ID, 
					                          temData[Itemlist[i]].DynamicData.ITEM_CHILDTYPE_NAME, 
					                          temData[Itemlist[i]].DynamicData.ITEM_ICOPATH_SMALL, 
					                          temData[Itemlist[i]].DynamicData.ITEM_ICOPATH_BIG, 
					                          sAtt[0],
					                          sAtt[1],
                                              sAdd[0],
                                              sAdd[1],
                                              sAdd[2],
                                              sAdd[3],
                                              temData[Itemlist[i]].Desc,
                                              item.IS_USED,
                                              item.IsTrash,
                                              item.IS_NEW,
                                              temData[Itemlist[i]].Desc));

                    // m_AttList and m_addAtt keep only the first entry per item ID. Later calls to
                    // PushData add the items again through AddData, but they do not overwrite
                    // these caches.
                    if (!m_AttList.ContainsKey(Itemlist[i]))
                    {
                        m_AttList.Add(Itemlist[i], att);
                    }

                    if (!m_addAtt.ContainsKey(Itemlist[i].ToString()))
                    {
                        m_addAtt.Add(Itemlist[i].ToString(), item);

                        //判断，装备New情况
                        //衣着
                        if (item.CHILD_TYPE_ID == 11 || item.CHILD_TYPE_ID == 12 || item.CHILD_TYPE_ID == 13 || item.CHILD_TYPE_ID == 14)
                        {
                            if (!Player.Instance.m_RoleGrowDatas.m_EquipItmeInfo_NEW.Contains(item.ID.ToString()))
                            {
                                m_RightUI_YiZhuo.transform.FindChild("ItemNew").GetComponent<UIButton>().active = true;
                                m_RightUI_YiZhuo.transform.FindChild("ItemNew").GetComponent<UIButton>().controlIsEnabled = true;
                                m_RightUI_YiZhuo.transform.FindChild("ItemNew").GetComponent<UIButton>().SetControlState(UIButton.CONTROL_STATE.ACTIVE);
                                m_RightUI_YiZhuo.transform.FindChild("ItemNew").GetComponent<UIButton>().controlIsEnabled = false;
                                // Once the badge is set, the continue moves on to the next item;
                                // the type 15 check cannot match this item anyway.
                                continue;
                            }
                        }

                        //饰物
                        if (item.CHILD_TYPE_ID == 15)
                        {
                            if (!Player.Instance.m_RoleGrowDatas.m_EquipItmeInfo_NEW.Contains(item.ID.ToString()))
                            {
                                m_RightUI_Shiwu.transform.FindChild("ItemNew").GetComponent<UIButton>().active = true;
                                m_RightUI_Shiwu.transform.FindChild("ItemNew").GetComponent<UIButton>().controlIsEnabled = true;
                                m_RightUI_Shiwu.transform.FindChild("ItemNew").GetComponent<UIButton>().SetControlState(UIButton.CONTROL_STATE.ACTIVE);
                                m_RightUI_Shiwu.transform.FindChild("ItemNew").GetComponent<UIButton>().controlIsEnabled = false;
                                continue;
                            }
                        }
                    }
				}
			}
		}
    }

    public void OnJoyKeyLayer()
    {
    }

    #region AdjustPosition
    /// <summary>
    /// Applies the tag and layer to root and then, depth-first, to every descendant. A null tag or
    /// layer name leaves that property unchanged on every node.
    /// </summary>
    public static void ModifyTagAndLayer(Transform root, string strTagName, string strLayName)
	{
		if (null != root)
		{
			if ( null != strTagName )
			{
		        root.transform.tag = strTagName;
		    }

		    if ( null != strLayName )
		    {
		        root.transform.gameObject.layer = LayerMask.NameToLayer(strLayName);
		    }
		}

		foreach ( Transform ieChild in root )
		{
			if (null != ieChild)
			{
				EquipPlane.ModifyTagAndLayer(ieChild, strTagName, strLayName);
			}
		}
	}
	
    public void ShowPuppet(bool updatePos)
    {
        // The puppet is placed at the RoleRef child of the middle plane; the other parameters are
        // fixed constants, and updatePos is passed straight through.
        Vector3 vRolePosition = m_PlaneMiddle.transform.FindChild("RoleRef").transform.position;
        PuppetRole.Instance.Flush(vRolePosition, 2.5f, new Vector3(-0.1f, 0.48f, 0), updatePos);
	}

    public void AdjustPosition()
    {
        if (null == m_PlaneObject)
        {
            return;
        }

        // The plane object is placed first, because the middle pane is positioned relative to it
        // further down.
        m_PlaneObject.transform.position = base.Position(GUI_LAYER.UILAYER_ESC_CHILDPLANE, GUI_POS.UIPOS_MIDDLE, 0, 0);
        float fPlanWidth = m_PlaneObject.transform.GetComponent<UIButton>().width;
        float fPlanHeight = m_PlaneObject.transform.GetComponent<UIButton>().height;

        if (null != m_PlaneLeft)
        {
            float fWidth = m_PlaneLeft.transform.GetComponent<UIButton>().width;
            float fHeight = m_PlaneLeft.transform.GetComponent<UIButton>().height;
            m_PlaneLeft.transform.position = base.Position(GUI_LAYER.UILAYER_ESC_CHILDPLANE, GUI_POS.UIPOS_LEFT, fWidth, fHeight);
            // The left and right panes are anchored with their own width and height, then shifted
            // by fixed offsets on x and y.
            m_PlaneLeft.transform.position = new Vector3(m_PlaneLeft.transform.position.x + 7.0f, m_PlaneLeft.transform.position.y - 0.07f, m_PlaneLeft.transform.position.z);
        }

        if (null != m_PlaneMiddle)
        {
            m_PlaneMiddle.transform.position = base.Position(GUI_LAYER.UILAYER_ESC_CHILDPLANE, GUI_POS.UIPOS_MIDDLE, 0, 0);
            // This overwrites the position set on the line above: the middle pane ends up 1.3
            // units above the plane object.
            m_PlaneMiddle.transform.position = new Vector3(m_PlaneObject.transform.position.x, m_PlaneObject.transform.position.y + 1.3f, m_PlaneObject.transform.position.z);
        }

        if (null != m_PlaneRight)
        {
            float fWidth = m_PlaneRight.GetComponent<UIButton>().width;
            float fHeight = m_PlaneRight.GetComponent<UIButton>().height;
            m_PlaneRight.transform.position = base.Position(GUI_LAYER.UILAYER_ESC_CHILDPLANE, GUI_POS.UIPOS_RIGHT, fWidth, fHeight);
            m_PlaneRight.transform.position = new Vector3(m_PlaneRight.transform.position.x - 3.7f, m_PlaneRight.transform.position.y - 0.07f, m_PlaneRight.transform.position.z);
        }
    }
	#endregion

    #region UI ListTag and Click
    private void ChangeTag(EquipCfgType tag)
    {
        // Switching to any tag other than the weapon tag turns off the guide flag, so AddItem no
        // longer attaches the guide effect.
        if (tag != EquipCfgType.EQCHILD_CT_WEAPON)
        {
            _bHelp = false;
        }

        // m_bChange must be set before UpdateList runs, so that UpdateList ends in ChangeUpInfo
        // instead of SetItemInfo.
        m_bChange = true;
        ClearList();
        UpdateList(tag);
        Singleton<EZGUIManager>.GetInstance().GetGUI("AttachMagicPlane").Hide();
    }

    private void ChangeUpInfo()
    {
        //list    
        m_LeftEquipList.ClearList(true);

        //Desc      
        if (null != m_UIDescTitle)
        {
            m_UIDescTitle.Text = string.Empty;
        }

        if (null != m_UIDescEqType)
        {
            m_UIDescEqType.Text = string.Empty;
        }

        if (null != m_UIDescFuText)
        {
            m_UIDescFuText.Text = string.Empty;
        }

        if (null != m_UIDescText)
        {
            m_UIDescText.Text = string.Empty;
        }
        if (null != m_icoBig)
        {
            m_icoBig.material.mainTexture = null;
            // The big icon falls back to the biglock texture until an item is selected again.
            m_icoBig.material.mainTexture = ResourceLoader.Load("GameLegend/Icon/Item/biglock", typeof(Texture)) as Texture;
        }

        MPushData();
        m_UI_TiAttAdd.Text = string.Empty;
        m_UI_TiDefAdd.Text = string.Empty;

        // Clears the tag-change flag and sets m_iTypeIndex to -1 once the panel has been reset.
        m_bChange = false;
        m_iTypeIndex = -1;
    }
    #endregion
	
    #region AddItem
    /// <summary>
    /// Creates one row per info in a single TYPE_ID group, and applies wear-state styling and the
    /// guide handling to each row. It does nothing without a current player or with an empty group.
    /// </summary>
    public void AddItem(int nTypeID, List<EquipItemInfo> infos)
    {
        Player hPlayer = (Player)SceneManager.RoleMan.GetRole(Player.currentPlayerId);
        if (null == hPlayer)
        {
            return;
        }

        if (infos.Count <= 0)
        {
            return;
        }

        IUIListObject item = null;
        ////Add child item
        for (int i = 0; i < infos.Count; i++)
        {
            // Infos for which LocateTypeNode returns no child list are logged and skipped, so no
            // row is created for them.
            List<IUIListObject> childs = LocateTypeNode(infos[i]);
            if (null == childs)
            {
                Logger.Log("null :" + infos.Count);
                continue;
            }

            item = AddItemChild(infos[i]);
            if (null == item)
            {
                continue;
            }

            childs.Add(item);

            // PushData is rerun after every row that is added, so m_AttList and m_addAtt already
            // hold this item by the time its state is set.
            PushData();

            SetChildItemState(item);

            // The row flagged as in use becomes m_MainWeapon; it and the row matching the spare
            // weapon get the worn icon state.
            if (((EquipItemInfo)item.Data).IS_USER)
            {
                m_MainWeapon = ((EquipItemInfo)item.Data).ID;
                SetItemIcoState(item, true);
            }

            if (hPlayer.ItemFolder.WearOperate[RoleWearEquipPos.WEAR_SPAREWEAPON] != null && ((EquipItemInfo)item.Data).ID == hPlayer.ItemFolder.WearOperate[RoleWearEquipPos.WEAR_SPAREWEAPON].ID)
            {
                SetItemIcoState(item, true);
            }

            // With no spare weapon worn, the weapon slot texture is reset to IMAGEPATH and
            // m_AddWeapon is set to 0, but only if the slot does not already show that texture.
            if (hPlayer.ItemFolder.WearOperate[RoleWearEquipPos.WEAR_SPAREWEAPON] == null)
            {
                Texture texture = m_weaponAdd.material.mainTexture;
                Texture texture1 = ResourceLoader.Load(IMAGEPATH, typeof(Texture)) as Texture;
                if (texture != texture1)
                {
                    m_AddWeapon = 0;
                    m_weaponAdd.material.mainTexture = ResourceLoader.Load(IMAGEPATH, typeof(Texture)) as Texture;
                }
            }

            //指引点击
            if (!_bHelp)
            {
                // Without the guide, the row is removed from m_EquipList right away with false
                // passed. With the guide, only the first row gets the effect, because m_effAIndex
                // stays set after it is first assigned unless AddEffect returned -1.
                m_EquipList.RemoveItem(item, false);
            }
            else
            {
                if (m_effAIndex == -1)
                {
                    m_effAIndex = Singleton<GUIEffectManager>.GetInstance().AddEffect(11, ((IUIObject)item).transform, true);
                }
            }
        }

    }

    private IUIListObject AddItemChild(EquipPlane.EquipItemInfo infos)
	{
		if (null == m_ListChildPrefab)
		{
			Logger.LogError("Prop Plane List Child Prefab Error!");
			return null;
		}

		// This name is what UpdateList parses to get the item ID and what the TAP handler matches
		// against. Changing the format requires changing both.
		string name = "Child_" + infos.TYPE_ID.ToString() + "_" + infos.ID.ToString();
		IUIListObject item = m_EquipList.CreateItem(m_ListChildPrefab, infos.NAME);
        item.Data = infos;
		item.gameObject.name = name;

        item.transform.FindChild("ItemIcoBack").GetComponent<MeshRenderer>().material.color = new Color(1f, 0.938f, 0.031f);
        item.transform.FindChild("ItemName").GetComponent<MeshRenderer>().material.color = new Color(1f, 0.938f, 0.031f);

        // Rows whose ID string contains the ID of a "MIT_WARE" mixture entry get a different tint.
        // The match is by substring of the decimal strings, so an ID of 51200 matches a mixture ID
        // of 12.
        for (int i = 0; i < Player.Instance.m_cMixtureSmelt.MixtureDatas.Count; i++)
        {
            if (infos.ID.ToString().Contains(Player.Instance.m_cMixtureSmelt.MixtureDatas[i].ID.ToString()) && Player.Instance.m_cMixtureSmelt.MixtureDatas[i].Type.ToString() == "MIT_WARE")
            {
                item.transform.FindChild("ItemIcoBack").GetComponent<MeshRenderer>().material.color = new Color(1f, 0.329f, 0.031f);
                item.transform.FindChild("ItemName").GetComponent<MeshRenderer>().material.color = new Color(1f, 0.329f, 0.031f);

            }
        }
		//message click
		Transform btn = item.transform.FindChild("ItemBtn");
		if (null != btn)
		{
			UIButton puibtn = btn.GetComponent<UIButton>();
			if (null != puibtn)
			{
				// The click handler is registered with the item ID string as its message key.
				EquipPlane.EventEZMsg hMsg = RegisterChildEZMsg(GUI_TYPE.UICMD_NONE, infos.ID.ToString());
				puibtn.AddInputDelegate(hMsg.OnCallBackMethod);
			}
		}
		
		return item;	
	}
	#endregion
	
	#region Event
	public override int OnChildEZMessage(GUI_TYPE type, string key, POINTER_INFO ptCmd)
	{
		// An event with no key or no target object returns 0 and skips the base handler.
		if (null == key || null == ptCmd.targetObj)
		{
			return 0;
		}

		switch (ptCmd.evt)
		{
			case POINTER_INFO.INPUT_EVENT.RELEASE:
                // A release counts as a double click if the previous release hit the same key
                // within fSpaceTimer of fixed time. For example, with fSpaceTimer at 0.3, releases
                // at 10.0 and 10.2 on the same row qualify. The last key and time are updated only
                // after this check, so the first release can never count as a double click.
                bool bDoubleClick = ((Time.fixedTime - fLastTimer) <= fSpaceTimer && key == fLastKey) ? true : false;


	            m_bState = false;
                OnCallSelect(ptCmd, key);
                m_MedicineObject.SetActive(false);

                if (bDoubleClick)
                {
                    OnDBCallSelect(ptCmd, key);
                }

                fLastKey = key;
                fLastTimer = Time.fixedTime;
                CloseRightMenu();
				break;
			case POINTER_INFO.INPUT_EVENT.DRAG:
                m_bState = false;
                // The key is parsed as a UInt64 item ID, and Parse throws if the key is not
                // numeric. The context menu opens at the drag hit point.
                UInt64 id = UInt64.Parse(key);
                Vector3 position = ptCmd.hitInfo.point;
                OpenRightMenu(true, key, id);
                rightMenu.SetPos(position, 0.1f);

                break;
			case POINTER_INFO.INPUT_EVENT.RELEASE_OFF:
				UInt64 invalid = UInt64.Parse(key);
				// The drag sound plays once per drag: m_bDragSound blocks repeats until a MOVE,
				// MOVE_OFF or PRESS event clears it. IDs below 11110010 get the weapon sound and
				// all other IDs get the pills sound.
				m_bState = true;
                m_EquipList.touchScroll = false;
                OnDragSelect(ptCmd, key);
                //效果
                if (false == m_bDragSound)
				{
				    if( invalid < 11110010UL )
				    {
				        EZGUIManager.SetSoundEx(5014, EZGUIManager._aDragWeapon);
				    }
				    else
				    {
				        EZGUIManager.SetSoundEx(5015, EZGUIManager._aDragPills);
				    }
				    
				    m_bDragSound = true;
				}
				break;
			case POINTER_INFO.INPUT_EVENT.MOVE:
                // These events turn list scrolling back on after RELEASE_OFF turned it off.
                m_EquipList.touchScroll = true;
			    m_MedicineObject.SetActive(false);
			    m_bDragSound = false;
				break;
            case POINTER_INFO.INPUT_EVENT.MOVE_OFF:
                m_EquipList.touchScroll = true;
                TextureShow(m_Dtype, m_MecRenderer.material.mainTexture, key);
                if (UInt64.Parse(key) < 11110010UL)
                {
                    EZGUIManager.SetSoundEx(5014, EZGUIManager._aDragWeapon);
                }
                else
                {
                    EZGUIManager.SetSoundEx(5015, EZGUIManager._aDragPills);
                }

                m_MedicineObject.SetActive(false);
                m_bDragSound = false;
				break;
            case POINTER_INFO.INPUT_EVENT.PRESS:
                m_EquipList.touchScroll = true;
                m_MedicineObject.SetActive(false);
                m_bDragSound = false;
                break;
            case POINTER_INFO.INPUT_EVENT.TAP:
                // Finds the row whose name matches the tapped object's parent and clears its "new"
                // badge. The ID is recorded in m_mapItmeInfo_NEW and in the player's NEW set only
                // once, and the row is removed from _list_new.
                foreach (List<IUIListObject> lists in m_mapUINowGroup.Values)
                {
                    for (int i = 0; i < lists.Count; i++)
                    {
                        if (lists[i].transform.name == ptCmd.targetObj.transform.parent.name)
                        {
                            Transform tangItem = lists[i].transform.FindChild("ItemNew");

                            if (null == tangItem)
                            {
                                continue;
                            }

                            UIButton btnNew = tangItem.GetComponent<UIButton>();

                            EquipPlane.EquipItemInfo item = (EquipPlane.EquipItemInfo)lists[i].Data;
                            btnNew.controlIsEnabled = true;
                            btnNew.SetControlState(UIButton.CONTROL_STATE.NORMAL);
                            btnNew.controlIsEnabled = false;
                            btnNew.active = false;
                            item.IS_NEW = false;
                            if (!m_mapItmeInfo_NEW.ContainsKey(ptCmd.targetObj.transform.parent.name))
                            {
                                m_mapItmeInfo_NEW.Add(ptCmd.targetObj.transform.parent.name, lists[i]);
                                Player.Instance.m_RoleGrowDatas.m_EquipItmeInfo_NEW.Add(item.ID.ToString());
                                if (_list_new.Contains(lists[i]))
                                {
                                    _list_new.Remove(lists[i]);
                                }
                            }
                        }
                    }
                }
                break;
        }

        // Every event that reaches this point, including a tap, is passed on to the base handler
        // as well.
        return base.OnChildEZMessage(type, key, ptCmd);
    }

    private void OpenRightMenu(bool right, string name, UInt64 id)
    {
        Player hPlayer = (Player)SceneManager.RoleMan.GetRole(Player.currentPlayerId);
        if (null == hPlayer)
        {
            return;
        }


        SetSound(true, 5002, EZGUIManager._aRight, null, null, null);
        if (right)
        {
            rightMenu.ShowMenu();
            // The first three menu buttons get the data "1", "2" and "3" only if the menu has at
            // least three buttons.
            if (rightMenu.MenuButtonMsg.Count >= 3)
            {
                rightMenu.MenuButtonMsg[0]._Data = "1";
                rightMenu.MenuButtonMsg[1]._Data = "2";
                rightMenu.MenuButtonMsg[2]._Data = "3";
            }
            SetButtonState();
        }
        //点击菜单
        foreach (List<IUIListObject> lists in m_mapUINowGroup.Values)
        {
            for (int i = 0; i < lists.Count; i++)
            {
                Transform tang = lists[i].transform.FindChild("ItemBtn");
                if (null == tang)
                {
                    continue;
                }

                UIButton btn = tang.GetComponent<UIButton>();
                if (null == btn)
                {
                    continue;
                }

                EquipItemInfo item = ((EquipPlane.EquipItemInfo)lists[i].Data);
                //依据id搜索当前菜单项
                if (item.ID == id)
                {
                    m_Index = item.ID;//借由记录当前操作物品id
                    if (hPlayer.ItemFolder.WearOperate[RoleWearEquipPos.WEAR_WEAPON] != null && hPlayer.ItemFolder.WearOperate[RoleWearEquipPos.WEAR_WEAPON].ID == item.ID)
                    {
                        item.IS_USER = true;
                    }
                    m_oData = lists[i];
                    // type is set from TYPE_ID: 1–3 map to weapon, 11–14 to shoulder, and 15 or 21
                    // to ring. Any other TYPE_ID leaves the previous value of type.
                    if (item.TYPE_ID == 1 || item.TYPE_ID == 2 || item.TYPE_ID == 3)
                    {
                        type = EquipCfgType.EQCHILD_CT_WEAPON;
                    }
                    if (item.TYPE_ID == 11 || item.TYPE_ID == 12 || item.TYPE_ID == 13 || item.TYPE_ID == 14)
                    {
                        type = EquipCfgType.EQCHILD_CT_SHOULDER;
                    }
                    if (item.TYPE_ID == 15 || item.TYPE_ID == 21)
                    {
                        type = EquipCfgType.EQCHILD_CT_RING;
                    }

                    // The selected row's button and icon back are set to ACTIVE and their input is
                    // disabled, so they stay highlighted.
                    lists[i].transform.FindChild("ItemBtn").FindChild("Item").GetComponent<UIButton>().SetControlState(UIButton.CONTROL_STATE.ACTIVE);
                    lists[i].transform.FindChild("ItemICO/ItemBack").GetComponent<UIButton>().SetControlState(UIButton.CONTROL_STATE.ACTIVE);
                    lists[i].transform.FindChild("ItemBtn").FindChild("Item").GetComponent<UIButton>().controlIsEnabled = false;
                    lists[i].transform.FindChild("ItemICO/ItemBack").GetComponent<UIButton>().controlIsEnabled = false;

                    if (item.IS_USER || (hPlayer.ItemFolder.WearOperate[RoleWearEquipPos.WEAR_SPAREWEAPON] != null && hPlayer.ItemFolder.WearOperate[RoleWearEquipPos.WEAR_SPAREWEAPON].ID == item.ID) || (hPlayer.ItemFolder.WearOperate[RoleWearEquipPos.WEAR_WEAPON] != null && hPlayer.ItemFolder.WearOperate[RoleWearEquipPos.WEAR_WEAPON].ID == item.ID))
                    {
                        rightMenu.SetButtonContorlState(0, UIButton.CONTROL_STATE.NORMAL);
                        rightMenu.SetButtonContorlState(1, UIButton.CONTROL_STATE.NORMAL);
                        rightMenu.SetButtonContorlState(2, UIButton.CONTROL_STATE.NORMAL);
                    }
                    else
                    {
                        rightMenu.SetButtonContorlState(0, UIButton.CONTROL_STATE.NORMAL);
                        rightMenu.SetButtonContorlState(1, UIButton.CONTROL_STATE.NORMAL);
                        rightMenu.SetButtonContorlState(2, UIButton.CONTROL_STATE.NORMAL);
                    }
                }
            }
        }
    }
	#endregion
}
