/*
 * The state of a role as the skills name it when they set the state at which their animation
 * stops (the same values as CharactorAnimationState).
 */
public enum RoleState
{
	ROLE_STATE_NONE = 0,
	ROLE_STATE_IDLE = 1,
	ROLE_STATE_MOVE = 2,
	ROLE_STATE_ATTACK = 3,
}
