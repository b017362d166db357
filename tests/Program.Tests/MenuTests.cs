/*
 * Drives the pause menu and the panels it opens the way a player does, with key presses and UI
 * clicks followed by game frames, and checks panel visibility, the game-time pause, item counts,
 * money and attributes. Helpers look up UI objects by path under the object tagged UICam (UIFind,
 * Shown, Text), click a target and step one frame (Click), press a key and step one frame (Key),
 * create items (Give) and set money directly (Money). Each test begins with Start, which starts a
 * three-frame game and closes the pause menu's static state again. Tests that save first point
 * PROGRAM_DATA at a fresh temporary directory.
 */
using UnityEngine;
using Xunit;

namespace Program.Tests
{
    // The pause menu (PlayerUIManager) and the panels it opens, driven from the game's start.
    public class MenuTests
    {
        /// <summary>
        /// Fetched on each use rather than cached, because Game.Start clears the singletons'
        /// instance fields between games and a cached manager would belong to the previous game.
        /// </summary>
        static EZGUIManager UI
        {
            get { return Singleton<EZGUIManager>.GetInstance(); }
        }

        /// <summary>
        /// Returns a pause-menu tab button under EscMain(Clone)/Top/Button, or null when nothing is
        /// at that path; Click asserts that the target is not null.
        /// </summary>
        static GameObject Tab(string name)
        {
            return UIFind("EscMain(Clone)/Top/Button/" + name);
        }

        /// <summary>
        /// One press followed by one frame, so the key has taken effect before the caller's asserts
        /// run.
        /// </summary>
        static void Key(KeyCode key)
        {
            Input.PressKey(key);
            Game.Frames(1);
        }

        // Starts the game; the pause menu's static state is put back to closed, as a fresh game has it.
        static void Start()
        {
            Game.Start(3);
            PlayerUIManager.pauseIsHide = false;
            PlayerUIManager._bDis = false;
            PlayerUIManager._sCurName = string.Empty;
        }

        /// <summary>
        /// Asserts that the target exists and accepted the click, then steps a frame so that
        /// whatever the click set off has run before the test checks.
        /// </summary>
        static void Click(GameObject go)
        {
            Assert.NotNull(go);
            Assert.True(UIClick.Click(go));
            Game.Frames(1);
        }

        [Fact]
        public void EscOpensPauseMenuStopsTimeSwitchesPagesAndCloses()
        {
            Start();
            PlayerUIManager menu = UI.GetGUI<PlayerUIManager>();
            // The menu starts hidden, because Start closed its static state.
            Assert.False(menu.pausePanelInstant.activeSelf);

            Key(KeyCode.Escape);
            Assert.True(menu.pausePanelInstant.activeSelf);
            Assert.True(GameTime.IsPause);
            // The system page counts as shown if either SystemPlane's IsShow flag is set or its
            // clone is active under the UI root.
            Assert.True(UI.GetGUI<SystemPlane>().IsShow || Shown("SystemPanel(Clone)"));
            float stopped = GameTime.time;
            Game.Frames(3);
            // While the game is paused, three more frames must leave GameTime.time exactly where
            // it stopped.
            Assert.Equal(stopped, GameTime.time);

            Click(Tab("Item"));
            // Each tab swaps the GUI in active slot 1: Item puts the equipment page there, and
            // GreenBottle then replaces it and hides EquipPlane's clone.
            Assert.Same(UI.GetGUI("EquipPlane"), UI.GetActiveGUI(1));
            Assert.True(Shown("EquipPlane(Clone)"));
            Click(Tab("GreenBottle"));
            Assert.Same(UI.GetGUI("GreenBottle"), UI.GetActiveGUI(1));
            Assert.False(Shown("EquipPlane(Clone)"));
            Assert.True(Shown("GreenBottle(Clone)"));

            // A second Escape closes the menu and its open page and lifts the pause; two frames
            // later game time has moved past the stopped value.
            Key(KeyCode.Escape);
            Assert.False(menu.pausePanelInstant.activeSelf);
            Assert.False(GameTime.IsPause);
            Assert.False(Shown("GreenBottle(Clone)"));
            Game.Frames(2);
            Assert.True(GameTime.time > stopped);
        }
    
        [Fact]
        public void TalentPageSpendsSoulPointsAndUnlocksTheNextNode()
        {
            Start();
            Player player = Player.Instance;
            AdeptTalent talents = player.m_cAdeptSystem;
            // Node 111 starts unlocked and 112 locked; 121 must still be locked at the end, so one
            // fill opens only the next node.
            Assert.False(talents.GetAdeptData(111).IsLock);
            Assert.True(talents.GetAdeptData(112).IsLock);
            // Adds 1000 soul points so the fill cannot run short; the fill is expected to cost
            // exactly 400 of them.
            player.m_cModAttribute.UpdateAttributeNum(ATTRIBUTE_TYPE.ATT_HunVal, 1000f, true);
            float soul = player.m_cModAttribute.GetAttributeValue(ATTRIBUTE_TYPE.ATT_HunVal);
            // The physical-defence bonus before the fill; unlocking node 112 must raise it by
            // exactly 5.
            float bonus = talents.AddCount.GetValue(ADEPT_ATTRIBUTE.AAT_PHY_DEF);

            Key(KeyCode.K);
            Assert.Same(UI.GetGUI("AdeptTalentPlane"), UI.GetActiveGUI(1));
            GameObject fill = UIFind("AdeptTalentPlanePlus(Clone)/Middle/Qh/ChongNeng");
            Assert.NotNull(fill);
            // The fill button pours while it is held: a press, then frames.
            POINTER_INFO press = new POINTER_INFO();
            // A PRESS event is passed straight to the button's OnInput with no release after it,
            // so the button stays held while the frames run.
            press.evt = POINTER_INFO.INPUT_EVENT.PRESS;
            press.targetObj = fill.GetComponent<UIButton>();
            fill.GetComponent<UIButton>().OnInput(ref press);
            // POUR_STEPS frames for the pour, plus five frames of margin for the unlock to apply.
            Game.Frames(AdeptTalent.POUR_STEPS + 5);

            Assert.False(talents.GetAdeptData(112).IsLock);
            // Example: with 1000 added on top of the starting soul, the balance afterwards is that
            // total minus 400.
            Assert.Equal(soul - 400f, player.m_cModAttribute.GetAttributeValue(ATTRIBUTE_TYPE.ATT_HunVal));
            Assert.Equal(bonus + 5f, talents.AddCount.GetValue(ADEPT_ATTRIBUTE.AAT_PHY_DEF));
            Assert.True(talents.GetAdeptData(121).IsLock);
        }
    
