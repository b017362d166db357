/*
 * Runs a modal panel where the player picks a chapter and then a map slot, sees that map's
 * description and product items, and teleports there after a confirmation box and a money charge.
 * Init loads the prefab, and RegisterControl binds child buttons to message keys so that taps come
 * back through OnChildEZMessage. That method routes each key to OnSelectChapter, OnSelectMapSpace
 * or the Start confirmation. OnSelectChapter stores map ids in the space radio buttons' Data, and
 * OnSelectMapSpace and OnStartTransfer read them back through CurrentSpace. Show and Hide pair up
 * pausing the game, toggling hotkeys and the cursor.
 */
using FantasyTools;
using System;
using System.Collections.Generic;
using UnityEngine;

public class MultiverseSpacePlane : GUIBase
{
    private const string KEY_PREFAB = "EZGUI/MultiverseSpace/MultiverseSpace";

    private const string LOCKIMG = "ItemAtlas/icon/lock";

    private const string START_TRANSFER = "Start";

    private const string PRODUCT_ICON = "Icon";

    private const string PRODUCT_NAME = "Name";

    private const string SPACE_ICON = "Icon";

    private const string SPACE_NAME = "Name";

    /// <summary>
    /// Role id looked up by both module properties; once a module is cached, changing this id no
    /// longer changes which module is used.
    /// </summary>
    public int PlayerID = 1;

    /// <summary>
    /// Id of the open confirmation box, with -1 meaning none; every removal path compares against
    /// -1 before calling RemoveMsgBox.
    /// </summary>
    private int CurrentTransferMsgID = -1;

    private GameObject Plane;

    private Texture2D DefultLock;

    /// <summary>
    /// Chapter id parsed from the tapped chapter key in OnSelectChapter and passed as the chapter
    /// to every module lookup here.
    /// </summary>
    private int CurrentChapterID = 1;

    /// <summary>
    /// Slot last chosen in OnSelectMapSpace; the Start tap and OnStartTransfer read this slot's
    /// button Data as the target map id.
    /// </summary>
    private MultiverseSpacePlane.SPACE_LOCAT CurrentSpace = MultiverseSpacePlane.SPACE_LOCAT.SL_SMAP1;

    /// <summary>
    /// Holds only the chapter buttons "1" to "6"; the close button is registered for input but
    /// never stored here.
    /// </summary>
    private Dictionary<string, UIButton> _ChapterGroups = new Dictionary<string, UIButton>();

    /// <summary>
    /// Keyed SL_SMAP1 to SL_HMAP4; each radio button's Data holds the map id that OnSelectChapter
    /// assigned, or null after a clear.
    /// </summary>
    private Dictionary<MultiverseSpacePlane.SPACE_LOCAT, UIRadioBtn> _SpaceGroups = new Dictionary<MultiverseSpacePlane.SPACE_LOCAT, UIRadioBtn>();

    private Dictionary<MultiverseSpacePlane.PRODUCT_LOCAT, UIButton> _ProductsGroups = new Dictionary<MultiverseSpacePlane.PRODUCT_LOCAT, UIButton>();

    /// <summary>
    /// Index 0 is the close button and indices 1 to 6 are chapter buttons whose keys are also the
    /// chapter ids.
    /// </summary>
    private string[] Chapter_KEYS = new string[] { "Close", "1", "2", "3", "4", "5", "6" };

    private string[] PRODUCT_KEYS = new string[] { "Products/1", "Products/2", "Products/3", "Products/4", "Products/5", "Products/6", "Products/7", "Products/8" };

    /// <summary>
    /// Child paths in slot order: element j becomes the SPACE_LOCAT with value j + 1, so the first
    /// four are soft slots and the last four are hard slots.
    /// </summary>
    private string[] MAPSPACE_KEYS = new string[] { "Space/1", "Space/2", "Space/3", "Space/4", "Space/5", "Space/6", "Space/7", "Space/8" };

    /// <summary>
    /// Texture scale of (1, 1), so SetMapImg shows the whole texture.
    /// </summary>
    private Vector2 defultuv = new Vector2(1f, 1f);

    /// <summary>
    /// Amount granted by the editor-only Test handler.
    /// </summary>
    private float money = 100000f;

    private ModMultiverseSpace _modmultiverse;

