/*
 * Asks the role's state machine for a show-time event with the beg animation, unless the machine
 * is missing or a skill is running; on success it tags the input as Beg and records lastTrueTime.
 */
using UnityEngine;

namespace BevAI
{
    public class BevNodeBeg : BevNodeAction
    {
        public override bool Evaluate(BevNodeInputParam input)
        {
            if (input.role.modMFS != null)
            {
                if (input.role.modMFS.GetCurrentStateId() == CONTROL_STATE.SKILL)
                    return false;
                if (input.role.modMFS.ChangeState(new ControlEventShowTime(false, ACTION_INDEX.AN_BEG)))
                {
                    input.type = BevNodeType.Beg;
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
