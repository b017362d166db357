/*
 * Target and range names of the CQQ strike skills; values as in SKILL_TARGET_TYPE and
 * SKILL_RANGE_TYPE.
 */
public class SkillStrike
{
	public class TAR_TYPE
	{
		public const short TAR_ENEMY = SKILL_TARGET_TYPE.STT_ENEMY;
	}

	public class RANGE_TYPE
	{
		public const short RANGE_NONE = SKILL_RANGE_TYPE.SRT_NONE;
	}
}
