/*
 * Range-kind name of the TL skills; values as in SKILL_RANGE_TYPE.
 */
public class ENUM_SKILL_RANGE_TYPE
{
	public const short RANGE_TYPE_SELECT_POINT = SKILL_RANGE_TYPE.SRT_WORLD;
}
