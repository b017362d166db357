/*
 * Runs a press-to-jump sequence along an ordered list of target points. Each frame, Update
 * measures the player's distance to the current target: entering its radius arms the F button,
 * each press launches a QTE jump to the next point, and landing inside that point's radius makes
 * it a checkpoint for the following press. Pressing while still in the air, or leaving a
 * checkpoint's radius, fails the run. A failure fades the screen, moves the player to
 * m_BackEndPoint and rearms from the first target through the CallMidPre, CallMidNet and CallEnd
 * timeout chain.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[AddComponentMenu("关卡2/角色控制/多段跳")]
public class StageQTEMultiJump : StageState
{
    [Serializable]
    public class TargetPoint
    {
        public UnityEngine.Transform m_Target;
        public float m_JumpTime; //跳跃到目标点花费的总时间,用于控制速度
        public float m_RotateSpeed; //角色转身速度

        public StageGateTriggerArgsCombine[] OnCheckPoint; //检查点,红色球达到时触发

        //下面两个参数是每个目标点独有的
        public int m_IgnorColliderLayer = 21; //飞行层
        public float m_RedDistance = 5f; //占位物的碰撞半径,这个实际上是激活的半径

    }

    /// <summary>
    /// StateExit means armed and waiting at the first target; StateEnter means the player is inside
    /// its radius with F available.
    /// </summary>
    public const int StateActive = 0;
    public const int StateDisactive = 1;
    public const int StateEnter = 2;
    public const int StateExit = 3;
    public const int StateJumping = 4;
    public const int StateNextCheckpoint = 5;
    public const int StateFail = 6;

    public List<TargetPoint> m_Targets = new List<TargetPoint>(); //跳跃的目标点们,播放的开始点或者激活点包括在内
    public float m_OutTime=1f; //失败之后淡出
    public float m_StayTime = 2f; //黑屏停留的时间
    public float m_InTime = 1f; //返回到检查点的淡入时间
    public Color m_DampColor = Color.black; //黑屏的颜色

    private StageBevButtonUpdown m_BevButton = null;
    private StageBevUIToggle m_BevUI;

    public StageGateTriggerArgsCombine[] OnEnter;
    public StageGateTriggerArgsCombine[] OnExit;
    public StageGateTriggerArgsCombine[] OnFail;
    public StageGateTriggerArgsCombine[] OnSuccess;

    /// <summary>
    /// Index of the point being measured against. A jump goes from this index to the next one, and
    /// the index advances as the jump starts.
    /// </summary>
    private int m_TargetIndex = 0;

    public Transform m_BackEndPoint; //返回点

    public bool m_Draw;

    public override void Reset()
    {
        base.Reset();
        // m_BevUI exists only after Reset, so Reset must run before Excute or Update show any UI.
        m_BevUI = new StageBevUIToggle();
    }

    public override bool Excute(StageGateTriggerArgs args)
    {
        if (!base.Excute(args))
        {
            return false;
        }

        // Activation is ignored mid-run; from Exit or Disactive it rearms at the first target.
        if (args.State == StateActive 
            && m_State != StateEnter 
            && m_State != StateJumping
            && m_State != StateNextCheckpoint
            && m_State != StateFail)
        {
            m_State = StateExit;
            m_TargetIndex = 0;
        }

        // Deactivation is refused while jumping, at a checkpoint or during the failure fade. It is
        // allowed while the player stands in the first radius, where it also drops the armed
        // button.
        if (args.State == StateDisactive
            && m_State != StateJumping
            && m_State != StateNextCheckpoint
            && m_State != StateFail)
        {
            m_State = StateDisactive;
            m_BevUI.Show(StageBevUIToggle.ColorType.None);
            m_BevButton = null;
        }

        return true;
    }

    /// <summary>
    /// Second step of the failure chain: keeps the screen dark for m_StayTime, then calls
    /// CallMidNet.
    /// </summary>
    private void CallMidPre()
    {
        TimeOutManager.SetTimeOut(transform, m_StayTime, CallMidNet);
    }
    /// <summary>
    /// Starts the fade back in and moves the player to m_BackEndPoint while the screen is still
    /// dark, then schedules CallEnd after m_InTime.
    /// </summary>
    private void CallMidNet()
    {
        GUIControl.MovieHide(m_InTime, m_DampColor);
        TimeOutManager.SetTimeOut(transform, m_InTime, CallEnd);
        Player.Instance.SetPos(m_BackEndPoint.position);
    }

    /// <summary>
    /// Last step of the failure chain: re-enables hot keys, rearms at the first target and fires
    /// OnFail. OnFail therefore comes m_OutTime + m_StayTime + m_InTime after the failure, which is
    /// 1 + 2 + 1 = 4 seconds with the defaults.
    /// </summary>
    private void CallEnd()
    {
        KeyManager.hotKeyEnabled = true;
        m_State = StateExit;
        m_TargetIndex = 0;

        StageExParam.ExParam(OnFail);
    }
	
	private void Update () 
    {
        if (m_State == StateDisactive)
        {
            return;
        }

        if (Player.Instance == null)
        {
            return;
        }

        // Polls the armed button each frame; clearing m_BevButton disarms it.
        if (m_BevButton != null)
        {
            m_BevButton.Update();
        }

        // Every state measures against m_Targets[m_TargetIndex], so the list needs at least one
        // point with a Transform.
        float dis = Vector3.Distance(Player.Instance.GetPos(), m_Targets[m_TargetIndex].m_Target.position);

        if (m_State == StateExit)
        {
            if (dis <= m_Targets[m_TargetIndex].m_RedDistance)
            {
                m_State = StateEnter;
                m_TargetIndex = 0;

                m_BevUI.Show(StageBevUIToggle.ColorType.Red);

                // Only the first callback acts, and what it does depends on the state at the
                // moment of the press; the second callback does nothing.
                m_BevButton = new StageBevButtonUpdown(KeyCode.F,
                    (result) =>
                    {
                        if (m_State == StateEnter)
                        {    
                            m_State = StateJumping;
                            m_BevUI.Show(StageBevUIToggle.ColorType.White);

                            // The jump uses the next point as its destination but takes the time,
                            // turn speed and layer from the current point.
                            QTERolePiontJump qte = new QTERolePiontJump(null);
                            qte.Init(Player.Instance);
                            qte.SetJumpPoinsAndTime(new Vector3[]{m_Targets[m_TargetIndex+1].m_Target.position},
                                                    new float[]{m_Targets[m_TargetIndex].m_JumpTime},
                                                    m_Targets[m_TargetIndex].m_RotateSpeed,
                                                    m_Targets[m_TargetIndex].m_IgnorColliderLayer);

                            ModControlMFS ctl = Player.Instance.GetModule(MODULE_TYPE.MT_CONTROL_MFS) as ModControlMFS;

                            if (!ctl.ChangeState(new ControlEventQTE(true, qte)))
                            {
                                Debug.LogWarning(DU.Warning("Not change to state jump"));
                            }

                            // Worked case with three points: the first press jumps from 0 to 1 and
                            // the index becomes 1, and landing near point 1 makes it a checkpoint.
                            // The second press jumps from 1 to 2 and the index becomes 2, which
                            // equals Count - 1, so OnSuccess fires as that last jump starts and
                            // the component rearms at point 0.
                            m_TargetIndex++;

                            if (m_TargetIndex >= m_Targets.Count - 1)
                            {
                                m_State = StateExit;
                                m_TargetIndex = 0;
                                m_BevButton = null;
                                m_BevUI.Show(StageBevUIToggle.ColorType.None);
                                
                                StageExParam.ExParam(OnSuccess);
                            }

                        }
                        else if (m_State == StateJumping)
                        {
                            // A press while still airborne fails the run: hot keys are turned off,
                            // the player is forced idle and the fade out starts the timeout chain.
                            m_State = StateFail;
                            m_BevButton = null;
                            m_BevUI.Show(StageBevUIToggle.ColorType.None);
                            
                            KeyManager.hotKeyEnabled = false;
                            
                            if (Player.Instance != null)
                            {
                                Player.Instance.modMFS.ChangeState(new ControlEventIdle(true));
                            }

                            GUIControl.MovieReveal(m_OutTime, m_DampColor);
                            TimeOutManager.SetTimeOut(transform, m_OutTime, CallMidPre);
                        }
                        else if (m_State == StateNextCheckpoint)
                        {
                            // Same jump setup as the first press, launched from the checkpoint the
                            // player is standing in.
                            m_State = StateJumping;
                            m_BevUI.Show(StageBevUIToggle.ColorType.White);                        

                            QTERolePiontJump qte = new QTERolePiontJump(null);
                            qte.Init(Player.Instance);
                            qte.SetJumpPoinsAndTime(new Vector3[]{m_Targets[m_TargetIndex+1].m_Target.position},
                                                    new float[]{m_Targets[m_TargetIndex].m_JumpTime},
                                                    m_Targets[m_TargetIndex].m_RotateSpeed, 
                                                    m_Targets[m_TargetIndex].m_IgnorColliderLayer);

                            ModControlMFS ctl = Player.Instance.GetModule(MODULE_TYPE.MT_CONTROL_MFS) as ModControlMFS;

                            if (!ctl.ChangeState(new ControlEventQTE(true, qte)))
                            {
                                Debug.LogWarning(DU.Warning("Not change to state jump"));
                            }

                            m_TargetIndex++;

                             if (m_TargetIndex >= m_Targets.Count - 1)
                            {
                                m_State = StateExit;
                                m_TargetIndex = 0;
                                m_BevButton = null;
                                m_BevUI.Show(StageBevUIToggle.ColorType.None);
                                
                                StageExParam.ExParam(OnSuccess);
                            }
                        }
        
                }, 
                        (result) => 
                {

               });

                StageExParam.ExParam(OnEnter);
            }
        }
        else if (m_State == StateEnter)
        {
            // Walking out of the first radius before pressing only disarms the button and fires
            // OnExit; it is not a failure.
            if (dis > m_Targets[m_TargetIndex].m_RedDistance)
            {
                m_State = StateExit;
                m_TargetIndex = 0;
                
                m_BevUI.Show(StageBevUIToggle.ColorType.None);
                m_BevButton = null;
                StageExParam.ExParam(OnExit);
            }
        }
        else if (m_State == StateJumping)
        {
            // m_TargetIndex already points at the landing point, so this fires when the player
            // comes within that point's radius.
            if (dis <= m_Targets[m_TargetIndex].m_RedDistance)
            {
                m_State = StateNextCheckpoint;
                m_BevUI.Show(StageBevUIToggle.ColorType.Red);

                StageExParam.ExParam(m_Targets[m_TargetIndex].OnCheckPoint);
            }
        }
        else if (m_State == StateNextCheckpoint)
        {
            // Leaving a checkpoint's radius before pressing takes the same failure path as an
            // airborne press.
            if (dis > m_Targets[m_TargetIndex].m_RedDistance)
            {
                m_State = StateFail;
                m_BevButton = null;
                m_BevUI.Show(StageBevUIToggle.ColorType.None);

                KeyManager.hotKeyEnabled = false;
                
                if (Player.Instance != null)
                {
                    Player.Instance.modMFS.ChangeState(new ControlEventIdle(true));
                }

                GUIControl.MovieReveal(m_OutTime, m_DampColor);
                TimeOutManager.SetTimeOut(transform, m_OutTime, CallMidPre);
            }
        }
	}

    /// <summary>
    /// Draws each point's trigger radius as a red sphere when m_Draw is set.
    /// </summary>
    void OnDrawGizmos()
    {
        if (Application.isEditor && m_Draw)
        {
            Gizmos.color = Color.red;

            foreach (TargetPoint point in m_Targets)
            {
                Gizmos.DrawSphere(point.m_Target.position, point.m_RedDistance);
            }
        }
    }
}
