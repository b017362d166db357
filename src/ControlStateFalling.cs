/*
 * Moves a falling role with ControllerMovePhysics, starting from zero velocity. Update returns
 * false on the frame the role lands, and exit requests idle.
 */
using UnityEngine;

public class ControlStateFalling : ControlStateBase
{
    ControllerMovePhysics move;
    private const float MAX_FALL_TIME = 3;
    private float timeCount;
    public ControlStateFalling(Role role, CharacterController control, ModControlMFS mcm)
        : base(role, control, mcm, CONTROL_STATE.FALLING)
    {
        move = new ControllerMovePhysics(control, Vector3.zero, true);
    }

    public override bool Update()
    {
        if (!base.Update())
            return false;

        // A monster still airborne after MAX_FALL_TIME (3 seconds of GameTime) is killed.
        // timeCount is cleared only on landing, not on entry, so time from a fall that ended some
        // other way carries into the next one.
        if (m_cRole is Monster)
        {
            timeCount += GameTime.deltaTime;
            if (timeCount >= MAX_FALL_TIME)
            {
                m_cRole.Die(false);
            }
        }


        move.Update();
        if (move.IsGrounded())
        {
            timeCount = 0;
            return false;
        }
        return true;
    }

    public override bool OnEnter(ControlEventBase ceb)
    {
        base.OnEnter(ceb);
        move.Reset();
        return true;
    }

    public override void OnExit()
    {
        base.OnExit();
        m_cControlMfs.ChangeStateToIdle();
    }

}
