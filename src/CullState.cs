/// <summary>
/// Marks culling progress with three states, implicitly numbered 0, 1 and 2 in declared order.
/// </summary>
public enum CullState
{
	NotCull,
	Culling,
	Culled
}
