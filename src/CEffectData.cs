/*
 * One row of the effect table: the effect id, its name, its type (how EffectManager places it:
 * fixed at a point, bound to an object, flying along a ray, following a target, spanning two
 * points, or a camera effect), the resource id of its prefab in the resource table, its lifetime
 * in seconds (zero or less: until deleted) and its timed sounds.
 */
using System;
using System.Collections.Generic;

public class CEffectData
{
    /// <summary>
    /// The type codes of the Type column.
    /// </summary>
    public enum EFFECT_TYPE
    {
        EFFECT_TYPE_NONE = 0,
        EFFECT_TYPE_FIXURE = 1,
        EFFECT_TYPE_BIND = 2,
        EFFECT_TYPE_RAY = 3,
        EFFECT_TYPE_FLLOW = 4,
        EFFECT_TYPE_TWO_POINTS = 5,
        EFFECT_TYPE_CAMERA = 10,
    }

    /// <summary>
    /// The bind kinds of the Type column.
    /// </summary>
    public enum BINDTYPE
    {
        BIND_NONE = 0,
        BIND_BIND = 2,
    }

    public int ID;
    public string Name;
    public int Type;
    public int ResId;
    public float LastTime;
    public EffectSoundData effectSoundData = new EffectSoundData();

    /// <summary>
    /// Reads one record from the flat cell list: id, name, type, resource id, lifetime, the sound
    /// count N and then N groups of sound id, time, follow (0/1) and loop (0/1).
    /// </summary>
    public void TextRead(List<string> list, ref int index)
    {
        ID = Convert.ToInt32(list[index++]);
        Name = list[index++];
        Type = Convert.ToInt32(list[index++]);
        ResId = Convert.ToInt32(list[index++]);
        LastTime = Convert.ToSingle(list[index++], System.Globalization.CultureInfo.InvariantCulture);

        int count = Convert.ToInt32(list[index++]);
        effectSoundData = new EffectSoundData(count);
        for (int i = 0; i < count; i++)
        {
            effectSoundData.SoundID[i] = Convert.ToInt32(list[index++]);
            effectSoundData.SoundTime[i] = Convert.ToSingle(list[index++], System.Globalization.CultureInfo.InvariantCulture);
            effectSoundData.IsFollow[i] = Convert.ToInt32(list[index++]) != 0;
            effectSoundData.IsSoundLoop[i] = Convert.ToInt32(list[index++]) != 0;
        }
    }
}
