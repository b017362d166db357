/*
 * Defines the base widget lifecycle (Create, Play, Stop, Pause, AfterPausePlay, Release) and the
 * FantasyGod holder of the shared FantasyExecute. Stop and Release call back through
 * FantasyGod.Instance.Actor, so FantasyGod.Create must run before any widget stops or is released.
 */
using UnityEngine;

/// <summary>
/// RequireComponent makes sure a CWidgetData exists, which the Data getter fetches again on every
/// access.
/// </summary>
[RequireComponent(typeof (CWidgetData))]
public class CFantasyWidget : MonoBehaviour
{  
	public string Desc = "Fantasy Widget 基础组件";
	public bool IsStop = false;
	public bool IsRelease = false;
    public CWidgetData Data
    {
        get
        {
            return gameObject.GetComponent<CWidgetData>();
        }
    }
	// Use this for initialization
    void Start()
	{

	}
    void OnDrawGizmos()
    {
        Gizmos.DrawIcon(transform.position + Vector3.up, "FantasyFlag.png");
    }

    public virtual bool Create()
    {
        return true;
    }
    /// <summary>
    /// Resets both flags. Overrides that do not call it, such as the three widgets in
    /// FantasyExecute.cs, leave IsStop as it was.
    /// </summary>
    public virtual bool Play()
    {
        IsStop = false;
        IsRelease = false;
        return true;
    }
    public virtual void Stop()
    {
        IsStop = true;
        FantasyGod.Instance.Actor.OnEndExecuteHandle(this.Data.SceneName, this.Data.ID);
    }
    public virtual void Pause()
    { 
    }
    public virtual void AfterPausePlay()
    {
    }
    /// <summary>
    /// Flags the widget, then asks the executor to kill every widget registered with the same scene
    /// and id, which destroys this object and removes it from the running list.
    /// </summary>
    public virtual void Release()
    {
        IsRelease = true;
        FantasyGod.Instance.Actor.KillExecuteHandle(this.Data.SceneName, this.Data.ID);
    }
}
public class FantasyGod
{
    public static FantasyGod Instance;
    public FantasyExecute Actor = new FantasyExecute();
    public bool IsCreated = false;

    /// <summary>
    /// Create publishes this instance as the static Instance; a later Create call replaces it.
    /// </summary>
    public bool Create()
    {
        Instance = this;
        IsCreated = true;
        return true;
    }
    public void FixUpdate()
    {
        if (Actor != null)
        {
            Actor.FixUpdate();
        }
    }

    public void Update()
    {
        if (Actor != null)
        {
            Actor.Update();
        }
    }
    private Camera _sceneCamera = null;
    public Camera SceneCamera
    {
        get
        {
            // The lookup is retried on each access until a camera is found, and an error is logged
            // on every access that still finds none.
            if (_sceneCamera == null)
            {
                GameObject obj = Singleton<ActorManager>.GetInstance().MainCamera;
                if (obj != null)
                {
                    _sceneCamera = obj.GetComponent<Camera>();
                }
            }


            if (_sceneCamera == null)
            {
                Debug.LogError("FantasyGod : SceneCamera error!");
            }
            return _sceneCamera;
        }
    }
}
