/*
 * Scene-script modules (GameData.Instance.ScrMan.Exec) that fire stage triggers.
 */
public enum ENUM_TRIGGER_EVENT_TYPE
{
	/// <summary>
	/// Fires the stage event whose id follows, with its state (module 51, the stage-event module).
	/// </summary>
	ETET_STAGE_ROLE_HP = 51,
}
