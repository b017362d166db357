/// <summary>
/// Message button results: NONE is 0 and the default value, YES is 1 and NO is 2.
/// </summary>
public enum MESSAGE_BUTTON
{
	NONE,
	YES,
	NO
}
