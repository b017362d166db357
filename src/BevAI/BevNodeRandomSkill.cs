/*
 * Behaviour-tree action that picks one usable skill uniformly at random and casts it at the target
 * if it is ready. An unready pick fails as Idle without trying another skill.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace BevAI
{
    public class BevNodeRandomSkill : BevNodeAction
    {
        public override bool Evaluate(BevNodeInputParam input)
        {
            if (input.targetRole == null)
                return false;
            List<MonsterSkill> skills = input.role.GetUseableSkill();
            if(skills.Count != 0)
            {
                // Integer Random.Range excludes the count, so the index is always valid.
                int rand = UnityEngine.Random.Range(0, skills.Count);

                if (input.Skill.SkillIsReady(skills[rand].SkillID))
                {
                    input.type = BevNodeType.RandomSkill;
                    input.Skill.UseSkillById(skills[rand].SkillID, input.targetRole, input.targetRole.GetPos());
                    lastTrueTime = GameTime.time;
                    return true;
                }
            }
            input.type = BevNodeType.Idle;
            return false;
        }
    }
}
