using UnityEngine;
using Xunit;
using Xunit.Abstractions;

namespace Program.Tests
{
    public class UITests
    {
        readonly ITestOutputHelper o;
        public UITests(ITestOutputHelper o) { this.o = o; }

        static EZGUIManager UI { get { return Singleton<EZGUIManager>.GetInstance(); } }

        static void Key(KeyCode key)
        {
            Input.PressKey(key);
            Game.Frames(1);
        }

        static void GoTo(int sceneId)
        {
            SceneManager.scenenInfo = GameData.Instance.cacheData.getSceneInfo(sceneId);
            SceneManager.LoadLevel(SceneManager.scenenInfo.name, true, false, false);
            Game.Frames(2);
        }

        // Script exceptions thrown in the UI framework or the play screens (other parts' faults
        // are theirs).
        static System.Collections.Generic.List<string> OwnFaults()
        {
            string[] own = { "EZGUIManager", "GUIBase", "KeyManager", "PlayerGUI", "MonsterGUI", "SkillUIManager",
                "PlaySkillGUI", "MinMap", "BigMap", "MapName", "DieGUI", "MsgBoxs", "UIMsgBoxs" };
            var list = new System.Collections.Generic.List<string>();
            foreach (System.Exception e in EngineHost.Exceptions)
                foreach (string name in own)
                    if (e.StackTrace != null && e.StackTrace.Contains(" " + name + "."))
                    {
                        list.Add(e.ToString());
                        break;
                    }
            return list;
        }

        static Role SpawnMonster(Vector3 pos)
        {
            GameObjSpawn.SpawnInfo info = new GameObjSpawn.SpawnInfo();
            info.SType = GameObjSpawn.SpawnType.MONSTER;
            info.ObjectType = 101;
            info.orgType = ORG_TYPE.OT_MONSTER;
            info.position = pos;
            info.rotation = Quaternion.identity;
            return SceneManager.RoleMan.CreateRoleGO(info, false);
        }

        // The framework. The screens are created and initialised at the start, the M key
        // opens and closes the big map, and the death screen's child messages reach it.
        [Fact]
        public void FrameworkCreatesScreensOpensThemByKeyAndRoutesTheirMessages()
        {
            Game.Start();
            foreach (string name in EZGUIManager.HUD_TYPES)
            {
                GUIBase gui = UI.GetGUI(name);
                Assert.True(gui != null && gui.IsInited, name);
            }
            Assert.Same(UI.GetGUI("BigMap"), UI.GetGUI<BigMap>());

            GoTo(10);
            GameObject map = GameObject.Find("UICamera/UICam/BigMap(Clone)");
            Assert.Equal(-1000f, map.transform.position.y);
            Key(KeyCode.M);
            Assert.NotEqual(-1000f, map.transform.position.y);
            Key(KeyCode.M);
            Game.Frames(10);
            Assert.Equal(-1000f, map.transform.position.y);

            // The death screen's load button opens its list only when a save exists.
            SaveLoadManager.Save(SaveLoadManager.tagSL.Save_Auto);
            DieGUI die = UI.GetGUI<DieGUI>();
            die.Show();
            Game.Frames(20);
            Assert.True(die.IsShow());
            Assert.True(UIClick.Click(GameObject.Find("UICamera/UICam/Die(Clone)/Save")));
            GameObject load = GameObject.Find("UICamera/UICam/Die(Clone)/LoadPlane");
            Assert.True(load.activeSelf);
            // The Return button sends its child message "1" through EventEZMsg and EZGUIManager.
            Assert.True(UIClick.Click(GameObject.Find("UICamera/UICam/Die(Clone)/LoadPlane/Return")));
            Game.Frames(10);
            Assert.False(load.activeSelf);
            Assert.Empty(OwnFaults());
        }

