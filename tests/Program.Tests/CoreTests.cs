/*
 * Drives the game from xUnit facts, each starting a game with Game.Start and stepping it with
 * Game.Frames. Between steps, a fact acts through GM commands, ModFight.Hurt, buffs, key presses,
 * UI clicks and scene loads. It then asserts on the roles, HUD objects, GameData tables and game
 * time that result. Player.Instance, SceneManager.RoleMan, GameData.Instance and the achievement
 * singleton are shared statics, so state such as items can carry from one fact into the next.
 * Small helpers at the end build spawn info, flatten positions and reach a role's fight module.
 */
using UnityEngine;
using Xunit;
using Xunit.Abstractions;
using System.Collections.Generic;

namespace Program.Tests
{
    // The core jobs through the game's own classes: roles from the tables, a hit and a death,
    // a timed buff, the before-hurt event, the tables of GameData, game time, rage, items.
    public class CoreTests
    {
        /// <summary>
        /// xUnit's output sink; PlayerMonsterFightDie and Items write state lines into it, so a
        /// failed assertion shows HP, positions and states beside it.
        /// </summary>
        ITestOutputHelper o;
        public CoreTests(ITestOutputHelper o) { this.o = o; }

        [Fact]
        public void HunterWolfBitesThePlayerAndItsSoulsReachHimWhenAHitKillsIt()
        {
            Game.Start(10);
            Player p = Player.Instance;
            // The GM command spawns monster kind 103, which is then found by role type and table
            // id; the fact requires SUCCESS from the command before going on.
            Assert.Equal(GMFunctions.COMMAND_RESULT.SUCCESS, GMFunctions.HandleCommand("creatmonster 103"));
            Role wolf = SceneManager.RoleMan.GetRoleByType(ROLE_TYPE.RT_MONSTER, 103);
            float hp = p.GetCurHp();
            // 300 frames give the wolf's behaviour time to close in and bite; the only check is
            // that the player's HP is below the value read just before.
            Game.Frames(300);
            Assert.True(p.GetCurHp() < hp, "its tree waits, turns and bites");

            // The soul value is read before the kill, so the later check needs only a rise,
            // whatever the player already had.
            float souls = p.m_cModAttribute.GetAttributeValue(ATTRIBUTE_TYPE.ATT_HunVal);
            // Damage is passed as a negative number here, and -1000 is meant to kill outright;
            // timeScaleID 1 picks the slowdown that the next assertions see as a Time.timeScale of
            // 0.3.
            FightInfo kill = new FightInfo(); kill._role = p; kill._damage = -1000; kill.timeScaleID = 1;
            (wolf.GetModule(MODULE_TYPE.MT_FIGHT) as ModFight).Hurt(kill);
            // Either state passes, because the role may still be in its dying state when Hurt
            // returns.
            Assert.True(wolf.IsDieing() || wolf.IsDead());
            Assert.Equal(0.3f, Time.timeScale);
            // The souls reach the player only after a delay, so 120 frames pass before the
            // comparison.
            Game.Frames(120);
            Assert.True(p.m_cModAttribute.GetAttributeValue(ATTRIBUTE_TYPE.ATT_HunVal) > souls);
        }

        [Fact]
        public void TheFirstSoulsBringTheSoulValueAndTheFirstTalismanTheGaugeOntoTheHud()
        {
            Game.Start(3);
            Player p = Player.Instance;
            // The HUD root is found by its full path under the UI camera; both widgets must start
            // hidden before anything is killed.
            Transform hud = GameObject.Find("UICamera/UICam/PlayerPanel(Clone)/Player").transform;
            Assert.False(hud.Find("Back/QH_Value").gameObject.activeSelf);
            Assert.False(hud.Find("FuP").gameObject.activeSelf);

            GMFunctions.HandleCommand("creatmonster 103");
            Role wolf = SceneManager.RoleMan.GetRoleByType(ROLE_TYPE.RT_MONSTER, 103);
            // Die(false) kills without a FightInfo; the 120 frames let the first souls arrive,
            // which sets bHunzhi and shows the soul value.
            wolf.Die(false);
            Game.Frames(120);
            Assert.True(p.m_RoleGrowDatas.bHunzhi);
            Assert.True(hud.Find("Back/QH_Value").gameObject.activeSelf);
            // The label shows the soul total cut to an int, so 12.7 souls would read as "12".
            Assert.Equal(((int)p.m_cModAttribute.GetAttributeValue(ATTRIBUTE_TYPE.ATT_HunVal)).ToString(), hud.Find("Back/QH_Value").GetComponent<SpriteText>().Text);

            // Learning talisman skill 4001 is what brings the FuP gauge onto the HUD.
            Assert.True(p.SystemFigure.LearnSkill(4001));
            Assert.True(hud.Find("FuP").gameObject.activeSelf);
            p.SystemFigure.AddFigureEnergy(50);
            // 50 energy reading as 0.5 means the bar shows energy over a maximum of 100 here.
            Assert.Equal(0.5f, hud.Find("FuP").GetComponent<UIProgressBar>().Value);
        }

