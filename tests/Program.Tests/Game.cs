using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Program.Tests
{
    // Starts the game the way the host does: a GameObject named Main with the Main component, then frames.
    public static class Game
    {
        public const float FrameTime = 1f / 30f;

        public static global::Main Start(int frames = 1)
        {
            EngineHost.Reset();
            // The role manager is static: a new game starts with none of the last game's roles.
            SceneManager.RoleMan = new RoleManager();
            global::Player.Instance = null;
            // Nor with the last game's singletons (gates, achievement progress, UI effects...).
            foreach (System.Type t in typeof(global::Main).Assembly.GetTypes())
                if (t.IsClass && !t.ContainsGenericParameters)
                    typeof(Singleton<>).MakeGenericType(t).GetField("m_cInstance", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
            // Nor with its hotkeys or its radio queue.
            KeyManager.Clear();
            GameData.Instance.RadioCenter = new RadioMessageManager();
            GameTime.Reset();
            // Nor with the last game's menu open.
            PlayerUIManager.pauseIsHide = false;
            PlayerUIManager._bDis = false;
            PlayerUIManager._sCurName = string.Empty;
            // Nor with the HUD hidden by the last game's movie, or with its widgets playing.
            EZGUIManager.IsShowMovie = false;
            FantasyGod.Instance = null;
            global::Main main = new GameObject("Main").AddComponent<global::Main>();
            Frames(frames);
            return main;
        }

        // The start, then the player stands on the level's ground at its start point.
        public static global::Player StartOnGround()
        {
            Start();
            global::Player p = global::Player.Instance;
            p.SetPos(new Vector3(0, 0.2f, 0));
            Frames(10);
            return p;
        }

        // The start, with the player back at the first level's start point, facing +z.
        public static global::Player StartAtOrigin()
        {
            Start(1);
            global::Player player = global::Player.Instance;
            player.SetPos(Vector3.zero);
            player.SetRat(Quaternion.identity);
            Frames(2);
            return player;
        }

        // A monster of the table at pos, turned yaw degrees, without its birth.
        public static Role Spawn(int monsterId, Vector3 pos, float yaw = 0f)
        {
            GameObjSpawn.SpawnInfo si = new GameObjSpawn.SpawnInfo();
            si.ObjectType = monsterId;
            si.orgType = ORG_TYPE.OT_MONSTER;
            si.position = pos;
            si.rotation = Quaternion.Euler(0f, yaw, 0f);
            return SceneManager.RoleMan.CreateRoleGO(si, false);
        }

        // Gives the player an item of the table and wears it as a user does: C opens the equipment
        // page, the item's group header opens its rows, a double click on its row wears it, C closes.
        public static void Wear(ulong staticId)
        {
            Assert.Equal(GMFunctions.COMMAND_RESULT.SUCCESS, GMFunctions.AddItem(new[] { staticId.ToString() }));
            System.Collections.Generic.Dictionary<ulong, CItemBase> items;
            Assert.True(GameData.Instance.ItemMan.TryGetItemsByID(staticId, out items));
            ulong id = 0;
            foreach (ulong k in items.Keys) id = System.Math.Max(id, k);
            CItemBase item = items[id];
            Input.PressKey(KeyCode.C);
            Frames(1);
            string group = item.CHILD_TYPE_ID + "_" + id;
            Assert.True(UIClick.Click(GameObject.Find("UICamera/UICam/EquipPlane(Clone)/RightLayer/" + group + "/ItemBtn")));
            Frames(1);
            GameObject row = GameObject.Find("Child_" + group + "/ItemBtn");
            for (int i = 0; i < 2; i++)
            {
                Assert.True(UIClick.Click(row));
                Frames(1);
            }
            Input.PressKey(KeyCode.C);
            Frames(1);
            Assert.Same(item, global::Player.Instance.ItemFolder.WearOperate[RoleWearEquipPos.WEAR_WEAPON]);
        }

        public static void Frames(int count)
        {
            for (int i = 0; i < count; i++)
                EngineHost.Step(FrameTime);
        }
    }
}