    /// <summary>
    /// Resolved lazily from the role; while the role or module is missing, it logs an error on
    /// every access and returns null.
    /// </summary>
    private ModMultiverseSpace _ModMultiverse
    {
        get
        {
            if (this._modmultiverse == null)
            {
                Role role = SceneManager.RoleMan.GetRole(this.PlayerID);
                if (role != null)
                {
                    this._modmultiverse = (role.GetModule(MODULE_TYPE.MT_MULTIVERSESPACE) as ModMultiverseSpace);
                }
                if (this._modmultiverse == null)
                {
                    UnityEngine.Debug.LogError(MODULE_TYPE.MT_MULTIVERSESPACE + " get error !");
                }
            }
            return this._modmultiverse;
        }
    }

    private ModAttribute _modAttribute;

    /// <summary>
    /// Same lazy lookup for the attribute module; OnStartTransfer and Test check for null before
    /// they use money.
    /// </summary>
    private ModAttribute _ModAttribute
    {
        get
        {
            if (this._modAttribute == null)
            {
                Role role = SceneManager.RoleMan.GetRole(this.PlayerID);
                if (role != null)
                {
                    this._modAttribute = (role.GetModule(MODULE_TYPE.MT_ATTRIBUTE) as ModAttribute);
                }
                if (this._modAttribute == null)
                {
                    UnityEngine.Debug.LogError(MODULE_TYPE.MT_ATTRIBUTE + " get error !");
                }
            }
            return this._modAttribute;
        }
    }

    private TempConsoleWindow _console;

    private int chapter;

    /// <summary>
    /// Adds the console component to Plane on first access and sets its title, so Plane must
    /// already exist, which Init guarantees.
    /// </summary>
    public TempConsoleWindow Console
    {
        get
        {
            if (this._console == null)
            {
                if (this.Plane.GetComponent<TempConsoleWindow>() == null)
                {
                    this._console = this.Plane.AddComponent<TempConsoleWindow>();
                }
                if (this._console != null)
                {
                    this._console.SetTitle("修炼空间临时控制台\n(按键+解锁章节, 并获赠灵石)");
                }
            }
            return this._console;
        }
    }

    /// <summary>
    /// Finds each child by path and registers a message under a key, so that its taps reach
    /// OnChildEZMessage with that key. Space buttons are registered under their enum name, such as
    /// "SL_HMAP2", rather than their path, so OnChildEZMessage can parse the name back into a slot.
    /// Product buttons are only stored and get no input delegate.
    /// </summary>
    private void RegisterControl()
    {
        if (this.Plane == null)
        {
            return;
        }
        for (int i = 0; i < this.Chapter_KEYS.Length; i++)
        {
            UIButton chapterBtn = this.Plane.transform.FindChild(this.Chapter_KEYS[i]).GetComponent<UIButton>();
            if (chapterBtn != null)
            {
                EventEZMsg eventEZMsg = base.RegisterChildEZMsg(GUI_TYPE.UICMD_NONE, this.Chapter_KEYS[i]);
                if (eventEZMsg != null)
                {
                    chapterBtn.AddInputDelegate(new EZInputDelegate(eventEZMsg.OnCallBackMethod));
                }
            }
            // When the shared hover clip is not loaded yet, CreatAudio builds it first and the
            // button then receives the same static clip.
            if (EZGUIManager._aButtonThreeOver != null)
            {
                chapterBtn.soundOnOver = EZGUIManager._aButtonThreeOver;
            }
            else
            {
                EZGUIManager.CreatAudio(5021);
                chapterBtn.soundOnOver = EZGUIManager._aButtonThreeOver;
            }
            // Skips index 0, so the close button stays out of the chapter group that
            // SetChapterButtonState toggles.
            if (i > 0)
            {
                this._ChapterGroups.Add(this.Chapter_KEYS[i], chapterBtn);
            }
        }
        for (int j = 0; j < this.MAPSPACE_KEYS.Length; j++)
        {
            // j = 0 gives SL_SMAP1 (1) and j = 4 gives SL_HMAP1 (5).
            MultiverseSpacePlane.SPACE_LOCAT key = (MultiverseSpacePlane.SPACE_LOCAT)(j + 1);
            UIRadioBtn spaceBtn = this.Plane.transform.FindChild(this.MAPSPACE_KEYS[j]).GetComponent<UIRadioBtn>();
            if (spaceBtn != null)
            {
                EventEZMsg eventEZMsg2 = base.RegisterChildEZMsg(GUI_TYPE.UICMD_NONE, key.ToString());
                if (eventEZMsg2 != null)
                {
                    spaceBtn.AddInputDelegate(new EZInputDelegate(eventEZMsg2.OnCallBackMethod));
                }
                this._SpaceGroups.Add(key, spaceBtn);
            }
        }
        for (int k = 0; k < this.PRODUCT_KEYS.Length; k++)
        {
            // k = 0 gives PL_1, matching the order in which OnSelectMapSpace fills products.
            MultiverseSpacePlane.PRODUCT_LOCAT key2 = (MultiverseSpacePlane.PRODUCT_LOCAT)(k + 1);
            UIButton productBtn = this.Plane.transform.FindChild(this.PRODUCT_KEYS[k]).GetComponent<UIButton>();
            if (productBtn != null)
            {
                this._ProductsGroups.Add(key2, productBtn);
            }
        }
        UIButton startBtn = this.Plane.transform.FindChild(MultiverseSpacePlane.START_TRANSFER).GetComponent<UIButton>();
        if (startBtn != null)
        {
            EventEZMsg eventEZMsg3 = base.RegisterChildEZMsg(GUI_TYPE.UICMD_NONE, MultiverseSpacePlane.START_TRANSFER);
            if (eventEZMsg3 != null)
            {
                startBtn.AddInputDelegate(new EZInputDelegate(eventEZMsg3.OnCallBackMethod));
            }
        }
    }

