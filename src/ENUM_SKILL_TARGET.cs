/*
 * Target-kind names of the MJ skills; values as in SKILL_TARGET_TYPE.
 */
public class ENUM_SKILL_TARGET
{
	public const short SKILL_TARGET_SELF = SKILL_TARGET_TYPE.STT_SELF;
	public const short SKILL_TARGET_TARGET = SKILL_TARGET_TYPE.STT_ENEMY;
}
