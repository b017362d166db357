/*
 * Range-kind name of SkillUpdateLFYFQ; values as in SKILL_RANGE_TYPE.
 */
public class AI_RANGE_TYPE
{
	public const short AIRT_SELF = SKILL_RANGE_TYPE.SRT_SELF;
}
