/*
 * Drives the game's control, stage and fight code end to end through xUnit facts. Each test starts
 * a scene with Game.StartOnGround, builds roles and level objects in code, and advances the game
 * with Game.Frames. Input comes from Input.PressKey, HoldKey and ReleaseKey. The tests then read
 * control states from modMFS, values from ModAttribute and whether GameObjects are active.
 * Singletons such as StageManager, HarmObjectManager, PickPlane.m_Inst and KeyManager carry state
 * from one step of a test to the next, so the steps inside a test depend on their order.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Program.Tests
{
    public class ControlTests
    {
        /// <summary>
        /// Fills a spawn record for object type 101 at pos, with identity rotation and the given
        /// behaviour tree id, and creates the role through SceneManager.RoleMan.CreateRoleGO with
        /// false as its second argument. The spawn point test shows this type arriving as a role
        /// named Wolf with 300 HP. Callers choose the tree: 1, 2, 0 or -1.
        /// </summary>
        static Role SpawnMonster(Vector3 pos, int tree)
        {
            GameObjSpawn.SpawnInfo info = new GameObjSpawn.SpawnInfo();
            info.SType = GameObjSpawn.SpawnType.MONSTER;
            info.ObjectType = 101;
            info.orgType = ORG_TYPE.OT_MONSTER;
            info.position = pos;
            info.rotation = Quaternion.identity;
            info.bevTreeID = tree;
            return SceneManager.RoleMan.CreateRoleGO(info, false);
        }

        /// <summary>
        /// With tree 1, the wolf must stay IDLE while it is at z 40 and switch to FLEE within five
        /// frames of being moved to z 5. After it is moved back out, it must return to IDLE.
        /// </summary>
        [Fact]
        public void MonsterTreeIdlesFarAndFleesWhenThePlayerComesInView()
        {
            Player p = Game.StartOnGround();
            Role wolf = SpawnMonster(new Vector3(0, 0.1f, 40), 1);
            Game.Frames(5);
            Assert.Equal(CONTROL_STATE.IDLE, wolf.modMFS.GetCurrentStateId());

            // The tree reacts only to where the wolf is now, so five frames after the move are
            // enough for the state to change.
            wolf.SetPos(new Vector3(0, 0.1f, 5));
            Game.Frames(5);
            Assert.Equal(CONTROL_STATE.FLEE, wolf.modMFS.GetCurrentStateId());

            // A dead target leaves the tree nothing to see: the timid one goes back to idle.
            wolf.SetPos(new Vector3(0, 0.1f, 40));
            // Sixty frames give the flee time to end once the wolf is back at z 40, where it was
            // idle at the start.
            Game.Frames(60);
            Assert.Equal(CONTROL_STATE.IDLE, wolf.modMFS.GetCurrentStateId());
        }

        /// <summary>
        /// A StageActiveGO registered as 4711 must take command 1 through StageManager.SendCmd:
        /// State becomes 1 and its target is hidden. The saved state must then survive a save and
        /// load into slot Save_Four, and a newly built component with the same id must pick it up.
        /// </summary>
        [Fact]
        public void StageComponentTakesCommandsAndItsStateIsSavedAndLoaded()
        {
            Game.StartOnGround();
            GameObject lamp = new GameObject("Lamp");
            GameObject holder = new GameObject("LampSwitch");
            StageActiveGO stage = holder.AddComponent<StageActiveGO>();
            stage.id = 4711;
            stage.m_Targets = new GameObject[] { lamp };
            // One frame runs before any command, so the new component has started and the manager
            // can be asked for id 4711.
            Game.Frames(1);

            Assert.True(SingletonMono<StageManager>.GetInstance().SendCmd(4711, 1));
            Assert.Equal(1, stage.State);
            Assert.False(lamp.activeSelf);
            // No component holds 4712, so SendCmd reports false instead of acting.
            Assert.False(SingletonMono<StageManager>.GetInstance().SendCmd(4712, 1));

            // Save must give a non-null result and Load must return true for the same slot. Two
            // frames then let the loaded level settle before the component is rebuilt.
            Assert.NotNull(SaveLoadManager.Save(SaveLoadManager.tagSL.Save_Four));
            Assert.True(SaveLoadManager.Load(SaveLoadManager.tagSL.Save_Four));
            Game.Frames(2);

            // The reloaded level builds its component again; it takes its saved state back.
            GameObject lamp2 = new GameObject("Lamp");
            StageActiveGO again = new GameObject("LampSwitch").AddComponent<StageActiveGO>();
            again.id = 4711;
            again.m_Targets = new GameObject[] { lamp2 };
            // The restored state is applied when the rebuilt component starts, which needs one
            // frame. State 1 together with a hidden lamp2 shows the command was restored on a
            // target that never received it.
            Game.Frames(1);
            Assert.Equal(1, again.State);
            Assert.False(lamp2.activeSelf);
        }

        /// <summary>
        /// A GameObjSpawn with ID 31 must create its monster from the table at its own position. A
        /// StageSpawnWave given command 0 must add the count of monsters named in its item at the
        /// child transform named there.
        /// </summary>
        [Fact]
        public void SpawnPointsCreateMonstersFromTheTableAtTheirPlaces()
        {
            Game.StartOnGround();
            GameObject pointGo = new GameObject("SpawnPoint");
            pointGo.transform.position = new Vector3(6, 0.1f, 6);
            GameObjSpawn point = pointGo.AddComponent<GameObjSpawn>();
            point.ID = 31;
            point.ObjectType = 101;
            point.Spawn();
            // The role is matched by the spawn id it carries, so other monsters in the list do not
            // affect the lookup.
            Role wolf = SceneManager.RoleMan.GetAllMonsters(ROLE_TYPE.RT_MONSTER).Find(r => r.SpawnInfo.ID == 31);
            Assert.NotNull(wolf);
            Assert.Equal("Wolf", wolf.RoleName);
            Assert.Equal(300f, ((ModAttribute)wolf.GetModule(MODULE_TYPE.MT_ATTRIBUTE)).GetAttributeValue(ATTRIBUTE_TYPE.ATT_HP));
            // The role does not have to sit exactly on the point; it only has to be within 0.5 of
            // it.
            Assert.True(Vector3.Distance(new Vector3(6, 0.1f, 6), wolf.GetPos()) < 0.5f);
            // The role manager keeps the point component itself under its ID, which is why
            // Assert.Same holds.
            Assert.Same(point, SceneManager.RoleMan.GetSpawnInfoByID(31));

            // A wave spawner makes its wave at its named child points when commanded.
            GameObject waveGo = new GameObject("Wave");
            GameObject child = new GameObject("P1");
            child.transform.parent = waveGo.transform;
            child.transform.localPosition = new Vector3(-8, 0.1f, 0);
            StageSpawnWave wave = waveGo.AddComponent<StageSpawnWave>();
            StageSpawnWave.StageSpawnItem item = new StageSpawnWave.StageSpawnItem();
            StageSpawnPoint sp = new StageSpawnPoint();
            sp.m_Count = 2; sp.m_TranName = "P1"; sp.ObjectType = 101;
            item.m_Value = new List<StageSpawnPoint> { sp };
            wave.m_Items.Add(item);
            // The count is taken before the wave runs, so the final check measures only what the
            // wave adds: one StageSpawnPoint with m_Count 2 gives before + 2.
            int before = SceneManager.RoleMan.GetAllMonsters(ROLE_TYPE.RT_MONSTER).Count;
            // One frame lets the wave component start before SendCmd(0). The two frames after the
            // command let both monsters appear.
            Game.Frames(1);
            wave.SendCmd(0);
            Game.Frames(2);
            Assert.Equal(before + 2, SceneManager.RoleMan.GetAllMonsters(ROLE_TYPE.RT_MONSTER).Count);
        }

        /// <summary>
        /// Harm object 3 is given the player's FightInfo with 40 calculated damage and placed at
        /// the wolf. The wolf's HP must fall within three frames and then stay where it is. An
        /// unknown harm id must give no object.
        /// </summary>
        [Fact]
        public void HarmObjectHurtsAnEnemyRoleOnceThroughTheFightCode()
        {
            Player p = Game.StartOnGround();
            Role wolf = SpawnMonster(new Vector3(0, 0.1f, 10), -1);
            Game.Frames(2);
            ModAttribute att = (ModAttribute)wolf.GetModule(MODULE_TYPE.MT_ATTRIBUTE);
            float hp = att.GetAttributeValue(ATTRIBUTE_TYPE.ATT_HP);

            HarmMonoBase harm = SingletonMono<HarmObjectManager>.GetInstance().CreadHarmObject(3);
            Assert.NotNull(harm);
            FightInfo info = new FightInfo();
            info._role = p;
            info._calculatedDamage = 40;
            harm.SetHarmInfo(info);
            // The object is set 0.6 above the wolf's position, where it must reach the wolf within
            // three frames.
            harm.transform.position = wolf.GetPos() + new Vector3(0, 0.6f, 0);
            Game.Frames(3);
            float after = att.GetAttributeValue(ATTRIBUTE_TYPE.ATT_HP);
            Assert.True(after < hp, "hp " + hp + " -> " + after);
            // Three more frames with the object still in place must leave HP unchanged, so the
            // object hurts a role once, not on every frame it touches it.
            Game.Frames(3);
            Assert.Equal(after, att.GetAttributeValue(ATTRIBUTE_TYPE.ATT_HP));

            // No harm object is defined for 999, so the manager returns null instead of an object.
            Assert.Null(SingletonMono<HarmObjectManager>.GetInstance().CreadHarmObject(999));
        }

        /// <summary>
        /// The player must fall where there is no ground, land back to IDLE near y 0, accept a swim
        /// event and stay in SWIM, and leave the water through a forced jump.
        /// </summary>
        [Fact]
        public void PlayerFallsWithoutGroundLandsToIdleAndSwimsOnCommand()
        {
            Player p = Game.StartOnGround();
            Assert.Equal(CONTROL_STATE.IDLE, p.modMFS.GetCurrentStateId());
            // At x 50 the player must be FALLING after three frames. Put back at x 0 and 3 high,
            // it has 60 frames to land.
            p.SetPos(new Vector3(50, 6f, 0));
            Game.Frames(3);
            Assert.Equal(CONTROL_STATE.FALLING, p.modMFS.GetCurrentStateId());
            p.SetPos(new Vector3(0, 3f, 0));
            Game.Frames(60);
            Assert.Equal(CONTROL_STATE.IDLE, p.modMFS.GetCurrentStateId());
            // The landing must end within 0.3 of y 0.
            Assert.True(p.GetPos().y < 0.3f && p.GetPos().y > -0.3f, "landed at " + p.GetPos());

            // ChangeState returns whether the state machine accepted the event. The ten frames
            // that follow check that SWIM holds rather than falling back to IDLE or FALLING.
            Assert.True(p.modMFS.ChangeState(new ControlEventSwim(false, new Vector3(0, 0, 8), ACTION_INDEX.AN_WALK, 3f, true, 0f)));
            Assert.Equal(CONTROL_STATE.SWIM, p.modMFS.GetCurrentStateId());
            Game.Frames(10);
            Assert.Equal(CONTROL_STATE.SWIM, p.modMFS.GetCurrentStateId());

            // A forced jump leaves the water.
            Assert.True(p.modMFS.ChangeState(new ControlEventJump(true, 305f, "Tcol1")));
            // The jump is accepted straight from SWIM, not only from IDLE.
            Assert.Equal(CONTROL_STATE.JUMP, p.modMFS.GetCurrentStateId());
        }

        /// <summary>
        /// A StageButtonClickTimeout with key F and a 1 s m_AfterTime must show the door through
        /// its OnDown when F is pressed after command 0. If F is not pressed after command 1 then
        /// 0, it must reach StateTimeout.
        /// </summary>
        [Fact]
        public void KeyChallengeTakesTheKeyInTimeOrTimesOut()
        {
            Game.StartOnGround();
            GameObject door = new GameObject("Door");
            StageActiveGO doorStage = new GameObject("DoorStage").AddComponent<StageActiveGO>();
            doorStage.m_Targets = new GameObject[] { door };
            Game.Frames(1);
            doorStage.SendCmd(1);
            Assert.False(door.activeSelf);

            StageButtonClickTimeout button = new GameObject("Button").AddComponent<StageButtonClickTimeout>();
            button.m_AfterTime = 1f;
            button.m_KeyCode = KeyCode.F;
            StageGateTriggerArgsCombine open = new StageGateTriggerArgsCombine();
            open.Obj = doorStage.gameObject;
            open.Param = new StageGateTriggerArgs(null, 0);
            button.OnDown = new StageGateTriggerArgsCombine[] { open };
            button.Reset();
            Game.Frames(1);
            button.SendCmd(0);
            // Five frames without F must leave the door hidden: the challenge opens it only on the
            // key.
            Game.Frames(5);
            Assert.False(door.activeSelf);
            Input.PressKey(KeyCode.F);
            Game.Frames(2);
            Assert.True(door.activeSelf);

            // Not pressed in time: the challenge ends in its timeout state.
            button.SendCmd(1);
            // Command 1 followed by 0 starts the challenge again. The 40 frames that follow are
            // given for the 1 s m_AfterTime to run out without any key.
            button.SendCmd(0);
            Game.Frames(40);
            Assert.Equal(StageButtonClickTimeout.StateTimeout, button.State);
        }

        /// <summary>
        /// When the player enters a MyScriptTrigger set to module 51 with data 4801, it must show
        /// door 4801 again and bring its State back to 0.
        /// </summary>
        [Fact]
        public void ScriptTriggerRunsItsScriptWhenThePlayerEntersIt()
        {
            Player p = Game.StartOnGround();
            GameObject door = new GameObject("Door");
            StageActiveGO doorStage = new GameObject("DoorStage").AddComponent<StageActiveGO>();
            doorStage.id = 4801;
            doorStage.m_Targets = new GameObject[] { door };
            Game.Frames(1);
            doorStage.SendCmd(1);

            GameObject zone = new GameObject("ScriptZone");
            zone.transform.position = new Vector3(20, 1, 0);
            BoxCollider box = zone.AddComponent<BoxCollider>();
            box.isTrigger = true;
            // The 4 by 2 by 4 trigger centred at (20, 1, 0) spans x 18 to 22, y 0 to 2 and z -2 to
            // 2, so the player set at (20, 0.1, 0) is inside it.
            box.size = new Vector3(4, 2, 4);
            MyScriptTrigger trigger = zone.AddComponent<MyScriptTrigger>();
            trigger.ScriptMoudle = 51;   // the level-component module: (component id, command)
            trigger.ScriptData = 4801;
            // Two frames with the player elsewhere must not run the script; the door stays hidden
            // by command 1.
            Game.Frames(2);
            Assert.False(door.activeSelf);

            p.SetPos(new Vector3(20, 0.1f, 0));
            Game.Frames(2);
            Assert.True(door.activeSelf);
            // State 0 shows the script sent a command to component 4801, not only that the door
            // object was switched on.
            Assert.Equal(0, doorStage.State);
        }

        /// <summary>
        /// The zone runs table QTE 1 when E is pressed inside it. F removes the QTEIcon and spares
        /// the player. A run without F removes the icon by itself and costs the player 40 HP.
        /// </summary>
        [Fact]
        public void QteZoneStartsItsTableQteAndTheKeyInTimeSparesThePlayer()
        {
            Player p = Game.StartOnGround();
            ModAttribute att = (ModAttribute)p.GetModule(MODULE_TYPE.MT_ATTRIBUTE);
            GameObject beam = new GameObject("Beam");
            beam.transform.position = new Vector3(30, 1, 0);
            BoxCollider box = beam.AddComponent<BoxCollider>();
            box.isTrigger = true;
            box.size = new Vector3(4, 2, 4);
            SGMonoQTEOneKey zone = beam.AddComponent<SGMonoQTEOneKey>();
            zone.key = "e";
            zone.m_iQteID = 1;   // QTETable row 1: press F within 2 s, or the beam drops on the player at 1.8 s
            Game.Frames(1);
            p.SetPos(new Vector3(30, 0.1f, 0));
            Game.Frames(2);
            // HP is read after entering the zone and before any key, and serves as the baseline
            // for both runs.
            float hp = att.GetAttributeValue(ATTRIBUTE_TYPE.ATT_HP);

            Input.PressKey(KeyCode.E);
            Game.Frames(2);
            Assert.NotNull(Object.FindObjectOfType<QTEIcon>());
            Input.PressKey(KeyCode.Space);   // the wrong key does nothing
            Game.Frames(2);
            Assert.NotNull(Object.FindObjectOfType<QTEIcon>());
            Input.PressKey(KeyCode.F);
            Game.Frames(2);
            Assert.Null(Object.FindObjectOfType<QTEIcon>());
            // Ninety frames are meant to outlast the 1.8 s drop of row 1, so an unchanged HP shows
            // that pressing F cancelled it.
            Game.Frames(90);
            Assert.Equal(hp, att.GetAttributeValue(ATTRIBUTE_TYPE.ATT_HP));

            // Second press of the zone key ends the (finished) run; the third starts it again. No F this time.
            Input.PressKey(KeyCode.E);
            Game.Frames(1);
            Input.PressKey(KeyCode.E);
            Game.Frames(2);
            Assert.NotNull(Object.FindObjectOfType<QTEIcon>());
            // Counting 30 frames a second, as the 30 * 6 cap further down does, the drop at 1.8 s
            // falls at frame 54. After 45 frames HP must be unchanged; after 75 the icon must be
            // gone and HP must be exactly 40 lower.
            Game.Frames(45);
            Assert.Equal(hp, att.GetAttributeValue(ATTRIBUTE_TYPE.ATT_HP));
            Game.Frames(30);
            Assert.Null(Object.FindObjectOfType<QTEIcon>());
            Assert.Equal(hp - 40, att.GetAttributeValue(ATTRIBUTE_TYPE.ATT_HP));
        }

        /// <summary>
        /// An SGMonoTriggerCollision built from a settings list must hide the gate through command
        /// 1 shortly after the player enters. A ScriptTrigger read from text must show the gate
        /// again only once the player's HP is low, and must still do so after being written out and
        /// read back.
        /// </summary>
        [Fact]
        public void TriggerZoneRunsItsEventActionsAndTheScriptTreeActsWhenItsConditionsHold()
        {
            Player p = Game.StartOnGround();
            GameObject gate = new GameObject("Gate");
            StageActiveGO gateStage = new GameObject("GateStage").AddComponent<StageActiveGO>();
            gateStage.id = 4901;
            gateStage.m_Targets = new GameObject[] { gate };
            GameObject zone = new GameObject("EventZone");
            zone.transform.position = new Vector3(-20, 1, 0);
            BoxCollider box = zone.AddComponent<BoxCollider>();
            box.isTrigger = true;
            box.size = new Vector3(4, 2, 4);
            SGMonoTriggerCollision trigger = zone.AddComponent<SGMonoTriggerCollision>();
            // runs once, enabled, no loop, 0.5 s delay, EventActionTable event 1 (open_gate: action 1, scene script 5104001)
            trigger.Setting(new List<string> { "1", "true", "false", "0.5", "1" });
            Game.Frames(2);
            // No command has been sent yet, so the gate starts active.
            Assert.True(gate.activeSelf);

            p.SetPos(new Vector3(-20, 0.1f, 0));
            // Counting 30 frames a second, three frames are 0.1 s, inside the 0.5 s delay, so the
            // gate is still shown. The 15 more frames bring the total to 0.6 s, past the delay,
            // when it must be hidden with State 1.
            Game.Frames(3);
            Assert.True(gate.activeSelf);
            Game.Frames(15);
            Assert.False(gate.activeSelf);
            Assert.Equal(1, gateStage.State);

            // The condition/action tree (no first-commit caller builds one): while the player's HP is
            // under half and he lives, the handle's script module 51 shows the gate again.
            string text = "7\tguard_gate\t1\n1\n4\t2\n3\t2\t3\t3\t0\t9\t3\t1\t0.5\n3\t4\t2\t3\t0\t12\tfalse\n1\n51\t2\t0\t4901\t0\t0\n";
            // The tab-separated text is read as it stands. The test only requires that the ID
            // reads back as 7 and that the tree acts as asserted below.
            ActionScript.ScriptTrigger tree = new ActionScript.ScriptTrigger();
            tree.ReadData(new System.IO.StringReader(text));
            Assert.Equal(7, tree.ID);
            // The first child is evaluated by itself while HP is untouched. It must return false
            // and leave the gate hidden.
            Assert.False(((ScriptHandle)tree.Child[0]).Evaluate());
            Assert.False(gate.activeSelf);

            ModAttribute att = (ModAttribute)p.GetModule(MODULE_TYPE.MT_ATTRIBUTE);
            // HP is set to 30% of max HP, under the half the condition needs; the false third
            // argument is passed as it stands.
            att.SetAttributeNum(ATTRIBUTE_TYPE.ATT_HP, att.GetAttributeValue(ATTRIBUTE_TYPE.ATT_MAXHP) * 0.3f, false);
            // The tree is written out and read into a new ScriptTrigger before it is evaluated, so
            // the check covers WritData and ReadData giving back a tree that still acts.
            System.IO.StringWriter written = new System.IO.StringWriter();
            tree.WritData(written);
            ActionScript.ScriptTrigger again = new ActionScript.ScriptTrigger();
            again.ReadData(new System.IO.StringReader(written.ToString()));
            again.Evaluate();
            Assert.True(gate.activeSelf);
            Assert.Equal(0, gateStage.State);
        }

        /// <summary>
        /// Builds a spawn record that carries only a position and identity rotation, for objects
        /// such as the corpse that need no type or tree.
        /// </summary>
        static GameObjSpawn.SpawnInfo At(Vector3 pos)
        {
            GameObjSpawn.SpawnInfo info = new GameObjSpawn.SpawnInfo();
            info.position = pos;
            info.rotation = Quaternion.identity;
            return info;
        }

        // The use key that calls Call() on the operables in reach is missing from the first commit:
        // the test calls it on what the player has in reach (Player.EnableOperables).
        static void UseInReach(Player p, OperableItemBase op)
        {
            // The item must be in the player's reach list and ActiveItem must return true before
            // Call runs. Otherwise the test fails before any use.
            Assert.Contains(op, p.EnableOperables);
            Assert.True(op.ActiveItem());
            op.Call();
        }

        // The loot plane opens 1.5 s after use and stops the game clock; taking everything closes it.
        internal static void TakeAllFromThePickPlane()
        {
            // Counting 30 frames a second, 50 frames are about 1.67 s, past the 1.5 s opening
            // delay. After PlaneCloseAndPickAll, 30 more frames must leave the plane hidden and
            // the clock running again.
            Game.Frames(50);
            Assert.True(PickPlane.m_Inst.m_PlaneObject.activeSelf);
            Assert.True(GameTime.IsPause);
            PickPlane.m_Inst.PlaneCloseAndPickAll();
            Game.Frames(30);
            Assert.False(PickPlane.m_Inst.m_PlaneObject.activeSelf);
            Assert.False(GameTime.IsPause);
        }

        // The chest, herb and organ of the level: LevelObjectTests.
        [Fact]
        public void CorpseGivesItsItemsAndGoesWhenEmptied()
        {
            // A corpse created at (5, 0, 5) must offer its items on the pick plane when used. Once
            // everything is taken, it must compare equal to null and be out of the player's reach
            // list.
            Player p = Game.StartOnGround();
            // A corpse puts its items on the plane; emptied, it goes away.
            OperableCorpse corpse = OperableCorpse.Create(new GameObject("Corpses"), At(new Vector3(5, 0, 5)), new List<int> { 2010001, 1 });
            UseInReach(p, corpse);
            // The list is read as an item id followed by a count: item 2010001 with count 1
            // appears on the plane with 1.
            Assert.Equal(1, PickPlane.m_Inst.m_mapItemInfo[2010001]);
            TakeAllFromThePickPlane();
            // Equality with null is how the test checks that the corpse is gone. It does not ask
            // whether the reference itself was cleared.
            Assert.True(corpse == null);
            Assert.DoesNotContain(corpse, p.EnableOperables);
        }

        /// <summary>
        /// F at the box's push side must put the player in QTE. Holding W must then push the box
        /// and the player forward with the PushForward animation. When a wall blocks the box, the
        /// player must not close in on it. F again must return the player to IDLE.
        /// </summary>
        [Fact]
        public void PlayerPushesABoxWithFAndTheMoveKeys()
        {
            Player p = Game.StartOnGround();
            GameObject boxGo = new GameObject("Box");
            boxGo.transform.position = new Vector3(10, 0, 20);
            CharacterController cc = boxGo.AddComponent<CharacterController>();
            cc.height = 1;
            cc.radius = 0.5f;
            cc.center = new Vector3(0, 0.5f, 0);
            GameObject side = new GameObject("PushSide");
            side.transform.parent = boxGo.transform;
            side.transform.localPosition = new Vector3(0, 0.5f, -1.5f);
            BoxCollider tb = side.AddComponent<BoxCollider>();
            tb.isTrigger = true;
            // PushSide sits 1.5 behind the box centre, at z 18.5. Its 2-unit trigger covers z 17.5
            // to 19.5, so the player placed at z 18.2 stands in it.
            tb.size = new Vector3(2, 2, 2);
            side.AddComponent<StageGateTriggerEnter>();
            PushBox push = boxGo.AddComponent<PushBox>();
            push.VerticalSpeed = 2;
            push.HorizontalSpeed = 1;
            Game.Frames(2);

            // Two frames in the trigger come before F, so the player's presence is known when the
            // key arrives.
            p.SetPos(new Vector3(10, 0.1f, 18.2f));
            Game.Frames(2);
            Input.PressKey(KeyCode.F);
            Game.Frames(10);
            // Ten frames after F, the player must be in the QTE control state, from which the push
            // is driven.
            Assert.Equal(CONTROL_STATE.QTE, p.modMFS.GetCurrentStateId());
            Vector3 start = boxGo.transform.position;
            Input.HoldKey(KeyCode.W);
            Game.Frames(30);
            Assert.True(p.GetTrans().GetComponent<Animation>().IsPlaying("PushForward"));
            Input.ReleaseKey(KeyCode.W);
            Game.Frames(1);
            Assert.True(boxGo.transform.position.z > start.z + 1f, "box at " + boxGo.transform.position);
            Assert.True(p.GetPos().z > 18.2f + 1f, "player at " + p.GetPos());
            // A wall stops the box: the player stays behind it instead of walking into it.
            float gap = boxGo.transform.position.z - p.GetPos().z;
            // The 1-deep wall centred 1 ahead of the box starts 0.5 ahead of its centre, exactly
            // where the box's 0.5 radius ends, so the box has no room to move.
            GameObject wall = new GameObject("Wall");
            wall.transform.position = new Vector3(10, 1, boxGo.transform.position.z + 1f);
            wall.AddComponent<BoxCollider>().size = new Vector3(6, 2, 1);
            Input.HoldKey(KeyCode.W);
            Game.Frames(30);
            Input.ReleaseKey(KeyCode.W);
            Game.Frames(1);
            Assert.True(boxGo.transform.position.z - p.GetPos().z > gap - 0.1f, "player at " + p.GetPos() + ", box at " + boxGo.transform.position);

            // The player is still in the push state at this point, so F ends it.
            Input.PressKey(KeyCode.F);
            Game.Frames(2);
            Assert.Equal(CONTROL_STATE.IDLE, p.modMFS.GetCurrentStateId());
        }

        /// <summary>
        /// A BeControlled event with a Carry bind must pause the wolf's AI, turn off its
        /// CharacterController and keep it at the hold point as the carrier moves.
        /// ChangeStateToIdle must undo both without taking player control away from the carrier.
        /// </summary>
        [Fact]
        public void CarriedMonsterFollowsTheCarriersHoldPointUntilReleased()
        {
            Player p = Game.StartOnGround();
            Role wolf = SpawnMonster(new Vector3(0, 0.1f, 40), 1);
            Game.Frames(2);
            GameObject hold = new GameObject("Hold");
            hold.transform.parent = p.GetTrans();
            hold.transform.localPosition = new Vector3(0, 1.5f, 1f);
            // Nothing in the first commit sends this event (the carrying skill is missing): sent here.
            Assert.True(wolf.modMFS.ChangeState(new ControlEventBeControlled(true, new BindRoleInfo(p, hold.transform, BindRoleType_L.Carry))));
            ModBehaviorAI ai = (ModBehaviorAI)wolf.GetModule(MODULE_TYPE.MT_AI_BEHAVIOR);
            CharacterController cc = wolf.GetTrans().GetComponent<CharacterController>();
            Assert.True(ai.bPause);
            Assert.False(cc.enabled);

            // The hold point is a child of the player, so moving the player moves it. Three frames
            // later the wolf must be within 0.01 of it and still in BE_CONTROLL.
            p.SetPos(new Vector3(6, 0.1f, 3));
            Game.Frames(3);
            Assert.Equal(CONTROL_STATE.BE_CONTROLL, wolf.modMFS.GetCurrentStateId());
            Assert.True(Vector3.Distance(hold.transform.position, wolf.GetPos()) < 0.01f, "wolf at " + wolf.GetPos());

            // Leaving BE_CONTROLL must turn the AI and the controller back on, and
            // KeyManager.controlRole must stay the player.
            Assert.True(wolf.modMFS.ChangeStateToIdle());
            Assert.False(ai.bPause);
            Assert.True(cc.enabled);
            Assert.Same(p, KeyManager.controlRole);
            // From (6, 0.1, 3) to (-6, 0.1, 3) the hold point moves 12 units, so a released wolf
            // that stays put ends up more than 5 from it.
            p.SetPos(new Vector3(-6, 0.1f, 3));
            Game.Frames(3);
            Assert.True(Vector3.Distance(hold.transform.position, wolf.GetPos()) > 5f);
        }

        /// <summary>
        /// Tree 2 must put a wolf at z -3 into SKILL within five frames and hurt the player within
        /// 60 frames. A direct ModFight.Attack must then take hit 1 and refuse hit 2 of combo 0.
        /// </summary>
        [Fact]
        public void FighterTreeStrikesThePlayerWithItsSkillAndItsComboStep()
        {
            Player p = Game.StartOnGround();
            ModAttribute att = (ModAttribute)p.GetModule(MODULE_TYPE.MT_ATTRIBUTE);
            float hp = att.GetAttributeValue(ATTRIBUTE_TYPE.ATT_HP);
            Role wolf = SpawnMonster(new Vector3(0, 0.1f, -3), 2);   // facing the player
            Game.Frames(5);
            Assert.Equal(CONTROL_STATE.SKILL, wolf.modMFS.GetCurrentStateId());
            Game.Frames(60);
            Assert.True(att.GetAttributeValue(ATTRIBUTE_TYPE.ATT_HP) < hp, "player hp stays " + hp);

            // The melee combo (BevNodeAttact -> ModFight.Attack -> ControlEventAttack): hit 1 of
            // combo 0 of the wolf's table; a hit past the combo's end is refused.
            ModFight fight = (ModFight)wolf.GetModule(MODULE_TYPE.MT_FIGHT);
            fight.TargetRole = p;
            Game.Frames(60);
            // The refused call must leave the state machine free, because the call right after it
            // is accepted and puts the wolf in ATTACK.
            Assert.False(fight.Attack(2, 0));
            Assert.True(fight.Attack(1, 0));
            Assert.Equal(CONTROL_STATE.ATTACK, wolf.modMFS.GetCurrentStateId());
        }

        // ---- player control: keys drive KeyManager.controlRole ----

        static void Hold(KeyCode key, int frames)
        {
            // The key is released after the frames have run, so the release is seen from the next
            // frame on.
            Input.HoldKey(key);
            Game.Frames(frames);
            Input.ReleaseKey(key);
        }

        /// <summary>
        /// Holding W must put the player in WALK_FORWARD with the Run animation and move it
        /// forward; releasing W must return it to IDLE. Turning KeyManager.hotKeyEnabled off must
        /// stop the walk even while a move key is still held.
        /// </summary>
        [Fact]
        public void MoveKeysWalkThePlayerOnlyWhilePlayKeysAreOn()
        {
            Player p = Game.StartOnGround();
            Vector3 start = p.GetPos();
            Input.HoldKey(KeyCode.W);
            Game.Frames(30);
            Assert.Equal(CONTROL_STATE.WALK_FORWARD, p.modMFS.GetCurrentStateId());
            // Over 30 frames the player must cover more than 3 units of z, 0.1 a frame on average.
            Assert.True(p.GetPos().z > start.z + 3f, "z " + p.GetPos().z);
            Assert.True(p.roleGameObject.RoleAnimation.IsPlaying("Run"));
            Input.ReleaseKey(KeyCode.W);
            Game.Frames(2);
            Assert.Equal(CONTROL_STATE.IDLE, p.modMFS.GetCurrentStateId());

            // A menu (hotkeys off) stops the walk and the keys.
            Vector3 at = p.GetPos();
            Input.HoldKey(KeyCode.RightArrow);
            Game.Frames(5);
            Assert.True(p.GetPos().x > at.x + 0.5f);
            KeyManager.hotKeyEnabled = false;
            // The first 10 frames after hotkeys go off let the walk stop. The position taken then
            // must not change over the next 10 frames, even though the arrow is still held.
            Game.Frames(10);
            at = p.GetPos();
            Game.Frames(10);
            KeyManager.hotKeyEnabled = true;
            Input.ReleaseKey(KeyCode.RightArrow);
            // No frame runs between re-enabling the hotkeys and these checks, so they show the
            // state the menu left behind.
            Assert.Equal(CONTROL_STATE.IDLE, p.modMFS.GetCurrentStateId());
            Assert.Equal(at, p.GetPos());
        }

        /// <summary>
        /// A left click on a wolf 1.5 ahead must start ATTACK with the weapon active. During the
        /// combo the wolf must be hurt, the hit_spark effect must show and the Attack02 step must
        /// play. The player must end in ATTACK_IDLE.
        /// </summary>
        [Fact]
        public void LeftClickComboHitsTheMonsterInFrontThroughTheFightCode()
        {
            Player p = Game.StartOnGround();
            Role wolf = SpawnMonster(new Vector3(0, 0.1f, 1.5f), 0);
            Game.Frames(3);
            float hp = wolf.GetCurHp();
            Input.PressKey(KeyCode.Mouse0);
            Game.Frames(1);
            Assert.Equal(CONTROL_STATE.ATTACK, p.modMFS.GetCurrentStateId());
            Assert.True(p.weaponManager.weaponeActive);
            bool hurt = false, secondStep = false, spark = false;
            // The flags are OR-ed frame by frame because the hurt state, the spark and the second
            // swing each last only part of the combo. The loop stops as soon as the player leaves
            // ATTACK, with 120 frames as a cap.
            for (int i = 0; i < 120 && p.modMFS.GetCurrentStateId() == CONTROL_STATE.ATTACK; i++)
            {
                Game.Frames(1);
                hurt |= wolf.modMFS.GetCurrentStateId() == CONTROL_STATE.HURT;
                // The sword's material gives its hit effect from the hurt-effect table.
                Transform fx = SingletonMono<EffectManager>.GetInstance().transform.Find("hit_spark");
                spark |= fx != null && fx.gameObject.activeSelf;
                secondStep |= p.roleGameObject.RoleAnimation.IsPlaying("Attack02");
            }
            Assert.True(wolf.GetCurHp() < hp, "wolf hp stays " + hp);
            Assert.True(hurt);
            Assert.True(spark);
            Assert.True(secondStep);
            // A finished combo leaves the player in ATTACK_IDLE, not IDLE.
            Assert.Equal(CONTROL_STATE.ATTACK_IDLE, p.modMFS.GetCurrentStateId());
        }

        /// <summary>
        /// A BACK hit from the player must choose RoleHurtRecede and slide the wolf away before it
        /// returns to IDLE. A FLY hit must fall back to RoleHurtNormal.
        /// </summary>
        [Fact]
        public void HitRuleChoosesTheHurtReactionAndTheRoleGoesBackToIdle()
        {
            Player p = Game.StartOnGround();
            Role wolf = SpawnMonster(new Vector3(0, 0.1f, 3f), 0);
            Game.Frames(3);
            ModFight fight = (ModFight)wolf.GetModule(MODULE_TYPE.MT_FIGHT);
            // The HURT state object is fetched once and read after each hit. Its HurtBev holds the
            // reaction that hit chose.
            ControlStateHurt state = (ControlStateHurt)wolf.modMFS.GetState(CONTROL_STATE.HURT);

            // A knock-back hit (rule 1: BACK -> row 2) slides the wolf away from the attacker.
            FightInfo back = new FightInfo();
            back._role = p;
            back._damage = -10f;
            back.hurtBev = RoleHurtBevType.BACK;
            back.attackPoint = p.GetPos();
            fight.Hurt(back);
            Assert.Equal(CONTROL_STATE.HURT, wolf.modMFS.GetCurrentStateId());
            Assert.IsType<RoleHurtRecede>(state.HurtBev);
            for (int i = 0; i < 150 && wolf.modMFS.GetCurrentStateId() == CONTROL_STATE.HURT; i++)
                Game.Frames(1);
            Assert.Equal(CONTROL_STATE.IDLE, wolf.modMFS.GetCurrentStateId());
            // Starting from z 3, the wolf must end beyond z 4.5, so the recede carries it more
            // than 1.5 units along z.
            Assert.True(wolf.GetPos().z > 4.5f, "z " + wolf.GetPos().z);

            // A reaction the rule does not list gets the rule's own one: the flinch.
            FightInfo fly = back.Clone();
            // Only hurtBev is changed on the clone, so the FLY reaction is the one being tested
            // against the same rule.
            fly.hurtBev = RoleHurtBevType.FLY;
            fight.Hurt(fly);
            Assert.IsType<RoleHurtNormal>(state.HurtBev);
        }

        [Fact]
        public void FlyReactionWithSlidingLandsSlidesAndStandsUp()
        {
            Player p = Game.StartOnGround();
            Role wolf = SpawnMonster(new Vector3(0, 0.1f, 3f), 0);
            Game.Frames(3);
            // An attack effect row: thrown 2 high and 4 across, sliding on after it lands.
            RoleAttackBevData data = new RoleAttackBevData();
            // index starts at 0, the first field of this single row, and is passed to ReadData by
            // ref.
            int index = 0;
            data.ReadData(new List<string> { "1", "1", "3", "0", "3", "TRUE", "FALSE", "2", "4", "0" }, ref index);
            FightInfo hit = new FightInfo();
            hit.attackPoint = p.GetPos();
            // The reaction is driven by hand, not through ModFight.Hurt. The actor is set, the
            // reaction is reset, and it is given the row and the hit, in that order, before Update
            // runs each frame.
            RoleHurtBev fly = Singleton<RoleHurtBevFactory>.GetInstance().GetHurtBev(RoleHurtBevType.FLY);
            fly.SetActor(wolf);
            fly.Reset();
            fly.GetData(data, hit);
            bool standUp = false;
            int frames = 0;
            // Update returning false ends the loop. The 30 * 6 cap stops a reaction that never
            // ends, and the assertion after the loop then fails.
            while (fly.Update() && frames < 30 * 6)
            {
                standUp |= wolf.roleGameObject.RoleAnimation.IsPlaying("StandUp");
                Game.Frames(1);
                frames++;
            }
            Assert.True(frames < 30 * 6, "the reaction never ended");
            Assert.True(standUp);
            Assert.True(wolf.GetPos().z > 4f, "z " + wolf.GetPos().z);
        }

        /// <summary>
        /// W with Space must start JUMP, rise more than 1, carry the player more than 3 forward and
        /// land to IDLE near the start height. A forced jump with a yaw and an unknown object name
        /// must go along that yaw.
        /// </summary>
        [Fact]
        public void SpaceJumpsThePlayerAheadAndItLandsToIdle()
        {
            Player p = Game.StartOnGround();
            Vector3 start = p.GetPos();
            Input.HoldKey(KeyCode.W);
            Input.PressKey(KeyCode.Space);
            Game.Frames(1);
            // W is released after the first frame, so the 3 units of z come from the jump taken
            // while W was down, not from walking afterwards.
            Input.ReleaseKey(KeyCode.W);
            Assert.Equal(CONTROL_STATE.JUMP, p.modMFS.GetCurrentStateId());
            float top = start.y;
            for (int i = 0; i < 90 && p.modMFS.GetCurrentStateId() == CONTROL_STATE.JUMP; i++)
            {
                Game.Frames(1);
                top = Mathf.Max(top, p.GetPos().y);
            }
            Assert.Equal(CONTROL_STATE.IDLE, p.modMFS.GetCurrentStateId());
            Assert.True(top > start.y + 1f, "top " + top);
            Assert.True(p.GetPos().z > start.z + 3f, "z " + p.GetPos().z);
            Assert.True(p.GetPos().y < start.y + 0.3f);

            // The zone form (yaw and a scene object name): no such object, a jump along the yaw.
            start = p.GetPos();
            // A yaw of 90 with no object of that name must send the jump along +x. The test asks
            // for more than 2 units of x within 120 frames.
            Assert.True(p.modMFS.ChangeState(new ControlEventJump(true, 90f, "NoSuchObject")));
            for (int i = 0; i < 120 && p.modMFS.GetCurrentStateId() == CONTROL_STATE.JUMP; i++)
                Game.Frames(1);
            Assert.Equal(CONTROL_STATE.IDLE, p.modMFS.GetCurrentStateId());
            Assert.True(p.GetPos().x > start.x + 2f, "x " + p.GetPos().x);
        }

        /// <summary>
        /// D with LeftShift must start ROLL with the Dodge animation, make the player invincible
        /// and turn it toward +x. Within 60 frames it must be back in IDLE and no longer
        /// invincible.
        /// </summary>
        [Fact]
        public void ShiftRollsThePlayerTowardItsWalkInvincibleThenBackToIdle()
        {
            Player p = Game.StartOnGround();
            Input.HoldKey(KeyCode.D);
            Input.PressKey(KeyCode.LeftShift);
            Game.Frames(1);
            Input.ReleaseKey(KeyCode.D);
            Assert.Equal(CONTROL_STATE.ROLL, p.modMFS.GetCurrentStateId());
            Assert.True(p.roleGameObject.RoleAnimation.IsPlaying("Dodge"));
            Assert.True(((ModFight)p.GetModule(MODULE_TYPE.MT_FIGHT)).IsInvincible);
            // A forward.x above 0.9 means the player faces within about 26 degrees of +x, the D
            // direction.
            Assert.True(p.GetTrans().forward.x > 0.9f, "facing " + p.GetTrans().forward);
            Game.Frames(60);
            Assert.Equal(CONTROL_STATE.IDLE, p.modMFS.GetCurrentStateId());
            Assert.False(((ModFight)p.GetModule(MODULE_TYPE.MT_FIGHT)).IsInvincible);
        }

        /// <summary>
        /// Bare hands must only swing. With item 1010001 worn, holding the button must reach
        /// GATHER_STRENGTH, fill the strength and, on release, cut harder than the opening swing.
        /// Releasing before the strength is full must go straight back to IDLE.
        /// </summary>
        [Fact]
        public void HeldAttackGathersStrengthAndItsReleaseCutsHarderThanASwing()
        {
            Player p = Game.StartOnGround();
            // Bare hands have no gather: the held button only swings.
            Input.HoldKey(KeyCode.Mouse0);
            Game.Frames(20);
            Assert.Equal(CONTROL_STATE.ATTACK, p.modMFS.GetCurrentStateId());
            Input.ReleaseKey(KeyCode.Mouse0);
            Game.Frames(60);

            Game.Wear(1010001);
            Role wolf = Game.Spawn(101, new Vector3(0, 0.1f, 1.5f), 180f);
            Game.Frames(3);
            float hp = wolf.GetCurHp();
            Input.HoldKey(KeyCode.Mouse0);
            for (int i = 0; i < 30 && p.modMFS.GetCurrentStateId() != CONTROL_STATE.GATHER_STRENGTH; i++)
                Game.Frames(1);
            Assert.Equal(CONTROL_STATE.GATHER_STRENGTH, p.modMFS.GetCurrentStateId());
            Assert.True(p.roleGameObject.RoleAnimation.IsPlaying("BattleStand"));
            // The damage taken before GATHER_STRENGTH comes from the swing the held button starts
            // with. It becomes the measure the charged cut must beat.
            float swing = hp - wolf.GetCurHp();
            hp = wolf.GetCurHp();
            // The sword at talent level 1 gathers for a second (conf/AttackGatherStrength).
            Game.Frames(33);
            // Counting 30 frames a second, 33 frames are a little over the one second of
            // gathering, so the strength must be full with the Gather animation playing.
            Assert.True(((ModFight)p.GetModule(MODULE_TYPE.MT_FIGHT)).IsStrengthFull);
            Assert.True(p.roleGameObject.RoleAnimation.IsPlaying("Gather"));
            Input.ReleaseKey(KeyCode.Mouse0);
            Game.Frames(1);
            Assert.Equal(CONTROL_STATE.SKILL, p.modMFS.GetCurrentStateId());
            Game.Frames(60);
            Assert.True(hp - wolf.GetCurHp() > swing, "swing " + swing + ", charged " + (hp - wolf.GetCurHp()));

            // Let go before the strength is full, the gather just ends.
            Input.HoldKey(KeyCode.Mouse0);
            // Twenty frames are fewer than the 33 it took to fill, so the gather is still running.
            // Its release must lead to IDLE rather than SKILL.
            Game.Frames(20);
            Assert.Equal(CONTROL_STATE.GATHER_STRENGTH, p.modMFS.GetCurrentStateId());
            Input.ReleaseKey(KeyCode.Mouse0);
            Game.Frames(1);
            Assert.Equal(CONTROL_STATE.IDLE, p.modMFS.GetCurrentStateId());
        }

        /// <summary>
        /// A MoveForward event carrying a two-point path must walk the wolf to each point in turn
        /// and then leave it in IDLE at the last one.
        /// </summary>
        [Fact]
        public void MonsterWalksItsWaypointsOneAfterAnotherThenIdles()
        {
            Game.StartOnGround();
            Role wolf = SpawnMonster(new Vector3(10, 0.1f, 0), 0);
            Game.Frames(3);
            // As BevNodeMoveByPath sends it: the whole path, walked at the role's speed.
            Vector3[] path = { new Vector3(12, 0, 0), new Vector3(12, 0, 3) };
            Assert.True(wolf.modMFS.ChangeState(new ControlEventMoveForward(false, ACTION_INDEX.AN_WALK, 3f, true, path)));
            // The legs are 2 units along x and 3 along z, 5 in all. After 30 frames the wolf must
            // be past the first point and into the second leg; after 70 it must stand at the end.
            Game.Frames(30);
            Assert.Equal(CONTROL_STATE.WALK_FORWARD, wolf.modMFS.GetCurrentStateId());
            Assert.True(wolf.GetPos().x > 11.9f && wolf.GetPos().z > 0.3f, "at " + wolf.GetPos());
            Game.Frames(40);
            Assert.Equal(CONTROL_STATE.IDLE, wolf.modMFS.GetCurrentStateId());
            // The end point takes the wolf's own y, so only x and z must match within 0.1.
            Assert.True(Vector3.Distance(new Vector3(12, wolf.GetPos().y, 3), wolf.GetPos()) < 0.1f, "at " + wolf.GetPos());
        }
    }
}
