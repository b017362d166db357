/*
 * One item the player owns: its instance id, the table's properties of its kind (OriginalData)
 * and its own copy of them (DynamicData, which upgrades and enchantments change), and its state
 * flags: in use (worn or attached), new (not yet looked at) and marked as trash. Name, type,
 * texts and icons are read from DynamicData.
 */
public class CItemBase
{
    public ulong ID;
    public ItemPropertyConfig OriginalData;
    public ItemPropertyConfig DynamicData;
    public bool IS_USED;
    public bool IS_NEW;
    public bool IsTrash;

    public CItemBase()
    {
        OriginalData = new ItemPropertyConfig();
        DynamicData = new ItemPropertyConfig();
    }

    public CItemBase(ulong id, ItemPropertyConfig config)
    {
        ID = id;
        OriginalData = config ?? new ItemPropertyConfig();
        DynamicData = OriginalData.Clone();
        IS_NEW = true;
    }

    public ulong ITEM_STATIC_ID
    {
        get { return OriginalData.ITEM_STATIC_ID; }
    }

    public string Name
    {
        get { return DynamicData.ITEM_NAME; }
    }

    public int TYPE_ID
    {
        get { return DynamicData.ITEM_TYPE_ID; }
    }

    public int CHILD_TYPE_ID
    {
        get { return DynamicData.ITEM_CHILDTYPE_ID; }
    }

    public string Desc
    {
        get { return DynamicData.ITEM_DESC; }
    }

    public string SmallIco
    {
        get { return DynamicData.ITEM_ICOPATH_SMALL; }
    }

    public string BigIco
    {
        get { return DynamicData.ITEM_ICOPATH_BIG; }
    }
}
