/*
 * Spawns, tracks, controls and removes effect widgets keyed by a scene name plus an integer id,
 * and saves or restores that set. ExecuteHandle looks up a WidgetConfig. For a scene that is not
 * loaded it only queues the id in _ReadyRunWidget. For the loaded scene it instantiates the
 * prefab, applies the config's transform and data, calls Create and then Play (directly or through
 * the timer), and registers the widget in _RunTimeWidget. The stop, play, pause and change methods
 * find live widgets by scanning _RunTimeWidget. GetSaveData pauses the timer and snapshots running
 * ids, queued ids and parameter changes; PushSaveData releases the current widgets, replays the
 * saved ids through ExecuteHandle and resumes the timer.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
public class FantasyExecute 
{  
    /// <summary>
    /// Widgets instantiated in the loaded scene. An entry stays here, even after Stop, until
    /// KillExecuteHandle removes it or PushSaveData clears the list.
    /// </summary>
    public List<CFantasyWidget> _RunTimeWidget = new List<CFantasyWidget>();
    /// <summary>
    /// Ids requested for a scene other than the loaded one, grouped by scene name; the same id can
    /// be queued more than once. Within this class only PushSaveData passes them back to
    /// ExecuteHandle.
    /// </summary>
    public Dictionary<string, List<int>> _ReadyRunWidget = new Dictionary<string, List<int>>();
    /// <summary>
    /// Append-only log with one frame per RecordHandleActions call; repeated values for the same
    /// parameter are all kept.
    /// </summary>
    public List<WidgetActionFrame> _RecordHandleActions = new List<WidgetActionFrame>();
    /// <summary>
    /// Holds at most one frame per scene, id and parameter position, carrying the latest value set
    /// through ChangeExecutingHandle; this list, not _RecordHandleActions, is what GetSaveData
    /// stores.
    /// </summary>
    public List<WidgetActionFrame> _RecordHandleActionsState = new List<WidgetActionFrame>();

    public bool ExecuteHandleAtNowScene(int id)
    {
        // Passing Vector3.zero tells ExecuteHandle to use the position from the widget's config.
        return ExecuteHandle(Application.loadedLevelName,id,true,Vector3.zero);
    }
    public bool ExecuteHandleAtNowScene(int id, Vector3 atpos)
    {
        return ExecuteHandle(Application.loadedLevelName, id, true, atpos);
    }
    public bool ExecuteHandle(string scene, int id)
    {
        return ExecuteHandle(scene, id, true, Vector3.zero);        
    }
	
    /// <summary>
    /// Returns true both when the widget was started and when it was only queued for another scene,
    /// so callers cannot tell the two apart from the result.
    /// </summary>
    public bool ExecuteHandle(string scene, int id, bool nowPlay, Vector3 atpos)
    {
		WidgetConfig config = FantasyAssist.Instance.ExecuteInfos.GetExecuteWidget(scene, id);
        if (config == null)
        {
            return false;
        }
		// The resolved type only confirms that the class name exists; the component is fetched
		// later by the same name string.
		Type t = Type.GetType(config.WidgetName);
		if (t == null)
		{
			Debug.LogError("ExecuteHandle failed : " + scene + "_" + id);
			return false;
		}

        // Ids for a scene that is not loaded are queued without any duplicate check, and no object
        // is created for them.
        if (scene != Application.loadedLevelName)
        {
            if (_ReadyRunWidget.ContainsKey(scene))
            {
                _ReadyRunWidget[scene].Add(id);
            }
            else
            {
                List<int> temp = new List<int>();
                temp.Add(id);
                _ReadyRunWidget.Add(scene, temp);
            }
            return true;
        }

		string identfity = scene + "_" + id;
		GameObject obj = ResourceLoader.Load(config.ResPath, typeof(GameObject)) as GameObject;
		if (obj == null)
		{
			Debug.LogError("ExecuteHandle failed : " + scene + "_" + id);
			return false;
		}

		// The instance is placed under ExcuteObject when that exists; otherwise it stays at the
		// root of the scene.
		obj = LoadMachine.InstantiateObject(obj) as GameObject;
        if (FantasyWorld.Instance.ExcuteObject != null)
        {
            obj.transform.parent = FantasyWorld.Instance.ExcuteObject.transform;
        }
		// From here on, each failure destroys the new instance so that no unregistered object is
		// left in the scene.
		CFantasyWidget comp = (CFantasyWidget)obj.GetComponent(config.WidgetName);
		if (comp == null)
		{
			Debug.LogError("ExecuteHandle failed : " + scene + "_" + id);
			UnityEngine.Object.Destroy(obj);
			return false;
		}          
		comp.gameObject.transform.localScale = new Vector3(config.LocalScale.x, config.LocalScale.y, config.LocalScale.z);
		comp.gameObject.transform.localRotation = new Quaternion(config.LocalRotation.x, config.LocalRotation.y, config.LocalRotation.z, config.LocalRotation.w);
        // A zero atpos means "use the configured position", so a request for exactly the world
        // origin also falls back to the config position.
        comp.gameObject.transform.position = atpos == Vector3.zero ? new Vector3(config.Position.x, config.Position.y, config.Position.z) : atpos;

        // The config data is copied before Create runs, because Create overrides work on Data; for
        // example, DreamSceneWidget adds a parameter there.
        if (comp.Data.CopyBy(config) == false)
        {
            Debug.LogError("ExecuteHandle failed : " + scene + "_" + id);
            UnityEngine.Object.Destroy(obj);
            return false;
        }
		
		if (comp.Create() == false)
        {
            Debug.LogError("ExecuteHandle failed : " + scene + "_" + id);
			UnityEngine.Object.Destroy(obj);
			return false;
		}
        // With nowPlay false the widget is still created and registered, but it does not play.
        // With a start delay, the timer later calls Play by name, and that result is not checked
        // here.
        if (nowPlay)
        {
            if (comp.Data.StartDelayTime > 0)
            {               
                FantasyAssist.Instance.TimerMan.AddDelayTimeEvent(comp.Data.StartDelayTime, comp, "Play");
            }
            else
            {
                if (comp.Play() == false)
                {
                    Debug.LogError("ExecuteHandle failed : " + scene + "_" + id);
                    UnityEngine.Object.Destroy(obj);
                    return false;
                }
            }
        }       
		// Registration happens only after every step has succeeded. A positive LastTime schedules
		// Stop on the same timer; for example, LastTime 5 triggers Stop 5 timer units after this
		// point.
		_RunTimeWidget.Add(comp);
        if (comp.Data.LastTime > 0)
        {
            FantasyAssist.Instance.TimerMan.AddDelayTimeEvent(comp.Data.LastTime, comp, "Stop");
        }
		return true;
    }

    /// <summary>
    /// Like the play, pause and resume methods below, this returns quietly when no registered
    /// widget matches, and it acts only on the first match GetHandle finds.
    /// </summary>
    public void StopExecuteHandle(string scene, int id)
    {
        if (IsPlayingHandle(scene, id) == false)
        {
            return;
        }
        CFantasyWidget temp = GetHandle(scene, id);
        if (temp != null)
        {
            temp.Stop();
        }
    }
    public void PlayExecuteHandle(string scene, int id)
    {
        if (IsPlayingHandle(scene, id) == false)
        {
            return;
        }
        CFantasyWidget temp = GetHandle(scene, id);
        if (temp != null)
        {
            // A replay waits out the same start delay that ExecuteHandle applies.
            if (temp.Data.StartDelayTime > 0)
            {
                FantasyAssist.Instance.TimerMan.AddDelayTimeEvent(temp.Data.StartDelayTime, temp, "Play");
            }
            else
            {
                temp.Play();
            }
        }
    }
    public void PauseExecuteHandle(string scene, int id)
    {
        if (IsPlayingHandle(scene, id) == false)
        {
            return;
        }
        CFantasyWidget temp = GetHandle(scene, id);
        if (temp != null)
        {
            temp.Pause();
        }
    }
    public void AfterPausePlayExecuteHandle(string scene, int id)
    {
        if (IsPlayingHandle(scene, id) == false)
        {
            return;
        }
        CFantasyWidget temp = GetHandle(scene, id);
        if (temp != null)
        {
            temp.AfterPausePlay();
        }
    }
    public void OnEndExecuteHandle(string scene, int id)
    {
        if (IsPlayingHandle(scene, id) == false)
        {
            return;
        }
    }
    // 改变正在运行的组件参数
    public void ChangeExecutingHandle(string scene, int id, int parpos, object value)
    {
        if (IsPlayingHandle(scene, id) == false)
        {
            return;
        }
        CFantasyWidget findWidget = GetHandle(scene,id);
        if (findWidget == null)
        {
            return;
        }
        // A position whose GetPar value is DBNull is left unchanged and is not recorded.
        if (Convert.IsDBNull( findWidget.Data.GetPar(parpos)))
        {
            return;
        }
        // Only the value (Key) is replaced; the descriptive string (Value) of the pair is kept.
        KeyValuePair<object, string> temp =  findWidget.Data._Parameters[parpos];
        findWidget.Data._Parameters[parpos] = new KeyValuePair<object, string>(value, temp.Value);

		// All matching frames get the new value; a frame is added only when none matches, so each
		// triple keeps one latest value for saving.
		bool hadset = false;
		for (int i = 0; i < _RecordHandleActionsState.Count; i++)
		{
			if (scene == _RecordHandleActionsState[i].SceneName && id == _RecordHandleActionsState[i].HandleID && parpos == _RecordHandleActionsState[i].ParameterPos)
			{
				_RecordHandleActionsState[i].ParValue = value;
				hadset = true;
			}
		}
		if (hadset == false)
		{
			WidgetActionFrame framefind = new WidgetActionFrame()
			{
				HandleID = id,
				ParameterPos = parpos,
				SceneName = scene,
				ParValue = value,
			};
			_RecordHandleActionsState.Add(framefind);
		}
    }       
    // 录制org参数，用于记录「操作」
	public void RecordHandleActions(string scene, int id, int parpos, object value)
    {
        // Actions are recorded only while the widget is registered; calls for queued or unknown
        // widgets are dropped.
        if (IsPlayingHandle(scene, id) == false)
        {
            return;
        }

		WidgetActionFrame frame = new WidgetActionFrame() {
			HandleID = id,
			SceneName = scene,
			ParameterPos = parpos,
			ParValue = value,
		};
		_RecordHandleActions.Add(frame);
    }   
    public void KillExecuteHandle(string scene, int id)
    {
        // GetHandles returns null when nothing is registered, which the check below treats the
        // same as an empty list.
        List<CFantasyWidget> gets = GetHandles(scene, id);
        if (gets == null || gets.Count < 1)
        {
            return;
        }

        // Removing from _RunTimeWidget is safe inside this loop because the loop walks the
        // separate list that GetHandles built.
        foreach (CFantasyWidget handle in gets)
        {
            if (handle != null && _RunTimeWidget.Contains(handle))
            {
                // Stop runs before destruction, so overrides can restore scene state such as
                // lights and fog first.
                if (handle.IsStop == false)
                {
                    handle.Stop();
                }
                GameObject go = handle.gameObject;
                if (handle != null)
                {
                    // Active objects are destroyed at the end of the frame; inactive ones are
                    // destroyed at once.
                    if (go.activeSelf )
                    {
                        UnityEngine.Object.Destroy(go);
                    }
                    else
                    {
                        UnityEngine.Object.DestroyImmediate(go);
                    }
                }
                _RunTimeWidget.Remove(handle);
            }
        }
    }
    public void KillExecuteHandleAtNowScene(int id)
    {
        KillExecuteHandle(Application.loadedLevelName, id);
    }
    /// <summary>
    /// Removes the live widgets and also the queued entry. List.Remove drops only the first
    /// occurrence, so an id queued twice still leaves one entry.
    /// </summary>
    public void KillDepthExecuteHandle(string scene, int id)
    {
        KillExecuteHandle( scene,  id);

        KeyValuePair<string, int> temp = new KeyValuePair<string, int>(scene,id);
        if (_ReadyRunWidget.ContainsKey(scene) == true)
        {
            _ReadyRunWidget[scene].Remove(id);
        }
    }
    /// <summary>
    /// Returns the first registered widget whose CWidgetData matches the scene and id, or null.
    /// </summary>
    public CFantasyWidget GetHandle(string scene, int id)
    {
        if (IsPlayingHandle(scene, id) == false)
        {
            return null;
        }
        CFantasyWidget find = null;
		
        foreach (CFantasyWidget handle in _RunTimeWidget)
        {
            CWidgetData data = handle.GetComponent< CWidgetData>();
            if (data.SceneName == scene && data.ID == id)
            {
                return handle;
            }
        }
        return null;
    }
    /// <summary>
    /// Returns every matching widget, or null rather than an empty list when none is registered.
    /// </summary>
    public List<CFantasyWidget> GetHandles(string scene, int id)
    {
        if (IsPlayingHandle(scene, id) == false)
        {
            return null;
        }
        List<CFantasyWidget> temps = new List<CFantasyWidget>();

        foreach (CFantasyWidget handle in _RunTimeWidget)
        {
            CWidgetData data = handle.GetComponent<CWidgetData>();
            if (data.SceneName == scene && data.ID == id)
            {
                temps.Add(handle);
            }
        }
        return temps;
    }
    /// <summary>
    /// Here "playing" means registered: stopped widgets and widgets created with nowPlay false also
    /// count.
    /// </summary>
    public bool IsPlayingHandle(string scene, int id)
    {
        foreach (CFantasyWidget handle in _RunTimeWidget)
        {
            if (handle.Data.SceneName == scene && handle.Data.ID == id)
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Also true when the id is only waiting in the queue for a scene that is not loaded.
    /// </summary>
    public bool IsHaveHandle(string scene, int id)
    {
        if (IsPlayingHandle(scene, id) == true)
        {
            return true;
        }

        if (_ReadyRunWidget.ContainsKey(scene) == false)
        {
            return false;
        }
        foreach (int widget in _ReadyRunWidget[scene])
        {
            if (widget == id)
            {
                return true;
            }
        }
        return false;
    }
    public void OnExecuteHandleEnd(string scene, int id)
    {
    }
    public void FixUpdate()
	{
       
	}
	
	// Update is called once per frame
	public void Update () 
	{ 
	}

    
  
    // 获取当前所有的运行时信息
    public Dictionary<string, List<int>> GetRuntimeData(bool bStop)
    {
        // Groups the ids of registered widgets by scene. ThunderboltsAreaWidget instances and
        // broken entries are left out.
        Dictionary<string, List<int>> temps = new Dictionary<string, List<int>>();

        for(int i=0;i<_RunTimeWidget.Count;++i)
        {
            if (null == _RunTimeWidget[i] || null == _RunTimeWidget[i].gameObject)
            {
                Debug.LogWarning("Fantasy RuntimeData error!");
                continue;
            }
            if (_RunTimeWidget[i].GetType() == typeof(ThunderboltsAreaWidget))
            {
                continue;
            }

            CWidgetData info = _RunTimeWidget[i].Data;
            if (info == null)
            {
                Debug.LogWarning("Fantasy RuntimeData error!");
                continue;
            }

            if (temps.ContainsKey(info.SceneName))
            {
                temps[info.SceneName].Add(info.ID);
            }
            else
            {
                List<int> temp = new List<int>();
                temp.Add(info.ID);
                temps.Add(info.SceneName, temp);
            }

            // When bStop is set, stopped widgets that have not yet been released are released. The
            // id was already added above, so a widget released here still appears in the result.
            if (bStop && _RunTimeWidget[i].IsStop && _RunTimeWidget[i].IsRelease == false)
            {
                CFantasyWidget released = _RunTimeWidget[i];
                released.Release();
                // The base Release reaches KillExecuteHandle, which removes the widget from
                // _RunTimeWidget. Stepping i back keeps the next entry from being skipped. For
                // example, with [A,B,C] and B released at i=1, the list becomes [A,C], i goes back
                // to 0 and the loop then visits C at index 1.
                if (_RunTimeWidget.Contains(released) == false)
                {
                    --i;
                }
            }
        }
        return temps ;
    }
    // 保存数据
    public SDFantasyExecuteData GetSaveData()
    {
        // The timer stays paused after this call; it is resumed only at the end of PushSaveData.
        FantasyAssist.Instance.TimerMan.TimePause(true);
        // The queue and the state list are stored by reference, not copied, so later changes to
        // these fields also show in the returned object.
        SDFantasyExecuteData data = new SDFantasyExecuteData()
        {
            _ReadyRunWidget = _ReadyRunWidget,
            _RunTimeWidget = GetRuntimeData(true),
			_RecordHandleActionsState = _RecordHandleActionsState,
        };
        return data;
    }
    // 载入数据 
	public void PushSaveData(SDFantasyExecuteData data)
    {
        if(data == null )
        {
           return;
        }

        // 清理当前场景未释放的
        for (int i = 0; i < _RunTimeWidget.Count; ++i)
        {
            if (null == _RunTimeWidget[i] || null == _RunTimeWidget[i].gameObject)
            {
                Debug.LogWarning("Fantasy PushSaveData error!");
                continue;
            }
            if (_RunTimeWidget[i].GetType() == typeof(ThunderboltsAreaWidget))
            {
                continue;
            }
            if (_RunTimeWidget[i].IsRelease == false)
            { 
                _RunTimeWidget[i].Release(); 
            }
        }
        _RunTimeWidget.Clear();
        // A new dictionary is assigned instead of clearing the old one. The saved data may hold
        // the old instance (GetSaveData stores it by reference), and the loop below still reads
        // it.
        _ReadyRunWidget = new Dictionary<string, List<int>>();

        // Saved ids go through ExecuteHandle with nowPlay true. Ids for the loaded scene are
        // instantiated, and ids for other scenes go back into the new queue; the running and
        // queued maps are treated alike.
        foreach (KeyValuePair<string, List<int>> temp in data._RunTimeWidget)
        {
            for (int i = 0; i < temp.Value.Count; ++i)
            {
                ExecuteHandle(temp.Key, temp.Value[i]);
            }
        }
        foreach (KeyValuePair<string, List<int>> temp in data._ReadyRunWidget)
        {
            for (int i = 0; i < temp.Value.Count; ++i)
            {
                ExecuteHandle(temp.Key, temp.Value[i]);
            }
        }
		// Copied so that later ChangeExecutingHandle calls do not alter the saved data.
		_RecordHandleActionsState = new List<WidgetActionFrame>(data._RecordHandleActionsState);

        FantasyAssist.Instance.TimerMan.TimePause(false);
    }
	
	
}

/// <summary>
/// Snapshot built by GetSaveData and consumed by PushSaveData: running ids grouped by scene, queued
/// ids and the latest parameter values.
/// </summary>
[System.Serializable]
public class SDFantasyExecuteData
{ 
    // 设置总的数据
    // RunTimeWidget中运行时产生的改动，数据保存在一个序列里面
	public Dictionary<string, List<int>> _RunTimeWidget = new Dictionary<string ,List<int> >();
    public Dictionary<string ,List<int> > _ReadyRunWidget = new Dictionary<string ,List<int> >();
	public List<WidgetActionFrame> _RecordHandleActionsState = new List<WidgetActionFrame>();

    /// <summary>
    /// Goes through FantasyGod.Instance, so FantasyGod.Create must have run. It also inherits
    /// GetSaveData's side effect of pausing the timer.
    /// </summary>
    public static SDFantasyExecuteData GetFantasyExecuteDataSD()
    {
        SDFantasyExecuteData temp = FantasyGod.Instance.Actor.GetSaveData();
        return temp;
    }

    public void Clear()
    {
        _RunTimeWidget.Clear();
        _ReadyRunWidget.Clear();
		_RecordHandleActionsState.Clear();
    }

	
}

/// <summary>
/// Create adds AlphaCtlComponent to every object in the hierarchy whose renderer uses one of the
/// two named shaders. Play sends the value 2, and Stop sends 1, to each such component.
/// </summary>
public class AhphaTransWidget : CFantasyWidget
{
	public override bool Create()
	{ 
		Collect(transform);
		return true;
	}
	void Collect(Transform trans)
	{
        if (trans.gameObject.renderer != null && trans.gameObject.renderer.sharedMaterial != null && trans.gameObject.renderer.sharedMaterial.shader != null)
        {
            if (trans.gameObject.renderer.sharedMaterial.shader.name == "HardSurface/Hardsurface Free/Transparent Bump"
                || trans.gameObject.renderer.sharedMaterial.shader.name == "AngryBots/FX/AlphaBlend")
            {
                if (trans.gameObject.AddComponent<AlphaCtlComponent>() == null)
                {
                    trans.gameObject.AddComponent<AlphaCtlComponent>();
                }
            }
        }
		// Walks the hierarchy depth-first through every child, so nested renderers are included.
		for (int i=0;i<trans.GetChildCount();++i)
		{
			Collect(trans.GetChild(i));
		}
	}
	public override bool Play()
	{
        Debug.Log("Play=======AhphaTransWidget============");
		Send(transform, 2);
		return true;
	}
	public override void Stop()
	{
        Send(transform, 1);
		base.Stop();
	}
	/// <summary>
	/// Uses the same depth-first walk as Collect, so every component Collect added receives the
	/// message.
	/// </summary>
	void Send(Transform trans,int value)
	{
		AlphaCtlComponent alpha = trans.GetComponent<AlphaCtlComponent>();
		if (alpha != null)
		{
			alpha.OnFantasyAlphaMessage(value, this);
		}
		for (int i = 0; i < trans.GetChildCount(); ++i)
		{
			Send(trans.GetChild(i),value);
		}
	}
	/// <summary>
	/// Pause and resume only toggle this behaviour's enabled flag.
	/// </summary>
	public override void Pause()
	{
        enabled = false;
	}
	public override void AfterPausePlay()
	{ 
        enabled = true; 
	}
    
}

public class DreamSceneWidget : CFantasyWidget
{
    /// <summary>
    /// Phase of the sequence: 0 idle or stopped, 1 after Play while the start particles run, 2 once
    /// they have finished.
    /// </summary>
    int part;
    ParticleSystem dreamStart;
    GameObject dreamPlane;
    GameObject dreamEffect;
    DepthOfFieldScatter depthfield;
    Light defultLight;
    bool bAddMoster = false;
    /// <summary>
    /// SmoothDamp velocity state for the light fade; it persists between frames.
    /// </summary>
    float fCurrentVlight;
    /// <summary>
    /// SmoothDamp velocity state for the focal length fade.
    /// </summary>
    float fCurrentVlen;
    float fFocalMin = 0.1f;
    float fFocalMax = 10f;
    float fLight = 0.04f;
    float fDefultLightIntensity = 0.7f;

    /// <summary>
    /// Expects child objects "1/lizi01", "2" and "3" in the prefab. The object stays hidden until
    /// Play activates it.
    /// </summary>
    public override bool Create()
    {
        Data.AddParameters(-1, ("待定"));
        dreamStart = gameObject.transform.FindChild("1/lizi01").GetComponent<ParticleSystem>();
        dreamPlane = gameObject.transform.FindChild("2").gameObject;
        dreamEffect = gameObject.transform.FindChild("3").gameObject;

        gameObject.SetActive(false);
        bAddMoster = false;
        return true;
    }
    public override bool Play()
    {
        Debug.Log("Play=======DreamSceneWidget============");
        GameObject light =  GameObject.Find("Directional light");
        if (light != null)
        {
            defultLight = light.light;
            // The light's intensity is saved only when part is 0, so a Play call while the
            // sequence is already running does not save the dimmed value as the default.
            if (defultLight != null && part == 0)
            {
                fDefultLightIntensity = defultLight.intensity;
            }
        }
        Transform ttt = transform.FindChild("Camera");
        if (ttt != null)
        {
            depthfield = ttt.GetComponent<DepthOfFieldScatter>();
            if (depthfield != null)
            {
                // Focal length starts at fFocalMax, and Update eases it down toward fFocalMin.
                depthfield.focalLength = fFocalMax;
            }
        }

        gameObject.SetActive(true);
        part = 1;
        return true;
    }
    /// <summary>
    /// Restores the saved light intensity and resets the focal length, then marks the widget
    /// stopped through the base class.
    /// </summary>
    public override void Stop()
    {
        part = 0;
        gameObject.SetActive(false);
        bAddMoster = false;
        if (defultLight != null)
        {
            defultLight.intensity = fDefultLightIntensity;
            Debug.Log(defultLight.intensity);
        }
        if (depthfield != null)
        {
            depthfield.focalLength = fFocalMin;
        }
        base.Stop();
        
    }
    public override void Pause()
    {
        enabled = false;
    }
    public override void AfterPausePlay()
    {
        enabled = true;
    }
    // Use this for initialization
    void Start () 
    {
	
    }

    // Update is called once per frame
    void Update()
    {
        // Runs only while part is 1 or 2.
        if (part == 0) return;

        if (defultLight != null && defultLight.intensity > fLight)
        {
            // Eases the light intensity toward fLight with a 2.5 smoothing time; for example, from
            // 0.7 it settles near 0.04. This step stops once the value reaches fLight.
            defultLight.intensity = Mathf.SmoothDamp(defultLight.intensity, fLight, ref fCurrentVlight, 2.5f);
        }

        if (depthfield != null && depthfield.focalLength > fFocalMin)
        {
            depthfield.focalLength = Mathf.SmoothDamp(depthfield.focalLength, fFocalMin, ref fCurrentVlen,0.6f);          
        }

        if (part == 1)
        {
            // When the start particle system has finished, it is hidden and the phase moves to 2,
            // which ends the per-frame checks below.
            if (dreamStart != null && dreamStart.IsAlive() == false)
            {               
                part = 2;
                dreamStart.gameObject.SetActive(false);                
            }
            if (dreamEffect.active == false)
            {
                dreamEffect.SetActive(true);
            }
            // A single attempt per Play: the first role with the listed object type and a skill
            // module gets skill 9024. bAddMoster is set even when no role matches, and only Stop
            // or Create clears it.
            if (bAddMoster == false)
            {
                List<Role> roles = SceneManager.RoleMan.GetRoleList();
			    if (roles != null && roles.Count > 0)
			    {
                    foreach (Role role in roles)
                    {
                        if (role.SpawnInfo.ObjectType == 1104004)
                        {
						    ModSkillProperty module = role.GetModule(MODULE_TYPE.MT_SKILL) as ModSkillProperty;
						    if (module != null)
						    {
							    if (CSkillManager.Instance.CreateSkill(9024, role) == null)
							    {
								    Debug.LogError("CreateSkill 9024 error!");
							    }
							    else
							    {
								    Debug.Log("CreateSkill 9024 sucessed!");
							    }
							    break;
						    }
                        }
				    }
			    }

                bAddMoster = true;
            }
        }
        else if (part == 2)
        {
        }
    }
    
}

/// <summary>
/// Play saves the fog and skybox tint, dims the directional light and registers four timer
/// heartbeats. Each heartbeat steps one colour channel down every fFogTime until it reaches its
/// target. Stop removes the heartbeats and restores the saved values.
/// </summary>
public class DustWindWidget : CFantasyWidget 
{
    bool bRun;
    Light defultLight;
    float fFogTime = 0.05f;
    Color defultFogColor = Color.white;
    Color defultSkyColor = Color.white;
    float fRefValueR = 0.025f;
    float fRefValueG = 0.025f;
    float fRefValueB = 0.025f;
    Color destSkyColor = new Color(0,0,0,128);
    Color destFogColor = new Color(0.02745098f, 0.101960786f, 0.1254902f, 0.5058824f);
    Color bkgSkyColor = new Color(0.33333334f, 0.44313726f, 0.5764706f, 0.5019608f);
    Color bkgFogColor = new Color(0.4745098f, 0.6117647f, 0.6627451f, 0.5058824f);

    string strColoName = "_Tint";
    float defultIntensity = 0.8f;
    float changeIntensity = 0.6f;
    string defultLightName = "Directional light";
    /// <summary>
    /// The timer calls these methods by name, so the strings must match the public methods below.
    /// The indices 0 to 3 are the heartbeat ids that Stop removes.
    /// </summary>
    string[] methname = new string[4] { "ChangeColorR","ChangeColorG","ChangeColorB","ChangeColorA" };
    public override bool Create()
    {
        Data.AddParameters(-1, ("1"));
        return true;
    }    
    public override bool Play()
    { 

        // The colours are saved only on the first Play, so a repeated Play while running does not
        // save values that are already faded.
        if (bRun == false)
        {
            defultFogColor = RenderSettings.fogColor;
            defultSkyColor = RenderSettings.skybox.GetColor(strColoName);
        }

        if (FantasyAssist.Instance != null && FantasyAssist.Instance.TimerMan != null)
        {
            for (int i = 0; i < 4; ++i)
            {
                FantasyAssist.Instance.TimerMan.AddHeartbeatPacket(i, fFogTime, this, methname[i]);
            }
        }

        GameObject go  = GameObject.Find(defultLightName);
        if (go != null)
        {
            defultLight = go.GetComponent<Light>();
            if (bRun == false)
                defultIntensity = defultLight.intensity;
            // Without a separate first-run guard, the line above would throw when the object named
            // "Directional light" has no Light component.
            defultLight.intensity = changeIntensity;
        }
        bRun = true;
        return true;
    }
    /// <summary>
    /// Each tick lowers the fog and sky red channel by 0.025 while it is above its target. The last
    /// step can go below the target; for example, fog red at 0.04 becomes 0.015, under the 0.0275
    /// target. The fog alpha is kept at the saved value.
    /// </summary>
    public void ChangeColorR()
    {
        if (RenderSettings.fogColor.r > destFogColor.r)
        {
            float temp = RenderSettings.fogColor.r - fRefValueR;
            RenderSettings.fogColor = new Color(temp, RenderSettings.fogColor.g, RenderSettings.fogColor.b, defultFogColor.a);
        }
        Color tempT = RenderSettings.skybox.GetColor(strColoName);
        if (tempT.r > destSkyColor.r)
        {
            float tempT4 = tempT.r - fRefValueR;
            RenderSettings.skybox.SetColor(strColoName, new Color(tempT4, tempT.g, tempT.b, tempT.a));
        }
    }
    public void ChangeColorG()
    {
        if (RenderSettings.fogColor.g > destFogColor.g)
        {
            float temp = RenderSettings.fogColor.g - fRefValueG;
            RenderSettings.fogColor = new Color(RenderSettings.fogColor.r, temp, RenderSettings.fogColor.b, defultFogColor.a);
        }
        Color tempT = RenderSettings.skybox.GetColor(strColoName);
        if (tempT.g > destSkyColor.g)
        {
            float tempT4 = tempT.g - fRefValueG;
            RenderSettings.skybox.SetColor(strColoName, new Color(tempT.r, tempT4, tempT.b, tempT.a));
        }
    }
    public void ChangeColorB()
    {
        if (RenderSettings.fogColor.b > destFogColor.b)
        {
            float temp = RenderSettings.fogColor.b - fRefValueB;
            RenderSettings.fogColor = new Color(RenderSettings.fogColor.r, RenderSettings.fogColor.g, temp, defultFogColor.a);
        }
        Color tempT = RenderSettings.skybox.GetColor(strColoName);
        if (tempT.b > destSkyColor.b)
        {
            float tempT4 = tempT.b - fRefValueB;
            RenderSettings.skybox.SetColor(strColoName, new Color(tempT.r, tempT.g, tempT4, tempT.a));
        }
    }
    public void ChangeColorA()
    { 
        Color tempT = RenderSettings.skybox.GetColor(strColoName);
        if (tempT.a > destSkyColor.a)
        {
            // The sky alpha step reuses the blue step value.
            float temp = tempT.a - fRefValueB;
            RenderSettings.skybox.SetColor(strColoName, new Color(tempT.r, tempT.g, tempT.b, temp));
        }
    }
    /// <summary>
    /// Removes all four heartbeats before restoring the saved fog, sky tint and light intensity.
    /// </summary>
    public override void Stop()
    {
        bRun = false;
        for (int i = 0; i < 4; ++i )
        { FantasyAssist.Instance.TimerMan.RemoveHeartbeatPacket(i); }
        RenderSettings.fogColor = defultFogColor;
        RenderSettings.skybox.SetColor(strColoName, defultSkyColor);
        if (defultLight != null)
        {
            defultLight.intensity = defultIntensity;
        }
        base.Stop();
        
    }
    public override void Pause()
    {
    }
    public override void AfterPausePlay()
    {
    }
    // Use this for initialization
    void Start () 
    {
	}
	// Update is called once per frame
	void Update () 
    {
        if (!bRun)
        {
            return;
        }
	}
	
	/// <summary>
	/// Release sets the sky tint to bkgSkyColor instead of the value saved in Play.
	/// </summary>
	public override void Release () 
    {
        RenderSettings.skybox.SetColor(strColoName, bkgSkyColor);
        base.Release();
	}
    void OnApplicationQuit()
    {
        // Only in the editor is the sky tint reset when the application quits.
        if (UnityEngine.Application.isEditor)
        {
            RenderSettings.skybox.SetColor(strColoName, bkgSkyColor);
        }
    }
    void OnDestory()
    {
        RenderSettings.skybox.SetColor(strColoName, bkgSkyColor);
    }
    /// <summary>
    /// Forwards to OnDestory, so destroying the widget also resets the sky tint.
    /// </summary>
    void OnDestroy()
    {
        OnDestory();
    }
	
}
