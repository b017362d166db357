/*
 * Strafes the role left around its target with the left animation. This happens only for roles
 * whose static info allows lateral moves, and only when a state machine exists, no skill runs and
 * a target is set. It passes the negated horizontal-move speed attribute, so 3 becomes -3, and a
 * random time between the attack data's horizontal-move minimum and maximum.
 */
using UnityEngine;

namespace BevAI
{
    public class BevNodeMoveLeft : BevNodeAction
    {
        public override bool Evaluate(BevNodeInputParam input)
        {
            if (input.role.modMFS != null)
            {
                if (input.role.modMFS.GetCurrentStateId() == CONTROL_STATE.SKILL)
                    return false;
                if (input.targetRole == null)
                    return false;
                if (input.role.GetStaticRoleInfo().GetLateralMove() == true)
                {
                    if (input.role.modMFS.ChangeState(new ControlEventMoveHorizontal(false, input.targetRole.GetTrans(), Vector3.zero, ACTION_INDEX.AN_LEFT,
                        -input.Att.GetAttributeValue(ATTRIBUTE_TYPE.ATT_HMOVESPEED), 0, UnityEngine.Random.Range(input.AttackData.HMoveMinTime, input.AttackData.HMoveMaxTime))))
                    {
                        input.type = BevNodeType.MoveLeft;
                        lastTrueTime = GameTime.time;
                        return true;
                    }
                    else
                        return false;
                }
                else
                    return false;
            } 
            else
                return false;
        }
    }
}
