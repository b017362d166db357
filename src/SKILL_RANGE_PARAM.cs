/*
 * Range-kind name of SkillUpdateZZCC; values as in SKILL_RANGE_TYPE.
 */
public class SKILL_RANGE_PARAM
{
	public const short SRT_NONE = SKILL_RANGE_TYPE.SRT_NONE;
}
