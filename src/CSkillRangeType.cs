/*
 * Range-kind name of the healing and immediate skills; values as in SKILL_RANGE_TYPE.
 */
public class CSkillRangeType
{
	public const short SRT_ROLE = SKILL_RANGE_TYPE.SRT_SINGLE;
}
