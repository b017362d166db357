/*
 * Target and range names of the KL skills (CSkillInfo.SKILL_TARGET_TYPE.STT_ENEMY ...); values as
 * in the global SKILL_TARGET_TYPE and SKILL_RANGE_TYPE.
 */
public class CSkillInfo
{
	public class SKILL_TARGET_TYPE
	{
		public const short STT_ALLY = global::SKILL_TARGET_TYPE.STT_ALLY;
		public const short STT_ENEMY = global::SKILL_TARGET_TYPE.STT_ENEMY;
	}

	public class SKILL_RANGE_TYPE
	{
		public const short SRT_SPHERE = global::SKILL_RANGE_TYPE.SRT_CIRCLE;
	}
}
