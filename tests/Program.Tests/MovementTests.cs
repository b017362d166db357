using UnityEngine;
using Xunit;

namespace Program.Tests
{
    // Coverage of the control states, movement primitives, combat and role lifecycle.
    public class MovementTests
    {
        // Combat-ready idle sheathes the weapon after its stay time, then goes back to idle.
        [Fact]
        public void AttackIdleSheathesTheWeaponAfterItsStayTimeThenIdles()
        {
            Player p = Game.StartOnGround();
            p.weaponManager.OpenWeapon();
            Assert.True(p.modMFS.ChangeState(new ControlEventAttackIdle(false, null, 0, 0f)));
            Assert.Equal(CONTROL_STATE.ATTACK_IDLE, p.modMFS.GetCurrentStateId());
            Game.Frames(30);
            Assert.Equal(CONTROL_STATE.ATTACK_IDLE, p.modMFS.GetCurrentStateId());
            float stay = Singleton<PlayerFightData>.GetInstance().WeaponStayTime;
            Game.Frames((int)(stay * 30f));
            Assert.Equal(CONTROL_STATE.BACK_WEAPON, p.modMFS.GetCurrentStateId());
            Game.Frames(90);
            Assert.False(p.weaponManager.weaponeActive);
            Assert.Equal(CONTROL_STATE.IDLE, p.modMFS.GetCurrentStateId());
        }

        // The dodge roll faces the roll direction, is invincible while the body is hidden, then idles.
        [Fact]
        public void RollFacesItsDirectionIsInvincibleAndEndsInIdle()
        {
            Player p = Game.StartOnGround();
            ModFight fight = p.GetModule(MODULE_TYPE.MT_FIGHT) as ModFight;
            Assert.True(p.modMFS.ChangeState(new ControlEventRoll(false, ACTION_INDEX.AN_DODGE, new Vector3(1, 0, 0))));
            Assert.Equal(CONTROL_STATE.ROLL, p.modMFS.GetCurrentStateId());
            Assert.True(fight.IsInvincible);
            Assert.True(Vector3.Dot(p.GetTrans().forward, Vector3.right) > 0.99f);
            Game.Frames(10);
            Assert.False(fight.IsInvincible);
            Assert.Equal(CONTROL_STATE.ROLL, p.modMFS.GetCurrentStateId());
            Game.Frames(30);
            Assert.Equal(CONTROL_STATE.IDLE, p.modMFS.GetCurrentStateId());
        }

        // A monster's feature close-up plays once per MonsterID, holding the hotkeys and the camera meanwhile.
        [Fact]
        public void FeatureCloseUpPlaysOncePerMonsterKind()
        {
            Game.StartOnGround();
            Monster wolf = (Monster)Game.Spawn(101, new Vector3(0, 0.1f, 8));
            Game.Frames(60);
            Vector3 orbit = Player.Instance.m_cModCamera.cameraFather.transform.localPosition;
            int kind = wolf.MonInfo.MonsterID;
            GameData.Instance.HashChange(kind, 0);
            Assert.True(wolf.modMFS.ChangeState(new ControlEventFeature(true, wolf.GetTrans(), 6f, 6f, ACTION_INDEX.AN_SPAWN)));
            Assert.Equal(CONTROL_STATE.FEATURE, wolf.modMFS.GetCurrentStateId());
            Assert.False(KeyManager.hotKeyEnabled);
            Game.Frames(45);
            Assert.NotEqual(CONTROL_STATE.FEATURE, wolf.modMFS.GetCurrentStateId());
            Assert.True(KeyManager.hotKeyEnabled);
            // The camera is back at its orbit's height and distance.
            Assert.Equal(orbit, Player.Instance.m_cModCamera.cameraFather.transform.localPosition);
            Assert.Equal(1, GameData.Instance.GetHash(kind));
            // Seen once: a second feature shows nothing and keeps the hotkeys.
            wolf.modMFS.ChangeState(new ControlEventFeature(true, wolf.GetTrans(), 6f, 6f, ACTION_INDEX.AN_SPAWN));
            Assert.True(KeyManager.hotKeyEnabled);
        }

