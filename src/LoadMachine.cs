/*
 * Creates scene objects from loaded assets and releases assets again. The static
 * InstantiateObject overloads are the one place where prefabs become scene objects; a null
 * prefab gives null instead of an engine exception. When MapControl attaches a LoadMachine for an
 * asynchronous map load it clears isLoadCompleted; the machine sets it again on its next frame.
 */
using UnityEngine;

public class LoadMachine : MonoBehaviour
{
    public static bool isLoadCompleted = true;

    /// <summary>
    /// Loads through ResourceLoader are synchronous, so by the first frame after the machine is
    /// attached every requested asset is in.
    /// </summary>
    void Update()
    {
        isLoadCompleted = true;
    }

    public static Object InstantiateObject(Object original)
    {
        if (original == null)
        {
            Debug.LogWarning("LoadMachine: instantiate of a null object");
            return null;
        }
        return Object.Instantiate(original);
    }

    public static Object InstantiateObject(Object original, Vector3 position, Quaternion rotation)
    {
        if (original == null)
        {
            Debug.LogWarning("LoadMachine: instantiate of a null object");
            return null;
        }
        return Object.Instantiate(original, position, rotation);
    }

    /// <summary>
    /// Forgets a loaded asset by the same path and type it was loaded with; with unloadNow the
    /// engine frees unused assets at once.
    /// </summary>
    public static void DeleteAsset(string path, System.Type type, bool unloadNow)
    {
        ResourceLoader.Unload(path, type);
        if (unloadNow)
            Resources.UnloadUnusedAssets();
    }
}
