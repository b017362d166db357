/*
 * Range-kind name of SkillUpdateKLSWFT; values as in SKILL_RANGE_TYPE.
 */
public class CHECK_RANGE_TYPE
{
	public const short CRT_ANYWHERE = SKILL_RANGE_TYPE.SRT_WORLD;
}
