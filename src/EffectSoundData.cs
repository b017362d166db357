/*
 * The timed sounds of one effect, parallel arrays with one entry per sound: the sound id, the time
 * after the effect starts when it plays, whether it follows the effect object, and whether it
 * loops. An effect without sounds has empty arrays.
 */
public class EffectSoundData
{
    public int[] SoundID = new int[0];
    public float[] SoundTime = new float[0];
    public bool[] IsFollow = new bool[0];
    public bool[] IsSoundLoop = new bool[0];

    public EffectSoundData()
    {
    }

    public EffectSoundData(int count)
    {
        SoundID = new int[count];
        SoundTime = new float[count];
        IsFollow = new bool[count];
        IsSoundLoop = new bool[count];
    }
}
