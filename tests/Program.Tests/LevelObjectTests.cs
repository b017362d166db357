using UnityEngine;
using Xunit;

namespace Program.Tests
{
    public class LevelObjectTests
    {
        // The player steps into the object's box and presses F (the use key).
        static void UseAt(Player p, Vector3 pos)
        {
            p.SetPos(pos);
            Game.Frames(2);
            Input.PressKey(KeyCode.F);
            Game.Frames(1);
        }

        // The operable spawn records (script module 12) place a chest, a herb and
        // an organ; F opens the chest onto the loot plane, gathers the herb, and works the organ,
        // whose gate (its door) runs and whose cut-scene plays after its delay.
        [Fact]
        public void SpawnRecordsPlaceAChestAHerbAndAnOrganThatFUses()
        {
            Player p = Game.StartOnGround();
            Singleton<StageGateManager>.RemoveInstance();   // the organ's door registers anew
            foreach (int record in new[] { 5, 6, 7 })
                Assert.True(GameData.Instance.ScrMan.Exec(12, record));
            Game.Frames(1);
            OperableChest chest = Object.FindObjectOfType<OperableChest>();
            OperableHerbal herb = Object.FindObjectOfType<OperableHerbal>();
            OperableOrgan organ = Object.FindObjectOfType<OperableOrgan>();

            UseAt(p, new Vector3(0f, 0.1f, 6f));
            Assert.True(chest.State);
            Assert.Same(chest, PickPlane.m_Inst.linkOperable);
            Assert.Equal(1, PickPlane.m_Inst.m_mapItemInfo[3010001]);   // drop rule 2 always gives one fang
            ControlTests.TakeAllFromThePickPlane();

            UseAt(p, new Vector3(-6f, 0.1f, 0f));
            Assert.False(herb.useAble);
            Assert.Same(herb, PickPlane.m_Inst.linkOperable);
            ControlTests.TakeAllFromThePickPlane();
            Assert.False(herb.transform.FindChild("Phy").gameObject.activeSelf);

            GameObject door = organ.transform.FindChild("StageDoor1").gameObject;
            int plays = DynamicData.GetMoivePlayCount(2);
            UseAt(p, new Vector3(6f, 0.1f, 0f));
            Game.Frames(40);
            Assert.True(door.activeSelf);
            Assert.False(MovieManager.MovieMag.IsPlaying());
            Game.Frames(10);
            Assert.False(door.activeSelf);
            Assert.Equal(plays + 1, DynamicData.GetMoivePlayCount(2));
            Assert.True(MovieManager.MovieMag.IsPlaying());
        }

        // A herb gathered from a step away shows its pickup flying to the player, where it
        // goes.
        [Fact]
        public void GatheredHerbShowsItsPickupFlyingToThePlayer()
        {
            Player p = Game.StartOnGround();
            Assert.True(GameData.Instance.ScrMan.Exec(12, 6));
            OperableHerbal herb = Object.FindObjectOfType<OperableHerbal>();
            UseAt(p, new Vector3(-5f, 0.1f, 0f));
            Transform pickup = herb.transform.FindChild("Phy/Collection");
            Assert.True(pickup.gameObject.activeSelf);
            Game.Frames(60);
            Assert.True(pickup == null);
        }

        // An upgrade chest (ChestType 0, spawn record 8) opens the upgrade screen in its
        // mode 1.5 s after F, and closes it again a few seconds later, used up.
        [Fact]
        public void UpgradeChestOpensTheUpgradeScreenAndIsUsedUp()
        {
            Player p = Game.StartOnGround();
            GameData.Instance.ScrMan.Exec(12, 8);
            OperableChest chest = Object.FindObjectOfType<OperableChest>();
            UpgradePlane upgrade = Singleton<EZGUIManager>.GetInstance().GetGUI<UpgradePlane>();
            UseAt(p, new Vector3(0f, 0.1f, -6f));
            Game.Frames(40);
            Assert.False(upgrade.PlaneObject.activeSelf);
            Game.Frames(10);
            Assert.True(upgrade.PlaneObject.activeSelf);
            Assert.True(upgrade.PlaneObject.transform.Find("UPBtnT1").gameObject.activeSelf);
            Game.Frames(90);
            Assert.False(upgrade.PlaneObject.activeSelf);
            Assert.False(chest.useAble);
        }

        // The lever (organ row 2, spawn record 10) plays movie 3, whose talk shows
        // and holds the movie until its lines are clicked away, while the player walks to (-6, 0, -4)
        // through the talk's click box; then the screen fades out (901), is filled (902) and fades in
        // (900), and the movie is over.
        [Fact]
        public void LeverMovieShowsItsTalkThenFadesOutAndIn()
        {
            Player p = Game.StartOnGround();
            GameData.Instance.ScrMan.Exec(12, 10);
            UseAt(p, new Vector3(0f, 0.1f, 12f));
            Game.Frames(20);
            Assert.True(MovieManager.MovieMag.IsPlaying());
            Assert.True(PanelManager.movieText.activeSelf);
            Assert.Equal("Elder：", PanelManager.damageText.transform.FindChild("Text").GetComponent<SpriteText>().Text);
            Game.Frames(150);
            Assert.True(PanelManager.movieText.activeSelf);
            Assert.True(Vector3.Distance(new Vector3(-6f, 0f, -4f), p.GetPos()) < 0.1f, "player at " + p.GetPos());
            Assert.True(UIClick.Click(PanelManager.damageText));
            Assert.True(UIClick.Click(PanelManager.damageText));
            Assert.False(PanelManager.movieText.activeSelf);

            Game.Frames(25);
            Assert.True(GUIControl.FadeAlpha > 0.5f);
            Game.Frames(10);
            Assert.Equal(1f, GUIControl.FadeAlpha);
            Assert.NotNull(GameObject.Find("camera_fill_black"));
            Game.Frames(60);
            Assert.Equal(0f, GUIControl.FadeAlpha);
            Assert.False(MovieManager.MovieMag.IsPlaying());
        }

