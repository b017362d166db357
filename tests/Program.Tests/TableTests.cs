/*
 * Tests that config tables looked up by id give the expected asset paths, bone names and tuning
 * presets, and that unknown ids give null, an ID of 0 or no change. Every test starts the game
 * with Game.Start. Three helpers support the checks: Seconds turns a time into a frame count,
 * Paths keeps the asset paths of a resource list, and Loaded reads ResourceLoader's private cache
 * through reflection to see whether a prefab is held.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Program.Tests
{
    // Config tables read by id and the preload lists built from them.
    public class TableTests
    {
        static void Seconds(float s)
        {
            // Rounding up means at least s seconds pass. For example, with a 1/30 s frame, 0.4 s
            // gives 12 frames and 0.41 s gives ceil(12.3) = 13.
            Game.Frames(Mathf.CeilToInt(s / Game.FrameTime));
        }

        /// <summary>
        /// Keeps only the keys, in list order, and drops the types. A null array would throw in the
        /// foreach, so null results are asserted directly instead of going through this helper.
        /// </summary>
        static List<string> Paths(KeyValuePair<string, System.Type>[] res)
        {
            List<string> paths = new List<string>();
            foreach (KeyValuePair<string, System.Type> kv in res)
                paths.Add(kv.Key);
            return paths;
        }

        [Fact]
        public void PreloadListsNameTheModelOfAMonsterOrNpcAndNothingForAnUnknownOne()
        {
            Game.Start();
            List<string> wolf = Paths(UtilityRoleResource.GetMonsterRes(101));
            Assert.Contains("Prefabs/Role/Wolf", wolf);
            Assert.Contains("Prefabs/Role/Villager", Paths(UtilityRoleResource.GetNPCRes(1)));
            Assert.Null(UtilityRoleResource.GetMonsterRes(9999));
            Assert.Null(UtilityRoleResource.GetModelResource(9999));
            Assert.Equal("Prefabs/HarmObject/HarmFireBall", UtilityRoleResource.GetResPath(3001).Key);
            Assert.False(UtilityRoleResource.IsKeyValueEffective(UtilityRoleResource.GetResPath(99999)));
        }

        static bool Loaded(string path)
        {
            // This depends on the private static field name m_mapCache; if it is renamed, GetField
            // returns null and the next line throws.
            System.Reflection.FieldInfo cache = typeof(ResourceLoader).GetField("m_mapCache", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
            // Cache keys are the type's full name, a colon, then the path, e.g.
            // "UnityEngine.GameObject:Prefabs/HarmObject/HarmFireBall".
            return ((Dictionary<string, Object>)cache.GetValue(null)).ContainsKey(typeof(GameObject).FullName + ":" + path);
        }

        [Fact]
        public void ThePlayerAndTheWeaponItWearsLoadWhatTheirListsName()
        {
            ResourceLoader.UnloadUnusedAssets();
            Game.Start();
            // The player's model lists the fire staff's bullet among its attack tables.
            Assert.True(Loaded("Prefabs/HarmObject/HarmFireBall"));
            // Taking the staff off drops its attack's assets; wearing it loads them again.
            Game.Wear(1030001);
            ItemFolderContainer.WearOperation worn = Player.Instance.ItemFolder.WearOperate;
            CItemBase staff = worn[RoleWearEquipPos.WEAR_WEAPON];
            Assert.True(worn.TakeOff(staff));
            Assert.False(Loaded("Prefabs/HarmObject/HarmFireBall"));
            Assert.True(worn.TakeOn(staff));
            Assert.True(Loaded("Prefabs/HarmObject/HarmFireBall"));
        }

        [Fact]
        public void TuningPresetsSlowTimeAndShakeTheCameraByIdAndUnknownIdsDoNothing()
        {
            Game.Start();
            BulletTimeController slow = SingletonMono<BulletTimeController>.GetInstance();
            slow.ChangeTimeScale(1);
            Assert.Equal(0.3f, Time.timeScale);
            // Asking for preset 2 while preset 1 is running leaves the scale at 0.3.
            slow.ChangeTimeScale(2);
            Assert.Equal(0.3f, Time.timeScale);
            // Preset 1 lasts half a second of real time.
            Seconds(0.4f);
            Assert.Equal(0.3f, Time.timeScale);
            // 0.4 s plus 0.2 s is past preset 1's half second, so the scale is back at 1.
            Seconds(0.2f);
            Assert.Equal(1f, Time.timeScale);
            slow.ChangeTimeScale(99);
            Assert.Equal(1f, Time.timeScale);

            Transform cam = Camera.main.transform;
            Vector3 rest = cam.localPosition;
            ScreenShockController shake = SingletonMono<ScreenShockController>.GetInstance();
            shake.Shock(1);
            Game.Frames(3);
            Assert.NotEqual(rest, cam.localPosition);
            // Stopping id 2 does not end the shake that id 1 started; stopping id 1 puts the
            // camera back at rest at once, with no frame in between.
            shake.StopShock(2);
            Game.Frames(1);
            Assert.NotEqual(rest, cam.localPosition);
            shake.StopShock(1);
            Assert.Equal(rest, cam.localPosition);

            // An unknown AI attack id gives data whose ID is 0 rather than null.
            Assert.Equal(0, Singleton<AiAttackData>.GetInstance().GetData(77).ID);
        }
    
        [Fact]
        public void BodyAndWornEffectTablesGiveBonesPerPointAndTheEffectsAWeaponBrings()
        {
            Game.Start();
            // The sword brings its worn effect only when effects are asked for.
            Assert.Equal(new List<string> { "Prefabs/Item/Sword_01", "Prefabs/Effect/HitSpark" },
                Paths(UtilityRoleResource.GetWearResource(1010001, true)));
            Assert.Equal(new List<string> { "Prefabs/Item/Sword_01" }, Paths(UtilityRoleResource.GetWearResource(1010001, false)));
            Assert.Null(UtilityRoleResource.GetWearResource(42, true));
            WearEffectInfo.Data worn = Singleton<WearEffectInfo>.GetInstance().GetWearEffectData(1010001);
            Assert.Equal("Bip01 R Hand", worn.BoneName[0]);
            Assert.Equal(new Vector3(0f, 0.5f, 0f), worn.PosOffset[0]);

            // Counted sections: an empty one is skipped and the ones after it still land.
            RoleBodyData body = Singleton<RoleBodyData>.GetInstance();
            // Id 101 is also the wolf's id in the monster table above.
            RoleBodyData.Data wolf = body.GetBodyInfo(101);
            Assert.Equal("Bip01 Head", wolf.EffectPoint[CHILD_EFFECT_POINT.HEAD]);
            Assert.Empty(wolf.RagdollPoint);
            Assert.Equal("Bip01 L Hand", wolf.ArmPoint[CHILD_ARM_POINT.LEFT_HAND]);
            Assert.Equal("Bip01 Spine", wolf.HurtPoint[HURT_PART.TOP_BODY]);
            Assert.Empty(wolf.HarmPoint);
            Assert.Equal("Points", body.GetName().Name);
            // Id 0 has no body entry and gives null.
            Assert.Null(body.GetBodyInfo(0));
        }
    }
}
