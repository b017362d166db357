/*
 * Range kinds of the skill settings (CSkillBase.m_sRangeType); values as in SKILL_RANGE_TYPE.
 */
namespace XmlConfig
{
	public enum SkillRangeType : short
	{
		ONLYOBJECT = SKILL_RANGE_TYPE.SRT_SINGLE,
		CIRCLE = SKILL_RANGE_TYPE.SRT_CIRCLE,
		LINE = SKILL_RANGE_TYPE.SRT_LINE,
		TERRAIN = SKILL_RANGE_TYPE.SRT_WORLD,
	}
}