        // Spawn record 11 places the dream bird (object type 1104004); the flare widget
        // (widget 3 of the level, script module 60) flies to it and, on arrival, heals it by 1% of
        // its maximum life.
        [Fact]
        public void FlareWidgetFindsTheDreamBirdAndHealsItOnArrival()
        {
            Game.StartAtOrigin();
            GameData.Instance.ScrMan.Exec(12, 11);
            Role bird = SceneManager.RoleMan.GetRoleByType(ROLE_TYPE.RT_MONSTER, 1104004);
            ModAttribute att = (ModAttribute)bird.GetModule(MODULE_TYPE.MT_ATTRIBUTE);
            att.UpdateAttributeNum(ATTRIBUTE_TYPE.ATT_HP, -200f, true);
            GameData.Instance.ScrMan.Exec(ScriptDataManager.SM_FANTASY, 3);
            for (int i = 0; i < 3000 && att.GetAttributeValue(ATTRIBUTE_TYPE.ATT_HP) == 300f; i++)
                Game.Frames(1);
            Assert.Equal(305f, att.GetAttributeValue(ATTRIBUTE_TYPE.ATT_HP));
            FantasyGod.Instance.Actor.KillExecuteHandle(Application.loadedLevelName, 3);   // the next game has none
        }

        // A stage QTE zone (SGMonoQTEOneKey) on obj: the player walks in and presses E.
        static void StartZoneQte(Player p, GameObject obj, int qte, Vector3 stand)
        {
            BoxCollider box = obj.AddComponent<BoxCollider>();
            box.isTrigger = true;
            box.size = new Vector3(4f, 2f, 4f);
            SGMonoQTEOneKey zone = obj.AddComponent<SGMonoQTEOneKey>();
            zone.key = "e";
            zone.m_iQteID = qte;
            Game.Frames(1);
            p.SetPos(stand);
            Game.Frames(2);
            Input.PressKey(KeyCode.E);
            Game.Frames(2);
        }

        // The fallen beam (stage QTE 1), F not pressed: at 1.8 s the beam is thrown down
        // (AddForce) as it drops on the player.
        [Fact]
        public void BeamQteThrowsTheBeamDownWhenFIsLate()
        {
            Player p = Game.StartOnGround();
            GameObject beam = new GameObject("Beam");
            beam.transform.position = new Vector3(30f, 1f, 0f);
            beam.AddComponent<Rigidbody>().useGravity = false;
            StartZoneQte(p, beam, 1, new Vector3(30f, 0.1f, 0f));
            Game.Frames(45);
            Assert.Equal(Vector3.zero, beam.rigidbody.velocity);
            Game.Frames(10);
            Assert.True(beam.rigidbody.velocity.y < 0f, "beam velocity " + beam.rigidbody.velocity);
        }

        // The crate's zone (stage QTE 3): F grabs the crate, then W pushes crate and player
        // on together (PushBox) until E is pressed again.
        [Fact]
        public void CrateQtePushesTheCrateWhileWIsHeld()
        {
            Player p = Game.StartOnGround();
            GameObject crate = new GameObject("Crate");
            crate.transform.position = new Vector3(-20f, 0f, -18f);
            CharacterController cc = crate.AddComponent<CharacterController>();
            cc.height = 1f;
            cc.radius = 0.5f;
            cc.center = new Vector3(0f, 0.5f, 0f);
            GameObject side = new GameObject("PushSide");
            side.transform.parent = crate.transform;
            side.transform.localPosition = new Vector3(0f, 0.5f, -1.5f);
            p.SetRat(Quaternion.identity);
            StartZoneQte(p, side, 3, new Vector3(-20f, 0.1f, -19.6f));
            Assert.NotNull(Object.FindObjectOfType<QTEIcon>());
            Input.PressKey(KeyCode.F);
            Game.Frames(2);
            Assert.Null(Object.FindObjectOfType<QTEIcon>());

            float crateZ = crate.transform.position.z, playerZ = p.GetPos().z;
            Input.HoldKey(KeyCode.W);
            Game.Frames(30);
            Input.ReleaseKey(KeyCode.W);
            Assert.True(crate.transform.position.z > crateZ + 1f, "crate at " + crate.transform.position);
            Assert.True(p.GetPos().z > playerZ + 1f, "player at " + p.GetPos());

            Input.PressKey(KeyCode.E);
            Game.Frames(2);
            crateZ = crate.transform.position.z;
            Input.HoldKey(KeyCode.S);
            Game.Frames(10);
            Input.ReleaseKey(KeyCode.S);
            Assert.Equal(crateZ, crate.transform.position.z);
        }
    }
}
