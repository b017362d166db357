/*
 * Stop-animate name of the YHX skills; values as in SKILL_STOP_ANIMATE_STATE.
 */
public class GAMECHARACTER_NPCAISTATE
{
	public const short STAY_ON_GROUND = SKILL_STOP_ANIMATE_STATE.SSAS_ATK;
}