        // The play screens show the player's and the current enemy's data.
        [Fact]
        public void PlayScreensShowPlayerAndEnemyData()
        {
            Game.Start();
            Player player = Player.Instance;
            ModAttribute att = (ModAttribute)player.GetModule(MODULE_TYPE.MT_ATTRIBUTE);
            att.SetAttributeNum(ATTRIBUTE_TYPE.ATT_HP, player.GetMaxHp() / 4f, false);
            Game.Frames(1);
            PlayerGUI hud = UI.GetGUI<PlayerGUI>();
            Assert.Equal(0.25f, hud._pBar.Value, 3);
            Assert.Equal(att.GetAttributeValue(ATTRIBUTE_TYPE.ATT_MP) / att.GetAttributeValue(ATTRIBUTE_TYPE.ATT_MAXMP), hud._pMP.Value, 3);
            Assert.Equal(0.25f, GameObject.Find("UICamera/UICam/BottomUI(Clone)/Top/BloodP").GetComponent<UIProgressBar>().Value, 3);

            MonsterGUI enemyBar = UI.GetGUI<MonsterGUI>();
            Assert.False(enemyBar._cMonsterPanel.activeSelf);
            Role monster = SpawnMonster(player.GetPos() + new Vector3(0, 0, 30));
            ModAttribute matt = (ModAttribute)monster.GetModule(MODULE_TYPE.MT_ATTRIBUTE);
            matt.SetAttributeNum(ATTRIBUTE_TYPE.ATT_HP, monster.GetMaxHp() / 2f, false);
            Game.Frames(1);
            Assert.True(enemyBar._cMonsterPanel.activeSelf);
            Assert.Equal(0.5f, enemyBar._cMonsterPanel.transform.FindChild("MonsterPanel/BloodM").GetComponent<UIProgressBar>().Value, 3);

            SkillUIManager bar = UI.GetGUI<SkillUIManager>();
            bar.SetItemCDTime(0, 2f);
            Game.Frames(1);
            Assert.Equal("2", bar.itemText[0].Text);
            Game.Frames(70);
            Assert.Equal("1", bar.itemText[0].Text);

            player.SetPos(new Vector3(12, 0, 34));
            Game.Frames(1);
            Transform cam = GameObject.Find("UICamera/UICam/MinMap(Clone)/camera").transform;
            Assert.Equal(12f, cam.position.x, 3);
            Assert.Equal(34f, cam.position.z, 3);
            Assert.True(UIClick.Click(GameObject.Find("UICamera/UICam/MapTopRoot(Clone)/MapTop/MapButton")));
            Assert.False(UI.GetGUI<MinMap>().map.activeSelf);
            Assert.Equal(SceneManager.scenenInfo.mapName, UI.GetGUI<MinMapEz>()._mapName.Text);
            Assert.Empty(OwnFaults());
        }
    
        // The big map answers M only in its own valley (or level map0010); elsewhere the key does nothing.
        [Fact]
        public void BigMapKeyIsIgnoredOutsideItsValley()
        {
            Game.Start();
            GoTo(1);
            GameObject map = GameObject.Find("UICamera/UICam/BigMap(Clone)");
            Key(KeyCode.M);
            Assert.Equal(-1000f, map.transform.position.y);
        }

        // A play screen that read the scene before one was set is initialised again after the level
        // load, and shows the new scene's name.
        [Fact]
        public void ScreenThatNeedsTheSceneIsInitialisedAfterTheLevelLoad()
        {
            SceneManager.scenenInfo = null;
            Game.Start(2);
            MinMapEz header = UI.GetGUI<MinMapEz>();
            Assert.True(header.IsInited);
            Assert.Equal(SceneManager.scenenInfo.mapName, header._mapName.Text);
        }

        // The enemy bar goes away when the enemy dies, and all play screens go away during a
        // movie and come back as they were after it.
        [Fact]
        public void EnemyBarHidesOnDeathAndHudHidesForMovies()
        {
            Game.Start();
            MonsterGUI enemyBar = UI.GetGUI<MonsterGUI>();
            Role monster = SpawnMonster(Player.Instance.GetPos() + new Vector3(0, 0, 30));
            Game.Frames(1);
            Assert.True(enemyBar._cMonsterPanel.activeSelf);
            monster.Die(true);
            Game.Frames(1);
            Assert.False(enemyBar._cMonsterPanel.activeSelf);

            GameObject portrait = UI.GetGUI<PlayerGUI>()._cPlayerPanel;
            UI.GUIForMovie(false);
            Assert.False(portrait.activeSelf);
            Assert.True(EZGUIManager.IsShowMovie);
            UI.GUIForMovie(true);
            Assert.True(portrait.activeSelf);
        }

