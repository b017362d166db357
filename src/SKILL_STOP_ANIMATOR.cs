/*
 * Stop-animate name of the YY skills: the caster stays in the skill to its end.
 */
public class SKILL_STOP_ANIMATOR
{
	public const short STOP_ANIMATOR_ALL = SKILL_STOP_ANIMATE_STATE.SSAS_NEVER;
}
