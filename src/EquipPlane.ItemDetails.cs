/*
 * Keeps the equipment panel's icons, "installed" markers, item description and attribute labels in
 * step with the current player and the selected item. SetItemIcoState fills or clears the per-part
 * slot icons. SetChildItemState does the same for one list entry and its install marker.
 * SetItemInfo resolves the item to show into the shared infos field, lays out its text and icon,
 * and then refreshes the numbers through ConnectPlayerVal, SetConnectItem and MPushData. The
 * weapon slot IDs m_MainWeapon and m_AddWeapon are shared state: the icon code reads and clears
 * them, and the list-marker code tests them against zero. Most methods fetch the current player
 * from SceneManager and do nothing if none is found.
 */
using System;
using UnityEngine;
using System.Collections.Generic;


 public partial class EquipPlane : GUIBase {

 /// <summary>
 /// Fills (state true) or resets (state false) the slot renderer that matches the item's TYPE_ID; a
 /// null child or a child without Data is ignored.
 /// </summary>
 private void SetItemIcoState(IUIListObject child, bool state)
 {
     if (child == null || ((IEZDragDrop)child).Data == null )
     {
         return;
     }

     // The Data cast assumes every list child carries an EquipItemInfo.
     EquipItemInfo eii = (EquipItemInfo)((IEZDragDrop)child).Data;

     // Setting a slot picks the atlas image by the item ID divided by 10, so IDs 1234 and 1239
     // both use image 123.
     if (state)
     {

         if (m_MRBT_Fu != null && ((EquipItemInfo)((IEZDragDrop)child).Data).TYPE_ID == (Int32)EquipPart.FEI)
         {
             // The material is read into a local, passed by ref to the atlas call, and assigned
             // back, so any material the call substitutes reaches the renderer.
             Material tmpmater = m_MRBT_Fu.renderer.material;
             GameData.Instance.ItemStaticMan.ItemAtlasMan.SetImgInAtlasByEZGUI(eii.ID / 10, ref tmpmater);
             m_MRBT_Fu.renderer.material = tmpmater;
         } 
         if (m_MRBT_Tou != null && ((EquipItemInfo)((IEZDragDrop)child).Data).TYPE_ID == (Int32)EquipPart.SHOULDER)
         {
             Material tmpmater = m_MRBT_Tou.renderer.material;
             GameData.Instance.ItemStaticMan.ItemAtlasMan.SetImgInAtlasByEZGUI(eii.ID / 10, ref tmpmater);
             m_MRBT_Tou.renderer.material = tmpmater;
         } 
         if (m_MRBT_Xiong != null && ((EquipItemInfo)((IEZDragDrop)child).Data).TYPE_ID == (Int32)EquipPart.CLOTH)
         {
             Material tmpmater = m_MRBT_Xiong.renderer.material;
             GameData.Instance.ItemStaticMan.ItemAtlasMan.SetImgInAtlasByEZGUI(eii.ID / 10, ref tmpmater);
             m_MRBT_Xiong.renderer.material = tmpmater;
         } 
         if (m_MRBT_Zu != null && ((EquipItemInfo)((IEZDragDrop)child).Data).TYPE_ID == (Int32)EquipPart.FOOT)
         {
             Material tmpmater = m_MRBT_Zu.renderer.material;
             GameData.Instance.ItemStaticMan.ItemAtlasMan.SetImgInAtlasByEZGUI(eii.ID / 10, ref tmpmater);
             m_MRBT_Zu.renderer.material = tmpmater;
         } 
         if (m_MRBT_Jie != null && ((EquipItemInfo)((IEZDragDrop)child).Data).TYPE_ID == (Int32)EquipPart.RING)
         {
             Material tmpmater = m_MRBT_Jie.renderer.material;
             GameData.Instance.ItemStaticMan.ItemAtlasMan.SetImgInAtlasByEZGUI(eii.ID / 10, ref tmpmater);
             m_MRBT_Jie.renderer.material = tmpmater;
         } 
         if (m_MRBT_Wan != null && ((EquipItemInfo)((IEZDragDrop)child).Data).TYPE_ID == (Int32)EquipPart.CUFF)
         {
             Material tmpmater = m_MRBT_Wan.renderer.material;
             GameData.Instance.ItemStaticMan.ItemAtlasMan.SetImgInAtlasByEZGUI(eii.ID / 10, ref tmpmater);
             m_MRBT_Wan.renderer.material = tmpmater;
         }
         // Main weapons, D_WEAPON items and treasures share the two weapon slots. The main slot
         // takes the item unless its ID is already the one recorded in m_AddWeapon.
         if (m_weaponMain != null)
         {
             if (((EquipItemInfo)((IEZDragDrop)child).Data).TYPE_ID == (Int32)EquipPart.MAINWEAPON ||
                 ((EquipItemInfo)((IEZDragDrop)child).Data).TYPE_ID == (Int32)EquipPart.D_WEAPON ||
                 ((EquipItemInfo)((IEZDragDrop)child).Data).TYPE_ID == (Int32)EquipPart.TREASURE)
             {
                 UInt64 ie = eii.ID;
                 if (ie != m_AddWeapon)
                 {
                     Material tmpmater = m_weaponMain.renderer.material;
                     GameData.Instance.ItemStaticMan.ItemAtlasMan.SetImgInAtlasByEZGUI(eii.ID / 10, ref tmpmater);
                     m_weaponMain.renderer.material = tmpmater;
                     // Returning here means one item fills at most one weapon slot; the add slot
                     // is reached only when the main slot is absent or the item is already the add
                     // weapon.
                     return;
                 }
             }
         }
         // Example: when m_AddWeapon equals the item's ID, the main slot was skipped, and the add
         // slot takes the icon unless the ID also equals m_MainWeapon.
         if (m_weaponAdd != null)
         {
             if (((EquipItemInfo)((IEZDragDrop)child).Data).TYPE_ID == (Int32)EquipPart.MAINWEAPON ||
                 ((EquipItemInfo)((IEZDragDrop)child).Data).TYPE_ID == (Int32)EquipPart.D_WEAPON ||
                 ((EquipItemInfo)((IEZDragDrop)child).Data).TYPE_ID == (Int32)EquipPart.TREASURE)
             {
                 UInt64 ie = eii.ID;
                 if (ie != m_MainWeapon)
                 {
                     Material tmpmater = m_weaponAdd.renderer.material;
                     GameData.Instance.ItemStaticMan.ItemAtlasMan.SetImgInAtlasByEZGUI(eii.ID / 10, ref tmpmater);
                     m_weaponAdd.renderer.material = tmpmater;
                     return;
                 }
             }
         } 
     }
     else
     {


         // Clearing loads the IMAGEPATH texture into the matching slot and zeroes that slot's
         // m_UIID_ value.
         if (m_MRBT_Fu != null && ((EquipItemInfo)((IEZDragDrop)child).Data).TYPE_ID == (Int32)EquipPart.FEI)
         {
             m_MRBT_Fu.material.mainTexture = (Texture)ResourceLoader.Load(IMAGEPATH, typeof(Texture));
             m_UIID_Fu = 0;
         }
         if (m_MRBT_Tou != null && ((EquipItemInfo)((IEZDragDrop)child).Data).TYPE_ID == (Int32)EquipPart.SHOULDER)
         {
             m_MRBT_Tou.material.mainTexture = (Texture)ResourceLoader.Load(IMAGEPATH, typeof(Texture));
             m_UIID_Tou = 0;
         }
         if (m_MRBT_Xiong != null && ((EquipItemInfo)((IEZDragDrop)child).Data).TYPE_ID == (Int32)EquipPart.CLOTH)
         {
             m_MRBT_Xiong.material.mainTexture = (Texture)ResourceLoader.Load(IMAGEPATH, typeof(Texture));
             m_UIID_Xiong = 0;
         }
         if (m_MRBT_Zu != null && ((EquipItemInfo)((IEZDragDrop)child).Data).TYPE_ID == (Int32)EquipPart.FOOT)
         {
             m_MRBT_Zu.material.mainTexture = (Texture)ResourceLoader.Load(IMAGEPATH, typeof(Texture));
             m_UIID_Zu = 0;
         }
         if (m_MRBT_Jie != null && ((EquipItemInfo)((IEZDragDrop)child).Data).TYPE_ID == (Int32)EquipPart.RING)
         {
             m_MRBT_Jie.material.mainTexture = (Texture)ResourceLoader.Load(IMAGEPATH, typeof(Texture));
             m_UIID_Jie = 0;
         }
         if (m_MRBT_Wan != null && ((EquipItemInfo)((IEZDragDrop)child).Data).TYPE_ID == (Int32)EquipPart.CUFF)
         {
             m_MRBT_Wan.material.mainTexture = (Texture)ResourceLoader.Load(IMAGEPATH, typeof(Texture));
             m_UIID_Wan = 0;
         }
         if (m_weaponMain != null)
         {
             if (((EquipItemInfo)((IEZDragDrop)child).Data).TYPE_ID == (Int32)EquipPart.MAINWEAPON ||
                 ((EquipItemInfo)((IEZDragDrop)child).Data).TYPE_ID == (Int32)EquipPart.D_WEAPON ||
                 ((EquipItemInfo)((IEZDragDrop)child).Data).TYPE_ID == (Int32)EquipPart.TREASURE)
             {
                 UInt64 ie = eii.ID;
                 // A weapon slot is cleared only if its recorded ID is this item's. Because there
                 // is no early return here, both slots clear when both recorded the same ID.
                 if (m_MainWeapon == ie)
                 {
                     m_weaponMain.material.mainTexture = (Texture)ResourceLoader.Load(IMAGEPATH, typeof(Texture));
                     // Zeroing m_MainWeapon also hides install markers in SetChildItemState, which
                     // treats a zero weapon ID as an empty slot.
                     m_MainWeapon = 0;
                     m_UIID_FirstWeapon = 0;
                 }
             }
         }
         if (m_weaponAdd != null && 
             (((EquipItemInfo)((IEZDragDrop)child).Data).TYPE_ID == (Int32)EquipPart.MAINWEAPON ||
             ((EquipItemInfo)((IEZDragDrop)child).Data).TYPE_ID == (Int32)EquipPart.D_WEAPON ||
             ((EquipItemInfo)((IEZDragDrop)child).Data).TYPE_ID == (Int32)EquipPart.TREASURE))
         {
             UInt64 ie = eii.ID;
             if (m_AddWeapon == ie)
             {
                 m_weaponAdd.material.mainTexture = (Texture)ResourceLoader.Load(IMAGEPATH, typeof(Texture));
                 m_AddWeapon = 0;
             }
         }
     }
 }
 /// <summary>
 /// Refreshes one list entry: it copies the item's atlas icon onto the child's "ItemICO" object and
 /// decides whether the "ItemInstall" marker under it is shown.
 /// </summary>
 private void SetChildItemState(IUIListObject child)
 {
     if (child == null || ((IEZDragDrop)child).Data == null )
     {
         return;
     }

     // The player is looked up before any drawing, so with no current player the entry keeps its
     // old icon and marker.
     Player player = (Player)SceneManager.RoleMan.GetRole(Player.currentPlayerId);
     if (player == null)
     {
         return;
     }

     EquipItemInfo eii = (EquipItemInfo)((IEZDragDrop)child).Data;

     Transform gameo = child.transform.FindChild("ItemICO");

     if (gameo != null)
     {
         // Same copy, set and write-back material pattern as SetItemIcoState, with the image
         // number ID / 10.
         Material tmpmater = gameo.renderer.material;
         GameData.Instance.ItemStaticMan.ItemAtlasMan.SetImgInAtlasByEZGUI(eii.ID / 10, ref tmpmater);
         gameo.renderer.material = tmpmater;

         // With m_bTest set, an inactive child gets its marker hidden and skips the rules below.
         if (m_bTest)
         {
             if (child.gameObject.active == false)
             {
                 gameo.FindChild("ItemInstall").gameObject.active = false;
                 return;
             }
         }
         //如果是主副武器 
         if (((EquipItemInfo)((IEZDragDrop)child).Data).TYPE_ID <= (Int32)EquipCfgType.EQCHILD_CT_DWEAPON)
         {
             if (((EquipItemInfo)((IEZDragDrop)child).Data).IS_USER == true)
             {
                 gameo.FindChild("ItemInstall").gameObject.active = true;
             }
             else
             {
                 gameo.FindChild("ItemInstall").gameObject.active = false;
             }

             if (m_AddWeapon == 0)
             {
                 gameo.FindChild("ItemInstall").gameObject.active = false;
             }
             if (m_MainWeapon == 0)
             {
                 gameo.FindChild("ItemInstall").gameObject.active = false;
             }

             // Example: IS_USER is false and m_AddWeapon is 0, but WEAR_WEAPON holds this item's
             // ID; the marker ends up shown because this check comes last.
             if (player.ItemFolder.WearOperate[RoleWearEquipPos.WEAR_SPAREWEAPON] != null && player.ItemFolder.WearOperate[RoleWearEquipPos.WEAR_SPAREWEAPON].ID == ((EquipItemInfo)((IEZDragDrop)child).Data).ID)
             {
                 gameo.FindChild("ItemInstall").gameObject.active = true;
             }
             if (player.ItemFolder.WearOperate[RoleWearEquipPos.WEAR_WEAPON] != null && player.ItemFolder.WearOperate[RoleWearEquipPos.WEAR_WEAPON].ID == ((EquipItemInfo)((IEZDragDrop)child).Data).ID)
             {
                 gameo.FindChild("ItemInstall").gameObject.active = true;
             }
         }
         else //如果不是主副武器
         {
             if (((EquipItemInfo)((IEZDragDrop)child).Data).IS_USER == true)
             {
                 gameo.FindChild("ItemInstall").gameObject.active = true;
             }
             else
             {
                 gameo.FindChild("ItemInstall").gameObject.active = false;
             }
         } 

         // Whatever the rules chose, an inactive child transform never shows the marker.
         if (child.transform.active == false)
         {
             gameo.FindChild("ItemInstall").gameObject.active = false;
         }
     }
 }

 /// <summary>
 /// Shows an item in the description panel and refreshes the attribute labels. Update false does a
 /// full redraw of text and icon; Update true only refreshes the numbers. UpAtt is passed on to
 /// decide whether the "+/-" difference labels are computed.
 /// </summary>
 public void SetItemInfo(EquipItemInfo srcinfo, bool Update, bool UpAtt)
 {
     // Nothing happens while the panel is hidden or no player exists.
     if (m_PlaneObject.gameObject.active == false)
     {
         return;
     }
     
     Player player = (Player)SceneManager.RoleMan.GetRole(Player.currentPlayerId);
     if (player == null)
     {
         return;
     }

     // Without srcinfo, the item comes from the last clicked list control; failing that, from the
     // item map that belongs to the current tag.
     if (srcinfo == null)
     {
         if (m_EquipList.LastClickedControl == null)
         {
             Dictionary<UInt64, EquipPlane.EquipItemInfo> map = null;
             // Weapon, magic weapon and D-weapon tags use m_mapItemInfo_Fabao; clothes, cuff, foot
             // and shoulder use m_mapItemInfo_Yizhuo; ring and shelter use m_mapItemInfo_Shiwu.
             // Any other tag leaves the method.
             if (m_NowTag == EquipCfgType.EQCHILD_CT_WEAPON || m_NowTag == EquipCfgType.EQCHILD_CT_MAGICWEAPON || m_NowTag == EquipCfgType.EQCHILD_CT_DWEAPON)
             {
                 map = m_mapItemInfo_Fabao;
             }
             else if (m_NowTag == EquipCfgType.EQCHILD_CT_CLOTHES || m_NowTag == EquipCfgType.EQCHILD_CT_CUFF || m_NowTag == EquipCfgType.EQCHILD_CT_FOOT || m_NowTag == EquipCfgType.EQCHILD_CT_SHOULDER)
             {
                 map = m_mapItemInfo_Yizhuo;
             }
             else if (m_NowTag == EquipCfgType.EQCHILD_CT_RING || m_NowTag == EquipCfgType.EQCHILD_CT_SHELTER)
             {
                 map = m_mapItemInfo_Shiwu;
             }
             else { return; }
             // Takes whichever entry the dictionary enumerates first. If the map is empty, infos
             // keeps the item set by an earlier call.
             foreach (EquipItemInfo eii in map.Values)
             {
                 infos = eii;
                 break;
             }
         }
         else
         {
             EquipItemInfo eiitem = (EquipItemInfo)((IEZDragDrop)m_EquipList.LastClickedControl).Data;
             infos = eiitem;
         }
     }
     else 
     {
         infos = srcinfo;
     }

     // infos is still null only when nothing has ever been resolved; in that case nothing is
     // drawn.
     if (infos == null){
         return;}

	 m_iTypeIndex = infos.TYPE_ID;
	 
     if (Update == false)
     {
         if (m_EquipList.Count > 0) 
         {
             POINTER_INFO ptr = new POINTER_INFO();
             ptr.targetObj = m_EquipList.GetItem(0);
         }
         

         // The "DescLayer/Back" button's x position is the left edge that the title and text lines
         // are aligned to.
         UIButton btn    = m_PlaneLeft.transform.FindChild( "DescLayer/Back").GetComponent<UIButton>();

         if (null != m_UIDescTitle)
         {
             m_UIDescTitle.Text = infos.NAME;
             AdjustStrMaxWidth(m_UIDescTitle);
             m_UIDescTitle.transform.position = new Vector3(btn.transform.position.x,
                                                                       m_UIDescTitle.transform.position.y,
                                                                       m_UIDescTitle.transform.position.z);
         }
          
         if (null != m_UIDescFuText)
         {
             m_UIDescFuText.Text = infos.ATTDESC1;
             // The attribute line sits 0.7 units below the title and is placed from the title's
             // position.
             m_UIDescFuText.transform.position = new Vector3(btn.transform.position.x,
                                                                       m_UIDescTitle.transform.position.y - (float)0.7,
                                                                       m_UIDescTitle.transform.position.z);
         }

         if (null != m_UIDescEqType)
         {
             AdjustStrMaxWidth(m_UIDescEqType);
         }

         if (null != m_UIDescText)
         {
             // EQUIPDESC is split by character index. Indices 0 to 7 go to the type label after
             // seven spaces. The rest goes to the body, with a newline after indices 17, 27 and so
             // on up to 77, giving 10-character lines.
             char[] c = infos.EQUIPDESC.ToCharArray();
             string text1 = string.Empty;
             string text2 = string.Empty;
             for (int i = 0; i < infos.EQUIPDESC.Length; i++)
             {
                 if (i <= 7)
                 {
                     text1 += c[i];
                 }
                 else
                 {
                     // Example with 30 characters: text1 is c[0..7], and text2 is c[8..17],
                     // newline, c[18..27], newline, then c[28..29]. Characters past index 77 all
                     // stay on the last line.
                     if (i == 17 || i == 27 || i == 37 || i == 47 || i == 57 || i == 67 || i == 77)
                     {
                         text2 = text2 + c[i] + "\n";
                     }
                     else
                     {
                         text2 = text2 + c[i];
                     }
                 }
             }
             // m_UIDescEqType is written here only after the m_UIDescText check, so this branch
             // relies on it being set as well.
             m_UIDescEqType.Text = "       " + text1;
             m_UIDescText.Text = text2;

             // The type line goes 1.01 units below the attribute line. The body goes 1.3 units
             // below it and 2.7 units further left.
             m_UIDescEqType.transform.position = new Vector3(btn.transform.position.x,
                                                             m_UIDescFuText.transform.position.y - (float)1.01,
                                                             m_UIDescFuText.transform.position.z);

             m_UIDescText.transform.position = new Vector3(btn.transform.position.x - (float)2.7,
                                                           m_UIDescFuText.transform.position.y - (float)1.3,
                                                           m_UIDescFuText.transform.position.z);
         }

         if (null != m_icoBig)
         {
             // The texture reference is cleared before BIGICOPATH is loaded, so the icon is unset
             // rather than stale if loading yields nothing.
             m_icoBig.material.mainTexture = null;
             m_icoBig.material.mainTexture = (Texture)ResourceLoader.Load(infos.BIGICOPATH, typeof(Texture));
         }
         // The left equipment list is emptied on every full redraw.
         m_LeftEquipList.ClearList(true);
         ConnectPlayerVal(infos, UpAtt);

         MPushData();
     }
     else
     {
         // The refresh path skips all text and icon layout and only recomputes the numbers.
         ConnectPlayerVal(infos, UpAtt);

         MPushData();
     }

 }
 /// <summary>
 /// Writes the realm name and spirit-stone count, and puts the physical attack and defense numbers
 /// into the same labels that SetConnectItem fills.
 /// </summary>
 public void ShowText(string jinjie, string lingshi, int Wfangyu, int Wgongji, int Ffangyu, int Fgongji)
 {
     m_UI_Lingshi.Text = lingshi;
     m_UI_Jinjie.Text = jinjie;

     m_UI_TiAtt.Text = Wgongji.ToString();
     m_UI_TiDef.Text = Wfangyu.ToString();
 }

 /// <summary>
 /// Reads level, money and the four combat attributes from the current player, rounds them, and
 /// hands them to ShowText.
 /// </summary>
 public void MPushData()
 {
     Player player = (Player)SceneManager.RoleMan.GetRole(Player.currentPlayerId);
     if (player == null)
     {
         return;
     }
     // AmbitSystem.GetLevelName turns the raw level value into its display name; the other values
     // are rounded with Mathf.RoundToInt.
     ShowText(AmbitSystem.GetLevelName(player.m_cModAttribute.GetAttributeValue(ATTRIBUTE_TYPE.ATT_LEVEL)),              //修为等级
         Mathf.RoundToInt(player.m_cModAttribute.GetAttributeValue(ATTRIBUTE_TYPE.ATT_MONEY)).ToString(),                 //灵石
         Mathf.RoundToInt(player.m_cModAttribute.GetAttributeValue(ATTRIBUTE_TYPE.ATT_PHY_DEF)),                          //物防
         Mathf.RoundToInt(player.m_cModAttribute.GetAttributeValue(ATTRIBUTE_TYPE.ATT_PHY_ATK)),                          //物攻
         Mathf.RoundToInt(player.m_cModAttribute.GetAttributeValue(ATTRIBUTE_TYPE.ATT_MAG_DEF)),                          //法防
         Mathf.RoundToInt(player.m_cModAttribute.GetAttributeValue(ATTRIBUTE_TYPE.ATT_MAG_ATK))                           //法功
         );
 }

 /// <summary>
 /// Runs SetConnectItem once per attribute row. SetConnectItem returns at once for any key other
 /// than SCK_TG and SCK_TF, so only the physical attack and defense labels change here.
 /// </summary>
 public void ConnectPlayerVal(EquipPlane.EquipItemInfo srcinfo, bool UpAtt)
 {
     if (srcinfo == null)
     {
         return;
     }

     //五行
     SetConnectItem(SET_CONNECT_KEY.SCK_WX_JIN, srcinfo.ATTDESC1, srcinfo.ATTDESC2, string.Empty, srcinfo, UpAtt);
     //物攻
     SetConnectItem(SET_CONNECT_KEY.SCK_TG, srcinfo.ATTDESC1, srcinfo.ATTDESC2, string.Empty, srcinfo, UpAtt);
     //物防
     SetConnectItem(SET_CONNECT_KEY.SCK_TF, srcinfo.ATTDESC1, srcinfo.ATTDESC2, string.Empty, srcinfo, UpAtt);
     //法攻
     SetConnectItem(SET_CONNECT_KEY.SCK_FG, srcinfo.ATTDESC1, srcinfo.ATTDESC2, string.Empty, srcinfo, UpAtt);
     //法防
     SetConnectItem(SET_CONNECT_KEY.SCK_FF, srcinfo.ATTDESC1, srcinfo.ATTDESC2, string.Empty, srcinfo, UpAtt);
     //会心
     SetConnectItem(SET_CONNECT_KEY.SCK_HX, srcinfo.ATTDESC1, srcinfo.ATTDESC2, string.Empty, srcinfo, UpAtt);
 }
     
 /// <summary>
 /// Fills one value label and its difference label. strVal and strAddVal are blanked before use, so
 /// the values passed in never reach the labels.
 /// </summary>
 private void SetConnectItem(SET_CONNECT_KEY key, string strVal, string strAddVal, string sign, EquipPlane.EquipItemInfo info, bool UpAtt)
 {
     SpriteText AttVal = null;
     SpriteText AttAddVal = null;
     // Only SCK_TG (physical attack) and SCK_TF (physical defense) have labels here; every other
     // key leaves before the player is read.
     switch (key)
     {
         case SET_CONNECT_KEY.SCK_TG:
             {
                 AttVal = m_UI_TiAtt;
                 AttAddVal = m_UI_TiAttAdd;
             }
             break;
         case SET_CONNECT_KEY.SCK_TF:
             {
                 AttVal = m_UI_TiDef;
                 AttAddVal = m_UI_TiDefAdd;
             }
             break;
         default:
             {
                 return;
             }
     }
     if (strVal == null)
     {
         strVal = string.Empty;
     }
     if (strAddVal == null)
     {
         strAddVal = string.Empty;
     }

     Player player = (Player)SceneManager.RoleMan.GetRole(Player.currentPlayerId);
     if (player == null)
     {
         return;
     }

	 // m_key is filled with the five element attributes only while it exists and is empty, so
	 // repeated calls do not add duplicates.
	 if (m_key != null && m_key.Count == 0)
	 {
		 m_key.Add(ATTRIBUTE_TYPE.ATT_METAL_ELEMENT);
		 m_key.Add(ATTRIBUTE_TYPE.ATT_WOOD_ELEMENT);
		 m_key.Add(ATTRIBUTE_TYPE.ATT_WATER_ELEMENT);
		 m_key.Add(ATTRIBUTE_TYPE.ATT_FIRE_ELEMENT);
		 m_key.Add(ATTRIBUTE_TYPE.ATT_EARTH_ELEMENT);
	 }
	 strVal = string.Empty;
     strAddVal = string.Empty;

	 int val = 0;
	 int valM = 0;
	 // The five-element total sums UpdateFiveAttribute for each element attribute and the
	 // percentage bonus into valM. valM then becomes an amount and a sign.
	 if ( key == SET_CONNECT_KEY.SCK_WX_JIN )
     {
         val = Mathf.RoundToInt(player.m_cModAttribute.GetAttributeValue(ATTRIBUTE_TYPE.ATT_FIVE_ELEMENT_ATK));
         float val_icons = player.m_cModAttribute.GetAttributeValue(ATTRIBUTE_TYPE.ATT_FIVE_ELEMENT_ATK);
         strVal = val.ToString();
		 if (UpAtt == true)
		 {
			 foreach (ATTRIBUTE_TYPE att in m_key)
			 {
				 int valWX0 = UpdateFiveAttribute(val_icons, info, ITEM_ADD_ATTRIBUTE.IAAT_UNKONW, att);
				 valM += valWX0;
			 }
			 int valWX = UpdateFiveAttribute(val_icons, info, ITEM_ADD_ATTRIBUTE.IAAT_FEATK_PERCENT, ATTRIBUTE_TYPE.ATT_NONE);
			 if (valWX != 0)
			 {
				 valM += valWX;
			 }
			 if (valM == 0)
			 {
				 strAddVal = string.Empty;
				 sign = string.Empty;
			 }
			 else
			 {
				 if (valM > 0)
				 {
					 strAddVal = valM.ToString();
				 }
				 else
				 {
					 // valM + valM * -2 equals -valM, so a total of -3 is shown as "3" with sign
					 // "-".
					 strAddVal = (valM + (valM * -2)).ToString();
				 }
				 sign = ((valM > 0) ? "+": "-");
			 }
		 }
	 }
     // Each attribute shows the player's rounded value. AddAttribute is called twice with the same
     // arguments: as the assignments show, last argument 0 gives the amount text and 1 gives the
     // sign text.
     if(key == SET_CONNECT_KEY.SCK_TG)
     {
         val = Mathf.RoundToInt(player.m_cModAttribute.GetAttributeValue(ATTRIBUTE_TYPE.ATT_PHY_ATK));
         strVal = val.ToString();
         if (UpAtt == true)
         {
             strAddVal = AddAttribute(val, info, ITEM_ADD_ATTRIBUTE.IAAT_PHYATK_PERCENT, ATTRIBUTE_TYPE.ATT_PHY_ATK, 0);
             sign = AddAttribute(val, info, ITEM_ADD_ATTRIBUTE.IAAT_PHYATK_PERCENT, ATTRIBUTE_TYPE.ATT_PHY_ATK, 1);
         }
     }
     if(key == SET_CONNECT_KEY.SCK_TF)
     {
         val = Mathf.RoundToInt(player.m_cModAttribute.GetAttributeValue(ATTRIBUTE_TYPE.ATT_PHY_DEF));
         strVal = val.ToString();
         if (UpAtt == true)
         {
             strAddVal = AddAttribute(val, info, ITEM_ADD_ATTRIBUTE.IAAT_PHYDEF_PERCENT, ATTRIBUTE_TYPE.ATT_PHY_DEF, 0);
             sign = AddAttribute(val, info, ITEM_ADD_ATTRIBUTE.IAAT_PHYDEF_PERCENT, ATTRIBUTE_TYPE.ATT_PHY_DEF, 1);
         }
     }
     if (key == SET_CONNECT_KEY.SCK_FG)
     {
         val = Mathf.RoundToInt(player.m_cModAttribute.GetAttributeValue(ATTRIBUTE_TYPE.ATT_MAG_ATK));
         strVal = val.ToString();
         if (UpAtt == true)
         {
             strAddVal = AddAttribute(val, info, ITEM_ADD_ATTRIBUTE.IAAT_MAGATK_PERCENT, ATTRIBUTE_TYPE.ATT_MAG_ATK, 0);
             sign = AddAttribute(val, info, ITEM_ADD_ATTRIBUTE.IAAT_MAGATK_PERCENT, ATTRIBUTE_TYPE.ATT_MAG_ATK, 1);
         }
     }
     if (key == SET_CONNECT_KEY.SCK_FF)
     {
         val = Mathf.RoundToInt(player.m_cModAttribute.GetAttributeValue(ATTRIBUTE_TYPE.ATT_MAG_DEF));
         strVal = val.ToString();
         if (UpAtt == true)
         {
             strAddVal = AddAttribute(val, info, ITEM_ADD_ATTRIBUTE.IAAT_MAGDEF_PERCENT, ATTRIBUTE_TYPE.ATT_MAG_DEF, 0);
             sign = AddAttribute(val, info, ITEM_ADD_ATTRIBUTE.IAAT_MAGDEF_PERCENT, ATTRIBUTE_TYPE.ATT_MAG_DEF, 1);
         }
     }
     if (key == SET_CONNECT_KEY.SCK_HX)
     {
         val = Mathf.RoundToInt(player.m_cModAttribute.GetAttributeValue(ATTRIBUTE_TYPE.ATT_CRITICAL));
         strVal = val.ToString();
         if (UpAtt == true)
         {
             strAddVal = AddAttribute(val, info, ITEM_ADD_ATTRIBUTE.IAAT_CRITICAL_PERCENT, ATTRIBUTE_TYPE.ATT_CRITICAL, 0);
             sign = AddAttribute(val, info, ITEM_ADD_ATTRIBUTE.IAAT_CRITICAL_PERCENT, ATTRIBUTE_TYPE.ATT_CRITICAL, 1);
         }
     }
     // Setting the value label is followed by a width adjustment; MPushData later writes the same
     // rounded numbers into these labels through ShowText.
     if (AttVal != null)
     {
         AttVal.Text = strVal; 
         AdjustStrMaxWidth(AttVal);
     }
     if (AttAddVal != null)
     {
         // An empty amount clears the difference label. Otherwise "+" is prefixed with Color.red,
         // and any other sign with Color.green, followed by Color.white before the amount.
         if (strAddVal.Length >= 1)
         {
             if (sign == "+")
             {
                 AttAddVal.Text = Color.red + sign + string.Empty + Color.white + strAddVal;
             }
             else
             {
                 AttAddVal.Text = Color.green + sign + string.Empty + Color.white + strAddVal;
             }
         }
         else
         {
             AttAddVal.Text = string.Empty;
         }
         AdjustStrMaxWidth(AttAddVal);
     }
 }

 /// <summary>
 /// Computes the rounded five-element difference for info. It is taken from the cached item in
 /// m_addAtt, keyed by the item's ID as a string. It returns 0 if there is no player, no cache
 /// entry, or the item is already worn (same ID or same name).
 /// </summary>
 private int UpdateFiveAttribute(float val, EquipPlane.EquipItemInfo info, ITEM_ADD_ATTRIBUTE add, ATTRIBUTE_TYPE att)
 {
	 Player player = (Player)SceneManager.RoleMan.GetRole(Player.currentPlayerId);
	 if (player == null)
	 {
		 return 0;
	 }
	 // caDefualt is the player's worn equipment; both loops below read it and may stop the method
	 // early.
	 List<CItemBase> caDefualt = player.ItemFolder.WearOperate.GetWearTable();

	 float fa;
	 float fb;
	 float fDefualt, fCurrent;
	 float addTmp = 0;
	 int valTotal = 0;
	 float tpDef = 0; 
	 float att_Start_Val = 0;
	 CItemBase itemTmp = null;
	 if (m_addAtt.TryGetValue(info.ID.ToString(), out itemTmp))
	 {
	 	if (caDefualt != null)
		{
		    foreach (CItemBase iTmp in caDefualt)
			{
	            if(info.ID == iTmp.ID || info.NAME == iTmp.Name)
				{
					return 0;
				}
			}
		}
	     // A nonzero base attribute fDefualt gives (val*5 + fDefualt)/5 - val, which is
	     // fDefualt/5. The result is the absolute difference between round(val + fDefualt/5) and
	     // round(val).
	     if (itemTmp.DynamicData.ITEM_ATTRIBUTES_MAP.TryGetValue(att, out fDefualt))
	     {
	 		if(fDefualt != 0)
	 		{
				// Example: val 10.4 and fDefualt 8 give 1.6. round(12.0) - round(10.4) is 12 - 10,
				// so tpDef and addTmp become 2.
				tpDef = (val * 5) + fDefualt;
				tpDef = tpDef / 5;
				tpDef = tpDef - val;
				int mVal = Mathf.RoundToInt(tpDef + val);
				tpDef = mVal - Mathf.RoundToInt(val);
				if(tpDef < 0)
				{
					tpDef = (tpDef + (tpDef * -2));
				}
				if(tpDef == 0)
				{
	 				addTmp = 0;
				}
				else
				{
					addTmp =  tpDef;
				}				   
	 		}
	 	}
	 	// Only the presence of the item's own add value matters here; fCurrent does not enter the
	 	// formula, which uses the worn items' values.
	 	if (itemTmp.DynamicData.ITEM_ADDATTRIBUTES_MAP.TryGetValue(add, out fCurrent))
		{
	 		if(caDefualt != null)
			{
				foreach (CItemBase iTmp in caDefualt)
				{
				    // att_Start_Val accumulates the worn items' add values in table order. It is
				    // increased before the same-type check, so a matching item's fb is already
				    // included in it.
				    if (iTmp.DynamicData.ITEM_ADDATTRIBUTES_MAP.TryGetValue(add, out fa))
					{
						att_Start_Val = att_Start_Val + fa;
					}
	                //id相同
					if(info.ID == iTmp.ID || info.NAME == iTmp.Name)
					{
						return 0;
					}
					if(iTmp.TYPE_ID == info.TYPE_ID && iTmp.DynamicData.ITEM_ADDATTRIBUTES_MAP.TryGetValue(add,out fb))
					{
						// Example: val 100, tpDef 2, and one worn item of the same type with fb
						// 0.1 give 2 + 102 * 0.2 = 22.4. tpDef becomes 22 and addTmp becomes 24.
						float val_s_0 = tpDef + (val + tpDef) * (fb + att_Start_Val);

						// tpDef is overwritten with each rounded result, so later same-type items
						// build on the previous item's value.
						tpDef = Mathf.RoundToInt(val_s_0);
						addTmp += tpDef;
					}
				}
	 		}
	     }
	 }
	 // The total is rounded once more; an item found in m_addAtt with neither matching attribute
	 // contributes 0.
	 return Mathf.RoundToInt(addTmp);
 }
}
