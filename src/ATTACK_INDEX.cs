/*
 * Hit actions that the skills give to EffectColliderProperty.Start by name; the value is the
 * ACTION_INDEX the fight module plays on the role that is hit.
 */
public enum ATTACK_INDEX
{
	/// <summary>
	/// The common hit of an attack's first blows: ACTION_INDEX.AN_BEATTACK_0 (380).
	/// </summary>
	ST_IE_COMMON_ATTACK_BEGIN = (int)ACTION_INDEX.AN_BEATTACK_0,
}
