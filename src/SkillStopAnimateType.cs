/*
 * Stop-animate name of the LFY skills; values as in SKILL_STOP_ANIMATE_STATE.
 */
public class SkillStopAnimateType
{
	public const short SKILL_STOP_ANIMATE_TYPE_USE_ATTACK_SPEED = SKILL_STOP_ANIMATE_STATE.SSAS_ATK;
}
