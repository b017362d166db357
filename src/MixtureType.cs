/// <summary>
/// Mixture kinds are numbered 0 to 2, with MIT_NULL set apart at 100.
/// </summary>
public enum MixtureType
{
	MIT_PILL,
	MIT_AMULET,
	MIT_WARE,
	MIT_NULL = 100
}
