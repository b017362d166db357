/*
 * Plays the provoke animation through a show-time event, the same route the beg node takes. On
 * success it tags the input as Provoke and records lastTrueTime; it fails with no state machine or
 * during a skill.
 */
using UnityEngine;

namespace BevAI
{
    public class BevNodeProvoke : BevNodeAction
    {
        public override bool Evaluate(BevNodeInputParam input)
        {
            if (input.role.modMFS != null)
            {
                if (input.role.modMFS.GetCurrentStateId() == CONTROL_STATE.SKILL)
                    return false;
                if (input.role.modMFS.ChangeState(new ControlEventShowTime(false, ACTION_INDEX.AN_PROVOKE)))
                {
                    input.type = BevNodeType.Provoke;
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