    /// <summary>
    /// Keeps exactly one chapter pressed. It re-enables and resets to NORMAL every disabled chapter
    /// button, then disables the tapped one if it is in the ACTIVE state, so the current chapter
    /// cannot be tapped again. Keys that are not chapter keys return without change.
    /// </summary>
    private void SetChapterButtonState(string key)
    {
        if (!this._ChapterGroups.ContainsKey(key))
        {
            return;
        }
        foreach (UIButton current in this._ChapterGroups.Values)
        {
            if (!current.controlIsEnabled)
            {
                current.controlIsEnabled = true;
                current.SetControlState(UIButton.CONTROL_STATE.NORMAL);
            }
        }
        if (this._ChapterGroups[key].controlState == UIButton.CONTROL_STATE.ACTIVE)
        {
            this._ChapterGroups[key].controlIsEnabled = false;
        }
    }

    /// <summary>
    /// Lays a chapter's entries into slots: soft entries fill SL_SMAP1 upward in list order and
    /// hard entries fill SL_HMAP1 upward. For example, [soft A, hard B, soft C] puts A in SL_SMAP1,
    /// B in SL_HMAP1 (activated, with its title shown) and C in SL_SMAP2. It then selects the first
    /// soft slot.
    /// </summary>
    private void OnSelectChapter(string key)
    {
        if (!this._ChapterGroups.ContainsKey(key) || this._ModMultiverse == null)
        {
            return;
        }
        this.SetChapterButtonState(key);
        EZGUIManager.SetSoundEx(5020, EZGUIManager._aButtonThreeClick);
        // Chapter keys are digit strings, so the chapter id comes from the key itself; for
        // example, "3" gives chapter 3.
        this.CurrentChapterID = Toolset.Get<int>(key);
        // Clearing first drops the previous chapter's Data, names and icons and hides the hard
        // slots, so only the hard slots this chapter uses reappear.
        this.ClearChapterMap();
        List<ModMultiverseSpace.SpaceData> spaceDatas = this._ModMultiverse.GetSpaceDatas(this.CurrentChapterID);
        // Makes the title under SL_HMAP1 activate once per chapter, on the first hard entry.
        bool shownHardTitle = false;
        if (spaceDatas != null && spaceDatas.Count > 0)
        {
            MultiverseSpacePlane.SPACE_LOCAT softSlot = MultiverseSpacePlane.SPACE_LOCAT.SL_SMAP1;
            MultiverseSpacePlane.SPACE_LOCAT hardSlot = MultiverseSpacePlane.SPACE_LOCAT.SL_HMAP1;
            foreach (ModMultiverseSpace.SpaceData current in spaceDatas)
            {
                // curSlot holds the slot written in this pass: the soft slot before its
                // increment, or the hard slot when the entry is hard.
                MultiverseSpacePlane.SPACE_LOCAT curSlot = softSlot;
                // An entry that is neither soft nor hard leaves curSlot on the current soft slot
                // without advancing it, so its name and icon are written there.
                if (current.eType == ModMultiverseSpace.SPACE_TYPE.ST_SOFT)
                {
                    if (this._SpaceGroups.ContainsKey(softSlot))
                    {
                        this._SpaceGroups[softSlot].Data = current.MapID;
                    }
                    softSlot++;
                }
                else if (current.eType == ModMultiverseSpace.SPACE_TYPE.ST_HARD)
                {
                    if (this._SpaceGroups.ContainsKey(hardSlot))
                    {
                        if (!this._SpaceGroups[hardSlot].gameObject.activeSelf)
                        {
                            this._SpaceGroups[hardSlot].gameObject.SetActive(true);
                        }
                        this._SpaceGroups[hardSlot].Data = current.MapID;
                    }
                    curSlot = hardSlot;
                    hardSlot++;
                    if (this._SpaceGroups.ContainsKey(MultiverseSpacePlane.SPACE_LOCAT.SL_HMAP1) && !shownHardTitle)
                    {
                        Transform titleTrans = this._SpaceGroups[MultiverseSpacePlane.SPACE_LOCAT.SL_HMAP1].transform.FindChild("Title");
                        if (titleTrans != null && !titleTrans.gameObject.activeSelf)
                        {
                            titleTrans.gameObject.SetActive(true);
                        }
                        shownHardTitle = true;
                    }
                }
                // Names are written for every entry, whether locked or not.
                Transform nameTrans = this._SpaceGroups[curSlot].transform.FindChild("Name");
                if (nameTrans != null)
                {
                    SpriteText nameText = nameTrans.GetComponent<SpriteText>();
                    if (nameText != null)
                    {
                        nameText.Text = this._ModMultiverse.GetMapName(current.MapID);
                    }
                }
                Transform iconTrans = this._SpaceGroups[curSlot].transform.FindChild("Icon");
                // Only unlocked entries with an image replace the icon; locked ones keep the lock
                // texture that ClearChapterMap applied.
                if (iconTrans != null && current.CheckUnlock() && current.Image != null)
                {
                    if (!this._SpaceGroups[curSlot].gameObject.activeSelf)
                    {
                        this._SpaceGroups[curSlot].gameObject.SetActive(true);
                    }
                    // SetMapImg may replace the material, so the result is written back through
                    // the ref and assigned to sharedMaterial.
                    Material sharedMaterial = iconTrans.renderer.sharedMaterial;
                    this.SetMapImg(current.Image, ref sharedMaterial);
                    iconTrans.renderer.sharedMaterial = sharedMaterial;
                }
            }
        }
        // Selecting SL_SMAP1 after every chapter switch keeps the description and products in step
        // with a selected slot.
        if (this._SpaceGroups.ContainsKey(MultiverseSpacePlane.SPACE_LOCAT.SL_SMAP1))
        {
            this._SpaceGroups[MultiverseSpacePlane.SPACE_LOCAT.SL_SMAP1].Value = true;
        }
        this.OnSelectMapSpace(MultiverseSpacePlane.SPACE_LOCAT.SL_SMAP1.ToString());
        // Any open confirmation box is removed because its target belonged to the previous
        // selection.
        if (this.CurrentTransferMsgID != -1)
        {
            Singleton<MsgBoxs>.GetInstance().RemoveMsgBox(this.CurrentTransferMsgID);
        }
    }