        /// <summary>
        /// Creates one item of the static id in the hero's folder and returns its instance id,
        /// which is the largest id under that static id after creation. The assert expects new
        /// items to get higher ids. When nothing was owned before, before stays 0, so any created
        /// id above 0 passes.
        /// </summary>
        static ulong Give(ulong staticId)
        {
            ulong before = 0;
            System.Collections.Generic.Dictionary<ulong, CItemBase> had;
            if (GameData.Instance.ItemMan.TryGetItemsByID(staticId, out had))
                foreach (ulong id in had.Keys) before = System.Math.Max(before, id);
            Assert.True(GameData.Instance.ItemMan.CreateItem(staticId, 1, ItemOwner.ITO_HEROFOLDER));
            System.Collections.Generic.Dictionary<ulong, CItemBase> now;
            Assert.True(GameData.Instance.ItemMan.TryGetItemsByID(staticId, out now));
            ulong made = 0;
            foreach (ulong id in now.Keys) made = System.Math.Max(made, id);
            Assert.True(made > before);
            return made;
        }

        [Fact]
        public void EquipmentListsOwnedWeaponWearsAndTakesItOffChangingAttack()
        {
            Start();
            Player player = Player.Instance;
            ulong sword = Give(1010001);
            // Attack before wearing; wearing the sword must add exactly 12.
            float atk = player.m_cModAttribute.GetAttributeValue(ATTRIBUTE_TYPE.ATT_PHY_ATK);

            Key(KeyCode.C);
            Assert.Same(UI.GetGUI("EquipPlane"), UI.GetActiveGUI(1));
            // The weapon group's header opens the group's rows.
            GameObject header = UIFind("EquipPlane(Clone)/RightLayer/1_" + sword);
            // On failure the message lists the exceptions the engine host recorded.
            Assert.True(header != null, string.Join("\n", EngineHost.Exceptions));
            Click(header.transform.FindChild("ItemBtn").gameObject);
            GameObject row = GameObject.Find("Child_1_" + sword);
            Assert.NotNull(row);
            Assert.True(row.activeInHierarchy);

            // A click on the row shows its title and text (the pressed row is the ACTIVE one); a double click
            // wears it; a double click on the weapon slot takes it off.
            GameObject rowButton = row.transform.FindChild("ItemBtn").gameObject;
            Click(rowButton);
            Assert.Equal("Iron sword", UIFind("EquipPlane(Clone)/LeftLayer/DescLayer/DescTitle").GetComponent<SpriteText>().Text);
            Assert.Equal("物理攻击:+12", UIFind("EquipPlane(Clone)/LeftLayer/DescLayer/DescFuText").GetComponent<SpriteText>().Text);
            Click(rowButton);
            // After the second click on the row, the weapon slot holds this sword and attack rises
            // by the 12 that the description shows.
            Assert.Equal(sword, player.ItemFolder.WearOperate[RoleWearEquipPos.WEAR_WEAPON].ID);
            Assert.Equal(atk + 12f, player.m_cModAttribute.GetAttributeValue(ATTRIBUTE_TYPE.ATT_PHY_ATK));
            // The row's ItemInstall marker turns on once the item is worn.
            Assert.True(row.transform.FindChild("ItemICO/ItemInstall").gameObject.activeSelf);

            GameObject slot = UIFind("EquipPlane(Clone)/MiddleLayer/First_WU/First");
            Click(slot);
            Click(slot);
            Assert.Null(player.ItemFolder.WearOperate[RoleWearEquipPos.WEAR_WEAPON]);
            // Taking the sword off returns attack to the value read before it was worn.
            Assert.Equal(atk, player.m_cModAttribute.GetAttributeValue(ATTRIBUTE_TYPE.ATT_PHY_ATK));
        }
    
        // The B page lists the props by tab; a pill set into slot A is the E item, which the HUD
        // shows and the E key uses, once a cool-down; a load shows the saved count there again.
        [Fact]
        public void PropBagListsPropsByTabAndTheEKeyUsesThePillSetInSlotA()
        {
            Start();
            Player player = Player.Instance;
            // Expected HUD count is the pills owned at start plus the two given below; Count
            // returns a string, so it is parsed.
            int pills = int.Parse(Count(2010001)) + 2;
            Give(2010001);
            Give(2010001);
            Give(3010001);
            Key(KeyCode.B);
            Assert.True(Shown("PropsPlane/List/2010001"));
            // The bag opens on the tab that lists the pill but not the fang; the Cai tab then
            // lists the fang, and Dan goes back to the pills.
            Assert.False(Shown("PropsPlane/List/3010001"));
            Click(UIFind("PropsPlane/Top/Cai"));
            Assert.Equal("Wolf fang", Text(UIRoot, "PropsPlane/List/3010001/ItemName"));
            Click(UIFind("PropsPlane/Top/Dan"));
            Click(UIFind("PropsPlane/List/2010001"));
            // With the pill row selected, JoyKeyA stores its static id as the E item in the
            // player's grow data.
            Click(UIFind("PropsPlane/JoyKeyA"));
            Assert.Equal(2010001UL, player.m_RoleGrowDatas.E);
            Key(KeyCode.Escape);

            const string slot = "BottomUI(Clone)/Top/Skill&Item/Skill&ItemImage/item1/";
            Assert.Equal(pills.ToString(), Text(UIRoot, slot + "Value"));
            // Saves go under PROGRAM_DATA, which points here at a new temporary directory so that
            // no earlier save can be loaded.
            System.Environment.SetEnvironmentVariable("PROGRAM_DATA", System.IO.Path.Combine(System.IO.Path.GetTempPath(), "program-menu-tests-" + System.Guid.NewGuid().ToString("N")));
            // The save holds the count before any pill is used; the load at the end must bring
            // that count back.
            SaveLoadManager.Save(SaveLoadManager.tagSL.Save_Two);
            // Taking 300 life first leaves room for the pill's full 200 heal to show.
            player.m_cModAttribute.UpdateAttributeNum(ATTRIBUTE_TYPE.ATT_HP, -300f);
            float hp = player.m_cModAttribute.GetAttributeValue(ATTRIBUTE_TYPE.ATT_HP);
            Key(KeyCode.E);
            Assert.Equal(hp + 200f, player.m_cModAttribute.GetAttributeValue(ATTRIBUTE_TYPE.ATT_HP));
            Assert.Equal((pills - 1).ToString(), Text(UIRoot, slot + "Value"));
            // Using a pill starts the cool-down that the HUD shows as 10; a second E during the
            // cool-down uses nothing, so the count stays one down.
            Assert.Equal("10", Text(UIRoot, slot + "cdText"));
            Key(KeyCode.E);
            Assert.Equal((pills - 1).ToString(), Count(2010001));
            // 310 frames, about 10.3 s of game time, outlast the cool-down shown as 10, so the
            // next E uses a second pill.
            Game.Frames(310);
            Key(KeyCode.E);
            Assert.Equal((pills - 2).ToString(), Count(2010001));
            Assert.True(SaveLoadManager.Load(SaveLoadManager.tagSL.Save_Two));
            Game.Frames(2);
            // Loading slot two shows the saved count again, two more than after the second use.
            Assert.Equal(pills.ToString(), Text(UIRoot, slot + "Value"));
        }

