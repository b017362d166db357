/*
 * One skill of a simple enemy (MobCharacter): the animation it plays, the mana it needs, the
 * distances from which it may be used and the kind of effect its hit has.
 */
public class EnemySkill
{
	/// <summary>
	/// AET_NULL: a plain blow that hurts at once; AET_FIRE_BALL: a fire ball, which deals its
	/// damage itself.
	/// </summary>
	public enum ATK_EFFECT_TYPE
	{
		AET_NULL = 0,
		AET_FIRE_BALL = 1,
	}

	public string aniName = string.Empty;
	public float MpNeed;
	public float MinDistance;
	public float MaxDistance;
	public ATK_EFFECT_TYPE atkEffectType = ATK_EFFECT_TYPE.AET_NULL;
}
