/*
 * Three level puzzle components built on StageState. StagePageAContentB is a two-step key QTE:
 * holding one key sends a ball from one point to another. Once the ball arrives, two other keys
 * turn a rod until its rotation comes within a set angle of a target, which ends the task;
 * releasing the key early or being hurt sends the ball back. StagePageAContentE counts Add
 * commands and fires its finish handlers once a threshold is reached. StagePageCTaskB and
 * StagePageCTaskC, on each Activate, check adjacent pairs of moving planes; for each pair resting
 * at the same end, they disable a trigger and send a rotating arm that end.
 */
using UnityEngine;

/*
圆球碰撞摆杆，点击开始，圆球动起来撞个摆杆动一动，摆杆一动一下后停止
点击开始，点F，得到响应后停止，即完成任务。
*/

#region StagePageAContentB
/// <summary>
/// 圆球碰撞
/// </summary>
[AddComponentMenu("关卡2/关卡列表/第一章/2")]
public class StagePageAContentB : StageState
{
    /// <summary>
    /// StateFinished and StateBreak can also arrive as commands; StateBreak has an effect only
    /// while m_Step is 1.
    /// </summary>
    protected const int StateFinished = -1;
    protected const int StateActive = 0;
    protected const int StateDisactive = 1;
    protected const int StateBreak = 2;

    public StageGateTriggerArgsCombine[] OnStep1;
    public StageGateTriggerArgsCombine[] OnFinished;

    StageBevTranTwoPoint m_BevTwoPoint;
    StageBevTranBy m_BevBy;

    public Transform m_TranQiu;
    /// <summary>
    /// Ball endpoints and the two durations handed to the two-point mover built in Awake.
    /// </summary>
    public Vector3 m_QiuFrom, m_QiuTo;
    public float m_QiuTime;
    public float m_QiuBackTime;

    public Transform m_TranGanzi;
    /// <summary>
    /// m_GanziTo is the target rotation, compared with the rod's current rotation each frame.
    /// m_GanziSpeed is passed to the rotate-by mover.
    /// </summary>
    public Vector3 m_GanziTo, m_GanziSpeed;

    public KeyCode m_QiuCode = KeyCode.F;
    public KeyCode m_GanziCodeA = KeyCode.A;
    public KeyCode m_GanziCodeB = KeyCode.W;

    /// <summary>
    /// The task finishes when TransformUtility.DistanceFromTwoVector between the rod's rotation and
    /// m_GanziTo drops below this value.
    /// </summary>
    public float m_GanziMinAngle = 5;
    public float m_VarRot = 3;

    ButtonClickDownUp m_Button;
    /// <summary>
    /// QTE progress, kept apart from m_State: 0 waits for the ball key, 1 has the ball moving while
    /// the key is held, 2 means the ball arrived and the rod keys work, 3 means finished.
    /// </summary>
    int m_Step;
    StageBevUIToggle m_BevUi;

    protected override void Awake()
    {
        base.Awake();

        // The movers are built only if absent. Both start with MoveType.NONE, so nothing moves
        // until a key is pressed.
        if (m_BevTwoPoint == null)
        {
            m_BevTwoPoint = new StageBevTranTwoPoint(m_TranQiu,
                true, StageBevTranTwoPoint.MoveType.NONE, StageBevTranTwoPoint.TranType.Pos,
                m_QiuTime, m_QiuBackTime,
                m_QiuFrom, Vector3.zero,
                m_QiuTo, Vector3.zero, m_VarRot);
        }
        if (m_BevBy == null)
        {
            m_BevBy = new StageBevTranBy(m_TranGanzi, true, StageBevTranBy.MoveType.NONE, StageBevTranBy.TranType.Rot, Vector3.zero, m_GanziSpeed);
        }

        m_BevUi = new StageBevUIToggle(true);
    }

