/*
 * Strafes the role right around its target with the right animation. This happens only for roles
 * whose static info allows lateral moves, and only when a state machine exists, no skill runs and
 * a target is set. It passes the horizontal-move speed attribute unnegated, the sign being what
 * separates it from the left move, and a random time between the horizontal-move minimum and
 * maximum.
 */
using UnityEngine;

namespace BevAI
{
    public class BevNodeMoveRight : BevNodeAction
    {
        public override bool Evaluate(BevNodeInputParam input)
        {
            if (input.role.modMFS != null)
            {
                if (input.role.modMFS.GetCurrentStateId() == CONTROL_STATE.SKILL)
                    return false;
                if (input.targetRole == null)
                    return false;
                if(input.role.GetStaticRoleInfo().GetLateralMove() == true)
                {
                    if (input.role.modMFS.ChangeState(new ControlEventMoveHorizontal(false, input.targetRole.GetTrans(), Vector3.zero, ACTION_INDEX.AN_RIGHT,
                        input.Att.GetAttributeValue(ATTRIBUTE_TYPE.ATT_HMOVESPEED), 0, UnityEngine.Random.Range(input.AttackData.HMoveMinTime, input.AttackData.HMoveMaxTime))))
                    {
                        input.type = BevNodeType.MoveRight;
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
