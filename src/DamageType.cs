/// <summary>
/// Four damage kinds (ice, fire, poison and DT_PHY), numbered 0 to 3 in order.
/// </summary>
public enum DamageType
{
	DT_ICE,
	DT_FIRE,
	DT_POISON,
	DT_PHY
}
