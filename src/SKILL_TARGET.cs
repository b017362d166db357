/*
 * Target-kind names of the talisman and YY skills; values as in SKILL_TARGET_TYPE.
 */
public class SKILL_TARGET
{
	public const short TARGET_VALUE_NO = SKILL_TARGET_TYPE.STT_NONE;
	public const short ST_SELF = SKILL_TARGET_TYPE.STT_SELF;
	public const short ST_ENEMIES_ONLY = SKILL_TARGET_TYPE.STT_ENEMY;
	public const short ST_Player = SKILL_TARGET_TYPE.STT_ENEMY;
	public const short ST_SylphChild = SKILL_TARGET_TYPE.STT_ENEMY;
}
