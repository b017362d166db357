/*
 * How the MJ skills pick their targets; values as in SKILL_RANGE_TYPE.
 */
public class SkillChooseTargetModeType
{
	public const short SINGLE = SKILL_RANGE_TYPE.SRT_SINGLE;
	public const short ROUND = SKILL_RANGE_TYPE.SRT_CIRCLE;
}