        [Fact]
        public void ASlainWolfItemsGainedAndALevelEnteredAreRecordedInTheJournalAndItsAchievements()
        {
            Game.Start(10);
            Player p = Player.Instance;
            Handbook book = p.SystemHandbook;
            // Achievements live in a singleton, so their progress is shared with every other fact
            // in the run.
            AchievementData achievements = Singleton<AchievementData>.GetInstance();
            GMFunctions.HandleCommand("creatmonster 103");
            Role wolf = SceneManager.RoleMan.GetRoleByType(ROLE_TYPE.RT_MONSTER, 103);
            FightInfo kill = new FightInfo(); kill._role = p; kill._damage = -1000;
            (wolf.GetModule(MODULE_TYPE.MT_FIGHT) as ModFight).Hurt(kill);
            // The one kill records kind 103 as the only known role, finishes achievement 2 and
            // moves achievement 3 to a progress of 1.
            Assert.Equal(new List<int> { 103 }, book.RoleKnown);
            Assert.True(achievements.GetAchData(2).Finished);
            Assert.Equal(1, achievements.GetAchData(3).Progress);

            // Adding two of item 3010001 moves achievement 4 by the count given, to 2.
            GMFunctions.HandleCommand("additem 3010001 2");
            Assert.Equal(2, achievements.GetAchData(4).Progress);

            // Achievement 5 is still open before the level change, so its finishing below comes
            // from entering map0002.
            Assert.False(achievements.GetAchData(5).Finished);
            SceneManager.LoadLevel("map0002", true, false, false);
            Game.Frames(2);
            Assert.True(achievements.GetAchData(5).Finished);
        }

        [Fact]
        public void AKilledGreyWolfLeavesACorpseThatTheUseKeyOpensWithItsDrops()
        {
            Game.Start(10);
            Player p = Player.Instance;
            GMFunctions.HandleCommand("creatmonster 103");
            Role wolf = SceneManager.RoleMan.GetRoleByType(ROLE_TYPE.RT_MONSTER, 103);
            FightInfo kill = new FightInfo(); kill._role = p; kill._damage = -1000;
            (wolf.GetModule(MODULE_TYPE.MT_FIGHT) as ModFight).Hurt(kill);
            // The kill leaves an OperableCorpse in the scene, and the player's EnableOperables
            // list must hold it before the use key can act on it.
            OperableCorpse corpse = Object.FindObjectOfType<OperableCorpse>();
            Assert.Contains(corpse, p.EnableOperables);
            // F is the use key; two frames let the pick panel open and link itself to the corpse.
            Input.PressKey(KeyCode.F);
            Game.Frames(2);
            Assert.Same(corpse, PickPlane.m_Inst.linkOperable);
            Assert.True(PickPlane.m_Inst.m_mapItemInfo[2010001] >= 1);   // the wolf's drop rule
        }

        [Fact]
        public void AtAThirdOfItsHealthThePlayerGetsTheCautionOverlayAndTwoSecondsLaterItsSound()
        {
            Game.Start(5);
            Player p = Player.Instance;
            // HP is set to a quarter of the maximum, which is under the one-third threshold named
            // in the fact.
            p.m_cModAttribute.SetAttributeNum(ATTRIBUTE_TYPE.ATT_HP, p.GetMaxHp() * 0.25f, false);
            Game.Frames(2);
            // After two frames the caution overlay must exist, but the sound object must not exist
            // yet.
            Assert.NotNull(GameObject.Find("Camera_bisitexiao(Clone)"));
            Assert.Null(GameObject.Find("Sound_200"));
            // 70 more frames cover the two-second delay before Sound_200 appears.
            Game.Frames(70);
            Assert.NotNull(GameObject.Find("Sound_200"));
        }

