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
            // Nor with the last game's achievement progress.
            Singleton<AchievementData>.RemoveInstance();
            // Nor with its hotkeys or its radio queue.
            KeyManager.Clear();
            GameData.Instance.RadioCenter = new RadioMessageManager();
            GameTime.Reset();
            global::Main main = new GameObject("Main").AddComponent<global::Main>();
            Frames(frames);
            return main;
        }

        public static void Frames(int count)
        {
            for (int i = 0; i < count; i++)
                EngineHost.Step(FrameTime);
        }
    }
}
