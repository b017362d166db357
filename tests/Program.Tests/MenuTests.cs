using UnityEngine;
using Xunit;

namespace Program.Tests
{
    // The pause menu (PlayerUIManager) and the panels it opens, driven from the game's start.
    public class MenuTests
    {
        static EZGUIManager UI
        {
            get { return Singleton<EZGUIManager>.GetInstance(); }
        }

        static GameObject Tab(string name)
        {
            return GameObject.Find("UICam/EscMain(Clone)/Top/Button/" + name);
        }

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
            Assert.False(menu.pausePanelInstant.activeSelf);

            Key(KeyCode.Escape);
            Assert.True(menu.pausePanelInstant.activeSelf);
            Assert.True(GameTime.IsPause);
            Assert.True(UI.GetGUI<SystemPlane>().IsShow || GameObject.Find("UICam/SystemPanel(Clone)") != null);
            float stopped = GameTime.time;
            Game.Frames(3);
            Assert.Equal(stopped, GameTime.time);

            Click(Tab("Item"));
            Assert.Same(UI.GetGUI("EquipPlane"), UI.GetActiveGUI(1));
            Assert.NotNull(GameObject.Find("UICam/EquipPlane(Clone)"));
            Click(Tab("GreenBottle"));
            Assert.Same(UI.GetGUI("GreenBottle"), UI.GetActiveGUI(1));
            Assert.Null(GameObject.Find("UICam/EquipPlane(Clone)"));
            Assert.NotNull(GameObject.Find("UICam/GreenBottle(Clone)"));

            Key(KeyCode.Escape);
            Assert.False(menu.pausePanelInstant.activeSelf);
            Assert.False(GameTime.IsPause);
            Assert.Null(GameObject.Find("UICam/GreenBottle(Clone)"));
            Game.Frames(2);
            Assert.True(GameTime.time > stopped);
        }
    
        [Fact]
        public void TalentPageSpendsSoulPointsAndUnlocksTheNextNode()
        {
            Start();
            Player player = Player.Instance;
            AdeptTalent talents = player.m_cAdeptSystem;
            Assert.False(talents.GetAdeptData(111).IsLock);
            Assert.True(talents.GetAdeptData(112).IsLock);
            player.m_cModAttribute.UpdateAttributeNum(ATTRIBUTE_TYPE.ATT_HunVal, 1000f, true);
            float soul = player.m_cModAttribute.GetAttributeValue(ATTRIBUTE_TYPE.ATT_HunVal);
            float bonus = talents.AddCount.GetValue(ADEPT_ATTRIBUTE.AAT_PHY_DEF);

            Key(KeyCode.K);
            Assert.Same(UI.GetGUI("AdeptTalentPlane"), UI.GetActiveGUI(1));
            GameObject fill = GameObject.Find("UICam/AdeptTalentPlanePlus(Clone)/Middle/Qh/ChongNeng");
            Assert.NotNull(fill);
            // The fill button pours while it is held: a press, then frames.
            POINTER_INFO press = new POINTER_INFO();
            press.evt = POINTER_INFO.INPUT_EVENT.PRESS;
            press.targetObj = fill.GetComponent<UIButton>();
            fill.GetComponent<UIButton>().OnInput(ref press);
            Game.Frames(AdeptTalent.POUR_STEPS + 5);

            Assert.False(talents.GetAdeptData(112).IsLock);
            Assert.Equal(soul - 400f, player.m_cModAttribute.GetAttributeValue(ATTRIBUTE_TYPE.ATT_HunVal));
            Assert.Equal(bonus + 5f, talents.AddCount.GetValue(ADEPT_ATTRIBUTE.AAT_PHY_DEF));
            Assert.True(talents.GetAdeptData(121).IsLock);
        }
    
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
            float atk = player.m_cModAttribute.GetAttributeValue(ATTRIBUTE_TYPE.ATT_PHY_ATK);

            Key(KeyCode.C);
            Assert.Same(UI.GetGUI("EquipPlane"), UI.GetActiveGUI(1));
            // The weapon group's header opens the group's rows.
            GameObject header = GameObject.Find("UICam/EquipPlane(Clone)/RightLayer/1_" + sword);
            Assert.True(header != null, string.Join("\n", EngineHost.Exceptions));
            Click(header.transform.FindChild("ItemBtn").gameObject);
            GameObject row = GameObject.Find("Child_1_" + sword);
            Assert.NotNull(row);
            Assert.True(row.activeInHierarchy);

            // A double click on the row wears it; a double click on the weapon slot takes it off.
            GameObject rowButton = row.transform.FindChild("ItemBtn").gameObject;
            Click(rowButton);
            Click(rowButton);
            Assert.Equal(sword, player.ItemFolder.WearOperate[RoleWearEquipPos.WEAR_WEAPON].ID);
            Assert.Equal(atk + 12f, player.m_cModAttribute.GetAttributeValue(ATTRIBUTE_TYPE.ATT_PHY_ATK));
            Assert.True(row.transform.FindChild("ItemICO/ItemInstall").gameObject.activeSelf);