        [Fact]
        public void PlayerMonsterFightDie()
        {
            Game.Start(5);
            Player p = Player.Instance;
            Assert.NotNull(p);
            // Logged before the asserts, so a failure still shows HP, position, transform, pause
            // state and game time.
            o.WriteLine("player hp " + p.GetCurHp() + " pos " + p.GetPos() + " trans " + (p.GetTrans()!=null) + " pause " + GameTime.IsPause + " t " + GameTime.time);
            Assert.NotNull(p.GetTrans());
            // The monster comes from a GameObjSpawn placed 3 units along x from the player;
            // Refresh fills spawnInfo from SType, ObjectType and ID, and CreateRoleGO builds the
            // role from that info.
            GameObject go = new GameObject("Spawn");
            go.transform.position = p.GetPos() + new Vector3(3, 0, 0);
            GameObjSpawn s = go.AddComponent<GameObjSpawn>();
            s.SType = GameObjSpawn.SpawnType.MONSTER; s.ObjectType = 101; s.ID = 77;
            s.Refresh();
            Role m = SceneManager.RoleMan.CreateRoleGO(s.spawnInfo, false);
            Assert.NotNull(m);
            // The role manager must register the spawn under ID 77 and hand back the same
            // component.
            Assert.Same(s, SceneManager.RoleMan.GetSpawnInfoByID(77));
            o.WriteLine("monster " + m.name + " hp " + m.GetCurHp() + " state " + m.modMFS.GetCurrentStateId());
            // Player and monster must each list the other among their enemies.
            Assert.Contains(m, SceneManager.RoleMan.GetNearestEnmitys(p));
            Assert.Contains(p, SceneManager.RoleMan.GetNearestEnmitys(m));
            ModAnimation ani = m.GetModule(MODULE_TYPE.MT_MOTION) as ModAnimation;
            o.WriteLine("idle playing " + ani.IsPlaying(ACTION_INDEX.AN_IDLE));
            // -100 takes kind 101 from 300 to 200 HP; the 5 of _figureEnergy goes to the
            // attacker's talisman energy, not to the target.
            FightInfo fi = new FightInfo(); fi._role = p; fi._damage = -100; fi._figureEnergy = 5;
            (m.GetModule(MODULE_TYPE.MT_FIGHT) as ModFight).Hurt(fi);
            Assert.Equal(200f, m.GetCurHp());
            Assert.Equal(5f, p.SystemFigure.Energy);
            // The same FightInfo is reused with -1000 as the killing blow.
            fi._damage = -1000;
            (m.GetModule(MODULE_TYPE.MT_FIGHT) as ModFight).Hurt(fi);
            Assert.True(m.IsDieing() || m.IsDead());
            // 200 frames carry the monster from dying through to dead.
            Game.Frames(200);
            o.WriteLine("dead " + m.IsDead() + " in list " + SceneManager.RoleMan.RoleObjList.Contains(m));
            Assert.True(m.IsDead());

            // Buff 1002 is added and logged; after 180 frames it must have run out.
            ModBuffProperty buff = p.GetModule(MODULE_TYPE.MT_BUFF) as ModBuffProperty;
            o.WriteLine("buff add " + buff.AddBuff(1002) + " has " + p.HaveBuff(1002) + " hp " + p.GetCurHp());
            Game.Frames(30 * 6);
            o.WriteLine("after buff has " + p.HaveBuff(1002) + " hp " + p.GetCurHp());
            Assert.False(p.HaveBuff(1002));

            // The before-hurt handler only counts calls; one Hurt with no attacker set must raise
            // it exactly once.
            int called = 0;
            RoleHurtEventHandler h = delegate(object sender, RoleHurtArgs e) { called++; };
            p.EventHandlerManager.AddBeforeHurtEvent(h);
            FightInfo f2 = new FightInfo(); f2._damage = -10;
            (p.GetModule(MODULE_TYPE.MT_FIGHT) as ModFight).Hurt(f2);
            Assert.Equal(1, called);

            // Rows fetched by key from several GameData tables must exist, and chapter 1's name is
            // checked as text.
            Assert.NotNull(GameData.Instance.attackTable.getAttackInfo(1));
            Assert.NotNull(GameData.Instance.soundTable.getSoundsInfo(5002));
            Assert.NotNull(GameData.Instance.ShopMan.GetShop(1));
            Assert.NotNull(GameData.Instance.RoleData.GetDropItemRuleInfoById(1));
            Assert.Equal("Chapter 1", GameData.Instance.RoleData.GetChapterByType(1).chapterName);

            // GameTime.time must stand still across 10 paused frames and run on after ReturnGame.
            float t0 = GameTime.time;
            GameTime.PauseGame(); Game.Frames(10);
            Assert.Equal(t0, GameTime.time);
            GameTime.ReturnGame(); Game.Frames(10);
            Assert.True(GameTime.time > t0);

            // 2000 rage fills the gauge; ChangeBody followed by StartRageTime must raise physical
            // attack.
            p.SystemAmbit.AddRageSoule(2000);
            Assert.True(p.SystemAmbit.IsRageFull());
            float atk = p.GetAttribute(ATTRIBUTE_TYPE.ATT_PHY_ATK);
            p.SystemAmbit.ChangeBody(); p.SystemAmbit.StartRageTime();
            Assert.True(p.GetAttribute(ATTRIBUTE_TYPE.ATT_PHY_ATK) > atk);
            // 630 frames outlast the rage time: the body changes back and attack returns to its
            // old value within three decimals.
            Game.Frames(30 * 21);
            Assert.False(p.SystemAmbit.IsChanged);
            Assert.Equal(atk, p.GetAttribute(ATTRIBUTE_TYPE.ATT_PHY_ATK), 3);
        }

