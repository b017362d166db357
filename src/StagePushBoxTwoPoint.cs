/*
 * Lets the player grab a box and push it back and forth between two fixed positions. It is driven
 * by trigger commands, by key input polled every frame, and by an integer state in m_State. Excute
 * switches the component between active and inactive, and Update polls the grab toggle while it is
 * active. Grabbing parents the player to the box and enters the hook state, from which the A-to-B
 * and B-to-A keys start m_BevTwoPoint moving the box. A finished push releases the player and
 * fires the endpoint triggers; a key released mid-push either slides the box back with m_BevBack
 * or leaves the player hooked. Reset must run before Excute or the key callbacks, which use the
 * handlers, movers and sounds it builds without null checks.
 */
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("关卡2/位移/推箱子(两点之间)")]
public class StagePushBoxTwoPoint : StageState
{
    /// <summary>
    /// Trigger lists passed to StageExParam.ExParam on the matching transition. OnA and OnB fire
    /// when a push reaches its end and also when Excute receives StateA or StateB directly.
    /// </summary>
    public StageGateTriggerArgsCombine[] OnB;
    public StageGateTriggerArgsCombine[] OnA;
    public StageGateTriggerArgsCombine[] OnAtoBDown;
    public StageGateTriggerArgsCombine[] OnAtoBUp;
    public StageGateTriggerArgsCombine[] OnBtoADown;
    public StageGateTriggerArgsCombine[] OnBtoAUp;
    public StageGateTriggerArgsCombine[] OnHook;
    public StageGateTriggerArgsCombine[] OnUnhook;
    public StageGateTriggerArgsCombine[] OnActive;
    public StageGateTriggerArgsCombine[] OnDisactive;

    /// <summary>
    /// Fired when a released key starts the box sliding back (OnAtoBBack, OnBtoABack) and when that
    /// slide ends (the End lists). These fire only while m_CanBack is true.
    /// </summary>
    public StageGateTriggerArgsCombine[] OnAtoBBack;
    public StageGateTriggerArgsCombine[] OnAtoBBackEnd;
    public StageGateTriggerArgsCombine[] OnBtoABack;
    public StageGateTriggerArgsCombine[] OnBtoABackEnd;
    /// <summary>
    /// States 0 to 2 are the commands listed by GetCmds; the rest are set internally. Excute also
    /// accepts StateA and StateB to force an endpoint state.
    /// </summary>
    public const int StateActive = 0;
    public const int StateDisactive = 1;
    public const int StateBreak = 2;
    public const int StateA = 3;
    public const int StateB = 4;
    public const int StateAtoB = 5;
    public const int StateBtoA = 6;
    public const int StateAtoBBack = 7;
    public const int StateBtoABack = 8;
    public const int StateHook = 9;
    public const int StateAtoBBackEnd = 10;
    public const int StateBtoABackEnd = 11;

    /// <summary>
    /// Selects the push animation for the A-to-B direction; GetActionIndex plays the opposite one
    /// for B-to-A.
    /// </summary>
    public enum AtoBAnimation
    {
        PushForward,
        PushBack,
        PushLeft,
        PushRight
    }

    /// <summary>
    /// m_BevTwoPoint carries the box during a push, and m_BevBack carries it during the slide back
    /// after an early key release. Both move m_TranXiangzi between m_PosA and m_PosB, and Reset
    /// rebuilds both.
    /// </summary>
    private StageBevTranTwoPoint m_BevTwoPoint;
    private StageBevTranTwoPoint m_BevBack;
    /// <summary>
    /// Where the player is snapped, in position and rotation, on grabbing the box.
    /// </summary>
    public Transform m_TranPoint;
    public AtoBAnimation m_AtoBAnimation = AtoBAnimation.PushForward;


    /// <summary>
    /// The box transform. The player is parented to it while hooked, so the player moves along with
    /// the box.
    /// </summary>
    public Transform m_TranXiangzi;
    public Vector3 m_PosA;
    public Vector3 m_PosB;

