/*
 * Condition that delegates to RoleBaseFun.IsFriendForward with the role and its target and returns
 * that result unchanged.
 */
namespace BevAI
{
    using UnityEngine;

    public class BevNodeIsAllyForward : BevNodeCondition
    {
        public override bool Evaluate(BevNodeInputParam input)
        {
            if(NS_RoleBaseFun.RoleBaseFun.IsFriendForward(input.role, input.targetRole))
            {
                return true;
            }
            return false;
        }
    }
}
