/*
 * Runs the role toward its target at the role's move speed, provided a state machine exists, no
 * skill is running and a target is set. A Vector3 is passed, so the goal is where the target
 * stands at this call.
 */
using UnityEngine;

namespace BevAI
{
    public class BevNodeMoveForward : BevNodeAction
    {
        public override bool Evaluate(BevNodeInputParam input)
        {
            if (input.role.modMFS != null)
            {
                if (input.role.modMFS.GetCurrentStateId() == CONTROL_STATE.SKILL)
                    return false;
                if (input.targetRole == null)
                    return false;
                if (input.role.modMFS.ChangeState(new ControlEventMoveForward(false, input.targetRole.GetPos(), ACTION_INDEX.AN_RUN, input.role.GetMoveSpeed(), true)))
                {
                    input.type = BevNodeType.MoveForward;
                    lastTrueTime = GameTime.time;
                    return true;
                }
                else
                    return false;
            }
            else
                return false;
        }
    }
}