    /// <summary>
    /// Durations passed to the movers: m_XiangziTime and m_XiangziBackTime go to m_BevTwoPoint, and
    /// m_BtoABackTime then m_AtoBBackTime, in that order, go to m_BevBack.
    /// </summary>
    public float m_XiangziTime = 3f;
    public float m_XiangziBackTime = 3f;
    public float m_AtoBBackTime = 3f;
    public float m_BtoABackTime = 3f;




    /// <summary>
    /// Key handlers rebuilt by Reset. Both push keys share CallButtonDown and CallButtonUp, which
    /// tell them apart by key code; if the two codes were equal, only the A-to-B branches would
    /// ever run.
    /// </summary>
    private StageBevButtonUpdown m_BevButtonAtoB;
    private StageBevButtonUpdown m_BevButtonBtoA;
    private StageBevButtonToggle m_BevButtonHook;


	public KeyCode m_ActCode = KeyCode.F;
	public KeyCode m_KeycodeAtoB = KeyCode.W;
	public KeyCode m_KeycodeBtoA = KeyCode.S;
    /// <summary>
    /// The player's parent before grabbing. It is saved on hook and restored on every release path.
    /// </summary>
    private Transform m_RoleParent;

    /// <summary>
    /// Grab prompt: shown in the default colour while the box can be grabbed, hidden while hooked
    /// or deactivated.
    /// </summary>
    private StageBevUIToggle m_BevUi;

    /// <summary>
    /// When true, releasing a push key mid-way slides the box back. When false, the box stops where
    /// it is, because m_BevTwoPoint is ticked only in the push states, and the player stays hooked.
    /// </summary>
    public bool m_CanBack = true;

    public float m_VarRot = 3f;






    /// <summary>
    /// Looping push sound and one-shot endpoint sound, both attached to the box; the two IDs below
    /// are passed as their sound ids.
    /// </summary>
    private StageBevAudioAttach m_BevAudioPush;
    private StageBevAudioAttach m_BevAudioEndpoint;

    public int m_AudioPushIDA = 200002;
    public int m_AudioEndpointIDA = 200004; 
 

    // Get the group name
    public override string GetGroup(string str)
    {
        // Ignores str and always passes the fixed group path to the base class.
        return base.GetGroup("关卡2/位移/");
    }

    // Get the stage title in editor
    public override string GetTitle()
    {
        return "推箱子(两点之间)";
    }

    // The command list that can be excuted
    public override System.Collections.Generic.Dictionary<string, int> GetCmds()
    {
        // Builds a new dictionary on each call, mapping display names to the three commands that
        // can be issued.
        System.Collections.Generic.Dictionary<string, int> cmds = new System.Collections.Generic.Dictionary<string, int>();

        cmds.Add("激活", StateActive);
        cmds.Add("取消激活", StateDisactive);
        cmds.Add("打断", StateBreak);

        return cmds;
    }



    protected override void  Awake()
    {
	    base.Awake();
        // Built once here; Reset does not rebuild it.
        m_BevUi = new StageBevUIToggle(true);
    }

