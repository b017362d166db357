/*
 * Status flags of a role that the monster AI keeps between its nodes.
 */
[System.Flags]
public enum RoleStatusFlag
{
	NONE = 0,
	MOVING = 1,
	ATTACKING = 2,
	HURT = 4,
	FLEEING = 8,
}
