/*
 * Lets the player grab a lever and turn it for as long as a key is held. It is controlled by
 * trigger commands, by per-frame key polling and by the integer m_State. Excute activates the
 * component and can choose one of four grab points. Update polls the grab toggle and both turn
 * keys; grabbing parents the player to m_TranGnazi and snaps them to the chosen point. From the
 * hooked state a key press starts m_BevBy rotating m_TranGnazi, and releasing that key stops it.
 * IsCW decides which key turns which way, so the grab point chosen in Excute also sets the key
 * mapping.
 */
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("关卡2/位移/转动杆子(缓动)")]
public class StageRotateArmBy : StageState
{
    /// <summary>
    /// Trigger lists passed to StageExParam.ExParam on the matching transition: activation, grab,
    /// release, start and stop of each rotation direction, and break.
    /// </summary>
    public StageGateTriggerArgsCombine[] OnActive;
    public StageGateTriggerArgsCombine[] OnDisactive;
    public StageGateTriggerArgsCombine[] OnHook;
    public StageGateTriggerArgsCombine[] OnUnhook;
    public StageGateTriggerArgsCombine[] OnPositiveDown;
    public StageGateTriggerArgsCombine[] OnPositiveUp;
    public StageGateTriggerArgsCombine[] OnDispositiveDown;
    public StageGateTriggerArgsCombine[] OnDispositiveUp;

    public StageGateTriggerArgsCombine[] OnBreak;

    /// <summary>
    /// Values 0 to 2 are the commands from GetCmds, and Excute also takes 100 to 103 to activate
    /// with a grab point. The rest are internal states.
    /// </summary>
    public const int StateActive = 0;
    public const int StateDisactive = 1;
    public const int StateBreak = 2;
    public const int StatePositiveDown = 3;
    public const int StatePositiveUp = 4;
    public const int StateDispositiveDown = 5;
    public const int StateDispositiveUp = 6;
    public const int StateHook = 7;
    public const int StateUnhook = 8;


    /// <summary>
    /// Selects the animation that GetActionIndex returns for true; for false it returns the
    /// opposite direction.
    /// </summary>
    public enum RotAnimation
    {
        PushForward,
        PushBack,
        PushLeft,
        PushRight
    }

    /// <summary>
    /// Rotates m_TranGnazi while a turn key is held; Reset builds it with m_RotSpeed.
    /// </summary>
    private StageBevTranBy m_BevBy;



    /// <summary>
    /// Grab points selected by commands 100 to 103; the array needs an entry at every index those
    /// commands can set.
    /// </summary>
    public Transform[] m_TranPoints = new Transform[4];
    /// <summary>
    /// Grab point used after activation by the plain command.
    /// </summary>
    public Transform m_TranPoint;
    public RotAnimation m_RotAnimation = RotAnimation.PushForward;
    /// <summary>
    /// -1 selects m_TranPoint; 0 to 3 index m_TranPoints and also decide IsCW.
    /// </summary>
    private int m_CurPointIndex = -1;


    /// <summary>
    /// The rotating transform. The player is parented to it while hooked, so the player turns with
    /// it.
    /// </summary>
    public Transform m_TranGnazi;
    /// <summary>
    /// Passed to m_BevBy as its rotation speed.
    /// </summary>
    public Vector3 m_RotSpeed;



    /// <summary>
    /// Handlers rebuilt by Reset. Both turn keys share CallButtonDown and CallButtonUp, which
    /// compare key codes.
    /// </summary>
    private StageBevButtonToggle m_BevButtonHook;
    private StageBevButtonUpdown m_BevButtonPositive;
    private StageBevButtonUpdown m_BevButtonDispositive;
	public KeyCode m_ActCode = KeyCode.F;
	public KeyCode m_KeycodePositive = KeyCode.W;
    public KeyCode m_keycodeDispositive = KeyCode.S;
    /// <summary>
    /// Parent saved on grab and restored on letting go.
    /// </summary>
    private Transform m_RoleParent;

    private StageBevUIToggle m_BevUi;

    /// <summary>
    /// Looping turn sound attached to m_TranGnazi; m_AudioPushIDA is passed as its sound id.
    /// </summary>
    private StageBevAudioAttach m_BevAudioPush;
    public int m_AudioPushIDA = 200010;

    private bool m_bHood;
 

    // Get the group name
    public override string GetGroup(string str)
    {
        // Ignores str and passes the fixed group path.
        return base.GetGroup("关卡2/位移/");
    }

    // Get the stage title in editor
    public override string GetTitle()
    {
        return "转动杆子(缓动)";
    }

