/*
 * Range-kind name of the DLF, DodgeHit and EYCJ skills; values as in SKILL_RANGE_TYPE.
 */
public class TargetRangeType
{
	public const short SINGLE = SKILL_RANGE_TYPE.SRT_SINGLE;
}
