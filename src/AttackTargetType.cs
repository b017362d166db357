/*
 * Target-kind names of SanXiaoCao and Shield; values as in SKILL_TARGET_TYPE.
 */
public class AttackTargetType
{
	public const short ATT_SOURCE = SKILL_TARGET_TYPE.STT_SELF;
	public const short ATT_TARGET = SKILL_TARGET_TYPE.STT_ENEMY;
}
