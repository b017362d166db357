/*
 * Drives a lever that the player pulls by holding a key. While the key is held, the player's pull
 * animation and the lever's animation advance together between the A and B end frames, with a
 * progress bar and a looping pull sound; reaching an end plays an endpoint sound and fires a
 * trigger list. Reset builds the animation, UI and input behaviours, the input behaviour calls
 * CallButtonDown and CallButtonUp, and Update ticks whatever the current m_State needs. Releasing
 * early either sends the lever back toward its start or leaves it where it stopped, depending on
 * m_CanBack.
 */
using System.Collections.Generic;

using UnityEngine;

[AddComponentMenu("关卡2/角色控制/拉杆子")]
public class StageQTEPushHolder : StageState
{
    /// <summary>
    /// Selects the button behaviour that Reset creates. Taptap uses m_ButtonDeltaTime; Downup does
    /// not.
    /// </summary>
    public enum InputType
    {
        Taptap,
        Downup,
    }

    /// <summary>
    /// Lever rest end or direction of travel. A and B are the ends; AtoB and BtoA mean the next
    /// press or the current motion heads that way.
    /// </summary>
    public enum MoveType
    {
        A,
        B,
        AtoB,
        BtoA,
    }

    public InputType m_InputType = InputType.Taptap;

    /// <summary>
    /// Fired on matching transitions: OnB and OnA when a pull reaches its end, the Down lists on a
    /// press, the Up lists on a release without return, the Back lists when a return starts and
    /// finishes, and the Reset lists for the reset commands.
    /// </summary>
    public StageGateTriggerArgsCombine[] OnB;
    public StageGateTriggerArgsCombine[] OnA;
    public StageGateTriggerArgsCombine[] OnAtoBDown;
    public StageGateTriggerArgsCombine[] OnAtoBUp;
    public StageGateTriggerArgsCombine[] OnBtoADown;
    public StageGateTriggerArgsCombine[] OnBtoAUp;
    public StageGateTriggerArgsCombine[] OnActive;
    public StageGateTriggerArgsCombine[] OnDisactive;
    public StageGateTriggerArgsCombine[] OnAtoBBack;
    public StageGateTriggerArgsCombine[] OnAtoBBackEnd;
    public StageGateTriggerArgsCombine[] OnBtoABack;
    public StageGateTriggerArgsCombine[] OnBtoABackEnd;
    public StageGateTriggerArgsCombine[] OnResetA;
    public StageGateTriggerArgsCombine[] OnResetB;

    /// <summary>
    /// Active, Disactive, Break, ResetA and ResetB arrive as commands through Excute. The rest are
    /// set by input and Update, although GetCmds exposes none of them.
    /// </summary>
    public const int StateActive = 0;
    public const int StateDisactive = 1;
    public const int StateBreak = 2;
    public const int StateA = 3;
    public const int StateB = 4;
    public const int StateAtoB = 5;
    public const int StateBtoA = 6;
    public const int StateAtoBUp = 7;
    public const int StateBtoAUp = 8;
    public const int StateAtoBBack = 9;
    public const int StateBtoABack = 10;
    public const int StateAtoBBackEnd = 11;
    public const int StateBtoABackEnd = 12;
    public const int StateResetA = 13;
    public const int StateResetB = 14;

    /// <summary>
    /// Lever end frames. GetCurFrame clamps into this range, so with 20 and 30 a lever read at
    /// frame 12 resumes at 20, and one read at 35 resumes at 30.
    /// </summary>
    public int m_HoldAFrame = 20;
    public int m_HoldBFrame = 30;
    /// <summary>
    /// Full pull durations each way. They are passed to both animation behaviours and used by
    /// ResetUI as the bar maximum.
    /// </summary>
    public float m_AtoBTime = 1.0f;
    public float m_BtoATime = 1.0f;
    public KeyCode m_Keycode = KeyCode.F;
    public float m_ButtonDeltaTime = 0.3f;
    public string m_AnimHolderName = "LaGan_01";
    public bool m_CanBack = true;
    public bool m_CanBackStop = false;

    private const int PlayerActionID = 889;

