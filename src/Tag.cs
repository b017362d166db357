/*
 * 各类标签类
 */

public class Tag
{
	//主角标签
	public const string PLAYER = "Player";
	//怪物标签
	public const string MONSTER = "Monster";
	//东西标签
	public const string THING = "Thing";
	//摄像机标签
	public const string MAIN_CAMERA = "MainCamera";
	//GUI标签
	public const string GUI = "GUI";
	//地形标签
	public const string TERRAIN = "Terrain";
	//破碎的东西标签
	public const string BROKEN_ITEM = "BrokenItem";
	//UI摄像机标签
	public const string UICamera = "UICam";
	//主场景运行逻辑摄像机标签
	public const string GameArea = "GameArea";

	/// <summary>
	/// The values above must match tags defined in the Unity project, or tag comparisons will fail.
	/// </summary>
	public string ClassName = "Tag";
}
