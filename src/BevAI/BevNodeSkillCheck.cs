/*
 * Shared test of the skill condition nodes: whether any skill of a list is ready to use.
 */
using System.Collections.Generic;

namespace BevAI
{
    public static class BevNodeSkillCheck
    {
        public static bool AnyReady(BevNodeInputParam input, List<MonsterSkill> skills)
        {
            if (skills == null)
                return false;
            for (int i = 0; i < skills.Count; i++)
            {
                if (skills[i] != null && skills[i].SkillID != 0 && input.Skill.SkillIsReady(skills[i].SkillID))
                    return true;
            }
            return false;
        }
    }
}