    /// <summary>
    /// The first sound loops while the lever moves; the second plays once when a pull reaches its
    /// end. Both attach to m_TranPoint.
    /// </summary>
    public int m_AudioPushIDA = 200011;
    public int m_AudioEndpointIDA = 200012;

    /// <summary>
    /// Created only in Reset when Player.Instance exists, so input handling and Update rely on
    /// Reset having run.
    /// </summary>
    StageBevAnim m_BevPlayer = null;
    StageBevAnim m_BevHolder = null;
    /// <summary>
    /// Pose the player snaps to on each press, and the anchor for both sounds. Awake dereferences
    /// it, so it must be assigned.
    /// </summary>
    public Transform m_TranPoint = null;
    public Animation m_AnimHolder = null;
    UpdateBevBase m_BevButton = null;
    /// <summary>
    /// Starts at A, so the first press pulls toward B.
    /// </summary>
    MoveType m_MoveType = MoveType.A;
    StageBevUIProgF m_BevUI = null;

    StageBevAudioAttach m_BevAudioPush = null;
    StageBevAudioAttach m_BevAudioEndpoint = null;

    public override string GetGroup(string str)
    {
        return base.GetGroup("关卡2/角色控制/");
    }
    
    public override string GetTitle()
    {
        return "拉杆子";
    }

    public override Dictionary<string, int> GetCmds()
    {
        Dictionary<string, int> cmds = new Dictionary<string, int>();
        return cmds;
    }

    /// <summary>
    /// Builds the two sound behaviours once. Unlike the animation, UI and button behaviours, Reset
    /// does not replace them.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        StageBevAudioAttach.tagStageAudio audio = new StageBevAudioAttach.tagStageAudio ();
        audio.m_Loop = true;
        audio.m_SoundId = m_AudioPushIDA;
        audio.m_Target = this.m_TranPoint.transform;
        m_BevAudioPush = new StageBevAudioAttach (audio);

