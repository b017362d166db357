/*
 * Stop-animate names of SkillUpdate.cs and the TL skills; values as in SKILL_STOP_ANIMATE_STATE.
 */
public class ROLE_ACTION
{
	public const short STAND = SKILL_STOP_ANIMATE_STATE.SSAS_ATK;
	public const short STATE_GIANT_SKILL = SKILL_STOP_ANIMATE_STATE.SSAS_NEVER;
}
