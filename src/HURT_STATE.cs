/// <summary>
/// Hurt states start at 1 (NORMAL 1, AIR 2, LAYDOWN 3), so the default value 0 names none of them.
/// </summary>
public enum HURT_STATE
{
	NORMAL = 1,
	AIR,
	LAYDOWN
}