    // Excute the command
    public override bool Excute(StageGateTriggerArgs args)
    {
        // The base class can reject the command first, and its refusal is passed on as false.
        if (!base.Excute(args))
            return false;

        if (args.State == StagePushBoxTwoPoint.StateActive)
        {
            if (m_State != StagePushBoxTwoPoint.StateActive)
            {
                // Activation is refused while the player is hooked, a push is running or the box
                // is sliding back. From any other state, including A and B after a push, it makes
                // grabbing possible again.
                if (m_State == StagePushBoxTwoPoint.StateAtoB || m_State == StagePushBoxTwoPoint.StateBtoA || m_State == StagePushBoxTwoPoint.StateHook)
                    return false;
                if (m_State == StagePushBoxTwoPoint.StateAtoBBack || m_State == StagePushBoxTwoPoint.StateBtoABack)
                {
                    return false;
                }
                m_State = StagePushBoxTwoPoint.StateActive;

                m_BevUi.Show(StageBevUIToggle.ColorType.Default);



                // Resets the grab toggle before grabbing becomes possible again.
                m_BevButtonHook.Reset();
                StageExParam.ExParam(OnActive);
            }
        }
        else if (args.State == StagePushBoxTwoPoint.StateDisactive)
        {
            if (m_State != StagePushBoxTwoPoint.StateDisactive)
            {
                if (m_State == StagePushBoxTwoPoint.StateAtoB || m_State == StagePushBoxTwoPoint.StateBtoA || m_State == StagePushBoxTwoPoint.StateHook)
                    return false;
                // During a slide back the state is kept, so Update still finishes the slide and
                // lands in A or B. The prompt is hidden and OnDisactive fires either way.
                if (m_State != StagePushBoxTwoPoint.StateAtoBBack && m_State != StagePushBoxTwoPoint.StateBtoABack)
                    m_State = StagePushBoxTwoPoint.StateDisactive;

                m_BevUi.Show(StageBevUIToggle.ColorType.None);

 

                StageExParam.ExParam(OnDisactive);
            }
        }
        else if (args.State == StagePushBoxTwoPoint.StateBreak)
        {
            if (args.State != StagePushBoxTwoPoint.StateDisactive)
            {
                m_BevAudioPush.ChangeBev(StageBevAudioAttach.BevType.Stop);
                // m_State is not set to StateBreak here; To leaves it wherever the releases lead.
                // Mid A-to-B with m_CanBack it ends in StateAtoBBack; without m_CanBack it goes to
                // Hook and then to StateActive.
                To(StagePushBoxTwoPoint.StateBreak);
            }
        }
        else if(args.State == StagePushBoxTwoPoint.StateB)
        {
            // Forces the endpoint state without moving the box or touching the player.
            m_State = StagePushBoxTwoPoint.StateB;
            StageExParam.ExParam(OnB);
        }
        else if(args.State == StagePushBoxTwoPoint.StateA)
        {
            m_State = StagePushBoxTwoPoint.StateA;
            StageExParam.ExParam(OnA);
        }
        return true;
    }


    /// <summary>
    /// Acts only for a break. It simulates releasing both push keys and then the grab key, so each
    /// release restores the player's parent and control as a real key release would. It then resets
    /// the toggle.
    /// </summary>
    protected void To(int state)
    {
        if (state == StagePushBoxTwoPoint.StateBreak)
        {
            CallButtonUp(m_KeycodeAtoB);
            CallButtonUp(m_KeycodeBtoA);
            CallButtonHook(m_ActCode, false);
            m_BevButtonHook.Reset();
        }
    }

