/*
 * The scene: its role manager (RoleMan), the current scene's info (scenenInfo) and the teleport
 * that led into it (currentTeleport), and level changes. SceneManager is a component that Main
 * adds once (it survives level loads); its Update runs the roles, the level's distance culling
 * (ObjectsMan) and its point lights (PointLightMan), which each level load sets up. LoadLevel moves the player
 * inside the scene or loads another level (the roles and trigger areas of the old level are
 * removed; once it is loaded the player is put at the current teleport's target point or the
 * scene's start point, the scene's teleports are placed, a save being loaded puts him where he
 * was saved and the level entered counts for the achievements naming it); LoadLanding goes back
 * to the landing scene.
 */
using UnityEngine;

public class SceneManager : MonoBehaviour
{
	public static SceneManager Instance;

	/// <summary>
	/// 角色管理器
	/// </summary>
	public static RoleManager RoleMan = new RoleManager();

	/// <summary>
	/// 当前场景信息
	/// </summary>
	public static SceneInfo scenenInfo;

	/// <summary>
	/// 当前使用的传送门
	/// </summary>
	public static TeleportInfo currentTeleport;

	/// <summary>
	/// The scene LoadLanding goes to.
	/// </summary>
	public static string LandingScene = Scene.CHARACTER_LOGIN;

	/// <summary>
	/// The level being loaded, placed once the load is done (OnLevelWasLoaded).
	/// </summary>
	private static bool s_bPlaceAfterLoad = false;

	void Awake()
	{
		if (Instance != null && Instance != this)
		{
			Destroy(this);
			return;
		}
		Instance = this;
		if (RoleMan == null)
			RoleMan = new RoleManager();
		DontDestroyOnLoad(gameObject);
	}

	/// <summary>
	/// The level's distance culling (the CullableItems placed in it) and its point lights, which
	/// only those near the player keep on.
	/// </summary>
	public ObjectsManager ObjectsMan = new ObjectsManager();
	public PointLightMan PointLightMan = new PointLightMan();

	void Update()
	{
		if (RoleMan != null)
			RoleMan.Process();
		ObjectsMan.Process();
		PointLightMan.Process();
	}

	/// <summary>
	/// Loads level name. bNewScene false: only moves the player to the teleport's target point in
	/// this scene. A known scene name becomes scenenInfo. The player is placed at currentTeleport's
	/// target point when it leads into this scene (a teleport, the way back out of a multiverse
	/// space), else at the scene's start point. bUseTeleport tells that the level is entered by a
	/// teleport; bAsync is accepted for the loading screen and loads at once here.
	/// </summary>
	public static void LoadLevel(string name, bool bNewScene, bool bUseTeleport, bool bAsync)
	{
		if (!bNewScene)
		{
			PlacePlayer();
			return;
		}
		if (GameData.Instance != null && GameData.Instance.cacheData != null)
		{
			SceneInfo named = GameData.Instance.cacheData.getSceneInfo(name);
			if (named != null)
				scenenInfo = named;
		}
		if (RoleMan != null)
			RoleMan.ClearRoles(true);
		GameData.Instance.AreaMan.Clear();
		if (Instance != null)
			Instance.ObjectsMan.Clear();
		s_bPlaceAfterLoad = true;
		s_strLoading = name;
		Application.LoadLevel(name);
	}

	void OnLevelWasLoaded(int level)
	{
		if (s_bPlaceAfterLoad)
			AfterLoad();
	}

	private static string s_strLoading;

	private static void AfterLoad()
	{
		s_bPlaceAfterLoad = false;
		if (scenenInfo == null || scenenInfo.name != s_strLoading)
			return;
		PlacePlayer();
		TeleportManager.InitTeleport(scenenInfo.id);
		SaveLoadManager.OnLevelLoaded();
		Player player = RoleMan != null ? RoleMan.GetPlayer() : null;
		if (player != null)
			player.SystemHandbook.RecordEvent(AchievementData.ACH_CONDITION.LEVEL, scenenInfo.id, 1);
		if (Instance != null)
		{
			Instance.ObjectsMan.Init();
			Instance.PointLightMan.Init();
		}
	}

	/// <summary>
	/// Puts the player at the teleport's target point or at the scene's start point. The teleport
	/// is used up on arrival, so a later load without one starts at the start point.
	/// </summary>
	private static void PlacePlayer()
	{
		Player player = RoleMan != null ? RoleMan.GetPlayer() : null;
		if (player == null)
			return;
		if (currentTeleport != null && (scenenInfo == null || currentTeleport.targetSceneId == scenenInfo.id))
		{
			player.SetPos(new Vector3(currentTeleport.playerX, currentTeleport.playerY, currentTeleport.playerZ));
			player.SetRat(Quaternion.Euler(0f, currentTeleport.rotY, 0f));
			currentTeleport = null;
		}
		else if (scenenInfo != null)
		{
			player.SetPos(new Vector3(scenenInfo.posX, scenenInfo.posY, scenenInfo.posZ));
			player.SetRat(Quaternion.Euler(0f, scenenInfo.rotY, 0f));
		}
		if (scenenInfo != null)
		{
			PlayerInfo.PLAYER_REVIVE_POSITION = new Vector3(scenenInfo.revive_x, scenenInfo.revive_y, scenenInfo.revive_z);
			PlayerInfo.PLAYER_REVIVE_ROTATION = new Vector3(0f, scenenInfo.revive_rot_y, 0f);
		}
	}

	/// <summary>
	/// Back to the landing scene: the scene's roles are removed, a dead player is revived.
	/// </summary>
	public static void LoadLanding()
	{
		currentTeleport = null;
		Player player = RoleMan != null ? RoleMan.GetPlayer() : null;
		if (player != null && (player.IsDead() || player.IsDieing()))
			player.Revive();
		GameTime.Start();
		LoadLevel(LandingScene, true, false, false);
	}
}
