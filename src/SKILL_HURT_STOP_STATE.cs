/*
 * Stop-animate flags of SkillUpdateZZCC; their union (3) frees the caster from SHOOT_MIDDLE.
 */
public class SKILL_HURT_STOP_STATE
{
	public const short SHSS_BACK = 1;
	public const short SHSS_HORI = 2;
}
