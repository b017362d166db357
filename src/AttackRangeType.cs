/*
 * Range-kind names of SanXiaoCao and Shield; values as in SKILL_RANGE_TYPE.
 */
public class AttackRangeType
{
	public const short ART_SELF = SKILL_RANGE_TYPE.SRT_SELF;
	public const short ART_FAN = SKILL_RANGE_TYPE.SRT_SECTOR;
}
