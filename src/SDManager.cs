/*
 * The save data of the running game and the headers of the save slots. SDSave is what the game
 * has saved or loaded last (a new game starts with an empty one); level components read the
 * current scene's record from it when a level starts. GetSaveInfo reads a slot's header from its
 * file (null for an empty or broken slot).
 */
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
}
