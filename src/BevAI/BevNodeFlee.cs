/*
 * Makes the role run away. Unless a skill is running, it asks the state machine to flee along the
 * reverse of its facing from its current position with the run animation. It passes the constant 2
 * and three times the role's prepare distance, so a prepare distance of 4 becomes 12.
 */
using UnityEngine;

namespace BevAI
{
    public class BevNodeFlee : BevNodeAction
    {
        public override bool Evaluate(BevNodeInputParam input)
        {
            if (input.role.modMFS != null)
            {
                if (input.role.modMFS.GetCurrentStateId() == CONTROL_STATE.SKILL)
                    return false;
                if (input.role.modMFS.ChangeState
                (
                    new ControlEventFlee
                    (false, input.role.GetTrans().forward * -1f, input.role.GetPos(), ACTION_INDEX.AN_RUN, 2f, input.role.GetPrepareDis() * 3f, true)
                ))
                {
                    input.type = BevNodeType.Flee;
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
