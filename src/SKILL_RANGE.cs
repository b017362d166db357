/*
 * Range-kind names of the talisman and YY skills; values as in SKILL_RANGE_TYPE.
 */
public class SKILL_RANGE
{
	public const short SR_DOT = SKILL_RANGE_TYPE.SRT_SINGLE;
	public const short SR_SMALL_CIRCLE = SKILL_RANGE_TYPE.SRT_CIRCLE;
	public const short RANGE_VALUE_CIRCLE = SKILL_RANGE_TYPE.SRT_CIRCLE;
	public const short SR_SPACE = SKILL_RANGE_TYPE.SRT_CIRCLE;
	public const short SR_Sector = SKILL_RANGE_TYPE.SRT_SECTOR;
	public const short SR_Intercepted = SKILL_RANGE_TYPE.SRT_LINE;
}