        // A help step that leads to the equipment page (its exit type) makes the next Esc open
        // that page with the weapon rows open and the first one highlighted (UI effect 11).
        [Fact]
        public void HelpStepLeadsEscToTheEquipmentPageWithTheWeaponRowHighlighted()
        {
            Start();
            ulong sword = Give(1010001);
            // Script module 44 runs record 1000042; twenty frames let the help step settle before
            // Escape.
            Assert.True(GameData.Instance.ScrMan.Exec(44, 1000042));
            Game.Frames(20);
            Key(KeyCode.Escape);
            Assert.Same(UI.GetGUI("EquipPlane"), UI.GetActiveGUI(1));
            // After Escape follows the help, _help holds the literal string "null", not a null
            // reference.
            Assert.Equal("null", PlayerUIManager._help);
            GameObject row = GameObject.Find("Child_1_" + sword);
            Assert.True(row != null && row.activeInHierarchy);
            // The highlight is found as a child of the row whose name starts with UIGlow(Clone).
            bool glow = false;
            foreach (Transform child in row.transform)
                glow |= child.name.StartsWith("UIGlow(Clone)");
            Assert.True(glow);
        }

        /// <summary>
        /// Reads the player's money attribute. The setter adds the difference from the current
        /// value: for example, setting 500 while holding 320 adds 180.
        /// </summary>
        static float Money
        {
            get { return Player.Instance.m_cModAttribute.GetAttributeValue(ATTRIBUTE_TYPE.ATT_MONEY); }
            set { Player.Instance.m_cModAttribute.UpdateAttributeNum(ATTRIBUTE_TYPE.ATT_MONEY, value - Money, true); }
        }

        // Talks to the Smith (script module 2) and picks the choice in that row: 0 "Trade" (module 4,
        // shop 1), 1 "Craft" (module 5).
        static void SmithChoice(int row)
        {
            // Module SM_NPC_TALK_1 with id 2100002 and argument 1 opens the Smith's talk; the
            // choice is then picked by its row in the talk's list scroll.
            Assert.True(GameData.Instance.ScrMan.Exec(ScriptDataManager.SM_NPC_TALK_1, 2100002, 1));
            Game.Frames(1);
            Click(PanelManager.listScroll.GetItem(row).gameObject);
            // Once the choice is made, the talk's text panel is hidden.
            Assert.False(PanelManager.itemTextGo.activeSelf);
        }

        // Opens shop 1 through the Smith's "Trade" and one of its windows (ShopBuyBtn / ShopSellBtn),
        // then opens the group of the item kind (child type) so that the row of the item shows; returns the row.
        static GameObject OpenShopRow(string window, string plane, int childType, ulong item)
        {
            SmithChoice(0);
            Click(UIFind("ShopPlane(Clone)/" + window));
            Assert.True(Shown(plane + "(Clone)"));
            // Group headers are named by child type alone and item rows by static id. The group
            // has to be opened before its item row becomes active and FindRow can return it.
            GameObject header = FindRow(childType.ToString());
            Assert.True(header != null, string.Join("\n", EngineHost.Exceptions));
            Click(header.transform.FindChild("ItemBtn").gameObject);
            return FindRow(item.ToString());
        }

        /// <summary>
        /// Returns the first active UIListItemContainer with exactly this name. Rows in closed
        /// groups are inactive and skipped, so null means no such row is showing.
        /// </summary>
        static GameObject FindRow(string name)
        {
            foreach (UIListItemContainer c in Object.FindObjectsOfType<UIListItemContainer>())
                if (c.name == name && c.gameObject.activeInHierarchy)
                    return c.gameObject;
            return null;
        }

        static string Count(ulong staticId)
        {
            // The item manager reports counts as strings, so tests parse them or compare them with
            // ToString().
            return GameData.Instance.ItemMan.GetItemCount(staticId);
        }

