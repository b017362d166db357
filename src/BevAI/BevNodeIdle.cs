/*
 * Behaviour-tree action that asks the control state machine to go idle unless a skill is being
 * cast. It succeeds, marking the node Idle, only when the change is accepted.
 */
namespace BevAI
{
    public class BevNodeIdle : BevNodeAction
    {
        public override bool Evaluate(BevNodeInputParam input)
        {
            if (input.role.modMFS != null)
            {
                if (input.role.modMFS.GetCurrentStateId() == CONTROL_STATE.SKILL)
                    return false;
                if (input.role.modMFS.ChangeState(new ControlEventIdle(false)))
                {
                    input.type = BevNodeType.Idle;

			        lastTrueTime = GameTime.time;
                    return true;
                }
                else
                    return false;
            }
            return false;
        }
    }
}
