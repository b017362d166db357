/// <summary>
/// Identity kinds start at 1 (Boss 1, Timid 2, Bar 3, Elite 4), so the default value 0 is unnamed.
/// </summary>
public enum IdentityType
{
	Boss = 1,
	Timid,
	Bar,
	Elite
}