    public override bool Excute(StageGateTriggerArgs args)
    {
        if (!base.Excute(args))
        {
            return false;
        }

        if (args.State == StateActive && m_State != StateActive)
        {
            m_State = StateActive;
            m_Step = 0;

            m_BevUi.Show(StageBevUIToggle.ColorType.Default);

            // A new key watch for all three keys is registered on each activation; OnClickDown and
            // OnClickUp receive the pressed key codes.
            m_Button = new ButtonClickDownUp(new KeyCode[] { m_QiuCode, m_GanziCodeA, m_GanziCodeB }, OnClickDown, OnClickUp);
            SingletonMono<ButtonEventManager>.GetInstance().StartButtonEvent(m_Button);
        }
        else if (args.State == StateDisactive && m_State != StateDisactive)
        {
            m_Step = 0;
            m_BevUi.Show(StageBevUIToggle.ColorType.None);

			// This ends the latest key watch, which is this component's while the player is not in
			// its QTE.
			SingletonMono<ButtonEventManager>.GetInstance().StopButtonEvent();
            m_State = StateDisactive;
        }
        else if (args.State == StateBreak && m_State != StateBreak)
        {
            To(StateBreak);
        }
        else if (args.State == StateFinished && m_State != StateFinished)
        {
            To(StateFinished);
        }
        else
        {
            Debug.LogWarning(DU.Warning(gameObject + "==" + args.State));
        }

        return true;
    }

    void To(int state)
    {
        if (state == StateBreak)
        {
            // Break acts only during the ball's run (step 1). The player leaves the QTE, the ball
            // returns BtoA, the rod stops, and the step goes back to 0 so the ball key can be
            // tried again. At steps 0, 2 and 3 nothing happens.
            if (m_Step == 1)
            {
                m_State = StateBreak;

                StageRoleCtl.QTEToMFS();
                m_BevUi.Show(StageBevUIToggle.ColorType.Default);

                m_BevTwoPoint.ChangeBev(StageBevTranTwoPoint.MoveType.BtoA);
                m_BevBy.ChangeBev(StageBevTranBy.MoveType.NONE);

                m_Step = 0;
            }
            else if (m_Step == 2)
            {
                
            }
        }
        else if (state == StateFinished)
        {
            // A StateFinished command only records the state. Unlike the rod reaching its target
            // in Update, it fires no handlers.
            m_State = StateFinished;
        }
    }

    protected void Update()
    {
        if (m_BevTwoPoint != null)
        {
            // Step 2 begins once the mover stops updating while its move type is B, that is, the
            // ball has reached its far point. OnStep1 fires then.
            if (!m_BevTwoPoint.Update() && m_BevTwoPoint.UpdateType() == StageBevTranTwoPoint.MoveType.B)
            {
                m_Step = 2;
                StageExParam.ExParam(OnStep1);
            }
        }
        if (m_BevBy != null)
        {
            m_BevBy.Update();

            // This check runs every frame whenever m_BevBy exists, whatever m_State or m_Step is.
            if (TransformUtility.DistanceFromTwoVector(m_BevBy.GetCurrentRot(), m_GanziTo) < m_GanziMinAngle)
            {
                // Example: with m_GanziMinAngle 5, a distance of 4.2 ends the task. The key watch
                // stops, both movers stop, the player leaves the QTE and OnFinished fires.
                m_State = StateFinished;
                m_Step = 3;
                SingletonMono<ButtonEventManager>.GetInstance().StopButtonEvent();

                m_BevTwoPoint.ChangeBev(StageBevTranTwoPoint.MoveType.NONE);
                m_BevBy.ChangeBev(StageBevTranBy.MoveType.NONE);
                StageRoleCtl.QTEToMFS();

                StageExParam.ExParam(OnFinished);
            }
        }
    }

    /// <summary>
    /// Hurt handler given to MFSToQTE. It goes through Excute as a Break command, so it has an
    /// effect only at step 1.
    /// </summary>
    private void OnHurt(object sender, RoleHurtArgs e)
    {
        Excute(new StageGateTriggerArgs(null, StateBreak));
    }

