/*
 * Lootable corpses. Create places one at a spawn pose from a prefab and registers it with the
 * player. Call shows its drop pairs in the pick plane, and CloseCallBack stores what is left.
 * Update destroys the corpse once it is emptied, or once its 120 s lifetime runs out while the
 * plane is not open for it.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
///  怪物尸体、可以咧解 出东西
/// </summary>
public class OperableCorpse : OperableItemBase
{
    /// <summary>
    ///  掉落数据
    /// </summary>
    public List<int> DropItemIDList;

    /// <summary>
    /// Seconds remaining, reduced by Time.deltaTime every frame in Update.
    /// </summary>
    private float LiftTime = 120.0f;

    /// <summary>
    /// Returns null if the parent or list is null, or if the prefab fails to load or instantiate.
    /// The list object itself is stored, so CloseCallBack's Clear and Add change the caller's list
    /// too.
    /// </summary>
    public static OperableCorpse Create(GameObject parent, GameObjSpawn.SpawnInfo spawnInfo, List<int> itemList)
    {
        if (parent == null || itemList == null)
            return null;

        GameObject model = (GameObject)ResourceLoader.Load("Prefabs/Operable/Corpse", typeof(GameObject));
        if (model == null)
            return null;

        GameObject item = LoadMachine.InstantiateObject(model, Vector3.zero, Quaternion.identity) as GameObject;
        if (item == null)
            return null;

        item.transform.parent = parent.transform;
        item.transform.position = new Vector3(spawnInfo.position.x, spawnInfo.position.y, spawnInfo.position.z);
        item.transform.rotation = spawnInfo.rotation;
        item.tag = "Thing";

        OperableCorpse opItem = item.AddComponent<OperableCorpse>();
        opItem.type = OperableItemType.Op_Corpse;
        opItem.DropItemIDList = itemList;
        opItem.useAble = true;
        opItem.bState = false;
        opItem.index = OPERABLE_INDEX;
        OPERABLE_INDEX++;

        Player player = SceneManager.RoleMan.GetPlayer();
        if (player != null)
        {
            player.AddEnableOperable(opItem);
        }

        return opItem;
    }

    public override void Call()
    {
        Player player = SceneManager.RoleMan.GetPlayer();
        if (player == null)
            return;

        PickPlane.m_Inst.Clear();
        // Same pair layout as the chest: even index is the ID, odd index is the paired value.
        for (int i = 0; i < DropItemIDList.Count; i += 2)
        {
            PickPlane.m_Inst.AddData((ulong)DropItemIDList[i], DropItemIDList[i + 1]);
        }

        PickPlane.m_Inst.ShowPlane(true, 0f);
        PickPlane.m_Inst.linkOperable = this;

        // While bState is true, Update does not let the lifetime expire, until CloseCallBack
        // clears the flag.
        bState = true;
    }

    public override void CloseCallBack(List<int> idList)
    {
        DropItemIDList.Clear();
        for (int i = 0; i < idList.Count; i++)
        {
            DropItemIDList.Add(idList[i]);
        }
        // An empty list disables the corpse, which Update then destroys.
        if (DropItemIDList == null || DropItemIDList.Count == 0)
        {
            useAble = false;
        }
        else
        {
            bState = false;
        }
    }

    void Update()
    {
        LiftTime -= Time.deltaTime;
        // Either condition removes the corpse; e.g. at 130 s with the plane still open nothing
        // happens until CloseCallBack runs. If there is no player, removal waits until one exists.
        if ((LiftTime < 0.0f && bState == false) || (useAble == false))
        {
            Player player = SceneManager.RoleMan.GetPlayer();
            if (player == null)
                return;

            player.RemoveEnableOperable(this);
            Object.Destroy(gameObject);
        }
    }
}
