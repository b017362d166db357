/*
 * Asks the role's state machine for the casual state unless the machine is missing or a skill is
 * running; on success it tags the input as Casual and records lastTrueTime.
 */
namespace BevAI
{
    public class BevNodeCasual : BevNodeAction
    {
        public override bool Evaluate(BevNodeInputParam input)
        {
            if (input.role.modMFS != null)
            {
                if (input.role.modMFS.GetCurrentStateId() == CONTROL_STATE.SKILL)
                    return false;
                if (input.role.modMFS.ChangeState(new ControlEventCasual(false)))
                {
                    input.type = BevNodeType.Casual;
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
