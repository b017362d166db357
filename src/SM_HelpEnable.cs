/*
 * The script command that starts a tutorial help step (CMD_FUNCTION_128.CF_HelpEvent). ExecHelp
 * looks the id up in the HelpInfo table (loaded on first use) and hands the row to the help
 * manager. A one-time step already finished is not shown again.
 */
using UnityEngine;

public class SM_HelpEnable
{
	private static HelpInfo s_Table;

	public static HelpInfo Table
	{
		get
		{
			if (s_Table == null)
			{
				s_Table = new HelpInfo();
				s_Table.ReadHelpInfo();
			}
			return s_Table;
		}
	}

	public static bool ExecHelp(int helpId)
	{
		if (helpId <= 0 || Player.Instance == null)
		{
			return false;
		}
		HelpInfo info = Table.GetHelpByType(helpId);
		if (info == null)
		{
			Debug.LogWarning("SM_HelpEnable: no help row " + helpId);
			return false;
		}
		HelpBase.HelpItem item;
		if (info.m_Once && Player.Instance._helpBase.m_HelpGroup.TryGetValue(helpId, out item) && item.finished)
		{
			return false;
		}
		HelpManager.Create().Begin(info);
		return true;
	}
}
