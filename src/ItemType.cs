/*
 * The top-level item kinds of the item table's type column.
 */
public enum ItemType
{
    ITEM_NONE = 0,
    ITEM_EQUIP = 1,
    ITEM_MATERIAL = 2,
    ITEM_SKILLBOOK = 3,
}
