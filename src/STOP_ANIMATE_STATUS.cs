/*
 * Stop-animate name of the KL skills; values as in SKILL_STOP_ANIMATE_STATE.
 */
public class STOP_ANIMATE_STATUS
{
	public const short STOP_SHOOTSTATUS = SKILL_STOP_ANIMATE_STATE.SSAS_ATK;
}
