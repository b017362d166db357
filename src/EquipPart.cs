/// <summary>
/// The equipment slots by the item's child type id (the values of EquipCfgType): the main weapon,
/// the treasure (magic weapon) and the second weapon, then the armour parts, then the charm.
/// </summary>
public enum EquipPart
{
	MAINWEAPON = 1,
	TREASURE = 2,
	D_WEAPON = 3,
	SHOULDER = 11,
	CLOTH = 12,
	CUFF = 13,
	FOOT = 14,
	RING = 15,
	FEI = 21,
}
