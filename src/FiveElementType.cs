/// <summary>
/// Five element kinds numbered 0 to 4, from FET_METAI through FET_EARTH in declared order.
/// </summary>
public enum FiveElementType
{
	FET_METAI,
	FET_WOOD,
	FET_WATER,
	FET_FIRE,
	FET_EARTH
}
