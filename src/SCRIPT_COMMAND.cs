/// <summary>
/// Command ids of the scene-script runner (GameData.Instance.ScrMan.Exec) that code sends directly.
/// NC_BATTLEINFO shows a line of battle information: (text, 0 with the speaker's name / 1 without).
/// </summary>
public enum SCRIPT_COMMAND
{
    NC_BATTLEINFO = 1000
}
