/*
 * Stop-animate states (CSkillBase.m_sStopAnimateState): the skill state from which the caster
 * may leave the skill state. Most skills run NONE 0, BEGIN 1, SHOOT_BEGIN 2, SHOOT_MIDDLE 3,
 * SHOOT_END 4, END 5; SSAS_NEVER keeps the caster in the skill until it ends.
 */
public class SKILL_STOP_ANIMATE_STATE
{
	public const short STOP_ANIMATE_STATE_BEGIN = 2;
	public const short STOP_ANIMATE_STATE_MIDDLE = 3;
	public const short SSAS_ATK = 4;
	public const short SSAS_014 = 4;
	public const short SSAS_NEVER = short.MaxValue;
}
