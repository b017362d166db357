/*
 * Target-kind name of SkillUpdateXZLBANANA; values as in SKILL_TARGET_TYPE.
 */
public class TIR_TYPE
{
	public const short TIR_RIVAL = SKILL_TARGET_TYPE.STT_ENEMY;
}