    // The command list that can be excuted
    public override System.Collections.Generic.Dictionary<string, int> GetCmds()
    {
        // Lists only the three basic commands; the grab-point commands 100 to 103 are not
        // included.
        System.Collections.Generic.Dictionary<string, int> cmds = new System.Collections.Generic.Dictionary<string, int>();

        cmds.Add("激活", StateActive);
        cmds.Add("取消激活", StateDisactive);
        cmds.Add("打断", StateBreak);
        return cmds;
    }



    protected override void Awake()
    {
        base.Awake();
        m_BevUi = new StageBevUIToggle(true);
    }

    // Excute the command
    public override bool Excute(StageGateTriggerArgs args)
    {
        if (!base.Excute(args))
            return false;

        // Commands 100 to 103 choose a grab point and then act as activation. For example, 102
        // sets m_CurPointIndex to 2, which makes IsCW false. The caller's args object is modified.
        if (args.State >= 100 && args.State <= 103)
        {
            m_CurPointIndex = args.State % 100;
            args.State = StageRotateArmBy.StateActive;
        }
        else if (args.State == StageRotateArmBy.StateActive)
        {
            m_CurPointIndex = -1;
            args.State = StageRotateArmBy.StateActive;
        }

        if (args.State == StageRotateArmBy.StateActive)
        {
            // If the component is already active, nothing more happens, but the grab point set
            // above still applies at the next grab.
            if (m_State != StageRotateArmBy.StateActive)
            {
                // Activation is accepted only from Disactive or from the base states StateEnable and StateDisable.
                // From Hook, Unhook or a rotation state, the call returns false.
                if (m_State != StageRotateArmBy.StateDisactive && m_State != StateDisable && m_State != StateEnable)
                    return false;

                m_State = StageRotateArmBy.StateActive;

                m_BevUi.Show(StageBevUIToggle.ColorType.Default);



                // Resets the grab toggle before grabbing becomes possible.
                m_BevButtonHook.Reset();
                StageExParam.ExParam(OnActive);
            }
        }
        else if (args.State == StageRotateArmBy.StateDisactive)
        {
            if (m_State != StageRotateArmBy.StateDisactive)
            {
                // Deactivation is refused while hooked or turning; the player must let go first.
                if (m_State != StageRotateArmBy.StateUnhook && m_State != StageRotateArmBy.StateActive)
                    return false;

                m_BevUi.Show(StageBevUIToggle.ColorType.None);
                m_State = StageRotateArmBy.StateDisactive;


                StageExParam.ExParam(OnDisactive);
            }
        }
        else if (args.State == StageRotateArmBy.StateBreak)
        {
            if (m_State != StageRotateArmBy.StateBreak)
            {
                // The sound stops first. From StatePositiveDown, for example, To's matching key
                // release gives StatePositiveUp, and the grab release then gives StateUnhook.
                m_BevAudioPush.ChangeBev(StageBevAudioAttach.BevType.Stop);
                // To releases the keys and the lever, so it can be grabbed again after a break.
                To(StageRotateArmBy.StateBreak);
                StageExParam.ExParam(OnBreak);

            }
        }
        return true;
    }


    /// <summary>
    /// Acts only for a break: it releases both keys, then the grab, then resets the grab toggle.
    /// Each call does nothing if the current state does not match.
    /// </summary>
    protected void To(int state)
    {
        if (state == StageRotateArmBy.StateBreak)
        {
            CallButtonUp(m_KeycodePositive);
            CallButtonUp(m_keycodeDispositive);
            CallButtonHook(m_ActCode, false);
            m_BevButtonHook.Reset();
        }
    }

