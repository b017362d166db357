/*
 * The harm part of a row of conf/HarmObjectTable (a bullet or blast). After the row's ID, skipped
 * column, ResourceId and Type come, tab-separated:
 *   LifeTime      seconds before the harm object ends by itself (0: never)
 *   MaxHitCount   hits after which it ends (0: no limit)
 *   HarmEffectID  effect spawned where it hits (0: none)
 *   DieEffectID   effect spawned where it ends (0: none)
 *   SoundIDs      sounds played when it starts, joined with '|' (0: none)
 */
using System;
using System.Globalization;

public class HarmMonoData
{
    public class SoundInfo
    {
        public int[] SoundID = new int[0];
    }

    public float lifeTime;
    public int maxHitCount;
    public int harmEffectID;
    public int dieEffectID;
    public SoundInfo soundData = new SoundInfo();

    public void ReadData(string[] strs, ref int i)
    {
        lifeTime = float.Parse(strs[i++], System.Globalization.CultureInfo.InvariantCulture);
        maxHitCount = int.Parse(strs[i++]);
        harmEffectID = int.Parse(strs[i++]);
        dieEffectID = int.Parse(strs[i++]);
        if (i < strs.Length)
        {
            int[] ids = UtilityStringData.GetIntFromCombineStr(strs[i++]);
            soundData.SoundID = ids ?? new int[0];
        }
    }
}
