/*
 * Stop-animate names of the FL talisman skills (states NONE 0 ... END 5).
 */
public class SKILL_STATUS
{
	public const short SS_Middle = 3;
	public const short SS_EDN = 5;
}
