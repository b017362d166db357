/// <summary>
/// Five quality levels numbered 0 to 4, with Fast first and Fantastic last.
/// </summary>
public enum QualityLevels
{
	Fast,
	Simple,
	Good,
	Beautiful,
	Fantastic
}