    /// <summary>
    /// The key is an enum name from RegisterControl. Unknown names or unregistered slots return
    /// without change; otherwise it records CurrentSpace, clears the info area and fills the
    /// description and product buttons for the slot's map id.
    /// </summary>
    private void OnSelectMapSpace(string key)
    {
        if (!Enum.IsDefined(typeof(MultiverseSpacePlane.SPACE_LOCAT), key) || this._ModMultiverse == null)
        {
            return;
        }
        // Enum.Parse returns a boxed enum, so it is cast through int back to SPACE_LOCAT.
        MultiverseSpacePlane.SPACE_LOCAT slot = (MultiverseSpacePlane.SPACE_LOCAT)((int)Enum.Parse(typeof(MultiverseSpacePlane.SPACE_LOCAT), key));
        if (!this._SpaceGroups.ContainsKey(slot))
        {
            return;
        }
        this.CurrentSpace = slot;
        // Clearing happens before the Data check, so an empty slot leaves a blank description and
        // hidden products.
        this.ClearMapSpaceInfo();
        // Unboxes the map id OnSelectChapter stored; a slot with no Data assigned shows nothing.
        if (this._SpaceGroups[slot].Data == null)
        {
            return;
        }
        int mapId = (int)this._SpaceGroups[slot].Data;
        string desc = this._ModMultiverse.GetDesc(this.CurrentChapterID, mapId);
        Transform descTrans = this.Plane.transform.FindChild("Desc");
        if (descTrans != null)
        {
            SpriteText descText = descTrans.GetComponent<SpriteText>();
            if (descText != null)
            {
                descText.Text = desc;
            }
        }
        // Products fill PL_1 upward. productSlot advances even when the item lookup fails, so
        // positions follow list indexes; for example, [known, unknown, known] shows PL_1 and PL_3
        // and leaves PL_2 hidden.
        List<ulong> products = this._ModMultiverse.GetProducts(this.CurrentChapterID, mapId);
        MultiverseSpacePlane.PRODUCT_LOCAT productSlot = MultiverseSpacePlane.PRODUCT_LOCAT.PL_1;
        for (int i = 0; i < products.Count; i++)
        {
            ItemPropertyConfig itemPropertyConfig = null;
            if (GameData.Instance.ItemStaticMan.TryGetItemInfoByID(products[i], out itemPropertyConfig))
            {
                if (!this._ProductsGroups[productSlot].gameObject.activeSelf)
                {
                    this._ProductsGroups[productSlot].gameObject.SetActive(true);
                }
                Transform nameTrans = this._ProductsGroups[productSlot].transform.FindChild("Name");
                if (nameTrans != null)
                {
                    SpriteText nameText = nameTrans.GetComponent<SpriteText>();
                    if (nameText != null)
                    {
                        nameText.Text = itemPropertyConfig.ITEM_NAME;
                    }
                }
                Transform iconTrans = this._ProductsGroups[productSlot].transform.FindChild("Icon");
                if (iconTrans != null)
                {
                    // renderer.material gives this renderer its own material instance, unlike the
                    // map icons, which go through sharedMaterial.
                    Material material = iconTrans.renderer.material;
                    GameData.Instance.ItemStaticMan.ItemAtlasMan.SetImgInAtlasByEZGUI(itemPropertyConfig.ITEM_STATIC_ID, ref material);
                    iconTrans.renderer.material = material;
                }
            }
            productSlot++;
        }
        if (this.CurrentTransferMsgID != -1)
        {
            Singleton<MsgBoxs>.GetInstance().RemoveMsgBox(this.CurrentTransferMsgID);
        }
    }

