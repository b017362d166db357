/*
 * The animation state of a character, used by the skills as the state in which a skill's
 * animation stops.
 */
public enum CharactorAnimationState
{
	NONE = 0,
	IDLE,
	MOVE,
	ATTACK,
	SKILL,
	HURT,
	DIE
}
