/*
 * Target-kind name of the healing and immediate skills; values as in SKILL_TARGET_TYPE.
 */
public class CSkillTargetType
{
	public const short ST_ROLE = SKILL_TARGET_TYPE.STT_ENEMY;
}
