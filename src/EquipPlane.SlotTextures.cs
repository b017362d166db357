/*
 * Handles dropping an equipment item onto the equipment panel. TextureShow receives the item's
 * category, its texture and its ID as a string. It tests whether the object m_MedicineObject sits
 * inside the matching slot's box or the character area, and on a hit it records the ID, paints the
 * slot icon from the item atlas and briefly shows the slot panel. Armour categories only update
 * display state and call OnListOperate, while the three weapon categories also equip through the
 * player's WearOperate, choosing the main or the spare slot by position. Weapon keeps the two
 * weapon icons and the m_MainWeapon/m_AddWeapon fields in step so one item is not shown in both
 * slots, and TextureShow calls it before each equip attempt.
 */
using UnityEngine;

/// <summary>
/// 装备管理
/// </summary>
public partial class EquipPlane:GUIBase {

    /// <summary>
    /// 在对应装备栏显示装备
    /// </summary>
    /// <param name="tag"></param>
    /// <param name="tex"></param>
    /// <param name="key"></param>
    private void TextureShow(EquipCfgType tag, Texture tex, string key) {
        // The player is looked up once, up front. If no role with the current player ID exists,
        // nothing happens for any category, armour included, even though only the weapon branches
        // use the player.
        Player player = (Player)SceneManager.RoleMan.GetRole(Player.currentPlayerId);
        if(player == null)
            return;
        // ulong.Parse throws FormatException for a non-numeric key and OverflowException for one
        // beyond ulong range, so key must be a plain decimal item ID. KEY / 10 below is integer
        // division and serves as the atlas image ID: KEY 123457 gives image 12345.
        ulong KEY = ulong.Parse(key);
        // A drop counts as a hit when the object's x and y each fall in a half-open window around
        // the category's slot button, (centre - 0.6, centre + 0.6], or in the larger window around
        // m_UIBT_Player. Example: a slot centred at x = 1.0 accepts x = 1.6 but rejects x = 0.4.
        // Categories not listed fall to default and are ignored.
        switch(tag) {
            case EquipCfgType.EQCHILD_CT_SHOULDER://头
                // For the head slot, the character-area window is ±2 horizontally and ±3.5
                // vertically. That is wider than the ±1.3 horizontal window used by every other
                // category.
                if((m_MedicineObject.transform.position.x <= (m_UIBT_Tou.transform.position.x + 0.6f) && m_MedicineObject.transform.position.x > (m_UIBT_Tou.transform.position.x - 0.6f)
                                       && m_MedicineObject.transform.position.y <= (m_UIBT_Tou.transform.position.y + 0.6f) && m_MedicineObject.transform.position.y > (m_UIBT_Tou.transform.position.y - 0.6f))
                                       || (m_MedicineObject.transform.position.x <= (m_UIBT_Player.transform.position.x + 2f) && m_MedicineObject.transform.position.x > (m_UIBT_Player.transform.position.x - 2f)
                                       && m_MedicineObject.transform.position.y <= (m_UIBT_Player.transform.position.y + 3.5f) && m_MedicineObject.transform.position.y > (m_UIBT_Player.transform.position.y - 3.5f))) {
                    // The ID is stored before the icon changes. The icon is painted on m_MRBT_Tou
                    // by fetching its renderer material, letting SetImgInAtlasByEZGUI update it
                    // through ref, and assigning it back to the renderer.
                    m_UIID_Tou = KEY;
                    Material mat = m_MRBT_Tou.renderer.material;
                    GameData.Instance.ItemStaticMan.ItemAtlasMan.SetImgInAtlasByEZGUI(KEY / 10, ref mat);
                    m_MRBT_Tou.renderer.material = mat;
                    // Reveal is scheduled 0.2 s later and Hide 0.7 s later, on timers hosted by
                    // Main.Instance's transform, so the slot panel is shown for roughly half a
                    // second.
                    TimeOutManager.SetTimeOut(Main.Instance.transform, 0.2f, m_UIBT_Tou.transform.GetComponent<UIBistateInteractivePanel>().Reveal);
                    TimeOutManager.SetTimeOut(Main.Instance.transform, 0.7f, m_UIBT_Tou.transform.GetComponent<UIBistateInteractivePanel>().Hide);
                    // OnListOperate is called with true, the new ID and false after the slot is
                    // updated. The armour branches equip nothing through WearOperate themselves.
                    OnListOperate(true, KEY, false);
                }
                break;
            // The clothes, cuff, foot, ring and shelter cases repeat the head pattern, each with
            // its own slot button and ID field and the ±1.3 by ±3.5 character window.
            case EquipCfgType.EQCHILD_CT_CLOTHES://上衣
                if((m_MedicineObject.transform.position.x <= (m_UIBT_Xiong.transform.position.x + 0.6f) && m_MedicineObject.transform.position.x > (m_UIBT_Xiong.transform.position.x - 0.6f)
                                         && m_MedicineObject.transform.position.y <= (m_UIBT_Xiong.transform.position.y + 0.6f) && m_MedicineObject.transform.position.y > (m_UIBT_Xiong.transform.position.y - 0.6f))
                                         || (m_MedicineObject.transform.position.x <= (m_UIBT_Player.transform.position.x + 1.3f) && m_MedicineObject.transform.position.x > (m_UIBT_Player.transform.position.x - 1.3f)
                                         && m_MedicineObject.transform.position.y <= (m_UIBT_Player.transform.position.y + 3.5f) && m_MedicineObject.transform.position.y > (m_UIBT_Player.transform.position.y - 3.5f))) {
                    m_UIID_Xiong = KEY;
                    Material mat = m_UIBT_Xiong.renderer.material;
                    GameData.Instance.ItemStaticMan.ItemAtlasMan.SetImgInAtlasByEZGUI(KEY / 10, ref mat);
                    m_UIBT_Xiong.renderer.material = mat;
                    TimeOutManager.SetTimeOut(Main.Instance.transform, 0.2f, m_UIBT_Xiong.transform.GetComponent<UIBistateInteractivePanel>().Reveal);
                    TimeOutManager.SetTimeOut(Main.Instance.transform, 0.7f, m_UIBT_Xiong.transform.GetComponent<UIBistateInteractivePanel>().Hide);
                    OnListOperate(true, KEY, false);
                }
                break;
            case EquipCfgType.EQCHILD_CT_CUFF://护腕
                if((m_MedicineObject.transform.position.x <= (m_UIBT_Wan.transform.position.x + 0.6f) && m_MedicineObject.transform.position.x > (m_UIBT_Wan.transform.position.x - 0.6f)
                                       && m_MedicineObject.transform.position.y <= (m_UIBT_Wan.transform.position.y + 0.6f) && m_MedicineObject.transform.position.y > (m_UIBT_Wan.transform.position.y - 0.6f))
                                       || (m_MedicineObject.transform.position.x <= (m_UIBT_Player.transform.position.x + 1.3f) && m_MedicineObject.transform.position.x > (m_UIBT_Player.transform.position.x - 1.3f)
                                        && m_MedicineObject.transform.position.y <= (m_UIBT_Player.transform.position.y + 3.5f) && m_MedicineObject.transform.position.y > (m_UIBT_Player.transform.position.y - 3.5f))) {
                    m_UIID_Wan = KEY;
                    Material mat = m_UIBT_Wan.renderer.material;
                    GameData.Instance.ItemStaticMan.ItemAtlasMan.SetImgInAtlasByEZGUI(KEY / 10, ref mat);
                    m_UIBT_Wan.renderer.material = mat;
                    TimeOutManager.SetTimeOut(Main.Instance.transform, 0.2f, m_UIBT_Wan.transform.GetComponent<UIBistateInteractivePanel>().Reveal);
                    TimeOutManager.SetTimeOut(Main.Instance.transform, 0.7f, m_UIBT_Wan.transform.GetComponent<UIBistateInteractivePanel>().Hide);
                    OnListOperate(true, KEY, false);
                }
                break;
            case EquipCfgType.EQCHILD_CT_FOOT://鞋子
                if((m_MedicineObject.transform.position.x <= (m_UIBT_Zu.transform.position.x + 0.6f) && m_MedicineObject.transform.position.x > (m_UIBT_Zu.transform.position.x - 0.6f)
                                       && m_MedicineObject.transform.position.y <= (m_UIBT_Zu.transform.position.y + 0.6f) && m_MedicineObject.transform.position.y > (m_UIBT_Zu.transform.position.y - 0.6f))
                                       || (m_MedicineObject.transform.position.x <= (m_UIBT_Player.transform.position.x + 1.3f) && m_MedicineObject.transform.position.x > (m_UIBT_Player.transform.position.x - 1.3f)
                                        && m_MedicineObject.transform.position.y <= (m_UIBT_Player.transform.position.y + 3.5f) && m_MedicineObject.transform.position.y > (m_UIBT_Player.transform.position.y - 3.5f))) {
                    // In the foot case the icon, panel timers and OnListOperate come first.
                    Material mat = m_UIBT_Zu.renderer.material;
                    GameData.Instance.ItemStaticMan.ItemAtlasMan.SetImgInAtlasByEZGUI(KEY / 10, ref mat);
                    m_UIBT_Zu.renderer.material = mat;
                    TimeOutManager.SetTimeOut(Main.Instance.transform, 0.2f, m_UIBT_Zu.transform.GetComponent<UIBistateInteractivePanel>().Reveal);
                    TimeOutManager.SetTimeOut(Main.Instance.transform, 0.7f, m_UIBT_Zu.transform.GetComponent<UIBistateInteractivePanel>().Hide);
                    OnListOperate(true, KEY, false);
                    // Because m_UIID_Zu is assigned last here, it still holds the previous foot ID
                    // while OnListOperate runs.
                    m_UIID_Zu = KEY;
                }
                break;
            case EquipCfgType.EQCHILD_CT_RING://戒指
                if((m_MedicineObject.transform.position.x <= (m_UIBT_Jie.transform.position.x + 0.6f) && m_MedicineObject.transform.position.x > (m_UIBT_Jie.transform.position.x - 0.6f)
                                       && m_MedicineObject.transform.position.y <= (m_UIBT_Jie.transform.position.y + 0.6f) && m_MedicineObject.transform.position.y > (m_UIBT_Jie.transform.position.y - 0.6f))
                                       || (m_MedicineObject.transform.position.x <= (m_UIBT_Player.transform.position.x + 1.3f) && m_MedicineObject.transform.position.x > (m_UIBT_Player.transform.position.x - 1.3f)
                                       && m_MedicineObject.transform.position.y <= (m_UIBT_Player.transform.position.y + 3.5f) && m_MedicineObject.transform.position.y > (m_UIBT_Player.transform.position.y - 3.5f))) {
                    m_UIID_Jie = KEY;
                    Material mat = m_UIBT_Jie.renderer.material;
                    GameData.Instance.ItemStaticMan.ItemAtlasMan.SetImgInAtlasByEZGUI(KEY / 10, ref mat);
                    m_UIBT_Jie.renderer.material = mat;
                    TimeOutManager.SetTimeOut(Main.Instance.transform, 0.2f, m_UIBT_Jie.transform.GetComponent<UIBistateInteractivePanel>().Reveal);
                    TimeOutManager.SetTimeOut(Main.Instance.transform, 0.7f, m_UIBT_Jie.transform.GetComponent<UIBistateInteractivePanel>().Hide);
                    OnListOperate(true, KEY, false);
                }
                break;
            case EquipCfgType.EQCHILD_CT_SHELTER://肩膀
                if((m_MedicineObject.transform.position.x <= (m_UIBT_Fu.transform.position.x + 0.6f) && m_MedicineObject.transform.position.x > (m_UIBT_Fu.transform.position.x - 0.6f)
                                         && m_MedicineObject.transform.position.y <= (m_UIBT_Fu.transform.position.y + 0.6f) && m_MedicineObject.transform.position.y > (m_UIBT_Fu.transform.position.y - 0.6f))
                                         || (m_MedicineObject.transform.position.x <= (m_UIBT_Player.transform.position.x + 1.3f) && m_MedicineObject.transform.position.x > (m_UIBT_Player.transform.position.x - 1.3f)
                                         && m_MedicineObject.transform.position.y <= (m_UIBT_Player.transform.position.y + 3.5f) && m_MedicineObject.transform.position.y > (m_UIBT_Player.transform.position.y - 3.5f))) {
                    m_UIID_Fu = KEY;
                    Material mat = m_UIBT_Fu.renderer.material;
                    GameData.Instance.ItemStaticMan.ItemAtlasMan.SetImgInAtlasByEZGUI(KEY / 10, ref mat);
                    m_UIBT_Fu.renderer.material = mat;
                    TimeOutManager.SetTimeOut(Main.Instance.transform, 0.2f, m_UIBT_Fu.transform.GetComponent<UIBistateInteractivePanel>().Reveal);
                    TimeOutManager.SetTimeOut(Main.Instance.transform, 0.7f, m_UIBT_Fu.transform.GetComponent<UIBistateInteractivePanel>().Hide);
                    OnListOperate(true, KEY, false);
                }
                break;
            // Weapon items test two targets independently. The main slot box or the character area
            // equips the item as main weapon, and the spare slot box alone equips it as spare.
            // Both blocks can succeed on the same drop when the boxes overlap.
            case EquipCfgType.EQCHILD_CT_WEAPON://武器              
                if((m_MedicineObject.transform.position.x <= (m_UIBT_MainWeapon.transform.position.x + 0.6f) && m_MedicineObject.transform.position.x > (m_UIBT_MainWeapon.transform.position.x - 0.6f)
                                      && m_MedicineObject.transform.position.y <= (m_UIBT_MainWeapon.transform.position.y + 0.6f) && m_MedicineObject.transform.position.y > (m_UIBT_MainWeapon.transform.position.y - 0.6f))
                                      || (m_MedicineObject.transform.position.x <= (m_UIBT_Player.transform.position.x + 1.3f) && m_MedicineObject.transform.position.x > (m_UIBT_Player.transform.position.x - 1.3f)
                                       && m_MedicineObject.transform.position.y <= (m_UIBT_Player.transform.position.y + 3.5f) && m_MedicineObject.transform.position.y > (m_UIBT_Player.transform.position.y - 3.5f))) {
                    // When the integer quotient KEY / 10 equals this fixed value, a ScrMan.Exec
                    // call runs before any equip step. That covers ten consecutive KEY values.
                    if((int)(KEY / 10) == 1031000) { GameData.Instance.ScrMan.Exec(35, 3107005); }
                    // Weapon(false, ...) repaints the main icon and, if the same item was the
                    // spare, clears the spare slot. It runs before the item lookup and TakeOn, so
                    // the icon changes even when equipping then fails.
                    Weapon(false, KEY, tex);
                    CItemBase itemBase;
                    // The state fields, the list update and the panel flash change only when the
                    // item is found and TakeOn reports success. m_MainWeapon and
                    // m_UIID_FirstWeapon are both set to the same ID.
                    if(GameData.Instance.ItemMan.TryGetItemByID(KEY, out itemBase)) {
                        if(player.ItemFolder.WearOperate.TakeOn(itemBase)) {
                            m_MainWeapon = KEY;
                            m_UIID_FirstWeapon = KEY;
                            OnListOperate(true, KEY, false);
                            TimeOutManager.SetTimeOut(Main.Instance.transform, 0.2f, m_UIBT_MainWeapon.transform.GetComponent<UIBistateInteractivePanel>().Reveal);
                            TimeOutManager.SetTimeOut(Main.Instance.transform, 0.7f, m_UIBT_MainWeapon.transform.GetComponent<UIBistateInteractivePanel>().Hide);
                            Logger.Log("((Weapon))Main weapon id is " + KEY);
                        }
                    }
                }
                // The spare test uses only the spare button's ±0.6 box, with no character-area
                // alternative.
                if((m_MedicineObject.transform.position.x <= (m_UIBT_AddWeapon.transform.position.x + 0.6f) && m_MedicineObject.transform.position.x > (m_UIBT_AddWeapon.transform.position.x - 0.6f)
                                      && m_MedicineObject.transform.position.y <= (m_UIBT_AddWeapon.transform.position.y + 0.6f) && m_MedicineObject.transform.position.y > (m_UIBT_AddWeapon.transform.position.y - 0.6f))) {
                    if((int)(KEY / 10) == 1031000) { GameData.Instance.ScrMan.Exec(35, 3107005); }
                    // Weapon(true, ...) repaints the spare icon. If the item was tracked as main
                    // weapon, it is first taken off and the main icon is reset.
                    Weapon(true, KEY, tex);
                    CItemBase itemBase;
                    if(GameData.Instance.ItemMan.TryGetItemByID(KEY, out itemBase)) {
                        // The spare fields, list update and flash depend on SetSpareWeapon
                        // returning true.
                        if(player.ItemFolder.WearOperate.SetSpareWeapon(itemBase)) {
                            m_AddWeapon = KEY;
                            m_UIID_SecondWeapon = KEY;
                            // m_Shankey is false only for the duration of this OnListOperate call
                            // and is set back to true right after. That call therefore sees false
                            // for spare equips, while main-weapon equips leave the flag untouched.
                            m_Shankey = false;
                            OnListOperate(true, KEY, false);
                            m_Shankey = true;
                            TimeOutManager.SetTimeOut(Main.Instance.transform, 0.2f, m_UIBT_AddWeapon.transform.GetComponent<UIBistateInteractivePanel>().Reveal);
                            TimeOutManager.SetTimeOut(Main.Instance.transform, 0.7f, m_UIBT_AddWeapon.transform.GetComponent<UIBistateInteractivePanel>().Hide);
                            Logger.Log("((Weapon))Spare weapon id is " + KEY);
                        }
                    }
                }
                break;
            // Magic-weapon drops follow the same main/spare pattern as the weapon case. The spare
            // branch additionally assigns the texture directly, and the log tag differs.
            case EquipCfgType.EQCHILD_CT_MAGICWEAPON://法宝
                if((m_MedicineObject.transform.position.x <= (m_UIBT_MainWeapon.transform.position.x + 0.6f) && m_MedicineObject.transform.position.x > (m_UIBT_MainWeapon.transform.position.x - 0.6f)
                                      && m_MedicineObject.transform.position.y <= (m_UIBT_MainWeapon.transform.position.y + 0.6f) && m_MedicineObject.transform.position.y > (m_UIBT_MainWeapon.transform.position.y - 0.6f))
                                      || (m_MedicineObject.transform.position.x <= (m_UIBT_Player.transform.position.x + 1.3f) && m_MedicineObject.transform.position.x > (m_UIBT_Player.transform.position.x - 1.3f)
                                       && m_MedicineObject.transform.position.y <= (m_UIBT_Player.transform.position.y + 3.5f) && m_MedicineObject.transform.position.y > (m_UIBT_Player.transform.position.y - 3.5f))) {
                    if((int)(KEY / 10) == 1031000) { GameData.Instance.ScrMan.Exec(35, 3107005); }
                    Weapon(false, KEY, tex);
                    CItemBase itemBase;
                    if(GameData.Instance.ItemMan.TryGetItemByID(KEY, out itemBase)) {
                        if(player.ItemFolder.WearOperate.TakeOn(itemBase)) {
                            m_MainWeapon = KEY;
                            m_UIID_FirstWeapon = KEY;
                            OnListOperate(true, KEY, false);
                            TimeOutManager.SetTimeOut(Main.Instance.transform, 0.2f, m_UIBT_MainWeapon.transform.GetComponent<UIBistateInteractivePanel>().Reveal);
                            TimeOutManager.SetTimeOut(Main.Instance.transform, 0.7f, m_UIBT_MainWeapon.transform.GetComponent<UIBistateInteractivePanel>().Hide);
                            Logger.Log("((Flysword))Main weapon id is " + KEY);
                        }
                    }
                }
                if((m_MedicineObject.transform.position.x <= (m_UIBT_AddWeapon.transform.position.x + 0.6f) && m_MedicineObject.transform.position.x > (m_UIBT_AddWeapon.transform.position.x - 0.6f)
                                      && m_MedicineObject.transform.position.y <= (m_UIBT_AddWeapon.transform.position.y + 0.6f) && m_MedicineObject.transform.position.y > (m_UIBT_AddWeapon.transform.position.y - 0.6f))) {
                    if((int)(KEY / 10) == 1031000) { GameData.Instance.ScrMan.Exec(35, 3107005); }
                    Weapon(true, KEY, tex);
                    // After Weapon(true, ...) has painted the spare icon from the atlas, tex is
                    // also assigned to the spare renderer's mainTexture. When the dropped ID
                    // equals m_MainWeapon, the main field is zeroed and the main icon is reset to
                    // the default image loaded from IMAGEPATH.
                    if(m_MainWeapon != KEY) {
                        m_weaponAdd.material.mainTexture = tex;
                    } else {
                        m_MainWeapon = 0;
                        m_weaponMain.material.mainTexture = ResourceLoader.Load(IMAGEPATH, typeof(Texture)) as Texture;
                        m_weaponAdd.material.mainTexture = tex;
                    }
                    CItemBase itemBase;
                    // As in the weapon case, the spare state only changes when the lookup succeeds
                    // and SetSpareWeapon returns true.
                    if(GameData.Instance.ItemMan.TryGetItemByID(KEY, out itemBase)) {
                        if(player.ItemFolder.WearOperate.SetSpareWeapon(itemBase)) {
                            m_AddWeapon = KEY;
                            m_UIID_SecondWeapon = KEY;
                            m_Shankey = false;
                            OnListOperate(true, KEY, false);
                            m_Shankey = true;
                            TimeOutManager.SetTimeOut(Main.Instance.transform, 0.2f, m_UIBT_AddWeapon.transform.GetComponent<UIBistateInteractivePanel>().Reveal);
                            TimeOutManager.SetTimeOut(Main.Instance.transform, 0.7f, m_UIBT_AddWeapon.transform.GetComponent<UIBistateInteractivePanel>().Hide);
                            Logger.Log("((Flysword))Spare weapon id is " + KEY);
                        }
                    }
                }
                break;
            // The dual-blade case matches the weapon case except for the effect removal on a
            // successful main equip.
            case EquipCfgType.EQCHILD_CT_DWEAPON://双刀
                if((m_MedicineObject.transform.position.x <= (m_UIBT_MainWeapon.transform.position.x + 0.6f) && m_MedicineObject.transform.position.x > (m_UIBT_MainWeapon.transform.position.x - 0.6f)
                                      && m_MedicineObject.transform.position.y <= (m_UIBT_MainWeapon.transform.position.y + 0.6f) && m_MedicineObject.transform.position.y > (m_UIBT_MainWeapon.transform.position.y - 0.6f))
                                      || (m_MedicineObject.transform.position.x <= (m_UIBT_Player.transform.position.x + 1.3f) && m_MedicineObject.transform.position.x > (m_UIBT_Player.transform.position.x - 1.3f)
                                       && m_MedicineObject.transform.position.y <= (m_UIBT_Player.transform.position.y + 3.5f) && m_MedicineObject.transform.position.y > (m_UIBT_Player.transform.position.y - 3.5f))) {
                    if((int)(KEY / 10) == 1031000) { GameData.Instance.ScrMan.Exec(35, 3107005); }
                    Weapon(false, KEY, tex);
                    CItemBase itemBase;
                    if(GameData.Instance.ItemMan.TryGetItemByID(KEY, out itemBase)) {
                        if(player.ItemFolder.WearOperate.TakeOn(itemBase)) {
                            m_MainWeapon = KEY;
                            m_UIID_FirstWeapon = KEY;
                            OnListOperate(true, KEY, false);
                            // If an effect is tracked in m_effAIndex, it is removed and the index
                            // is reset to -1 so the same effect is not removed a second time.
                            if(m_effAIndex != -1) {
                                Singleton<GUIEffectManager>.GetInstance().RemoveEffect(m_effAIndex, true);
                                m_effAIndex = -1 ;
                            }
                            TimeOutManager.SetTimeOut(Main.Instance.transform, 0.2f, m_UIBT_MainWeapon.transform.GetComponent<UIBistateInteractivePanel>().Reveal);
                            TimeOutManager.SetTimeOut(Main.Instance.transform, 0.7f, m_UIBT_MainWeapon.transform.GetComponent<UIBistateInteractivePanel>().Hide);
                            Logger.Log("((Mgweapon))Main weapon id is " + KEY);
                        }
                    }
                }
                // The dual-blade spare path is the same as the weapon case's spare path, including
                // the m_Shankey toggle.
                if((m_MedicineObject.transform.position.x <= (m_UIBT_AddWeapon.transform.position.x + 0.6f) && m_MedicineObject.transform.position.x > (m_UIBT_AddWeapon.transform.position.x - 0.6f)
                                      && m_MedicineObject.transform.position.y <= (m_UIBT_AddWeapon.transform.position.y + 0.6f) && m_MedicineObject.transform.position.y > (m_UIBT_AddWeapon.transform.position.y - 0.6f))) {
                    if((int)(KEY / 10) == 1031000) { GameData.Instance.ScrMan.Exec(35, 3107005); }
                    Weapon(true, KEY, tex);
                    CItemBase itemBase;
                    if(GameData.Instance.ItemMan.TryGetItemByID(KEY, out itemBase)) {
                        if(player.ItemFolder.WearOperate.SetSpareWeapon(itemBase)) {
                            m_AddWeapon = KEY;
                            m_UIID_SecondWeapon = KEY;
                            m_Shankey = false;
                            OnListOperate(true, KEY, false);
                            m_Shankey = true;
                            TimeOutManager.SetTimeOut(Main.Instance.transform, 0.2f, m_UIBT_AddWeapon.transform.GetComponent<UIBistateInteractivePanel>().Reveal);
                            TimeOutManager.SetTimeOut(Main.Instance.transform, 0.7f, m_UIBT_AddWeapon.transform.GetComponent<UIBistateInteractivePanel>().Hide);
                            Logger.Log("((Mgweapon))Spare weapon id is " + KEY);
                        }
                    }
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// 武器
    /// </summary>
    /// <param name="main">副武器:true 主武器:false</param>
    /// <param name="id">物品id</param>
    /// <param name="tex">贴图</param>
    public void Weapon(bool main, ulong id, Texture tex) {
        // The player is looked up again here rather than passed in, so Weapon also works when
        // called on its own. It does nothing without a current player.
        Player player = (Player)SceneManager.RoleMan.GetRole(Player.currentPlayerId);
        if(player == null) return;
        CItemBase item;
        // When main is true, the spare icon m_weaponAdd is repainted. When it is false, the main
        // icon m_weaponMain is repainted. Each branch first checks whether the item already
        // occupies the other slot.
        if(main) {
            // If the item matches the tracked main weapon, it is taken off the player, the main
            // field is cleared and its icon reset to the default image before the spare icon is set.
            if(m_MainWeapon != id) {
                // The material is fetched, passed by ref so SetImgInAtlasByEZGUI can modify or
                // replace it, and assigned back so the renderer uses the result. The image ID is
                // id / 10.
                Material mat = m_weaponAdd.renderer.material;
                GameData.Instance.ItemStaticMan.ItemAtlasMan.SetImgInAtlasByEZGUI(id / 10, ref mat);
                m_weaponAdd.renderer.material = mat;
            } else {
                m_MainWeapon = 0;
                m_weaponMain.material.mainTexture = ResourceLoader.Load(IMAGEPATH, typeof(Texture)) as Texture;
                // TakeOff runs only if the ID resolves to an item. The field and icon resets
                // happen either way.
                if(GameData.Instance.ItemMan.TryGetItemByID(id, out item)) {
                    player.ItemFolder.WearOperate.TakeOff(item);
                }
                Material mat = m_weaponAdd.renderer.material;
                GameData.Instance.ItemStaticMan.ItemAtlasMan.SetImgInAtlasByEZGUI(id / 10, ref mat);
                m_weaponAdd.renderer.material = mat;
            }
        } else {
            // The spare ID is re-read from the WEAR_SPAREWEAPON wear slot rather than taken from
            // m_AddWeapon, so this branch compares against what the player actually wears. An
            // empty slot counts as 0.
            if(player.ItemFolder.WearOperate[RoleWearEquipPos.WEAR_SPAREWEAPON] != null) {
                m_AddWeapon = player.ItemFolder.WearOperate[RoleWearEquipPos.WEAR_SPAREWEAPON].ID;
            } else {
                m_AddWeapon = 0;
            }
            // Example: the spare slot holds item 500 and id is 500. m_AddWeapon becomes 500 and
            // matches, so it is zeroed, the spare icon returns to the IMAGEPATH image, the spare
            // slot is cleared, and the main icon gets atlas image 50. With id 600, only the main
            // icon changes.
            if(m_AddWeapon != id) {
                Material mat = m_weaponMain.renderer.material;
                GameData.Instance.ItemStaticMan.ItemAtlasMan.SetImgInAtlasByEZGUI(id / 10, ref mat);
                m_weaponMain.renderer.material = mat;
            } else {
                m_AddWeapon = 0;
                m_weaponAdd.material.mainTexture = ResourceLoader.Load(IMAGEPATH, typeof(Texture)) as Texture;
                // ClearSpareWeapon is called only when the ID resolves to an item, although the
                // clear itself does not take that item.
                if(GameData.Instance.ItemMan.TryGetItemByID(id, out item)) {
                    player.ItemFolder.WearOperate.ClearSpareWeapon();
                }            
                Material mat = m_weaponMain.renderer.material;
                GameData.Instance.ItemStaticMan.ItemAtlasMan.SetImgInAtlasByEZGUI(id / 10, ref mat);
                m_weaponMain.renderer.material = mat;
            }
        }
    }
}
