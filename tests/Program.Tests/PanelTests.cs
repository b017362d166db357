using UnityEngine;
using Xunit;

namespace Program.Tests
{
    // Panels, effects and helpers of parts 14-23 that no other test drives.
    public class PanelTests
    {
        static Transform UIRoot { get { return GameObject.FindWithTag("UICam").transform; } }

        static GameObject UIFind(string path)
        {
            Transform t = UIRoot.Find(path);
            return t != null ? t.gameObject : null;
        }

        static void StartWithTheMenuClosed()
        {
            Game.Start(3);
            // The pause menu's state is static: a new game has it closed.
            PlayerUIManager.pauseIsHide = false;
            PlayerUIManager._bDis = false;
            PlayerUIManager._sCurName = string.Empty;
        }

        static void Key(KeyCode key)
        {
            Input.PressKey(key);
            Game.Frames(1);
        }

        // The H key opens the skill book; tapping a skill shows its name and cost.
        [Fact]
        public void SkillBookOpensOnHAndATappedSkillShowsItsNameAndCost()
        {
            StartWithTheMenuClosed();
            Key(KeyCode.H);
            GameObject book = UIFind("PlayerSKill(Clone)");
            Assert.True(book.activeInHierarchy);
            GameObject icon = UIFind("PlayerSKill(Clone)/SkillTree/Group1/IconGroup/1-0");
            Assert.True(UIClick.Click(icon));
            Game.Frames(1);
            SkillDescription des = GUIPlayerSkill.instance.m_arrSkillDes[1][0];
            Assert.Equal(des.skillName, UIFind("PlayerSKill(Clone)/Middle/SkillInfo/SkillInfoFram/Title").GetComponent<SpriteText>().Text);
            Assert.Contains(des.cost.ToString(), UIFind("PlayerSKill(Clone)/Middle/SkillInfo/SkillInfoFram/Need").GetComponent<SpriteText>().Text);
            // The tooltip's description is the text before its '*', from its first letter on.
            Assert.StartsWith("        " + des.skillDes.Substring(0, 5), UIFind("PlayerSKill(Clone)/Middle/SkillInfo/SkillInfoFram/Des").GetComponent<SpriteText>().Text);
        }

        // T opens the talisman page; a double tap on a learned talisman equips it, and its
        // effect shows on the player.
        [Fact]
        public void TalismanPageEquipsATalismanOnADoubleTap()
        {
            StartWithTheMenuClosed();
            GMFunctions.AddFigureSkill(new string[0]);
            Key(KeyCode.T);
            Game.Frames(15);
            // The talisman page's help steps: pick one, then the one picked.
            const string help = "HelpPlane(Clone)/Back/info/TextF";
            Assert.Equal("Tap a talisman to make it the one you cast.", UIFind(help).GetComponent<SpriteText>().Text);
            GameObject talisman = UIFind("PlayerSKill(Clone)/SkillTree/Group2/IconGroup/0-0");
            Assert.True(UIClick.Click(talisman));
            Assert.True(UIClick.Click(talisman));
            Assert.Equal(4001, Player.Instance.SystemFigure.SkillID);
            Assert.StartsWith("The talisman is chosen.", UIFind(help).GetComponent<SpriteText>().Text);
            Assert.Equal("GuardTalisman", UIFind("PlayerSKill(Clone)/Middle/SkillInfo/SkillInfoFram/Title").GetComponent<SpriteText>().Text);
            Assert.NotNull(Player.Instance.GetTrans().Find("body_aura"));
        }
            // The character sheet fills its texts from the player's attributes when shown
        // (health as current/max, critical as value and chance) and hides again.
        [Fact]
        public void CharacterSheetShowsThePlayersStatsAndHides()
        {
            Game.Start(3);
            ModAttribute att = Player.Instance.m_cModAttribute;
            att.SetAttributeNum(ATTRIBUTE_TYPE.ATT_MAXHP, 500f, true);
            att.SetAttributeNum(ATTRIBUTE_TYPE.ATT_HP, 350f, true);
            att.SetAttributeNum(ATTRIBUTE_TYPE.ATT_CRITICAL, 37f, true);
            att.SetAttributeNum(ATTRIBUTE_TYPE.ATT_CRITCHANCE, 0.12f, true);
            PlayerAttribute sheet = Singleton<EZGUIManager>.GetInstance().GetGUI<PlayerAttribute>();
            sheet.Show();
            Game.Frames(1);
            Assert.True(UIFind("PlayerAttribute(Clone)").activeSelf);
            Assert.Equal("350/500", UIFind("PlayerAttribute(Clone)/LeftLayer/JingXueText").GetComponent<SpriteText>().Text);
            Assert.Equal("37(12%)", UIFind("PlayerAttribute(Clone)/RightLayer/huixin").GetComponent<SpriteText>().Text);
            sheet.Hide();
            Assert.False(UIFind("PlayerAttribute(Clone)").activeSelf);
        }