    protected void OnClickDown(KeyCode code)
    {
        if (code == m_QiuCode)
        {
            if (m_Step == 0)
            {
                // The ball starts only if StageRoleCtl.MFSToQTE returns true. Otherwise the step
                // stays 0 and the next press tries again.
                if(StageRoleCtl.MFSToQTE(null, OnHurt, false))
                {
                    m_Step = 1;
                    m_BevUi.Show(StageBevUIToggle.ColorType.None);
                    m_BevTwoPoint.ChangeBev(StageBevTranTwoPoint.MoveType.AtoB);
                }
            }
        }
        else if (code == m_GanziCodeA)
        {
            // The rod keys rotate it in opposite directions, only at step 2 and only while held;
            // OnClickUp stops the rotation when either key is released.
            if (m_Step == 2)
            {
                m_BevBy.ChangeBev(StageBevTranBy.MoveType.Positive);
            }
        }
        else if (code == m_GanziCodeB)
        {
            if (m_Step == 2)
            {
                m_BevBy.ChangeBev(StageBevTranBy.MoveType.Dispositive);
            }
        }
    }

    protected void OnClickUp(KeyCode code)
    {
        if (code == m_QiuCode)
        {
            // Letting go of the ball key before the ball arrives breaks the attempt.
            if (m_Step == 1)
            {
                To(StateBreak);
            }
        }
        else if (code == m_GanziCodeA)
        {
            if (m_Step == 2)
            {
                m_BevBy.ChangeBev(StageBevTranBy.MoveType.NONE);
            }
        }
        else if (code == m_GanziCodeB)
        {
            if (m_Step == 2)
            {
                m_BevBy.ChangeBev(StageBevTranBy.MoveType.NONE);
            }
        }
    }
}
#endregion

#region StagePageAContentE
/// <summary>
///【100】 点击 Q 格挡 5次  可以触发脚本事件schedule_trigger(trig_for_100) ，完成任务
/// </summary>
[AddComponentMenu("关卡2/关卡列表/第一章/5")]
public class StagePageAContentE : StageState
{
    protected const int StateFinished = -1;
    protected const int StateActive = 0;
    protected const int StateDisactive = 1;
    protected const int StateAdd = 2;

    public StageGateTriggerArgsCombine[] OnFinished;

    /// <summary>
    /// Counts Add commands. Activate resets it; Deactivate does not.
    /// </summary>
    int m_CompleteCount;
    public int m_ConditionCount = 5;

    public override bool Excute(StageGateTriggerArgs args)
    {
        if (!base.Excute(args))
        {
            return false;
        }

        // m_State is never set to StateAdd here, so this guard does not block. Each Add raises the
        // count, even before Activate or after finishing. With m_ConditionCount 5, the fifth Add
        // fires OnFinished and each later Add fires it again.
        if (args.State == StateAdd && m_State != StateAdd)
        {
            m_CompleteCount++;
            if (m_CompleteCount >= m_ConditionCount)
            {
                StageExParam.ExParam(OnFinished);
                m_State = StateFinished;
            }
        }
        else if (args.State == StateActive && m_State != StateActive)
        {
            m_State = StateActive;
            m_CompleteCount = 0;
        }
        else if (args.State == StateDisactive && m_State != StateDisactive)
        {
            m_State = StateDisactive;
        }

        return true;
    }
}
#endregion

#region StagePageCTaskB
/// <summary>
///【任务B】 左右两块隔离板，转动第一级横杆直到2扇门左右隔离板平行的响应
///响应范围：① 左区隔离门平行  ② 右区隔离门平行
/// </summary>
[AddComponentMenu("关卡2/关卡列表/第三章/2")]
public class StagePageCTaskB : StageState
{
    protected const int StateActive = 0;

    /// <summary>
    /// Trigger i belongs to plane pair i: trigger 0 to planes 0 and 1, 1 to planes 1 and 2, 2 to
    /// planes 3 and 4, 3 to planes 4 and 5. The array sizes here are defaults that serialized
    /// inspector values replace.
    /// </summary>
    public StageTriggerCollider[] m_StageTriggers = new StageTriggerCollider[4];

    public StageMoveTwoPoint[] m_StagePlanes = new StageMoveTwoPoint[6];
    public StageRotateArmTwoPoint[] m_StageRotArms = new StageRotateArmTwoPoint[2];