        // A message box stops game time and the keys until it is answered; OK gives the callback 1
        // and a callback returning 1 closes the box.
        [Fact]
        public void MessageBoxHoldsTheGameUntilAnswered()
        {
            Game.Start();
            int answer = -1;
            int id = Singleton<MsgBoxs>.GetInstance().MessageBox(77, "Save?", Vector3.zero,
                delegate(int i, int result, GameObject target) { answer = result; return 1; });
            Assert.Equal(77, id);
            Assert.Equal(-1, Singleton<MsgBoxs>.GetInstance().MessageBox(77, "again", Vector3.zero, null));
            Assert.True(GameTime.IsPause);
            Assert.Equal(KeyManager.eKeyGroupMask.None, KeyManager.KeyGroupMask);
            GameObject box = GameObject.Find("MsgCenter/MsgBoxs_77");
            Assert.Equal("Save?", box.GetComponent<UIMsgBoxs>().Text.Text);

            Assert.True(UIClick.Click(box.GetComponent<UIMsgBoxs>().Obj.transform.FindChild("MsgBoxOK").gameObject));
            Game.Frames(1);
            Assert.Equal(1, answer);
            Assert.Equal(KeyManager.eKeyGroupMask.All, KeyManager.KeyGroupMask);
            Assert.Null(GameObject.Find("MsgCenter/MsgBoxs_77"));
        }

        // The tutorial panel. Show stops game time, takes the hotkeys and shows the cursor;
        // its Sure button closes it after the hide transition and gives time and keys back.
        [Fact]
        public void TeachPlaneHoldsTheGameUntilSureIsClicked()
        {
            Game.Start();
            TeachPlane teach = UI.GetGUI<TeachPlane>();
            Assert.False(teach._TeachPlane.activeSelf);
            teach.Show();
            Assert.True(teach._TeachPlane.activeSelf);
            Assert.True(GameTime.IsPause);
            Assert.False(KeyManager.hotKeyEnabled);
            Assert.True(UIClick.Click(teach._TeachPlane.transform.FindChild("Back/info/Sure").gameObject));
            Game.Frames(3);
            Assert.True(teach._TeachPlane.activeSelf);
            Game.Frames(10);
            Assert.False(teach._TeachPlane.activeSelf);
            Assert.False(GameTime.IsPause);
            Assert.True(KeyManager.hotKeyEnabled);
        }

        // The hint panel. The autosave hint goes away by itself after 3.5 s; the "cannot skip"
        // hint is not shown over a hint that is up.
        [Fact]
        public void TipplaneShowsTimedHintsOneAtATime()
        {
            Game.Start();
            Tipplane tip = UI.GetGUI<Tipplane>();
            tip.SaveTip();
            Assert.True(tip._JuQPlane.activeSelf);
            Assert.Equal("自动存档中…", tip._text.Text);
            tip.JQTipExit();
            Assert.Equal(string.Empty, tip._textT.Text);
            Game.Frames(110);
            Assert.False(tip._JuQPlane.activeSelf);
            tip.JQTipExit();
            Assert.True(tip._JuQPlane.activeSelf);
            Assert.Equal("此动画不能跳过", tip._textT.Text);
            Game.Frames(160);
            Assert.False(tip._JuQPlane.activeSelf);
        }

