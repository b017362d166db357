/*
 * Places level objects from JSON descriptions into a freshly started game and checks what they do:
 * a crate pushed while F is held, a prop broken by the sword, a jump pad that carries the player
 * on F10, and a registered torch restored by its state check. Place writes the JSON to a temporary
 * file, passes the path to the engine host, and deletes the file afterwards. Each test starts the
 * game first, because Game.Start resets the host and the static managers that the placed
 * components use.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

namespace Program.Tests
{
    // Level components placed as a designer drops them into the running level (the host's place).
    public class LevelTests
    {
        static GameObject Place(string json, Vector3 at)
        {
            // A GUID in the file name gives each placement its own path, so two placements never
            // overwrite each other's file.
            string file = Path.Combine(Path.GetTempPath(), "level-" + Guid.NewGuid().ToString("N") + ".json");
            File.WriteAllText(file, json);
            // The finally block deletes the file whether EngineHost.Place returns or throws; the
            // placed object goes back to the test.
            try { return EngineHost.Place(file, at); }
            finally { File.Delete(file); }
        }

        // ---- 19. a crate whose push gate comes from its stage-gate row, pushed while F is held ----

        [Fact]
        public void CrateFromItsGateRowIsPushedWhileFIsHeld()
        {
            Player p = Game.StartAtOrigin();
            // The crate's trigger box is 3 deep and centred on the crate at z 1.8, so it spans z
            // 0.3 to 3.3 in front of the player at the origin, who faces +z.
            GameObject crate = Place(@"{""name"":""Crate"",""components"":[
                {""type"":""BoxCollider"",""isTrigger"":true,""size"":[3,2,3],""center"":[0,1,0]},
                {""type"":""CharacterController"",""height"":1,""radius"":0.5,""center"":[0,0.5,0]},
                {""type"":""StageGateSetting"",""m_lstArgs"":[""1901""]}]}", new Vector3(0, 0, 1.8f));
            Game.Frames(2);
            Input.HoldKey(KeyCode.F);
            // Ten frames of holding F is a third of a second at FrameTime; by then the player's
            // state machine must be in PUSH, and one frame after release it must be back in IDLE.
            Game.Frames(10);
            Assert.Equal(CONTROL_STATE.PUSH, p.modMFS.GetCurrentStateId());
            Input.ReleaseKey(KeyCode.F);
            Game.Frames(1);
            Assert.Equal(CONTROL_STATE.IDLE, p.modMFS.GetCurrentStateId());
            // The crate was placed at z 1.8, so a z above 3 means the hold pushed it forward more
            // than 1.2 units.
            Assert.True(crate.transform.position.z > 3f, "crate at " + crate.transform.position);
        }

        // ---- 26. the sword breaks a prop ----

        [Fact]
        public void SwordComboBreaksThePropInFront()
        {
            Game.StartAtOrigin();
            GameObject crate = Place(@"{""name"":""Crate"",""components"":[
                {""type"":""BoxCollider"",""size"":[1,1.5,1],""center"":[0,0.75,0]},{""type"":""HurtBody"",""Life"":150}]}", new Vector3(0, 0, 1.6f));
            HurtBody body = crate.GetComponent<HurtBody>();
            Input.PressKey(KeyCode.Mouse0);
            // A single left click, then 40 frames (about 1.33 s), must bring the HurtBody's Life
            // from 150 to below zero.
            Game.Frames(40);
            Assert.True(body.Life < 0f);
            // Unity's overloaded == treats a destroyed object as null, so this checks that the
            // crate was destroyed.
            Assert.True(crate == null);
        }

        // ---- 115. the jump-pad harness ----

        [Fact]
        public void JumpPadHarnessJumpsThePlayerToItsMarkOnF10()
        {
            Player p = Game.StartAtOrigin();
            // The 3-unit trigger at the origin encloses the player's start point; the child Tcol1
            // at (-6, 0, 4) is where the jump must land.
            Place(@"{""name"":""JumpPad"",""components"":[
                {""type"":""BoxCollider"",""isTrigger"":true,""size"":[3,3,3],""center"":[0,1.5,0]},{""type"":""TmpMonoScript""}],
                ""children"":[{""name"":""Tcol1"",""position"":[-6,0,4]}]}", Vector3.zero);
            Game.Frames(2);
            Input.PressKey(KeyCode.F10);
            Game.Frames(60);
            // After 60 frames, two seconds, the player must be within 1 unit of the Tcol1 mark.
            Assert.True(Vector3.Distance(new Vector3(-6, 0, 4), p.GetPos()) < 1f, "player at " + p.GetPos());
        }

        // ---- 117. a registered object is put back as it started ----

        [Fact]
        public void RegisteredTorchIsPutBackAsItStarted()
        {
            Game.Start();
            GameObject torch = Place(@"{""name"":""Torch"",""components"":[
                {""type"":""Animation"",""m_Animations"":[""Anim/Stage/burn""]},{""type"":""ComponentStateRegister""}]}", Vector3.zero);
            // The animation is switched off after placing, so it can only be enabled again by
            // CheckStateControl applying the state the register component holds.
            torch.animation.enabled = false;
            // As the harm manager does with each object it makes.
            ComponentStateControl.CheckStateControl(torch);
            Assert.True(torch.animation.enabled);
        }
    }
}
