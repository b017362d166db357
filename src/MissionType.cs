/// <summary>
/// Mission kinds start at 1 (Main 1, Branch 2, Other 3), so 0 is unnamed.
/// </summary>
public enum MissionType
{
	Main = 1,
	Branch,
	Other
}
