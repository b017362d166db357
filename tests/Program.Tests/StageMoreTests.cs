/*
 * Checks the stage components of the level system: a count condition, a timer, a mover, push
 * crates, a lever arm, a progress prompt, an attack-ball cannon, a harm zone, a bind point, a
 * shock effect, an animation stage, two page contents, a task, two movies and a curve move. Each
 * test builds its objects in code, sends state commands with SendCmd and steps the engine with
 * Game.Frames. Outcomes are read through StageActiveGO lamps, whose targets start active. The
 * assertions treat state 1 of a lamp as switching its targets off and state 0 as switching them
 * on. The timing checks assume about 30 frames to a second.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Program.Tests
{
    // Stage components of the newer level system (conditions, timers, movers, push boxes, effects,
    // animation, pages), each driven on a GameObject by the engine's frame step.
    public class StageMoreTests
    {
        /// <summary>
        /// Builds a StageActiveGO on its own "Switch" object, with the new lamp as its only target.
        /// The lamp is created active, so a lamp that is still active shows that the command aimed
        /// at it has not fired yet.
        /// </summary>
        static StageActiveGO Lamp(string name, out GameObject lamp)
        {
            lamp = new GameObject(name);
            StageActiveGO stage = new GameObject(name + "Switch").AddComponent<StageActiveGO>();
            stage.m_Targets = new GameObject[] { lamp };
            return stage;
        }

        /// <summary>
        /// Wraps one command as a one-element array, the shape the OnX event fields take. It sends
        /// the state to the gameObject of the given stage, and its StageGateTriggerArgs has a null
        /// first argument.
        /// </summary>
        static StageGateTriggerArgsCombine[] Cmd(StageState target, int state)
        {
            StageGateTriggerArgsCombine c = new StageGateTriggerArgsCombine();
            c.Obj = target.gameObject;
            c.Param = new StageGateTriggerArgs(null, state);
            return new StageGateTriggerArgsCombine[] { c };
        }

        /// <summary>
        /// A count condition with two items, each switching off its own lamp, plus a finish
        /// command. A 0.5 s timer follows that switches off a third lamp when it ends.
        /// </summary>
        [Fact]
        public void CountConditionFiresEachItemInTurnThenFinishesAndATimerFiresItsEnd()
        {
            Game.Start();
            GameObject l1, l2, done, end;
            StageActiveGO s1 = Lamp("C1", out l1), s2 = Lamp("C2", out l2), sDone = Lamp("CDone", out done);
            StageConditionCount count = new GameObject("Count").AddComponent<StageConditionCount>();
            StageConditionCount.Item a = new StageConditionCount.Item(), b = new StageConditionCount.Item();
            a.OnConditionComplete = Cmd(s1, 1);
            b.OnConditionComplete = Cmd(s2, 1);
            count.OnItems = new StageConditionCount.Item[] { a, b };
            count.OnFinished = Cmd(sDone, 1);
            // Steps one frame so the new components have run before any command reaches them.
            Game.Frames(1);
            // The test expects the first state-2 command to fire only item a: l1 goes off, while
            // l2 and the finish lamp stay on.
            count.SendCmd(2);
            Assert.False(l1.activeSelf);
            Assert.True(l2.activeSelf);
            Assert.True(done.activeSelf);
            // The second state-2 command reaches the last item, so it fires item b and then
            // OnFinished, and both lamps go off together.
            count.SendCmd(2);
            Assert.False(l2.activeSelf);
            Assert.False(done.activeSelf);

            StageActiveGO sEnd = Lamp("TEnd", out end);
            StageAITimeAfter timer = new GameObject("Timer").AddComponent<StageAITimeAfter>();
            timer.m_WithUI = false;
            timer.m_AfterTime = 0.5f;
            timer.OnEnd = Cmd(sEnd, 1);
            timer.Reset();
            Game.Frames(1);
            // State 0 starts the timer, which has m_WithUI off.
            timer.SendCmd(0);
            // 5 frames is about 0.17 s, short of the 0.5 s m_AfterTime, so OnEnd has not fired and
            // the lamp is still on.
            Game.Frames(5);
            Assert.True(end.activeSelf);
            // After 20 frames in all, about 0.67 s, the timer is past 0.5 s and OnEnd has switched
            // the lamp off.
            Game.Frames(15);
            Assert.False(end.activeSelf);
        }

        /// <summary>
        /// A Pos-type StageMoveBy moves up at 3 units a second. State 0 runs it forward, state 2
        /// runs it back and state 3 stops it.
        /// </summary>
        [Fact]
        public void MoverRunsForwardBackAndStopsOnCommand()
        {
            Game.Start();
            GameObject lift = new GameObject("Lift");
            lift.transform.position = new Vector3(-30f, 0f, 30f);
            StageMoveBy mover = lift.AddComponent<StageMoveBy>();
            mover.m_TranType = StageBevTranBy.TranType.Pos;
            mover.m_PosSpeed = new Vector3(0f, 3f, 0f);
            mover.Reset();
            Game.Frames(1);
            mover.SendCmd(0);
            // At 30 frames to a second, 30 frames at a y speed of 3 lift it about 3 units, hence
            // the 2.5 to 3.5 range.
            Game.Frames(30);
            float up = lift.transform.position.y;
            Assert.InRange(up, 2.5f, 3.5f);
            // 15 frames back is about half a second at speed 3, so about 1.5 units down, which
            // falls between up - 2 and up - 1.
            mover.SendCmd(2);
            Game.Frames(15);
            Assert.InRange(lift.transform.position.y, up - 2f, up - 1f);
            // The height is read right after the stop. Ten more frames must leave it exactly the
            // same, so nothing may still be applying speed after state 3.
            mover.SendCmd(3);
            float stopped = lift.transform.position.y;
            Game.Frames(10);
            Assert.Equal(stopped, lift.transform.position.y);
        }

        // An inactive crate at (-20, 0.5, -20) that the player pushes, with a grab point at each
        // given local place.
        static StagePushBoxByCharacterController Crate(params Vector3[] grabPlaces)
        {
            // The object is kept inactive while its components are added and set up. Unity does
            // not run Awake or OnEnable on an inactive object, so they run later, once the caller
            // activates it with every field set.
            GameObject boxGo = new GameObject("Crate");
            boxGo.SetActive(false);
            boxGo.transform.position = new Vector3(-20f, 0.5f, -20f);
            CharacterController cc = boxGo.AddComponent<CharacterController>();
            cc.height = 1f;
            cc.radius = 0.5f;
            // One child transform per given place. Their order is the order of the m_TranPoints
            // indexes the tests check.
            Transform[] points = new Transform[grabPlaces.Length];
            for (int i = 0; i < points.Length; i++)
            {
                points[i] = new GameObject("Point" + i).transform;
                points[i].parent = boxGo.transform;
                points[i].localPosition = grabPlaces[i];
            }
            // m_TranXiangzi gets the crate's CharacterController, 1 tall with radius 0.5, and
            // m_TranPoints gets the grab points.
            StagePushBoxByCharacterController push = boxGo.AddComponent<StagePushBoxByCharacterController>();
            push.m_TranXiangzi = cc;
            push.m_TranPoints = points;
            return push;
        }

        /// <summary>
        /// With all four grab points on the crate's front face and the player standing there, this
        /// checks the grab on F, the push on W and the release on a second F.
        /// </summary>
        [Fact]
        public void PushBoxIsGrabbedWithFPushedWithWAndLetGo()
        {
            Game.Start();
            Player p = Player.Instance;
            // The player stands at z -18, in front of the crate at z -20. Its front grab points
            // sit 1.5 local z ahead of it, at world z -18.5.
            p.SetPos(new Vector3(-20f, 0.2f, -18f));
            Game.Frames(5);
            Vector3 front = new Vector3(0f, -0.4f, 1.5f);
            // Four identical points, so the grab point chosen is at the player's side whichever
            // index is used. The test then checks the player against points[0].
            StagePushBoxByCharacterController push = Crate(front, front, front, front);
            GameObject boxGo = push.gameObject;
            Transform[] points = push.m_TranPoints;
            push.m_Speed = 3f;
            boxGo.SetActive(true);
            Game.Frames(1);

            // Excute with a state of 100 is expected to return true and leave the crate ready for
            // F.
            Assert.True(push.Excute(new StageGateTriggerArgs(null, 100)));
            Input.PressKey(KeyCode.F);
            Game.Frames(2);
            // Grabbing moves the player into the QTE control state, and the crate into StateHook.
            Assert.Equal(CONTROL_STATE.QTE, p.modMFS.GetCurrentStateId());
            Assert.Equal(StagePushBoxByCharacterController.StateHook, push.State);
            Input.HoldKey(KeyCode.W);
            // At m_Speed 3 and about 30 frames to a second, holding W for 30 frames moves the
            // crate up to about 3 units. From z -20 that is near -23, inside the -23.5 to -21
            // range.
            Game.Frames(30);
            Input.ReleaseKey(KeyCode.W);
            Game.Frames(1);
            // Pushed from its front, the crate goes back (-z) and the player keeps to the grab point.
            Assert.InRange(boxGo.transform.position.z, -23.5f, -21f);
            Assert.Equal(points[0].position.z, p.GetPos().z, 2);
            Assert.Equal(StagePushBoxByCharacterController.StateAUp, push.State);

            // A second press of F lets go. The crate moves to StateUnhook and the player leaves
            // QTE.
            Input.PressKey(KeyCode.F);
            Game.Frames(2);
            Assert.Equal(StagePushBoxByCharacterController.StateUnhook, push.State);
            Assert.NotEqual(CONTROL_STATE.QTE, p.modMFS.GetCurrentStateId());
        }
    
        /// <summary>
        /// A lever pivots at (10, 0, 10) with its grip 1 unit behind, at local (0, 0, -1). Turning
        /// it to m_RotB, 90 degrees about y, carries the grip to world x 9.
        /// </summary>
        [Fact]
        public void LeverTurnedToItsEndLetsThePlayerGoBackToTheScene()
        {
            Player p = Game.StartOnGround();
            GameObject leverGo = new GameObject("Lever");
            // Kept inactive until its transforms and timing are set, so its startup sees them.
            leverGo.SetActive(false);
            Transform pivot = new GameObject("Pivot").transform;
            pivot.position = new Vector3(10f, 0f, 10f);
            Transform grip = new GameObject("Grip").transform;
            grip.parent = pivot;
            grip.localPosition = new Vector3(0f, 0f, -1f);
            StageRotateArmTwoPoint lever = leverGo.AddComponent<StageRotateArmTwoPoint>();
            lever.m_TranGnazi = pivot;
            lever.m_TranPoint = grip;
            lever.m_RotB = new Vector3(0f, 90f, 0f);
            lever.m_RotateTime = 0.5f;
            leverGo.SetActive(true);
            Game.Frames(1);
            // StateActive arms the lever, and F then grabs it: the player is parented to the
            // pivot.
            lever.SendCmd(StageRotateArmTwoPoint.StateActive);
            Input.PressKey(KeyCode.F);
            Game.Frames(2);
            Assert.Same(pivot, p.GetTrans().parent);
            // A break lets go of the lever, and one press of F grabs it again.
            lever.SendCmd(StageRotateArmTwoPoint.StateBreak);
            Assert.Null(p.GetTrans().parent);
            Input.PressKey(KeyCode.F);
            Game.Frames(2);
            Assert.Same(pivot, p.GetTrans().parent);
            Input.HoldKey(KeyCode.W);
            Game.Frames(3);
            Assert.True(p.roleGameObject.RoleAnimation.IsPlaying("PushForward"));
            // The grab plus these frames make 25 frames, about 0.8 s, past the 0.5 s m_RotateTime.
            Game.Frames(20);
            Input.ReleaseKey(KeyCode.W);
            // At StateB the lever lets go of the player. Rotating (0, 0, -1) by 90 degrees about y
            // gives (-1, 0, 0), so the grip, and the player with it, ends at x 9. A "Sound_200012"
            // child is expected under the pivot.
            Assert.Equal(StageRotateArmTwoPoint.StateB, lever.State);
            Assert.Null(p.GetTrans().parent);
            Assert.Equal(9f, p.GetPos().x, 1);
            Assert.NotNull(pivot.Find("Sound_200012"));
        }

        /// <summary>
        /// A cooldown prompt with m_MaxTime 1 s goes from A to B, filling its bar on the way. Its
        /// OnB command switches a lamp off.
        /// </summary>
        [Fact]
        public void CooldownPromptFillsItsBarOverItsTimeThenSettlesAtB()
        {
            Game.Start();
            GameObject full;
            StageActiveGO sFull = Lamp("ProgFull", out full);
            StageUIShowProgF prog = new GameObject("Cooldown").AddComponent<StageUIShowProgF>();
            prog.m_MaxTime = 1f;
            prog.OnB = Cmd(sFull, 1);
            prog.Reset();
            Game.Frames(1);
            // StateAtoB starts the fill. The prompt puts a "ProgF(Clone)" object with a "Progess"
            // child into the scene, which the test finds by those names.
            prog.SendCmd(StageUIShowProgF.StateAtoB);
            Game.Frames(15);
            Material bar = GameObject.Find("ProgF(Clone)/Progess").renderer.material;
            // 15 frames is about half of the 1 s, so the bar's texture offset is expected between
            // 0.2 and 0.5, and OnB has not fired yet.
            Assert.InRange(bar.GetTextureOffset("_MainTex").x, 0.2f, 0.5f);
            Assert.True(full.activeSelf);
            // After 35 frames, more than a second, the prompt rests at StateB, the offset reads 0
            // and OnB has switched the lamp off.
            Game.Frames(20);
            Assert.Equal(StageUIShowProgF.StateB, prog.State);
            Assert.Equal(0f, bar.GetTextureOffset("_MainTex").x);
            Assert.False(full.activeSelf);
        }

        /// <summary>
        /// A cannon fires attack balls from z 20 to z -10 over 1 s. A ball that passes the player
        /// at the origin fires OnAttack, which switches a lamp back on.
        /// </summary>
        [Fact]
        public void AttackBallsFlyFromTheirSpawnToTheirEndAndOneThroughThePlayerFiresTheAttack()
        {
            Game.StartOnGround();
            GameObject hit;
            StageActiveGO sHit = Lamp("BallHit", out hit);
            Game.Frames(1);
            // The lamp is switched off first, so only the OnAttack command, state 0, can turn it
            // on again.
            sHit.SendCmd(1);
            GameObject cannon = new GameObject("Cannon");
            cannon.SetActive(false);
            StageSpawnAttackBallInterval balls = cannon.AddComponent<StageSpawnAttackBallInterval>();
            balls.m_AttackObj = (GameObject)Resources.Load("Prefabs/Stage/AttackBall");
            balls.m_SpawnPos = new Vector3(0f, 1f, 20f);
            balls.m_MoveTo = new Vector3(0f, 1f, -10f);
            // The interval is 5 s, far longer than the 37 frames of the test, so only one ball is
            // expected.
            balls.m_IntervalTime = 5f;
            balls.m_BallMoveTime = 1f;
            balls.OnAttack = Cmd(sHit, 0);
            cannon.SetActive(true);
            Game.Frames(1);
            balls.SendCmd(0);
            // About half a second into its 1 s flight, a ball covering 30 units is near z 5, hence
            // the 3 to 7 range.
            Game.Frames(16);
            GameObject ball = GameObject.Find("AttackBall(Clone)");
            Assert.InRange(ball.transform.position.z, 3f, 7f);
            // By about 0.87 s the ball is near z -6 and has passed through the player at z 0, so
            // OnAttack has fired.
            Game.Frames(10);
            Assert.True(hit.activeSelf);
            // Once past its move time, about 1.2 s in, the ball is expected to be gone from the
            // scene.
            Game.Frames(10);
            Assert.Null(GameObject.Find("AttackBall(Clone)"));
        }

        /// <summary>
        /// A harm trigger aimed at the player takes m_HarmPercent, 10%, of max HP once when he
        /// walks into its box.
        /// </summary>
        [Fact]
        public void SpikeZoneTakesItsShareOfThePlayersLifeWhenHeWalksIn()
        {
            Player p = Game.StartOnGround();
            ModAttribute attr = (ModAttribute)p.GetModule(MODULE_TYPE.MT_ATTRIBUTE);
            float full = attr.GetAttributeValue(ATTRIBUTE_TYPE.ATT_HP);
            GameObject zone = new GameObject("Spikes");
            zone.transform.position = new Vector3(0f, 1f, 4f);
            // The box is centered at (0, 1, 4) with size (2, 3, 2), so it spans y -0.5 to 2.5 and
            // contains the player's new place at (0, 0.1, 4).
            zone.AddComponent<BoxCollider>().size = new Vector3(2f, 3f, 2f);
            StageHarmTriggerEnter spikes = zone.AddComponent<StageHarmTriggerEnter>();
            spikes.m_Type = StageTriggerMonsterDie.Type.Player;
            spikes.m_HarmPercent = 0.1f;
            spikes.Reset();
            Game.Frames(2);
            p.SetPos(new Vector3(0f, 0.1f, 4f));
            Game.Frames(3);
            // HP is expected to equal the starting HP minus 0.1 times ATT_MAXHP, to one decimal.
            // Losing more than that over the three frames would fail this check.
            Assert.Equal(full - attr.GetAttributeValue(ATTRIBUTE_TYPE.ATT_MAXHP) * 0.1f, attr.GetAttributeValue(ATTRIBUTE_TYPE.ATT_HP), 1);
        }

        /// <summary>
        /// State 0 binds the player to the m_TargetPoint raft and state 1 unbinds him.
        /// </summary>
        [Fact]
        public void PlayerBoundToARaftRidesItUntilUnboundAndASecondBindIsIgnored()
        {
            Player p = Game.StartOnGround();
            GameObject raft = new GameObject("Raft");
            StageBindRole saddle = new GameObject("Saddle").AddComponent<StageBindRole>();
            saddle.m_TargetPoint = raft;
            Game.Frames(1);
            saddle.SendCmd(0);
            // The second bind command must be ignored, and the unbind below still has to leave the
            // player with no parent.
            saddle.SendCmd(0);
            // While bound, the player follows the raft to z 5 with no frame stepped.
            raft.transform.position = new Vector3(0f, 0f, 5f);
            Assert.Equal(5f, p.GetPos().z, 2);
            saddle.SendCmd(1);
            Assert.Null(p.GetTrans().parent);
            // Once unbound, moving the raft back leaves the player at z 5.
            raft.transform.position = Vector3.zero;
            Assert.Equal(5f, p.GetPos().z, 2);
        }

        /// <summary>
        /// A shock with m_MaxTime 0.5 s moves its targets off their places while it runs, then puts
        /// them back and fires OnEnd.
        /// </summary>
        [Fact]
        public void ShockShakesItsTargetsForItsTimeThenPutsThemBack()
        {
            Game.Start();
            GameObject end;
            StageActiveGO sEnd = Lamp("ShockEnd", out end);
            GameObject holder = new GameObject("Quake");
            // Kept inactive until its targets and time are set.
            holder.SetActive(false);
            Transform rock = new GameObject("Rock").transform;
            rock.localPosition = new Vector3(-15f, 1f, 25f);
            StageEffectShock shock = holder.AddComponent<StageEffectShock>();
            shock.m_Targets = new Transform[] { rock };
            shock.m_MaxTime = 0.5f;
            shock.OnEnd = Cmd(sEnd, 1);
            holder.SetActive(true);
            Game.Frames(1);
            shock.SendCmd(StageEffectShock.StateActive);
            // Three frames in, the rock must have moved off its place, and OnEnd has not fired
            // yet.
            Game.Frames(3);
            Assert.NotEqual(new Vector3(-15f, 1f, 25f), rock.localPosition);
            Assert.True(end.activeSelf);
            // After about 0.77 s the shock is over: the rock is back exactly at its set local
            // position and the lamp is off.
            Game.Frames(20);
            Assert.Equal(new Vector3(-15f, 1f, 25f), rock.localPosition);
            Assert.False(end.activeSelf);
        }

        /// <summary>
        /// Plays the "open" clip from A to B over 1 s, and back over 0.5 s on StateRevert. OnB and
        /// OnA each switch a lamp off.
        /// </summary>
        [Fact]
        public void ObjectAnimationRunsFromAToBInItsTimeAndBackOnRevert()
        {
            Game.Start();
            GameObject atB, atA;
            StageActiveGO sB = Lamp("AnimB", out atB), sA = Lamp("AnimA", out atA);
            GameObject door = new GameObject("AnimDoor");
            Animation anim = door.AddComponent<Animation>();
            anim.AddClip(new AnimationClip(), "open");
            StageAnimation stage = door.AddComponent<StageAnimation>();
            stage.m_TargetName = "open";
            stage.m_AtoBTime = 1f;
            stage.m_BtoATime = 0.5f;
            stage.OnB = Cmd(sB, 1);
            stage.OnA = Cmd(sA, 1);
            Game.Frames(1);
            stage.SendCmd(StageAnimation.StateAtoB);
            // Halfway through the 1 s run, the clip time is expected between 0.4 and 0.6, and OnB
            // has not fired.
            Game.Frames(15);
            Assert.InRange(anim["open"].time, 0.4f, 0.6f);
            Assert.True(atB.activeSelf);
            // After about 1.2 s it rests at StateB and OnB has fired.
            Game.Frames(20);
            Assert.Equal(StageAnimation.StateB, stage.State);
            Assert.False(atB.activeSelf);
            // The 20 frames after the revert are about 0.67 s, longer than the 0.5 s back run, so
            // the stage reaches StateA and OnA fires.
            stage.SendCmd(StageAnimation.StateRevert);
            Game.Frames(20);
            Assert.Equal(StageAnimation.StateA, stage.State);
            Assert.False(atA.activeSelf);
        }

        /// <summary>
        /// While F is held, the page rolls its m_TranQiu ball to x 3 over 0.3 s and puts the player
        /// in QTE. Holding A then turns m_TranGanzi toward 60 degrees about z.
        /// </summary>
        [Fact]
        public void BallPageRollsTheBallWhileFIsHeldThenTheLeverTurnedToItsMarkFinishesIt()
        {
            Player p = Game.StartOnGround();
            GameObject done;
            StageActiveGO sDone = Lamp("SwingDone", out done);
            GameObject go = new GameObject("Swing");
            go.SetActive(false);
            Transform ball = new GameObject("Ball").transform, lever = new GameObject("Lever").transform;
            StagePageAContentB page = go.AddComponent<StagePageAContentB>();
            page.m_TranQiu = ball;
            page.m_QiuTo = new Vector3(3f, 0f, 0f);
            // At 0.3 s, the 15 frames of F (about 0.5 s) are enough for the ball to reach its end.
            page.m_QiuTime = page.m_QiuBackTime = 0.3f;
            page.m_TranGanzi = lever;
            page.m_GanziTo = new Vector3(0f, 0f, 60f);
            // At 90 degrees a second, the 60-degree mark needs about 0.67 s, or 20 frames. That
            // fits within the 25 frames A is held.
            page.m_GanziSpeed = new Vector3(0f, 0f, 90f);
            page.OnFinished = Cmd(sDone, 1);
            go.SetActive(true);
            Game.Frames(1);
            page.SendCmd(0);
            Input.HoldKey(KeyCode.F);
            Game.Frames(15);
            Input.ReleaseKey(KeyCode.F);
            Game.Frames(1);
            Assert.Equal(3f, ball.localPosition.x, 2);
            Assert.Equal(CONTROL_STATE.QTE, p.modMFS.GetCurrentStateId());
            Input.HoldKey(KeyCode.A);
            Game.Frames(25);
            Input.ReleaseKey(KeyCode.A);
            // The lever at its mark fires OnFinished, which switches the lamp off, and the player
            // leaves QTE.
            Assert.False(done.activeSelf);
            Assert.NotEqual(CONTROL_STATE.QTE, p.modMFS.GetCurrentStateId());
        }

        /// <summary>
        /// State 0 starts the page, and each state-2 command adds one toward m_ConditionCount, 3. A
        /// StageTaskSingle sent -1 fires OnFinished.
        /// </summary>
        [Fact]
        public void PageTaskFinishesAfterItsCountOfAddsAndATaskFiresItsFinish()
        {
            Game.Start();
            GameObject done, taskDone;
            StageActiveGO sDone = Lamp("PageDone", out done), sTask = Lamp("TaskDone", out taskDone);
            StagePageAContentE page = new GameObject("PageE").AddComponent<StagePageAContentE>();
            page.m_ConditionCount = 3;
            page.OnFinished = Cmd(sDone, 1);
            Game.Frames(1);
            page.SendCmd(0);
            page.SendCmd(2);
            page.SendCmd(2);
            // Two adds are short of 3, so OnFinished has not fired yet.
            Assert.True(done.activeSelf);
            page.SendCmd(2);
            Assert.False(done.activeSelf);
            // The third add fires OnFinished, and the page then reports state -1.
            Assert.Equal(-1, page.State);

            StageTaskSingle task = new GameObject("Task").AddComponent<StageTaskSingle>();
            task.OnFinished = Cmd(sTask, 1);
            Game.Frames(1);
            // A command of -1 fires the task's OnFinished at once, with no frame stepped.
            task.SendCmd(-1);
            Assert.False(taskDone.activeSelf);
        }
    
        /// <summary>
        /// Plays movie 2 and steps it to its end. Its closing event is expected to switch off the
        /// gate behind the StageActiveGO with id 4901.
        /// </summary>
        [Fact]
        public void MovieRunsItsClosingEventWhenItsFramesAreOver()
        {
            Game.Start();
            GameObject gate = new GameObject("MovieGate");
            StageActiveGO gateStage = new GameObject("MovieGateStage").AddComponent<StageActiveGO>();
            gateStage.id = 4901;
            gateStage.m_Targets = new GameObject[] { gate };
            // The gate stage goes through one frame before the movie starts.
            Game.Frames(1);
            // Movie 2 holds one effect frame and closes with EventActionTable event 1 (open_gate).
            Assert.True(MovieManager.MovieMag.PlayMovie(2));
            Game.Frames(3);
            Assert.True(MovieManager.MovieMag.IsPlaying());
            Assert.True(gate.activeSelf);
            // The 300-frame cap keeps a movie that never ends from stepping forever. The next
            // assert then fails.
            for (int i = 0; i < 300 && MovieManager.MovieMag.IsPlaying(); i++)
                Game.Frames(1);
            Assert.False(MovieManager.MovieMag.IsPlaying());
            // Two frames after the movie stops, the gate is off and its stage is in state 1.
            Game.Frames(2);
            Assert.False(gate.activeSelf);
            Assert.Equal(1, gateStage.State);
        }
    
        /// <summary>
        /// Plays movie 3, which walks the player toward (-6, 0, -4). The test clicks away its talk,
        /// waits for the end and checks that control is back to IDLE.
        /// </summary>
        [Fact]
        public void MovieWalksThePlayerToItsTrackPointAndHandsBackIdle()
        {
            Game.Start();
            Player p = Player.Instance;
            p.SetPos(new Vector3(0f, 0.1f, 0f));
            Game.Frames(5);
            // Movie 3: one actor track, a walk of the player to (-6, 0, -4).
            Assert.True(MovieManager.MovieMag.PlayMovie(3));
            Game.Frames(10);
            Assert.True(MovieManager.MovieMag.IsPlaying());
            // Ten frames in, the walk has already taken the player past x -0.1 toward -6.
            Assert.True(p.GetPos().x < -0.1f, "player at " + p.GetPos());
            Game.Frames(60);
            // Its talk holds the frame until its two lines are clicked away; then it fades.
            Assert.True(UIClick.Click(PanelManager.damageText));
            Assert.True(UIClick.Click(PanelManager.damageText));
            // The same 300-frame cap as the gate movie.
            for (int i = 0; i < 300 && MovieManager.MovieMag.IsPlaying(); i++)
                Game.Frames(1);
            Assert.False(MovieManager.MovieMag.IsPlaying());
            Vector3 at = p.GetPos();
            // In the x-z plane the player must end within 0.6 of (-6, -4). The vector (x + 6, z +
            // 4) is his offset from that point.
            Assert.True(new Vector2(at.x + 6f, at.z + 4f).magnitude < 0.6f, "player at " + at);
            Game.Frames(2);
            Assert.Equal(CONTROL_STATE.IDLE, p.modMFS.GetCurrentStateId());
        }

        /// <summary>
        /// The crate gets a grab point on each side: front, right, back and left, at indexes 0 to
        /// 3.
        /// </summary>
        [Fact]
        public void PushBoxActivatedByItsCommandGrabsThePlayerOnHisSideAndOnePressRegrabsAfterABreak()
        {
            Game.Start();
            Player p = Player.Instance;
            // The player stands at z -22, behind the crate at z -20. Point 2 is at local z -1.5,
            // world z -21.5, and he is snapped there on the grab.
            p.SetPos(new Vector3(-20f, 0.2f, -22f));
            Game.Frames(5);
            StagePushBoxByCharacterController push = Crate(new Vector3(0f, -0.4f, 1.5f), new Vector3(1.5f, -0.4f, 0f),
                new Vector3(0f, -0.4f, -1.5f), new Vector3(-1.5f, -0.4f, 0f));
            Transform[] points = push.m_TranPoints;
            push.gameObject.SetActive(true);
            Game.Frames(1);

            // The player stands behind the crate (-z): its 激活 command finds him there, at point 2.
            push.SendCmd(StagePushBoxByCharacterController.StateActive);
            Assert.Equal(StagePushBoxByCharacterController.StateActive, push.State);
            Input.PressKey(KeyCode.F);
            Game.Frames(2);
            Assert.Equal(StagePushBoxByCharacterController.StateHook, push.State);
            Assert.Equal(points[2].position.z, p.GetPos().z, 2);

            // A break drops the crate to StateUnhook. A single press of F then hooks it again,
            // with no new activate command.
            push.SendCmd(StagePushBoxByCharacterController.StateBreak);
            Assert.Equal(StagePushBoxByCharacterController.StateUnhook, push.State);
            Input.PressKey(KeyCode.F);
            Game.Frames(2);
            Assert.Equal(StagePushBoxByCharacterController.StateHook, push.State);
        }

        /// <summary>
        /// A curve move with two notes, WayA at z 0 and WayB at z 6, the second with an m_Time of
        /// 0.5 s. It places and carries the player along them in world space, since m_IsLocal is
        /// off.
        /// </summary>
        [Fact]
        public void CurveMoveSentBackFromBCarriesThePlayerBackToA()
        {
            Player p = Game.StartOnGround();
            GameObject go = new GameObject("Slide");
            go.SetActive(false);
            Transform a = new GameObject("WayA").transform, b = new GameObject("WayB").transform;
            a.position = new Vector3(0f, 0f, 0f);
            b.position = new Vector3(0f, 0f, 6f);
            StageQTECurveAbsolute curve = go.AddComponent<StageQTECurveAbsolute>();
            StageQTECurveAbsolute.PlayerSubNote na = new StageQTECurveAbsolute.PlayerSubNote(), nb = new StageQTECurveAbsolute.PlayerSubNote();
            na.m_Tran = a;
            nb.m_Tran = b;
            nb.m_Time = 0.5f;
            curve.m_PlayerSubNotes = new StageQTECurveAbsolute.PlayerSubNote[] { na, nb };
            curve.m_IsLocal = false;
            go.SetActive(true);
            Game.Frames(1);
            // Sending StateB places the player at B, z 6, at once, with no frame stepped.
            curve.SendCmd(StageQTECurveAbsolute.StateB);
            Assert.Equal(6f, p.GetPos().z, 1);
            curve.SendCmd(StageQTECurveAbsolute.StateBtoA);
            // After 10 frames, about a third of a second, he is expected between the two points.
            Game.Frames(10);
            Assert.InRange(p.GetPos().z, 0.5f, 5.5f);
            // After 50 frames in all, the curve rests at StateA and the player is back at z 0.
            Game.Frames(40);
            Assert.Equal(StageQTECurveAbsolute.StateA, curve.State);
            Assert.Equal(0f, p.GetPos().z, 1);
        }
    }
}
