/*
 * Range-kind name of the KL skills; values as in SKILL_RANGE_TYPE.
 */
public class SKILL_RANGE_AREA
{
	public const short CIRCLE = SKILL_RANGE_TYPE.SRT_CIRCLE;
}
