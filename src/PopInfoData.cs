/// <summary>
/// Plain holder for one pop-up config line, filled by PopInfo in file column order.
/// </summary>
public class PopInfoData
{
    public int ID;
    public int RoleId;
    public string PopString;
    public int AniIndex;

    public ACTIVE_TYPE ActiveType;
    public float Dist;
    public int ModId;
    public int ScrId;
    public float ShowTime;

    public PopInfoData()
    {
    }
}
