/// <summary>
/// Kinds of hit reaction (FightInfo.hurtBev), built by RoleHurtBevFactory.GetHurtBev.
/// </summary>
public class RoleHurtBevType
{
    public const int NORMAL = 0;
    public const int BACK = 1;
    public const int DOWN = 2;
    public const int FLY = 3;
    public const int FALLBACK = 4;
    public const int STAND = 5;
    public const int ShaRuHuanBev1 = 6;
    public const int ShaRuHuanBev2 = 7;
    public const int ShaRuHuan1 = 8;
}
