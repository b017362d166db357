/*
 * Range-kind name of SkillUpdateXZLBANANA; values as in SKILL_RANGE_TYPE.
 */
public class SRT_TYPE
{
	public const short SRT_RECTANGLE = SKILL_RANGE_TYPE.SRT_LINE;
}
