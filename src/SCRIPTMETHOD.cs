/*
 * Scene-script modules (GameData.Instance.ScrMan.Exec) that skills run by name.
 */
public enum SCRIPTMETHOD
{
	/// <summary>
	/// The broadcast message of the red-sand skill: module 44 shows the message whose id follows.
	/// </summary>
	SCRIPTMETHOD_SKILL_HONGSHA_1 = 44,
}
