/*
 * Stop-animate name of SkillUpdateXZLBANANA; values as in SKILL_STOP_ANIMATE_STATE.
 */
public class STOP_STATE_TYPE
{
	public const short STOP_STATE_MOVEMENT = SKILL_STOP_ANIMATE_STATE.SSAS_ATK;
}
