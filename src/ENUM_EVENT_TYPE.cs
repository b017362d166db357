/*
 * Scene-script modules (GameData.Instance.ScrMan.Exec) of stage events.
 */
public enum ENUM_EVENT_TYPE
{
	/// <summary>
	/// Runs the stage event whose id follows, with its state (module 51, as ZMZF and YHXJPY send it).
	/// </summary>
	ENUM_EVENT_SPECIAL_ID_PLAY_ID = 51,
}