    protected void Update()
    {
        // The grab toggle is polled whenever grabbing or letting go is possible, but not during a
        // turn, so the player cannot let go while a turn key is held.
        if (m_State == StageRotateArmBy.StateActive || m_State == StageRotateArmBy.StateHook || m_State == StageRotateArmBy.StateUnhook || m_State == StageRotateArmBy.StatePositiveUp || m_State == StageRotateArmBy.StateDispositiveUp)
        {
            if (m_BevButtonHook != null)
                m_BevButtonHook.Update();
        }

        // Both branches tick the same two key handlers, so the turn keys are polled in every
        // state. CallButtonDown and CallButtonUp filter by state, so a release during a turn is
        // always seen.
        if (m_State == StageRotateArmBy.StateHook || m_State == StageRotateArmBy.StatePositiveUp || m_State == StageRotateArmBy.StateDispositiveUp)
        {
            if (m_BevButtonPositive != null)
                m_BevButtonPositive.Update();
            if (m_BevButtonDispositive != null)
                m_BevButtonDispositive.Update();
        }
        else
        {
            if (m_BevButtonPositive != null)
                m_BevButtonPositive.Update();
            if (m_BevButtonDispositive != null)
                m_BevButtonDispositive.Update();
        }
        // The mover is ticked while a turn key is held. Its return value triggers nothing; the
        // turn ends only when CallButtonUp sets MoveType.NONE.
        if (m_State == StageRotateArmBy.StatePositiveDown)
        {
            if (m_BevBy != null && !m_BevBy.Update())
            {
            }
        }
        if (m_State == StageRotateArmBy.StateDispositiveDown)
        {
            if (m_BevBy != null && !m_BevBy.Update())
            {
            }
        }
    }
    /// <summary>
    /// Registered with MFSToQTE on grabbing; damage to the player runs Excute's break command.
    /// </summary>
    private void OnHurt(object sender, RoleHurtArgs e)
    {
        Excute(new StageGateTriggerArgs(null, StageRotateArmBy.StateBreak));
    }
    private void CallButtonHook(KeyCode key, bool bo)
    {
        if (bo)
        {
            // Grabbing works from StateActive or StateUnhook. If MFSToQTE fails, nothing changes.
            if (m_State == StageRotateArmBy.StateActive || m_State == StageRotateArmBy.StateUnhook)
            {
                if (StageRoleCtl.MFSToQTE(null, OnHurt, false))
                {
                    m_RoleParent = Player.Instance.GetTrans().parent;
                    Player.Instance.GetTrans().parent = m_TranGnazi;
                    // Uses m_TranPoint when no index was chosen, otherwise m_TranPoints at that
                    // index.
                    if (m_CurPointIndex == -1)
                    {
                        Player.Instance.GetTrans().position = m_TranPoint.position;
                        Player.Instance.GetTrans().rotation = m_TranPoint.rotation;
                    }
                    else
                    {
                        Player.Instance.GetTrans().position = m_TranPoints[m_CurPointIndex].position;
                        Player.Instance.GetTrans().rotation = m_TranPoints[m_CurPointIndex].rotation;
                    }
                    StageRoleCtl.PlayAnim(ACTION_INDEX.AN_PUSH_STAND);

                    m_State = StageRotateArmBy.StateHook;
                    StageExParam.ExParam(OnHook);
                    m_BevUi.Show(StageBevUIToggle.ColorType.None);
                }
            }
        }
        else
        {
            // Letting go ends in StateUnhook rather than StateActive. From there the player can
            // grab again, or Excute can deactivate.
            if (!bo && (m_State == StageRotateArmBy.StateHook || m_State == StageRotateArmBy.StatePositiveUp || m_State == StageRotateArmBy.StateDispositiveUp))
            {
                m_BevUi.Show(StageBevUIToggle.ColorType.Default);
                m_State = StageRotateArmBy.StateUnhook;
                Player.Instance.GetTrans().parent = m_RoleParent;
                StageRoleCtl.QTEToMFS();

                StageExParam.ExParam(OnUnhook);
            }
        }
    }


