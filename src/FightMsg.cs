/*
 * Fight message constants: the hit behaviours a hit asks of its target (FightInfo.hurtBev), with
 * the values of RoleHurtBevType.
 */
public class FightMsg
{
	public class HURT_BEVAVIOR_TYPE
	{
		public const int HURT_BEVAVIOR_TYPE_NORMAL = RoleHurtBevType.NORMAL;
		public const int HURT_BEVAVIOR_TYPE_BACK = RoleHurtBevType.BACK;
		public const int HURT_BEVAVIOR_TYPE_FALL = RoleHurtBevType.DOWN;
		public const int HURT_BEVAVIOR_TYPE_FLY = RoleHurtBevType.FLY;
	}
}
