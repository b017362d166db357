/*
 * 视野范围内是否有其他的敌对单位: passes when the target role is alive and within the role's view
 * range (ATT_VIEW_RANGE); the distance is left in input.dis.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

namespace BevAI
{
    public class BevNodeEnemyInView : BevNodeCondition
    {

        public override bool Evaluate(BevNodeInputParam input)
        {
            if (input.targetRole == null || input.targetRole.IsDead())
                return false;
            float dis = Vector3.Distance(input.role.GetPos(), input.targetRole.GetPos());
            if (dis > input.Att.GetAttributeValue(ATTRIBUTE_TYPE.ATT_VIEW_RANGE))
                return false;
            input.dis = dis;
            lastTrueTime = GameTime.time;
            return true;
        }
    }
}
