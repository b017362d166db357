/*
 * Range-kind names of the MJ, XZL and YHX skills; values as in SKILL_RANGE_TYPE.
 */
public class ERangeType
{
	public const short RangeTypeSelfSphere = SKILL_RANGE_TYPE.SRT_CIRCLE;
	public const short SKR_RANGE = SKILL_RANGE_TYPE.SRT_CIRCLE;
	public const short SKR_BOX = SKILL_RANGE_TYPE.SRT_LINE;
}
