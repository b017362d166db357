/*
 * Target-kind flags of SkillUpdateZZCC; values as in SKILL_TARGET_TYPE.
 */
public class SCHEME_TARGET_TYPE
{
	public const short STT_USER = SKILL_TARGET_TYPE.STT_SELF;
	public const short STT_ENEMY = SKILL_TARGET_TYPE.STT_ENEMY;
}