        // A wind area switched on pushes the roles inside along its forward in gusts, and switches off.
        [Fact]
        public void WindAreaBlowsInGustsAlongItsForwardUntilSwitchedOff()
        {
            Player p = Game.StartOnGround();
            GameObject go = new GameObject("Wind");
            go.AddComponent<BoxCollider>().size = new Vector3(30, 4, 30);
            go.GetComponent<BoxCollider>().isTrigger = true;
            go.transform.rotation = Quaternion.Euler(0, 90, 0);
            WindArea wind = go.AddComponent<WindArea>();
            wind.layer = int.MaxValue;
            wind.windSpeed = 3f;
            wind.windTime = 1f;
            wind.windFrequency = 1f;
            Game.Frames(2);
            float x0 = p.GetPos().x;
            Game.Frames(30);
            Assert.Equal(x0, p.GetPos().x, 2);
            Assert.True(wind.Excute());
            Game.Frames(30);
            float x1 = p.GetPos().x;
            Assert.InRange(x1 - x0, 2.5f, 3.5f);
            Game.Frames(25);
            Assert.Equal(x1, p.GetPos().x, 1);
            Game.Frames(30);
            Assert.True(p.GetPos().x > x1 + 1f);
            wind.Excute();
            float x2 = p.GetPos().x;
            Game.Frames(60);
            Assert.Equal(x2, p.GetPos().x, 2);
        }

        // A wind area whose mask leaves out the player's layer does not push the player.
        [Fact]
        public void WindAreaLeavesRolesOfLayersOutsideItsMask()
        {
            Player p = Game.StartOnGround();
            GameObject go = new GameObject("Wind");
            go.AddComponent<BoxCollider>().size = new Vector3(30, 4, 30);
            go.GetComponent<BoxCollider>().isTrigger = true;
            WindArea wind = go.AddComponent<WindArea>();
            wind.layer = 1 << (p.roleGameObject.RoleBody.layer + 1);
            wind.windSpeed = 3f;
            wind.windTime = 1f;
            wind.windFrequency = 1f;
            Game.Frames(2);
            float z0 = p.GetPos().z;
            Assert.True(wind.Excute());
            Game.Frames(30);
            Assert.Equal(z0, p.GetPos().z, 2);
        }

        // The jump mover rises to the height it was given, carries the role forward and lands.
        [Fact]
        public void JumpMoverRisesToItsHeightMovesAheadAndLands()
        {
            Player p = Game.StartOnGround();
            Assert.True(p.modMFS.ChangeState(new ControlEventMovie(true)));
            Vector3 start = p.GetPos();
            MoveJump jump = new MoveJump(p, p.roleGameObject.RoleController);
            jump.Reset(2f, 3f, Vector3.forward);
            float top = start.y;
            int frames = 0, landing = 0;
            while (jump.Update() && frames++ < 150)
            {
                Game.Frames(1);
                top = Mathf.Max(top, p.GetPos().y);
                if (p.roleGameObject.RoleAnimation.IsPlaying("JumpEnd"))
                    landing++;
            }
            Assert.InRange(frames, 20, 149);
            // The landing clip (1 s) plays whole, though the ground came during the turn.
            Assert.True(landing >= 28, "landing for " + landing + " frames");
            Assert.InRange(top - start.y, 1.7f, 2.3f);
            Assert.InRange(p.GetPos().z - start.z, 2f, 3.5f);
            Assert.InRange(p.GetPos().y, start.y - 0.3f, start.y + 0.3f);
        }

        // Space while walking leaves the floor at once and plays the jump clips of the animation table.
        [Fact]
        public void SpaceWhileWalkingRisesAtOnceThroughTheJumpClips()
        {
            Player p = Game.StartOnGround();
            Animation body = p.roleGameObject.RoleAnimation;
            Input.HoldKey(KeyCode.D);
            Game.Frames(10);
            float y0 = p.GetPos().y;
            Input.PressKey(KeyCode.Space);
            Game.Frames(1);
            Assert.True(body.IsPlaying("JumpStart"));
            Game.Frames(5);
            Assert.True(p.GetPos().y > y0 + 0.3f);
            Assert.True(body.IsPlaying("JumpUp") || body.IsPlaying("JumpTurn"));
            Game.Frames(12);
            Assert.True(body.IsPlaying("JumpDown"));
            Input.ReleaseKey(KeyCode.D);
            Game.Frames(14);
            Assert.True(body.IsPlaying("JumpEnd"));
        }
    }
}
