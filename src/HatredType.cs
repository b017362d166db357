/// <summary>
/// Two hatred modes, with Normal at 0 and ToDead at 1.
/// </summary>
public enum HatredType
{
	Normal,
	ToDead
}