        // The five-element chart moves an element's inner corner and label with its share of the
        // maximum, down to the centre and 0% when the value drops to zero.
        [Fact]
        public void FiveElementChartFollowsAValueDownToZero()
        {
            Game.Start(3);
            GameObject root = new GameObject("Chart");
            foreach (string name in new[] { "FiveCharts", "FiveChartsGo" })
            {
                GameObject part = new GameObject(name);
                part.transform.parent = root.transform;
                part.AddComponent<MeshFilter>().mesh = new Mesh();
                part.AddComponent<MeshRenderer>();
                part.AddComponent<LineRenderer>();
            }
            foreach (string name in new[] { "ChartsMetai", "ChartsWood", "ChartsWater", "ChartsFire", "ChartsEarth" })
                new GameObject(name).AddComponent<SpriteText>().transform.parent = root.transform;
            FiveElementCharts chart = root.AddComponent<FiveElementCharts>();
            chart.BuildCharts(root.transform, "Chart");
            chart.FillElements(true, 100f, 100f, 100f, 100f, 100f);
            chart.FillElements(false, 50f, 50f, 50f, 50f, 50f);
            SpriteText metal = root.transform.Find("ChartsMetai").GetComponent<SpriteText>();
            Assert.Equal("金(50%)", metal.Text);
            chart.SetElement(FiveElementType.FET_METAI, 0f);
            Assert.Equal(0f, chart.GetFiveElementPosition(FiveElementType.FET_METAI, false).y);
            Assert.Equal("金(0%)", metal.Text);
        }
            // Radio lines queue under RadioCenter; the newest plays first, rises and fades,
        // and when it ends it is destroyed and the next one plays.
        [Fact]
        public void RadioPlaysQueuedLinesOneAtATimeNewestFirst()
        {
            Game.Start();
            RadioMessageManager radio = GameData.Instance.RadioCenter;
            radio.SetRadioState(true);
            radio.PushRadioQueue("first");
            radio.PushRadioQueue("second", Color.yellow);
            Transform center = RadioMessageManager.RadioCenter.transform;
            Assert.Equal(2, center.childCount);
            radio.Update();
            SpriteText shown = null;
            foreach (Transform t in center)
                if (t.gameObject.activeSelf)
                    shown = t.FindChild("Text").GetComponent<SpriteText>();
            Assert.Equal("second", shown.Text);
            for (int i = 0; i < 40 && center.childCount == 2; i++)
            {
                Game.Frames(1);
                radio.Update();
            }
            Assert.Equal(1, center.childCount);
            Transform left = center.GetChild(0);
            Assert.True(left.gameObject.activeSelf);
            Assert.Equal("first", left.FindChild("Text").GetComponent<SpriteText>().Text);
        }
            // UI overlay effects come from GUIEffectConfig under a control, switch on and off
        // by group, come back when destroyed, and go when removed; an unknown id gives -1.
        [Fact]
        public void UIEffectsAreMadeFromTheTableGroupedRebuiltAndRemoved()
        {
            Game.Start();
            GUIEffectManager fx = Singleton<GUIEffectManager>.GetInstance();
            Transform button = new GameObject("Button").transform;
            int glow = fx.AddEffect(1, button, true);
            int ring = fx.AddEffect(2, button);
            Assert.Equal(-1, fx.AddEffect(99, button));
            Assert.Same(button, fx[glow].transform.parent);
            Assert.Equal(new Vector3(0f, 0.5f, -1f), fx[ring].transform.localPosition);
            Assert.Equal(new Vector3(2f, 2f, 2f), fx[ring].transform.localScale);
            Assert.False(fx[ring].activeSelf);
            fx.AddEffectGroup(7, glow);
            fx.AddEffectGroup(7, ring);
            fx.EffectGroupActive(7, true);
            Assert.True(fx[ring].activeSelf);
            Object.DestroyImmediate(fx[glow]);
            Assert.NotNull(fx[glow]);
            Assert.Same(button, fx[glow].transform.parent);
            fx.RemoveEffect(glow);
            Assert.Null(fx[glow]);
            Assert.Equal(new[] { ring }, new System.Collections.Generic.List<int>(fx.GetGroup(7).Keys).ToArray());
        }
            // A confirmed drill loads the drill land behind a fade, spawns the mission's
        // monsters and shows the mission; killing them completes it, which lets the player exit
        // back to where they stood.
        [Fact]
        public void DrillEntersOnConfirmSpawnsItsMonstersAndExitsWhenTheyAreKilled()
        {
            Game.Start(3);
            DrillSystem drill = Singleton<DrillSystem>.GetInstance();
            Vector3 before = Player.Instance.GetPos();
            drill.ShowAskPlane(3);
            GameObject box = GameObject.Find("MsgCenter/MsgBoxs_13115");
            Assert.True(UIClick.Click(box.GetComponent<UIMsgBoxs>().Obj.transform.FindChild("MsgBoxOK").gameObject));
            Game.Frames(40);
            Assert.True(drill.IsDrillState);
            Assert.NotNull(GameObject.Find("DrillSpace"));
            Assert.Equal("Two wolves", GameObject.Find("DrillMissionPlane(Clone)/Name").GetComponent<SpriteText>().Text);
            System.Collections.Generic.List<Role> wolves = SceneManager.RoleMan.GetRoleList().FindAll(
                r => r != null && r._roleType == ROLE_TYPE.RT_MONSTER && r.SpawnInfo.ObjectType == 101 && !r.IsDead());
            Assert.Equal(2, wolves.Count);
            drill.ExitDrill();
            Assert.True(drill.IsDrillState);
            Game.Frames(150);
            FightInfo hit = new FightInfo();
            hit._role = Player.Instance;
            hit._damage = -100000;
            foreach (Role wolf in wolves)
            {
                (wolf.GetModule(MODULE_TYPE.MT_FIGHT) as ModFight).Hurt(hit);
                Game.Frames(200);
                drill.CheckMissionStateAttack(hit, wolf);
            }
            drill.ExitDrill();
            Assert.False(drill.IsDrillState);
            Game.Frames(40);
            Assert.Null(GameObject.Find("DrillSpace"));
            Assert.True(Vector3.Distance(before, Player.Instance.GetPos()) < 0.5f);
        }

