/*
 * Side names seen from the player (OT_ENEMY: the monsters' side).
 */
public class ORGANIZATION_TYPE
{
	public const ORG_TYPE OT_FRIEND = ORG_TYPE.OT_PLAYER;
	public const ORG_TYPE OT_ENEMY = ORG_TYPE.OT_MONSTER;
	public const ORG_TYPE OT_NEUTRAL = ORG_TYPE.OT_NPC;
}