    protected void Update()
    {
        // The grab toggle is polled only while the box can be grabbed or is held, so the grab key
        // is ignored in A, in B and during a push.
        if (m_State == StagePushBoxTwoPoint.StateActive || m_State == StagePushBoxTwoPoint.StateHook)
        {
            if (m_BevButtonHook != null)
                m_BevButtonHook.Update();
        }

        // Each push key is polled while hooked and during its own push, so its release is still
        // seen while the box moves.
        if (m_State == StagePushBoxTwoPoint.StateHook || m_State == StagePushBoxTwoPoint.StateAtoB)
        {
            if (m_BevButtonAtoB != null)
                m_BevButtonAtoB.Update();
        }

        if (m_State == StagePushBoxTwoPoint.StateHook || m_State == StagePushBoxTwoPoint.StateBtoA)
        {
            if (m_BevButtonBtoA != null)
                m_BevButtonBtoA.Update();
        }

        if (m_State == StagePushBoxTwoPoint.StateAtoB)
        {
            // When the mover's Update returns false, the push counts as finished. The player is
            // detached, control returns through QTEToMFS, the push loop stops, the endpoint sound
            // plays and OnB fires.
            if (m_BevTwoPoint != null && !m_BevTwoPoint.Update())
            {
                m_State = StagePushBoxTwoPoint.StateB;
                Player.Instance.GetTrans().parent = m_RoleParent;
                StageRoleCtl.QTEToMFS();
                m_BevAudioPush.ChangeBev(StageBevAudioAttach.BevType.Stop);
                m_BevAudioEndpoint.ChangeBev(StageBevAudioAttach.BevType.Play);
                StageExParam.ExParam(OnB);
            }
        }
        if (m_State == StagePushBoxTwoPoint.StateBtoA)
        {
            // Mirror of the A-to-B completion, ending in StateA.
            if (m_BevTwoPoint != null && !m_BevTwoPoint.Update())
            {
                m_State = StagePushBoxTwoPoint.StateA;
                Player.Instance.GetTrans().parent = m_RoleParent;
                StageRoleCtl.QTEToMFS();
                m_BevAudioPush.ChangeBev(StageBevAudioAttach.BevType.Stop);
                m_BevAudioEndpoint.ChangeBev(StageBevAudioAttach.BevType.Play);
                StageExParam.ExParam(OnA);
            }
        }

        // A slide back after an A-to-B release ends in StateA, the side it started from. The
        // player was already detached when the slide began.
        if (m_State == StagePushBoxTwoPoint.StateAtoBBack)
        {
            if (m_BevBack != null && !m_BevBack.Update())
            {
                m_State = StagePushBoxTwoPoint.StateA;
                StageExParam.ExParam(OnAtoBBackEnd);
            }
        }
        // A slide back after a B-to-A release ends in StateB.
        if (m_State == StagePushBoxTwoPoint.StateBtoABack)
        {
            if (m_BevBack != null && !m_BevBack.Update())
            {
                m_State = StagePushBoxTwoPoint.StateB;
                StageExParam.ExParam(OnBtoABackEnd);
            }
        }
    }

