/*
 * Target-kind names of the JY skills; values as in SKILL_TARGET_TYPE.
 */
public class SWITCH_TARGET_TYPE
{
	public const short ST_ROLE = SKILL_TARGET_TYPE.STT_ENEMY;
	public const short ST_POS = SKILL_TARGET_TYPE.STT_POS;
}
