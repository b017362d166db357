/*
 * Moves the player, and optionally the camera, along a curve of fixed waypoints between an A end
 * and a B end, driven by stage trigger commands. Reset copies each waypoint's world position and
 * rotation into StageBevCurveTran notes, so moving the waypoint objects has no effect until Reset
 * runs again. Excute first rebinds the curves to the current player and main camera. It then calls
 * To, which switches player control between normal MFS mode and QTE mode, sets the curve behaviour
 * and fires the matching trigger list. Update drives the curves only in the two moving states, and
 * when the player curve finishes it lands at that end and gives control back.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 直接绝对位移
/// </summary>
public class StageQTECurveAbsolute : StageState {
    /// <summary>
    /// One waypoint as set up in the inspector; Reset turns it into a StageBevCurveTran.SubNote,
    /// and the note's callback plays m_Action.
    /// </summary>
    [System.Serializable]
    public class PlayerSubNote
    {
        public Transform m_Tran;
        public float m_Time;
        public Transform m_TranCamera;
        public ACTION_INDEX m_Action = ACTION_INDEX.AN_IDLE;
    }

    public enum CameraType
    {
        Relative,
        Curve
    }

    /// <summary>
    /// These are the command codes for Excute and also the values kept in m_State. Codes 0 to 5
    /// match GetCmds; StateBreak is raised only by OnHurt.
    /// </summary>
    public const int StateA = 0;
    public const int StateAtoB = 1;
    public const int StateBtoA = 2;
    public const int StateB = 3;
    public const int StateRevert = 4;
    public const int StateStop = 5;
    public const int StateBreak = 6;

    public CameraType m_CameraType = CameraType.Relative;
    /// <summary>
    /// CameraLookAt uses this as the camera's position, not as an angle. It is a local position
    /// when m_IsLocal is set and a world position otherwise.
    /// </summary>
    public Vector3 m_CameraRelativeAngle = new Vector3(5.0f, 6.0f, 5.0f);
    public PlayerSubNote[] m_PlayerSubNotes;

    StageBevCurveTran m_BevCurvePlayer;
    StageBevCurveTran m_BevCurveCamera;

    public StageGateTriggerArgsCombine[] OnA;
    public StageGateTriggerArgsCombine[] OnAtoB;
    public StageGateTriggerArgsCombine[] OnBtoA;
    public StageGateTriggerArgsCombine[] OnB;
    public StageGateTriggerArgsCombine[] OnRevert;
    public StageGateTriggerArgsCombine[] OnStop;
    public StageGateTriggerArgsCombine[] OnBreak;

    public StageBevCurveTran.TranType m_TranType;
    public bool m_IsLocal = true;
    /// <summary>
    /// When false, a hurt during the move still fires OnBreak but leaves the movement and QTE
    /// control running.
    /// </summary>
    public bool m_CanBeBreak = false;

    public override string GetGroup(string str)
    {
        return base.GetGroup("关卡2/位移/");
    }

    public override string GetTitle()
    {
        return "曲线绝对";
    }
    
    public override Dictionary<string, int> GetCmds()
    {
        Dictionary<string, int> kv = new Dictionary<string, int>();
        kv.Add("到A点", StateA);
        kv.Add("A到B", StateAtoB);
        kv.Add("B到A", StateBtoA);
        kv.Add("到B点", StateB);
        kv.Add("反转移动", StateRevert);
        kv.Add("停止移动", StateStop);
        return kv;
    }
    /// <summary>
    /// Must run before Excute, because ResetTarget and To dereference the curves built here. Every
    /// m_Tran must be set, and in Curve mode every m_TranCamera must be set as well.
    /// </summary>
    public override void Reset()
    {
        base.Reset();
        List<StageBevCurveTran.SubNote> notes = new List<StageBevCurveTran.SubNote>();
        for (int i = 0; i < m_PlayerSubNotes.Length; i++)
        {
            PlayerSubNote psn = m_PlayerSubNotes[i];
            StageBevCurveTran.SubNote note = new StageBevCurveTran.SubNote();
            note.m_TranPos = psn.m_Tran.position;
            note.m_TranRot = psn.m_Tran.eulerAngles;
            note.m_Time = psn.m_Time;
            // The lambda captures the psn declared inside this loop, so each note plays its own
            // waypoint's action. An action equal to the enum's default value is rewritten to
            // AN_IDLE.
            note.m_CallBack = delegate()
            {
                if (psn.m_Action == default(ACTION_INDEX))
                    psn.m_Action = ACTION_INDEX.AN_IDLE;
                StageRoleCtl.PlayAnim(psn.m_Action, WrapMode.Once);
            };
            notes.Add(note);
        }
        // The player may not exist yet during Reset. A null target is allowed here, and
        // ResetTarget replaces it before every command.
        Transform tran = null;
        if (Player.Instance != null)
        {
            tran = Player.Instance.GetTrans();
        }
        // MoveType.NONE means nothing moves until To picks a direction.
        m_BevCurvePlayer = new StageBevCurveTran(tran, m_IsLocal, StageBevCurveTran.MoveType.NONE, m_TranType, notes.ToArray());

        if (m_CameraType == CameraType.Curve)
        {
            List<StageBevCurveTran.SubNote> notesCamera = new List<StageBevCurveTran.SubNote>();
            for (int i = 0; i < m_PlayerSubNotes.Length; i++)
            {
                PlayerSubNote psn = m_PlayerSubNotes[i];
                StageBevCurveTran.SubNote note = new StageBevCurveTran.SubNote();
                // Camera notes store the camera point as an offset from the matching player
                // waypoint. For example, a camera at (0,3,-5) and a waypoint at (0,0,0) give
                // (0,3,-5). They reuse the waypoint's rotation, and the camera curve is always
                // built local with TranType.Both.
                note.m_TranPos = psn.m_TranCamera.position - psn.m_Tran.position; //绝对相对角度
                note.m_TranRot = psn.m_Tran.eulerAngles;
                note.m_Time = psn.m_Time;
                notesCamera.Add(note);
            }
            Transform tc = null;
            if (Camera.main != null)
            {
                tc = Camera.main.transform;
            }               
            m_BevCurveCamera = new StageBevCurveTran(tc, true, StageBevCurveTran.MoveType.NONE, StageBevCurveTran.TranType.Both, notesCamera.ToArray());
        }
    }
    /// <summary>
    /// Rebinds the curves on every command so that a new player or main camera is followed. It
    /// needs Player.Instance, and in Curve mode also Camera.main.
    /// </summary>
    void ResetTarget()
    {
        m_BevCurvePlayer.m_Target = Player.Instance.GetTrans();
        if (m_CameraType == CameraType.Curve)
        {
            m_BevCurveCamera.m_Target = Camera.main.transform;
        }
    }
    /// <summary>
    /// Passed to MFSToQTE so that damage taken during a QTE move becomes the StateBreak command
    /// through Excute.
    /// </summary>
    void OnHurt(System.Object sender, RoleHurtArgs e)
    {
        Excute(new StageGateTriggerArgs(null, StateBreak));
    }
    public override bool Excute(StageGateTriggerArgs args)
    {
        if (!base.Excute(args))
        {
            return false;
        }
        // Rebinding happens before the command is checked, so an unknown code returning false
        // below has still rebound the targets.
        ResetTarget();

        if (args.State == StateA)
        {
            To(StateA);
        }
        else if (args.State == StateAtoB)
        {
            To(StateAtoB);
        }
        else if (args.State == StateBtoA)
        {
            To(StateBtoA);
        }
        else if (args.State == StateB)
        {
            To(StateB);
        }
        else if (args.State == StateRevert)
        {
            To(StateRevert);
        }
        else if (args.State == StateStop)
        {
            To(StateStop);
        }
        else if (args.State == StateBreak)
        {
            To(StateBreak);
        }
        else
        {
            return false;
        }

        return true;
    }
    /// <summary>
    /// The A, B and Stop commands return control to normal MFS mode. The moving commands go ahead
    /// only when MFSToQTE accepts the switch; otherwise state and curves stay unchanged and nothing
    /// fires.
    /// </summary>
    protected void To(int state)
    {
        if (state == StateA)
        {
            StageRoleCtl.QTEToMFS();
            m_State = StateA;
            m_BevCurvePlayer.ChangeBev(StageBevCurveTran.MoveType.A);
            if (m_CameraType == CameraType.Curve)
            {
                m_BevCurveCamera.ChangeBev(StageBevCurveTran.MoveType.A);
            }
            else
            {
                CameraLookAt();
            }

            StageExParam.ExParam(OnA);

        }
        else if (state == StateB)
        {
            StageRoleCtl.QTEToMFS();
            m_State = StateB;
            m_BevCurvePlayer.ChangeBev(StageBevCurveTran.MoveType.B);
            if (m_CameraType == CameraType.Curve)
            {
                m_BevCurveCamera.ChangeBev(StageBevCurveTran.MoveType.B);
            }
            else
            {
                CameraLookAt();
            }

            StageExParam.ExParam(OnB);
        }
        else if (state == StateAtoB || state == StateRevert && (m_State == StateA || m_State == StateBtoA))
        {
            if (StageRoleCtl.MFSToQTE(null, OnHurt))
            {
                m_State = StateAtoB;
                m_BevCurvePlayer.ChangeBev(StageBevCurveTran.MoveType.AtoB);
                if (m_CameraType == CameraType.Curve)
                {
                    m_BevCurveCamera.ChangeBev(StageBevCurveTran.MoveType.AtoB);
                }
                else
                {
                    CameraLookAt();
                }

                StageExParam.ExParam(OnAtoB);
            }
        }
        else if (state == StateBtoA || state == StateRevert && (m_State == StateB || m_State == StateAtoB))
        {
            if (StageRoleCtl.MFSToQTE(null, OnHurt))
            {
                m_State = StateBtoA;
                m_BevCurvePlayer.ChangeBev(StageBevCurveTran.MoveType.BtoA);
                if (m_CameraType == CameraType.Curve)
                {
                    m_BevCurveCamera.ChangeBev(StageBevCurveTran.MoveType.BtoA);
                }
                else
                {
                    CameraLookAt();
                }
                StageExParam.ExParam(OnBtoA);
            }
        }
        else if (state == StateStop)
        {
            StageRoleCtl.QTEToMFS();
            m_State = StateStop;
            m_BevCurvePlayer.ChangeBev(StageBevCurveTran.MoveType.NONE);
            if (m_CameraType == CameraType.Curve)
            {
                m_BevCurveCamera.ChangeBev(StageBevCurveTran.MoveType.NONE);
            }

            StageExParam.ExParam(OnStop);
        }
        else if (state == StateBreak)
        {
            // A repeated break is ignored. Without m_CanBeBreak, OnBreak still fires but m_State
            // is not set, so every later hurt fires OnBreak again.
            if (m_State != StateBreak)
            {
                if (m_CanBeBreak)
                {
                    StageRoleCtl.QTEToMFS();
                    m_State = StateBreak;
                    m_BevCurvePlayer.ChangeBev(StageBevCurveTran.MoveType.NONE);
                    if (m_CameraType == CameraType.Curve)
                    {
                        m_BevCurveCamera.ChangeBev(StageBevCurveTran.MoveType.NONE);
                    }                   
                }
                StageExParam.ExParam(OnBreak);
            }
        }
    }

    /// <summary>
    /// The end of a move is decided by the player curve alone. The camera curve is stepped
    /// alongside it, and its own finish is ignored.
    /// </summary>
    void Update()
    {
        if (m_State == StateAtoB)
        {
            if (m_BevCurvePlayer != null)
            {
                if (!m_BevCurvePlayer.Update())
                {
                    // Reaching B hands control back and fires OnB, just like a direct B command
                    // but without calling ChangeBev.
                    m_State = StateB;//注意此时的状态不应该是暂停
                    StageRoleCtl.QTEToMFS();
                    StageExParam.ExParam(OnB);
                }
            }
            else
            {
                Debug.LogWarning(DU.Warning("NO such obj" ) );
            }
            if (m_CameraType == CameraType.Curve)
            {
                if (m_BevCurveCamera != null)
                {
                    m_BevCurveCamera.Update();
                }
            }
            else if (m_CameraType == CameraType.Relative)
            {
                CameraLookAt();
            }
        }
        else if (m_State == StateBtoA)
        {
            if (m_BevCurvePlayer != null)
            {
                if (!m_BevCurvePlayer.Update())
                {
                    m_State = StateA;//注意此时的状态不应该是暂停
                    StageRoleCtl.QTEToMFS();
                    StageExParam.ExParam(OnA);
                }
            }
            else
            {
                Debug.LogWarning(DU.Warning("NO such obj"));
            }
            if (m_CameraType == CameraType.Curve)
            {
                if (m_BevCurveCamera != null)
                {
                    m_BevCurveCamera.Update();
                }
            }
            else if (m_CameraType == CameraType.Relative)
            {
                CameraLookAt();
            }
        }
    }
    /// <summary>
    /// Places the main camera at m_CameraRelativeAngle, relative to its parent when m_IsLocal is
    /// set. It then turns the camera toward the player, so Player.Instance is needed whenever a
    /// main camera exists.
    /// </summary>
    void CameraLookAt()
    {
        if (Camera.main != null)
        {
            if (m_IsLocal)
            {
                Camera.main.transform.localPosition = m_CameraRelativeAngle;
            }
            else
            {
                Camera.main.transform.position = m_CameraRelativeAngle;
            }       
            Camera.main.transform.LookAt(Player.Instance.GetTrans());
        }
    }
}