        [Fact]
        public void ShopBuysForMoneyRefusesWithTooLittleAndSellsBack()
        {
            Start();
            Game.Frames(15);    // the count buttons step once per 0.4 s of game time
            // Money is set, not added: the purchase below starts from exactly 500.
            Money = 500f;
            int owned = int.Parse(Count(1010001));

            GameObject row = OpenShopRow("ShopBuyBtn", "ShopBuyPlane", 1, 1010001);
            Assert.NotNull(row);
            Click(row.transform.FindChild("IncNumIcon").gameObject);
            Assert.Equal("1", row.transform.FindChild("BuyCount").GetComponent<SpriteText>().Text);
            Click(UIFind("ShopBuyPlane(Clone)/ShopMain/YesToBuyBtn"));
            // One sword costs 100 here, taking 500 down to 400.
            Assert.Equal(400f, Money);
            Assert.Equal((owned + 1).ToString(), Count(1010001));

            // Too little money: the purchase is refused, nothing is paid or added.
            Money = 50f;
            // Another 0.5 s passes so the count button can step again.
            Game.Frames(15);
            // The purchase rebuilt the list with its groups closed.
            Click(FindRow("1").transform.FindChild("ItemBtn").gameObject);
            row = FindRow("1010001");
            Click(row.transform.FindChild("IncNumIcon").gameObject);
            Assert.Equal("1", row.transform.FindChild("BuyCount").GetComponent<SpriteText>().Text);
            Click(UIFind("ShopBuyPlane(Clone)/ShopMain/YesToBuyBtn"));
            // 50 is below the 100 price, so money and the owned count stay unchanged and the help
            // plane shows the refusal text.
            Assert.Equal(50f, Money);
            Assert.Equal((owned + 1).ToString(), Count(1010001));
            Assert.Equal("You do not have enough money.", Text(UIRoot, "HelpPlane(Clone)/Back/info/TextF"));

            Click(UIFind("ShopBuyPlane(Clone)/ShopMain/LeaveShopBtn"));
            // After each leave button, 15 frames pass so the page can close before it is checked.
            Game.Frames(15);
            Assert.False(Shown("ShopBuyPlane(Clone)"));
            Click(UIFind("ShopPlane(Clone)/LeaveShopBtn"));
            Game.Frames(15);
            Assert.False(Shown("ShopPlane(Clone)"));

            // Selling it back pays the sell price.
            row = OpenShopRow("ShopSellBtn", "ShopSellPlane", 1, 1010001);
            Assert.NotNull(row);
            Click(row.transform.FindChild("IncNumIcon").gameObject);
            Click(UIFind("ShopSellPlane(Clone)/ShopMain/YesToSellBtn"));
            // Selling one sword from 50 ends at 90, a sell price of 40, and the owned count goes
            // back to its starting value.
            Assert.Equal(90f, Money);
            Assert.Equal(owned.ToString(), Count(1010001));
        }
    
        [Fact]
        public void AchievementsCompleteUpTheirChainCulturesRecordOnceAndTheNotesShowThem()
        {
            Start();
            Handbook book = Player.Instance.SystemHandbook;
            AchievementData achievements = Singleton<AchievementData>.GetInstance();
            AchievementData.AchData parent = achievements.GetAchData(1);

            // A finished child gives its parent one step; a finished achievement takes no more.
            Assert.True(book.AddAchievementProgresss(2, 1));
            Assert.True(achievements.GetAchData(2).Finished);
            Assert.Equal(1, parent.Progress);
            Assert.False(parent.Finished);
            Assert.False(book.AddAchievementProgresss(2, 1));
            Assert.Equal(1, parent.Progress);
            // Adding 9 to achievement 3 leaves its progress at 5, not 9, and finishing it
            // completes parent 1.
            Assert.True(book.AddAchievementProgresss(3, 9));
            Assert.Equal(5, achievements.GetAchData(3).Progress);
            Assert.True(parent.Finished);
            // One frame lets the achievement message plane show the parent's title.
            Game.Frames(1);
            Assert.Contains("First blood", Text(UIRoot, "AchMsgPlane(Clone)/Text"));
            // Finishing an achievement records the cultures that link it (the wolf king links 2
            // and 3, the stone town 1), each once.
            Assert.Equal(new System.Collections.Generic.List<int> { 2, 1 }, book.CultureKnown);
            // Recording a culture that is already known returns false and adds no second entry.
            Assert.False(book.RecordCulture(2));

            // The notes (J, once unlocked) show the achievement page.
            PlayerUIManager menu = UI.GetGUI<PlayerUIManager>();
            // The notes button is added to the menu's enabled buttons if it is missing, so J opens
            // the notes without the usual unlock.
            if (!menu._buttonState.Contains(menu._buttonNotes))
                menu._buttonState.Add(menu._buttonNotes);
            Key(KeyCode.J);
            Assert.Same(UI.GetGUI("SynopsisPlane"), UI.GetActiveGUI(1));
            Click(UIFind("SynopsisPlane/Tab/Achievement"));
            // Turning to another kind and back shows the story list's first entry anew.
            Click(UIFind("AchievementPanel(Clone)/Left/Option/Selection2"));
            Click(UIFind("AchievementPanel(Clone)/Left/Option/Selection1"));
            Assert.Equal("Complete the first trials.", Text(UIRoot, "AchievementPanel(Clone)/Middle/Content/Description/Des"));
            Assert.NotEqual("\u672a\u5b8c\u6210", Text(UIRoot, "AchievementPanel(Clone)/Middle/Content/FinshedText"));
        }
            // The UI root (the object tagged "UICam"), and a path under it.
        static Transform UIRoot
        {
            // Found by tag on each use, so it always belongs to the current game's UI.
            get { return GameObject.FindWithTag("UICam").transform; }
        }

        /// <summary>
        /// Looks up the path under root, asserts that it exists (with the path as the failure
        /// message) and returns its SpriteText's text; an object without a SpriteText ends in a
        /// null reference.
        /// </summary>
        static string Text(Transform root, string path)
        {
            Transform t = root.Find(path);
            Assert.True(t != null, path);
            return t.GetComponent<SpriteText>().Text;
        }

        // Whether the object at that path under the UI root is there and active (GameObject.Find's sense).
        static bool Shown(string path)
        {
            GameObject go = UIFind(path);
            return go != null && go.activeInHierarchy;
        }

        /// <summary>
        /// Transform.Find also matches inactive children, so this returns objects whether or not
        /// they are shown, and null only when nothing is at the path.
        /// </summary>
        static GameObject UIFind(string path)
        {
            Transform t = UIRoot.Find(path);
            return t != null ? t.gameObject : null;
        }

