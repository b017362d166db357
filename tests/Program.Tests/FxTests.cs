/*
 * Starts the game through the Game helpers, advances it frame by frame, and checks effects,
 * widgets, movies, video, sound, camera work, culling, decals, timers, stage triggers and a
 * cooldown overlay by inspecting scene objects, flags and singletons. Each test starts the game
 * itself. Time passes only through Game.Frames, usually through Seconds, which turns a span of
 * seconds into a frame count. Effects are reached through the EffectManager singleton, whose
 * transform holds the effect objects as children found by name. LayLevel hangs on
 * EngineHost.LevelLoading only around the start call, so only that level load adds its lamps and
 * tower.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityUtility;
using Xunit;

namespace Program.Tests
{
    // Effects, widgets, cut-scenes, sound, camera, decals and timers, started the way the host does.
    public class FxTests
    {
        /// <summary>
        /// Fetches the singleton on every access instead of keeping it, so each test sees whatever
        /// instance GetInstance returns after its own Game.Start.
        /// </summary>
        static EffectManager Effects
        {
            get { return SingletonMono<EffectManager>.GetInstance(); }
        }

        /// <summary>
        /// Runs ceil(s / FrameTime) + 1 frames, which covers at least s of game time plus one
        /// frame, so anything due exactly at s has been seen. At a frame time of 0.25 s,
        /// Seconds(1.1f) runs ceil(4.4) + 1 = 6 frames, which is 1.5 s. It returns s unchanged.
        /// </summary>
        static float Seconds(float s)
        {
            Game.Frames(Mathf.CeilToInt(s / Game.FrameTime) + 1);
            return s;
        }

        [Fact]
        public void EffectsPlayFromTheTableAtAPlaceOrOnARoleAndArePooledWhenOver()
        {
            Game.Start();
            // A harm object plays its start effect (hit_spark, 1 s) where it stands.
            GameObject harm = new GameObject("harm");
            harm.transform.position = new Vector3(1f, 0f, 2f);
            // Effect id 147 is the one whose object is named hit_spark. The AddEffectFixure call
            // with the same id below gets that same object back.
            HarmObjectLife.AddHarmObjectLife(harm, 5f, 147, 0);
            // One frame is enough for the start effect to be placed under the manager and switched
            // on.
            Game.Frames(1);
            Transform spark = Effects.transform.Find("hit_spark");
            Assert.NotNull(spark);
            Assert.True(spark.gameObject.activeSelf);
            Assert.Equal(new Vector3(1f, 0f, 2f), spark.position);

            // A bound effect sits under its target and ends with it.
            GameObject target = new GameObject("target");
            // The returned int is a handle that GetEffectById, IsExist and Delete take, and 0
            // stands for failure (see the unknown id in the next test).
            int bound = Effects.AddEffectBind(501, target);
            EffectBase aura = Effects.GetEffectById(bound);
            Assert.IsType<EffectBind>(aura);
            Assert.Same(target.transform, aura.transform.parent);

            // 1.1 s is past the spark's 1 s life. The object stays under the manager but is
            // switched off, ready for reuse.
            Seconds(1.1f);
            Assert.False(spark.gameObject.activeSelf);
            // The next effect of that id takes the pooled object.
            int again = Effects.AddEffectFixure(147, Vector3.zero, Quaternion.identity);
            // Assert.Same on the transform proves the pooled object was reused rather than a new
            // one being made.
            Assert.Same(spark, Effects.GetEffectById(again).transform);
            // The bound effect outlives the spark because its target still exists.
            Assert.True(Effects.IsExist(bound));
            Object.Destroy(target);
            // Object.Destroy only takes effect at the end of the frame, so a second frame is given
            // for the manager to notice the target is gone.
            Game.Frames(2);
            Assert.False(Effects.IsExist(bound));
        }

        // While the game clock stands still, a harm object plays its start effect once, not every frame.
        [Fact]
        public void AHarmObjectPlaysItsStartEffectOnceWhileTheClockStandsStill()
        {
            Game.Start();
            // With the game clock stopped, the harm object gets three frames in which it could
            // replay its start effect.
            GameTime.Stop();
            HarmObjectLife.AddHarmObjectLife(new GameObject("harm"), 5f, 147, 0);
            Game.Frames(3);
            GameTime.Start();
            int sparks = 0;
            // Iterating a Transform walks its direct children. Only active hit_spark objects are
            // counted, so a count of 1 means no copy was spawned while the clock stood still.
            foreach (Transform t in Effects.transform)
                if (t.name == "hit_spark" && t.gameObject.activeSelf)
                    sparks++;
            Assert.Equal(1, sparks);
        }

        [Fact]
        public void EffectsFollowTheirTargetAndAnUnknownIdMakesNothing()
        {
            Game.Start();
            GameObject target = new GameObject("prey");
            target.transform.position = new Vector3(0f, 0f, 10f);
            // The target is at z = 10. Between the two checks below, the orb moves from the origin
            // to somewhere between z = 4 and 10, and then reaches the target's position exactly.
            int orb = Effects.AddEffect(234, Vector3.zero, new Vector3(0f, 0f, 30f), Vector3.zero, Quaternion.identity, target);
            Assert.NotEqual(0, orb);
            Seconds(0.2f);
            float z = Effects.GetEffectById(orb).transform.position.z;
            Assert.InRange(z, 4f, 10f);
            Seconds(0.3f);
            Assert.Equal(target.transform.position, Effects.GetEffectById(orb).transform.position);

            // Id 99999 has no table row, so the call returns the 0 handle. The following Delete
            // passes only if it does not throw.
            Assert.Equal(0, Effects.AddEffectFixure(99999, Vector3.zero, Quaternion.identity));
            Effects.Delete(99999);
        }

        [Fact]
        public void WidgetsPlayPauseResumeStopAndReleaseBySceneAndId()
        {
            Game.Start();
            FantasyExecute actor = FantasyGod.Instance.Actor;
            // Widgets are keyed by scene name and id, so every handle call below passes both.
            string scene = Application.loadedLevelName;
            // Started as the game starts it: script module 60 plays widget 1 of this level.
            Assert.True(GameData.Instance.ScrMan.Exec(ScriptDataManager.SM_FANTASY, 1));
            // The casts throw if the handle holds a different widget type, which checks the
            // table's choice of class.
            TestWidget widget = (TestWidget)actor.GetHandle(scene, 1);
            Assert.Same(FantasyWorld.Instance.ExcuteObject.transform, widget.transform.parent);
            Animation ani = widget.GetComponent<Animation>();
            Assert.True(ani.isPlaying);

            actor.PauseExecuteHandle(scene, 1);
            Assert.False(ani.isPlaying);
            actor.PlayExecuteHandle(scene, 1);
            Assert.True(ani.isPlaying);

            // Its running time (5 s) stops and releases it.
            Seconds(5.1f);
            Assert.False(actor.IsPlayingHandle(scene, 1));
            // Unity's overloaded == reports a destroyed object as null, so this proves the widget
            // was destroyed rather than only stopped.
            Assert.True(widget == null);

            // Rain: play, pause, resume, stop (which releases it).
            Assert.True(GameData.Instance.ScrMan.Exec(ScriptDataManager.SM_FANTASY, 2));
            RainWidget rain = (RainWidget)actor.GetHandle(scene, 2);
            ParticleSystem drops = rain.transform.Find("luoyu/lizi01").GetComponent<ParticleSystem>();
            Assert.True(drops.isPlaying);
            actor.PauseExecuteHandle(scene, 2);
            Assert.False(drops.isPlaying);
            // Rain is resumed through AfterPausePlayExecuteHandle, while the test widget above is
            // resumed through PlayExecuteHandle. Both paths are covered.
            actor.AfterPausePlayExecuteHandle(scene, 2);
            Assert.True(drops.isPlaying);
            // StopExecuteHandle both stops the drops and ends the handle, so IsPlayingHandle turns
            // false without waiting for the widget's running time.
            actor.StopExecuteHandle(scene, 2);
            Assert.False(drops.isPlaying);
            Assert.False(actor.IsPlayingHandle(scene, 2));

            // A widget of another scene waits for it; an unknown id is refused.
            Assert.True(actor.ExecuteHandle("map0002", 1));
            Assert.True(actor.IsHaveHandle("map0002", 1));
            Assert.False(actor.IsPlayingHandle("map0002", 1));
            actor.KillDepthExecuteHandle("map0002", 1);
            Assert.False(actor.IsHaveHandle("map0002", 1));
            Assert.False(actor.ExecuteHandle(scene, 77));
        }

        [Fact]
        public void AMoviePlaysItsCameraAnimationEffectAndSoundThenHandsControlBack()
        {
            Game.Start();
            MovieManager movies = MovieManager.MovieMag;
            Assert.True(movies.PlayMovie(1));
            // A second request for the same movie while the first is pending is refused.
            Assert.False(movies.PlayMovie(1));
            // Two frames pass before the movie counts as playing. From then on, hotkeys stay off
            // until it ends.
            Game.Frames(2);
            Assert.True(movies.IsPlaying());
            Assert.False(KeyManager.hotKeyEnabled);
            Seconds(1.0f);
            // The camera stands where the move took it.
            Assert.Equal(new Vector3(0f, 6f, -8f), Camera.main.transform.position);
            // About four seconds in total takes the movie past its end. Hotkeys come back and the
            // camera lock is released, and an unknown movie id is refused.
            Seconds(3f);
            Assert.False(movies.IsPlaying());
            Assert.True(KeyManager.hotKeyEnabled);
            Assert.False(Player.Instance.m_cModCamera.isLockCamera);
            Assert.False(movies.PlayMovie(42));
        }

        [Fact]
        public void AVideoWhoseFileIsMissingEndsAndTakesDownItsLoadingScreen()
        {
            Game.Start();
            // The video's file does not exist, and bIsShowLoadUI makes Play raise the loading
            // screen at once. The test expects both the video and that screen to be gone within
            // 1.2 s.
            PlayVideo video = new GameObject("7").AddComponent<PlayVideo>();
            VideoManager.VideoConfig config = new VideoManager.VideoConfig();
            config.ID = 7;
            config.Path = "Video/none.ogv";
            config.bIsShowLoadUI = true;
            video.Play(config);
            Assert.True(LoadingMain.loadingIsShow);
            Seconds(1.2f);
            Assert.False(LoadingMain.loadingIsShow);
        }

        [Fact]
        public void SoundsPlayLoopAndStop()
        {
            Game.Start();
            AudioManager audio = SingletonMono<AudioManager>.GetInstance();
            // A sound point plays once after its delay, then leaves.
            GameObject point = new GameObject("point");
            // Fields are set right after AddComponent, within the same frame, so the delay and
            // sound id are in place before the component runs.
            SoundCreater creater = point.AddComponent<SoundCreater>();
            creater.soundId = 5002;
            creater.delay = 0.2f;
            creater.loop = false;
            Seconds(0.3f);
            // After its 0.2 s delay the component destroys itself and leaves a playing AudioSource
            // under the point. That source is destroyed in turn once its sound is over.
            Assert.True(creater == null);
            AudioSource once = point.GetComponentInChildren<AudioSource>();
            Assert.True(once.isPlaying);
            Seconds(1.2f);
            Assert.True(once == null);

            // An effect's looping sound follows it and stops when the effect ends (2 s).
            GameObject target = new GameObject("hummer");
            int hum = Effects.AddEffectBind(700, target);
            // Two frames let the bound effect build its child AudioSource before it is read.
            Game.Frames(2);
            AudioSource loop = Effects.GetEffectById(hum).GetComponentInChildren<AudioSource>();
            Assert.True(loop.isPlaying && loop.loop);
            Seconds(2.1f);
            Assert.False(Effects.IsExist(hum));
            Seconds(1f);
            // The check accepts either a destroyed source or one that is merely stopped.
            Assert.True(loop == null || !loop.isPlaying);

            // Pause and stop by handle.
            SoundData music = audio.PlaySound(SoundType.gameSound, Vector3.zero, 5007, true);
            audio.PauseSound(music.soundIndex, true);
            Assert.False(music.audioSource.isPlaying);
            audio.PauseSound(music.soundIndex, false);
            Assert.True(music.audioSource.isPlaying);
            // A zero fade time is passed to StopSound. One frame later the source must be stopped
            // or destroyed.
            audio.StopSound(music.soundIndex, 0f);
            Game.Frames(1);
            Assert.True(music.audioSource == null || !music.audioSource.isPlaying);
            Assert.Null(audio.PlaySound(SoundType.gameSound, Vector3.zero, 4040, false));
        }

        [Fact]
        public void ThePlayersSkillKeyPlaysItsEffectAndTheEffectsSound()
        {
            Game.Start();
            // The skill is added through the GM command path with the same string arguments a
            // console command would pass. Key 1 then fires it.
            GMFunctions.AddSkill(new string[] { "0", "1001" });
            Input.PressKey(KeyCode.Alpha1);
            Game.Frames(3);
            Transform strike = Effects.transform.Find("sword_strike");
            Assert.NotNull(strike);
            // The strike effect carries its sound as a child named Sound_300, and that child must
            // already be playing three frames after the key press.
            AudioSource swing = strike.Find("Sound_300").GetComponent<AudioSource>();
            Assert.True(swing.isPlaying);
        }

        [Fact]
        public void CameraShakesFadesAndSlowsTime()
        {
            Game.Start();
            // A fade-in effect from the effect table fades the screen back from black.
            int fade = Effects.AddEffect(900, Vector3.zero, Vector3.zero, Vector3.zero, Quaternion.identity);
            Assert.IsType<EffectCameraFadeIn>(Effects.GetEffectById(fade));
            Game.Frames(1);
            Assert.True(GUIControl.FadeAlpha > 0.5f);
            Seconds(1.1f);
            Assert.Equal(0f, GUIControl.FadeAlpha);
            Assert.False(Effects.IsExist(fade));

            Camera cam = Camera.main;
            Vector3 rest = cam.transform.localPosition;
            // The camera is moved off its rest position within three frames and returns to it
            // exactly within a further 0.6 s.
            SingletonMono<ScreenShockController>.GetInstance().Shock(new Vector3(0.5f, 0.5f, 0f), 0.5f);
            Game.Frames(3);
            Assert.NotEqual(rest, cam.transform.localPosition);
            Seconds(0.6f);
            Assert.Equal(rest, cam.transform.localPosition);

            // The time scale drops to 0.5 at once and is back at 1 after 0.5 s of frames.
            SingletonMono<BulletTimeController>.GetInstance().ChangeTimeScale(0.5f, 0.4f);
            Assert.Equal(0.5f, Time.timeScale);
            Seconds(0.5f);
            Assert.Equal(1f, Time.timeScale);
        }

        [Fact]
        public void AHitsShakeDiesAwayOverItsTime()
        {
            Game.StartOnGround();
            Role wolf = Game.Spawn(101, new Vector3(0f, 0.1f, 5f));
            Game.Frames(2);
            Transform cam = Camera.main.transform;
            Vector3 rest = cam.localPosition;
            FightInfo hit = new FightInfo();
            hit._role = Player.Instance;
            hit._damage = -5f;
            // screenShakeID selects shake row 1. The shake starts from the wolf's Hurt call with
            // the player as the source of the hit.
            hit.screenShakeID = 1;
            ((ModFight)wolf.GetModule(MODULE_TYPE.MT_FIGHT)).Hurt(hit);
            Game.Frames(2);
            // Seven frames after the hit, the camera's offset from rest has fallen below 0.1.
            // Seventeen frames after it, the camera is exactly back at rest.
            Assert.True((cam.localPosition - rest).magnitude > 0.2f);
            // Row 1 fades: a third of its half second on, the shake is a small part of its range.
            Game.Frames(5);
            Assert.True((cam.localPosition - rest).magnitude < 0.1f, "at " + cam.localPosition);
            Game.Frames(10);
            Assert.Equal(rest, cam.localPosition);
        }

        // What a level's scene holds: its point lights under "GO_Point light" and a far tower that
        // may be culled.
        static void LayLevel(string name, int index)
        {
            // The lamps stand at z = 10 and z = 60. A player at the origin is near only the first,
            // and a player at z = 55 only the second.
            Transform lights = new GameObject("GO_Point light").transform;
            foreach (float z in new[] { 10f, 60f })
            {
                GameObject lamp = new GameObject("Lamp" + z);
                lamp.AddComponent<Light>().type = LightType.Point;
                lamp.transform.parent = lights;
                lamp.transform.position = new Vector3(0f, 3f, z);
            }
            GameObject tower = new GameObject("Tower");
            tower.transform.position = new Vector3(0f, 0f, 100f);
            tower.AddComponent<MeshRenderer>();
            // The tower carries a MeshRenderer and a CullableItem, and the tests later find it by
            // name and read its Renderer's enabled flag.
            tower.AddComponent<CullableItem>();
        }

        [Fact]
        public void FarObjectsAreCulledAndOnlyPointLightsNearThePlayerShine()
        {
            // The handler is attached only while the game starts. The finally block removes it
            // even if the start throws, so later level loads in other tests do not add these
            // objects.
            EngineHost.LevelLoading += LayLevel;
            try
            {
                Game.StartAtOrigin();
            }
            finally
            {
                EngineHost.LevelLoading -= LayLevel;
            }
            Transform lights = GameObject.Find("GO_Point light").transform;
            Seconds(1.1f);
            Assert.True(lights.Find("Lamp10").gameObject.activeSelf);
            Assert.False(lights.Find("Lamp60").gameObject.activeSelf);
            // The tower 100 m away goes dark after its grace time.
            Renderer tower = GameObject.Find("Tower").GetComponent<Renderer>();
            Assert.True(tower.enabled);
            // After 9 s in total, the tower 100 m away is expected to be dark.
            Seconds(8f);
            Assert.False(tower.enabled);
            // At z = 55 the tower is 45 m away and Lamp60 is 5 m away, so the tower shows again
            // and the lit lamp switches over.
            Player.Instance.SetPos(new Vector3(0f, 0f, 55f));
            Seconds(2f);
            Assert.True(tower.enabled);
            Assert.True(lights.Find("Lamp60").gameObject.activeSelf);
            Assert.False(lights.Find("Lamp10").gameObject.activeSelf);
        }

        [Fact]
        public void AFarObjectSeenAgainWithinItsGraceTimeIsCulledWhenThePlayerLeavesAgain()
        {
            EngineHost.LevelLoading += LayLevel;
            try
            {
                Game.StartAtOrigin();
            }
            finally
            {
                EngineHost.LevelLoading -= LayLevel;
            }
            Renderer tower = GameObject.Find("Tower").GetComponent<Renderer>();
            // The player visits z = 55 for 2 s and then goes back to the origin. Nine seconds
            // later the tower must be dark, so a short return visit does not keep it visible for
            // good.
            Seconds(2f);
            Player.Instance.SetPos(new Vector3(0f, 0f, 55f));
            Seconds(2f);
            Player.Instance.SetPos(Vector3.zero);
            Seconds(9f);
            Assert.False(tower.enabled);
        }

        [Fact]
        public void DecalsArePlacedOnAHitAndTimersCallBack()
        {
            Game.Start();
            // A patch of ground away from the player, above the floor.
            GameObject ground = new GameObject("ground");
            // A 10 by 10 quad at y = 1, centred at (20, 1, 20) and given a MeshCollider, so a
            // downward cast from (20, 5, 20) meets it away from the player.
            ground.transform.position = new Vector3(20f, 1f, 20f);
            Mesh quad = new Mesh();
            quad.vertices = new Vector3[] { new Vector3(-5, 0, -5), new Vector3(-5, 0, 5), new Vector3(5, 0, 5), new Vector3(5, 0, -5) };
            quad.triangles = new int[] { 0, 1, 2, 0, 2, 3 };
            ground.AddComponent<MeshFilter>().sharedMesh = quad;
            ground.AddComponent<MeshRenderer>();
            ground.AddComponent<MeshCollider>().sharedMesh = quad;
            Game.Frames(1);
            Singleton<DecalManager>.GetInstance().CreatDecal(1, new Vector3(20f, 5f, 20f), Vector3.down, -1);
            DecalLifeTime_Combine life = Object.FindObjectOfType(typeof(DecalLifeTime_Combine)) as DecalLifeTime_Combine;
            Assert.NotNull(life);
            // One decal is tracked right after it is placed, and none are tracked 3.5 s later.
            Assert.Single(life.decalLife);
            Seconds(3.5f);
            Assert.Empty(life.decalLife);

            int fired = 0;
            // fired counts each callback that ran: the timeout adds 1, the cancelled timeout would
            // add 10, and the timer adds 100. After 0.35 s only the first has fired, giving 1.
            // After 0.65 s the 0.5 s timer has also run, giving 101, and the 10 never arrives.
            TimeOutManager.SetTimeOut(null, 0.3f, () => fired++);
            TimeOutManager cancelled = TimeOutManager.SetTimeOut(null, 0.3f, () => fired += 10);
            cancelled.ClearTimeOut();
            int timer = SingletonMono<TimerManager>.GetInstance().AddTimer(0.5f, () => fired += 100);
            Seconds(0.35f);
            Assert.Equal(1, fired);
            Seconds(0.3f);
            Assert.Equal(101, fired);
            SingletonMono<TimerManager>.GetInstance().RemoveTimer(timer);
        }

        // The counting door of gate row 12 opens its leaf and runs event 1 (the bars drop) though its
        // frame, met first, holds no Open clip.
        [Fact]
        public void CountingDoorOpensItsLeafPastAChildWithoutTheClip()
        {
            Player p = Game.StartAtOrigin();
            Game.Frames(100);   // past the 3 s window that counts from the start
            // StageActiveGO 4901 on the gate lists the Bars child as its target. The bars object
            // is kept so the test can check that it is switched off.
            GameObject bars = StageTests.Place("{'name':'Gate','components':[{'type':'StageActiveGO','id':4901,'m_Targets':['@Bars']}],'children':[{'name':'Bars'}]}",
                new Vector3(6, 0, 8)).transform.Find("Bars").gameObject;
            // The portcullis is a trigger box whose gate setting names row 12. Frame comes first
            // among its children and has an Animation with no clips, while Leaf's Animation
            // carries the Open clip.
            GameObject door = StageTests.Place("{'name':'Portcullis','components':[{'type':'BoxCollider','isTrigger':true,'size':[2,3,2]},{'type':'SGMonoTriggerCollosion_EXThis'}," +
                "{'type':'StageGateSetting','m_lstArgs':['12']}],'children':[{'name':'Frame','components':[{'type':'Animation','playAutomatically':false}]}," +
                "{'name':'Leaf','components':[{'type':'Animation','playAutomatically':false,'m_Animations':['Anim/Door/Open']}]}]}", new Vector3(0, 0, 6));
            Animation leaf = door.transform.Find("Leaf").GetComponent<Animation>();
            // The player enters and leaves the trigger twice, with three frames on each side, so
            // the door counts two entries.
            for (int entry = 0; entry < 2; entry++)
            {
                p.SetPos(new Vector3(0, 0.1f, 6));
                Game.Frames(3);
                p.SetPos(Vector3.zero);
                Game.Frames(3);
            }
            Assert.True(leaf.IsPlaying("Open"));
            // Thirty frames after the leaf opens, the bars must be switched off.
            Game.Frames(30);
            Assert.False(bars.activeSelf);
        }

        // A particle group whose IsLeaveStop is off keeps playing when the player walks out; with it
        // on, the walk out stops it.
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void ParticleGroupStopsWhenTheToucherLeavesOnlyIfAskedTo(bool leaveStop)
        {
            Player p = Game.StartAtOrigin();
            // The IsLeaveStop value is spliced into the JSON as a literal true or false. Spray has
            // playOnAwake off, so only the trigger can start it.
            GameObject zone = StageTests.Place("{'name':'Fountain','components':[{'type':'BoxCollider','isTrigger':true,'size':[2,3,2]},{'type':'ParticleGroupTriggerExpand'," +
                "'IsLeaveStop':" + (leaveStop ? "true" : "false") + ",'_ParticleGroup':['@Spray']}],'children':[{'name':'Spray','components':[{'type':'ParticleSystem','playOnAwake':false}]}]}",
                new Vector3(0, 0, 6));
            ParticleSystem spray = zone.GetComponentInChildren<ParticleSystem>();
            p.SetPos(new Vector3(0, 0.1f, 6));
            Game.Frames(3);
            // Entering starts the spray in both cases, so only the state after leaving depends on
            // leaveStop.
            Assert.True(spray.isPlaying);
            p.SetPos(Vector3.zero);
            Game.Frames(3);
            Assert.Equal(!leaveStop, spray.isPlaying);
        }

        // K opens the talent page in play; it leaves a running cooldown overlay alone.
        [Fact]
        public void KeyKLeavesARunningCooldownOverlayAlone()
        {
            Game.Start();
            GameObject slot = new GameObject("SkillCD");
            slot.AddComponent<MeshRenderer>();
            SimpleSprite sprite = slot.AddComponent<SimpleSprite>();
            sprite.SetSize(40f, 40f);
            UICDEffect cd = slot.AddComponent<UICDEffect>();
            // The overlay starts a 10 s cooldown on a 40 by 40 sprite. After 1 s the sprite's
            // height must already be below 40.
            cd.StartCD(10f);
            Seconds(1f);
            float height = sprite.height;
            Assert.True(height < 40f);
            Input.PressKey(KeyCode.K);
            Game.Frames(1);
            // After K is pressed, the cooldown length is still 10 and the height has not grown
            // back, so the key does not restart or reset the overlay.
            Assert.Equal(10f, cd.time);
            Assert.True(sprite.height <= height);
        }
    }
}
