/*
 * Item kinds as the shop screens name them; the same codes as ItemType.
 */
public enum E_ITEMTYPE
{
    IT_NONE = 0,
    IT_EQUIP = 1,
    IT_MATERIAL = 2,
    IT_SKILLBOOK = 3,
}