        StageBevAudioAttach.tagStageAudio audioE = new StageBevAudioAttach.tagStageAudio ();
        audioE.m_Loop = false;
        audioE.m_SoundId = m_AudioEndpointIDA;
        audioE.m_Target = this.m_TranPoint.transform;
        m_BevAudioEndpoint = new StageBevAudioAttach (audioE);
    }

    public override bool Excute(StageGateTriggerArgs args)
    {
        if (base.Excute (args) == false)
            return false;

        if (args.State == StateActive)
        {
            if (m_State != StateActive)
            {
                if (m_State == StateAtoB ||
                    m_State == StateBtoA)
                    return false;

                // A lever that is returning lets activate through only when m_CanBackStop is set;
                // otherwise false is returned and the return continues.
                if ((m_State == StateAtoBBack ||
                    m_State == StateBtoABack) &&
                    m_CanBackStop == false)
                    return false;

                // Rebuilding the behaviours discards any progress. The bar is then sized and
                // filled from the lever's current position in the direction m_MoveType points.
                Reset ();

                m_BevUI.ChangeBev (StageBevUIProgF.BevType.A);      
                ResetUI (IsAtoB());

                m_State = StateActive;

                StageExParam.ExParam (OnActive);
            }
        }
        else if (args.State == StateDisactive)
        {
            if (m_State != StateDisactive && m_State != StateB)
            {
                if (m_State == StateAtoB ||
                    m_State == StateBtoA)
                    return false;

                // During a return, only the bar is hidden and OnDisactive fires. The state is
                // kept, so Update can still finish the return and reach the BackEnd state.
                if (m_State != StateAtoBBack && m_State != StateBtoABack)
                    m_State = StateDisactive;

                m_BevUI.ChangeBev (StageBevUIProgF.BevType.None);

                StageExParam.ExParam(OnDisactive);
            }
        }
        else if (args.State == StateBreak)
        {
            // Stops the pull sound and simulates a key release through To, so a break follows the
            // same path as letting go.
            m_BevAudioPush.ChangeBev (StageBevAudioAttach.BevType.Stop);
            To(StateBreak);
        }
        else if (args.State == StateResetA)
        {
            // Resets are refused while the lever moves or returns. Otherwise the lever jumps
            // straight to the end frame and the state is set to rest there.
            if (m_State == StateAtoB ||
                m_State == StateBtoA ||
                m_State == StateAtoBBack ||
                m_State == StateBtoABack)
                return false;
            
            StageBevAnim.SetFrame (m_AnimHolder, m_AnimHolderName, m_HoldAFrame);
            m_State = StateA;
            StageExParam.ExParam (OnResetA);
        }
        else if (args.State == StateResetB)
        {
            if (m_State == StateAtoB ||
                m_State == StateBtoA ||
                m_State == StateAtoBBack ||
                m_State == StateBtoABack)
                return false;

            StageBevAnim.SetFrame (m_AnimHolder, m_AnimHolderName, m_HoldBFrame);
            m_State = StateB;
            StageExParam.ExParam (OnResetB);
        }

        return true;
    }

    /// <summary>
    /// True when the next pull heads toward B.
    /// </summary>
    bool IsAtoB()
    {
        return m_MoveType == MoveType.AtoB || m_MoveType == MoveType.A;
    }

    protected void To(int state)
    {
        if (state == StateBreak)
        {
            CallButtonUp (m_Keycode);
        }
    }

    protected void Update()
    {
        // The button is polled in these states, but CallButtonDown ignores presses in StateA and
        // StateB. After a finished pull, an activate is therefore needed before the lever can be
        // pulled again.
        if (m_State == StateActive ||
            m_State == StateA ||
            m_State == StateB ||
            m_State == StateAtoB || 
            m_State == StateAtoBUp || 
            m_State == StateAtoBBackEnd || 
            m_State == StateBtoA || 
            m_State == StateBtoAUp || 
            m_State == StateBtoABackEnd)
        {
            if (m_BevButton != null)
                m_BevButton.Update ();
        }     

        if (m_State == StateAtoB)
        {
            m_BevUI.Update();

            if (m_BevPlayer != null)
            {
                // False means the pull reached B. Control returns to normal movement at normal
                // animation speed, the loop sound gives way to the endpoint sound, and OnB fires.
                if (m_BevPlayer.Update() == false)
                {
                    m_MoveType = MoveType.B;

                    m_BevUI.ChangeBev(StageBevUIProgF.BevType.None);

                    m_State = StateB;
                    // MoveInPoint froze the player animation at speed zero, so the speed is
                    // restored before control is handed back.
                    StageRoleCtl.GetModAnim().SetCurSpeed (1.0f);
                    StageRoleCtl.QTEToMFS();

                    m_BevAudioPush.ChangeBev (StageBevAudioAttach.BevType.Stop);
                    m_BevAudioEndpoint.ChangeBev (StageBevAudioAttach.BevType.Play);

                    StageExParam.ExParam (OnB);
                }
            }

            // Completion is judged from the player animation only; the lever is simply ticked in
            // the same frame.
            if (m_BevHolder != null)
                m_BevHolder.Update ();
        }
        else if (m_State == StateBtoA)
        {
            m_BevUI.Update();

            if (m_BevPlayer != null)
            {
                if (m_BevPlayer.Update() == false)
                {
                    m_MoveType = MoveType.A;

                    m_BevUI.ChangeBev(StageBevUIProgF.BevType.None);

                    m_State = StateA;
                    StageRoleCtl.GetModAnim().SetCurSpeed (1.0f);
                    StageRoleCtl.QTEToMFS();

                    m_BevAudioPush.ChangeBev (StageBevAudioAttach.BevType.Stop);
                    m_BevAudioEndpoint.ChangeBev (StageBevAudioAttach.BevType.Play);

                    StageExParam.ExParam (OnA);
                }
            }

            if (m_BevHolder != null)
                m_BevHolder.Update ();
        }
        else if (m_State == StateAtoBBack && m_BevHolder != null)
        {
            m_BevUI.Update();

            // The return finished: the lever is back at its start, the next pull heads the same
            // way as before, and the bar is refilled for that direction.
            if (m_BevHolder.Update() == false)
            {
                m_MoveType = MoveType.A;

                m_BevUI.ChangeBev (StageBevUIProgF.BevType.None);
                ResetUI (true);

                m_State = StateAtoBBackEnd;

                StageExParam.ExParam(OnAtoBBackEnd);
            }
        }
        else if (m_State == StateBtoABack && m_BevHolder != null)
        {
            m_BevUI.Update();

            if (m_BevHolder.Update() == false)
            {
                m_MoveType = MoveType.B;

                m_BevUI.ChangeBev (StageBevUIProgF.BevType.None);
                ResetUI (false);

                m_State = StateBtoABackEnd;

                StageExParam.ExParam(OnBtoABackEnd);
            }
        }
    }  

    /// <summary>
    /// Sets the bar maximum to the pull time for the given direction and its fill from the lever's
    /// progress in that direction, as reported by m_BevHolder.
    /// </summary>
    void ResetUI(bool atob)
    {
        m_BevUI.ResetMaxValue (atob == true ? m_AtoBTime : m_BtoATime);
        m_BevUI.SetPercent (m_BevHolder.GetCurPercent (atob));
    }

    /// <summary>
    /// A press is accepted only after activation, a release, or a finished return. It continues in
    /// the current direction, and MoveInPoint starts both animations from the lever's clamped
    /// current frame rather than from the end.
    /// </summary>
    void CallButtonDown(KeyCode code)
    {
        if (code == m_Keycode)
        {
            if (m_State == StateActive || m_State == StateAtoBUp || m_State == StateAtoBBackEnd || m_State == StateBtoAUp || m_State == StateBtoABackEnd)
            {
                if (m_MoveType == MoveType.AtoB || m_MoveType == MoveType.A)
                {
                    m_MoveType = MoveType.AtoB;

                    // Snaps the player to the lever and lines up both animations before the
                    // behaviours start moving them.
                    MoveInPoint();

                    m_State = StateAtoB;                  

                    // Both behaviours switch together so the player and the lever animate in step.
                    m_BevPlayer.ChangeBev(StageBevAnim.MoveType.AtoB);
                    m_BevHolder.ChangeBev(StageBevAnim.MoveType.AtoB);

                    if (m_State == StateAtoBBackEnd)
                        ResetUI (true);

                    m_BevUI.ChangeBev (StageBevUIProgF.BevType.AtoB);

                    m_BevAudioPush.ChangeBev (StageBevAudioAttach.BevType.Play);

                    StageExParam.ExParam(OnAtoBDown);
                }
                else if (m_MoveType == MoveType.B || m_MoveType == MoveType.BtoA)
                {
                    m_MoveType = MoveType.BtoA;

                    MoveInPoint();

                    m_State = StateBtoA;

                    m_BevPlayer.ChangeBev(StageBevAnim.MoveType.BtoA);
                    m_BevHolder.ChangeBev(StageBevAnim.MoveType.BtoA);

                    if (m_State == StateBtoABackEnd)
                        ResetUI (false);

                    m_BevUI.ChangeBev (StageBevUIProgF.BevType.BtoA);

                    m_BevAudioPush.ChangeBev (StageBevAudioAttach.BevType.Play);

                    StageExParam.ExParam (OnBtoADown);
                }
            }
        }
    }

    /// <summary>
    /// With m_CanBack, the lever runs back toward its start while only it animates. Without it, the
    /// state becomes an Up state, which Update does not animate, so the lever stays put until the
    /// next press continues the pull.
    /// </summary>
    void CallButtonUp(KeyCode code)
    {
        if (code == m_Keycode)
        {
            if (m_State == StateAtoB)
            {
                if (m_CanBack == true)
                {                  
                    MoveOutPoint();

                    // The lever now runs toward A, so the bar is rebuilt for the B-to-A time.
                    // m_MoveType stays BtoA only until Update sees the return finish and sets it
                    // back to A.
                    m_BevHolder.ChangeBev (StageBevAnim.MoveType.BtoA);
                    ResetUI (false);                   

                    m_BevUI.ChangeBev (StageBevUIProgF.BevType.BtoA);

                    m_MoveType = MoveType.BtoA;
                    m_State = StateAtoBBack;
                    StageRoleCtl.QTEToMFS();

                    m_BevAudioPush.ChangeBev (StageBevAudioAttach.BevType.Stop);

                    StageExParam.ExParam(OnAtoBBack);
                }
                else
                {
                    MoveOutPoint();

                    m_State = StateAtoBUp;

                    m_BevAudioPush.ChangeBev (StageBevAudioAttach.BevType.Stop);

                    StageExParam.ExParam(OnAtoBUp);
                }
            }
            else if (m_State == StateBtoA)
            {
                if (m_CanBack == true)
                {
                    MoveOutPoint();

                    m_BevHolder.ChangeBev (StageBevAnim.MoveType.AtoB);
                    ResetUI (true);                  

                    m_BevUI.ChangeBev (StageBevUIProgF.BevType.AtoB);

                    m_MoveType = MoveType.AtoB;
                    m_State = StateBtoABack;
                    StageRoleCtl.QTEToMFS();

                    m_BevAudioPush.ChangeBev (StageBevAudioAttach.BevType.Stop);

                    StageExParam.ExParam(OnBtoABack);
                }
                else
                {
                    MoveOutPoint();

                    m_State = StateBtoAUp;

                    m_BevAudioPush.ChangeBev (StageBevAudioAttach.BevType.Stop);

                    StageExParam.ExParam(OnBtoAUp);
                }
            }
        }
    }

    /// <summary>
    /// Registered on each press, so a hit while pulling becomes a break and therefore a forced
    /// release.
    /// </summary>
    private void OnHurt(object sender, RoleHurtArgs e)
    {
        Excute (new StageGateTriggerArgs (null, StateBreak));
    }

    void MoveInPoint()
    {
        if (StageRoleCtl.MFSToQTE (null, OnHurt) == true)
        {
            Player.Instance.GetTrans().position = m_TranPoint.position;
            Player.Instance.GetTrans().rotation = m_TranPoint.rotation;

            // The pull animation is clamped and frozen at speed zero, so StageBevAnim drives its
            // frames directly. Player and lever both start at the same clamped frame.
            StageRoleCtl.PlayAnim ((ACTION_INDEX)PlayerActionID, WrapMode.ClampForever);
            StageRoleCtl.GetModAnim ().SetCurSpeed (0.0f);

            StageBevAnim.SetFrame (StageRoleCtl.GetAnim(), StageRoleCtl.GetPlayerAniName (PlayerActionID), GetCurFrame());
            StageBevAnim.SetFrame (m_AnimHolder, m_AnimHolderName, GetCurFrame());
        }
    }

    void MoveOutPoint()
    {
        StageRoleCtl.GetModAnim().SetCurSpeed (1.0f);
        StageRoleCtl.QTEToMFS();
    }

    /// <summary>
    /// Reads the lever's current frame and clamps it between the A and B end frames.
    /// </summary>
    int GetCurFrame()
    {
        int frame = StageBevAnim.GetFrame (m_AnimHolder, m_AnimHolderName);

        if (frame < m_HoldAFrame)
            return m_HoldAFrame;
        if (frame > m_HoldBFrame)
            return m_HoldBFrame;

        return frame;
    }

    /// <summary>
    /// Always rebuilds the bar. The animation and button behaviours are rebuilt only when
    /// Player.Instance exists; otherwise the previous ones stay.
    /// </summary>
    public override void Reset()
    {
        base.Reset();

        m_BevUI = new StageBevUIProgF (true, m_AtoBTime);

        if (Player.Instance != null)
        {
            m_BevPlayer = new StageBevAnim (StageRoleCtl.GetAnim(), StageRoleCtl.GetPlayerAniName (PlayerActionID), m_AtoBTime, m_BtoATime, m_HoldAFrame, m_HoldBFrame);
            m_BevHolder = new StageBevAnim(m_AnimHolder, m_AnimHolderName, m_AtoBTime, m_BtoATime, m_HoldAFrame, m_HoldBFrame);

            // Both button behaviours receive CallButtonDown and CallButtonUp as callbacks and are
            // ticked from Update.
            if (m_InputType == InputType.Taptap)
            {
                m_BevButton = new StageBevButtonTaptap(m_Keycode, m_ButtonDeltaTime, CallButtonDown, CallButtonUp);
            }
            else
            {
                m_BevButton = new StageBevButtonUpdown(m_Keycode, CallButtonDown, CallButtonUp);
            }
        }
    }
}
