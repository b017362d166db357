/*
 * Range-kind name of SkillUpdateYWD; values as in SKILL_RANGE_TYPE.
 */
public class DAMAGE_RANGE
{
	public const short DAMAGE_RANGE_SINGLE = SKILL_RANGE_TYPE.SRT_SINGLE;
}
