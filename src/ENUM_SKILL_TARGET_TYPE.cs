/*
 * Target-kind names of the TL skills; values as in SKILL_TARGET_TYPE.
 */
public class ENUM_SKILL_TARGET_TYPE
{
	public const short TARGET_TYPE_SELF = SKILL_TARGET_TYPE.STT_SELF;
	public const short TARGET_TYPE_ENEMY = SKILL_TARGET_TYPE.STT_ENEMY;
}