        [Fact]
        public void EnchantingAttachesACrystalToTheWeaponAndDetachesIt()
        {
            Start();
            ulong sword = Give(1010001);
            ulong crystal = Give(4010001);
            ItemWeapon weapon = Player.Instance.ItemFolder.GetFolderItem<ItemWeapon>(sword);
            System.Collections.Generic.Dictionary<ITEM_ADD_ATTRIBUTE, float> adds = weapon.DynamicData.ITEM_ADDATTRIBUTES_MAP;
            // The sword starts at 5 percent physical attack; with the crystal attached it is 15, a
            // rise of 10.
            Assert.Equal(5f, adds[ITEM_ADD_ATTRIBUTE.IAAT_PHYATK_PERCENT]);

            AttachMagicPlane plane = UI.GetGUI<AttachMagicPlane>();
            // The plane is shown and filled for the sword directly, not reached through a menu.
            plane.Show();
            plane.SetListItem(sword);
            GameObject row = UIFind("AttachMagicPlane(Clone)/List/ScrollList/MagicItem(Clone)");
            Assert.NotNull(row);
            // A double tap on the crystal's row attaches it: the weapon holds it, its values rise.
            Click(row.transform.Find("Mask").gameObject);
            Click(row.transform.Find("Mask").gameObject);
            Assert.Equal(crystal, weapon.MagicFigureId);
            Assert.Equal(15f, weapon.DynamicData.ITEM_ADDATTRIBUTES_MAP[ITEM_ADD_ATTRIBUTE.IAAT_PHYATK_PERCENT]);
            Assert.Equal("已装备 ", row.transform.Find("AttachInfo").GetComponent<SpriteText>().Text);

            // The detach button takes it off and the weapon's values go back.
            Click(UIFind("AttachMagicPlane(Clone)/Image/Button"));
            Assert.False(weapon.HasMagicFigure);
            Assert.Equal(5f, weapon.DynamicData.ITEM_ADDATTRIBUTES_MAP[ITEM_ADD_ATTRIBUTE.IAAT_PHYATK_PERCENT]);
            // The crystal stays in the folder with IS_USED false, so it can be attached again.
            Assert.False(Player.Instance.ItemFolder.GetFolderItem<ItemMagicFigure>(crystal).IS_USED);
        }

        [Fact]
        public void EnchantingWithASecondCrystalFreesTheFirst()
        {
            Start();
            ulong sword = Give(1010001);
            ulong first = Give(4010001);
            ulong second = Give(4010001);
            ItemWeapon weapon = Player.Instance.ItemFolder.GetFolderItem<ItemWeapon>(sword);
            AttachMagicPlane plane = UI.GetGUI<AttachMagicPlane>();
            plane.Show();
            plane.SetListItem(sword);
            Transform list = UIFind("AttachMagicPlane(Clone)/List/ScrollList").transform;
            System.Collections.Generic.List<Transform> rows = new System.Collections.Generic.List<Transform>();
            // Passing true to GetComponentsInChildren includes inactive rows; the two crystals
            // share a static id but each gets its own row.
            foreach (Transform t in list.GetComponentsInChildren<Transform>(true))
                if (t.name == "MagicItem(Clone)") rows.Add(t);
            Assert.Equal(2, rows.Count);

            // A double tap on each row in turn: the second crystal takes the first one's place, and
            // the first is free again, so a double tap puts it back.
            Click(rows[0].Find("Mask").gameObject);
            Click(rows[0].Find("Mask").gameObject);
            Assert.Equal(first, weapon.MagicFigureId);
            Click(rows[1].Find("Mask").gameObject);
            Click(rows[1].Find("Mask").gameObject);
            Assert.Equal(second, weapon.MagicFigureId);
            Assert.False(Player.Instance.ItemFolder.GetFolderItem<ItemMagicFigure>(first).IS_USED);
            // The freed first crystal's row shows an empty AttachInfo.
            Assert.Equal(string.Empty, rows[0].Find("AttachInfo").GetComponent<SpriteText>().Text);
            Click(rows[0].Find("Mask").gameObject);
            Click(rows[0].Find("Mask").gameObject);
            Assert.Equal(first, weapon.MagicFigureId);
            // Attaching the first crystal again still gives 15, not 25, so only one crystal's
            // bonus counts at a time.
            Assert.Equal(15f, weapon.DynamicData.ITEM_ADDATTRIBUTES_MAP[ITEM_ADD_ATTRIBUTE.IAAT_PHYATK_PERCENT]);
        }
            [Fact]
        public void BrewingTurnsTwoFangsAndEssenceIntoAPill()
        {
            Start();
            Give(3010001);
            Give(3010001);
            BottleSystem bottle = Player.Instance.m_BottleSystem;
            // The essence gathers with the game's time: one a LINGYE_TIME, here the last second of it.
            bottle.LingyeNum = 0;
            bottle.LeftTime = 1f;
            // 31 frames, about 1.03 s, use up the remaining second and add one essence; the timer
            // then starts over and reads 00:00:59 below.
            Game.Frames(31);
            Assert.Equal(1, bottle.LingyeNum);
            int pills = int.Parse(Count(2010001));
            int fangs = int.Parse(Count(3010001));

            Key(KeyCode.O);
            Assert.Same(UI.GetGUI("GreenBottle"), UI.GetActiveGUI(1));
            Assert.Equal("1", Text(UIRoot, "GreenBottle(Clone)/MiddleLayer/num_lingye"));
            Assert.Equal("00:00:59", Text(UIRoot, "GreenBottle(Clone)/MiddleLayer/time"));
            // The herb page's "beast parts" header opens its rows; a double tap picks the fang.
            Click(UIFind("GreenBottle(Clone)/RightLayer/3_3010001/ItemBtn"));
            GameObject row = UIFind("GreenBottle(Clone)/RightLayer/GB_List/Child_3_3010001");
            Assert.True(row != null && row.activeInHierarchy, string.Join("\n", EngineHost.Exceptions));
            // The fang count shown on the row before brewing, used for the final check.
            int listed = int.Parse(row.transform.Find("ItemCount").GetComponent<SpriteText>().Text);
            Click(row);
            Click(row);
            // The two taps on the fang row set the material count to 2.
            Assert.Equal("2", Text(UIRoot, "GreenBottle(Clone)/MiddleLayer/CaiLiao/Value"));

            Click(UIFind("GreenBottle(Clone)/MiddleLayer/QueDingbutton"));
            // Sixty frames, two seconds, for the brew to finish; it uses two fangs and the one
            // essence and makes one pill.
            Game.Frames(60);
            Assert.Equal((pills + 1).ToString(), Count(2010001));
            Assert.Equal((fangs - 2).ToString(), Count(3010001));
            Assert.Equal(0, bottle.LingyeNum);
            // The fang row follows the stock: its count drops by two, and used up it leaves the list.
            GameObject rest = UIFind("GreenBottle(Clone)/RightLayer/GB_List/Child_3_3010001");
            if (listed > 2)
                Assert.Equal((listed - 2).ToString(), rest.transform.Find("ItemCount").GetComponent<SpriteText>().Text);
            else
                Assert.Null(rest);
        }
            [Fact]
        public void SettingsKeepAChosenTextureLevelAndASlotDoubleTapSaves()
        {
            // PROGRAM_DATA is set before Start, so both the settings file and the saves are
            // written into this fresh directory.
            string dir = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "program-menu-tests-" + System.Guid.NewGuid().ToString("N"));
            System.IO.Directory.CreateDirectory(dir);
            System.Environment.SetEnvironmentVariable("PROGRAM_DATA", dir);
            Start();
            const string res = "SystemPanel(Clone)/Right/system_ResolviOption/";
            Key(KeyCode.Escape);
            Click(UIFind("SystemPanel(Clone)/Left/Resolving"));
            Click(UIFind(res + "Mater"));
            UIScrollList levels = UIFind(res + "MaterialManager/MaterPanel/MaterScrollist").GetComponent<UIScrollList>();
            Assert.Equal(5, levels.Count);
            // Picks the level after the current one, wrapping around: from 4 it picks 0.
            int level = (SystemSetting.masterTexture + 1) % 5;
            Click(levels.GetItem(level).gameObject);
            Click(UIFind(res + "Save"));
            Assert.Equal(level, SystemSetting.masterTexture);
            // The texture limit is 4 minus the level, capped at 3: level 0 or 1 gives 3, level 2
            // gives 2, and level 4 gives 0.
            Assert.Equal(System.Math.Min(3, 4 - level), Texture.masterTextureLimit);
            // The settings file in that directory must contain the line masterTexture= followed by
            // the chosen level.
            Assert.Contains("masterTexture=" + level, System.IO.File.ReadAllLines(System.IO.Path.Combine(dir, SystemSetting.FILE_NAME)));

