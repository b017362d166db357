/*
 * A weapon item. It can hold one magic figure (an enchanting crystal): MagicFigureId is the
 * instance id of the attached figure, 0 when none is attached.
 */
public class ItemWeapon : CItemBase
{
    public ulong MagicFigureId;

    public ItemWeapon()
    {
    }

    public ItemWeapon(ulong id, ItemPropertyConfig config) : base(id, config)
    {
    }

    public bool HasMagicFigure
    {
        get { return MagicFigureId != 0; }
    }

    /// <summary>
    /// Takes the figure off the weapon. With clearAttributes the attributes that the figure added
    /// to the weapon's own data go back to the table's values.
    /// </summary>
    public void DetachMagicFigure(bool clearAttributes)
    {
        MagicFigureId = 0;
        if (clearAttributes && OriginalData != null)
            DynamicData.ITEM_ADDATTRIBUTES_MAP = new System.Collections.Generic.Dictionary<ITEM_ADD_ATTRIBUTE, float>(OriginalData.ITEM_ADDATTRIBUTES_MAP);
    }
}
