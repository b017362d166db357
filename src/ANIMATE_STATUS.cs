/*
 * Stop-animate name of the MJ skills; values as in SKILL_STOP_ANIMATE_STATE.
 */
public class ANIMATE_STATUS
{
	public const short ANIMATE_STATUS_USESKILL = SKILL_STOP_ANIMATE_STATE.SSAS_ATK;
}
