using UnityEngine;
using System.Collections.Generic;

public class UtilityPlayerResLoader
{
    /// <summary>
    /// The attack table is looked up by weaponType, and only the animation entry whose ID equals
    /// attackLevel contributes resources.
    /// </summary>
    /// <summary>
    /// Loads every asset of a preload list (UtilityRoleResource); empty paths are skipped.
    /// </summary>
    public static void LoadRes(KeyValuePair<string, System.Type>[] resPaths)
    {
        if (resPaths == null)
            return;
        for (int i = 0; i < resPaths.Length; i++)
        {
            if (!string.IsNullOrEmpty(resPaths[i].Key))
                ResourceLoader.Load(resPaths[i].Key, resPaths[i].Value);
        }
    }

    public static void LoadPlayerAttackRes(int attackLevel, int weaponType)
    {
        KeyValuePair<string, System.Type>[] resPaths = UtilityRoleResource.GetAttackTableResource(weaponType, attackLevel);
        if (resPaths == null)
            return;

        for (int i = 0; i < resPaths.Length; i++)
        {
            // Empty paths come from lookups that found nothing and are skipped.
            if (string.IsNullOrEmpty(resPaths[i].Key))
                continue;
            ResourceLoader.Load(resPaths[i].Key, resPaths[i].Value);
        }
    }

    public static void UnLoadPlayerAttackRes(int attackLevel, int weaponType)
    {
        KeyValuePair<string, System.Type>[] resPaths = UtilityRoleResource.GetAttackTableResource(weaponType, attackLevel);
        if (resPaths == null)
            return;

        for (int i = 0; i < resPaths.Length; i++)
        {
            if (string.IsNullOrEmpty(resPaths[i].Key))
                continue;
            // Unloading must use the same path and type pairs as loading, so both methods share
            // one lookup.
            LoadMachine.DeleteAsset(resPaths[i].Key, resPaths[i].Value, false);
        }
    }

}
