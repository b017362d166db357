/*
 * Target-kind name of SkillUpdateLFYFQ; values as in SKILL_TARGET_TYPE.
 */
public class AI_TAR_TYPE
{
	public const short AITT_NEAREST_PLAYER = SKILL_TARGET_TYPE.STT_ENEMY;
}
