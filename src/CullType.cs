/// <summary>
/// Two-way choice where UnCull takes the implicit value 0 and Cull takes 1.
/// </summary>
public enum CullType
{
	UnCull,
	Cull
}
