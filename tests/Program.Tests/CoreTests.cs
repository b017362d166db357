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
        ITestOutputHelper o;
        public CoreTests(ITestOutputHelper o) { this.o = o; }

        [Fact]
        public void PlayerMonsterFightDie()
        {
            Game.Start(5);
            Player p = Player.Instance;
            Assert.NotNull(p);
            o.WriteLine("player hp " + p.GetCurHp() + " pos " + p.GetPos() + " trans " + (p.GetTrans()!=null) + " pause " + GameTime.IsPause + " t " + GameTime.time);
            Assert.NotNull(p.GetTrans());
            GameObject go = new GameObject("Spawn");
            go.transform.position = p.GetPos() + new Vector3(3, 0, 0);
            GameObjSpawn s = go.AddComponent<GameObjSpawn>();
            s.SType = GameObjSpawn.SpawnType.MONSTER; s.ObjectType = 101; s.ID = 77;
            s.Refresh();
            Role m = SceneManager.RoleMan.CreateRoleGO(s.spawnInfo, false);
            Assert.NotNull(m);
            Assert.Same(s, SceneManager.RoleMan.GetSpawnInfoByID(77));
            o.WriteLine("monster " + m.name + " hp " + m.GetCurHp() + " state " + m.modMFS.GetCurrentStateId());
            Assert.Contains(m, SceneManager.RoleMan.GetNearestEnmitys(p));
            Assert.Contains(p, SceneManager.RoleMan.GetNearestEnmitys(m));
            ModAnimation ani = m.GetModule(MODULE_TYPE.MT_MOTION) as ModAnimation;
            o.WriteLine("idle playing " + ani.IsPlaying(ACTION_INDEX.AN_IDLE));
            FightInfo fi = new FightInfo(); fi._role = p; fi._damage = -100; fi._figureEnergy = 5;
            (m.GetModule(MODULE_TYPE.MT_FIGHT) as ModFight).Hurt(fi);
            Assert.Equal(200f, m.GetCurHp());
            Assert.Equal(5f, p.SystemFigure.Energy);
            fi._damage = -1000;
            (m.GetModule(MODULE_TYPE.MT_FIGHT) as ModFight).Hurt(fi);
            Assert.True(m.IsDieing() || m.IsDead());
            Game.Frames(200);
            o.WriteLine("dead " + m.IsDead() + " in list " + SceneManager.RoleMan.RoleObjList.Contains(m));
            Assert.True(m.IsDead());

            ModBuffProperty buff = p.GetModule(MODULE_TYPE.MT_BUFF) as ModBuffProperty;
            o.WriteLine("buff add " + buff.AddBuff(1002) + " has " + p.HaveBuff(1002) + " hp " + p.GetCurHp());
            Game.Frames(30 * 6);
            o.WriteLine("after buff has " + p.HaveBuff(1002) + " hp " + p.GetCurHp());
            Assert.False(p.HaveBuff(1002));

            int called = 0;
            RoleHurtEventHandler h = delegate(object sender, RoleHurtArgs e) { called++; };
            p.EventHandlerManager.AddBeforeHurtEvent(h);
            FightInfo f2 = new FightInfo(); f2._damage = -10;
            (p.GetModule(MODULE_TYPE.MT_FIGHT) as ModFight).Hurt(f2);
            Assert.Equal(1, called);

            Assert.NotNull(GameData.Instance.attackTable.getAttackInfo(1));
            Assert.NotNull(GameData.Instance.soundTable.getSoundsInfo(5002));
            Assert.NotNull(GameData.Instance.ShopMan.GetShop(1));
            Assert.NotNull(GameData.Instance.RoleData.GetDropItemRuleInfoById(1));
            Assert.Equal("Chapter 1", GameData.Instance.RoleData.GetChapterByType(1).chapterName);

            float t0 = GameTime.time;
            GameTime.PauseGame(); Game.Frames(10);
            Assert.Equal(t0, GameTime.time);
            GameTime.ReturnGame(); Game.Frames(10);
            Assert.True(GameTime.time > t0);

            p.SystemAmbit.AddRageSoule(2000);
            Assert.True(p.SystemAmbit.IsRageFull());
            float atk = p.GetAttribute(ATTRIBUTE_TYPE.ATT_PHY_ATK);
            p.SystemAmbit.ChangeBody(); p.SystemAmbit.StartRageTime();
            Assert.True(p.GetAttribute(ATTRIBUTE_TYPE.ATT_PHY_ATK) > atk);
            Game.Frames(30 * 21);
            Assert.False(p.SystemAmbit.IsChanged);
            Assert.Equal(atk, p.GetAttribute(ATTRIBUTE_TYPE.ATT_PHY_ATK), 3);
        }

        [Fact]
        public void Items()
        {
            Game.Start(5);
            ulong id = 0;
            foreach (string line in NS_RoleBaseFun.RoleBaseFun.LoadConfInAssets("ItemTable"))
            { ulong.TryParse(line.Split('\t')[0], out id); if (id > 0) break; }
            o.WriteLine("item kind " + id);
            Assert.True(id > 0);
            Assert.True(GameData.Instance.ItemMan.CreateItem(id, 2, ItemOwner.ITO_HEROFOLDER));
            Assert.Equal("2", GameData.Instance.ItemMan.GetItemCount(id));
            Assert.Equal(2, Player.Instance.ItemFolder.GetItemCount(id));
            Dictionary<ulong, CItemBase> items;
            Assert.True(GameData.Instance.ItemMan.TryGetItemsByID(id, out items));
            foreach (ulong iid in items.Keys) { Assert.True(GameData.Instance.ItemMan.RemoveItemByID(iid)); break; }
            Assert.Equal(1, Player.Instance.ItemFolder.GetItemCount(id));
        }
    }
}
