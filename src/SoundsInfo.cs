/*
 * One row of the sound table: the sound id and the Resources path of its clip.
 */
public class SoundsInfo
{
    public int id;
    public string path;
}