    private void CallButtonDown(KeyCode code)
    {
        if (code == m_KeycodeAtoB)
        {
            // A push toward B starts only from StateHook, and not while m_BevTwoPoint.UpdateType
            // reports MoveType.B.
            if (m_State == StagePushBoxTwoPoint.StateHook && m_BevTwoPoint.UpdateType() != StageBevTranTwoPoint.MoveType.B)
            {
                StageRoleCtl.PlayAnim(GetActionIndex(true));
                m_State = StagePushBoxTwoPoint.StateAtoB;
                m_BevTwoPoint.ChangeBev(StageBevTranTwoPoint.MoveType.AtoB);
                m_BevAudioPush.ChangeBev(StageBevAudioAttach.BevType.Play);
                StageExParam.ExParam(OnAtoBDown);
            }
        }
        else if (code == m_KeycodeBtoA)
        {
            // A push toward A is refused while UpdateType reports MoveType.A.
            if (m_State == StagePushBoxTwoPoint.StateHook && m_BevTwoPoint.UpdateType() != StageBevTranTwoPoint.MoveType.A)
            {
                StageRoleCtl.PlayAnim(GetActionIndex(false));
                m_State = StagePushBoxTwoPoint.StateBtoA;
                m_BevTwoPoint.ChangeBev(StageBevTranTwoPoint.MoveType.BtoA);
                m_BevAudioPush.ChangeBev(StageBevAudioAttach.BevType.Play);
                StageExParam.ExParam(OnBtoADown);
            }
        }
    }
    private void CallButtonUp(KeyCode code)
    {
        if (code == m_KeycodeAtoB)
        {
            // Only a release during the matching push has an effect; releases in other states,
            // including those sent by To, do nothing.
            if (m_State == StagePushBoxTwoPoint.StateAtoB)
            {
                if (m_CanBack)
                {
                    // The player is detached before the slide, so only the box moves back.
                    // m_BevBack is started in the opposite direction, BtoA.
                    Player.Instance.GetTrans().parent = m_RoleParent;
                    m_BevBack.ChangeBev(StageBevTranTwoPoint.MoveType.BtoA);
                    m_State = StagePushBoxTwoPoint.StateAtoBBack;
                    StageRoleCtl.QTEToMFS();

                    m_BevAudioPush.ChangeBev(StageBevAudioAttach.BevType.Stop);
                    StageExParam.ExParam(OnAtoBBack);
                }
                else
                {
                    // Without m_CanBack the push pauses in StateHook. Pressing a push key again
                    // calls ChangeBev from there.
                    m_State = StagePushBoxTwoPoint.StateHook;
                    StageRoleCtl.PlayAnim(ACTION_INDEX.AN_PUSH_STAND);

                    m_BevAudioPush.ChangeBev(StageBevAudioAttach.BevType.Stop);
                    StageExParam.ExParam(OnAtoBUp);
                }
            }
        }
        else if (code == m_KeycodeBtoA)
        {
            if (m_State == StagePushBoxTwoPoint.StateBtoA)
            {
                if (m_CanBack)
                {
                    Player.Instance.GetTrans().parent = m_RoleParent;
                    // A B-to-A release slides the box back with m_BevBack started AtoB.
                    m_BevBack.ChangeBev(StageBevTranTwoPoint.MoveType.AtoB);
                    m_State = StagePushBoxTwoPoint.StateBtoABack;
                    StageRoleCtl.QTEToMFS();

                    m_BevAudioPush.ChangeBev(StageBevAudioAttach.BevType.Stop);
                    StageExParam.ExParam(OnBtoABack);
                }
                else
                {
                    m_State = StagePushBoxTwoPoint.StateHook;
                    StageRoleCtl.PlayAnim(ACTION_INDEX.AN_PUSH_STAND);

                    m_BevAudioPush.ChangeBev(StageBevAudioAttach.BevType.Stop);
                    StageExParam.ExParam(OnBtoAUp);
                }
            }
        }
    }
    /// <summary>
    /// Registered with MFSToQTE on grabbing; damage to the player runs Excute's break command.
    /// </summary>
    private void OnHurt(object sender, RoleHurtArgs e)
    {
        Excute(new StageGateTriggerArgs(null, StagePushBoxTwoPoint.StateBreak));
    }
    private void CallButtonHook(KeyCode key, bool bo)
    {
        if (bo)
        {
            // Grabbing is allowed while active or while the box slides back. Grabbing during a
            // slide switches to StateHook, so Update stops ticking m_BevBack and the slide halts.
            if (m_State == StagePushBoxTwoPoint.StateActive || m_State == StagePushBoxTwoPoint.StateAtoBBack || m_State == StagePushBoxTwoPoint.StateBtoABack)
            {
                // MFSToQTE must succeed before the player is moved; it receives OnHurt as the hurt
                // callback.
                if (StageRoleCtl.MFSToQTE(null, OnHurt, false))
                {
                    // The parent is saved first; then the player is attached to the box and
                    // snapped to m_TranPoint.
                    m_RoleParent = Player.Instance.GetTrans().parent;
                    Player.Instance.GetTrans().parent = m_TranXiangzi;
                    Player.Instance.GetTrans().position = m_TranPoint.position;
                    Player.Instance.GetTrans().rotation = m_TranPoint.rotation;
                    StageRoleCtl.PlayAnim(ACTION_INDEX.AN_PUSH_STAND);

                    m_State = StagePushBoxTwoPoint.StateHook;
                    StageExParam.ExParam(OnHook);
                    m_BevUi.Show(StageBevUIToggle.ColorType.None);
                }
                else
                {
                    // On failure the toggle is reset, so it does not stay on while the player is
                    // not attached.
                    m_BevButtonHook.Reset();
                }
            }
        }
        else
        {
            // Letting go is handled only while hooked and not pushing; during a push the toggle is
            // not polled.
            if (!bo && m_State == StagePushBoxTwoPoint.StateHook)
            {
                m_BevUi.Show(StageBevUIToggle.ColorType.Default);
                m_State = StagePushBoxTwoPoint.StateActive;
                Player.Instance.GetTrans().parent = m_RoleParent;
                StageRoleCtl.QTEToMFS();

                StageExParam.ExParam(OnUnhook);
            }
        }
    }