            // Closed and opened again, the page shows the kept level.
            Key(KeyCode.Escape);
            // The first Escape closes the menu and this one opens it again, so the page is built
            // anew.
            Key(KeyCode.Escape);
            Click(UIFind("SystemPanel(Clone)/Left/Resolving"));
            // The shown label is read before the list opens, then compared with the text of the
            // chosen level's row.
            string shown = UIFind(res + "MaterialManager/showMater").GetComponent<UIButton>().Text;
            Click(UIFind(res + "Mater"));
            Assert.Equal(levels.GetItem(level).Text, shown);

            // A double tap on an empty save slot writes the game there and shows the map's name.
            Click(UIFind("SystemPanel(Clone)/Left/Save"));
            GameObject slot = UIFind("SystemPanel(Clone)/Right/system_SavePlane/ItemChild_Save_1/Item");
            Click(slot);
            Click(slot);
            SaveInfo saved = SDManager.GetSaveInfo(SaveLoadManager.tagSL.Save_One);
            // On failure the message lists the host's recorded exceptions, since the save may have
            // thrown.
            Assert.True(saved != null, string.Join("\n", EngineHost.Exceptions));
            Assert.Equal(saved.MapName, Text(UIRoot, "SystemPanel(Clone)/Right/system_SavePlane/ItemChild_Save_1/MapName"));
            // Slot one's map name appears on both the save page and the load page.
            Assert.Equal(saved.MapName, Text(UIRoot, "SystemPanel(Clone)/Right/system_LoadPlane/ItemChild_Save_1/MapName"));
        }
            [Fact]
        public void ComposePanelOpensWithItsPartsPlacedAndCloses()
        {
            Start();
            ComposePlane compose = UI.GetGUI<ComposePlane>();
            // The panel starts inactive; the Smith's second choice (row 1) opens it.
            Assert.False(UIFind("ComposePlane(Clone)").activeSelf);
            SmithChoice(1);
            GameObject plane = UIFind("ComposePlane(Clone)");
            Assert.True(plane.activeSelf);
            // The panel's UILeftText entry is the same transform as its Left/Text child.
            Assert.Same(plane.transform.Find("Left/Text"), compose.m_UIObjects[ComposePlane.UILeftText]);
            float left = plane.transform.Find("Left").position.x;
            float middle = plane.transform.Find("Middle").position.x;
            // Left, Middle and Right lie in that order along x.
            Assert.True(left < middle && middle < plane.transform.Find("Right").position.x);
            // Only a finished click on the source icon reaches the screen.
            Assert.True(UIClick.Click(UIFind("ComposePlane(Clone)/Middle/bk/up/1/IconMsg")));
            compose.Hide();
            Assert.False(plane.activeSelf);
        }

