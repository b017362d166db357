/// <summary>
/// Command ids of the scene-script runner (GameData.Instance.ScrMan.Exec) in the 128 command
/// set. CF_HelpEvent (44) starts the help step whose id is the parameter (SM_HelpEnable.ExecHelp).
/// </summary>
public enum CMD_FUNCTION_128
{
	CF_HelpEvent = 44
}
