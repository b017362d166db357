/// <summary>
/// Event kinds; NORMAL_ACTION, with value 0, is the sole member and the default.
/// </summary>
public enum EVENT_TYPE
{
	NORMAL_ACTION
}
