/*
 * The game's root component. The host puts it on a GameObject named Main; it keeps itself across
 * level loads, and other classes use it (Main.Instance) as the parent of what they spawn and to
 * run their coroutines and timers.
 */
using UnityEngine;

public class Main : MonoBehaviour
{
    public static Main Instance;

    // The scene the game starts in (conf/SceneInfo).
    public const int FIRST_SCENE = 1;

    void Awake()
    {
        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    // Creates what the rest of the code reaches statically, in the order in which it is used; the
    // tables load through their loaders on first use.
    void Start()
    {
        // The log: mirrored into the day's file, and its overlay (Ctrl+L in the editor).
        PublishLog.Open();
        gameObject.AddComponent<Logger>();
        // Clocks, timers and input.
        gameObject.AddComponent<KeyManager>();
        // In the editor the back-quote key opens the GM console.
        if (Config.DEBUG)
            KeyManager.addUIKey(KeyConstant.BackQuote, GMConsole.OpenConsole);
        // The game's data: tables, script runner, item and shop managers.
        GameData data = GameData.Instance;
        Singleton<ScriptDataManager>.GetInstance().RegisterModules();
        // The interface: every screen registers and loads its prefab (the maps read the scene); the
        // HUD binds the hotkeys.
        SceneManager.scenenInfo = data.cacheData.getSceneInfo(FIRST_SCENE);
        HelpManager.Create();
        Singleton<EZGUIManager>.GetInstance().CreateGUI();
        // The scene with its roles, and the managers of effects, sound, skills, widgets and movies.
        gameObject.AddComponent<SceneManager>();
        SingletonMono<EffectManager>.GetInstance();
        SingletonMono<AudioManager>.GetInstance();
        CSkillManager skills = CSkillManager.Instance;
        FantasyAssist fantasy = FantasyAssist.Instance;
        MovieManager movies = MovieManager.MovieMag;
        // The player, then the first level.
        SceneManager.RoleMan.CreatePlayer();
        SceneManager.LoadLevel(SceneManager.scenenInfo.name, true, false, false);
        Debug.Log("Main started");
    }

    // Plays the queued radio announcements, one at a time, and moves the floating damage numbers.
    void Update()
    {
        GameData.Instance.RadioCenter.Update();
        Singleton<FloatShowContainer>.GetInstance().Update();
    }

    void OnApplicationQuit()
    {
        PublishLog.Close();
    }

    void OnDestroy()
    {
        if (Instance == this)
            Instance = null;
    }

    // Frees what nothing holds any more: unused assets, then managed memory.
    public void GC()
    {
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
    }

    public static void Quit()
    {
        Application.Quit();
    }
}
