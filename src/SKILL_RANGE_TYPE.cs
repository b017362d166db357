/*
 * Range kinds of a skill (CSkillBase.m_sRangeType): 0 none, 1 the caster, 2 one target, 3 a circle
 * (radius), 4 a sector, 5 a line or rectangle, 6 a ring, 7 any point of the world. The other
 * range-kind names of the skill classes take their values from here.
 */
public class SKILL_RANGE_TYPE
{
	public const short SRT_NONE = 0;
	public const short SRT_SELF = 1;
	public const short SRT_SINGLE = 2;
	public const short SRT_CIRCLE = 3;
	public const short SRT_SECTOR = 4;
	public const short SRT_LINE = 5;
	public const short SRT_RING = 6;
	public const short SRT_WORLD = 7;
	public const short SRT_RECTANGLE = SRT_LINE;
	public const short SRT_SPHERE = SRT_CIRCLE;
	public const short SRT_AREA = SRT_CIRCLE;
	public const short SRT_ROLE_3 = SRT_CIRCLE;
	public const short MONSTER_RANGE = SRT_CIRCLE;
	public const short RT_GEQ = SRT_CIRCLE;
	public const short CURRENT_TARGET = SRT_SINGLE;
	public const short RT_POS_SINGLE = SRT_SINGLE;
	public const short RT_RAY_LINE = SRT_LINE;
	public const short SHOOT = SRT_LINE;
	public const short SECTOR = SRT_SECTOR;
	public const short SRT_FAN_SHAPED = SRT_SECTOR;
	public const short RANGE_RANGE = SRT_CIRCLE;
}
