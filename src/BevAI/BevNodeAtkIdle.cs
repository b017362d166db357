/*
 * Behaviour-tree action that, unless the role is casting a skill or has no target, asks the role's
 * control state machine to enter a timed attack-idle toward the target. On success it marks the
 * node AtkIdle and stamps lastTrueTime.
 */
using System;

namespace BevAI
{
    public class BevNodeAtkIdle : BevNodeAction
    {
        public override bool Evaluate(BevNodeInputParam input)
        {
            if (input.role.modMFS != null && input.role.modMFS.GetCurrentStateId() == CONTROL_STATE.SKILL)
                return false;
            if (input.targetRole == null)
                return false;
            // Without a control state machine the node cannot act and fails.
            if (input.role.modMFS != null)
            {
                // The idle time is random between IdleMinTime and IdleMaxTime.
                if (input.role.modMFS.ChangeState(new ControlEventAttackIdle(false, input.targetRole.GetTrans(), 0
                    , UnityEngine.Random.Range(input.AttackData.IdleMinTime,input.AttackData.IdleMaxTime))))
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
