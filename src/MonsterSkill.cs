/*
 * Pairs a skill ID with its use rule. The parameterless constructor yields ID 0 with the Init
 * rule.
 */
using UnityEngine;
/// <summary>
/// 技能表中数据
/// </summary>
public class MonsterSkill
{
    /// <summary>
    /// 技能ID
    /// </summary>
    public int SkillID;
    /// <summary>
    /// 技能使用规则
    /// </summary>
    public SkillUselRule UseRule;
	
	public MonsterSkill(int id, SkillUselRule uss)
    {
		this.SkillID = id;
		this.UseRule = uss;
	}

    public MonsterSkill()
    {
        this.SkillID = 0;
        this.UseRule = SkillUselRule.Init;
    }
}
