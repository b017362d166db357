/*
 * Exercises the data layer: config tables and text cells, resource loading, item drops into the
 * hero's bag, save files and localised texts. The save facts first point PROGRAM_DATA at a fresh
 * temporary folder and rebuild the player through StartWithPlayer. They then change game state,
 * call SaveLoadManager.Save, undo the changes and check that Load plus a couple of frames puts
 * everything back. GameData keeps items and hashes between facts, so the facts that touch them
 * clear ItemMan, and HashTable where used, themselves.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityUtility;
using Xunit;

namespace Program.Tests
{
    // The data layer: config tables, resources, items, saving and texts.
    public class DataTests
    {
        /// <summary>
        /// A GUID in the folder name keeps every call's save files apart; the environment variable
        /// is process-wide and stays set until the next call replaces it.
        /// </summary>
        static string UseTempSaveFolder()
        {
            string dir = Path.Combine(Path.GetTempPath(), "program-data-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            Environment.SetEnvironmentVariable("PROGRAM_DATA", dir);
            return dir;
        }

        // The role manager is static: a fresh one lets Main make a new player for this start.
        static void StartWithPlayer()
        {
            SceneManager.RoleMan = new RoleManager();
            global::Player.Instance = null;
            Game.Start();
        }

        [Fact]
        public void ConfigTablesLoadAndRowsAreFoundById()
        {
            Game.Start();
            GameData data = GameData.Instance;

            // A scene found by id or by name is the same object, unknown id 999 gives null, and
            // scene 1's first teleport leads to scene 2.
            SceneInfo scene = data.cacheData.getSceneInfo(global::Main.FIRST_SCENE);
            Assert.Equal("map0001", scene.name);
            Assert.Same(data.cacheData.getSceneInfo(2), data.cacheData.getSceneInfo("map0002"));
            Assert.Null(data.cacheData.getSceneInfo(999));
            Assert.Equal(2, data.cacheData.getTeleports(1)[0].targetSceneId);

            // Resource 3001's path and the chest rows read as stored; chest 2's drop list keeps
            // its zero slots, five entries in all, and a missing chest 99 gives null.
            Assert.Equal("Prefabs/HarmObject/HarmFireBall", CResourcesStaticManager.GetInstance().GetResInfo(3001).Path);
            Assert.Equal("Wooden chest", data.chest.GetChestInfo(1).Name);
            Assert.Equal(new List<int> { 1, 2, 0, 0, 0 }, data.chest.GetChestInfo(2).DropRuleList);
            Assert.Equal(12, data.chest.GetChestInfo(2)._ExcuteScripts[0].ScriptID);
            Assert.Null(data.chest.GetChestInfo(99));
            Assert.Equal(3, data.herbal.GetHerbalInfo(1).DropRuleList[0]);
        }

        [Fact]
        public void ConfTextSkipsCommentsBlankLinesAndEmptyCells()
        {
            // LoadConfText returns one flat list of cells; ResScript's cell count divides by 4,
            // read as four cells a row, and a missing table gives an empty list rather than null.
            List<string> cells = UtilityLoader.LoadConfText("conf/DataFile/ResScript");
            Assert.Equal("2001", cells[0]);
            Assert.Equal(0, cells.Count % 4);
            Assert.Empty(UtilityLoader.LoadConfText("conf/NoSuchTable"));
        }

        [Fact]
        public void ResourcesLoadByPathCacheAndInstantiate()
        {
            Game.Start();
            UnityEngine.Object prefab = ResourceLoader.Load("Prefabs/Role/Wolf", typeof(GameObject));
            Assert.NotNull(prefab);
            // A second Load of the same path returns the same object, so loads are cached.
            Assert.Same(prefab, ResourceLoader.Load("Prefabs/Role/Wolf", typeof(GameObject)));

            // Instantiating gives a new object placed at the requested position.
            GameObject wolf = LoadMachine.InstantiateObject(prefab, new Vector3(1, 0, 2), Quaternion.identity) as GameObject;
            Assert.NotSame(prefab, wolf);
            Assert.Equal(new Vector3(1, 0, 2), wolf.transform.position);

            // A missing path and a null prefab each give null.
            Assert.Null(ResourceLoader.Load("conf/NoSuchTable", typeof(TextAsset)));
            Assert.Null(LoadMachine.InstantiateObject(null));
        }

        [Fact]
        public void DroppedItemsArePickedUpIntoTheHerosBag()
        {
            StartWithPlayer();
            GameData.Instance.ItemMan.Clear();

            // Rule 2 drops everything it lists: two pills and a fang.
            List<int> drop = DropItemManager.GetItemIdList(new List<int> { 0, 2, 77 });
            // The result is flat id and count pairs, 2010001 twice and 3010001 once, with nothing
            // from rules 0 and 77; hence the loop steps by 2.
            Assert.Equal(new List<int> { 2010001, 2, 3010001, 1 }, drop);

            ItemBindContainer picked = new ItemBindContainer();
            for (int i = 0; i < drop.Count; i += 2)
                Assert.True(picked.AddItem((ulong)drop[i], drop[i + 1], ItemOwner.ITO_HEROFOLDER));
            // Unknown kind 999 is refused.
            Assert.False(picked.AddItem(999, 1, ItemOwner.ITO_HEROFOLDER));
            // PushItemManager moves the gathered items into the item manager and the hero folder.
            Assert.True(picked.PushItemManager());

            Assert.Equal("2", GameData.Instance.ItemMan.GetItemCount(2010001));
            Assert.Equal(2, global::Player.Instance.ItemFolder.GetItemCount(2010001));
            Assert.Equal(1, global::Player.Instance.ItemFolder.GetItemCount(3010001));
            GameData.Instance.ItemMan.Clear();
        }

        [Fact]
        public void SaveWritesTheGameAndLoadPutsItBack()
        {
            UseTempSaveFolder();
            StartWithPlayer();
            GameData.Instance.ItemMan.Clear();
            // Before saving, the fact sets an item, hash 7 to 3, the player's place and turn, an
            // organ's flags, a multiverse entry, a finished help item and growth data.
            GameData.Instance.ItemMan.CreateItem(1010001, 1, ItemOwner.ITO_HEROFOLDER);
            GameData.Instance.HashChange(7, 3);
            global::Player.Instance.GetTrans().position = new Vector3(4, 0, 6);
            global::Player.Instance.GetTrans().rotation = Quaternion.Euler(0, 90, 0);
            OperableItemBase saved = new GameObject("Organ").AddComponent<OperableItemBase>();
            saved.type = OperableItemBase.OperableItemType.Op_OrganOpe;
            saved.id = 1;
            saved.bState = true;
            saved.useAble = false;
            ModMultiverseSpace spaces = global::Player.Instance.GetModule(MODULE_TYPE.MT_MULTIVERSESPACE) as ModMultiverseSpace;
            spaces._lastEnter.SetData("map0002", 1, 0, 2, 90);
            global::Player.Instance._helpBase.m_HelpGroup[1001] = new HelpBase.HelpItem() { finished = true };
            global::Player.Instance.m_RoleGrowDatas.JINGJIE_Ti = 2;
            global::Player.Instance.m_RoleGrowDatas._Pick.Add("1010001");

            // The returned SaveInfo carries the map name, and its save time matches what SDManager
            // keeps for slot one.
            SaveInfo info = SaveLoadManager.Save(SaveLoadManager.tagSL.Save_One);
            Assert.Equal("青石镇", info.MapName);
            Assert.Equal(info.SaveTime, SDManager.GetSaveInfo(SaveLoadManager.tagSL.Save_One).SaveTime);

            // Every saved value is undone and the player killed, so the load has to bring each one
            // back.
            GameData.Instance.ItemMan.Clear();
            GameData.Instance.HashChange(7, 0);
            global::Player.Instance.GetTrans().position = Vector3.zero;
            spaces._lastEnter.Reset();
            global::Player.Instance._helpBase.m_HelpGroup.Clear();
            global::Player.Instance.m_RoleGrowDatas = new RoleGrowDataSaveData();
            global::Player.Instance.Die(false);

            // A load (as from the death screen) brings the player back; the place and the records
            // of the level's operables (an organ that the loaded level holds) apply once the level
            // has loaded.
            OperableItemBase organ = null;
            // Subscribed to LevelLoading, it makes organ id 1 while the level loads, giving the
            // saved operable record something to apply to.
            Action<string, int> levelMakesOrgan = delegate
            {
                organ = new GameObject("Organ").AddComponent<OperableItemBase>();
                organ.type = OperableItemBase.OperableItemType.Op_OrganOpe;
                organ.id = 1;
            };
            EngineHost.LevelLoading += levelMakesOrgan;
            try
            {
                Assert.True(SaveLoadManager.Load(SaveLoadManager.tagSL.Save_One));
                Game.Frames(2);
            }
            finally
            {
                // Unsubscribed in finally, so later loads make no organ even if the load throws.
                EngineHost.LevelLoading -= levelMakesOrgan;
            }
            // Organ flags, place, a 90-degree turn within three decimals, life, multiverse entry,
            // help item, growth data, item, hash and scene id 1 must all be restored.
            Assert.True(organ.bState);
            Assert.False(organ.useAble);
            Assert.Equal(new Vector3(4, 0, 6), global::Player.Instance.GetTrans().position);
            Assert.Equal(90f, global::Player.Instance.GetTrans().eulerAngles.y, 3);
            Assert.True(global::Player.Instance.isAlive());
            Assert.Equal("map0002", spaces._lastEnter.mapID);
            Assert.Equal(90f, spaces._lastEnter.rotY);
            Assert.True(global::Player.Instance._helpBase.m_HelpGroup[1001].finished);
            Assert.Equal(2, global::Player.Instance.m_RoleGrowDatas.JINGJIE_Ti);
            Assert.Equal(new List<string> { "1010001" }, global::Player.Instance.m_RoleGrowDatas._Pick);
            Assert.Equal("1", GameData.Instance.ItemMan.GetItemCount(1010001));
            Assert.Equal(3, GameData.Instance.GetHash(7));
            Assert.Equal(1, SceneManager.scenenInfo.id);
            // Items and hashes persist in GameData, so both are cleared for later facts.
            GameData.Instance.ItemMan.Clear();
            GameData.Instance.HashTable.Clear();
        }

        [Fact]
        public void SaveKeepsThePlayersMoneyHealthManaLevelSoulsAndTalismanEnergy()
        {
            UseTempSaveFolder();
            StartWithPlayer();
            global::Player player = global::Player.Instance;
            ModAttribute att = player.m_cModAttribute;
            // Saved to slot two: 100 money, HP 700 of 1200, MP 40, level 3, 45 souls and 25
            // talisman energy.
            GMFunctions.HandleCommand("addmoney 100");
            att.SetAttributeNum(ATTRIBUTE_TYPE.ATT_MAXHP, 1200, false);
            att.SetAttributeNum(ATTRIBUTE_TYPE.ATT_HP, 700, false);
            att.SetAttributeNum(ATTRIBUTE_TYPE.ATT_MP, 40, false);
            att.SetAttributeNum(ATTRIBUTE_TYPE.ATT_LEVEL, 3, false);
            GMFunctions.HandleCommand("addsoule 45");
            player.SystemFigure.AddFigureEnergy(25);
            SaveLoadManager.Save(SaveLoadManager.tagSL.Save_Two);

            // After the save, money rises to 150 and the other values change or are cleared.
            GMFunctions.HandleCommand("addmoney 50");
            att.SetAttributeNum(ATTRIBUTE_TYPE.ATT_MAXHP, 1000, true);
            att.SetAttributeNum(ATTRIBUTE_TYPE.ATT_MP, 100, false);
            att.SetAttributeNum(ATTRIBUTE_TYPE.ATT_LEVEL, 1, false);
            att.SetAttributeNum(ATTRIBUTE_TYPE.ATT_HunVal, 0, false);
            player.SystemFigure.ClearFigureEnergy();

            // Load must bring all seven values back, money down from 150 to 100.
            Assert.True(SaveLoadManager.Load(SaveLoadManager.tagSL.Save_Two));
            Game.Frames(2);
            Assert.Equal(100f, att.GetAttributeValue(ATTRIBUTE_TYPE.ATT_MONEY));
            Assert.Equal(1200f, att.GetAttributeValue(ATTRIBUTE_TYPE.ATT_MAXHP));
            Assert.Equal(700f, att.GetAttributeValue(ATTRIBUTE_TYPE.ATT_HP));
            Assert.Equal(40f, att.GetAttributeValue(ATTRIBUTE_TYPE.ATT_MP));
            Assert.Equal(3f, att.GetAttributeValue(ATTRIBUTE_TYPE.ATT_LEVEL));
            Assert.Equal(45f, att.GetAttributeValue(ATTRIBUTE_TYPE.ATT_HunVal));
            Assert.Equal(25f, player.SystemFigure.Energy);
        }

        [Fact]
        public void SaveKeepsTalentsBrewingAndThePlayingWidgets()
        {
            UseTempSaveFolder();
            StartWithPlayer();
            global::Player player = global::Player.Instance;
            FantasyExecute actor = FantasyGod.Instance.Actor;
            string scene = Application.loadedLevelName;
            // Talents are unlocked, brewing ability for 3010001 is set with count 2, the first
            // lock is opened and fantasy script 2 starts its widget.
            GMFunctions.HandleCommand("unlockadept 1 2");
            player.m_cMixtureSmelt.AbilityDatas[3010001] = new MixtureSmelt.AbilityData { ItemStaticID = 3010001, Type = MixtureType.MIT_PILL, Count = 2 };
            player.m_cMixtureSmelt.m_MianLock.Unlocked[1] = true;
            Assert.True(GameData.Instance.ScrMan.Exec(ScriptDataManager.SM_FANTASY, 2));
            SaveLoadManager.Save(SaveLoadManager.tagSL.Save_Three);
            // Taking the widgets' snapshot holds their timers only while the file is written.
            Assert.False(FantasyAssist.Instance.TimerMan.IsPause);

            // Fresh talent and brewing objects and the killed widget mean that whatever shows
            // after the load comes from the save.
            player.m_cAdeptSystem = new AdeptTalent(player);
            player.m_cMixtureSmelt = new MixtureSmelt();
            actor.KillExecuteHandle(scene, 2);
            Assert.True(SaveLoadManager.Load(SaveLoadManager.tagSL.Save_Three));
            Game.Frames(2);
            AdeptTalent adept = player.m_cAdeptSystem;
            // Talent 122 is open and 131 locked; the weapon slot lookup returns the same object as
            // 122, and magic attack carries +5.
            Assert.False(adept.GetAdeptData(122).IsLock);
            Assert.True(adept.GetAdeptData(131).IsLock);
            Assert.Same(adept.GetAdeptData(122), adept.GetAdeptData(EquipCfgType.EQCHILD_CT_WEAPON));
            Assert.Equal(5f, adept.AddCount.GetValue(ADEPT_ATTRIBUTE.AAT_MAG_ATK));
            Assert.Equal(2, player.m_cMixtureSmelt.AbilityDatas[3010001].Count);
            Assert.True(player.m_cMixtureSmelt.m_MianLock.Unlocked[1]);
            Assert.True(actor.GetHandle(scene, 2) is RainWidget);
        }

        [Fact]
        public void SaveKeepsAPlayingWidgetBesideAStoppedOne()
        {
            UseTempSaveFolder();
            StartWithPlayer();
            FantasyExecute actor = FantasyGod.Instance.Actor;
            string scene = Application.loadedLevelName;
            // The flare finds no dream bird and stops at once, but stays until it is released.
            Assert.True(GameData.Instance.ScrMan.Exec(ScriptDataManager.SM_FANTASY, 3));
            // Rain widget 2 plays beside the stopped flare, and one frame runs both before the
            // save.
            Assert.True(GameData.Instance.ScrMan.Exec(ScriptDataManager.SM_FANTASY, 2));
            Game.Frames(1);
            SaveLoadManager.Save(SaveLoadManager.tagSL.Save_Three);
            actor.KillExecuteHandle(scene, 2);

            Assert.True(SaveLoadManager.Load(SaveLoadManager.tagSL.Save_Three));
            Game.Frames(2);
            // The rain widget comes back from the save though a stopped widget was saved beside
            // it.
            Assert.True(actor.GetHandle(scene, 2) is RainWidget);
        }

        [Fact]
        public void MissingOrBrokenSaveLeavesTheGameAsItIs()
        {
            string dir = UseTempSaveFolder();
            StartWithPlayer();
            // The fresh folder holds no saves, so Load reports false.
            Assert.False(SaveLoadManager.IsHaveSavedata());
            Assert.False(SaveLoadManager.Load(SaveLoadManager.tagSL.Save_Two));

            Directory.CreateDirectory(Path.Combine(dir, "Save"));
            // A five-byte file that is no valid save is written to slot two's path; Load refuses
            // it, SDManager has no info for it, and the position set just before stays.
            File.WriteAllBytes(SaveLoadManager.GetSavePath(SaveLoadManager.tagSL.Save_Two), new byte[] { 2, 0, 0, 0, 9 });
            global::Player.Instance.GetTrans().position = new Vector3(1, 2, 3);
            Assert.False(SaveLoadManager.Load(SaveLoadManager.tagSL.Save_Two));
            Assert.Null(SDManager.GetSaveInfo(SaveLoadManager.tagSL.Save_Two));
            Assert.Equal(new Vector3(1, 2, 3), global::Player.Instance.GetTrans().position);
        }

        [Fact]
        public void SavedOperableRecordsGoBackOnTheLevelsOperables()
        {
            UseTempSaveFolder();
            StartWithPlayer();
            OperableItemBase organ = new GameObject("Organ").AddComponent<OperableItemBase>();
            organ.type = OperableItemBase.OperableItemType.Op_OrganOpe;
            organ.id = 1;
            organ.bState = true;
            organ.useAble = false;
            SaveLoadManager.Save(SaveLoadManager.tagSL.Save_Three);

            // ReadFile gives the SaveData; scene 1's first operable record carries the organ's
            // flags.
            SaveData saved = SaveLoadManager.ReadFile(SaveLoadManager.tagSL.Save_Three);
            OperableSaveDataBase record = saved.GetScene(1).OperableList[0];
            Assert.True(record.bState);
            Assert.False(record.useAble);

            organ.bState = false;
            organ.useAble = true;
            // RestoreOperables returns the number of operables restored, here 1, with the saved
            // flags back on the organ.
            Assert.Equal(1, SDManager.RestoreOperables());
            Assert.True(organ.bState);
            Assert.False(organ.useAble);
        }

        [Fact]
        public void TextsAreGivenByKey()
        {
            Game.Start();
            Assert.Equal("The wolves are coming", GameData.Instance.GetStr(100));
            // An unknown key gives an empty string.
            Assert.Equal(string.Empty, GameData.Instance.GetStr(12345));

            // ReadTextInf loads the texts before lookups; scene 2's text is red, and scene 99 has
            // none.
            ReadTextInfo.ReadTextInf();
            TextInfo text = ReadTextInfo.GetTextInfoBySceneID(2);
            Assert.Equal("The gate is locked.", text._textContent);
            Assert.Equal(new Color(1, 0, 0, 1), text._textColor);
            Assert.Null(ReadTextInfo.GetTextInfoBySceneID(99));

            // Config.LANGUAGE is static and is restored in finally; under US_EN the same key gives
            // English, under ZH_CN the key itself.
            string language = Config.LANGUAGE;
            try
            {
                Config.LANGUAGE = "US_EN";
                Assert.Equal("test", Language.Get("测试"));
                Config.LANGUAGE = "ZH_CN";
                Assert.Equal("测试", Language.Get("测试"));
            }
            finally
            {
                Config.LANGUAGE = language;
            }
        }
    }
}
