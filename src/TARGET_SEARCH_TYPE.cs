/*
 * Target-kind name of SkillUpdateYWD; values as in SKILL_TARGET_TYPE.
 */
public class TARGET_SEARCH_TYPE
{
	public const short TARGET_SEARCH_TYPE_SINGLE = SKILL_TARGET_TYPE.STT_ENEMY;
}