        [Fact]
        public void Items()
        {
            Game.Start(5);
            // TryParse leaves id at 0 for a row whose first tab cell is no positive number, so the
            // loop stops at the first row carrying an item id.
            ulong id = 0;
            foreach (string line in NS_RoleBaseFun.RoleBaseFun.LoadConfInAssets("ItemTable"))
            { ulong.TryParse(line.Split('\t')[0], out id); if (id > 0) break; }
            o.WriteLine("item kind " + id);
            Assert.True(id > 0);
            GameData.Instance.ItemMan.Clear();   // items of earlier tests
            // Two items of that kind go into the hero folder; ItemMan reports the count as the
            // string "2", the folder as the int 2.
            Assert.True(GameData.Instance.ItemMan.CreateItem(id, 2, ItemOwner.ITO_HEROFOLDER));
            Assert.Equal("2", GameData.Instance.ItemMan.GetItemCount(id));
            Assert.Equal(2, Player.Instance.ItemFolder.GetItemCount(id));
            Dictionary<ulong, CItemBase> items;
            Assert.True(GameData.Instance.ItemMan.TryGetItemsByID(id, out items));
            // One instance is removed by its instance id, the dictionary key; the break stops
            // after it, so the folder count drops to 1.
            foreach (ulong iid in items.Keys) { Assert.True(GameData.Instance.ItemMan.RemoveItemByID(iid)); break; }
            Assert.Equal(1, Player.Instance.ItemFolder.GetItemCount(id));
        }

        /// <summary>
        /// Builds a SpawnInfo for any kind, side and position with identity rotation, so
        /// CreateRoleGO can make a role without a GameObjSpawn in the scene.
        /// </summary>
        static GameObjSpawn.SpawnInfo At(GameObjSpawn.SpawnType type, int id, Vector3 pos, ORG_TYPE org)
        {
            GameObjSpawn.SpawnInfo si = new GameObjSpawn.SpawnInfo();
            si.SType = type; si.ObjectType = id; si.position = pos; si.rotation = Quaternion.identity; si.orgType = org;
            return si;
        }

        // Where the role stands, seen from above (the levels have no floor, so it falls).
        static Vector3 Flat(Vector3 v) { return new Vector3(v.x, 0f, v.z); }

