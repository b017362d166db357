/*
 * Global game constants: the help message ids that the item screens raise through
 * SM_HelpEnable.ExecHelp (the bottle mixing results).
 */
public class GameDefine_Globe
{
	public enum HELP_INFO_ID
	{
		HELP_BOTTLE_MIX_NULL = 1001,		// 没有放入任何材料
		HELP_BOTTLE_MIX_NOSRC = 1002,		// 缺少主材料
		HELP_BOTTLE_MIX_NOINCHOR = 1003,	// 缺少药引
		HELP_BOTTLE_MIX_SUCCED = 1004,		// 炼制成功
	}
}
