/*
 * Turns the role toward a target transform. On entry it takes the target, turn speed and stop
 * angle from the event and resets the rotator. Each frame it aims the rotator at the target's
 * current position, so a moving target keeps being tracked. The state ends when the rotator
 * reports false or the target is gone.
 */
using UnityEngine;

class ControlStateRotate : ControlStateBase
{
    float stopAngle;
    RoleRotate rotate;
    Transform targetTrans;

    public ControlStateRotate(Role role, CharacterController control, ModControlMFS mcm)
        : base(role, control, mcm, CONTROL_STATE.ROTATE)
    {
        rotate = new RoleRotate();

        rotate.SetActor(m_cRole);
    }

    public override bool Update()
    {
        if (!base.Update())
        {
            return false;
        }

        if (targetTrans == null)
        {
            // A missing or destroyed target ends the turn at once.
            return false;
        }

        rotate.SetDirection(targetTrans.position);

        if (!rotate.Update())
        {
            return false;
        }

        return true;
    }

    public override bool OnEnter(ControlEventBase ceb)
    {
        base.OnEnter(ceb);

        ControlEventRotate rotateCeb = ceb as ControlEventRotate;

        stopAngle = rotateCeb.StopAngle;
        targetTrans = rotateCeb.Target;
        rotate.RotateSpeed = rotateCeb.Speed;
        rotate.Reset();

        return true;
    }

    public override void OnExit()
    {
        base.OnExit();

        m_cControlMfs.ChangeStateToIdle();
    }
}
