/*
 * Collider parts of a role's body (the part ids that ModColliderProperty.Start arms, 1 to 5, as
 * AttackAnimationInfo's ColliderPart1..3 name them): a skill that hits with the caster's own body
 * arms the parts it names.
 */
public enum SKILL_HIT_ID
{
	SHI_PLAYER = 1,
	SHI_NPC = 2,
	SHI_BOSS = 3,
	SHI_BOX = 4,
	SHI_EXAMINE = 5,
}