    private void CallButtonDown(KeyCode code)
    {
        // A press starts a turn only while hooked and not already turning.
        if (m_State == StageRotateArmBy.StateHook || m_State == StageRotateArmBy.StatePositiveUp || m_State == StageRotateArmBy.StateDispositiveUp)
        {
            // At clockwise points (-1, 0, 1) the positive key gives positive rotation; at points 2
            // and 3 the keys swap. The animation follows the key, not the direction: with
            // PushForward, the positive key gives AN_PUSH_FORWARD at point 0 with positive
            // rotation, and also at point 2 but with dispositive rotation.
            if (IsCW() && code == m_KeycodePositive || !IsCW() && code == m_keycodeDispositive)
            {
                if (IsCW())
                {
                    StageRoleCtl.PlayAnim(GetActionIndex(true));
                }
                else
                {
                    StageRoleCtl.PlayAnim(GetActionIndex(false));
                }
                m_State = StageRotateArmBy.StatePositiveDown;
                m_BevBy.ChangeBev(StageBevTranBy.MoveType.Positive);
                m_BevAudioPush.ChangeBev(StageBevAudioAttach.BevType.Play);
                StageExParam.ExParam(OnPositiveDown);
            }
            // Tested independently of the first condition; with distinct key codes only one of the
            // two matches a given key.
            if (IsCW() && code == m_keycodeDispositive || !IsCW() && code == m_KeycodePositive)
            {
                m_State = StageRotateArmBy.StateDispositiveDown;
                if (IsCW())
                {
                    StageRoleCtl.PlayAnim(GetActionIndex(false));
                }
                else
                {
                    StageRoleCtl.PlayAnim(GetActionIndex(true));
                }
                m_BevBy.ChangeBev(StageBevTranBy.MoveType.Dispositive);
                m_BevAudioPush.ChangeBev(StageBevAudioAttach.BevType.Play);
                StageExParam.ExParam(OnDispositiveDown);
            }
        }
    }
    private void CallButtonUp(KeyCode code)
    {
        // Only the key that started the current turn stops it, using the same IsCW mapping; the
        // other key is ignored mid-turn.
        if (m_State == StageRotateArmBy.StatePositiveDown)
        {
            if (IsCW() && code == m_KeycodePositive || !IsCW() && code == m_keycodeDispositive)
            {
                m_State = StageRotateArmBy.StatePositiveUp;
                StageRoleCtl.PlayAnim(ACTION_INDEX.AN_PUSH_STAND);
                // MoveType.NONE stops the mover, and Update no longer ticks it in the Up states.
                m_BevBy.ChangeBev(StageBevTranBy.MoveType.NONE);
                m_BevAudioPush.ChangeBev(StageBevAudioAttach.BevType.Stop);
                StageExParam.ExParam(OnPositiveUp);
            }
        }
        if (m_State == StageRotateArmBy.StateDispositiveDown)
        {
            if (IsCW() && code == m_keycodeDispositive || !IsCW() && code == m_KeycodePositive)
            {
                m_State = StageRotateArmBy.StateDispositiveUp;
                StageRoleCtl.PlayAnim(ACTION_INDEX.AN_PUSH_STAND);
                m_BevBy.ChangeBev(StageBevTranBy.MoveType.NONE);
                m_BevAudioPush.ChangeBev(StageBevAudioAttach.BevType.Stop);
                StageExParam.ExParam(OnDispositiveUp);
            }
        }
    }
    public override void Reset()
    {
        base.Reset();
        m_BevButtonHook = new StageBevButtonToggle(m_ActCode, CallButtonHook, null);
        m_BevButtonPositive = new StageBevButtonUpdown(m_KeycodePositive, CallButtonDown, CallButtonUp);
        m_BevButtonDispositive = new StageBevButtonUpdown(m_keycodeDispositive, CallButtonDown, CallButtonUp);
        // Rotation mover on m_TranGnazi with a zero vector and m_RotSpeed, starting idle.
        m_BevBy = new StageBevTranBy(m_TranGnazi, true, StageBevTranBy.MoveType.NONE, StageBevTranBy.TranType.Rot, Vector3.zero, m_RotSpeed);

        {
            StageBevAudioAttach.tagStageAudio param = new StageBevAudioAttach.tagStageAudio();
            param.m_Loop = true;
            param.m_SoundId = this.m_AudioPushIDA;
            param.m_Target = this.m_TranGnazi.transform;
            m_BevAudioPush = new StageBevAudioAttach(param);
        }
    }
    /// <summary>
    /// Points 2 and 3 count as counter-clockwise; -1, 0 and 1 count as clockwise.
    /// </summary>
    private bool IsCW()
    {
        if (m_CurPointIndex == 2 || m_CurPointIndex == 3)
        {
            return false;
        }
        return true;
    }
    /// <summary>
    /// true returns m_RotAnimation's own animation and false its opposite; for example, PushRight
    /// gives AN_PUSH_RIGHT and AN_PUSH_LEFT.
    /// </summary>
    private ACTION_INDEX GetActionIndex(bool atob)
    {
        if (atob)
        {
            if (m_RotAnimation == RotAnimation.PushBack)
            {
                return ACTION_INDEX.AN_PUSH_BACK;
            }
            if (m_RotAnimation == RotAnimation.PushForward)
            {
                return ACTION_INDEX.AN_PUSH_FORWARD;
            }
            if (m_RotAnimation == RotAnimation.PushLeft)
            {
                return ACTION_INDEX.AN_PUSH_LEFT;
            }
            if (m_RotAnimation == RotAnimation.PushRight)
            {
                return ACTION_INDEX.AN_PUSH_RIGHT;
            }
        }
        else
        {
            if (m_RotAnimation == RotAnimation.PushBack)
            {
                return ACTION_INDEX.AN_PUSH_FORWARD;
            }
            if (m_RotAnimation == RotAnimation.PushForward)
            {
                return ACTION_INDEX.AN_PUSH_BACK;
            }
            if (m_RotAnimation == RotAnimation.PushLeft)
            {
                return ACTION_INDEX.AN_PUSH_RIGHT;
            }
            if (m_RotAnimation == RotAnimation.PushRight)
            {
                return ACTION_INDEX.AN_PUSH_LEFT;
            }
        }
        // Reached only if m_RotAnimation holds a value outside the four listed.
        return ACTION_INDEX.AN_PUSH_STAND;
    }
}
