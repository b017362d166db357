/*
 * Target kinds of a skill (CSkillBase.m_sTargetType), as flags: 1 self, 2 allies, 4 enemies,
 * 8 a point, 16 the terrain; 0 no target. The other target-kind names of the skill classes take
 * their values from here.
 */
public class SKILL_TARGET_TYPE
{
	public const short STT_NONE = 0;
	public const short STT_SELF = 1;
	public const short STT_ALLY = 2;
	public const short STT_ENEMY = 4;
	public const short STT_POS = 8;
	public const short STT_TERRAIN = 16;
	public const short STT_ALLY_SELF = STT_SELF | STT_ALLY;
	public const short STT_SLEF_AND_OVERLYING = STT_SELF | STT_ENEMY;
	public const short STT_MONSTER = STT_ENEMY;
	public const short STT_ONE = STT_ENEMY;
	public const short STT_SIGLE = STT_ENEMY;
	public const short STT_TARGET = STT_ENEMY;
	public const short STT_ROLE = STT_ENEMY;
	public const short CURRENT = STT_ENEMY;
	public const short SENEMY = STT_ENEMY;
	public const short TT_ROLE = STT_ENEMY;
	public const short ST_OTHERROLE = STT_ENEMY;
	public const short POSITION = STT_POS;
	public const short ST_POINT = STT_POS;
	public const short TT_POS = STT_POS;
	public const short enTSelfPos = STT_SELF | STT_POS;
	public const short UKNOW = STT_NONE;
}
