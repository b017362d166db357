/*
 * Exercises the stage scripting pieces against the engine host: gates built from table rows,
 * triggers that react to the player or to monsters, settings saved as XML, placed level fragments,
 * sounds and spawners. Each test first starts the game through Game.Start, Game.StartAtOrigin or
 * Game.StartOnGround. It then builds objects directly or through Place, advances time with
 * Game.Frames and checks activity, positions, attributes or registered names. The helpers Lamp and
 * Cmd build a switchable target and the command aimed at it, so many assertions read a lamp's
 * activeSelf to learn whether a command ran. Tests that move the static SettingSaveLoad.dir put it
 * back in finally.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

namespace Program.Tests
{
    /// <summary>
    /// The tests use engine singletons such as StageGateManager.GetInstance() and Player.Instance,
    /// and each one starts the game before touching them.
    /// </summary>
    public class StageTests
    {
        // A command target: one StageActiveGO that hides or shows a lamp.
        static StageActiveGO Lamp(string name, out GameObject lamp)
        {
            lamp = new GameObject(name);
            StageActiveGO stage = new GameObject(name + "Switch").AddComponent<StageActiveGO>();
            // The lamp is the switch's only target, so its activeSelf shows the last state sent:
            // in the role trigger test, state 1 leaves the lamp inactive and SendCmd(0) makes it
            // active again.
            stage.m_Targets = new GameObject[] { lamp };
            return stage;
        }

        // A designer's fragment (the prefab form) placed into the level, as the host's `place` does.
        internal static GameObject Place(string json, Vector3 at)
        {
            // A fresh GUID in the name keeps repeated or concurrent placements from writing the
            // same temp file.
            string file = Path.Combine(Path.GetTempPath(), "frag-" + System.Guid.NewGuid().ToString("N") + ".json");
            // Fragments use single quotes so they fit in C# string literals; every one becomes a
            // double quote here, so fragment text cannot hold a literal apostrophe.
            File.WriteAllText(file, json.Replace('\'', '"'));
            // finally deletes the temp file even if EngineHost.Place throws; the placed object is
            // returned to the caller.
            try { return EngineHost.Place(file, at); }
            finally { File.Delete(file); }
        }

        // The gate that event 1 closes (script 5104001 sends state 1 to level component 4901).
        const string Bars = "{'name':'Gate','components':[{'type':'StageActiveGO','id':4901,'m_Targets':['@Bars']}],'children':[{'name':'Bars'}]}";

        /// <summary>
        /// Builds one command: when it fires, state is sent to target's GameObject. The first
        /// StageGateTriggerArgs argument is left null.
        /// </summary>
        static StageGateTriggerArgsCombine Cmd(StageState target, int state)
        {
            StageGateTriggerArgsCombine c = new StageGateTriggerArgsCombine();
            c.Obj = target.gameObject;
            // The state value is whatever the target understands; for a StageActiveGO lamp, 1
            // leaves it hidden.
            c.Param = new StageGateTriggerArgs(null, state);
            return c;
        }

        [Fact]
        public void GateSettingAddsTableGatesThatTheManagerRunsByName()
        {
            // Game.Start runs before any gate object exists, so the manager is ready when the
            // setting registers.
            Game.Start();
            GameObject door = new GameObject("SettingDoor");
            // The door stays inactive while the component is added, so m_lstArgs is filled before
            // the setting starts; re-activating it then starts it with both rows.
            door.SetActive(false);
            StageGateSetting setting = door.AddComponent<StageGateSetting>();
            setting.m_lstArgs = new List<string> { "1", "99" };   // 99: not in the table, skipped
            door.SetActive(true);
            // One frame is enough for the setting to add an SGMonoDisAppearAtOnce and register the
            // door under its GameObject name.
            Game.Frames(1);
            SGMonoDisAppearAtOnce gate = door.GetComponent<SGMonoDisAppearAtOnce>();
            Assert.NotNull(gate);
            Assert.Same(door, StageGateManager.GetInstance().GetSGObjById("SettingDoor"));
            Assert.True(door.activeSelf);

            StageGateManager gates = StageGateManager.GetInstance();
            // A disabled gate still makes Excute return true, but the door stays visible.
            gates.SetEnable("SettingDoor", false);
            Assert.True(gates.Excute("SettingDoor"));
            Assert.True(door.activeSelf);
            gates.SetEnable("SettingDoor", true);
            // Once re-enabled, the first run hides the door.
            gates.Excute("SettingDoor");
            Assert.False(door.activeSelf);
            // Naming the component type runs that gate again, and the second run shows the door,
            // so the gate toggles.
            gates.Excute("SettingDoor", "SGMonoDisAppearAtOnce");
            Assert.True(door.activeSelf);
            // Row 1 allows two runs.
            gates.Excute("SettingDoor");
            // A third run leaves the door active.
            Assert.True(door.activeSelf);
            // An unknown id makes Excute return false instead of throwing.
            Assert.False(gates.Excute("NoSuchGate"));
        }

        [Fact]
        public void MovingPlatformCarriesThePlayerToItsEndAndBackOnTheNextRide()
        {
            Game.Start();
            Player p = Player.Instance;
            // The player stands at the origin, inside the box the platform is about to get, and
            // five frames let him settle.
            p.SetPos(new Vector3(0, 0.1f, 0));
            Game.Frames(5);
            GameObject platform = new GameObject("Platform");
            // As in the gate test, the platform is inactive while its components are added, so row
            // 2 is in place when it starts.
            platform.SetActive(false);
            BoxCollider box = platform.AddComponent<BoxCollider>();
            box.isTrigger = true;
            box.size = new Vector3(2, 3, 2);
            platform.AddComponent<StageGateSetting>().m_lstArgs = new List<string> { "2" };
            platform.SetActive(true);
            Game.Frames(3);
            // After the three start frames, the test expects 45 more to bring the platform to
            // (4,0,0) and the player along within half a unit.
            Game.Frames(45);
            Assert.Equal(new Vector3(4, 0, 0), platform.transform.position);
            Assert.InRange(p.GetPos().x, 3.5f, 4.5f);
            // The next run goes back the other way.
            StageGateManager.GetInstance().Excute("Platform");
            // Excute by the platform's name starts the return ride, and the platform is expected
            // back at zero after 45 frames.
            Game.Frames(45);
            Assert.Equal(Vector3.zero, platform.transform.position);
        }

        // A plain object whose public string fields are saved as XML.
        public class LiftSettings
        {
            /// <summary>
            /// Only public string fields, so the file written by Save holds one entry per field.
            /// </summary>
            public string m_Name = "lift";
            public string m_Speed = "2";
        }

        [Fact]
        public void SettingsSaveAsXmlLoadBackAndARenamedFieldIsRefused()
        {
            Game.Start();
            // dir is static; a fresh temp folder keeps these saves apart, and finally deletes the
            // folder and restores the old path.
            string keep = SettingSaveLoad.dir;
            SettingSaveLoad.dir = Path.Combine(Path.GetTempPath(), "stage-xmls-" + System.Guid.NewGuid().ToString("N"));
            try
            {
                LiftSettings s = new LiftSettings();
                s.m_Speed = "5";
                // The index is the file name, so slot 7 is saved as dir + "//7".
                SettingSaveLoad.Save(s, 7);
                Assert.False(SettingSaveLoad.hasError);
                Assert.True(File.Exists(SettingSaveLoad.dir + "//7"));
                s.m_Speed = "9";
                SettingSaveLoad.Load(s, 7);
                Assert.False(SettingSaveLoad.hasError);
                Assert.Equal("5", s.m_Speed);

                // Slot 8 has no file, so Load sets hasError instead of throwing and leaves s
                // unchanged.
                SettingSaveLoad.Load(s, 8);
                Assert.True(SettingSaveLoad.hasError);
                // A file whose fields no longer match the object is neither loaded nor overwritten.
                File.WriteAllText(SettingSaveLoad.dir + "//7", SettingSaveLoad.SerializeToString(
                    new List<DataField> { new DataField("System.String", "m_Other", null), new DataField("System.String", "m_Speed", null) }));
                // The file now holds DataFields (type name, field name, null value) for m_Other
                // and m_Speed, while LiftSettings has m_Name and m_Speed; that mismatch makes Save
                // set hasError.
                SettingSaveLoad.Save(s, 7);
                Assert.True(SettingSaveLoad.hasError);
                Assert.Contains("m_Other", File.ReadAllText(SettingSaveLoad.dir + "//7"));
            }
            finally
            {
                Directory.Delete(SettingSaveLoad.dir, true);
                SettingSaveLoad.dir = keep;
            }
        }

        // Settings with an unset text field and number fields.
        public class DoorSettings
        {
            public string m_Name = "door";
            /// <summary>
            /// m_Key is never set, so the round trip must bring it back as null.
            /// </summary>
            public string m_Key;
            /// <summary>
            /// An int and a float check that non-string fields are saved and parsed back too.
            /// </summary>
            public int m_Count = 1;
            public float m_Delay = 0.5f;
        }

        [Fact]
        public void SettingsWithNumbersAndAnUnsetFieldSaveAndLoadBack()
        {
            Game.Start();
            string keep = SettingSaveLoad.dir;
            SettingSaveLoad.dir = Path.Combine(Path.GetTempPath(), "stage-xmls-" + System.Guid.NewGuid().ToString("N"));
            try
            {
                DoorSettings s = new DoorSettings();
                s.m_Name = "gate";
                s.m_Count = 4;
                s.m_Delay = 2.5f;
                SettingSaveLoad.Save(s, 3);
                Assert.False(SettingSaveLoad.hasError);
                // Every field is overwritten before Load, so the checks only pass if Load restores
                // each saved value.
                s.m_Name = "x";
                s.m_Count = 9;
                s.m_Delay = 9f;
                SettingSaveLoad.Load(s, 3);
                Assert.False(SettingSaveLoad.hasError);
                Assert.Equal("gate", s.m_Name);
                Assert.Null(s.m_Key);
                Assert.Equal(4, s.m_Count);
                // 2.5 is exact in binary floating point, so a plain equality check is enough here.
                Assert.Equal(2.5f, s.m_Delay);
            }
            finally
            {
                Directory.Delete(SettingSaveLoad.dir, true);
                SettingSaveLoad.dir = keep;
            }
        }

        [Fact]
        public void RoleTriggerFiresOnPlayerEnterAndExitButNotWhileSwitchedOff()
        {
            Game.Start();
            Player p = Player.Instance;
            GameObject lampIn, lampOut;
            StageActiveGO inSwitch = Lamp("LampIn", out lampIn);
            StageActiveGO outSwitch = Lamp("LampOut", out lampOut);
            GameObject zone = new GameObject("RoleZone");
            // The zone lies away from the origin, so the player is outside it until moved.
            zone.transform.position = new Vector3(-12, 1, 8);
            zone.AddComponent<BoxCollider>().size = new Vector3(4, 2, 4);
            StageTriggerColliderRole trigger = zone.AddComponent<StageTriggerColliderRole>();
            // Player makes the zone react to the player; the harm test uses NotPlayer for
            // monsters.
            trigger.m_Type = StageTriggerMonsterDie.Type.Player;
            trigger.OnEnters = new StageGateTriggerArgsCombine[] { Cmd(inSwitch, 1) };
            trigger.OnExits = new StageGateTriggerArgsCombine[] { Cmd(outSwitch, 1) };
            // Reset is called after OnEnters and OnExits are assigned, before any frames run.
            trigger.Reset();
            Game.Frames(2);

            // Entering fires OnEnters: inSwitch gets state 1 and LampIn goes inactive, while
            // LampOut keeps its state because no exit has happened yet.
            p.SetPos(new Vector3(-12, 0.1f, 8));
            Game.Frames(3);
            Assert.False(lampIn.activeSelf);
            Assert.True(lampOut.activeSelf);
            // Leaving fires OnExits, which hides LampOut the same way.
            p.SetPos(new Vector3(0, 0.1f, 0));
            Game.Frames(3);
            Assert.False(lampOut.activeSelf);

            // Switched off, the zone ignores the player.
            inSwitch.SendCmd(0);
            // The lamp was shown again first, so it stays active only if the switched-off trigger
            // ignores the next entry.
            trigger.SendCmd(StageTriggerColliderRole.StateDisactive);
            p.SetPos(new Vector3(-12, 0.1f, 8));
            Game.Frames(3);
            Assert.True(lampIn.activeSelf);
        }

        [Fact]
        public void HarmZoneTakesItsShareOfAMonstersLifeOnceAndGoes()
        {
            Game.Start();
            GameObject pointGo = new GameObject("HarmSpawn");
            pointGo.transform.position = new Vector3(-12, 0.1f, -8);
            // The spawn point is given an ID, which is later used to find its monster among all
            // spawned monsters.
            GameObjSpawn point = pointGo.AddComponent<GameObjSpawn>();
            point.ID = 61;
            point.ObjectType = 101;
            point.Spawn();
            Game.Frames(90);   // past the birth, when the monster is invincible
            // Find is matched on SpawnInfo.ID 61, the ID given to the spawn point.
            Role wolf = SceneManager.RoleMan.GetAllMonsters(ROLE_TYPE.RT_MONSTER).Find(r => r.SpawnInfo.ID == 61);
            ModAttribute attr = (ModAttribute)wolf.GetModule(MODULE_TYPE.MT_ATTRIBUTE);
            float full = attr.GetAttributeValue(ATTRIBUTE_TYPE.ATT_HP);
            GameObject lamp;
            StageActiveGO lampSwitch = Lamp("HarmLamp", out lamp);
            GameObject zone = new GameObject("HarmZone");
            zone.transform.position = new Vector3(12, 1, -8);
            zone.AddComponent<BoxCollider>().size = new Vector3(4, 2, 4);
            StageHarmTriggerEnter harm = zone.AddComponent<StageHarmTriggerEnter>();
            harm.m_Type = StageTriggerMonsterDie.Type.NotPlayer;
            // The damage is a share of max HP: with a max HP of 200, a monster at full health
            // loses 50.
            harm.m_HarmPercent = 0.25f;
            // Once makes the zone destroy itself after its first harm.
            harm.m_DispearType = StageHarmTriggerEnter.DispearType.Once;
            harm.OnHarm = new StageGateTriggerArgsCombine[] { Cmd(lampSwitch, 1) };
            harm.Reset();
            Game.Frames(2);
            // Before the monster is moved in, its HP must still be full.
            Assert.Equal(full, attr.GetAttributeValue(ATTRIBUTE_TYPE.ATT_HP));

            wolf.SetPos(new Vector3(12, 0.1f, -8));
            Game.Frames(3);
            // The last argument compares to one decimal place, allowing for float rounding in the
            // damage.
            Assert.Equal(full - attr.GetAttributeValue(ATTRIBUTE_TYPE.ATT_MAXHP) * 0.25f, attr.GetAttributeValue(ATTRIBUTE_TYPE.ATT_HP), 1);
            Assert.False(lamp.activeSelf);
            // Unity's overloaded == reports a destroyed object as null, so this checks that the
            // Once zone is gone.
            Assert.True(zone == null);
        }

        [Fact]
        public void PlacedDoorRegistersUnderItsNameAndItsTableGateHidesItWhenThePlayerWalksIn()
        {
            // StartAtOrigin returns the player it placed at the origin.
            Player p = Game.StartAtOrigin();
            GameObject door = Place("{'name':'PlacedDoor','components':[{'type':'BoxCollider','isTrigger':true,'size':[2,3,2]}," +
                "{'type':'SGMonoTriggerCollosion_EXThis','m_fDelayTime':0.5},{'type':'StageGateSetting','m_lstArgs':['1']}]}", new Vector3(0, 0, 4));
            // The setting registers the door during Place, so it is found by name before any frame
            // runs.
            Assert.Same(door, StageGateManager.GetInstance().GetSGObjById("PlacedDoor"));
            // With the player away, ten frames leave the door shown.
            Game.Frames(10);
            Assert.True(door.activeSelf);
            p.SetPos(new Vector3(0, 0.1f, 4));
            // Thirty frames leave room for the m_fDelayTime of 0.5 before the door is hidden.
            Game.Frames(30);
            Assert.False(door.activeSelf);
        }

        [Fact]
        public void RoadblockTakesTheSwordsHitsRunsItsEventsAndStopsBlocking()
        {
            Game.StartAtOrigin();
            // The roadblock's events close the Bars gate, so the gate is placed first.
            GameObject gate = Place(Bars, new Vector3(6, 0, 8));
            // The roadblock's collider is not a trigger, so it blocks, and it stands 1.5 in front
            // of the player.
            GameObject block = Place("{'name':'Roadblock','components':[{'type':'BoxCollider','size':[3,3,1]},{'type':'StageGateSetting','m_lstArgs':['6']}]}", new Vector3(0, 0, 1.5f));
            Game.Frames(2);
            // Mouse0 is the attack input; forty frames let the hits land.
            Input.PressKey(KeyCode.Mouse0);
            Game.Frames(40);
            // After its hits the collider is a trigger, so the roadblock no longer blocks.
            Assert.True(block.GetComponent<BoxCollider>().isTrigger);
            Assert.False(gate.transform.Find("Bars").gameObject.activeSelf);
        }

        [Fact]
        public void DoorAnimationGateFiresItsEventWhenTheClipHasPlayed()
        {
            Game.StartAtOrigin();
            GameObject bars = Place(Bars, new Vector3(6, 0, 8)).transform.Find("Bars").gameObject;
            // playAutomatically is false, so the clip starts only when the gate plays it.
            GameObject door = Place("{'name':'Portcullis','components':[{'type':'BoxCollider','isTrigger':true,'size':[2,3,2]},{'type':'SGMonoTriggerCollosion_EXThis'}," +
                "{'type':'StageGateSetting','m_lstArgs':['10']}],'children':[{'name':'Leaf','components':[{'type':'Animation','playAutomatically':false,'m_Animations':['Anim/Door/Open']}]}]}", Vector3.zero);
            Game.Frames(15);
            // The clip is playing yet the bars are still shown, so the event waits for the clip to
            // finish.
            Assert.True(door.GetComponentInChildren<Animation>().IsPlaying("Open"));
            Assert.True(bars.activeSelf);
            Game.Frames(30);
            Assert.False(bars.activeSelf);
        }

        [Fact]
        public void CounterRunsItsDelayedChainOnlyOnTheSecondEntry()
        {
            Player p = Game.StartAtOrigin();
            // The chain runs: entering the hall sets Relay, Relay sets Counter, Counter fills
            // after two and fires Delay, Delay waits one second and sets Fan, Fan sets Lamp.
            GameObject hall = Place("{'name':'Hall','components':[{'type':'BoxCollider','isTrigger':true,'size':[2,3,2]},{'type':'StageGateTriggerEnter','OnEnterStageGate':['@Relay']}],'children':[" +
                "{'name':'Relay','components':[{'type':'SGMonoSetEx','target':['@Counter']}]}," +
                "{'name':'Counter','components':[{'type':'SGMonoCount','fullCount':2,'OnCountFullStage':['@Delay']}]}," +
                "{'name':'Delay','components':[{'type':'SGMonoExGODelay','delayTime':1,'target':['@Fan']}]}," +
                "{'name':'Fan','components':[{'type':'SGMonoSetExGO','target':['@Lamp']}]}," +
                "{'name':'Lamp','components':[{'type':'ActiveGameObject'}]}]}", new Vector3(0, 0, 6));
            GameObject lamp = hall.transform.Find("Lamp").gameObject;
            // Each pass waits, checks the lamp is still on, then steps into the hall and back out.
            for (int entry = 0; entry < 2; entry++)
            {
                Game.Frames(40);
                Assert.True(lamp.activeSelf);
                p.SetPos(new Vector3(0, 0.1f, 6));
                Game.Frames(3);
                p.SetPos(Vector3.zero);
            }
            // After the second entry the lamp stays on for twenty frames, as Delay is still
            // waiting.
            Game.Frames(20);
            Assert.True(lamp.activeSelf);
            // By forty frames the one-second delay has passed and the lamp is off.
            Game.Frames(20);
            Assert.False(lamp.activeSelf);
        }

        [Fact]
        public void LeverPulledWithTheHeldKeyReachesItsEndWithItsSoundsAndHandsControlBack()
        {
            Player p = Game.StartAtOrigin();
            // Entering sends state 0 to Pull, the QTE holder, which holds OnB state 1 for the
            // lamp.
            GameObject lever = Place("{'name':'Lever','components':[{'type':'BoxCollider','isTrigger':true,'size':[2,3,2]},{'type':'StageTriggerColliderRole','m_Type':'Player'," +
                "'OnEnters':[{'Obj':'@Pull','Param':{'State':0}}]}],'children':[{'name':'Pull','components':[{'type':'StageQTEPushHolder','m_InputType':'Downup'," +
                "'m_TranPoint':'@Stand','m_AnimHolder':'@Pole','OnB':[{'Obj':'@Lamp','Param':{'State':1}}]}]},{'name':'Stand','position':[0,0,-0.5]}," +
                "{'name':'Pole','components':[{'type':'Animation','m_Animations':['Anim/Lever/LaGan_01']}]}," +
                "{'name':'Lamp','components':[{'type':'StageActiveGO','m_Targets':['@Lamp/Bulb']}],'children':[{'name':'Bulb'}]}]}", new Vector3(0, 0, 1));
            Game.Frames(3);
            // The key is held, not pressed, as the Downup input needs a press and a release.
            Input.HoldKey(KeyCode.F);
            Game.Frames(10);
            // The player plays PullLever while the lever is pulled.
            Assert.True(p.roleGameObject.RoleAnimation.IsPlaying("PullLever"));
            // The first sound is created as a child of Stand, the m_TranPoint.
            Assert.NotNull(lever.transform.Find("Stand/Sound_200011"));
            Game.Frames(30);
            // Releasing the key ends the pull and fires OnB, which hides Bulb.
            Input.ReleaseKey(KeyCode.F);
            Assert.False(lever.transform.Find("Lamp/Bulb").gameObject.activeSelf);
            Assert.NotNull(lever.transform.Find("Stand/Sound_200012"));
            // Control goes back to the player once the lever reaches its end.
            Assert.Equal(CONTROL_STATE.IDLE, p.modMFS.GetCurrentStateId());
        }

        [Fact]
        public void LevelSoundsPlayTheirTableClipsAfterTheirDelayAndAPreparedSourceStarts()
        {
            Game.StartAtOrigin();
            // Waterfall creates its sound after a delay of 1, while Drip starts an AudioSource
            // that is already on its object.
            GameObject cave = Place("{'name':'Cave','children':[{'name':'Waterfall','components':[{'type':'SoundCreater','soundId':200011,'delay':1}]}," +
                "{'name':'Drip','components':[{'type':'AudioSource','clip':'Sound/Scene/LeverEnd','playOnAwake':false},{'type':'SoundStartPlay','sound':{'audioSource':'@Drip','soundId':200012}}]}]}", Vector3.zero);
            Game.Frames(2);
            // The prepared source plays within two frames, as it has no delay.
            Assert.True(cave.transform.Find("Drip").GetComponent<AudioSource>().isPlaying);
            // The delayed sound object does not exist yet.
            Assert.Null(cave.transform.Find("Waterfall/Sound_200011"));
            Game.Frames(30);
            Assert.True(cave.transform.Find("Waterfall/Sound_200011").GetComponent<AudioSource>().isPlaying);
            // After creating its sound, the SoundCreater has removed itself.
            Assert.Null(cave.transform.Find("Waterfall").GetComponent<SoundCreater>());
        }

        [Fact]
        public void CountingDoorAnimationPlaysOnlyWhenEnteredAgainWithinItsWindow()
        {
            Player p = Game.StartAtOrigin();
            Game.Frames(100);   // past the 3 s window that counts from the start
            // Row 12 makes the door count entries within a time window.
            GameObject door = Place("{'name':'Portcullis','components':[{'type':'BoxCollider','isTrigger':true,'size':[2,3,2]},{'type':'SGMonoTriggerCollosion_EXThis'}," +
                "{'type':'StageGateSetting','m_lstArgs':['12']}],'children':[{'name':'Leaf','components':[{'type':'Animation','playAutomatically':false,'m_Animations':['Anim/Door/Open']}]}]}", new Vector3(0, 0, 6));
            Animation leaf = door.GetComponentInChildren<Animation>();
            p.SetPos(new Vector3(0, 0.1f, 6));
            Game.Frames(3);
            // A single entry does not play the clip.
            Assert.False(leaf.IsPlaying("Open"));
            p.SetPos(Vector3.zero);
            Game.Frames(3);
            p.SetPos(new Vector3(0, 0.1f, 6));
            Game.Frames(3);
            // A second entry within the window plays it.
            Assert.True(leaf.IsPlaying("Open"));
        }
    

        [Fact]
        public void BossSpawnerWithOnlyItsOpeningWaveWaitsForTheBossWithoutSpawningMore()
        {
            // StartOnGround is used here, as the wave spawns at ground positions.
            Game.StartOnGround();
            GameObject waveGo = new GameObject("BossWave");
            foreach (string name in new[] { "P1", "P2" })
            {
                GameObject point = new GameObject(name);
                point.transform.parent = waveGo.transform;
                // P1 is at -8 and P2 at 8, each named so the spawn points can find them by
                // m_TranName.
                point.transform.localPosition = new Vector3(name == "P1" ? -8 : 8, 0.1f, 0);
            }
            StageSpawnWave wave = waveGo.AddComponent<StageSpawnWave>();
            // BOSS type with m_BossID 77 marks the first spawn point's role as the boss.
            wave.m_Type = StageSpawnWave.TYPE.BOSS;
            wave.m_BossID = 77;
            StageSpawnPoint boss = new StageSpawnPoint(), minion = new StageSpawnPoint();
            boss.m_Count = 1; boss.m_TranName = "P1"; boss.ObjectType = 101; boss.ID = 77;
            minion.m_Count = 1; minion.m_TranName = "P2"; minion.ObjectType = 101; minion.ID = 78;
            StageSpawnWave.StageSpawnItem item = new StageSpawnWave.StageSpawnItem();
            item.m_Value = new List<StageSpawnPoint> { boss, minion };
            // One item holds both points, so the wave has only its opening group.
            wave.m_Items.Add(item);
            Game.Frames(1);
            // State 0 starts the wave.
            wave.SendCmd(0);
            Game.Frames(2);
            List<Role> spawned = SceneManager.RoleMan.GetAllMonsters(ROLE_TYPE.RT_MONSTER).FindAll(r => r.SpawnInfo.ID == 77 || r.SpawnInfo.ID == 78);
            // Two frames are enough for both monsters to appear.
            Assert.Equal(2, spawned.Count);

            StageSpawnWave.Kill(spawned.Find(r => r.SpawnInfo.ID == 78));
            Game.Frames(200);   // the body lies a while before the role counts as dead
            Assert.Empty(EngineHost.Exceptions);
            // After the minion dies, no new monster is spawned and no exception is raised: only
            // the boss is alive.
            Assert.Single(SceneManager.RoleMan.GetAllMonsters(ROLE_TYPE.RT_MONSTER).FindAll(r => (r.SpawnInfo.ID == 77 || r.SpawnInfo.ID == 78) && r.isAlive()));

            StageSpawnWave.Kill(spawned.Find(r => r.SpawnInfo.ID == 77));
            Game.Frames(200);
            // Once the boss has died too, the wave moves to state 1.
            Assert.Equal(1, wave.State);   // the spawner's Disactive once all have died
        }

        [Fact]
        public void OnlyOneZoneSwitchedOffWhileThePlayerIsInsideSeesHimEnterAgainOnceBackOn()
        {
            Player p = Game.StartAtOrigin();
            // The zone lies away from the origin, so the player enters only when moved.
            GameObject zone = new GameObject("ObjZone");
            zone.transform.position = new Vector3(-12, 1, 8);
            zone.AddComponent<BoxCollider>().size = new Vector3(4, 2, 4);
            StageTriggerColliderObj trigger = zone.AddComponent<StageTriggerColliderObj>();
            trigger.m_Type = StageTriggerColliderObj.Type.Player;
            int enters = 0;
            // The handler counts entries, so a lost or doubled entry shows in the count.
            trigger.EventOnEnters += () => enters++;
            Game.Frames(2);
            p.SetPos(new Vector3(-12, 0.1f, 8));
            Game.Frames(3);
            Assert.Equal(1, enters);

            // Switched off while the player is inside; he then leaves during that time.
            trigger.SendCmd(StageTriggerColliderObj.StateDisactive);
            p.SetPos(Vector3.zero);
            Game.Frames(3);
            // Switched back on with the player outside, so the next entry must count.
            trigger.SendCmd(StageTriggerColliderObj.StateActive);
            p.SetPos(new Vector3(-12, 0.1f, 8));
            Game.Frames(3);
            // The count reaches 2, so the zone saw the player enter again.
            Assert.Equal(2, enters);
        }

        [Fact]
        public void TakingZoneSwitchedOffStillLetsThePlayerGoWhenHeLeaves()
        {
            Player p = Game.StartAtOrigin();
            // The player's parent is kept to check he is handed back to it.
            Transform parent = p.GetTrans().parent;
            GameObject raft = new GameObject("Raft");
            raft.transform.position = new Vector3(-12, 1, 8);
            raft.AddComponent<BoxCollider>().size = new Vector3(4, 2, 4);
            // Role makes the raft take the player by parenting him to itself.
            StageTake take = raft.AddComponent<StageTake>();
            take.m_TakeType = StageTake.TakeType.Role;
            Game.Frames(2);
            p.SetPos(new Vector3(-12, 0.1f, 8));
            Game.Frames(3);
            // Inside the raft, the player's parent is the raft.
            Assert.Same(raft.transform, p.GetTrans().parent);

            // The raft is disabled while the player is still on it.
            take.SendCmd(StageState.StateDisable);
            p.SetPos(Vector3.zero);
            Game.Frames(3);
            // Leaving still puts the player back under his old parent.
            Assert.Same(parent, p.GetTrans().parent);
        }
    }
}
