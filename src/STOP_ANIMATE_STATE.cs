/*
 * Stop-animate names of the BY, SGMX, KL and RushEx1 skills; values as in SKILL_STOP_ANIMATE_STATE.
 */
public class STOP_ANIMATE_STATE
{
	public const short STANDBY = SKILL_STOP_ANIMATE_STATE.SSAS_ATK;
	public const short STOP_ANIMATE_U_B = SKILL_STOP_ANIMATE_STATE.SSAS_ATK;
	public const short SAS_ATTACK_2 = SKILL_STOP_ANIMATE_STATE.SSAS_ATK;
}