    public override bool Excute(StageGateTriggerArgs args)
    {
        if (!base.Excute(args))
        {
            return false;
        }

        // Only Activate does anything; other values return true with no effect.
        if (args.State == StateActive)
        {
            // Every trigger gets Revert first. Then only triggers whose pair matches in this call
            // receive Disactive as their last command.
            for (int i = 0; i < 4; i++)
            {
                m_StageTriggers[i].SendCmd((int)StageGateTriggerArgsCombine.CmdType.Revert);
            }

            //检查左侧两个
            if (m_StagePlanes[0].State == StageMoveTwoPoint.StateA 
                && m_StagePlanes[1].State == StageMoveTwoPoint.StateA)
            {
                m_StageTriggers[0].SendCmd((int)StageGateTriggerArgsCombine.CmdType.Disactive);
                // The arm is sent StateA when both planes are at A, and StateB when both are at B.
                m_StageRotArms[0].SendCmd(StageRotateArmTwoPoint.StateA);
            }
            else if (m_StagePlanes[0].State == StageMoveTwoPoint.StateB
                && m_StagePlanes[1].State == StageMoveTwoPoint.StateB)
            {
                m_StageTriggers[0].SendCmd((int)StageGateTriggerArgsCombine.CmdType.Disactive);
                m_StageRotArms[0].SendCmd(StageRotateArmTwoPoint.StateB);
            }
            // Plane 1 belongs to both left pairs, so planes 0, 1 and 2 all at A, or all at B,
            // disable triggers 0 and 1 together. A pair whose planes sit at different ends, or in
            // any other state, leaves its trigger reverted and sends its arm nothing.
            if (m_StagePlanes[1].State == StageMoveTwoPoint.StateA
                && m_StagePlanes[2].State == StageMoveTwoPoint.StateA)
            {
                m_StageTriggers[1].SendCmd((int)StageGateTriggerArgsCombine.CmdType.Disactive);
                m_StageRotArms[1].SendCmd(StageRotateArmTwoPoint.StateA);
            }
            else if (m_StagePlanes[1].State == StageMoveTwoPoint.StateB
                && m_StagePlanes[2].State == StageMoveTwoPoint.StateB)
            {
                m_StageTriggers[1].SendCmd((int)StageGateTriggerArgsCombine.CmdType.Disactive);
                m_StageRotArms[1].SendCmd(StageRotateArmTwoPoint.StateB);
            }

            //检查右侧三个
            if (m_StagePlanes[3].State == StageMoveTwoPoint.StateA
                && m_StagePlanes[4].State == StageMoveTwoPoint.StateA)
            {
                m_StageTriggers[2].SendCmd((int)StageGateTriggerArgsCombine.CmdType.Disactive);
                m_StageRotArms[2].SendCmd(StageRotateArmTwoPoint.StateA);
            }
            else if (m_StagePlanes[3].State == StageMoveTwoPoint.StateB
                && m_StagePlanes[4].State == StageMoveTwoPoint.StateB)
            {
                m_StageTriggers[2].SendCmd((int)StageGateTriggerArgsCombine.CmdType.Disactive);
                m_StageRotArms[2].SendCmd(StageRotateArmTwoPoint.StateB);
            }

            // Plane 4 is shared by both right-side pairs in the same way, so planes 3, 4 and 5 at
            // one end disable triggers 2 and 3.
            if (m_StagePlanes[4].State == StageMoveTwoPoint.StateA
                && m_StagePlanes[5].State == StageMoveTwoPoint.StateA)
            {
                m_StageTriggers[3].SendCmd((int)StageGateTriggerArgsCombine.CmdType.Disactive);
                m_StageRotArms[3].SendCmd(StageRotateArmTwoPoint.StateA);
            }
            else if (m_StagePlanes[4].State == StageMoveTwoPoint.StateB
                && m_StagePlanes[5].State == StageMoveTwoPoint.StateB)
            {
                m_StageTriggers[3].SendCmd((int)StageGateTriggerArgsCombine.CmdType.Disactive);
                m_StageRotArms[3].SendCmd(StageRotateArmTwoPoint.StateB);
            }
        }

        return true;
    }
}
#endregion

#region StagePageCTaskC
/// <summary>
/// 【任务C】任务C，左右两块隔离板，转动第二级横杆直到4扇门左右隔离板平行的响应
 //响应范围：① 左区隔离门平行  ② 右区隔离门平行
 //状态更改回 任务B， 然后再由 C 控制
/// </summary>
[AddComponentMenu("关卡2/关卡列表/第三章/3")]
public class StagePageCTaskC : StageState
{
    protected const int StateActive = 0;

