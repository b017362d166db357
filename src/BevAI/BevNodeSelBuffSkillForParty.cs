/*
 * 自己是否有buff技能可以对全体进行释放: passes when the role has allies and one of its buff skills
 * (GetUseableSkill(2)) is ready.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

namespace BevAI
{
    public class BevNodeSelBuffSkillForParty : BevNodeCondition
    {

        public override bool Evaluate(BevNodeInputParam input)
        {
            List<Role> allies = SceneManager.RoleMan.GetAllyRole(input.role);
            if (allies.Count == 0)
                return false;
            if (BevNodeSkillCheck.AnyReady(input, input.role.GetUseableSkill(2)))
            {
                lastTrueTime = GameTime.time;
                return true;
            }
            return false;
        }
    }
}
