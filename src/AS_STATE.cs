/*
 * Stop-animate name of SkillUpdatePT; values as in SKILL_STOP_ANIMATE_STATE.
 */
public class AS_STATE
{
	public const short ASS_ATTACK = SKILL_STOP_ANIMATE_STATE.SSAS_ATK;
}
