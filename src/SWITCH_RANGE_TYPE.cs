/*
 * Range-kind names of the JY skills; values as in SKILL_RANGE_TYPE.
 */
public class SWITCH_RANGE_TYPE
{
	public const short SR_THIS = SKILL_RANGE_TYPE.SRT_SELF;
	public const short SR_RADIUS = SKILL_RANGE_TYPE.SRT_CIRCLE;
}
