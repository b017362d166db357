/*
 * Target-kind names of the MH and MJ skills; values as in SKILL_TARGET_TYPE.
 */
public class UpdateTargetType
{
	public const short UPDATE_TARGET_FRIEND = SKILL_TARGET_TYPE.STT_ALLY;
	public const short UPDATE_TARGET_ENEMY = SKILL_TARGET_TYPE.STT_ENEMY;
}
