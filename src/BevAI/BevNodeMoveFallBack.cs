/*
 * Backs the role away from its target. It needs a state machine, no running skill and a target. It
 * then starts a fall-back event tied to the target's transform with the fall-back animation, the
 * negated back-move speed attribute, and a random time between the attack data's back-move minimum
 * and maximum.
 */
using UnityEngine;

namespace BevAI
{
    public class BevNodeMoveFallBack : BevNodeAction
    {
        public override bool Evaluate(BevNodeInputParam input)
        {
            if (input.role.modMFS != null)
            {
                if (input.role.modMFS.GetCurrentStateId() == CONTROL_STATE.SKILL)
                    return false;
                if (input.targetRole == null)
                    return false;
                // Negated when passed, so a value of 4 becomes -4.
                float mSpeed = input.Att.GetAttributeValue(ATTRIBUTE_TYPE.ATT_BMOVESPEED);
                if (input.role.modMFS.ChangeState(new ControlEventMoveFallBack(false, input.targetRole.GetTrans(), new Vector3(0, 0, 0), ACTION_INDEX.AN_FALLBACK,
                    -mSpeed, 0f, UnityEngine.Random.Range(input.AttackData.BMoveMinTime, input.AttackData.BMoveMaxTime))))
                {
                    input.type = BevNodeType.MoveFallBack;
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
