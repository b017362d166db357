/*
 * Lets the player grab a lever arm and rotate it between two set rotations, A and B, by holding a
 * push key. Excute handles activation, deactivation, break and direct A/B commands; Reset builds
 * the key, rotation and audio behaviours that Update polls each frame according to the state. The
 * hook key grabs or lets go, parenting the player to the arm. Push keys rotate it toward B or back
 * toward A, and releasing early either springs the arm back with the player detached or leaves it
 * held. Reset must run before Excute or Update use these behaviours.
 */
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("关卡2/位移/转动杆子(两点之间)")]
public class StageRotateArmTwoPoint : StageState
{
	/// <summary>
	/// Animation for A-to-B pushes; GetActionIndex plays the opposite one for B to A.
	/// </summary>
	public enum AtoBAnimation
	{
		PushForward,
		PushBack,
		PushLeft,
		PushRight,
		
	}
	
	/// <summary>
	/// States 0 to 2 are the external commands; Excute also takes 100 to 103 as activation at grab
	/// point 0 to 3.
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
    public const int StateUnhook = 10;

    public const int StateAtoBBackEnd = 11;
    public const int StateBtoABackEnd = 12;
    public const int StateAtoBBackStop = 13;
    public const int StateBtoABackStop = 14;

    /// <summary>
    /// Drives the held push between the two rotations; m_BevBack drives the spring back after an
    /// early release.
    /// </summary>
    private StageBevTranTwoPoint m_BevTwoPoint = null;
    private StageBevTranTwoPoint m_BevBack = null; 
    public Transform m_TranPoint;
    /// <summary>
    /// Player's parent saved when hooking and restored on letting go, on reaching an end, or when
    /// the arm springs back.
    /// </summary>
    private Transform m_RoleParent;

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
    public StageGateTriggerArgsCombine[] OnAtoBBack;
    public StageGateTriggerArgsCombine[] OnAtoBBackEnd;
    public StageGateTriggerArgsCombine[] OnBtoABack;
    public StageGateTriggerArgsCombine[] OnBtoABackEnd;
	public AtoBAnimation m_AtoBAnimation;

    public Transform m_TranGnazi;
    public Transform[] m_TranPoints = new Transform[4];
    public KeyCode m_ActCode = KeyCode.F;
    public KeyCode m_KeycodeAtoB = KeyCode.W;
    public KeyCode m_KeycodeBtoA = KeyCode.S;

    /// <summary>
    /// Index into m_TranPoints; -1 means grab at m_TranPoint.
    /// </summary>
    private int m_CurPointIndex = -1;

    /// <summary>
    /// When true, releasing a push key mid-move detaches the player and rotates the arm back; when
    /// false the player stays hooked and the arm stops, as Update steps m_BevTwoPoint only while
    /// pushing.
    /// </summary>
    public bool m_CanBack = true;
    public Vector3 m_RotA;
    public Vector3 m_RotB;
    public float m_VarRot = 3.0f;
    public float m_RotateTime = 3.0f;
    public float m_RotateBackTime = 3.0f;
    public float m_AtoBBackTime = 3.0f;
    public float m_BtoABackTime = 3.0f;

    private StageBevButtonUpdown m_BevButtonAtoB;
    private StageBevButtonUpdown m_BevButtonBtoA;
    private StageBevButtonToggle m_BevButtonHook;
    private StageBevUIToggle m_BevUi;
    private StageBevAudioAttach m_BevAudioPush;
    private StageBevAudioAttach m_BevAudioEndpoint;
    public int m_AudioPushIDA = 200010;
    public int m_AudioEndpointIDA = 200012;

    public override string GetGroup(string str)
    {
        return base.GetGroup("关卡2/位移/");
    }

    public override string GetTitle()
    {
        return "转动杆子(两点之间)";
    }

    public override Dictionary<string, int> GetCmds()
    {
        Dictionary<string, int> cmds = new Dictionary<string, int>();
        cmds.Add("激活", StateActive);
        cmds.Add("取消激活", StateDisactive);
        cmds.Add("打断", StateBreak);
        return cmds;
    }

