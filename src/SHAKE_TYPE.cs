/// <summary>
/// Shake kinds start at 1 (RANDOM 1, SPRING 2), so the default value 0 is unnamed.
/// </summary>
public enum SHAKE_TYPE
{
	RANDOM = 1,
	SPRING
}
