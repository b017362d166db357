/*
 * Range-kind name of the MJ skills; values as in SKILL_RANGE_TYPE.
 */
public class SKILLSCOPE
{
	public const short ARROUND = SKILL_RANGE_TYPE.SRT_CIRCLE;
}
