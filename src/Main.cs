/*
 * The game's root component. The host puts it on a GameObject named Main; it keeps itself across
 * level loads, and other classes use it (Main.Instance) as the parent of what they spawn and to
 * run their coroutines and timers.
 */
using UnityEngine;

public class Main : MonoBehaviour
{
    public static Main Instance;

    void Awake()
    {
        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    void Start()
    {
        Debug.Log("Main started");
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
