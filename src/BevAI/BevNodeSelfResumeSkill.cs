/*
 * 当前角色技能回复: passes when one of the role's usable skills is ready.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

namespace BevAI
{
    public class BevNodeSelfResumeSkill : BevNodeCondition
    {

        public override bool Evaluate(BevNodeInputParam input)
        {
            if (BevNodeSkillCheck.AnyReady(input, input.role.GetUseableSkill()))
            {
                lastTrueTime = GameTime.time;
                return true;
            }
            return false;
        }
    }
}
