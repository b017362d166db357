/// <summary>
/// Three kinds, DAN, CAI and ZA, implicitly numbered 0, 1 and 2.
/// </summary>
public enum GREEN_TYPE
{
	DAN,
	CAI,
	ZA
}