        /// <summary>
        /// Shortcut to a role's fight module; the as cast yields null if that module is of another
        /// type.
        /// </summary>
        static ModFight Fight(Role r) { return r.GetModule(MODULE_TYPE.MT_FIGHT) as ModFight; }

        // The start: the scene manager and its role manager, the player on the ground of the
        // first level at its start point, the level's teleport placed.
        [Fact]
        public void StartPlacesPlayerInFirstLevel()
        {
            Game.Start(10);
            Assert.NotNull(SceneManager.Instance);
            Assert.Same(Player.Instance, SceneManager.RoleMan.GetPlayer());
            // The player is registered as role id 1.
            Assert.Same(Player.Instance, SceneManager.RoleMan.GetRole(1));
            Assert.Equal("map0001", Application.loadedLevelName);
            Assert.Equal(1, SceneManager.scenenInfo.id);
            // Height is compared to one decimal, so a small drop still passes.
            Assert.Equal(0f, Player.Instance.GetPos().y, 1);
            Assert.Equal(CONTROL_STATE.IDLE, Player.Instance.modMFS.GetCurrentStateId());
            // map0001 must hold exactly one TeleportManager.
            Assert.Single(Object.FindObjectsOfType<TeleportManager>());
        }

        // Roles: monsters and NPCs from their tables, found by id, type, side and distance, removed.
        [Fact]
        public void RolesCreatedFoundAndRemoved()
        {
            Game.Start(5);
            Player p = Player.Instance;
            RoleManager rm = SceneManager.RoleMan;
            Role near = rm.CreateRoleGO(At(GameObjSpawn.SpawnType.MONSTER, 101, new Vector3(2, 0, 0), ORG_TYPE.OT_MONSTER), false);
            Role far = rm.CreateRoleGO(At(GameObjSpawn.SpawnType.MONSTER, 102, new Vector3(8, 0, 0), ORG_TYPE.OT_MONSTER), false);
            Role npc = rm.CreateRoleGO(At(GameObjSpawn.SpawnType.NPC, 1, new Vector3(-3, 0, 0), ORG_TYPE.OT_NPC), false);
            // Kind 9999 has no table row, so CreateRoleGO gives null instead of a role.
            Assert.Null(rm.CreateRoleGO(At(GameObjSpawn.SpawnType.MONSTER, 9999, Vector3.zero, ORG_TYPE.OT_MONSTER), false));
            Assert.IsType<Npc>(npc);
            Assert.Same(near, rm.GetRole(near.ID));
            Assert.Same(far, rm.GetRoleByType(ROLE_TYPE.RT_MONSTER, 102));
            Assert.Same(npc, rm.GetRoleByType(ROLE_TYPE.RT_NPC, 1));
            Assert.Same(npc, NS_RoleBaseFun.RoleBaseFun.GetRoleScriptFromGo(npc.gameObject));
            // Enemies come nearest first: near at distance 2, far at 8; with a 5-unit radius only
            // near is left.
            Assert.Equal(new List<Role> { near, far }, rm.GetNearestEnmitys(p));
            Assert.Equal(new List<Role> { near }, rm.GetNearestEnmitys(p, p.GetPos(), 5f));
            // The ally list of near holds far from the same side, but not the player.
            Assert.Contains(far, rm.GetAllyRole(near));
            Assert.DoesNotContain(p, rm.GetAllyRole(near));
            // Seen from (9,0,0), far is 1 unit away and near 7, so far comes first.
            Assert.Equal(new List<Role> { far, near }, rm.GetNearestParty(near, new Vector3(9, 0, 0), 20f));
            GameObject body = near.gameObject;
            // DelRole takes effect after a frame; body == null uses Unity's overloaded equality,
            // which is true once the GameObject is destroyed.
            rm.DelRole(near);
            Game.Frames(1);
            Assert.Null(rm.GetRole(near.ID));
            Assert.True(body == null);
            Assert.Equal(new List<Role> { far }, rm.GetNearestEnmitys(p));
        }