    public override void Reset()
    {
        base.Reset();
        // Both movers drive the same box between m_PosA and m_PosB with zero rotation at each end;
        // they differ only in the durations passed.
        m_BevTwoPoint = new StageBevTranTwoPoint(m_TranXiangzi, true, StageBevTranTwoPoint.MoveType.NONE, StageBevTranTwoPoint.TranType.Pos, m_XiangziTime, m_XiangziBackTime, m_PosA, Vector3.zero, m_PosB, Vector3.zero, m_VarRot);
        m_BevBack = new StageBevTranTwoPoint(m_TranXiangzi, true, StageBevTranTwoPoint.MoveType.NONE, StageBevTranTwoPoint.TranType.Pos, m_BtoABackTime, m_AtoBBackTime, m_PosA, Vector3.zero, m_PosB, Vector3.zero, m_VarRot);
        // Every handler is replaced, so Reset discards any key state in progress.
        m_BevButtonAtoB = new StageBevButtonUpdown(m_KeycodeAtoB, CallButtonDown, CallButtonUp);
        m_BevButtonBtoA = new StageBevButtonUpdown(m_KeycodeBtoA, CallButtonDown, CallButtonUp);
        m_BevButtonHook = new StageBevButtonToggle(m_ActCode, CallButtonHook, null);

        {
            // The push sound loops until it is stopped; the endpoint sound plays once.
            StageBevAudioAttach.tagStageAudio param = new StageBevAudioAttach.tagStageAudio();
            param.m_Loop = true;
            param.m_SoundId = this.m_AudioPushIDA;
            param.m_Target = this.m_TranXiangzi.transform;
            m_BevAudioPush = new StageBevAudioAttach(param);
        }
        {
            StageBevAudioAttach.tagStageAudio param = new StageBevAudioAttach.tagStageAudio();
            param.m_Loop = false;
            param.m_SoundId = this.m_AudioEndpointIDA;
            param.m_Target = this.m_TranXiangzi.transform;
            m_BevAudioEndpoint = new StageBevAudioAttach(param);
        }
    }
    /// <summary>
    /// Maps m_AtoBAnimation to a push animation, and toward A returns the opposite direction. For
    /// example, PushLeft gives AN_PUSH_LEFT toward B and AN_PUSH_RIGHT toward A.
    /// </summary>
    private ACTION_INDEX GetActionIndex(bool atob)
    {
        if (atob)
        {
            if (m_AtoBAnimation == AtoBAnimation.PushBack)
            {
                return ACTION_INDEX.AN_PUSH_BACK;
            }
            if (m_AtoBAnimation == AtoBAnimation.PushForward)
            {
                return ACTION_INDEX.AN_PUSH_FORWARD;
            }
            if (m_AtoBAnimation == AtoBAnimation.PushLeft)
            {
                return ACTION_INDEX.AN_PUSH_LEFT;
            }
            if (m_AtoBAnimation == AtoBAnimation.PushRight)
            {
                return ACTION_INDEX.AN_PUSH_RIGHT;
            }
        }
        else
        {
            if (m_AtoBAnimation == AtoBAnimation.PushBack)
            {
                return ACTION_INDEX.AN_PUSH_FORWARD;
            }
            if (m_AtoBAnimation == AtoBAnimation.PushForward)
            {
                return ACTION_INDEX.AN_PUSH_BACK;
            }
            if (m_AtoBAnimation == AtoBAnimation.PushLeft)
            {
                return ACTION_INDEX.AN_PUSH_RIGHT;
            }
            if (m_AtoBAnimation == AtoBAnimation.PushRight)
            {
                return ACTION_INDEX.AN_PUSH_LEFT;
            }
        }
        // Reached only if m_AtoBAnimation holds a value outside the four listed.
        return ACTION_INDEX.AN_PUSH_STAND;
    }
}
