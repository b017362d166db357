/// <summary>
/// Two help kinds, with collision at 0 and Script at 1 in declared order.
/// </summary>
public enum HelpType
{
	collision,
	Script
}
