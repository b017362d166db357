/*
 * Stop-animate name of the buff-expanding skills: the caster stays until the END state (5).
 */
public class SKILL_UPDATE_BUFF
{
	public const short SUB_END = 5;
}