        // Fight: a calculated attack is lowered by the defence of its kind, a share of max HP
        // counts, an invincible role takes nothing; at 0 HP the die clip plays, the body stays,
        // then the monster leaves the scene; a dead player gets the death screen instead.
        [Fact]
        public void FightRulesAndDeath()
        {
            Game.Start(5);
            Player p = Player.Instance;
            Role m = SceneManager.RoleMan.CreateRoleGO(At(GameObjSpawn.SpawnType.MONSTER, 101, new Vector3(2, 0, 0), ORG_TYPE.OT_MONSTER), false);
            // Worked through kind 101 with 300 HP: 50 physical less 5 defence leaves 255.
            FightInfo fi = new FightInfo(); fi._role = p; fi._calculatedDamage = 50; fi._fightType = FightInfo.FightType.FT_PHY;
            Fight(m).Hurt(fi);
            Assert.Equal(300f - (50f - 5f), m.GetCurHp());
            // 3 magic damage comes to 1 after magic defence, leaving 254.
            fi = new FightInfo(); fi._role = p; fi._calculatedDamage = 3; fi._fightType = FightInfo.FightType.FT_MAG;
            Fight(m).Hurt(fi);
            Assert.Equal(255f - 1f, m.GetCurHp());
            // _percentDamage 0.5 takes half of the 300 maximum, 150, leaving 104.
            fi = new FightInfo(); fi._role = p; fi._percentDamage = 0.5f;
            Fight(m).Hurt(fi);
            Assert.Equal(254f - 150f, m.GetCurHp());
            Fight(m).IsInvincible = true;
            // While invincible, the same hit leaves HP at 104.
            Fight(m).Hurt(fi);
            Assert.Equal(104f, m.GetCurHp());
            Fight(m).IsInvincible = false;
            // -500 overshoots the 104 left; HP stops at 0, not below, and the role enters dying.
            fi = new FightInfo(); fi._role = p; fi._damage = -500;
            Fight(m).Hurt(fi);
            Assert.Equal(0f, m.GetCurHp());
            Assert.True(m.IsDieing());
            // The die clip plays after 2 frames; at 32 frames the body is still listed; after 152
            // frames the role is dead and out of the list.
            Game.Frames(2);
            Assert.True((m.GetModule(MODULE_TYPE.MT_MOTION) as ModAnimation).IsPlaying(ACTION_INDEX.AN_DIE));
            Game.Frames(30);
            Assert.Contains(m, SceneManager.RoleMan.RoleObjList);
            Game.Frames(30 * 4);
            Assert.True(m.IsDead());
            Assert.DoesNotContain(m, SceneManager.RoleMan.RoleObjList);

            // The player's die behaviour ends on the death screen; Revive brings it back.
            Assert.Null(GameObject.Find("Die(Clone)"));
            // -100000 kills the player; 120 frames reach the death screen, and unlike the monster
            // the player stays in the role list.
            fi = new FightInfo(); fi._role = m; fi._damage = -100000;
            Fight(p).Hurt(fi);
            Game.Frames(120);
            Assert.NotNull(GameObject.Find("Die(Clone)"));
            Assert.Contains(p, SceneManager.RoleMan.RoleObjList);
            // Revive must restore life and full HP.
            p.Revive();
            Assert.True(p.isAlive());
            Assert.Equal(p.GetMaxHp(), p.GetCurHp());
        }