        // Three body chests (spawn record 8) at one place, opened with F in turn, count 1/3 to 3/3 on
        // the upgrade screen; the third raises the maximum life, its bars blink, and the game runs on.
        [Fact]
        public void ThirdUpgradeItemRaisesMaxLife()
        {
            Start();
            Player player = Player.Instance;
            ModAttribute attributes = player.m_cModAttribute;
            float maxHp = attributes.GetAttributeValue(ATTRIBUTE_TYPE.ATT_MAXHP);
            UpgradePlane upgrade = UI.GetGUI<UpgradePlane>();
            for (int i = 1; i <= 3; i++)
                GameData.Instance.ScrMan.Exec(12, 8);
            // The player stands at (0, 0.1, -6), where F reaches the chests, and two frames pass
            // before the first press.
            player.SetPos(new Vector3(0f, 0.1f, -6f));
            Game.Frames(2);
            for (int i = 1; i <= 3; i++)
            {
                Key(KeyCode.F);
                // 80 frames, about 2.7 s, let the chest's delay run out and the upgrade screen
                // open; the screen pauses game time and shows the count so far.
                Game.Frames(80);
                Assert.True(upgrade.PlaneObject.activeSelf);
                Assert.True(GameTime.IsPause);
                Assert.Contains("已收集 " + i + "/3", upgrade.PlaneObject.transform.Find("Text").GetComponent<SpriteText>().Text);
                // A further 120 frames pass before the next chest is opened.
                Game.Frames(120);
            }
            // After the third chest, JINGJIE_Ti in the grow data is 1.
            Assert.Equal(1, player.m_RoleGrowDatas.JINGJIE_Ti);
            Game.Frames(120);
            Assert.False(upgrade.PlaneObject.activeSelf);
            Assert.False(GameTime.IsPause, string.Join("\n", EngineHost.Exceptions));
            // Maximum life rises by exactly 250 and life is filled to the new maximum.
            Assert.Equal(maxHp + 250f, attributes.GetAttributeValue(ATTRIBUTE_TYPE.ATT_MAXHP));
            Assert.Equal(attributes.GetAttributeValue(ATTRIBUTE_TYPE.ATT_MAXHP), attributes.GetAttributeValue(ATTRIBUTE_TYPE.ATT_HP));
        }
            [Fact]
        public void LootPanelListsTheDropsAndSpaceTakesThemAll()
        {
            Start();
            int pills = int.Parse(Count(2010001));
            int fangs = int.Parse(Count(3010001));
            PickPlane pick = PickPlane.m_Inst;
            // Clear empties any drops left from the start, so the counts below begin from nothing.
            pick.Clear();
            Assert.True(pick.AddData(2010001, 1));
            Assert.True(pick.AddData(2010001, 1));
            Assert.True(pick.AddData(3010001, 1));
            // AddData returns false for 9999999 and the panel gets no row for it.
            Assert.False(pick.AddData(9999999, 1));
            Assert.True(pick.ShowPlane(true));
            Game.Frames(50);
            Assert.True(pick.m_PlaneObject.activeSelf);
            Assert.True(GameTime.IsPause);
            // The two adds of the pill are merged into one row showing x 2; rows are named static
            // id, underscore, item name.
            Assert.Equal("x 2", Text(UIRoot, "PickPlane(Clone)/PICK_LIST/2010001_Healing pill/ItemCount"));
            Assert.True(Shown("PickPlane(Clone)/PICK_LIST/3010001_Wolf fang"));

            // Space takes every drop: the plane closes, time runs again, each count rises by what
            // was listed and the drop map ends empty.
            Key(KeyCode.Space);
            Game.Frames(30);
            Assert.False(pick.m_PlaneObject.activeSelf);
            Assert.False(GameTime.IsPause);
            Assert.Equal((pills + 2).ToString(), Count(2010001));
            Assert.Equal((fangs + 1).ToString(), Count(3010001));
            Assert.Empty(pick.m_mapItemInfo);
        }
        [Fact]
        public void LootRowShowsItsNameAndADoubleTapTakesItAlone()
        {
            Start();
            int pills = int.Parse(Count(2010001));
            int fangs = int.Parse(Count(3010001));
            PickPlane pick = PickPlane.m_Inst;
            pick.Clear();
            pick.AddData(2010001, 2);
            pick.AddData(3010001, 1);
            // With 0f as the second argument to ShowPlane, the rows exist two frames later.
            pick.ShowPlane(true, 0f);
            Game.Frames(2);
            const string row = "PickPlane(Clone)/PICK_LIST/2010001_Healing pill/";
            Assert.Equal("Healing pill", Text(UIRoot, row + "ItemName"));
            Click(UIFind(row + "ItemICO"));
            Click(UIFind(row + "ItemICO"));
            Game.Frames(30);
            Assert.Equal((pills + 2).ToString(), Count(2010001));
            Assert.Equal(fangs.ToString(), Count(3010001));
            Assert.False(Shown(row));
            // Only the pill row goes: 30 frames later both pills are in the folder, the fang is
            // untouched and the panel is still open.
            Assert.True(pick.m_PlaneObject.activeSelf);
        }
        // Two rows taken one after the other, quicker than a row takes to go, both go and the
        // rest stay.
        [Fact]
        public void LootRowsDoubleTappedInQuickSuccessionGoAndTheOthersStay()
        {
            Start();
            PickPlane pick = PickPlane.m_Inst;
            pick.Clear();
            pick.AddData(2010001, 1);
            pick.AddData(3010001, 1);
            pick.AddData(1010001, 1);
            pick.ShowPlane(true, 0f);
            Game.Frames(2);
            const string pill = "PickPlane(Clone)/PICK_LIST/2010001_Healing pill/";
            const string fang = "PickPlane(Clone)/PICK_LIST/3010001_Wolf fang/";
            Click(UIFind(pill + "ItemICO"));
            Click(UIFind(pill + "ItemICO"));
            Click(UIFind(fang + "ItemICO"));
            Click(UIFind(fang + "ItemICO"));
            // Both double taps land within one frame each, before the first row's 30 frames are
            // up; both rows must still go while the sword row stays.
            Game.Frames(30);
            Assert.False(Shown(pill));
            Assert.False(Shown(fang));
            Assert.True(Shown("PickPlane(Clone)/PICK_LIST/1010001_Iron sword"));
        }

