/*
 * Target-kind name of SkillUpdateYHXXPF; values as in SKILL_TARGET_TYPE.
 */
public class MAGIC_TARGETTYPE
{
	public const short TYPE_POINT = SKILL_TARGET_TYPE.STT_POS;
}
