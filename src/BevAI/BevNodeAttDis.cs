/*
 * Condition that holds when a target exists and input.dis is within a threshold rolled between
 * InMinRange and InMaxRange on each evaluation, so results near the edge can vary between ticks.
 */
using System;

namespace BevAI
{
    using UnityEngine;

    public class BevNodeAttDis : BevNodeCondition
    {
        public override bool Evaluate(BevNodeInputParam input)
        {
            if (input.targetRole == null)
                return false; //怪物的目标角色不存在

			if (input.dis <= UnityEngine.Random.Range(input.AttackData.InMinRange, input.AttackData.InMaxRange))
            {
                lastTrueTime = GameTime.time;
                return true;
            }

            return false;
        }
    }
}