        // A skill-use target (type 2: skill id, count) is met once the skill has been used its count
        // of times.
        [Fact]
        public void DrillSkillUseTargetIsMetAfterItsCountOfUses()
        {
            DrillSystem.DrillMission.MissionTargets target = new DrillSystem.DrillMission.MissionTargets();
            target.Type = DrillSystem.MissionType.MT_2;
            target.Parameters.AddRange(new[] { 1001, 3 });
            target.tempdata1 = 2;
            Assert.False(target.IsSucessed());
            target.tempdata1 = 3;
            Assert.True(target.IsSucessed());
        }
            // The low-HP warning: at 30% HP or less the camera overlay plays its animation and
        // the warning sound starts two seconds later; healed, the overlay goes and the sound stops.
        [Fact]
        public void LowHealthShowsTheWarningOverlayAndSoundUntilHealed()
        {
            Game.Start(3);
            ModAttribute att = Player.Instance.m_cModAttribute;
            HpCautionEffect caution = Singleton<HpCautionEffect>.GetInstance();
            att.SetAttributeNum(ATTRIBUTE_TYPE.ATT_MAXHP, 1000f, true);
            att.SetAttributeNum(ATTRIBUTE_TYPE.ATT_HP, 301f, true);
            caution.Check();
            Assert.Null(GameObject.Find("Camera_bisitexiao(Clone)"));
            att.SetAttributeNum(ATTRIBUTE_TYPE.ATT_HP, 300f, true);
            caution.Check();
            GameObject overlay = GameObject.Find("Camera_bisitexiao(Clone)");
            Assert.True(overlay.animation.IsPlaying("bisitexiao"));
            System.Predicate<AudioSource> looping = a => a.isPlaying && a.loop;
            Assert.Null(System.Array.Find(Object.FindObjectsOfType<AudioSource>(), looping));
            Game.Frames(70);
            AudioSource beat = System.Array.Find(Object.FindObjectsOfType<AudioSource>(), looping);
            Assert.NotNull(beat);
            att.SetAttributeNum(ATTRIBUTE_TYPE.ATT_HP, 1000f, true);
            caution.Check();
            Game.Frames(80);
            Assert.True(overlay == null);
            Assert.False(beat != null && beat.isPlaying);
        }

        // HP dips to the warning, recovers and dips again within the two seconds: healed, no
        // warning sound is left playing.
        [Fact]
        public void LowHealthTwiceWithinTwoSecondsLeavesNoWarningSoundOnceHealed()
        {
            Game.Start(3);
            ModAttribute att = Player.Instance.m_cModAttribute;
            HpCautionEffect caution = Singleton<HpCautionEffect>.GetInstance();
            att.SetAttributeNum(ATTRIBUTE_TYPE.ATT_MAXHP, 1000f, true);
            foreach (float hp in new[] { 300f, 1000f, 300f })
            {
                att.SetAttributeNum(ATTRIBUTE_TYPE.ATT_HP, hp, true);
                caution.Check();
                Game.Frames(10);
            }
            Game.Frames(70);
            att.SetAttributeNum(ATTRIBUTE_TYPE.ATT_HP, 1000f, true);
            caution.Check();
            Game.Frames(80);
            Assert.Null(System.Array.Find(Object.FindObjectsOfType<AudioSource>(), a => a.isPlaying && a.loop));
        }
    }
}
