/*
 * Moves a role toward a target point with MoveTarget, using the speed, action and distance from a
 * ControlEventFlee. It requests the falling state whenever the controller is no longer grounded.
 * Update returns false once MoveTarget reports false, and exit requests idle.
 */
using UnityEngine;

public class ControlStateFlee : ControlStateBase
{
    MoveTarget m_fMove;

    public ControlStateFlee(Role role, CharacterController control, ModControlMFS mcm)
        : base(role, control, mcm, CONTROL_STATE.FLEE)
    {
        m_fMove = new MoveTarget(role, control);
    }

    public override bool Update()
    {
        if (!base.Update())
            return false;

        if (!m_fMove.Update())
            return false;

        // A small downward move of 0.1 units each frame refreshes CharacterController.isGrounded,
        // because that flag only updates after a Move call.
        m_cControl.Move(Vector3.up * -1 * 0.1f);
        if (!m_cControl.isGrounded)
        {
            m_cControlMfs.ChangeState(new ControlEventFalling(false));
        }

        return true;
    }

    public override bool OnEnter(ControlEventBase ceb)
    {
        base.OnEnter(ceb);
        Vector3 pos = Vector3.zero;
        ACTION_INDEX action = ACTION_INDEX.AN_IDLE;

        Vector3 vec = Vector3.zero;
        // These defaults apply to any input other than FLEE: idle action, speed 3 and zero
        // distance, so the target is the origin.
        float speed = 3;
        float distance = 0;

        switch (ceb.InputId)
        {
            case CONTROL_INPUT.FLEE:
                vec = ((ControlEventFlee)ceb).VecDir;
                pos = ((ControlEventFlee)ceb).TargetPos;
                action = ((ControlEventFlee)ceb).ActIdx;
                speed = ((ControlEventFlee)ceb).Speed;
                distance = ((ControlEventFlee)ceb).Distance;
                break;
        }

        // The target is pos pushed along vec by distance. For example, pos (2,0,0), vec (0,0,1)
        // and distance 5 give (2,0,5). Rotation and gravity are switched off in MoveTarget, and
        // grounding is handled in Update instead.
        Vector3 target = pos + vec * distance;
        m_fMove.Reset(action, speed);
        m_fMove.SetDistance(distance);
        m_fMove.SwitchRotate(false);
        m_fMove.SetTargetPos(target);
        m_fMove.SwitchGravity(false);
        return true;
    }

    public override void OnExit()
    {
        base.OnExit();
        m_cControlMfs.ChangeStateToIdle();
    }

}
