/*
 * 自己是否有已经回复的技能可以对全体进行释放: passes when one of the role's party skills
 * (GetUseableSkill(1)) is ready.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

namespace BevAI
{
    public class BevNodeSelfResumeSkillForParty : BevNodeCondition
    {

        public override bool Evaluate(BevNodeInputParam input)
        {
            if (BevNodeSkillCheck.AnyReady(input, input.role.GetUseableSkill(1)))
            {
                lastTrueTime = GameTime.time;
                return true;
            }
            return false;
        }
    }
}
