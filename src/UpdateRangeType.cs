/*
 * Range-kind names of the MH and MJ skills; values as in SKILL_RANGE_TYPE.
 */
public class UpdateRangeType
{
	public const short RANGE_RADIUS_CIRCLE = SKILL_RANGE_TYPE.SRT_CIRCLE;
	public const short RANGE_CIRCLE_SECTOR = SKILL_RANGE_TYPE.SRT_SECTOR;
}
