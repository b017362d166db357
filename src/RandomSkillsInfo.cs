/*
 * Holds an ID and the list of monster skills that make up one random skill group.
 */
using System.Collections.Generic;

public class RandomSkillsInfo
{
    public int ID;
    public List<MonsterSkill> RanderSkillList = new List<MonsterSkill>();

    public RandomSkillsInfo()
    {

    }
}
