/*
 * Behaviour-tree action that asks the control state machine to play a spawn state unless a skill
 * is in progress. On success it marks the node type AtkIdle and stamps lastTrueTime.
 */
namespace BevAI
{
    public class BevNodeSpawn : BevNodeAction
    {
        public override bool Evaluate(BevNodeInputParam input)
        {
            if (input.role.modMFS != null && input.role.modMFS.GetCurrentStateId() == CONTROL_STATE.SKILL)
                return false;
            if (input.role.modMFS != null)
            {
                if (input.role.modMFS.ChangeState(new ControlEventSpawn(false)))
                {
                    input.type = BevNodeType.AtkIdle;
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