            GameObject slot = GameObject.Find("UICam/EquipPlane(Clone)/MiddleLayer/First_WU/First");
            Click(slot);
            Click(slot);
            Assert.Null(player.ItemFolder.WearOperate[RoleWearEquipPos.WEAR_WEAPON]);
            Assert.Equal(atk, player.m_cModAttribute.GetAttributeValue(ATTRIBUTE_TYPE.ATT_PHY_ATK));
        }
    
        static float Money
        {
            get { return Player.Instance.m_cModAttribute.GetAttributeValue(ATTRIBUTE_TYPE.ATT_MONEY); }
            set { Player.Instance.m_cModAttribute.UpdateAttributeNum(ATTRIBUTE_TYPE.ATT_MONEY, value - Money, true); }
        }

        // Opens shop 1 and one of its windows (ShopBuyBtn / ShopSellBtn), then opens the group of the
        // item kind (child type) so that the row of the item shows; returns the row.
        static GameObject OpenShopRow(string window, string plane, int childType, ulong item)
        {
            ShopProp shop = GameData.Instance.ShopMan.GetShop(1);
            shop.OpenShopService();
            UI.GetGUI<ShopPlane>().ShowPlane(shop);
            Game.Frames(1);
            Click(GameObject.Find("UICam/ShopPlane(Clone)/" + window));
            Assert.NotNull(GameObject.Find("UICam/" + plane + "(Clone)"));
            GameObject header = FindRow(childType.ToString());
            Assert.True(header != null, string.Join("\n", EngineHost.Exceptions));
            Click(header.transform.FindChild("ItemBtn").gameObject);
            return FindRow(item.ToString());
        }

        static GameObject FindRow(string name)
        {
            foreach (UIListItemContainer c in Object.FindObjectsOfType<UIListItemContainer>())
                if (c.name == name && c.gameObject.activeInHierarchy)
                    return c.gameObject;
            return null;
        }

        static string Count(ulong staticId)
        {
            return GameData.Instance.ItemMan.GetItemCount(staticId);
        }

        [Fact]
        public void ShopBuysForMoneyRefusesWithTooLittleAndSellsBack()
        {
            Start();
            Game.Frames(15);    // the count buttons step once per 0.4 s of game time
            Money = 500f;
            int owned = int.Parse(Count(1010001));

            GameObject row = OpenShopRow("ShopBuyBtn", "ShopBuyPlane", 1, 1010001);
            Assert.NotNull(row);
            Click(row.transform.FindChild("IncNumIcon").gameObject);
            Assert.Equal("1", row.transform.FindChild("BuyCount").GetComponent<SpriteText>().Text);
            Click(GameObject.Find("UICam/ShopBuyPlane(Clone)/ShopMain/YesToBuyBtn"));
            Assert.Equal(400f, Money);
            Assert.Equal((owned + 1).ToString(), Count(1010001));

            // Too little money: the purchase is refused, nothing is paid or added.
            Money = 50f;
            Game.Frames(15);
            // The purchase rebuilt the list with its groups closed.
            Click(FindRow("1").transform.FindChild("ItemBtn").gameObject);
            row = FindRow("1010001");
            Click(row.transform.FindChild("IncNumIcon").gameObject);
            Assert.Equal("1", row.transform.FindChild("BuyCount").GetComponent<SpriteText>().Text);
            Click(GameObject.Find("UICam/ShopBuyPlane(Clone)/ShopMain/YesToBuyBtn"));
            Assert.Equal(50f, Money);
            Assert.Equal((owned + 1).ToString(), Count(1010001));

            Click(GameObject.Find("UICam/ShopBuyPlane(Clone)/ShopMain/LeaveShopBtn"));
            Game.Frames(15);
            Assert.Null(GameObject.Find("UICam/ShopBuyPlane(Clone)"));

            // Selling it back pays the sell price.
            row = OpenShopRow("ShopSellBtn", "ShopSellPlane", 1, 1010001);
            Assert.NotNull(row);
            Click(row.transform.FindChild("IncNumIcon").gameObject);
            Click(GameObject.Find("UICam/ShopSellPlane(Clone)/ShopMain/YesToSellBtn"));
            Assert.Equal(90f, Money);
            Assert.Equal(owned.ToString(), Count(1010001));
        }
    
        static string Text(string path)
        {
            GameObject go = GameObject.Find(path);
            Assert.True(go != null, path);
            return go.GetComponent<SpriteText>().Text;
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
            Assert.True(book.AddAchievementProgresss(3, 9));
            Assert.Equal(5, achievements.GetAchData(3).Progress);
            Assert.True(parent.Finished);
            Game.Frames(1);
            Assert.Contains("First blood", Text("UICam/AchMsgPlane(Clone)/Text"));
            Assert.True(book.RecordCulture(2));
            Assert.False(book.RecordCulture(2));

            // The notes (J, once unlocked) show the achievement page.
            PlayerUIManager menu = UI.GetGUI<PlayerUIManager>();
            if (!menu._buttonState.Contains(menu._buttonNotes))
                menu._buttonState.Add(menu._buttonNotes);
            Key(KeyCode.J);
            Assert.Same(UI.GetGUI("SynopsisPlane"), UI.GetActiveGUI(1));
            Click(GameObject.Find("UICam/SynopsisPlane/Tab/Achievement"));
            // Turning to another kind and back shows the story list's first entry anew.
            Click(GameObject.Find("UICam/AchievementPanel(Clone)/Left/Option/Selection2"));
            Click(GameObject.Find("UICam/AchievementPanel(Clone)/Left/Option/Selection1"));
            Assert.Equal("Complete the first trials.", Text("UICam/AchievementPanel(Clone)/Middle/Content/Description/Des"));
            Assert.NotEqual("\u672a\u5b8c\u6210", Text("UICam/AchievementPanel(Clone)/Middle/Content/FinshedText"));
        }
            // The UI root (the object tagged "UICam"), and a path under it.
        static Transform UIRoot
        {
            get { return GameObject.FindWithTag("UICam").transform; }
        }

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
            Assert.Equal(5f, adds[ITEM_ADD_ATTRIBUTE.IAAT_PHYATK_PERCENT]);

            AttachMagicPlane plane = UI.GetGUI<AttachMagicPlane>();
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
            Assert.False(Player.Instance.ItemFolder.GetFolderItem<ItemMagicFigure>(crystal).IS_USED);
        }
    }
}
