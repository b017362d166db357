/*
 * Reuses the fall-back event to run the role relative to its target with the run animation and the
 * role's own move speed. It uses a random time between the attack data's forward-move minimum and
 * maximum, and passes InMinRange as an extra argument. It fails with no state machine, during a
 * skill, or with no target.
 */
using UnityEngine;

namespace BevAI
{
    public class BevNodeMoveFallBackForPoint : BevNodeAction
    {
        public override bool Evaluate(BevNodeInputParam input)
        {
            if (input.role.modMFS != null)
            {
                if (input.role.modMFS.GetCurrentStateId() == CONTROL_STATE.SKILL)
                    return false;
                if (input.targetRole == null)
                    return false;
                if (input.role.modMFS.ChangeState(new ControlEventMoveFallBack(false, input.targetRole.GetTrans(), new Vector3(0, 0, 0), ACTION_INDEX.AN_RUN,
                    input.role.GetMoveSpeed(), 0f, UnityEngine.Random.Range(input.AttackData.FMoveMinTime, input.AttackData.FMoveMaxTime), input.AttackData.InMinRange, 0f)))
                {
                    input.type = BevNodeType.MoveFallBackForPoint;
                    lastTrueTime = GameTime.time;
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
                return false;
        }
    }
}
