/*
 * 场景相关的Id定义
 */
public class Scene
{
	/// -------- Scene ID -------------------
	//登陆场景ID
	public const string CHARACTER_LOGIN = "CharacterLogin";
	//创建角色场景ID
	public const string CHARACTER_CREATE = "CharacterCreate";
	//选择角色场景ID
	public const string CHARACTER_SELECT = "CharacterSelect";
	//移动动态层的场景ID
	public const string MAP_0001 = "map0001";
	/// <summary>
	/// These are const, so their values are copied into callers at compile time, and changing one
	/// needs those callers rebuilt.
	/// </summary>
	public const string MAP_0002 = "map0002";
	public const string MAP_0003 = "map0003";	//黑暗森林

    public const string NEW_SCENE = "NewScene";	
}
