/*
 * Moves the player along a spline of nodes under m_Root, optionally carrying the camera along a
 * parallel spline built from each node's first child. A forward command puts the player in QTE
 * control, lowers it by half its controller height, then builds and starts fresh interpolators for
 * player and camera. Update steps them each frame until the player's interpolator reports the end;
 * then control, height and camera are restored and OnB fires. Stop and a hurt-triggered Break undo
 * the same changes early, while A, B, BtoA and a revert from B or AtoB change nothing.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[AddComponentMenu("关卡2/角色控制/曲线绝对")]
public class StageQTESplineAbsolute : StageState 
{
    [Serializable]
    public class PlayerSubNote
    {
        public Transform m_Tran;
        public ACTION_INDEX m_Action = ACTION_INDEX.AN_IDLE;
        public float m_Time;
        public Transform m_TranCamera;
    }

    public enum CameraType
    {
        None,
        Relative,
        Curve,
    }

    /// <summary>
    /// StateBreak is not offered in GetCmds; OnHurt reaches it through Excute.
    /// </summary>
    public const int StateA = 0;
    public const int StateAtoB = 1;
    public const int StateBtoA = 2;
    public const int StateB = 3;
    public const int StateRevert = 4;
    public const int StateStop = 5;
    public const int StateBreak = 6;

    public CameraType m_CameraType;
    /// <summary>
    /// Used only when m_CameraType is not Curve: the camera's local position becomes this value
    /// minus (0, 0, 12), so the default gives (5, 6, -7).
    /// </summary>
    public Vector3 m_CameraRelativeAngle = new Vector3(5, 6, 5);
    public bool m_IsLocal = true;
    private StageBevSplineInerpolator m_BevSplinePlayer;
    private StageBevSplineInerpolator m_BevSplineCamera;

    public StageGateTriggerArgsCombine[] OnA;
    public StageGateTriggerArgsCombine[] OnAtoB;
    public StageGateTriggerArgsCombine[] OnBtoA;
    public StageGateTriggerArgsCombine[] OnB;
    public StageGateTriggerArgsCombine[] OnRevert;
    public StageGateTriggerArgsCombine[] OnStop;
    public StageGateTriggerArgsCombine[] OnBreak;

    public Transform m_Root;
    public float m_Duration;
    public eOrientationMode m_PlayerMode;
    private Transform[] m_PlayerTrans;
    private Transform[] m_CameraTrans;


    public bool m_CanBeBreak; //跳跃,刺中,钩子,都会中断,将角色还原成MFS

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
        Dictionary<string, int> dic = new Dictionary<string, int>();
        dic.Add("到A点", StateA);
        dic.Add("A到B", StateAtoB);
        dic.Add("B到A", StateBtoA);
        dic.Add("到B点", StateB);
        dic.Add("反转移动", StateRevert);
        dic.Add("停止移动", StateStop);

        return dic;
    }

    /// <summary>
    /// Each player node's camera node is the first transform found below it; if any node has none,
    /// m_CameraTrans keeps its previous value.
    /// </summary>
    public override void Reset()
    {
        base.Reset();

        m_PlayerTrans = SplineController.GetTransforms(m_Root);

        List<Transform> list = new List<Transform>();

        foreach (Transform sub in m_PlayerTrans)
        {
            // GetComponentsInChildren includes the node itself, so the node is skipped and the
            // loop stops at the first descendant.
            foreach (Transform tran in sub.GetComponentsInChildren<Transform>())
            {
                if (tran != sub)
                {
                    list.Add(tran);
                    break;
                }
            }
        }

        if (list.Count < m_PlayerTrans.Length)
        {
            return;
        }

        m_CameraTrans = list.ToArray();
    }

    /// <summary>
    /// Builds new interpolators from the current player and main-camera transforms over m_Duration;
    /// without a player, both stay null.
    /// </summary>
    void ResetBev()
    {
        m_BevSplinePlayer = null;
        m_BevSplineCamera = null;

        if (Player.Instance == null)
        {
            return;
        }

        m_BevSplinePlayer = new StageBevSplineInerpolator(
            Player.Instance.GetTrans(),
           m_PlayerMode, StageBevSplineInerpolator.MoveType.NONE, m_PlayerTrans, m_Duration, m_Duration);

        m_BevSplineCamera = new StageBevSplineInerpolator(
            Camera.main.transform,
            eOrientationMode.NODE, StageBevSplineInerpolator.MoveType.NONE, m_CameraTrans, m_Duration, m_Duration);
    }

    /// <summary>
    /// Maps each known state to To and returns true even when To ignores it; unknown states return
    /// false.
    /// </summary>
    public override bool Excute(StageGateTriggerArgs args)
    {
        if (!base.Excute(args))
        {
            return false;
        }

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
    /// Registered as the player's before-hurt handler when the move starts, so damage during the
    /// move requests a Break.
    /// </summary>
    private void OnHurt(object sender, RoleHurtArgs e)
    {
        Excute(new StageGateTriggerArgs(null, StateBreak));
    }

    protected void To(int state)
    {
        if (state == StateA)
        {
            return;
        }
        else if ((state == StateAtoB) || ((state == StateRevert) && (m_State == StateA || m_State == StateBtoA)))
        {
            // Restarting while already moving first raises the player back, so the half-height
            // drop does not stack. With height 2, a restart would otherwise leave the player 2
            // units low instead of 1.
            if (m_State == StateAtoB)
            {
                ResetPlayerStart();
            }
            m_State = StateAtoB;
            // Switches control to a blank QTE without forcing it and hooks OnHurt for damage.
            StageRoleCtl.MFSToQTE(null, OnHurt, false); 

            MovePlayerStart();
            
            if (m_CameraType == CameraType.Curve)
            {
                MoveCameraStart();
            }    

            ResetBev();

            m_BevSplinePlayer.ChangeBev(StageBevSplineInerpolator.MoveType.AtoB);
            if (m_CameraType == CameraType.Curve)
            {
                m_BevSplineCamera.ChangeBev(StageBevSplineInerpolator.MoveType.AtoB);
            }
            else
            {
                // Without a Curve camera, this component places the camera once at the relative
                // offset and aims it at the player; it does not move the camera again during the
                // move.
                CameraLookAt();
            }
            
            StageExParam.ExParam(OnAtoB);
        }
        else if ((state == StateBtoA) || ((state == StateRevert) && (m_State == StateB || m_State == StateAtoB)))
        {
            return;
        }
        else if (state == StateB)
        {
            return;
        }
        else if (state == StateStop)
        {
            // Stop skips the interpolators if no forward move has run since the component loaded.
            bool wasMoving = (m_State == StateAtoB);
            m_State = StateStop;
            StageRoleCtl.QTEToMFS();
            // Raising only after a forward move pairs it with the lowering done when that move
            // began.
            if (wasMoving)
            {
                ResetPlayerStart();
            }

            if (m_BevSplinePlayer != null)
            {
                m_BevSplinePlayer.ChangeBev(StageBevSplineInerpolator.MoveType.NONE);
            }
            if (m_CameraType == CameraType.Curve && m_BevSplineCamera != null)
            {
                m_BevSplineCamera.ChangeBev(StageBevSplineInerpolator.MoveType.NONE);
            }
            // The camera is reset and unlocked whatever the camera type.
            ResetCameraStart();

            StageExParam.ExParam(OnStop);

        }
        else if (state == StateBreak)
        {
            // A repeated Break is ignored. OnBreak fires on the first one even when m_CanBeBreak
            // is false and the move continues.
            if (m_State != StateBreak)
            {
                if (m_CanBeBreak)
                {
                    m_State = StateBreak;
                    StageRoleCtl.QTEToMFS();
                    ResetPlayerStart();

                    m_BevSplinePlayer.ChangeBev(StageBevSplineInerpolator.MoveType.NONE);
                    if (m_CameraType == CameraType.Curve)
                    {
                        m_BevSplineCamera.ChangeBev(StageBevSplineInerpolator.MoveType.NONE);
                    }
                    ResetCameraStart();
                }

                StageExParam.ExParam(OnBreak);
            }

        }
        else
        {
            return;
        }
    }

    void Update()
    {
        if (m_State == StateAtoB)
        {
            if (m_BevSplinePlayer != null)
            {
                // Update returning false marks the end of the spline, and the player is handed
                // back to normal control at B.
                if (!m_BevSplinePlayer.Update())
                {
                    m_State = StateB;
                    StageRoleCtl.QTEToMFS();
                    ResetPlayerStart();

                    ResetCameraStart();

                    Player.Instance.m_cModCamera.isLockCamera = false;
                    StageExParam.ExParam(OnB);
                    return;
                }
            }
            else
            {
                Debug.LogWarning(DU.Warning("NO such obj"));
            }

            // The camera interpolator is stepped only on frames where the player is still moving.
            if (m_CameraType == CameraType.Curve)
            {
                if (m_BevSplineCamera != null)
                {
                    m_BevSplineCamera.Update();
                }
            }
        }
    }

    void CameraLookAt()
    {
        if (Camera.main != null)
        {
            Camera.main.transform.localPosition = m_CameraRelativeAngle - new Vector3(0, 0, 12);
            Camera.main.transform.LookAt(Player.Instance.GetTrans());
        }
    }

    /// <summary>
    /// Lowers the player by half its controller height and turns it to the first node's rotation; a
    /// height of 1.8 moves it down 0.9.
    /// </summary>
    void MovePlayerStart()
    {
        Vector3 playerPos = Player.Instance.GetTrans().position;

        playerPos.y -= Player.Instance.roleGameObject.RoleController.height * 0.5f;
        Player.Instance.GetTrans().position = playerPos;
        Player.Instance.GetTrans().eulerAngles = m_PlayerTrans[0].eulerAngles;
    }

    /// <summary>
    /// Undoes the lowering done by MovePlayerStart; rotation is left as it is.
    /// </summary>
    void ResetPlayerStart()
    {
        Vector3 playerPos = Player.Instance.GetTrans().position;

        playerPos.y += Player.Instance.roleGameObject.RoleController.height * 0.5f;

        Player.Instance.GetTrans().position = playerPos;
    }

    /// <summary>
    /// Locks the camera module and keeps the camera-to-player offset the spline nodes have: player
    /// position plus first camera node minus first player node.
    /// </summary>
    void MoveCameraStart()
    {
        Player.Instance.m_cModCamera.isLockCamera = true;

        Camera.main.transform.position = Player.Instance.GetTrans().position + m_CameraTrans[0].position - m_PlayerTrans[0].position;
        Camera.main.transform.eulerAngles = m_CameraTrans[0].eulerAngles;
    }

    /// <summary>
    /// Zeroes the camera's local pose under its parent and unlocks the camera module.
    /// </summary>
    void ResetCameraStart()
    {
        Camera.main.transform.localPosition = Vector3.zero;
        Camera.main.transform.localEulerAngles = Vector3.zero;
        Player.Instance.m_cModCamera.isLockCamera = false;
    } 
}
