/*
 * Exercises the game shell's start, map building, logging, GM console, input gate, lights and fog,
 * combat pieces, role lifecycle and helper parsers through the Game, Input, GUI and UIClick
 * drivers. Most tests start a scene, build the objects they need, advance frames and then assert
 * on the resulting state. Tests that write files wrap their body in TempData, which moves the
 * resource, persistent and working folders into a temp folder and puts them back on dispose.
 * StartWithPlayer swaps in a fresh static RoleManager before starting, so each such test gets its
 * own player. Tests that change static flags (Config.DEBUG, InputManager.enableInput,
 * KeyManager.hotKeyEnabled) restore them in finally blocks.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

namespace Program.Tests
{
    // The shell's jobs: title screen, map building, logs, GM console, input, culling and lighting,
    // combat pieces, role lifecycle and the helper library.
    public class ShellTests
    {
        // Points the data folder (dataPath, persistentDataPath and the working folder) at a temp
        // folder whose Assets/Resources links to the game's resources, so written files stay out
        // of the repo.
        sealed class TempData : IDisposable
        {
            /// <summary>
            /// The temp folder itself; tests read written files relative to it, such as Root/Log
            /// for the daily log and Root/Assets/log.ini for the Logger file.
            /// </summary>
            public readonly string Root;
            /// <summary>
            /// Values taken before anything is changed and written back in Dispose; an environment
            /// variable that was unset is saved as null, and setting null removes it again.
            /// </summary>
            readonly string m_oldRes, m_oldData, m_oldDir;

            public TempData()
            {
                // Read before either environment variable is changed, so the link below points at
                // the resources folder the run started with.
                string resources = Application.dataPath + "/Resources";
                m_oldRes = Environment.GetEnvironmentVariable("UNITY_RESOURCES");
                m_oldData = Environment.GetEnvironmentVariable("PROGRAM_DATA");
                m_oldDir = Directory.GetCurrentDirectory();
                // The Guid in the name keeps each TempData's folder apart from those of other
                // tests and earlier runs.
                Root = Path.Combine(Path.GetTempPath(), "shelltest-" + Guid.NewGuid().ToString("N"));
                Directory.CreateDirectory(Path.Combine(Root, "Assets"));
                // A link rather than a copy: the game still loads its real resources through
                // Root/Assets/Resources, while new files written under Root stay in the temp
                // folder.
                Directory.CreateSymbolicLink(Path.Combine(Root, "Assets", "Resources"), resources);
                Environment.SetEnvironmentVariable("UNITY_RESOURCES", Path.Combine(Root, "Assets", "Resources"));
                Environment.SetEnvironmentVariable("PROGRAM_DATA", Path.Combine(Root, "persistent"));
                // The working folder moves too, so files the game writes to relative paths also
                // land under Root.
                Directory.SetCurrentDirectory(Root);
            }

            public void Dispose()
            {
                // The working folder is restored before the deletes, since Windows cannot remove a
                // folder that is still a process's current folder.
                Directory.SetCurrentDirectory(m_oldDir);
                Environment.SetEnvironmentVariable("UNITY_RESOURCES", m_oldRes);
                Environment.SetEnvironmentVariable("PROGRAM_DATA", m_oldData);
                // The link is removed on its own first, so the recursive delete of Root below
                // never walks into the linked game resources.
                Directory.Delete(Path.Combine(Root, "Assets", "Resources"));
                Directory.Delete(Root, true);
            }
        }

        // The role manager is static: a fresh one lets Main make a new player in the new scene.
        static Player StartWithPlayer()
        {
            SceneManager.RoleMan = new RoleManager();
            Player.Instance = null;
            Game.Start();
            // The player is read from the new manager; the assertion stops the test early if the
            // start produced none.
            Player player = SceneManager.RoleMan.GetPlayer();
            Assert.NotNull(player);
            return player;
        }

        // ---- 1. title-screen buttons ----

        // The title screen's tagged buttons, as a scene holds them: Start binds them by name.
        [Fact]
        public void TitleLoadingSavesSlotOneAndContinueRevivesTheDeadPlayer()
        {
            using (TempData data = new TempData())
            {
                Player player = StartWithPlayer();
                GameObject cont = new GameObject("Continue");
                cont.tag = "Continue";
                cont.AddComponent<UIButton>();
                GameObject load = new GameObject("Loading");
                load.tag = "Loading";
                load.AddComponent<UIButton>();
                // ControlOne is added after both tagged buttons exist, so its Start, run on the
                // next frame, can find them.
                new GameObject("Title").AddComponent<ControlOne>();
                Game.Frames(1);

                // Pressing Loading is expected to write save slot one at once; the file at that
                // slot's path is the proof.
                UIClick.Click(load);
                Assert.True(File.Exists(SaveLoadManager.GetSavePath(SaveLoadManager.tagSL.Save_One)));

                // Die(false) only starts the death; the loop waits up to 150 frames, five seconds
                // at 30 a second, for the player to be fully dead before Continue is pressed.
                player.Die(false);
                for (int i = 0; i < 30 * 5 && !player.IsDead(); i++)
                    Game.Frames(1);
                Assert.True(player.IsDead());
                // Continue on a dead player is expected to revive him at once, with no frame run
                // in between.
                UIClick.Click(cont);
                Assert.True(player.isAlive());
            }
        }

        // ---- 2. building a scene's map ----

        [Fact]
        public void MapControlBuildsItsMapFromTheObjectList()
        {
            using (new TempData())
            {
                StartWithPlayer();
                // This MapControl keeps its default MapID; the map it builds is looked up by the
                // name Map_ followed by that id.
                MapControl control = new GameObject("MapControl").AddComponent<MapControl>();
                // The level's own map: its scene id, whose object list is the scene's mapPath.
                MapControl level = new GameObject("LevelMap").AddComponent<MapControl>();
                // Set before the first frame runs, so the map built on start uses the current
                // scene's id and its object list.
                level.MapID = SceneManager.scenenInfo.id;
                Game.Frames(1);
                Assert.NotNull(GameObject.Find("Map_" + level.MapID + "/Ground").GetComponent<BoxCollider>());
                GameObject root = GameObject.Find("Map_" + control.MapID);
                Assert.NotNull(root);
                GameObject tree = GameObject.Find("Map_1007/Ground/Tree_01");
                Assert.NotNull(tree);
                // Position, y rotation and y scale come from Tree_01's row in the object list;
                // rotation and scale are compared to three decimals because they pass through
                // float math.
                Assert.Equal(new Vector3(6f, 0f, -4f), tree.transform.position);
                Assert.Equal(90f, tree.transform.eulerAngles.y, 3);
                Assert.Equal(1.5f, tree.transform.localScale.y, 3);
                // The tree comes with its child Crown, so the whole object was built and not just
                // an empty placeholder.
                Assert.NotNull(tree.transform.Find("Crown"));
                Assert.NotNull(GameObject.Find("Map_1007/Ground").GetComponent<BoxCollider>());
                // An id with no map data gives null rather than an empty map.
                Assert.Null(control.MapManEx.CreateMap(4242));
            }
        }

        // ---- 13. table text exported to binary .dt files and read back ----

        [Fact]
        public void EventAndActionTablesExportToDtFilesAndReadBack()
        {
            using (new TempData())
            {
                StartWithPlayer();
                // Save writes its .dt files into Application.dataPath/Data, which under TempData
                // is a new folder made here first.
                Directory.CreateDirectory(Application.dataPath + "/Data");
                EventActionManager events = new EventActionManager();
                // A new manager already knows event 2 from its table and reports 99 as missing.
                Assert.True(events.IsExistEvent(2));
                Assert.False(events.IsExistEvent(99));
                events.Save();

                // A second manager calls Load, so the events it finds come back through the binary
                // files just written.
                EventActionManager loaded = new EventActionManager();
                loaded.Load();
                Assert.True(loaded.IsExistEvent(1));
                Assert.True(loaded.IsExistEvent(2));
                Assert.True(loaded.ExcuteEvent(2, new EventActionFactor()));

                CActionManager actions = new CActionManager();
                Assert.IsType<ActionRunScript>(actions.GetAction(1));
                actions.Save();
                // The exported action file is opened with the same serializer; its first Int32 is
                // expected to be 3.
                UnityUtility.CSerializer cs = new UnityUtility.CSerializer();
                cs.BeginRead(File.ReadAllBytes(Application.dataPath + "/Data/ActionScript.dt"));
                Assert.Equal(3, cs.ReadInt32());
                cs.EndRead();
            }
        }

        // ---- 4. the log mirrored into daily files ----

        // The bug reporter is not in this data folder: its start fails inside the log callback, which the
        // engine keeps from the code that logged.
        [Fact]
        public void PublishLogWritesErrorsIntoTodaysFileAndTheGameGoesOnWithoutTheReporter()
        {
            using (TempData data = new TempData())
            {
                Game.Start();
                // Opened at Level.Lower; the assertions below show plain Log lines are left out
                // while errors and exceptions are written.
                PublishLog.Open(PublishLog.Level.Lower, false);
                Debug.Log("plain line");
                Debug.LogError("broken thing");
                // The exception is logged between two errors; finding "later thing" in the file
                // shows logging carries on after the exception's callback fails.
                Debug.LogException(new InvalidOperationException("thrown thing"));
                Debug.LogError("later thing");
                Game.Frames(1);

                string[] files = Directory.GetFiles(Path.Combine(data.Root, "Log"));
                Assert.Single(files);
                // The file name uses year, month and day as plain numbers with no zero padding,
                // joined by underscores.
                DateTime now = DateTime.Now;
                Assert.Equal("game_" + now.Year + "_" + now.Month + "_" + now.Day + ".log", Path.GetFileName(files[0]));
                string text = File.ReadAllText(files[0]);
                // Each entry starts with its kind and " : "; the exception entry carries the
                // exception's type name before its message.
                Assert.Contains("Error : broken thing", text);
                Assert.Contains("Exception : InvalidOperationException: thrown thing", text);
                Assert.Contains("Error : later thing", text);
                Assert.DoesNotContain("plain line", text);
            }
        }

        /// <summary>
        /// No PublishLog.Open is called here: the daily file and its "Main started" line come from
        /// Game.Start alone, and Main.Quit is what the test relies on to have the file written
        /// before it is read.
        /// </summary>
        [Fact]
        public void TheStartMirrorsTheLogIntoTodaysFileAndQuittingWritesIt()
        {
            using (TempData data = new TempData())
            {
                Game.Start();
                Debug.Log("a line after the start");
                Main.Quit();
                // Only the first file in Log is read; TempData's folder is new, so it holds only
                // this run's file.
                string text = File.ReadAllText(Directory.GetFiles(Path.Combine(data.Root, "Log"))[0]);
                Assert.Contains("Log : Main started", text);
                Assert.Contains("a line after the start", text);
            }
        }

        // ---- 5. the log overlay and the log file ----

        [Fact]
        public void LoggerOverlayTogglesWithCtrlLAndLogToFileAppends()
        {
            using (TempData data = new TempData())
            {
                Game.Start();
                // The Logger starts disabled; Control is held through the frame in which L is
                // pressed, and the check after its release shows the toggle stays on.
                Logger logger = new GameObject("Logger").AddComponent<Logger>();
                Game.Frames(1);
                Assert.False(logger.enabled);
                Input.HoldKey(KeyCode.LeftControl);
                Input.PressKey(KeyCode.L);
                Game.Frames(1);
                Input.ReleaseKey(KeyCode.LeftControl);
                Game.Frames(1);
                Assert.True(logger.enabled);

                // One call with the default second argument and one with false both append; only
                // the last two lines of log.ini are checked, since earlier lines may already be
                // there.
                Logger.LogToFile("first");
                Logger.LogToFile("second", false);
                string[] lines = File.ReadAllLines(Path.Combine(data.Root, "Assets", "log.ini"));
                Assert.Equal(new[] { "first", "second" }, new[] { lines[lines.Length - 2], lines[lines.Length - 1] });
            }
        }

        // ---- 23. weapon combo attacks ----

        [Fact]
        public void WeaponComboPlaysItsStepsInTurnWithTheInvincibleWindow()
        {
            Player player = StartWithPlayer();
            ModFight fight = player.GetModule(MODULE_TYPE.MT_FIGHT) as ModFight;
            // Only step 601 gets MinWuDi and MaxWuDi; strongSeen records whether fight.IsStrong
            // was ever on while the combo ran.
            AttackAnimationInfo.ComboInfoSwordWeapon first = new AttackAnimationInfo.ComboInfoSwordWeapon();
            first.id = 601;
            first.MinWuDi = 0.1f;
            first.MaxWuDi = 0.4f;
            first.ColliderPart1 = -1;
            AttackAnimationInfo.ComboInfoSwordWeapon second = new AttackAnimationInfo.ComboInfoSwordWeapon();
            second.id = 602;
            second.ColliderPart1 = -1;
            AttackNormalWeaponCombo combo = new AttackNormalWeaponCombo(player);
            combo.Init(new AttackAnimationInfo.ComboInfo[] { first, second }, null, Vector3.forward, 0);

            Animation animation = player.roleGameObject.RoleAnimation;
            bool strongSeen = false, secondSeen = false;
            int frames = 0;
            // Update returns true while the combo runs; the loop is capped at 300 frames, ten
            // seconds at 30 a second, and the later frames check fails if the cap rather than the
            // combo's end stopped it.
            while (combo.Update() && frames < 30 * 10)
            {
                Game.Frames(1);
                frames++;
                strongSeen |= fight.IsStrong;
                // Seeing Attack02 shows the combo moved on from its first step to its second.
                secondSeen |= animation.IsPlaying("Attack02");
            }
            Assert.True(strongSeen);
            Assert.True(secondSeen);
            Assert.False(fight.IsStrong);
            Assert.True(frames < 30 * 10);
            // IsStrong must be off again once the combo ends; attack behaviour type 7 is expected
            // to give null.
            Assert.Null(AttackUpdateBase.CreatAttackBev(7));
        }

        // ---- 118. the helper library ----

        [Fact]
        public void HelpersParseTheirListForms()
        {
            // Parsing then formatting gives back "1&2|3" unchanged, so the two calls undo each
            // other on this input.
            Assert.Equal("1&2|3", UnityUtility.UtilityFunction.AnalyticalIntValue(UnityUtility.UtilityFunction.AnalyticalStringValue("1&2|3")));
            // An empty item between two bars is a format error in the string form.
            Assert.Throws<FormatException>(() => UnityUtility.UtilityFunction.AnalyticalStringValue("1||2"));
            // The combined-int form skips items that do not parse, here an empty one and "x", and
            // keeps 5 and 7.
            Assert.Equal(new[] { 5, 7 }, UtilityStringData.GetIntFromCombineStr("5||x|7"));
            // When no item parses it returns null, not an empty array.
            Assert.Null(UtilityStringData.GetIntFromCombineStr("x"));
            // "4,5" has only two parts and is dropped; just the complete triple 1,2,3 is kept.
            Assert.Equal(new[] { new Vector3(1f, 2f, 3f) }, UtilityStringData.GetVector3FromCombineStr("1,2,3|4,5"));
        }

        // ---- 24. hit sensors ----

        [Fact]
        public void SphereSensorReportsEnterStayAndExitOnlyWhileOpen()
        {
            StartWithPlayer();
            ColliderCheckSphereArea sensor = new GameObject("Sensor").AddComponent<ColliderCheckSphereArea>();
            // The sensor sits at z 40, away from the player; the target at x 1 is 1 from its
            // centre, inside the radius of 2.
            sensor.transform.position = new Vector3(0f, 0f, 40f);
            sensor.Radius = 2f;
            GameObject target = new GameObject("Target");
            target.AddComponent<BoxCollider>();
            target.transform.position = new Vector3(1f, 0f, 40f);
            int enter = 0, stay = 0, exit = 0;
            sensor.OnHitEnter = delegate (object o, HitEventArgs e) { if (e.collider.gameObject == target) enter++; };
            sensor.OnHitStay = delegate (object o, HitEventArgs e) { if (e.collider.gameObject == target) stay++; };
            sensor.OnHitExit = delegate (object o, HitEventArgs e) { if (e.collider.gameObject == target) exit++; };
            // Two frames before OpenCheck report nothing, though the target is already inside.
            Game.Frames(2);
            Assert.Equal(0, stay);

            // After opening, three frames give one enter and three stays, so the frame with the
            // enter also counts a stay.
            sensor.OpenCheck();
            Game.Frames(3);
            Assert.Equal(1, enter);
            Assert.Equal(3, stay);
            // Moved to x 10, 10 from the centre and outside the radius, the target gives one exit
            // within a frame.
            target.transform.position = new Vector3(10f, 0f, 40f);
            Game.Frames(1);
            Assert.Equal(1, exit);
            target.transform.position = new Vector3(1f, 0f, 40f);
            Game.Frames(1);
            // Back at x 1 it enters again; that frame adds the fourth stay.
            Assert.Equal(2, enter);
            // CloseCheck reports an exit at once for a collider still inside; afterwards no stays
            // arrive, so the count stays at 4 through the next two frames.
            sensor.CloseCheck();
            Assert.Equal(2, exit);
            Game.Frames(2);
            Assert.Equal(4, stay);
        }

        // ---- 26. hittable targets and breakable props ----

        [Fact]
        public void BreakablePropTakesOneHitPerSwingThroughItsPartsAndBreaks()
        {
            StartWithPlayer();
            GameObject crate = new GameObject("Crate");
            HurtBody body = crate.AddComponent<HurtBody>();
            body.Life = 10f;
            GameObject lid = new GameObject("Lid");
            lid.transform.parent = crate.transform;
            HurtPart part = lid.AddComponent<HurtPart>();
            Game.Frames(1);
            Assert.Same(body, part.body);

            FightInfo hit = new FightInfo();
            hit._calculatedDamage = 4f;
            // Each swing is a new HarmOnce over both the body and its part, which share one
            // HurtBody: a swing costs 4 once, so Life goes 10, 6, 2 instead of losing 8 a swing.
            for (int swing = 0; swing < 2; swing++)
            {
                HarmOnce harm = new HarmOnce();
                harm.SetHarmInfo(hit);
                harm.SetTarget(new HurtGameObject[] { body, part });
            }
            // Life 2 is still above zero, so the crate survives the next frame.
            Assert.Equal(2f, body.Life);
            Game.Frames(1);
            Assert.NotNull(GameObject.Find("Crate"));
            // A direct hit on the part reaches the body: 2 minus 4 drops below zero and the crate
            // is gone a frame later.
            part.Hurt(hit);
            Game.Frames(1);
            Assert.Null(GameObject.Find("Crate"));
        }

        // ---- 29. floating damage numbers ----

        [Fact]
        public void HitsFloatTheirHarmOverTheRoleUntilItFades()
        {
            Player player = StartWithPlayer();
            Role wolf = Game.Spawn(101, new Vector3(0f, 0.1f, 5f));
            Game.Frames(2);
            FightInfo hit = new FightInfo();
            hit._role = player;
            hit._damage = -45f;
            ((ModFight)wolf.GetModule(MODULE_TYPE.MT_FIGHT)).Hurt(hit);
            // Floating numbers are children of FloatOBJ, each named from the struck role followed
            // by _ftx__.
            Transform numbers = GameObject.Find("FloatOBJ").transform;
            Assert.Equal(1, numbers.childCount);
            Assert.StartsWith("Wolf_ftx__", numbers.GetChild(0).name);
            // The sign and two digits.
            Assert.Equal(3, numbers.GetChild(0).childCount);
            // After 130 frames, about 4.3 seconds at 30 a second, the only number has faded and
            // been removed.
            Game.Frames(130);
            Assert.Equal(0, numbers.childCount);
        }

        // A number shown after an earlier one has faded lasts its full time, though an older one
        // is still up.
        [Fact]
        public void ANumberShownAfterAnotherFadedOutlivesTheOlderOne()
        {
            Player player = StartWithPlayer();
            Role wolf = Game.Spawn(101, new Vector3(0f, 0.1f, 5f));
            Game.Frames(2);
            FightInfo hit = new FightInfo();
            hit._role = player;
            hit._damage = -5f;
            ModFight fight = (ModFight)wolf.GetModule(MODULE_TYPE.MT_FIGHT);
            fight.Hurt(hit);
            Transform numbers = GameObject.Find("FloatOBJ").transform;
            Game.Frames(20);
            fight.Hurt(hit);
            // Waits, at most 200 frames, for the first number to go; the second, shown 20 frames
            // after it, is still up then.
            for (int i = 0; i < 200 && numbers.childCount == 2; i++)
                Game.Frames(1);
            Assert.Equal(1, numbers.childCount);
            // The third number is shown at that moment beside the second, so two are up.
            fight.Hurt(hit);
            Assert.Equal(2, numbers.childCount);
            // The second number fades 20 frames after the first; the third is still up then.
            Game.Frames(25);
            Assert.Equal(1, numbers.childCount);
        }

        // ---- 30. area zones ----

        [Fact]
        public void BuffZoneGivesItsBuffWhileThePlayerStaysAndDeadAreaTakesMonsters()
        {
            Player player = StartWithPlayer();
            GameObject zone = new GameObject("GuardZone");
            zone.transform.position = new Vector3(0f, 1f, -40f);
            BoxCollider box = zone.AddComponent<BoxCollider>();
            box.size = new Vector3(4f, 3f, 4f);
            box.isTrigger = true;
            // The zone is centred at y 1 and z -40 with a 4 by 3 by 4 trigger box, so a player
            // standing at z -40 on the ground is inside it.
            zone.AddComponent<AreaTriggerBuff>().BuffID = 1003;
            ModBuffProperty buffs = player.GetModule(MODULE_TYPE.MT_BUFF) as ModBuffProperty;
            Game.Frames(1);
            Assert.False(buffs.ContainBuff(1003));
            player.SetPos(new Vector3(0f, 0f, -40f));
            Game.Frames(2);
            Assert.True(buffs.ContainBuff(1003));
            // At z -60 the player is well outside; the buff is expected gone within two frames, so
            // it lasts only while he stays in the zone.
            player.SetPos(new Vector3(0f, 0f, -60f));
            Game.Frames(2);
            Assert.False(buffs.ContainBuff(1003));

            GameObject pit = new GameObject("Pit");
            pit.transform.position = new Vector3(30f, 0f, -30f);
            BoxCollider pitBox = pit.AddComponent<BoxCollider>();
            pitBox.size = new Vector3(4f, 4f, 4f);
            pitBox.isTrigger = true;
            pit.AddComponent<DeadArea>();
            Assert.Equal(GMFunctions.COMMAND_RESULT.SUCCESS, GMFunctions.HandleCommand("creatmonster 101"));
            // creatmonster without a count spawns one role; the last entry of RoleObjList is taken
            // as that new monster.
            Role wolf = SceneManager.RoleMan.RoleObjList[SceneManager.RoleMan.RoleObjList.Count - 1];
            Assert.IsAssignableFrom<Monster>(wolf);
            player.SetPos(new Vector3(30f, 0f, -30f));
            // Player and wolf both stand in the pit; DeadArea takes the monster off the role list
            // while the player stays listed.
            wolf.SetPos(new Vector3(30f, 0f, -30f));
            Game.Frames(2);
            Assert.DoesNotContain(wolf, SceneManager.RoleMan.RoleObjList);
            Assert.Contains(player, SceneManager.RoleMan.RoleObjList);
        }

        // ---- 33. soul orbs and item drops ----

        [Fact]
        public void SoulOrbsFlyToThePlayerAndCreditTheirValue()
        {
            Player player = StartWithPlayer();
            // The soul total before the orbs; three orbs should each add DEFAULT_SOULE_VALUE to
            // it.
            float souls = player.m_cModAttribute.GetAttributeValue(ATTRIBUTE_TYPE.ATT_HunVal);
            SoulEffect.Create(SoulEffect.GET_VALUE_TYPE.SOULE, player.GetPos() + new Vector3(3f, 1f, 3f), 3);
            Assert.Equal(3, UnityEngine.Object.FindObjectsOfType<SoulEffect>().Length);
            // Five seconds of frames lets every orb reach the player and be destroyed; the total
            // is compared to three decimals.
            Game.Frames(30 * 5);
            Assert.Empty(UnityEngine.Object.FindObjectsOfType<SoulEffect>());
            Assert.Equal(souls + 3 * SoulEffect.DEFAULT_SOULE_VALUE, player.m_cModAttribute.GetAttributeValue(ATTRIBUTE_TYPE.ATT_HunVal), 3);
        }

        [Fact]
        public void SoulTotalsPastEachThresholdSetThatThresholdsTalentHelp()
        {
            Player player = StartWithPlayer();
            int[] totals = { 2000, 5000, 8000, 10000, 15000 };
            int[] helps = { 1000604, 1000600, 1000601, 1000602, 1000603 };
            for (int i = 0; i < totals.Length; i++)
            {
                // Each round sets the total one orb's value below a threshold, so one orb lifts it
                // exactly to it: for 2000, 2000 minus the value plus the value gives 2000 and
                // LeftSoulHelpID 1000604.
                player.m_cModAttribute.SetAttributeNum(ATTRIBUTE_TYPE.ATT_HunVal, totals[i] - SoulEffect.DEFAULT_SOULE_VALUE, false);
                SoulEffect.Create(SoulEffect.GET_VALUE_TYPE.SOULE, player.GetPos() + new Vector3(3f, 1f, 3f), 1);
                Game.Frames(30 * 5);
                Assert.Equal(helps[i], player.m_cAdeptSystem.LeftSoulHelpID);
            }
        }

        [Fact]
        public void DropRulesGiveItemAndCountPairs()
        {
            // GetItemIdList returns one flat list of id and count pairs; in the first call rules 0
            // and 4242 add nothing, so only rule 2's items appear.
            StartWithPlayer();
            // Rule 2 gives every item of its list: two pills and one fang.
            Assert.Equal(new[] { 2010001, 2, 3010001, 1 }, DropItemManager.GetItemIdList(new System.Collections.Generic.List<int> { 0, 2, 4242 }).ToArray());
            // Rule 3 gives one item of its list.
            System.Collections.Generic.List<int> one = DropItemManager.GetItemIdList(new System.Collections.Generic.List<int> { 3 });
            // Rule 3 still yields one pair, an id and its count, and the id is one of the two of
            // its list.
            Assert.Equal(2, one.Count);
            Assert.Contains(one[0], new[] { 2010001, 3010001 });
        }

        // ---- 34. the NPC role ----

        [Fact]
        public void NpcIsMadeFromItsTableRowAtTheSpawnPoint()
        {
            StartWithPlayer();
            GameObjSpawn.SpawnInfo spawn = new GameObjSpawn.SpawnInfo();
            spawn.SType = GameObjSpawn.SpawnType.NPC;
            // ObjectType picks the NPC table row; row 1 is expected to give a role named Villager.
            spawn.ObjectType = 1;
            spawn.position = new Vector3(4f, 0f, 4f);
            spawn.rotation = Quaternion.identity;
            // The false argument skips the birth; SpawnWolf with true is shown below to start in
            // the SPAWN state.
            Npc npc = SceneManager.RoleMan.CreateRoleGO(spawn, false) as Npc;
            Assert.NotNull(npc);
            Assert.Equal(ROLE_TYPE.RT_NPC, npc._roleType);
            Assert.Equal("Villager", npc.RoleName);
            // NPC ids start at BaseRole.NPC_ID, which keeps them apart from other roles' ids.
            Assert.True(npc.ID >= BaseRole.NPC_ID);
            Assert.NotNull(npc.gameObject.GetComponent<NPCClick>());
            // A plain NPC (behaviour tree -1) has no AI or fight modules.
            Assert.Null(npc.GetModule(MODULE_TYPE.MT_AI_BEHAVIOR));
            Assert.NotNull(npc.GetModule(MODULE_TYPE.MT_ATTRIBUTE));
            Assert.Equal(4f, npc.GetPos().x, 3);
            // A row missing from the table gives null rather than a role.
            Assert.Null(SceneManager.RoleMan.CreateRoleGO(new GameObjSpawn.SpawnInfo { SType = GameObjSpawn.SpawnType.NPC, ObjectType = 4242 }, false));
            Game.Frames(2);
        }

        [Fact]
        public void WatchmanWalksBetweenTheWalkPathPoints()
        {
            StartWithPlayer();
            // Spawn script 4 is run through the script manager and is expected to create NPC type
            // 2.
            Assert.True(GameData.Instance.ScrMan.Exec((int)SD_MODULE_TYPE.SDMT_SPAWN_MONSTER, 4));
            Role npc = SceneManager.RoleMan.GetRoleByType(ROLE_TYPE.RT_NPC, 2);
            // Tree 5: to the well (walk path 1, 0 0 10), then the gate (2, 6 0 0), and round again.
            Game.Frames(115);
            Assert.True(npc.GetPos().z > 9f);
            // Traced: after 115 frames the NPC is near the well at z over 9, 185 more bring it to
            // the gate at x over 5 and z under 1, and 100 more see it heading back with z over 2.
            Game.Frames(185);
            Assert.True(npc.GetPos().x > 5f && npc.GetPos().z < 1f);
            Game.Frames(100);
            Assert.True(npc.GetPos().z > 2f);
        }

        // ---- 114. the GM console ----

        static float Money(Player player)
        {
            // Money is read through the attribute module as ATT_MONEY.
            ModAttribute att = player.GetModule(MODULE_TYPE.MT_ATTRIBUTE) as ModAttribute;
            return att.GetAttributeValue(ATTRIBUTE_TYPE.ATT_MONEY);
        }

        [Fact]
        public void GmConsoleRunsTypedCommandsFromItsTable()
        {
            Player player = StartWithPlayer();
            bool debug = Config.DEBUG;
            // The console is used with Config.DEBUG on; the original value is put back in finally.
            Config.DEBUG = true;
            try
            {
                GMConsole.OpenConsole();
                // Opening the console turns the play hotkeys off straight away.
                Assert.False(KeyManager.hotKeyEnabled);
                Game.Frames(1);
                float money = Money(player);
                // QueueText types into the console's field on the next frame, and QueueClick
                // presses the button labelled 确定, which runs the line.
                GUI.QueueText("AddMoney 250");
                Game.Frames(1);
                GUI.QueueClick("确定");
                Game.Frames(1);
                Assert.Equal(money + 250f, Money(player));

                // By number, and Enter runs the line and closes the console.
                GUI.QueueText("10 50");
                // The line names its command by table number; 10 is expected to add money, so a
                // further 50 brings the total to money plus 300.
                Game.Frames(1);
                Input.PressKey(KeyCode.Return);
                Game.Frames(2);
                Assert.Equal(money + 300f, Money(player));
                // Enter closed the console: its instance is cleared and the hotkeys are back on.
                Assert.Null(GMConsole.instance);
                Assert.True(KeyManager.hotKeyEnabled);
            }
            finally
            {
                Config.DEBUG = debug;
            }
        }

        [Fact]
        public void GmCommandsAnswerUnknownEmptyAndBadArguments()
        {
            StartWithPlayer();
            // An unknown number answers COMMAND_NOT_EXIST just like an unknown name, and a line of
            // only spaces and tabs is COMMAND_EMPTY.
            Assert.Equal(GMFunctions.COMMAND_RESULT.COMMAND_NOT_EXIST, GMFunctions.HandleCommand("nosuchcommand 1"));
            Assert.Equal(GMFunctions.COMMAND_RESULT.COMMAND_NOT_EXIST, GMFunctions.HandleCommand("999"));
            Assert.Equal(GMFunctions.COMMAND_RESULT.COMMAND_EMPTY, GMFunctions.HandleCommand(" \t "));
            // AddMoney and addmoney both reach the money command, so names match regardless of
            // case; a missing argument is PARAMETER_LACK and a non-number is PARAMETER_ERROR.
            Assert.Equal(GMFunctions.COMMAND_RESULT.PARAMETER_LACK, GMFunctions.HandleCommand("AddMoney"));
            Assert.Equal(GMFunctions.COMMAND_RESULT.PARAMETER_ERROR, GMFunctions.HandleCommand("addmoney lots"));
            // An unknown monster id is a parameter error, while an unknown item id gives FAIL.
            Assert.Equal(GMFunctions.COMMAND_RESULT.PARAMETER_ERROR, GMFunctions.HandleCommand("creatmonster 424242"));
            Assert.Equal(GMFunctions.COMMAND_RESULT.FAIL, GMFunctions.HandleCommand("additem 424242"));
        }

        [Fact]
        public void GmCreatMonsterSpawnsBesideThePlayerAndItemsGoToTheBag()
        {
            Player player = StartWithPlayer();
            int roles = SceneManager.RoleMan.RoleObjList.Count;
            // A count of 2 adds two roles at the end of the list, so the entry at the old count is
            // the first new monster.
            Assert.Equal(GMFunctions.COMMAND_RESULT.SUCCESS, GMFunctions.HandleCommand("creatmonster 101 2"));
            Assert.Equal(roles + 2, SceneManager.RoleMan.RoleObjList.Count);
            Role monster = SceneManager.RoleMan.RoleObjList[roles];
            // The spawned monster is expected within 8 of the player.
            Assert.True(Vector3.Distance(player.GetPos(), monster.GetPos()) < 8f);

            Assert.Equal(GMFunctions.COMMAND_RESULT.SUCCESS, GMFunctions.HandleCommand("additem 2010001 3"));
            Assert.Equal(GMFunctions.COMMAND_RESULT.SUCCESS, GMFunctions.HandleCommand("levelup"));
            // Role notes: only a role of the journal table (conf/Note/RoleShowData) is recorded.
            Assert.Equal(GMFunctions.COMMAND_RESULT.SUCCESS, GMFunctions.HandleCommand("addrolenote 103"));
            Assert.Contains(103, player.SystemHandbook.RoleKnown);
            // Role 104 is not in the journal table, so recording it fails.
            Assert.Equal(GMFunctions.COMMAND_RESULT.FAIL, GMFunctions.HandleCommand("addrolenote 104"));
        }

        // ---- 116. the input gate and the hotkeys ----

        [Fact]
        public void InputGateMutesKeysAxesAndHotkeys()
        {
            Game.Start();
            int normal = 0, ui = 0;
            KeyManager.addNormalKey(KeyCode.J, delegate { normal++; });
            KeyManager.addUIKey(KeyCode.K, delegate { ui++; });
            try
            {
                // Pressing the mutual key and holding D gives a mutual key-down and a horizontal
                // axis of 1 on the next frame.
                Input.PressKey(InputManager.MUTUAL_KEY);
                Input.HoldKey(KeyConstant.D);
                Game.Frames(1);
                Assert.True(InputManager.GetMutualKeyDown());
                Assert.Equal(1f, InputManager.GetHorizontal());
                // With enableInput off, the mutual key and the axis read as off and J's normal
                // handler does not run.
                InputManager.enableInput = false;
                Assert.False(InputManager.GetMutualKey());
                Assert.Equal(0f, InputManager.GetHorizontal());
                Input.PressKey(KeyCode.J);
                Game.Frames(1);
                Assert.Equal(0, normal);
                // Input is switched back on before the hotkey part, so only hotKeyEnabled decides
                // what follows.
                InputManager.enableInput = true;

                // A menu turns the play keys off; the UI keys still answer.
                KeyManager.hotKeyEnabled = false;
                // With hotkeys off, J's normal handler stays silent while K's UI handler still
                // fires.
                Input.PressKey(KeyCode.J);
                Input.PressKey(KeyCode.K);
                Game.Frames(1);
                Assert.Equal(0, normal);
                Assert.Equal(1, ui);
                KeyManager.hotKeyEnabled = true;
                Input.PressKey(KeyCode.J);
                Game.Frames(1);
                Assert.Equal(1, normal);
            }
            finally
            {
                // Everything is put back even after a failure: both flags on, both keys
                // unregistered, D released, and one frame run so the release registers.
                InputManager.enableInput = true;
                KeyManager.hotKeyEnabled = true;
                KeyManager.removeNormalKey(KeyCode.J);
                KeyManager.removeUIKey(KeyCode.K);
                Input.ReleaseKey(KeyConstant.D);
                Game.Frames(1);
            }
        }

        // ---- 117. distance culling, light budget, fog and ambient ----

        [Fact]
        public void LightsMadeByTheLightManagerSwitchTogether()
        {
            StartWithPlayer();
            GameObject near = new GameObject("near");
            // CreateLight makes its own object while AddLightComponent puts the light on a given
            // transform; CloseAllLight and OpenAllLight switch both.
            Light a = LightManager.CreateLight(LightType.Point);
            Light b = LightManager.AddLightComponent(LightType.Spot, near.transform);
            LightManager.CloseAllLight();
            Assert.False(a.gameObject.activeSelf || b.gameObject.activeSelf);
            LightManager.OpenAllLight();
            Assert.True(a.gameObject.activeSelf && b.gameObject.activeSelf);
            Assert.Equal(LightType.Spot, b.type);
        }

        [Fact]
        public void RenderTriggerSetsFogWhenThePlayerWalksInAndBlendsDensity()
        {
            Player player = StartWithPlayer();
            // RenderSettings is global, so fog is first set to known values for the checks before
            // and after entering.
            RenderSettings.fog = false;
            RenderSettings.fogDensity = 0.1f;
            GameObject zone = new GameObject("FogZone");
            zone.transform.position = player.GetPos() + new Vector3(0f, 0f, -30f);
            zone.AddComponent<BoxCollider>().size = new Vector3(4f, 4f, 4f);
            RenderTrigger trigger = zone.AddComponent<RenderTrigger>();
            trigger.fogMode = FogMode.ExponentialSquared;
            trigger.fogDensity = 0.02f;
            trigger.fogColor = Color.red;
            Game.Frames(1);
            // One frame after the zone is made, with the player 30 away, fog and density are still
            // untouched.
            Assert.False(RenderSettings.fog);
            Assert.Equal(0.1f, RenderSettings.fogDensity);

            // On entry fog switches on and the mode is set within two frames, while the density
            // blends over time: after 40 more frames it has moved from 0.1 to 0.02.
            player.SetPos(zone.transform.position);
            Game.Frames(2);
            Assert.True(RenderSettings.fog);
            Assert.Equal(FogMode.ExponentialSquared, RenderSettings.fogMode);
            Game.Frames(40);
            Assert.Equal(0.02f, RenderSettings.fogDensity, 3);
            Assert.True(RenderSettings.fogColor.r > 0.95f && RenderSettings.fogColor.g < 0.05f);

            // UseUIAmbientLight(true) swaps the ambient colour for white; false brings back the
            // colour given to AmbientLightSettings.
            RenderManager.AmbientLightSettings(Color.gray);
            RenderManager.UseUIAmbientLight(true);
            Assert.Equal(Color.white, RenderSettings.ambientLight);
            RenderManager.UseUIAmbientLight(false);
            Assert.Equal(Color.gray, RenderSettings.ambientLight);
        }

        // ---- 27. hit reactions ----

        // The reaction that a hit rule gives for an attack type: its HurtBevData row, made by the factory.
        static RoleHurtBev Reaction(HurtRuleData.Data rule, int attackType, Role role)
        {
            // HurtChangeRule maps the attack type to a HurtBevData row; the row's Type picks the
            // reaction class from the factory.
            HurtBevData.Data row = Singleton<HurtBevData>.GetInstance().GetData(rule.HurtChangeRule[attackType]);
            RoleHurtBev bev = Singleton<RoleHurtBevFactory>.GetInstance().GetHurtBev(row.Type);
            int index = 0;
            // The row's StrData is read from index 0 into the reaction, then the actor is set and
            // Reset called, in that order, before it is handed back.
            bev.ReadData(row.StrData, ref index);
            bev.SetActor(role);
            bev.Reset();
            return bev;
        }

        // Ticks a reaction the way the hurt state would, once a frame, until it ends.
        static int RunReaction(RoleHurtBev bev, System.Action each)
        {
            // Returns the frame count; the cap of 180 frames, six seconds at 30 a second, turns a
            // reaction that never ends into a failed assertion rather than a hang.
            int frames = 0;
            while (bev.Update() && frames < 30 * 6)
            {
                each();
                Game.Frames(1);
                frames++;
            }
            Assert.True(frames < 30 * 6);
            return frames;
        }

        [Fact]
        public void HitRuleReactionsFlinchThenRecoverAndPushTheRoleBack()
        {
            Player player = StartWithPlayer();
            Monster wolf = SpawnWolf(player.GetPos() + new Vector3(0f, 0f, 5f), false);
            Game.Frames(2);
            // Rule (1, 0): attack type 0 gives a normal flinch and type 1 a recede.
            HurtRuleData.Data rule = Singleton<HurtRuleData>.GetInstance().GetData(1, 0);
            Animation clips = wolf.roleGameObject.RoleAnimation;

            RoleHurtBev flinch = Reaction(rule, 0, wolf);
            Assert.IsType<RoleHurtNormal>(flinch);
            bool hurtClip = false;
            RunReaction(flinch, delegate { hurtClip |= clips.IsPlaying("Hurt"); });
            Assert.True(hurtClip);
            Assert.True(flinch.IsRecover);

            FightInfo hit = new FightInfo();
            hit.attackPoint = player.GetPos();
            RoleHurtBev back = Reaction(rule, 1, wolf);
            Assert.IsType<RoleHurtRecede>(back);
            // The recede takes its push from AttackEffectData row (1, 1, NORMAL) and the hit point
            // at the player, so the wolf is driven away from him by more than 2.
            back.GetData(Singleton<AttackEffectData>.GetInstance().GetData(1, 1, (int)HURT_STATE.NORMAL), hit);
            float before = Vector3.Distance(player.GetPos(), wolf.GetPos());
            bool backClip = false;
            RunReaction(back, delegate { backClip |= clips.IsPlaying("HitBack"); });
            Assert.True(backClip);
            Assert.True(Vector3.Distance(player.GetPos(), wolf.GetPos()) > before + 2f);
        }

        [Fact]
        public void PhysicalHitsChooseFlyOrStandByTheirForce()
        {
            Player player = StartWithPlayer();
            Monster wolf = SpawnWolf(player.GetPos() + new Vector3(0f, 0f, 5f), false);
            Game.Frames(2);
            Animation clips = wolf.roleGameObject.RoleAnimation;
            float ground = wolf.GetPos().y, top = ground;
            FightInfo hit = new FightInfo();
            hit.attackPoint = player.GetPos();
            // Traced: an upward force of 8 lifts the wolf more than 0.5 above its ground height;
            // it lands back on it to two decimals and plays StandUp.
            hit.attackForce = new Vector3(0f, 8f, 3f);
            RoleHurtPhysics fly = new RoleHurtPhysics();
            fly.SetActor(wolf);
            fly.SetBev(hit);
            bool standUp = false;
            RunReaction(fly, delegate
            {
                top = Mathf.Max(top, wolf.GetPos().y);
                standUp |= clips.IsPlaying("StandUp");
            });
            Assert.True(top > ground + 0.5f);
            Assert.Equal(ground, wolf.GetPos().y, 2);
            Assert.True(standUp);

            // No force: a flinch where it stands.
            RoleHurtPhysics stand = new RoleHurtPhysics();
            stand.SetActor(wolf);
            // A default FightInfo carries no force, so the physics reaction flinches in place and
            // the wolf does not move at all.
            stand.SetBev(new FightInfo());
            Vector3 at = wolf.GetPos();
            bool hurtClip = false;
            RunReaction(stand, delegate { hurtClip |= clips.IsPlaying("Hurt"); });
            Assert.True(hurtClip);
            Assert.Equal(at, wolf.GetPos());
            // ShaRuHuan1 is expected to have no reaction in the factory and gives null.
            Assert.Null(Singleton<RoleHurtBevFactory>.GetInstance().GetHurtBev(RoleHurtBevType.ShaRuHuan1));
        }

        // ---- 31. monster spawn behaviours ----

        static Monster SpawnWolf(Vector3 pos, bool born)
        {
            GameObjSpawn.SpawnInfo spawn = new GameObjSpawn.SpawnInfo();
            spawn.SType = GameObjSpawn.SpawnType.MONSTER;
            spawn.ObjectType = 101;
            spawn.position = pos;
            spawn.rotation = Quaternion.identity;
            // The born flag is passed straight to CreateRoleGO: true starts the monster in its
            // SPAWN state, hidden.
            return SceneManager.RoleMan.CreateRoleGO(spawn, born) as Monster;
        }

        [Fact]
        public void SpawnedMonsterPlaysItsBirthHiddenAndInvincibleThenIdles()
        {
            Player player = StartWithPlayer();
            Monster wolf = SpawnWolf(player.GetPos() + new Vector3(5f, 0f, 5f), true);
            ModFight fight = wolf.GetModule(MODULE_TYPE.MT_FIGHT) as ModFight;
            Assert.Equal(CONTROL_STATE.SPAWN, wolf.modMFS.GetCurrentStateId());
            Assert.True(wolf.roleGameObject.IsHiding);
            bool invincible = false, spawnClip = false;
            int frames = 0;
            // Runs until the state leaves SPAWN or 150 frames pass; invincibility and the Spawn
            // clip need only be seen once, and both they and the hiding end with the state.
            while (wolf.modMFS.GetCurrentStateId() == CONTROL_STATE.SPAWN && frames < 30 * 5)
            {
                Game.Frames(1);
                frames++;
                invincible |= fight.IsInvincible;
                spawnClip |= wolf.roleGameObject.RoleAnimation.IsPlaying("Spawn");
            }
            Assert.True(frames < 30 * 5);
            Assert.Equal(CONTROL_STATE.IDLE, wolf.modMFS.GetCurrentStateId());
            Assert.True(invincible);
            Assert.True(spawnClip);
            Assert.False(fight.IsInvincible);
            Assert.False(wolf.roleGameObject.IsHiding);
        }

        [Fact]
        public void JumpBirthLeapsAndStatueBirthBreaksWhenThePlayerComesNear()
        {
            Player player = StartWithPlayer();
            Monster wolf = SpawnWolf(player.GetPos() + new Vector3(5f, 0f, 5f), false);
            Game.Frames(1);
            float ground = wolf.GetPos().y, top = ground;
            // BornData row 101 is a jump birth; traced frame by frame, the wolf rises more than
            // 0.5 and lands back at its ground height.
            RoleBornBev jump = Singleton<BornData>.GetInstance().GetData(101);
            Assert.IsType<RoleJumpBorn>(jump);
            jump.SetActor(wolf);
            int frames = 0;
            while (jump.Update() && frames < 30 * 5)
            {
                Game.Frames(1);
                frames++;
                top = Mathf.Max(top, wolf.GetPos().y);
            }
            Assert.True(frames < 30 * 5);
            Assert.True(top > ground + 0.5f);
            Assert.Equal(ground, wolf.GetPos().y, 2);

            // The statue stands frozen while the player is far and breaks when it comes within 3.
            Monster statue = SpawnWolf(player.GetPos() + new Vector3(20f, 0f, 0f), false);
            Game.Frames(1);
            RoleBornBev born = Singleton<BornData>.GetInstance().GetData(102);
            born.SetActor(statue);
            // With the player 20 away, the statue birth keeps running for 30 frames and its pieces
            // stay kinematic.
            for (int i = 0; i < 30; i++)
            {
                Assert.True(born.Update());
                Game.Frames(1);
            }
            GameObject body = GameObject.Find("WolfStatue(Clone)");
            Assert.NotNull(body);
            Rigidbody piece = body.transform.Find("Head").GetComponent<Rigidbody>();
            Assert.True(piece.isKinematic);
            // Moved 2 away, the birth ends within 150 frames and the Head piece becomes a falling
            // rigidbody.
            player.SetPos(statue.GetPos() + new Vector3(2f, 0f, 0f));
            frames = 0;
            while (born.Update() && frames < 30 * 5)
            {
                Game.Frames(1);
                frames++;
            }
            Assert.True(frames < 30 * 5);
            Assert.False(piece.isKinematic);
            Assert.True(piece.useGravity);
            // Two seconds later the broken statue body is gone; an unknown row gives null.
            Game.Frames(30 * 2);
            Assert.Null(GameObject.Find("WolfStatue(Clone)"));
            Assert.Null(Singleton<BornData>.GetInstance().GetData(4242));
        }

        // ---- 32. death behaviours ----

        [Fact]
        public void MonsterBodyStaysByItsDieRuleAndThePlayersDeathOpensTheDiePanel()
        {
            Player player = StartWithPlayer();
            Monster wolf = SpawnWolf(player.GetPos() + new Vector3(5f, 0f, 5f), false);
            Game.Frames(1);
            // Die(false) marks the wolf as dying and sets its HP to 0 at once; the Dead clip is
            // playing two frames later.
            wolf.Die(false);
            Assert.True(wolf.IsDieing());
            Assert.Equal(0f, (wolf.GetModule(MODULE_TYPE.MT_ATTRIBUTE) as ModAttribute).GetAttributeValue(ATTRIBUTE_TYPE.ATT_HP));
            Game.Frames(2);
            Assert.True(wolf.roleGameObject.RoleAnimation.IsPlaying("Dead"));
            // Rule 0: the 1 s clip, then the body stays 3 s.
            Game.Frames(30 * 3);
            Assert.Contains(wolf, SceneManager.RoleMan.RoleObjList);
            // Clip of 1 s plus a stay of 3 s is 4 s: at 3 s the wolf is still listed, and by 5 s
            // it is removed and dead.
            Game.Frames(30 * 2);
            Assert.DoesNotContain(wolf, SceneManager.RoleMan.RoleObjList);
            Assert.True(wolf.IsDead());

            // The player is not removed on death; the Die panel opens within two seconds instead.
            Assert.False(DiePanelShown());
            player.Die(false);
            Game.Frames(30 * 2);
            Assert.True(DiePanelShown());
            Assert.Contains(player, SceneManager.RoleMan.RoleObjList);
        }

        static bool DiePanelShown()
        {
            // Matches by name and activeInHierarchy, so a Die panel that exists but is hidden
            // counts as not shown.
            foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>())
                if (t.name == "Die(Clone)" && t.gameObject.activeInHierarchy)
                    return true;
            return false;
        }

        [Fact]
        public void RagdollDeathSinksTheBodyAndEffectDeathEndsAtOnce()
        {
            Player player = StartWithPlayer();
            Monster wolf = SpawnWolf(player.GetPos() + new Vector3(5f, 0f, 5f), false);
            Game.Frames(1);
            Vector3 at = wolf.GetPos();
            // Going ragdoll takes a body off its controller; this wolf has no ragdoll to switch to.
            wolf.roleGameObject.RoleController.enabled = false;
            RoleRagdolDie ragdoll = new RoleRagdolDie();
            ragdoll.SetActor(wolf);
            // The body stays 1 s and then sinks; the loop ends when Update returns false or Enable
            // drops, within 360 frames.
            ragdoll.bodyStayTime = 1f;
            ragdoll.destroyType = (int)RoleDieBev.DESTROY_TYPE.MOVE_DOWN;
            ragdoll.Reset();
            int frames = 0;
            while (ragdoll.Update() && ragdoll.Enable && frames < 30 * 12)
            {
                Game.Frames(1);
                frames++;
            }
            Assert.True(frames < 30 * 12);
            // The sunk body is expected 3 below where it stood, compared to one decimal.
            Assert.Equal(at.y - 3f, wolf.GetPos().y, 1);

            // Effect death finishes on its first Update: it returns false and disables itself.
            RoleEffectDie effect = new RoleEffectDie();
            effect.SetActor(wolf);
            effect.Reset();
            Assert.False(effect.Update());
            Assert.False(effect.Enable);
        }

        // ---- 35. the puppet hero in the UI ----

        [Fact]
        public void PuppetCopiesThePlayerUnderItsOwnCamera()
        {
            Player player = StartWithPlayer();
            PuppetRole puppet = PuppetRole.Instance;
            Assert.False(puppet.roleGameObject.RoleBody.activeSelf);
            // The puppet's body starts hidden; SetRender(true) and Flush show it on the Puppet
            // layer, parented to the puppet camera.
            puppet.SetRender(true);
            puppet.Flush(new Vector3(0f, 100f, 0f), 2f, new Vector3(0.1f, 0f, 0f), true);
            Game.Frames(1);
            int layer = LayerMask.NameToLayer("Puppet");
            Assert.True(puppet.roleGameObject.RoleBody.activeSelf);
            Assert.Equal(layer, puppet.roleGameObject.RoleBody.layer);
            Assert.Same(puppet.CameraObject.transform, puppet.GetTrans().parent);
            // The culling mask is only the Puppet layer's bit, so that camera draws nothing else;
            // the offset's x of 0.1 shows in the local position under it.
            Assert.Equal(1 << layer, puppet.CameraObject.GetComponent<Camera>().cullingMask);
            Assert.Equal(new Vector3(0.1f, -1f, 4.9f), puppet.GetTrans().localPosition);

            // The player changes body: the next Flush gives the puppet the same model.
            Assert.True(player.ChangeModel(101, true));
            // After the player's ChangeModel(101), the next Flush gives the puppet model 101 and
            // keeps it on the Puppet layer.
            puppet.Flush(new Vector3(0f, 100f, 0f), 2f, Vector3.zero, true);
            Game.Frames(1);
            Assert.Equal(101, puppet.roleGameObject.ModelID);
            Assert.Equal(layer, puppet.roleGameObject.RoleBody.layer);
            // DestroySelf removes the PuppetCamera object by the next frame.
            PuppetRole.DestroySelf();
            Game.Frames(1);
            Assert.Null(GameObject.Find("PuppetCamera"));
        }

        // ---- 36. the legacy prototype enemy ----

        [Fact]
        public void PrototypeMobStrikesThePlayerInRangeAndFallsAsARagdoll()
        {
            Player player = StartWithPlayer();
            ModAttribute att = player.GetModule(MODULE_TYPE.MT_ATTRIBUTE) as ModAttribute;
            GameObject go = new GameObject("Wolfling");
            MobCharacter mob = go.AddComponent<MobCharacter>();
            mob.realMeshName = EnemyConfig.REAL_MESH_NAME;
            GameObject phy = LoadMachine.InstantiateObject(ResourceLoader.Load(EnemyConfig.ENEMY_MESH_PATH + "Wolfling", typeof(GameObject)),
                player.GetPos() + new Vector3(0f, 0f, 3f), Quaternion.identity) as GameObject;
            phy.transform.parent = go.transform;
            mob.SetChildrenGameObj(phy, false);
            MobAnimation clips = phy.GetComponentInChildren<MobAnimation>();
            // The clip names are set by ACTION_INDEX before Init, so the mob's idle, attack and
            // hurt play these clips.
            clips.SetAniName(ACTION_INDEX.AN_IDLE, "Idle");
            clips.SetAniName((ACTION_INDEX)350, "Attack01");
            clips.SetAniName(ACTION_INDEX.AN_BEATTACK_0, "Hurt");
            clips.Init();
            mob.Init(0, go.name);
            // With an interval of 1 s a swing starts within 45 frames, and its hit lands 30 frames
            // later, costing the player 100 HP.
            mob.attackInterval = 1f;
            mob.BeginAttack();

            // A swing after the interval; its hit lands a second later.
            float hp = att.GetAttributeValue(ATTRIBUTE_TYPE.ATT_HP);
            bool swing = false;
            for (int i = 0; i < 45; i++)
            {
                Game.Frames(1);
                swing |= clips.IsPlayingAtk();
            }
            Assert.True(swing);
            Game.Frames(30);
            Assert.Equal(hp - 100f, att.GetAttributeValue(ATTRIBUTE_TYPE.ATT_HP));

            AttackInfo blow = new AttackInfo();
            // A 600 blow leaves curHealth at exactly 0.
            blow._damage = 600f;
            mob.BeAttacked(blow);
            Assert.Equal(0f, mob.curHealth);
            // Die switches to a ragdoll: the animated child is deactivated while a child named
            // Wolfling remains.
            mob.Die();
            Assert.True(mob.bRagdoll);
            Assert.False(phy.activeSelf);
            Assert.NotNull(go.transform.Find("Wolfling"));
            // The body is still there after 39 s and gone within 2 s more; the player's HP never
            // takes the second strike.
            Game.Frames(30 * 39);
            Assert.NotNull(GameObject.Find("Wolfling"));
            // The strike still pending when it died never lands.
            Assert.Equal(hp - 100f, att.GetAttributeValue(ATTRIBUTE_TYPE.ATT_HP));
            Game.Frames(30 * 2);
            Assert.Null(GameObject.Find("Wolfling"));
        }

        // ---- 115. the test hotkeys and harnesses ----

        [Fact]
        public void TestTriggerRunsItsScriptAndTheMagicHarnessFillsTheBag()
        {
            Player player = StartWithPlayer();
            int roles = SceneManager.RoleMan.RoleObjList.Count;
            GameObject zone = new GameObject("ScriptZone");
            zone.transform.position = player.GetPos() + new Vector3(0f, 1f, -20f);
            BoxCollider box = zone.AddComponent<BoxCollider>();
            box.size = new Vector3(4f, 3f, 4f);
            box.isTrigger = true;
            // The zone runs script 5103001 on entry; one frame after it is made, nobody is inside
            // and the role count is unchanged.
            zone.AddComponent<TestTrigger>().scriptId = 5103001;
            Game.Frames(1);
            Assert.Equal(roles, SceneManager.RoleMan.RoleObjList.Count);
            // Script 5103001 shows a text and spawns a monster.
            player.SetPos(zone.transform.position - new Vector3(0f, 1f, 0f));
            // Placed at the zone's centre lowered by 1, the player stands at ground height inside
            // the 3-tall box; two frames later one more role exists.
            Game.Frames(2);
            Assert.Equal(roles + 1, SceneManager.RoleMan.RoleObjList.Count);

            // The harness draws labelled buttons; QueueClick presses them by label on the next
            // frame.
            new GameObject("MagicHarness").AddComponent<AttachMagicTest>();
            Game.Frames(1);
            GUI.QueueClick("add magic item to player");
            Game.Frames(1);
            // The harness's add button puts 3 of item 4010001 and 2 of 4030001 in the bag; the
            // magic plane appears only after its own button.
            Assert.Equal(3, player.ItemFolder.GetItemCount(4010001));
            Assert.Equal(2, player.ItemFolder.GetItemCount(4030001));
            Assert.Null(GameObject.Find("UICam/AttachMagicPlane(Clone)"));
            GUI.QueueClick("OPen magic plane");
            Game.Frames(1);
            Assert.NotNull(GameObject.Find("UICam/AttachMagicPlane(Clone)"));
        }

        // ---- 114. the console key that Main binds in the editor ----

        [Fact]
        public void ConsoleKeyOpensTheGmConsoleOnlyInTheEditor()
        {
            bool debug = Config.DEBUG;
            try
            {
                // Two fresh starts, DEBUG off then on: the back-quote opens the console only with
                // DEBUG on, and the open console is what turns the hotkeys off.
                foreach (bool editor in new[] { false, true })
                {
                    Config.DEBUG = editor;
                    Game.Start();
                    Input.PressKey(KeyConstant.BackQuote);
                    Game.Frames(1);
                    Assert.Equal(editor, GMConsole.instance != null);
                    Assert.Equal(!editor, KeyManager.hotKeyEnabled);
                }
            }
            finally
            {
                // Closes any console left open before DEBUG is restored, so later tests start
                // without one.
                GMConsole.CloseConsole();
                Config.DEBUG = debug;
            }
        }
    }
}
