/*
 * Target-kind names of the KL skills; values as in SKILL_TARGET_TYPE.
 */
public class SKILL_TYPE_TARGET
{
	public const short SIMPLE_TARGET_TYPE = SKILL_TARGET_TYPE.STT_ENEMY;
	public const short SKILL_RELEASE_TYPE = SKILL_TARGET_TYPE.STT_POS;
}
