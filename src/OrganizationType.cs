/*
 * Side names used by some skills (OT_NONE: a role without a side).
 */
public class OrganizationType
{
	public const ORG_TYPE OT_NONE = (ORG_TYPE)(-1);
	public const ORG_TYPE OT_PLAYER = ORG_TYPE.OT_PLAYER;
	public const ORG_TYPE OT_MONSTER = ORG_TYPE.OT_MONSTER;
	public const ORG_TYPE OT_NPC = ORG_TYPE.OT_NPC;
}
