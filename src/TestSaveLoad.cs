/*
 * Editor-only debug holder for save data. In the editor it persists across scene loads and points
 * CurrentSaveData at SDManager.SDSave. ResetData copies a slot's data into the matching inspector
 * field.
 */
using UnityEngine;

public class TestSaveLoad:SingletonMono<TestSaveLoad>
{
    public SaveData CurrentSaveData;
    public SaveData SaveData1;
    public SaveData SaveData2;
    public SaveData SaveData3;
    public SaveData SaveData4;
    public SaveData SaveData5;

    public void Awake()
    {
        if (Application.isEditor)
        {
            DontDestroyOnLoad(gameObject);
            CurrentSaveData = SDManager.SDSave;
        }
    }


    public void ResetData(SaveLoadManager.tagSL sl, SaveData savedata)
    {
        // Save_0 maps to SaveData1, Save_One to SaveData2, and so on up to Save_Four; any other
        // tag changes nothing.
        if (sl == SaveLoadManager.tagSL.Save_0)
        {
            SaveData1 = savedata;
        }
        if (sl == SaveLoadManager.tagSL.Save_One)
        {
            SaveData2 = savedata;
        }
        if (sl == SaveLoadManager.tagSL.Save_Two)
        {
            SaveData3 = savedata;
        }
        if (sl == SaveLoadManager.tagSL.Save_Three)
        {
            SaveData4 = savedata;
        }
        if (sl == SaveLoadManager.tagSL.Save_Four)
        {
            SaveData5 = savedata;
        }
    }
}
