/*
 * Loads two flat token lists once, in the constructor. One list maps a ground type name to a
 * footstep sound ID and an effect ID. The other maps an animation index and weapon type pair to an
 * array of step times. Ground type lookups fall back to the "None" entry and then to 0. Time
 * lookups fall back to weapon type 0 for the same animation and then to null.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerWalkSoundData : Singleton<PlayerWalkSoundData>
{
    private const string SOUNND_CONGIG = "conf/PlayerWalkSound";
    private const string TIME_CONFIG = "conf/PlayerWalkTime";
    private const string DEFAULT_TYPE = "None";

    Dictionary<string, int> soundInfo = new Dictionary<string, int>();

    Dictionary<string, int> effectInfo = new Dictionary<string, int>();

    Dictionary<int, float[]> timeInfo = new Dictionary<int, float[]>();

    public PlayerWalkSoundData()
    {
        ReadData();
    }

    public int GetSoundID(string groundType)
    {
        if (soundInfo.ContainsKey(groundType))
            return soundInfo[groundType];

        if (soundInfo.ContainsKey(DEFAULT_TYPE))
            return soundInfo[DEFAULT_TYPE];

        return 0;
    }

    public int GetEffectID(string groundType)
    {
        if (effectInfo.ContainsKey(groundType))
            return effectInfo[groundType];

        if (effectInfo.ContainsKey(DEFAULT_TYPE))
            return effectInfo[DEFAULT_TYPE];

        return 0;
    }

    /// <summary>
    /// Tries the exact weapon type first, then weapon type 0. For example, animation 3 with weapon
    /// 2 checks key 20003 and then key 3.
    /// </summary>
    public float[] GetSoundtime(int aniIndex, int weaponType)
    {
        int id = CreatID(aniIndex, weaponType);

        if (timeInfo.ContainsKey(id))
            return timeInfo[id];

        id = CreatID(aniIndex, 0);

        if (timeInfo.ContainsKey(id))
            return timeInfo[id];

        return null;
    }

    /// <summary>
    /// Packs both values into one int key, so weapon 2 and animation 15 give 20015. An animation
    /// index of 10000 or more would land on the next weapon type's keys.
    /// </summary>
    private int CreatID(int aniIndex, int weaponType)
    {
        return 10000 * weaponType + aniIndex;
    }

    void ReadData()
    {
        List<string> timeList = UnityUtility.UtilityLoader.LoadConfText(TIME_CONFIG);
        // An empty time table returns before the sound table is read, which leaves the sound and
        // effect maps empty as well.
        if (timeList.Count <= 0)
            return;

        timeInfo.Clear();

        int index = 0;

        // Each record is three tokens: animation index, weapon type, and a combined float string.
        // A count that is not a multiple of three runs past the end of the list, and a repeated
        // key throws from Add.
        while (index < timeList.Count)
        {
            int ani = int.Parse(timeList[index++]);
            int watype = int.Parse(timeList[index++]);

            float[] part = UtilityStringData.GetFloatFromCombineStr(timeList[index++]);
            timeInfo.Add(CreatID(ani, watype), part);
        }

        List<string> infoList = UnityUtility.UtilityLoader.LoadConfText(SOUNND_CONGIG);
        soundInfo.Clear();
        effectInfo.Clear();

        if (infoList.Count <= 0)
            return;

        int i = 0;
        // Each record is three tokens: ground type name, sound ID, effect ID. The name keys both
        // maps, so a repeated name throws from Add.
        while (i < infoList.Count)
        {
            string str = infoList[i++];
            int sound = int.Parse(infoList[i++]);
            int efx = int.Parse(infoList[i++]);

            soundInfo.Add(str, sound);
            effectInfo.Add(str, efx);
        }
    }
}