    /// <summary>
    /// Callback of the confirmation box; a ret other than 1 only logs a message. In order, it
    /// refuses when the target is the current scene, when the attribute module is missing or when
    /// money is below the price. Only after these checks does it deduct the price, record where the
    /// player stands, switch scene info, load the level and hide the panel. It returns 1 on every
    /// path.
    /// </summary>
    public int OnStartTransfer(int id, int ret, GameObject taget)
    {
        if (ret != 1)
        {
            this.Console.Put(new object[] { "哦, 你点错了啊!...\n" });
            return 1;
        }
        this.Console.Put(new object[] { "修炼空间准备传送...\n" });
        // Falls back to -1 when the selected slot has no map id.
        int mapId = (int)((this._SpaceGroups[this.CurrentSpace].Data != null) ? this._SpaceGroups[this.CurrentSpace].Data : -1);
        if (SceneManager.scenenInfo.id == mapId)
        {
            this.Console.Put(new object[] { "目标场景即是当前场景,拒绝传送!\n" });
            return 1;
        }
        if (this._ModAttribute == null)
        {
            this.Console.Put(new object[] { "无法获取玩家信息,拒绝传送!\n" });
            return 1;
        }
        float attributeValue = this._ModAttribute.GetAttributeValue(ATTRIBUTE_TYPE.ATT_MONEY);
        ModMultiverseSpace.SpaceData spaceData = this._ModMultiverse.GetSpaceData(this.CurrentChapterID, mapId);
        // For example, with 500 money and a price of 800, the transfer is refused and nothing is
        // deducted.
        if (attributeValue < spaceData.Price)
        {
            this.Console.Put(new object[] { "玩家灵石不足,拒绝传送!\n" });
            return 1;
        }
        this._ModAttribute.UpdateAttributeNum(ATTRIBUTE_TYPE.ATT_MONEY, -spaceData.Price, true);
        this.Console.Put(new object[]
        {
            string.Concat(new object[]
            {
                "修炼系统提醒您, 付费 ",
                spaceData.Price,
                " 灵石 成功!  您的账户余额: ",
                this._ModAttribute.GetAttributeValue(ATTRIBUTE_TYPE.ATT_MONEY),
                " 灵石. 准备传送...\n"
            })
        });
        SceneInfo sceneInfo = GameData.Instance.cacheData.getSceneInfo(mapId);
        SceneManager.currentTeleport = null;
        // Recorded before scenenInfo is replaced, so _lastEnter holds the name and position of the
        // scene being left, plus the rotation's y component.
        this._ModMultiverse._lastEnter.SetData(SceneManager.scenenInfo.name, Player.Instance.GetTrans().position.x, Player.Instance.GetTrans().position.y, Player.Instance.GetTrans().position.z, Player.Instance.GetTrans().rotation.y);
        UnityEngine.Debug.Log(Player.Instance.m_cModCamera.cameraControl.transform.rotation.y);
        // Scene info is switched before LoadLevel, so the new scene's info is current when the
        // load runs.
        SceneManager.scenenInfo = sceneInfo;
        // Re-enables the hotkeys that Show disabled; Hide at the end sets them again, restores
        // game time and hides the cursor.
        KeyManager.hotKeyEnabled = true;
        this.Console.Put(new object[] { sceneInfo.mapName + " 准备传送, 修炼空间窗口将自动关闭....\n" });
        SceneManager.LoadLevel(sceneInfo.name, true, true, false);
        this.Console.Put(new object[] { sceneInfo.mapName + " 已到达,欢迎再次光临!\n" });
        GameData.Instance.ScrMan.Exec(44, 1000026);
        this.Hide();
        return 1;
    }