    public StageTriggerCollider[] m_StageTriggers = new StageTriggerCollider[4];

    public StageMoveTwoPoint[] m_StagePlanes = new StageMoveTwoPoint[6];
    /// <summary>
    /// Same pair checks as StagePageCTaskB, with four arms by default, one for each trigger.
    /// </summary>
    public StageRotateArmTwoPoint[] m_StageRotArms = new StageRotateArmTwoPoint[4];

    public override bool Excute(StageGateTriggerArgs args)
    {
        if (!base.Excute(args))
        {
            return false;
        }

        if (args.State == StateActive)
        {
            // Revert goes to all four triggers before the checks, as in StagePageCTaskB, so only
            // matching pairs end disabled.
            for (int i = 0; i < 4; i++)
            {
                m_StageTriggers[i].SendCmd((int)StageGateTriggerArgsCombine.CmdType.Revert);
            }

            //检查左侧两个
            if (m_StagePlanes[0].State == StageMoveTwoPoint.StateA
                && m_StagePlanes[1].State == StageMoveTwoPoint.StateA)
            {
                m_StageTriggers[0].SendCmd((int)StageGateTriggerArgsCombine.CmdType.Disactive);
                m_StageRotArms[0].SendCmd(StageRotateArmTwoPoint.StateA);
            }
            else if (m_StagePlanes[0].State == StageMoveTwoPoint.StateB
                && m_StagePlanes[1].State == StageMoveTwoPoint.StateB)
            {
                m_StageTriggers[0].SendCmd((int)StageGateTriggerArgsCombine.CmdType.Disactive);
                m_StageRotArms[0].SendCmd(StageRotateArmTwoPoint.StateB);
            }
            if (m_StagePlanes[1].State == StageMoveTwoPoint.StateA
                && m_StagePlanes[2].State == StageMoveTwoPoint.StateA)
            {
                m_StageTriggers[1].SendCmd((int)StageGateTriggerArgsCombine.CmdType.Disactive);
                m_StageRotArms[1].SendCmd(StageRotateArmTwoPoint.StateA);
            }
            else if (m_StagePlanes[1].State == StageMoveTwoPoint.StateB
                && m_StagePlanes[2].State == StageMoveTwoPoint.StateB)
            {
                m_StageTriggers[1].SendCmd((int)StageGateTriggerArgsCombine.CmdType.Disactive);
                m_StageRotArms[1].SendCmd(StageRotateArmTwoPoint.StateB);
            }

            //检查右侧三个
            if (m_StagePlanes[3].State == StageMoveTwoPoint.StateA
                && m_StagePlanes[4].State == StageMoveTwoPoint.StateA)
            {
                m_StageTriggers[2].SendCmd((int)StageGateTriggerArgsCombine.CmdType.Disactive);
                m_StageRotArms[2].SendCmd(StageRotateArmTwoPoint.StateA);
            }
            else if (m_StagePlanes[3].State == StageMoveTwoPoint.StateB
                && m_StagePlanes[4].State == StageMoveTwoPoint.StateB)
            {
                m_StageTriggers[2].SendCmd((int)StageGateTriggerArgsCombine.CmdType.Disactive);
                m_StageRotArms[2].SendCmd(StageRotateArmTwoPoint.StateB);
            }

            // Last pair: planes 4 and 5 drive trigger 3 and arm 3.
            if (m_StagePlanes[4].State == StageMoveTwoPoint.StateA
                && m_StagePlanes[5].State == StageMoveTwoPoint.StateA)
            {
                m_StageTriggers[3].SendCmd((int)StageGateTriggerArgsCombine.CmdType.Disactive);
                m_StageRotArms[3].SendCmd(StageRotateArmTwoPoint.StateA);
            }
            else if (m_StagePlanes[4].State == StageMoveTwoPoint.StateB
                && m_StagePlanes[5].State == StageMoveTwoPoint.StateB)
            {
                m_StageTriggers[3].SendCmd((int)StageGateTriggerArgsCombine.CmdType.Disactive);
                m_StageRotArms[3].SendCmd(StageRotateArmTwoPoint.StateB);
            }
        }

        return true;
    }
}
#endregion
