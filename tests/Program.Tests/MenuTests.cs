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
            Assert.NotNull(header);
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
    }
}
