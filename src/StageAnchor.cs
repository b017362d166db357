/*
 * Pins the player to m_Parent. A take-on command reparents the player's transform under m_Parent
 * and records its local position and rotation there. Every Update then writes those values back,
 * so the player moves rigidly with m_Parent. A take-off command restores the parent saved at
 * take-on and stops the pinning.
 */
using UnityEngine;

[AddComponentMenu("关卡2/角色控制/固定角色")]
public class StageAnchor : StageState
{
    public new const int StateDisactive = 0;
    public const int StateTakeOn = 1;
    public const int StateTakeOff = 2;

    public Transform m_Parent;
    public StageGateTriggerArgsCombine[] OnTakeOn;
    public StageGateTriggerArgsCombine[] OnTakeOff;
    Vector3 m_TakePos;
    Vector3 m_TakeRot;
    private Transform m_TakeParent;

    public override bool Excute(StageGateTriggerArgs args)
    {
        if (!base.Excute(args))
        {
            return false;
        }

        if (Player.Instance == null)
        {
            return false;
        }
        if (args.State == StateTakeOn)
        {
            m_State = StateTakeOn;
            m_TakeParent = Player.Instance.GetTrans().parent;
            Player.Instance.GetTrans().parent = m_Parent;
            // These are read after reparenting, so they are relative to m_Parent; Unity's parent
            // setter keeps the world pose, so the player is pinned where it stood.
            m_TakePos = Player.Instance.GetTrans().localPosition;
            m_TakeRot = Player.Instance.GetTrans().localEulerAngles;

            StageExParam.ExParam(OnTakeOn);
        }
        else if (args.State == StateTakeOff)
        {
            m_State = StateDisactive;
            Player.Instance.GetTrans().parent = m_TakeParent;

            StageExParam.ExParam(OnTakeOff);
        }
        return true;
    }

    void Update()
    {
        if (Player.Instance == null)
        {
            return;
        }
        if (m_State == StateTakeOn)
        {
            Player.Instance.GetTrans().localPosition = m_TakePos;
            Player.Instance.GetTrans().localEulerAngles = m_TakeRot;
        }
    }
}