        // The setting tips. The tip shows the setting's explanation from the string table with
        // the current and recommended values, and Close parks it away.
        [Fact]
        public void UITipsShowTheSettingExplanation()
        {
            Game.Start();
            UITips tips = UI.GetGUI<UITips>();
            tips.ShowText(EZGUIManager.UIOrigin + new Vector3(2, 0, 5), -0.3f, 23, "优良", "高");
            GameObject tip = GameObject.Find("UICamera/UICam/Tips(Clone)");
            Assert.True(tip.activeSelf);
            Assert.Equal(GameData.Instance.GetStr(23), tip.transform.FindChild("Back/Text/Text_shuoming").GetComponent<SpriteText>().Text);
            Assert.NotEqual(string.Empty, GameData.Instance.GetStr(23));
            Assert.Equal("当前使用 :  高", tip.transform.FindChild("Back/Text/Text_Now").GetComponent<SpriteText>().Text);
            Assert.Equal("推荐 :  优良", tip.transform.FindChild("Back/Text/Text_tuijian").GetComponent<SpriteText>().Text);
            tips.Close();
            Assert.Equal(-10000000f, tip.transform.position.z);
        }

        // Achievement toasts. Completing an achievement queues a toast with its name, which
        // expires after its life time.
        [Fact]
        public void FinishedAchievementShowsAToastThatExpires()
        {
            // The achievement table is shared: start from a fresh one and leave a fresh one.
            Singleton<AchievementData>.RemoveInstance();
            Game.Start();
            Handbook book = Player.Instance.SystemHandbook;
            AchievementData.AchData ach = Singleton<AchievementData>.GetInstance().GetAchData(3);
            book.AddAchievementProgresss(3, ach.FinishNum - 1 - ach.Progress);
            Game.Frames(1);
            Assert.Null(GameObject.Find("UICamera/UICam/AchMsgPlane(Clone)"));
            book.AddAchievementProgresss(3, 1);
            Game.Frames(1);
            GameObject toast = GameObject.Find("UICamera/UICam/AchMsgPlane(Clone)");
            Assert.Equal("获得成就：" + ach.Name, toast.transform.Find("Text").GetComponent<SpriteText>().Text);
            Game.Frames(150);
            Assert.Null(GameObject.Find("UICamera/UICam/AchMsgPlane(Clone)"));
            Singleton<AchievementData>.RemoveInstance();
        }

        // The countdown prompt. A level's countdown component shows the countdown button, which
        // steps through its states and goes away at the end.
        [Fact]
        public void StageCountdownStepsAndEnds()
        {
            Game.Start();
            StageUIShowAfterAWhile level = new GameObject("Countdown").AddComponent<StageUIShowAfterAWhile>();
            level.m_Time = 2f;
            Game.Frames(1);
            level.SendCmd(StageUIShowAfterAWhile.StateActive);
            GameObject cd = GameObject.Find("UICamera/UICam/StageUI(Clone)/cd");
            UIStateToggleBtn btn = cd.GetComponent<UIStateToggleBtn>();
            Assert.Equal(0, btn.StateNum);
            float step = 2f / (btn.States.Length - 1);
            Game.Frames((int)(step / Game.FrameTime) + 2);
            Assert.Equal(1, btn.StateNum);
            Game.Frames(70);
            Assert.Null(GameObject.Find("UICamera/UICam/StageUI(Clone)"));
        }

        // The interact prompt. Walking into a key trigger shows it, pressing the interact key
        // hides it.
        [Fact]
        public void KeyTriggerShowsAndHidesTheInteractPrompt()
        {
            Game.Start();
            GameObject gate = new GameObject("Gate");
            gate.transform.position = Player.Instance.GetPos();
            BoxCollider box = gate.AddComponent<BoxCollider>();
            box.isTrigger = true;
            box.size = new Vector3(4, 4, 4);
            gate.AddComponent<StageGateTriggerKeyOnce>();
            Game.Frames(2);
            Assert.True(GUIControl.OpeText.activeSelf);
            Key(InputManager.MUTUAL_KEY);
            Assert.False(GUIControl.OpeText.activeSelf);
        }

