/*
 * The target types of a skill (what the skill aims at: nothing, a role, a fixed point, a point
 * and a direction), stored by the skills in their short m_sTargetType.
 */
namespace NS_RoleBaseFun
{
	public class ETargetType
	{
		public const short ETT_NONE = 0;
		public const short TargetTypeRole = 1;
		public const short TargetTypeFixedPos = 2;
		public const short SKT_POS = 3;
		public const short SKT_POS_DIR = 4;
	}
}