        // Buffs: a timed attribute buff raises the attribute and gives it back when its time is
        // over (adding it again restarts the time); an area gives its buff on entry and takes
        // it on exit.
        [Fact]
        public void BuffTimedAndArea()
        {
            Game.Start(5);
            Player p = Player.Instance;
            ModBuffProperty buffs = p.GetModule(MODULE_TYPE.MT_BUFF) as ModBuffProperty;
            float atk = p.GetAttribute(ATTRIBUTE_TYPE.ATT_PHY_ATK);
            // Unknown buff id 424242 is refused.
            Assert.False(buffs.AddBuff(424242));
            // Buff 1004 adds 10 physical attack.
            Assert.True(buffs.AddBuff(1004));
            Assert.Equal(atk + 10f, p.GetAttribute(ATTRIBUTE_TYPE.ATT_PHY_ATK));
            Game.Frames(60);
            // Re-adding after 60 frames keeps the bonus at +10 and restarts the time: it lasts
            // past 60 more frames and is gone 40 after that, so the duration lies between 60 and
            // 100 frames from the re-add, short of the 120 since the first add.
            Assert.True(buffs.AddBuff(1004));
            Assert.Equal(atk + 10f, p.GetAttribute(ATTRIBUTE_TYPE.ATT_PHY_ATK));
            Game.Frames(60);
            Assert.True(p.HaveBuff(1004));
            Game.Frames(40);
            Assert.False(p.HaveBuff(1004));
            Assert.Equal(atk, p.GetAttribute(ATTRIBUTE_TYPE.ATT_PHY_ATK));

            // The trigger box centred on (0,1,-10) with size (4,3,4) spans x -2 to 2, y -0.5 to
            // 2.5 and z -12 to -8; (0,0,-10) lies inside and (0,0,-20) outside, and two frames let
            // enter and exit fire.
            GameObject area = new GameObject("GuardArea");
            area.transform.position = new Vector3(0, 1, -10);
            BoxCollider box = area.AddComponent<BoxCollider>();
            box.isTrigger = true;
            box.size = new Vector3(4, 3, 4);
            area.AddComponent<AreaTriggerBuff>().BuffID = 1003;
            float def = p.GetAttribute(ATTRIBUTE_TYPE.ATT_PHY_DEF);
            p.SetPos(new Vector3(0, 0, -10)); Game.Frames(2);
            Assert.True(p.HaveBuff(1003));
            // Buff 1003 gives 15 physical defence while inside.
            Assert.Equal(def + 15f, p.GetAttribute(ATTRIBUTE_TYPE.ATT_PHY_DEF));
            p.SetPos(new Vector3(0, 0, -20)); Game.Frames(2);
            Assert.False(p.HaveBuff(1003));
            Assert.Equal(def, p.GetAttribute(ATTRIBUTE_TYPE.ATT_PHY_DEF));
        }

        // Organisations and hatred: sides decide enemies (NPCs are nobody's), a monster put on
        // the player's side fights the monsters, and the hatred table overrides the side rule.
        [Fact]
        public void OrganisationsAndHatred()
        {
            Game.Start(5);
            Player p = Player.Instance;
            RoleManager rm = SceneManager.RoleMan;
            Role wolf = rm.CreateRoleGO(At(GameObjSpawn.SpawnType.MONSTER, 101, new Vector3(2, 0, 0), ORG_TYPE.OT_MONSTER), false);
            // calm is monster kind 101 on the NPC side, so it is no enemy of the player though it
            // is a monster.
            Role calm = rm.CreateRoleGO(At(GameObjSpawn.SpawnType.MONSTER, 101, new Vector3(4, 0, 0), ORG_TYPE.OT_NPC), false);
            Role npc = rm.CreateRoleGO(At(GameObjSpawn.SpawnType.NPC, 1, new Vector3(-3, 0, 0), ORG_TYPE.OT_NPC), false);
            Assert.Equal(new List<Role> { wolf }, rm.GetNearestEnmitys(p));
            // The NPC on the NPC side has no enemies at all.
            Assert.Empty(rm.GetNearestEnmitys(npc));
            Role friend = rm.CreateRoleGO(At(GameObjSpawn.SpawnType.MONSTER, 101, new Vector3(6, 0, 0), ORG_TYPE.OT_MONSTER), false);
            (friend.GetModule(MODULE_TYPE.MT_ORGANIZATION) as ModOrganization).OrgType = ORG_TYPE.OT_PLAYER;
            Assert.Contains(friend, rm.GetAllyRole(p));
            Assert.Equal(new List<Role> { wolf }, rm.GetNearestEnmitys(friend));
            // Role type 3 (a pet) has a hatred row: it hates only the monsters' side, so a wolf
            // of type pet is no enemy of the player's side, though their sides differ.
            Assert.Equal(1f, Singleton<HatedOrgInfo>.GetInstance().GetRoleOrgHateValue(3, ORG_TYPE.OT_MONSTER));
            // Role type 4 gives -1 toward the monsters' side.
            Assert.Equal(-1f, Singleton<HatedOrgInfo>.GetInstance().GetRoleOrgHateValue(4, ORG_TYPE.OT_MONSTER));
            // Only _roleType changes; the wolf keeps OT_MONSTER as its side, yet it is then no
            // enemy of either player-side role.
            wolf._roleType = ROLE_TYPE.RT_PET;
            ModOrganization org = wolf.GetModule(MODULE_TYPE.MT_ORGANIZATION) as ModOrganization;
            Assert.False(org.IsEnmity(p));
            Assert.False(org.IsEnmity(friend));
        }

