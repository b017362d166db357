/*
 * The game's single way to load an asset by its path under Resources. Loaded assets are kept in a
 * cache keyed by path and type, so repeated loads of the same prefab, table or texture return the
 * same object without going back to Resources. UnloadUnusedAssets empties the cache and lets the
 * engine free what nothing else holds.
 */
using System.Collections.Generic;
using UnityEngine;

public class ResourceLoader
{
    static Dictionary<string, Object> m_mapCache = new Dictionary<string, Object>();

    public static Object Load(string path, System.Type type)
    {
        if (string.IsNullOrEmpty(path))
            return null;

        if (type == null)
            type = typeof(Object);

        string key = type.FullName + ":" + path;
        Object obj;
        if (m_mapCache.TryGetValue(key, out obj) && obj != null)
            return obj;

        obj = Resources.Load(path, type);
        if (obj == null)
        {
            Debug.LogWarning("ResourceLoader: cannot load " + path);
            m_mapCache.Remove(key);
            return null;
        }

        m_mapCache[key] = obj;
        return obj;
    }

    /// <summary>
    /// Drops one cached asset, so the next Load of that path and type goes back to Resources.
    /// </summary>
    public static void Unload(string path, System.Type type)
    {
        if (string.IsNullOrEmpty(path))
            return;
        if (type == null)
            type = typeof(Object);
        m_mapCache.Remove(type.FullName + ":" + path);
    }

    public static void UnloadUnusedAssets()
    {
        m_mapCache.Clear();
        Resources.UnloadUnusedAssets();
    }
}
