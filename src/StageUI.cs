/*
 * Shows one countdown button built from a prefab loaded in Init and steps its toggle states over a
 * given time. ShowOnceKey creates the button once and starts the count. Update advances one toggle
 * state per interval and destroys the button when the count runs out, and Reset restarts the count
 * on the existing button. Init also publishes this instance through the static Instance.
 */
using UnityEngine;

public class StageUI : GUIBase {
	private const string _stageUIPath = "EZGUI/QuickTimeButton/StageUI";
	

	private GameObject _stageGo;
	public static StageUI Instance;
	
	/// <summary>
	/// The live button; ShowOnceKey does nothing while it exists.
	/// </summary>
	private GameObject onceButtonGameObject;

	private string _stageAniPath = "cd";

    private UIStateAnimation _stageAni;
    
    private UIStateToggleBtn _stageUIStage;

    /// <summary>
    /// Number of timed steps, one less than the toggle's state count.
    /// </summary>
    private int _length;
    private float deltaTime;
    private bool isStart;
    private float timecount;
    private int index;

    private bool _bPause = false;

	public override bool Init (){
		_stageGo = ResourceLoader.Load(_stageUIPath,typeof(GameObject)) as GameObject;
		Instance = this;
        return true;
	}

    void Awake()
    {
        this.RegisterGUI();
    }
	private Vector3 GetButtonPos() {
		Vector3 pos = this.Position (GUI_LAYER.UILAYER_MAIN, GUI_POS.UIPOS_MIDDLE, 0, 0) + new Vector3 (0, 5, 0);
		return pos;
	}
	public void ShowOnceKey(float time) {
		if (_stageGo == null)
			return;
		if(onceButtonGameObject != null)
            return;
		onceButtonGameObject = LoadMachine.InstantiateObject(_stageGo) as GameObject;
		onceButtonGameObject.transform.position = this.GetButtonPos();
        this.SetParentEx(onceButtonGameObject);
		_stageUIStage = onceButtonGameObject.transform.FindChild(_stageAniPath).GetComponent<UIStateToggleBtn>();
       
		// Without a UIStateToggleBtn on the child the button is placed but no countdown runs.
		if(_stageUIStage != null){
			_stageUIStage.ignoreClipping = true;
			_length = _stageUIStage.States.Length -1;
			_stageUIStage.SetToggleState(0);
			// With 6 toggle states and a time of 5, _length is 5 and each step is 1 second; states
			// 0 to 4 show in turn, and the button is removed when index reaches 5, so state 5
			// never shows.
			deltaTime = time /_length;
			index = 0;
            timecount = 0;
            this.enabled = true;
            isStart = true;
		}
	}
	public void HideOnceKey() {
		if (onceButtonGameObject== null)
			return;
		// Once destruction completes, Unity compares the destroyed object equal to null, which
		// lets ShowOnceKey build a new button later.
		Destroy (onceButtonGameObject);

	}

    public override void Hide()
    {
        if (onceButtonGameObject != null && onceButtonGameObject.activeSelf)
        {
            onceButtonGameObject.SetActive(false);
        }
    }
    public override void Show()
    {
        if (onceButtonGameObject != null && !onceButtonGameObject.activeSelf)
        {
            onceButtonGameObject.SetActive(true);
        }
    }
    /// <summary>
    /// Flips the running flag, so a second call resumes the countdown.
    /// </summary>
    public void Pause()
    { 
        if(isStart)
        {
            isStart = false;
        }
        else
        {
            isStart = true;
        }
    }
    /// <summary>
    /// Same start-up as ShowOnceKey but on the existing button; it does nothing until a toggle has
    /// been found.
    /// </summary>
    public void Reset(float time)
    {
        if (_stageUIStage != null)
        {
            _stageUIStage.ignoreClipping = true;
            _length = _stageUIStage.States.Length - 1;
            _stageUIStage.SetToggleState(0);
            deltaTime = time / _length;
            index = 0;
            timecount = 0;
            this.enabled = true;
            isStart = true;
        }
    }
    void Update()
    {
        if(isStart)
        {
            timecount += GameTime.deltaTime;
            if (timecount >= deltaTime)
            {
                index++;
                if (index >= _length)
                {
                    isStart = false;
                    this.enabled = false;
                    if (_stageUIStage != null)
                    {
                        _stageUIStage.Hide(true);
                    }
                    this.HideOnceKey();
                }
                else
                {
                    if (_stageUIStage != null)
                    {
                        _stageUIStage.SetToggleState(index);
                    }
                    timecount = 0;
                }
            }
        }
    }

}
