/*
 * 当前角色buff技能回复: passes when one of the role's buff skills (GetUseableSkill(2)) is ready.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

namespace BevAI
{
    public class BevNodeSelBuffSkill : BevNodeCondition
    {

        public override bool Evaluate(BevNodeInputParam input)
        {
            if (BevNodeSkillCheck.AnyReady(input, input.role.GetUseableSkill(2)))
            {
                lastTrueTime = GameTime.time;
                return true;
            }
            return false;
        }
    }
}