    /// <summary>
    /// The UI toggle is made once here; Reset rebuilds the other behaviours.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        m_BevUi = new StageBevUIToggle(true);
    }


    public override bool Excute(StageGateTriggerArgs args)
    {
        if (!base.Excute(args))
            return false;

        // 100 to 103 pick a grab point and become activation, so 102 gives index 2. args.State is
        // rewritten, so the caller's object ends up holding StateActive.
        if (args.State >= 100 && args.State <= 103)
        {
            m_CurPointIndex = args.State % 100;
            args.State = StateActive;
        }
        else if (args.State == StateActive)
        {
            m_CurPointIndex = -1;
            args.State = StateActive;
        }

        // Activation is refused while hooked, pushing or springing back, so it cannot cut off a
        // running grab.
        if (args.State == StateActive && m_State != StateActive)
        {
            if (m_State == StateAtoB || m_State == StateBtoA || m_State == StateHook)
                return false;
            else if (m_State == StateAtoBBack || m_State == StateBtoABack)
                return false;
            else
                m_State = StateActive;
            m_BevUi.Show(StageBevUIToggle.ColorType.Default);
            m_BevButtonHook.Reset();
            StageExParam.ExParam(OnActive);
        }
        else if (args.State == StateDisactive && m_State != StateDisactive)
        {
            // During a spring back the state is kept so Update can finish it, yet the prompt is
            // still hidden and OnDisactive still fires.
            if (m_State == StateAtoB || m_State == StateBtoA || m_State == StateHook)
                return false;
            else if (m_State != StateAtoBBack && m_State != StateBtoABack)
                m_State = StateDisactive;
            m_BevUi.Show(StageBevUIToggle.ColorType.None);
            StageExParam.ExParam(OnDisactive);
        }
        else if (args.State == StateBreak)
        {
            m_BevAudioPush.ChangeBev(StageBevAudioAttach.BevType.Stop);
            To(StateBreak);
        }
        else if (args.State == StateB)
        {
            // A and B set the state and fire events without moving the arm.
            m_State = StateB;
            StageExParam.ExParam(OnB);
        }
        else if (args.State == StateA)
        {
            m_State = StateA;
            StageExParam.ExParam(OnA);
        }

        return true;
    }

    /// <summary>
    /// Only Break is handled. Releasing both push keys first ends any push, into a spring back or
    /// into StateHook depending on m_CanBack; the unhook then acts only if the player is left in
    /// StateHook. The toggle reset makes the next hook key press a grab.
    /// </summary>
    protected void To(int state)
    {

        if (state == StateBreak)
        {
            CallButtonUp(m_KeycodeAtoB);
            CallButtonUp(m_KeycodeBtoA);
            CallButtonHook(m_ActCode, false);
            m_BevButtonHook.Reset();
        }

    }

    protected void Update()
    {
        // The hook key is read while the player can grab or is holding, including during a spring
        // back.
        if (m_State == StateActive || m_State == StateHook || m_State == StateAtoBBack || m_State == StateBtoABack)
        {
            if (m_BevButtonHook != null)
                m_BevButtonHook.Update();
        }

        // Push keys are read only while hooked or pushing.
        if (m_State == StateHook || m_State == StateAtoB || m_State == StateBtoA)
        {
            if (m_BevButtonAtoB != null)
                m_BevButtonAtoB.Update();
            if (m_BevButtonBtoA != null)
                m_BevButtonBtoA.Update();
        }

        // The push reached its end: the player is detached, control leaves the QTE, the loop sound
        // gives way to the end sound and OnB fires.
        if (m_State == StateAtoB && m_BevTwoPoint != null && !m_BevTwoPoint.Update())
        {
            m_State = StateB;
            Player.Instance.GetTrans().parent = m_RoleParent;
            StageRoleCtl.QTEToMFS();
            m_BevAudioPush.ChangeBev(StageBevAudioAttach.BevType.Stop);
            m_BevAudioEndpoint.ChangeBev(StageBevAudioAttach.BevType.Play);
            StageExParam.ExParam(OnB);
        }

        if (m_State == StateBtoA && m_BevTwoPoint != null && !m_BevTwoPoint.Update())
        {
            m_State = StateA;
            Player.Instance.GetTrans().parent = m_RoleParent;
            StageRoleCtl.QTEToMFS();
            m_BevAudioPush.ChangeBev(StageBevAudioAttach.BevType.Stop);
            m_BevAudioEndpoint.ChangeBev(StageBevAudioAttach.BevType.Play);
            StageExParam.ExParam(OnA);
        }

        // A spring back after an A-to-B push returns the state to A, and one after a B-to-A push
        // returns it to B.
        if (m_State == StateAtoBBack && m_BevBack != null && !m_BevBack.Update())
        {
            m_State = StateA;
            StageExParam.ExParam(OnAtoBBackEnd);
        }
        if (m_State == StateBtoABack && m_BevBack != null && !m_BevBack.Update())
        {
            m_State = StateB;
            StageExParam.ExParam(OnBtoABackEnd);
        }
		
    }

    /// <summary>
    /// Acts only while hooked. With IsCW true the A-to-B key pushes toward B and the B-to-A key
    /// toward A; at grab points 2 and 3 the keys swap. A push toward B is skipped when UpdateType
    /// already reports B, and a push toward A when it reports A.
    /// </summary>
    void CallButtonDown(KeyCode code)
    {
        if (m_State == StateHook)
        {
            if (m_BevTwoPoint.UpdateType() != StageBevTranTwoPoint.MoveType.B)
            {
                bool cango = false;
                if (IsCW() && code == m_KeycodeAtoB)
                {
                    cango = true;
                    StageRoleCtl.PlayAnim(GetActionIndex(true));
                }
                else if (!IsCW() && code == m_KeycodeBtoA)
                {
                    cango = true;
                    StageRoleCtl.PlayAnim(GetActionIndex(false));
                }
                if (cango)
                {
                    m_State = StateAtoB;
                    m_BevTwoPoint.ChangeBev(StageBevTranTwoPoint.MoveType.AtoB);
                    m_BevAudioPush.ChangeBev(StageBevAudioAttach.BevType.Play);
                    StageExParam.ExParam(OnAtoBDown);
                }
            }
            if (m_BevTwoPoint.UpdateType() != StageBevTranTwoPoint.MoveType.A)
            {
                bool cango = false;
                if (IsCW() && code == m_KeycodeBtoA)
                {
                    cango = true;
                    StageRoleCtl.PlayAnim(GetActionIndex(false));
                }
                else if (!IsCW() && code == m_KeycodeAtoB)
                {
                    cango = true;
                    StageRoleCtl.PlayAnim(GetActionIndex(true));
                }
                if (cango)
                {
                    m_State = StateBtoA;
                    m_BevTwoPoint.ChangeBev(StageBevTranTwoPoint.MoveType.BtoA);
                    m_BevAudioPush.ChangeBev(StageBevAudioAttach.BevType.Play);
                    StageExParam.ExParam(OnBtoADown);
                }
            }
        }
    }

    void CallButtonUp(KeyCode code)
    {
        if (m_State == StateAtoB)
        {
            if ((IsCW() && code == m_KeycodeAtoB) || (!IsCW() && code == m_KeycodeBtoA))
            {
                // The back behaviour runs B to A to undo an A-to-B push, and the player is
                // detached first so it is no longer parented to the arm.
                if (m_CanBack)
                {
                    Player.Instance.GetTrans().parent = m_RoleParent;
                    StageRoleCtl.QTEToMFS();
                    m_BevBack.ChangeBev(StageBevTranTwoPoint.MoveType.BtoA);
                    m_State = StateAtoBBack;
                    // The player let go here, so the next hook key press grabs again.
                    m_BevButtonHook.Reset();
                    m_BevAudioPush.ChangeBev(StageBevAudioAttach.BevType.Stop);
                    StageExParam.ExParam(OnAtoBBack);
                }
                else
                {
                    // Without spring back the player stays hooked at the arm's current rotation
                    // and can push again.
                    m_State = StateHook;
                    StageRoleCtl.PlayAnim(ACTION_INDEX.AN_PUSH_STAND);
                    m_BevAudioPush.ChangeBev(StageBevAudioAttach.BevType.Stop);
                    StageExParam.ExParam(OnAtoBUp);
                }

            }
        }
        else if (m_State == StateBtoA)
        {
            if ((IsCW() && code == m_KeycodeBtoA) || (!IsCW() && code == m_KeycodeAtoB))
            {
                if (m_CanBack)
                {
                    Player.Instance.GetTrans().parent = m_RoleParent;
                    StageRoleCtl.QTEToMFS();
                    m_BevBack.ChangeBev(StageBevTranTwoPoint.MoveType.AtoB);
                    m_State = StateBtoABack;
                    m_BevButtonHook.Reset();
                    m_BevAudioPush.ChangeBev(StageBevAudioAttach.BevType.Stop);
                    StageExParam.ExParam(OnBtoABack);
                }
                else
                {
                    m_State = StateHook;
                    StageRoleCtl.PlayAnim(ACTION_INDEX.AN_PUSH_STAND);
                    m_BevAudioPush.ChangeBev(StageBevAudioAttach.BevType.Stop);
                    StageExParam.ExParam(OnBtoAUp);
                }
            }
        }
    }

    /// <summary>
    /// A hurt while grabbing breaks the hold through the normal command path.
    /// </summary>
    void OnHurt(object sender, RoleHurtArgs e)
    {
        Excute(new StageGateTriggerArgs(null, StateBreak));
    }

    void CallButtonHook(KeyCode key, bool bo)
    {
        // Grabbing needs MFSToQTE to succeed; on failure the toggle is reset so the next press
        // tries again. Grabbing during a spring back ends it, since Update steps m_BevBack only in
        // the back states.
        if (bo && (m_State == StateActive || m_State == StateAtoBBack || m_State == StateBtoABack))
        {
            if (StageRoleCtl.MFSToQTE(null, new RoleHurtEventHandler(OnHurt), false))
            {
                m_RoleParent = Player.Instance.GetTrans().parent;
                Player.Instance.GetTrans().parent = m_TranGnazi;
                // The player is parented to the arm first, then placed at the chosen grab point.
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
                m_State = StateHook;
                StageExParam.ExParam(OnHook);
                m_BevUi.Show(StageBevUIToggle.ColorType.None);
            }
            else
            {
                m_BevButtonHook.Reset();
            }
        }
        else if (!bo && m_State == StateHook)
        {
            // Letting go shows the prompt again and hands control back.
            m_BevUi.Show(StageBevUIToggle.ColorType.Default);
            m_State = StateActive;
            Player.Instance.GetTrans().parent = m_RoleParent;
            StageRoleCtl.QTEToMFS();
            StageExParam.ExParam(OnUnhook);
        }
    }

    public override void Reset()
    {
        base.Reset();
        // The back behaviour takes the two back times in the opposite order to the push
        // behaviour's times.
        m_BevTwoPoint = new StageBevTranTwoPoint(m_TranGnazi, true, StageBevTranTwoPoint.MoveType.NONE, StageBevTranTwoPoint.TranType.Rot, m_RotateTime, m_RotateBackTime, Vector3.zero, m_RotA, Vector3.zero, m_RotB, m_VarRot);
        m_BevBack = new StageBevTranTwoPoint(m_TranGnazi, true, StageBevTranTwoPoint.MoveType.NONE, StageBevTranTwoPoint.TranType.Rot, m_BtoABackTime, m_AtoBBackTime, Vector3.zero, m_RotA, Vector3.zero, m_RotB, m_VarRot);
        // Key behaviours are rebuilt on every Reset, so any state the previous ones held is
        // dropped.
        m_BevButtonAtoB = new StageBevButtonUpdown(m_KeycodeAtoB, CallButtonDown, CallButtonUp);
        m_BevButtonBtoA = new StageBevButtonUpdown(m_KeycodeBtoA, CallButtonDown, CallButtonUp);
        m_BevButtonHook = new StageBevButtonToggle(m_ActCode, CallButtonHook, null);
        // The push sound loops and is stopped explicitly, while the end sound plays once; both are
        // attached to the arm.
        StageBevAudioAttach.tagStageAudio info = new StageBevAudioAttach.tagStageAudio();
        info.m_Loop = true;
        info.m_SoundId = m_AudioPushIDA;
        info.m_Target = m_TranGnazi.transform;
        m_BevAudioPush = new StageBevAudioAttach(info);
        StageBevAudioAttach.tagStageAudio info2 = new StageBevAudioAttach.tagStageAudio();
        info2.m_Loop = false;
        info2.m_SoundId = m_AudioEndpointIDA;
        info2.m_Target = m_TranGnazi.transform;
        m_BevAudioEndpoint = new StageBevAudioAttach(info2);
    }


    /// <summary>
    /// Index 3 gives false, so there the B-to-A key pushes toward B; -1, 0 and 1 give true.
    /// </summary>
    bool IsCW()
    {
        if (m_CurPointIndex == 2 || m_CurPointIndex == 3)
        return false;
        return true;
    }
	
	/// <summary>
	/// For A to B this returns the configured push animation, and for B to A its opposite, so
	/// PushLeft gives AN_PUSH_LEFT one way and AN_PUSH_RIGHT the other. Anything unmatched falls
	/// back to AN_PUSH_STAND.
	/// </summary>
	ACTION_INDEX GetActionIndex(bool atob)
	{
		if(atob)
		{
			if(m_AtoBAnimation == AtoBAnimation.PushBack)
			{
				return ACTION_INDEX.AN_PUSH_BACK;
			}else
			if(m_AtoBAnimation == AtoBAnimation.PushForward)
			{
				return ACTION_INDEX.AN_PUSH_FORWARD;
			}else
			if(m_AtoBAnimation == AtoBAnimation.PushLeft)
			{
				return ACTION_INDEX.AN_PUSH_LEFT;
			}else
			if(m_AtoBAnimation == AtoBAnimation.PushRight)
			{
				return ACTION_INDEX.AN_PUSH_RIGHT;
			}
			return ACTION_INDEX.AN_PUSH_STAND;
				
		}else
		{
			if(m_AtoBAnimation == AtoBAnimation.PushBack)
			{
				return ACTION_INDEX.AN_PUSH_FORWARD;
			}else
			if(m_AtoBAnimation == AtoBAnimation.PushForward)
			{
				return ACTION_INDEX.AN_PUSH_BACK;
			}else
			if(m_AtoBAnimation == AtoBAnimation.PushLeft)
			{
				return ACTION_INDEX.AN_PUSH_RIGHT;
			}else
			if(m_AtoBAnimation == AtoBAnimation.PushRight)
			{
				return ACTION_INDEX.AN_PUSH_LEFT;
			}
			return ACTION_INDEX.AN_PUSH_STAND;
				
		}
	} 
}