        // Game time: follows the frames, stands still while stopped or paused, runs again after.
        [Fact]
        public void GameTimeStopsAndRuns()
        {
            Game.Start(2);
            float t0 = GameTime.time;
            Game.Frames(3);
            // deltaTime matches one frame within 4 decimals, and three frames add three frame
            // times to time.
            Assert.Equal(Game.FrameTime, GameTime.deltaTime, 4);
            Assert.Equal(t0 + 3 * Game.FrameTime, GameTime.time, 3);
            // Stop sets IsPause and zeroes deltaTime.
            GameTime.Stop(); Game.Frames(3);
            Assert.True(GameTime.IsPause);
            Assert.Equal(0f, GameTime.deltaTime);
            float t1 = GameTime.time;
            // PauseGame then Start leaves time still and timeScale at 0, so Start does not undo
            // PauseGame; ReturnGame restores scale 1, and time grows by three frames from t1.
            GameTime.PauseGame(); GameTime.Start(); Game.Frames(3);
            Assert.Equal(t1, GameTime.time);
            Assert.Equal(0f, Time.timeScale);
            GameTime.ReturnGame(); Game.Frames(3);
            Assert.False(GameTime.IsPause);
            Assert.Equal(1f, Time.timeScale);
            Assert.Equal(t1 + 3 * Game.FrameTime, GameTime.time, 3);
        }

        // Levels: the player walks into a teleport and arrives in the target scene at its target
        // point among that scene's teleports; a multiverse space is entered and left again to the
        // point saved on entry; LoadLanding leaves for the landing scene.
        [Fact]
        public void TeleportMultiverseAndLanding()
        {
            Game.Start(5);
            Player p = Player.Instance;
            // Moving to (20,0,0) walks the player into map0001's teleport; three frames later
            // map0002 is loaded with the player at (10,0,5) from above, among two teleports.
            p.SetPos(new Vector3(20, 0, 0)); Game.Frames(3);
            Assert.Equal("map0002", Application.loadedLevelName);
            Assert.Equal(2, SceneManager.scenenInfo.id);
            Assert.Equal(new Vector3(10, 0, 5), Flat(p.GetPos()));
            Assert.Equal(2, Object.FindObjectsOfType<TeleportManager>().Length);

            ModMultiverseSpace space = p.GetModule(MODULE_TYPE.MT_MULTIVERSESPACE) as ModMultiverseSpace;
            Assert.True(space.IsMultiverseSpace(10));
            // The return point is set by hand: map0002 at (12,0,6).
            space._lastEnter.SetData(SceneManager.scenenInfo.name, 12, 0, 6, 0);
            // Clearing currentTeleport and setting scenenInfo to scene 10 before LoadLevel enters
            // the space without a teleport; the player arrives at the origin.
            SceneManager.currentTeleport = null;
            SceneManager.scenenInfo = GameData.Instance.cacheData.getSceneInfo(10);
            SceneManager.LoadLevel(SceneManager.scenenInfo.name, true, true, false);
            Game.Frames(3);
            Assert.Equal("map0010", Application.loadedLevelName);
            Assert.Equal(Vector3.zero, Flat(p.GetPos()));
            // The help button shows in the space; P opens the help, whose Exit leaves.
            Input.PressKey(KeyCode.P);
            Game.Frames(1);
            // Clicking Exit must return to map0002 at the saved point and empty _lastEnter.
            Assert.True(UIClick.Click(GameObject.Find("MultiversHelp(Clone)/Exit")));
            Game.Frames(3);
            Assert.Equal("map0002", Application.loadedLevelName);
            Assert.Equal(new Vector3(12, 0, 6), Flat(p.GetPos()));
            Assert.True(space._lastEnter.IsNull());

            // LoadLanding leaves for the login scene, which holds no teleports.
            SceneManager.LoadLanding(); Game.Frames(2);
            Assert.Equal(Scene.CHARACTER_LOGIN, Application.loadedLevelName);
            Assert.Empty(Object.FindObjectsOfType<TeleportManager>());
        }
    }
}
