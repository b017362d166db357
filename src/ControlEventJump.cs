/*
 * Describes a JUMP command in one of two forms. One form is keyed to a Y rotation and a scene
 * object name; the other is keyed to start and end points with a jump time and a height. Each
 * constructor fills only its own fields and leaves the rest at their defaults, so a reader must
 * know which form an event was built with.
 */
using System;
using UnityEngine;

/// <summary>
/// 描述跳跃
/// </summary>

public class ControlEventJump : ControlEventBase {
    private float m_fRotateY;
    private string m_strSceneObjName;
    private bool m_bP2P;
    private Vector3 m_vecStart, m_vecEnd;
    private float m_fJumpTime, m_fJumpHeight;

    public ControlEventJump(Boolean Forced, float RotateY, string objName)
        : base(Forced) {
        m_iInputId = CONTROL_INPUT.JUMP;
        m_bForced = Forced;
        m_fRotateY = RotateY;
        m_strSceneObjName = objName;
    }

    /// <summary>
    /// Point-to-point form: RotateY stays 0 and SceneObjName stays null, while Start, End, JumpTime
    /// and JumpHeight carry the data.
    /// </summary>
    public ControlEventJump(Boolean Forced, Vector3 start, Vector3 end, float jumpTime, float jumpHeidht)
        : base(Forced) {
        m_iInputId = CONTROL_INPUT.JUMP;
        m_bP2P = true;
        m_vecStart = start;
        m_vecEnd = end;
        m_fJumpHeight = jumpHeidht;
        m_fJumpTime = jumpTime;
    }

    public float RotateY {
        get { return m_fRotateY; }
    }

    public string SceneObjName {
        get { return m_strSceneObjName; }
    }

    public bool P2P {
        get { return m_bP2P; }
    }

    public Vector3 Start {
        get { return m_vecStart; }
    }

    public Vector3 End {
        get { return m_vecEnd; }
    }

    public float JumpTime {
        get { return m_fJumpTime; }
    }

    public float JumpHeight {
        get { return m_fJumpHeight; }
    }
}