        // Movie subtitles. Each line of the dialog shows at its start time and goes at its end;
        // a line still up when the movie ends goes with it.
        [Fact]
        public void DialogShowsTimedLinesDuringAMovie()
        {
            Game.Start();
            Assert.True(MovieManager.MovieMag.PlayMovie(1));
            DialogController dialog = SingletonMono<DialogController>.GetInstance();
            dialog.PlayDialog(1);
            TextDialogPlane plane = UI.GetGUI<TextDialogPlane>();
            Game.Frames(1);
            Assert.True(plane.m_DialogObject.activeSelf);
            Assert.Equal("The valley has been quiet for too long.", plane.m_Text.Text);
            Game.Frames(16);
            Assert.False(plane.m_DialogObject.activeSelf);
            Game.Frames(3);
            Assert.Equal("Something is moving in the trees.", plane.m_Text.Text);
            while (MovieManager.MovieMag.IsPlaying())
                Game.Frames(1);
            Game.Frames(1);
            Assert.False(plane.m_DialogObject.activeSelf);
            Assert.False(dialog.enabled);
        }

        static Texture2D ShownBar(MonoBehaviour bar)
        {
            return (Texture2D)bar.GetType().GetField("showTex", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(bar);
        }

        // The floating health and mana bars. A bar on a GameObject draws each frame; its shown
        // texture keeps the bottom share of the rows, and a value out of range leaves it as it was.
        [Fact]
        public void HealthAndManaBarsEmptyFromTheTop()
        {
            Game.Start();
            foreach (string path in new string[] { "GUI/Hbar", "GUI/Mbar" })
            {
                Texture2D src = (Texture2D)ResourceLoader.Load(path, typeof(Texture2D));
                Color32[] px = new Color32[src.width * src.height];
                for (int i = 0; i < px.Length; i++)
                    px[i] = new Color32(200, 0, 0, 255);
                src.SetPixels32(px);
            }
            GameObject go = new GameObject("Bars");
            MonoBehaviour[] bars = { go.AddComponent<Hbar>(), go.AddComponent<Mbar>() };
            ((Hbar)bars[0]).SetProgress(16, 64);
            ((Mbar)bars[1]).SetProgress(16, 64);
            ((Mbar)bars[1]).SetProgress(80, 64);
            Game.Frames(2);
            foreach (MonoBehaviour bar in bars)
            {
                Texture2D shown = ShownBar(bar);
                int h = shown.height * 16 / 64;
                Assert.Equal(255, shown.GetPixel(5, h - 2).a * 255f, 0);
                Assert.Equal(0f, shown.GetPixel(5, h + 1).a);
                Assert.Equal(0f, shown.GetPixel(5, shown.height - 2).a);
            }
            Assert.DoesNotContain(EngineHost.Exceptions, e => e.StackTrace != null && (e.StackTrace.Contains(" Hbar.") || e.StackTrace.Contains(" Mbar.")));
        }

        // Speech bubbles. A bubble holds its text over a nine-grid back, faces the main camera
        // each frame, and takes its parts with it when destroyed.
        [Fact]
        public void TalkPopShowsTextAndFollowsTheCamera()
        {
            Game.Start();
            TalkPop pop = TalkPop.Create("Halt! Who goes there?", 10, new Vector3(3, 2, 1), 5f);
            Game.Frames(1);
            GameObject manager = GameObject.Find("PopManager");
            Assert.Same(manager.transform, pop.transform.parent);
            Transform back = pop.transform.FindChild("BK_TXT");
            Assert.Equal(Vector3.one, back.localScale);
            // Wrapped at 10 columns, punctuation taking two.
            Assert.Equal("Halt! Who\n goes ther\ne?", back.GetComponentInChildren<TextMesh>().text);
            Camera.main.transform.position = new Vector3(10, 5, -10);
            Game.Frames(1);
            Assert.Equal(Camera.main.transform.position, GameObject.Find("PopManager/CameraGo").transform.position);
            Assert.True(Vector3.Distance(Camera.main.transform.forward, pop.transform.forward) < 0.001f);
            pop.DestoryPop();
            Game.Frames(1);
            Assert.Null(GameObject.Find("PopManager/Pop"));
        }

        // NPC talk. A choice list (module 2) shows the speaker, the line and the choices; a
        // choice opens a two-head line (module 1) whose click runs the next line in the same panel,
        // and the last line closes the talk and gives the keys back.
        [Fact]
        public void NpcTalkListLeadsToTwoHeadLinesAndEnds()
        {
            Game.Start();
            ScriptManager scr = GameData.Instance.ScrMan;
            Assert.True(scr.Exec(ScriptDataManager.SM_NPC_TALK_1, 2100001, 1));
            Assert.True(PanelManager.itemTextGo.activeSelf);
            Assert.Equal("Elder:", PanelManager.npcTalkOne.transform.parent.FindChild("NAME").GetComponent<SpriteText>().Text);
            Assert.Equal("         What brings you to the valley, traveller?", PanelManager.npcTalkOne.Text);
            Assert.True(PanelManager.m_talkHeadRight.activeSelf);
            Assert.False(PanelManager.m_talkHeadLeft.activeSelf);
            Assert.Equal(2, PanelManager.listScroll.Count);
            Assert.False(KeyManager.hotKeyEnabled);

            Assert.True(UIClick.Click(((UIListItem)PanelManager.listScroll.GetItem(0)).gameObject));
            Assert.False(PanelManager.itemTextGo.activeSelf);
            Assert.True(PanelManager.movieText.activeSelf);
            Transform talk = PanelManager.damageText.transform;
            Assert.Equal("Elder：", talk.FindChild("Text").GetComponent<SpriteText>().Text);
            Assert.Equal("        The wolves came down ", talk.FindChild("Text1").GetComponent<SpriteText>().Text);
            Assert.Equal("from the north ridge th", talk.FindChild("Text2").GetComponent<SpriteText>().Text);
            Assert.Equal("ree nights ago.", talk.FindChild("Text3").GetComponent<SpriteText>().Text);

            Assert.True(UIClick.Click(PanelManager.damageText));
            Assert.True(PanelManager.movieText.activeSelf);
            Assert.Equal("Hero：", talk.FindChild("Text").GetComponent<SpriteText>().Text);
            Assert.True(PanelManager.m_talkHeadLeft.activeSelf);

            Assert.True(UIClick.Click(PanelManager.damageText));
            Assert.False(PanelManager.movieText.activeSelf);
            Assert.False(PanelManager.m_talkHeadLeft.activeSelf);
            Assert.True(KeyManager.hotKeyEnabled);
        }

        // Stepwise talk (module 29): each click adds the next part of the text; after the last part
        // the click ends the talk.
        [Fact]
        public void StepwiseTalkAddsOnePartAClick()
        {
            Game.Start();
            Assert.True(GameData.Instance.ScrMan.Exec(ScriptDataManager.SM_NPC_TALK_3, 2900001, 1));
            SpriteText text = PanelManager.damageText.transform.FindChild("Text").GetComponent<SpriteText>();
            Assert.Equal("The road east is washed out.", text.Text);
            Assert.True(UIClick.Click(PanelManager.damageText));
            Assert.Equal("The road east is washed out. Take the ridge path instead.", text.Text);
            Assert.True(UIClick.Click(PanelManager.damageText));
            Assert.Equal("The road east is washed out. Take the ridge path instead. And keep your blade drawn.", text.Text);
            Assert.True(PanelManager.movieText.activeSelf);
            Assert.True(UIClick.Click(PanelManager.damageText));
            Assert.False(PanelManager.movieText.activeSelf);
            Assert.True(KeyManager.hotKeyEnabled);
        }

        // A line spoken by a monster turns it to face the player, and it turns back when the talk
        // ends.
        [Fact]
        public void MonsterLineTurnsTheSpeakerToThePlayer()
        {
            Game.Start();
            ScriptManager scr = GameData.Instance.ScrMan;
            Vector3 at = Player.Instance.GetPos() + new Vector3(10, 0, 0);
            Role wolf = SpawnMonster(at);
            wolf.GetTrans().rotation = Quaternion.identity;
            scr.Exec(ScriptDataManager.SM_NPC_TALK_2, 1100003, 1);
            Assert.True(PanelManager.movieText.activeSelf);
            Vector3 toPlayer = Player.Instance.GetPos() - wolf.GetPos();
            toPlayer.y = 0;
            Assert.True(Vector3.Angle(wolf.GetTrans().forward, toPlayer) < 1f);
            Assert.True(UIClick.Click(PanelManager.damageText));
            Assert.False(PanelManager.movieText.activeSelf);
            Assert.True(Quaternion.Angle(Quaternion.identity, wolf.GetTrans().rotation) < 1f);
        }

        // A drag on an equipment row opens its right menu (装备 / 脱下 / 摧毁) over a
        // nine-grid back; 装备 wears the row's weapon and closes the menu with its back.
        [Fact]
        public void EquipRowRightMenuOpensOverItsBackAndWears()
        {
            Game.Start();
            Assert.Equal(GMFunctions.COMMAND_RESULT.SUCCESS, GMFunctions.AddItem(new[] { "1010001" }));
            System.Collections.Generic.Dictionary<ulong, CItemBase> items;
            Assert.True(GameData.Instance.ItemMan.TryGetItemsByID(1010001, out items));
            ulong id = 0;
            foreach (ulong k in items.Keys) id = System.Math.Max(id, k);
            Key(KeyCode.C);
            Assert.True(UIClick.Click(GameObject.Find("UICamera/UICam/EquipPlane(Clone)/RightLayer/1_" + id + "/ItemBtn")));
            Game.Frames(1);
            Assert.True(UIClick.Send(GameObject.Find("Child_1_" + id + "/ItemBtn"), POINTER_INFO.INPUT_EVENT.DRAG));
            Game.Frames(1);
            GameObject wear = GameObject.Find("UICamera/UICam/EquipMenu/装备");
            Assert.NotNull(wear);
            Assert.NotNull(GameObject.Find("UICamera/UICam/PopBackGround"));

            Assert.True(UIClick.Click(wear));
            Game.Frames(1);
            Assert.Equal(id, Player.Instance.ItemFolder.WearOperate[RoleWearEquipPos.WEAR_WEAPON].ID);
            Assert.False(wear.activeInHierarchy);
            Assert.Null(GameObject.Find("UICamera/UICam/PopBackGround"));
        }

        // A pop-up menu closed without destroying, or closed before it was first shown, shows its
        // entries when it is opened again.
        [Fact]
        public void PopMenuClosedWithoutDestroyingShowsItsEntriesAgain()
        {
            Game.Start();
            GameObject row = new GameObject("Row");
            row.AddComponent<UIListItem>().spriteText = row.AddComponent<SpriteText>();
            foreach (bool showFirst in new[] { true, false })
            {
                UIPopMenu menu = new GameObject("Menu").AddComponent<UIPopMenu>();
                Assert.True(menu.CreateMenu(row, null));
                menu.AddMenuItem(0, "Wear", null);
                menu.AddMenuItem(1, "Drop", null);
                if (showFirst)
                    Assert.True(menu.ShowMenu());
                menu.CloseMenu(false);
                Assert.True(menu.ShowMenu());
                Assert.Equal(2, menu.UiScrollist.Count);
                Assert.Equal("Drop", menu.UiScrollist.GetItem(1).Text);
                Assert.True(menu.UiScrollist.GetItem(1).gameObject.activeInHierarchy);
            }
        }

        // A level's fight-camera area is found by its id once the level starts, and is gone after
        // the next level load.
        [Fact]
        public void FightCameraAreasLiveWithTheirLevel()
        {
            Game.Start();
            FightCameraArea area = new GameObject("Area").AddComponent<FightCameraArea>();
            area.AreaId = 7;
            Assert.Null(BroadcastManager.Instance.GetArea(7));
            Game.Frames(1);
            Assert.Same(area, BroadcastManager.Instance.GetArea(7));
            GoTo(10);
            Assert.Null(BroadcastManager.Instance.GetArea(7));
        }
    }
}
