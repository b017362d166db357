using UnityEngine;

namespace BevAI
{
    public class BevNodeForwardSurround : BevNodeAction
    {
        public override bool Evaluate(BevNodeInputParam input)
        {
            if (input.targetRole == null)
                return false;
            if (input.role.modMFS != null)
            {
                // This node does not check for a skill state. The target
                // transform is passed so the surround follows it, and AttackData supplies the
                // surround settings.
                if (input.role.modMFS.ChangeState(new ControlEventWalkSurround(false, input.targetRole.GetTrans(), ACTION_INDEX.AN_RUN,
                    input.Att.GetAttributeValue(ATTRIBUTE_TYPE.ATT_MOVESPEED), true, input.AttackData)))
                {
                    input.type = BevNodeType.ForwardSurround;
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
