/// <summary>
/// Category filter with ALL as 0 and skill, item, weapon as 1 to 3.
/// </summary>
public enum TYPE
{
	ALL = 0,
	SKILL_TYPE = 1,
	ITEM_TYPE = 2,
	WEAPON_TYPE = 3,
}
