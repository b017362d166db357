/*
 * Range-kind names of the FL skills; values as in SKILL_RANGE_TYPE.
 */
public class RangeKind
{
	public const short RGN_INVALID = SKILL_RANGE_TYPE.SRT_NONE;
	public const short RGN_SECTOR = SKILL_RANGE_TYPE.SRT_SECTOR;
}
