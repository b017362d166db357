/// <summary>
/// PLAYER is 0, MONSTER 1 and NPC 2; MAX is set explicitly to 1, the same value as MONSTER.
/// </summary>
public enum MFS_TALBE_TYPE
{
	PLAYER,
	MONSTER,
	NPC,
	MAX = 1
}