            [Fact]
        public void MultiverseSpaceChargesThePriceAndTravelsToTheChosenSpace()
        {
            Start();
            ModMultiverseSpace spaces = Player.Instance.GetModule(MODULE_TYPE.MT_MULTIVERSESPACE) as ModMultiverseSpace;
            MultiverseSpacePlane plane = UI.GetGUI<MultiverseSpacePlane>();
            // The portal opens only once it is unlocked; its dock's script (module 25) unlocks it.
            spaces.DockIsUnlock = false;
            // DockIsUnlock was forced false, so showing the plane must leave the portal hidden
            // until the module 25 script unlocks it.
            plane.Show();
            Assert.False(UIFind("MultiverseSpace(Clone)").activeSelf);
            Assert.True(GameData.Instance.ScrMan.Exec(ScriptDataManager.SM_MULTIVERSE_SPACE, 0));
            Assert.True(spaces.DockIsUnlock);
            Assert.True(UIFind("MultiverseSpace(Clone)").activeSelf);
            Assert.Equal("A quiet valley for practice.", Text(UIRoot, "MultiverseSpace(Clone)/Desc"));
            Assert.Equal("Iron sword", Text(UIRoot, "MultiverseSpace(Clone)/Products/1/Name"));
            // Money is set to 250; the trip below costs 100.
            Money = 250f;

            Click(UIFind("MultiverseSpace(Clone)/Space/1"));
            Click(UIFind("MultiverseSpace(Clone)/Start"));
            // The confirm box is looked up under the message center by its fixed path.
            Transform box = Singleton<MsgBoxs>.GetInstance().MsgCenter.transform.Find("MsgBoxs_1000/MsgBoxPlane(Clone)");
            Assert.NotNull(box);
            Click(box.Find("MsgBoxOK").gameObject);
            Game.Frames(5);
            Assert.Equal(10, SceneManager.scenenInfo.id);
            Assert.Equal(150f, Money);
            // After OK and five frames the scene id is 10, 250 has become 150, and _lastEnter
            // records map0001 as the map that was left.
            Assert.Equal("map0001", spaces._lastEnter.mapID);
            Assert.False(UIFind("MultiverseSpace(Clone)").activeSelf);
            // In the valley (map0010) M opens the big map.
            Key(KeyCode.M);
            // The big map counts as opened when its y is anything other than -1000.
            Assert.NotEqual(-1000f, UIFind("BigMap(Clone)").transform.position.y);
        }

        // A soft space slot that the chapter leaves empty shows nothing; the filled one still shows.
        [Fact]
        public void MultiverseSpaceSlotLeftEmptyShowsNoSpace()
        {
            Start();
            Assert.True(GameData.Instance.ScrMan.Exec(ScriptDataManager.SM_MULTIVERSE_SPACE, 0));
            Click(UIFind("MultiverseSpace(Clone)/Space/2"));
            // Slot 2's description is empty; clicking slot 1 afterwards still fills it.
            Assert.Equal("", Text(UIRoot, "MultiverseSpace(Clone)/Desc"));
            Click(UIFind("MultiverseSpace(Clone)/Space/1"));
            Assert.Equal("A quiet valley for practice.", Text(UIRoot, "MultiverseSpace(Clone)/Desc"));
        }
            [Fact]
        public void BrewingWithNothingPickedShowsTheHelpPageAndAClickClosesIt()
        {
            Start();
            HelpPlane help = UI.GetGUI<HelpPlane>();
            Key(KeyCode.O);
            // Confirming with nothing picked opens the help page with its text and starts the help
            // manager.
            Click(UIFind("GreenBottle(Clone)/MiddleLayer/QueDingbutton"));
            Assert.True(help._helpPlane.activeSelf);
            Assert.Equal("Put an ingredient in the bottle first.", help._helStrF.Text);
            Assert.True(HelpManager._instance.IsRunning);

            // The step waits out its delay before the left button closes it.
            Key(KeyCode.Mouse0);
            Assert.True(HelpManager._instance.IsRunning);
            // 20 frames, about 0.67 s, pass the step's delay, so the next left click ends it.
            Game.Frames(20);
            Key(KeyCode.Mouse0);
            Assert.False(HelpManager._instance.IsRunning);
            // The help entry for an empty mix is marked finished, and the page's Back object is
            // hidden.
            Assert.True(Player.Instance._helpBase.m_HelpGroup[(int)GameDefine_Globe.HELP_INFO_ID.HELP_BOTTLE_MIX_NULL].finished);
            Assert.False(help._helpPlane.transform.Find("Back").gameObject.activeSelf);
        }

        // A new game starts at the first chapter of the chapter table: the notes' Mission tab shows it.
        [Fact]
        public void TheMissionTabOpensOnTheFirstChapter()
        {
            Start();
            Key(KeyCode.Escape);
            // The pause menu is opened and closed before J opens the notes.
            Key(KeyCode.Escape);
            Key(KeyCode.J);
            Click(UIFind("SynopsisPlane/Tab/Mission"));
            Assert.True(Shown("MissionPlane(Clone)/Right/ChapterOne"));
            Assert.False(Shown("MissionPlane(Clone)/Right/ChapterTwo"));
        }

        // A culture recorded after the start is listed when the notes are opened.
        [Fact]
        public void NotesListACultureRecordedAfterTheStart()
        {
            Start();
            Key(KeyCode.Escape);
            Key(KeyCode.Escape);
            // Recording culture 2 after the start returns true, which shows it was not known
            // before.
            Assert.True(Player.Instance.SystemHandbook.RecordCulture(2));
            Key(KeyCode.J);
            Click(UIFind("SynopsisPlane/Tab/Culture"));
            Assert.Equal("The wolf king", Text(UIRoot, "CulturePLane(Clone)/Middle/Content/Title"));
            // The row's button label (its Text child) carries the culture's name.
            Assert.Equal("The wolf king", Text(UIRoot, "CulturePLane(Clone)/Left/ScrollList/ListItem(Clone)/Back/Text"));
        }

        // The settings page of a second game (a new page) wires its own controls when Esc shows it.
        [Fact]
        public void SettingsPageOfANewGameWiresItsControls()
        {
            Start();
            Key(KeyCode.Escape);
            Key(KeyCode.Escape);
            // A second Game.Start within the same test starts a new game, so Escape builds a new
            // settings page.
            Game.Start(3);
            Key(KeyCode.Escape);
            Click(UIFind("SystemPanel(Clone)/Left/Resolving"));
            Assert.True(Shown("SystemPanel(Clone)/Right/system_ResolviOption/Save"));
            // No exception was recorded by the host while the new page wired its controls.
            Assert.Empty(EngineHost.Exceptions);
        }
    }
}
