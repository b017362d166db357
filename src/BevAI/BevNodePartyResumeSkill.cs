/*
 * 检测并肩作战的技能有没有回复: passes when the role has allies and one of its party skills
 * (GetUseableSkill(1)) is ready.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

namespace BevAI
{
    public class BevNodePartyResumeSkill : BevNodeCondition
    {

        public override bool Evaluate(BevNodeInputParam input)
        {
            List<Role> allies = SceneManager.RoleMan.GetAllyRole(input.role);
            if (allies.Count == 0)
                return false;
            if (BevNodeSkillCheck.AnyReady(input, input.role.GetUseableSkill(1)))
            {
                lastTrueTime = GameTime.time;
                return true;
            }
            return false;
        }
    }
}
