/*
 * Base of the world objects the player can use (chest, herb, organ/mechanism, corpse). An item
 * registers itself with the player when in reach (Player.AddEnableOperable); the player's use key
 * then calls Call(). ActiveItem says whether it can be used now (and shows the prompt), Create and
 * CreateBySaveData build it from its spawn point and table row or from a save record, GetSaveData
 * writes that record. _bFCall is set while an item is being used, so no other prompt shows.
 * LogicDiable/LogicEnable switch an item off and on when it is culled by distance: before
 * disabling, a subclass records its objects with AddObjToArray, and LogicEnable restores each
 * recorded object's active state.
 */
using UnityEngine;
using System.Collections.Generic;

public class OperableItemBase : MonoBehaviour
{
    public enum OperableItemType
    {
        Op_ChestOpe,
        Op_HerbalOpe,
        Op_OrganOpe,
        Op_Corpse
    }

    /// <summary>
    /// Next index given to a created item; each item keeps its own in index.
    /// </summary>
    public static int OPERABLE_INDEX = 0;

    /// <summary>
    /// True while the player is using an item (set by Call, cleared on leaving its trigger).
    /// </summary>
    public static bool _bFCall = false;

    public int id;
    public int index;
    public OperableItemType type;
    public bool useAble = true;
    public bool bState = false;
    /// <summary>
    /// False while the item is culled; subclasses skip their Update then.
    /// </summary>
    public bool bProcess = true;

    private Dictionary<int, GameObject> m_dicObj = new Dictionary<int, GameObject>();
    private Dictionary<int, bool> m_dicObjActive = new Dictionary<int, bool>();

    public virtual bool Create(GameObjSpawn.SpawnInfo spawnInfo, OperableItemInfoBase info)
    {
        return true;
    }

    public virtual bool CreateBySaveData(OperableSaveDataBase ocsd)
    {
        if (ocsd == null)
        {
            return false;
        }
        id = ocsd.id;
        type = ocsd.type;
        bState = ocsd.bState;
        index = ocsd.index;
        useAble = ocsd.useAble;
        return true;
    }

    public virtual OperableSaveDataBase GetSaveData()
    {
        OperableSaveDataBase data = new OperableSaveDataBase();
        data.id = id;
        data.type = type;
        data.bState = bState;
        data.index = index;
        data.useAble = useAble;
        return data;
    }

    /// <summary>
    /// Whether the item can be used now.
    /// </summary>
    public virtual bool ActiveItem()
    {
        return useAble && !bState;
    }

    /// <summary>
    /// Uses the item.
    /// </summary>
    public virtual void Call()
    {
    }

    /// <summary>
    /// Called by the pick plane when it closes, with the item ids still left.
    /// </summary>
    public virtual void CloseCallBack(List<int> idList)
    {
    }

    /// <summary>
    /// The point the player walks to and the distance is measured from.
    /// </summary>
    public virtual Vector3 GetPos()
    {
        return transform.position;
    }

    public virtual void LogicEnable()
    {
        foreach (KeyValuePair<int, GameObject> pair in m_dicObj)
        {
            if (pair.Value != null)
            {
                pair.Value.SetActiveRecursively(m_dicObjActive[pair.Key]);
            }
        }
        ClearObjArray();
    }

    public virtual void LogicDiable()
    {
    }

    protected void AddObjToArray(int idx, GameObject go, bool active)
    {
        m_dicObj[idx] = go;
        m_dicObjActive[idx] = active;
    }

    protected void ClearObjArray()
    {
        m_dicObj.Clear();
        m_dicObjActive.Clear();
    }
}
