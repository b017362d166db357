/// <summary>
/// Move classes; CAST, set to 5, is the only member, so the default value 0 is unnamed.
/// </summary>
public enum MOVE_CLASS
{
	CAST = 5
}
