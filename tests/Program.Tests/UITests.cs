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

        // Job: the framework. The screens are created and initialised at the start, the M key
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
            GameObject map = GameObject.Find("UICam/BigMap(Clone)");
            Assert.Equal(-1000f, map.transform.position.y);
            Key(KeyCode.M);
            Assert.NotEqual(-1000f, map.transform.position.y);
            Key(KeyCode.M);
            Game.Frames(10);
            Assert.Equal(-1000f, map.transform.position.y);

            DieGUI die = UI.GetGUI<DieGUI>();
            die.Show();
            Game.Frames(20);
            Assert.True(die.IsShow());
            Assert.True(UIClick.Click(GameObject.Find("UICam/Die(Clone)/Save")));
            GameObject load = GameObject.Find("UICam/Die(Clone)/LoadPlane");
            Assert.True(load.activeSelf);
            // The Return button sends its child message "1" through EventEZMsg and EZGUIManager.
            Assert.True(UIClick.Click(GameObject.Find("UICam/Die(Clone)/LoadPlane/Return")));
            Game.Frames(10);
            Assert.False(load.activeSelf);
            Assert.Empty(OwnFaults());
        }

        // Job: the play screens show the player's and the current enemy's data.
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
            Assert.Equal(0.25f, GameObject.Find("UICam/BottomUI(Clone)/Top/BloodP").GetComponent<UIProgress>().Value, 3);

            MonsterGUI enemyBar = UI.GetGUI<MonsterGUI>();
            Assert.False(enemyBar._cMonsterPanel.activeSelf);
            Role monster = SpawnMonster(player.GetPos() + new Vector3(0, 0, 30));
            ModAttribute matt = (ModAttribute)monster.GetModule(MODULE_TYPE.MT_ATTRIBUTE);
            matt.SetAttributeNum(ATTRIBUTE_TYPE.ATT_HP, monster.GetMaxHp() / 2f, false);
            Game.Frames(1);
            Assert.True(enemyBar._cMonsterPanel.activeSelf);
            Assert.Equal(0.5f, enemyBar._cMonsterPanel.transform.FindChild("MonsterPanel/BloodM").GetComponent<UIProgress>().Value, 3);

            SkillUIManager bar = UI.GetGUI<SkillUIManager>();
            bar.SetItemCDTime(0, 2f);
            Game.Frames(1);
            Assert.Equal("2", bar.itemText[0].Text);
            Game.Frames(70);
            Assert.Equal("1", bar.itemText[0].Text);

            player.SetPos(new Vector3(12, 0, 34));
            Game.Frames(1);
            Transform cam = GameObject.Find("UICam/MinMap(Clone)/camera").transform;
            Assert.Equal(12f, cam.position.x, 3);
            Assert.Equal(34f, cam.position.z, 3);
            Assert.True(UIClick.Click(GameObject.Find("UICam/MapTopRoot(Clone)/MapTop/MapButton")));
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
            GameObject map = GameObject.Find("UICam/BigMap(Clone)");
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

        // Job: the tutorial panel. Show stops game time, takes the hotkeys and shows the cursor;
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

        // Job: the hint panel. The autosave hint goes away by itself after 3.5 s; the "cannot skip"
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

        // Job: the setting tips. The tip shows the setting's explanation from the string table with
        // the current and recommended values, and Close parks it away.
        [Fact]
        public void UITipsShowTheSettingExplanation()
        {
            Game.Start();
            UITips tips = UI.GetGUI<UITips>();
            tips.ShowText(EZGUIManager.UIOrigin + new Vector3(2, 0, 5), -0.3f, 23, "优良", "高");
            GameObject tip = GameObject.Find("UICam/Tips(Clone)");
            Assert.True(tip.activeSelf);
            Assert.Equal(GameData.Instance.GetStr(23), tip.transform.FindChild("Back/Text/Text_shuoming").GetComponent<SpriteText>().Text);
            Assert.NotEqual(string.Empty, GameData.Instance.GetStr(23));
            Assert.Equal("当前使用 :  高", tip.transform.FindChild("Back/Text/Text_Now").GetComponent<SpriteText>().Text);
            Assert.Equal("推荐 :  优良", tip.transform.FindChild("Back/Text/Text_tuijian").GetComponent<SpriteText>().Text);
            tips.Close();
            Assert.Equal(-10000000f, tip.transform.position.z);
        }

        // Job: achievement toasts. Completing an achievement queues a toast with its name, which
        // expires after its life time.
        [Fact]
        public void FinishedAchievementShowsAToastThatExpires()
        {
            Game.Start();
            Handbook book = Player.Instance.SystemHandbook;
            AchievementData.AchData ach = Singleton<AchievementData>.GetInstance().GetAchData(3);
            book.AddAchievementProgresss(3, ach.FinishNum - 1 - ach.Progress);
            Game.Frames(1);
            Assert.Null(GameObject.Find("UICam/AchMsgPlane(Clone)"));
            book.AddAchievementProgresss(3, 1);
            Game.Frames(1);
            GameObject toast = GameObject.Find("UICam/AchMsgPlane(Clone)");
            Assert.Equal("获得成就：" + ach.Name, toast.transform.Find("Text").GetComponent<SpriteText>().Text);
            Game.Frames(150);
            Assert.Null(GameObject.Find("UICam/AchMsgPlane(Clone)"));
        }

        // Job: the countdown prompt. A level's countdown component shows the countdown button, which
        // steps through its states and goes away at the end.
        [Fact]
        public void StageCountdownStepsAndEnds()
        {
            Game.Start();
            StageUIShowAfterAWhile level = new GameObject("Countdown").AddComponent<StageUIShowAfterAWhile>();
            level.m_Time = 2f;
            Game.Frames(1);
            level.SendCmd(StageUIShowAfterAWhile.StateActive);
            GameObject cd = GameObject.Find("UICam/StageUI(Clone)/cd");
            UIStateToggleBtn btn = cd.GetComponent<UIStateToggleBtn>();
            Assert.Equal(0, btn.StateNum);
            float step = 2f / (btn.States.Length - 1);
            Game.Frames((int)(step / Game.FrameTime) + 2);
            Assert.Equal(1, btn.StateNum);
            Game.Frames(70);
            Assert.Null(GameObject.Find("UICam/StageUI(Clone)"));
        }

        // Job: the interact prompt. Walking into a key trigger shows it, pressing the interact key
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
    }
}
