/*
 * Ids in the effect table (EffectTableManager) of the effects that some skills play by name
 * instead of reading the id from their record.
 */
public enum EffectEnum
{
	/// <summary>
	/// The marker of a flying stone's landing point (ZMMD).
	/// </summary>
	POINT = 801,
	/// <summary>
	/// The flying stone itself, a ray effect (ZMMD).
	/// </summary>
	FLYSTONE = 802,
	/// <summary>
	/// The stone's hit, played where it struck (ZMMD).
	/// </summary>
	STONE_EFFECT_HIT = 803,
	/// <summary>
	/// The glow bound to the caster's body when skill 41007 starts (ZMLH).
	/// </summary>
	JHXS_ON = 804,
	/// <summary>
	/// The fire ball's hit (ZMLH, the first two hits).
	/// </summary>
	HUOQIU_EXP = 805,
	/// <summary>
	/// The fire ball's exploding hit (ZMLH, the later hits).
	/// </summary>
	HUOQIUBAOZA_EXP = 806,
	/// <summary>
	/// The mark played at every point of the JYBSS skill, with its start effect.
	/// </summary>
	KZSY = 807,
}
