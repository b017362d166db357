/*
 * Range-kind name of the LFY skills; values as in SKILL_RANGE_TYPE.
 */
public class ATTACK_RANGE
{
	public const short AR_SPHERE = SKILL_RANGE_TYPE.SRT_CIRCLE;
}