    /// <summary>
    /// Resets every slot: deselects it, nulls its Data, blanks its name and puts the lock texture
    /// on its icon. It hides the title under SL_HMAP1 and deactivates the slots with value 5 or
    /// more (the hard ones), while soft slots stay visible showing the lock.
    /// </summary>
    private void ClearChapterMap()
    {
        foreach (KeyValuePair<MultiverseSpacePlane.SPACE_LOCAT, UIRadioBtn> current in this._SpaceGroups)
        {
            UIRadioBtn value = current.Value;
            value.Value = false;
            value.Data = null;
            Transform nameTrans = value.transform.FindChild("Name");
            if (nameTrans != null)
            {
                SpriteText nameText = nameTrans.GetComponent<SpriteText>();
                if (nameText != null)
                {
                    nameText.Text = string.Empty;
                }
            }
            Transform iconTrans = value.transform.FindChild("Icon");
            if (iconTrans != null)
            {
                Material sharedMaterial = iconTrans.renderer.sharedMaterial;
                // If DefultLock failed to load, SetMapImg returns false and the icon keeps its
                // current material.
                this.SetMapImg(this.DefultLock, ref sharedMaterial);
                iconTrans.renderer.sharedMaterial = sharedMaterial;
            }
            if (current.Key == MultiverseSpacePlane.SPACE_LOCAT.SL_HMAP1)
            {
                Transform titleTrans = value.transform.FindChild("Title");
                if (titleTrans != null && titleTrans.gameObject.activeSelf)
                {
                    titleTrans.gameObject.SetActive(false);
                }
            }
            if ((int)current.Key >= 5 && value.gameObject.activeSelf)
            {
                value.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Blanks the description and every product name and hides the product buttons; icons are left
    /// as they are, because OnSelectMapSpace rewrites the icon of each button it shows again.
    /// </summary>
    private void ClearMapSpaceInfo()
    {
        Transform descTrans = this.Plane.transform.FindChild("Desc");
        if (descTrans != null)
        {
            SpriteText descText = descTrans.GetComponent<SpriteText>();
            if (descText != null)
            {
                descText.Text = string.Empty;
            }
        }
        foreach (UIButton current in this._ProductsGroups.Values)
        {
            Transform nameTrans = current.transform.FindChild("Name");
            if (nameTrans != null)
            {
                SpriteText nameText = nameTrans.GetComponent<SpriteText>();
                if (nameText != null)
                {
                    nameText.Text = string.Empty;
                }
            }
            if (current.gameObject.activeSelf)
            {
                current.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Builds a new vertex-colored sprite material showing all of tex, with offset 0 and scale 1.
    /// Texture "map3" yields material "IMG_map3_MAT". The "IMG_" prefix marks materials made here,
    /// so the next call destroys only those and leaves the prefab's own materials alone. A null
    /// texture returns false and leaves mat unchanged.
    /// </summary>
    public bool SetMapImg(Texture2D tex, ref Material mat)
    {
        if (tex == null)
        {
            return false;
        }
        if (mat != null && mat.name.StartsWith("IMG_", StringComparison.Ordinal))
        {
            UnityEngine.Object.Destroy(mat);
        }
        mat = new Material(this.GetEZSharder());
        mat.name = "IMG_" + tex.name + "_MAT";
        mat.mainTexture = tex;
        mat.SetTextureOffset("_MainTex", Vector2.zero);
        mat.SetTextureScale("_MainTex", this.defultuv);
        mat.shader = this.GetEZSharder();
        return true;
    }

    /// <summary>
    /// Shader.Find looks the shader up by name at runtime, so that shader has to be present in the
    /// build.
    /// </summary>
    private Shader GetEZSharder()
    {
        return Shader.Find("Sprite/Vertex Colored");
    }

    /// <summary>
    /// True only when the current scene's id is a map of CurrentChapterID, so a map of another
    /// chapter reports false.
    /// </summary>
    public bool IsMultiverseSpace()
    {
        return this._ModMultiverse.GetSpaceData(this.CurrentChapterID, SceneManager.scenenInfo.id) != null;
    }

    /// <summary>
    /// Looks up the products of the current scene within the current chapter, keeping list order
    /// and dropping ids with no item info.
    /// </summary>
    public List<ItemPropertyConfig> GetCurrentProducts()
    {
        List<ulong> products = this._ModMultiverse.GetProducts(this.CurrentChapterID, SceneManager.scenenInfo.id);
        List<ItemPropertyConfig> list = new List<ItemPropertyConfig>();
        for (int i = 0; i < products.Count; i++)
        {
            ItemPropertyConfig item = null;
            if (GameData.Instance.ItemStaticMan.TryGetItemInfoByID(products[i], out item))
            {
                list.Add(item);
            }
        }
        return list;
    }

    /// <summary>
    /// Runs once and returns false when already initialised. Plane first holds the loaded asset and
    /// then the instantiated copy, which is parented, wired up and hidden before it is registered
    /// as a menu.
    /// </summary>
    public override bool Init()
    {
        if (base.IsInited)
        {
            return false;
        }
        this.Plane = (ResourceLoader.Load("EZGUI/MultiverseSpace/MultiverseSpace", typeof(GameObject)) as GameObject);
        this.Plane = (UnityEngine.Object.Instantiate(this.Plane) as GameObject);
        this.DefultLock = (ResourceLoader.Load("ItemAtlas/icon/lock", typeof(Texture2D)) as Texture2D);
        this.SetParentEx(this.Plane);
        this.RegisterControl();
        this.Hide();
        base.MenuGUI("MultiverseSpacePlane", this.Plane);
        return true;
    }

    /// <summary>
    /// Opens only when the dock is unlocked and the plane exists and is not already visible. It
    /// marks the UI as open, disables hotkeys, pauses the game, shows the cursor, reveals the panel
    /// at a fixed position and selects chapter "1".
    /// </summary>
    public override void Show()
    {
        if (!this._ModMultiverse.DockIsUnlock)
        {
            return;
        }
        if (this.Plane == null)
        {
            return;
        }
        if (this.Plane.activeSelf)
        {
            return;
        }
        PlayerUIManager._bIsUI = true;
        KeyManager.hotKeyEnabled = false;
        GameTime.PauseGame();
        MouseManager.ShowCursor(true);
        if (!this.Plane.activeSelf)
        {
            this.Plane.SetActive(true);
            this.Plane.transform.GetComponent<UIBistateInteractivePanel>().Reveal();
        }
        if (!this.Console.enabled)
        {
            this.Console.enabled = true;
        }
        this.Plane.transform.position = new Vector3(0f, 123.8469f, 30f);
        // Setting chapter "1" to ACTIVE before OnSelectChapter lets SetChapterButtonState disable
        // it as the selected chapter.
        if (this._ChapterGroups[this.Chapter_KEYS[1]].controlState != UIButton.CONTROL_STATE.ACTIVE)
        {
            this._ChapterGroups[this.Chapter_KEYS[1]].SetControlState(UIButton.CONTROL_STATE.ACTIVE);
        }
        this.OnSelectChapter(this.Chapter_KEYS[1]);
        GameData.Instance.ScrMan.Exec(44, 1000026);
        // Which of two scripts runs depends on whether help entry 1001020 exists and is finished.
        if (Player.Instance._helpBase.m_HelpGroup.ContainsKey(1001020) && Player.Instance._helpBase.m_HelpGroup[1001020].finished)
        {
            GameData.Instance.ScrMan.Exec(44, 1001021);
            return;
        }
        GameData.Instance.ScrMan.Exec(44, 1001020);
    }

    /// <summary>
    /// Returns early when the plane is already inactive, so game time, hotkeys and the cursor are
    /// not restored twice; otherwise it undoes what Show set.
    /// </summary>
    public override void Hide()
    {
        if (this.Plane != null && !this.Plane.activeSelf)
        {
            return;
        }
        PlayerUIManager._bIsUI = false;
        this.Plane.SetActive(false);
        if (this.CurrentTransferMsgID != -1)
        {
            Singleton<MsgBoxs>.GetInstance().RemoveMsgBox(this.CurrentTransferMsgID);
        }
        GameTime.ReturnGame();
        KeyManager.hotKeyEnabled = true;
        MouseManager.ShowCursor(false);
    }

    /// <summary>
    /// Only TAP events are routed, and they return the base result; every other event returns 1.
    /// The close key plays the panel's hide animation and calls Hide 0.4 seconds later.
    /// </summary>
    public override int OnChildEZMessage(GUI_TYPE type, string strChildKey, POINTER_INFO pt)
    {
        if (strChildKey != null)
        {
            if (pt.evt == POINTER_INFO.INPUT_EVENT.TAP)
            {
                bool unhandled = true;
                if (strChildKey == this.Chapter_KEYS[0])
                {
                    this.Plane.transform.GetComponent<UIBistateInteractivePanel>().Hide();
                    TimeOutManager.SetTimeOut(Main.Instance.transform, 0.4f, new Callback(this.Hide));
                    unhandled = false;
                }
                if (unhandled)
                {
                    for (int i = 1; i < this.Chapter_KEYS.Length; i++)
                    {
                        if (strChildKey == this.Chapter_KEYS[i])
                        {
                            this.OnSelectChapter(strChildKey);
                            unhandled = false;
                            break;
                        }
                    }
                }
                // Keys are tested in order: close, chapters, spaces, Start. Each match clears unhandled
                // so no later branch also handles the tap.
                if (unhandled && Enum.IsDefined(typeof(MultiverseSpacePlane.SPACE_LOCAT), strChildKey))
                {
                    this.OnSelectMapSpace(strChildKey);
                    unhandled = false;
                }
                // The Start tap first removes any old box, then opens a confirmation only when the
                // selected slot's map has space data and is unlocked. The box id is 100 times the
                // map id, so map 12 gives 1200.
                if (unhandled && strChildKey == MultiverseSpacePlane.START_TRANSFER && this._ModMultiverse != null)
                {
                    if (this.CurrentTransferMsgID != -1)
                    {
                        Singleton<MsgBoxs>.GetInstance().RemoveMsgBox(this.CurrentTransferMsgID);
                    }
                    int mapId = (int)((this._SpaceGroups[this.CurrentSpace].Data != null) ? this._SpaceGroups[this.CurrentSpace].Data : -1);
                    ModMultiverseSpace.SpaceData spaceData = this._ModMultiverse.GetSpaceData(this.CurrentChapterID, mapId);
                    if (spaceData != null && spaceData.CheckUnlock())
                    {
                        string typeName = (spaceData.eType == ModMultiverseSpace.SPACE_TYPE.ST_SOFT) ? "轻质芥子空间" : "重质芥子空间";
                        string mapName = this._ModMultiverse.GetMapName(mapId);
                        // The stored id lets later chapter or slot changes and Hide remove this
                        // box.
                        this.CurrentTransferMsgID = Singleton<MsgBoxs>.GetInstance().MessageBox(100 * mapId, "确认传送：" + mapName + "?", Vector3.zero, new MsgBoxs.MsgBoxCallFunction(this.OnStartTransfer));
                    }
                }
                return base.OnChildEZMessage(type, strChildKey, pt);
            }
            return 1;
        }
        return 1;
    }

    /// <summary>
    /// Registers the GUI; in the editor only, Z opens the panel and keypad plus runs Test.
    /// </summary>
    private void Awake()
    {
        this.RegisterGUI();
        if (Application.isEditor)
        {
            KeyManager.addUIKey(KeyCode.Z, new Callback(this.Show));
            KeyManager.addUIKey(KeyCode.KeypadPlus, new Callback(this.Test));
        }
    }

    /// <summary>
    /// Asks the module to unlock the next chapter, reporting success when it returns 0, and grants
    /// money when the attribute module is available.
    /// </summary>
    private void Test()
    {
        if (this._ModMultiverse.ApplyUnlockNext() == 0)
        {
            this.Console.Put(new object[] { "解锁成功!" });
        }
        if (this._ModAttribute != null)
        {
            this._ModAttribute.UpdateAttributeNum(ATTRIBUTE_TYPE.ATT_MONEY, this.money, true);
            this.Console.Put(new object[] { "赠送灵石 " + this.money + " !" });
        }
    }

    private void Update()
    {
    }

    /// <summary>
    /// Starts at 1, so RegisterControl's k + 1 maps product index 0 to PL_1.
    /// </summary>
    public enum PRODUCT_LOCAT
    {
        PL_1 = 1,
        PL_2,
        PL_3,
        PL_4,
        PL_5,
        PL_6,
        PL_7,
        PL_8
    }

    /// <summary>
    /// Values 1 to 4 are soft slots and 5 to 8 are hard slots; ClearChapterMap relies on 5 or more
    /// meaning hard, and the names double as the buttons' message keys.
    /// </summary>
    public enum SPACE_LOCAT
    {
        SL_SMAP1 = 1,
        SL_SMAP2,
        SL_SMAP3,
        SL_SMAP4,
        SL_HMAP1,
        SL_HMAP2,
        SL_HMAP3,
        SL_HMAP4
    }
}
