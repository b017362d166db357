/*
 * Range-kind names of the MJ skills; values as in SKILL_RANGE_TYPE.
 */
public class ENUM_SKILL_RANGE
{
	public const short SKILL_RANGE_TARGET = SKILL_RANGE_TYPE.SRT_SINGLE;
	public const short SKILL_RANGE_LINE = SKILL_RANGE_TYPE.SRT_LINE;
}
