/*
 * Builds a harm object from its table row: finds the row by ID, loads the prefab by ResourceId,
 * instantiates it, and adds a HarmMonoBase that carries the row's harm data.
 */
using UnityEngine;

public class HarmObjectManager : SingletonMono<HarmObjectManager>
{

    public HarmObjectManager()
    {

    }

    public HarmMonoBase CreadHarmObject(int id)
    {

        HarmObjectData.Data harmData = Singleton<HarmObjectData>.GetInstance().GetData(id);
        // Returns null when either the ID or its resource is missing.
        if (harmData == null)
        {
            return null;
        }

        GameObject resObj = Singleton<CResourcesStaticManager>.GetInstance().GetRes(harmData.ResourceId, typeof(GameObject)) as GameObject;
        if (resObj == null)
            return null;

        GameObject go = LoadMachine.InstantiateObject(resObj) as GameObject;
        ComponentStateControl.CheckStateControl(go);
        HarmMonoBase harmMono = go.AddComponent<HarmMonoBase>();
        harmMono.harmData = harmData.harmData;

        return harmMono;
    }
}
