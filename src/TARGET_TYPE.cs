/*
 * Target-kind names of the generic skills; values as in SKILL_TARGET_TYPE.
 */
public class TARGET_TYPE
{
	/// <summary>
	/// Names from several skill families share one value each, so a switch over target kinds can
	/// use only one name per value as a case label; two names with equal values in the same switch
	/// do not compile.
	/// </summary>
	public const short TT_NONE = SKILL_TARGET_TYPE.STT_NONE;
	public const short TT_SELF = SKILL_TARGET_TYPE.STT_SELF;
	/// <summary>
	/// TT_FRIEND and ALLIANCE are both the ally value, so comparing a skill's target kind cannot
	/// tell them apart.
	/// </summary>
	public const short TT_FRIEND = SKILL_TARGET_TYPE.STT_ALLY;
	public const short ALLIANCE = SKILL_TARGET_TYPE.STT_ALLY;
	public const short TT_ENEMY = SKILL_TARGET_TYPE.STT_ENEMY;
	public const short TAT_ENEMY = SKILL_TARGET_TYPE.STT_ENEMY;
	public const short TT_SINGLE = SKILL_TARGET_TYPE.STT_ENEMY;
	public const short TARGET_MONSTER = SKILL_TARGET_TYPE.STT_ENEMY;
	/// <summary>
	/// Combines the ally and enemy values with a bitwise OR.
	/// </summary>
	public const short TYPE_ALL = SKILL_TARGET_TYPE.STT_ALLY | SKILL_TARGET_TYPE.STT_ENEMY;
	/// <summary>
	/// POINT, TARGET_POS, TARGET_TYPE_POINT and TYPE_GROUND all equal the position value.
	/// </summary>
	public const short POINT = SKILL_TARGET_TYPE.STT_POS;
	public const short TARGET_POS = SKILL_TARGET_TYPE.STT_POS;
	public const short TARGET_TYPE_POINT = SKILL_TARGET_TYPE.STT_POS;
	public const short TYPE_GROUND = SKILL_TARGET_TYPE.STT_POS;
	public const short TYPE_TERRAIN = SKILL_TARGET_TYPE.STT_TERRAIN;
	public const short TT_MONSTER = SKILL_TARGET_TYPE.STT_ENEMY;
	/// <summary>
	/// Despite the name, this is the self value.
	/// </summary>
	public const short E_TARGET_SROLE = SKILL_TARGET_TYPE.STT_SELF;
	/// <summary>
	/// This is the ally value.
	/// </summary>
	public const short E_TARGET_BUFFPOSROLE = SKILL_TARGET_TYPE.STT_ALLY;
}
