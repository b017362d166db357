/*
 * What a skill acts on, as the AI reads it from CSkillBase.TargetType; values as in SKILL_TARGET_TYPE.
 */
public class CSkillEffect
{
	public const short SKT_Self = SKILL_TARGET_TYPE.STT_SELF;
	public const short SKT_Party = SKILL_TARGET_TYPE.STT_ALLY;
}
