/*
 * The save data of the running game and the headers of the save slots. SDSave is what the game
 * has saved or loaded last (a new game starts with an empty one); level components read the
 * current scene's record from it when a level starts. GetSaveInfo reads a slot's header from its
 * file (null for an empty or broken slot). GetOperableSaveData takes the records of the operables
 * (chests, herbs, organs, corpses) of the running level; RestoreOperables gives each operable of
 * the level its saved record back: records and operables are paired by type and table id, in the
 * order of their indexes (the order in which the level made them).
 */
using System.Collections.Generic;
using UnityEngine;
using UnityUtility;

public class SDManager
{
    public static SaveData SDSave = new SaveData();

    /// <summary>
    /// The record of the scene the player is in; null before any scene is known.
    /// </summary>
    public static SaveData.SDSceneDate GetCurSceneDate()
    {
        if (SDSave == null || SceneManager.scenenInfo == null)
            return null;
        SaveData.SDSceneDate scene;
        if (SDSave.Scenes.TryGetValue(SceneManager.scenenInfo.id, out scene))
            return scene;
        return null;
    }

    public static SaveInfo GetSaveInfo(SaveLoadManager.tagSL slot)
    {
        SaveData data = SaveLoadManager.ReadFile(slot);
        if (data == null)
            return null;
        return data.Info;
    }

    public static SaveInfo GetAutoSaveInfo()
    {
        return GetSaveInfo(SaveLoadManager.tagSL.Save_Auto);
    }

    static List<OperableItemBase> LevelOperables()
    {
        List<OperableItemBase> list = new List<OperableItemBase>();
        foreach (Object obj in Object.FindObjectsOfType(typeof(OperableItemBase)))
        {
            OperableItemBase op = obj as OperableItemBase;
            if (op != null)
                list.Add(op);
        }
        list.Sort(delegate(OperableItemBase a, OperableItemBase b) { return a.index.CompareTo(b.index); });
        return list;
    }

    /// <summary>
    /// The saved records of the level's operables, in index order.
    /// </summary>
    public static List<OperableSaveDataBase> GetOperableSaveData()
    {
        List<OperableSaveDataBase> list = new List<OperableSaveDataBase>();
        foreach (OperableItemBase op in LevelOperables())
        {
            OperableSaveDataBase data = op.GetSaveData();
            if (data != null)
                list.Add(data);
        }
        return list;
    }

    /// <summary>
    /// Puts the current scene's saved operable records back on the level's operables; returns how
    /// many took their record.
    /// </summary>
    public static int RestoreOperables()
    {
        SaveData.SDSceneDate scene = GetCurSceneDate();
        if (scene == null)
            return 0;
        List<OperableSaveDataBase> records = new List<OperableSaveDataBase>(scene.OperableList);
        records.Sort(delegate(OperableSaveDataBase a, OperableSaveDataBase b) { return a.index.CompareTo(b.index); });
        int restored = 0;
        foreach (OperableItemBase op in LevelOperables())
        {
            for (int i = 0; i < records.Count; i++)
            {
                if (records[i].type == op.type && records[i].id == op.id)
                {
                    if (op.CreateBySaveData(records[i]))
                        restored++;
                    records.RemoveAt(i);
                    break;
                }
            }
        }
        return restored;
    }
}
