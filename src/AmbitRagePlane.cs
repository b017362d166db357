/*
 * Shows a rage progress bar with a pulsing glow near the right edge of the main layer. Callers set
 * the fill with SetProgress, show the bar for a time or indefinitely with ShowBar, and start the
 * glow with LightOn; GetRage does both with the default times. Update runs the timers. Only the
 * show states do any work: the bar hides when its time runs out, and the glow's alpha pulses until
 * its time ends.
 */
using UnityEngine;

public class AmbitRagePlane : GUIBase {
    private const string PREFAB_PATH = "EZGUI/AmbitRagePlane/RageBar"; //预制体路径
    private const string PROGRESSBAR_PATH = "ProgressBar"; //进度条路径

    private const string LIGHT_PATH = "ProgressBar/Light"; //进度条光晕的路径

    //光晕的状态
    private const short STATE_FADEIN = 0; //渐显

    private const short STATE_FADEOUT = 1; //渐隐

    private const short STATE_SHOW = 2; //显示

    private const short STATE_HIDE = 3; //隐藏

    private const float TIME_GETRAGE = 2f; //怒气满状态显示多久时间

    private const float TIME_FADEIN = 0.5f; //光晕渐显需要多久时间

    private const float TIME_FADEOUT = 0.5f; //光晕渐隐需要多久时间

    private const float TIME_LIGHT = 1f; //光晕显示状态时间

    /// <summary>
    /// Starts at 0, the fade-in value, so the first ShowBar always takes the full path that brings
    /// the panel in.
    /// </summary>
    private short barState; //怒气条的状态

    private short lightState; //光晕的状态

    private float showTime; //显示怒气条的时间

    private UIPanel panelFather;

    private UIProgressBar progress;

    private UIButton light;

    private UnityEngine.GameObject uiObject;

    /// <summary>
    /// Radians driving the glow alpha as sin(angle); it advances 5 per second.
    /// </summary>
    private float angle;

    private float lightTime;

    private float lightTimeCount;

    private float showTimeCount; //显示时间计数

    private void Awake() {
        RegisterGUI();
    }


    private void Update() {
        if (uiObject == null) {
            return;
        }
        if (!uiObject.active) //如果未激活panel，直接跳过
        {
            return;
        }

        //进度条的逻辑
        switch (barState) {
            case STATE_SHOW:
                // A negative showTime, set by ShowBar(true), keeps the bar up until HideBar.
                if (showTime >= 0f) {
                    showTimeCount += GameTime.deltaTime;
                    if (showTimeCount >= showTime) {
                        HideBar();
                    }
                }
                break;

            case STATE_HIDE:
                break;

            case STATE_FADEIN:
                break;

            case STATE_FADEOUT:
                break;
        }

        //光晕逻辑
        switch (lightState) {
            case STATE_SHOW:
                // The glow advances only while the bar colour is fully opaque.
                if (progress.Color.a == 1f) //不允许范围作用
                {
                    lightTimeCount += GameTime.deltaTime;

                    angle += GameTime.deltaTime * 5;
                    // Until lightTime passes, angle wraps within 0 to π, so alpha pulses from 0 up
                    // to 1 and back about every 0.63 seconds. Afterwards it is clamped to π, so
                    // the current pulse finishes and LightOff runs when alpha reaches 0.
                    if (lightTimeCount >= lightTime) //如果时间大于指定时间，让
                    {
                        angle = Mathf.Clamp(angle, 0f, Mathf.PI);
                        if (Mathf.Approximately(angle, Mathf.PI)) {
                            LightOff();
                        }
                    }
                    else {
                        angle = Mathf.Repeat(angle, Mathf.PI);
                    }
                    var col = light.Color;
                    col.a = Mathf.Sin(angle);
                    light.Color = col;
                }
                break;

            case STATE_HIDE:
                break;

            case STATE_FADEIN:
                break;

            case STATE_FADEOUT:
                break;
        }
    }

    #region 重写函数

    /// <summary>
    /// Loads and instantiates the prefab offset from the right anchor, caches its parts, hides the
    /// glow, empties the bar and deactivates the whole object.
    /// </summary>
    public override bool Init() {
        uiObject = ResourceLoader.Load(PREFAB_PATH, typeof (GameObject)) as GameObject;
        if (uiObject == null) {
            return false;
        }

        uiObject = Instantiate(uiObject) as GameObject;

        uiObject.transform.position = Position(GUI_LAYER.UILAYER_MAIN, GUI_POS.UIPOS_RIGHT, 0.0f, 0.0f) +
                                      new Vector3(-1f, -9f, 0f);

        if (uiObject == null) {
            return false;
        }

        SetParentEx(uiObject);
        FindComponent();
        light.Hide(true); //默认隐藏光晕
        
        progress.Value = 0f; //默认进度条不可见

        Hide();

        return true;
    }

    public override void Hide() {
        if (uiObject == null) {
            return;
        }

        if (uiObject.active) {
            uiObject.SetActiveRecursively(false);
        }
    }

    private void FindComponent() {
        Transform trans = uiObject.transform;

        panelFather = uiObject.GetComponent<UIPanel>();
        progress = trans.Find(PROGRESSBAR_PATH).GetComponent<UIProgressBar>();
        light = trans.Find(LIGHT_PATH).GetComponent<UIButton>();
    }

    #endregion

    #region 私有函数

    /// <summary>
    /// 显示UI
    /// </summary>
    public override void Show() {
        if (uiObject == null) {
            return;
        }

        // While the bar is in the show state, all children are activated and the texts refreshed;
        // otherwise only the root is activated.
        if (!uiObject.active) {
            if (barState == STATE_SHOW) {
                uiObject.SetActiveRecursively(true);
                if (Singleton<EZGUIManager>.GetInstance().GetGUI("SystemPlane") != null) {
                    Singleton<EZGUIManager>.GetInstance().GetGUI<SystemPlane>().ResetText(uiObject.transform, 11);
                }
            }
            else {
                uiObject.active = true;
            }
        }
    }

    /// <summary>
    /// 显示怒气条
    /// </summary>
    /// <param name="time">显示时间.单位:妙</param>
    public void ShowBar(float time) {
        if (panelFather == null) {
            return;
        }

        if (!panelFather.gameObject.active) {
            Show();
        }

        // A time of 0 only makes sure the panel is active. If the bar is already showing, an
        // unlimited bar stays unlimited and a timed bar restarts with the new time; otherwise the
        // panel is brought in. Example: ShowBar(2) followed one second later by ShowBar(5) hides
        // the bar five seconds after the second call.
        if (time == 0f) {
            return;
        }

        if (barState == STATE_SHOW) {
            if (showTime < 0f)
                return;
            ResetBarTime(time);

            return;
        }

        barState = STATE_SHOW;
        panelFather.BringIn();
        showTime = time;
        showTimeCount = 0f;
    }

    public void ResetBarTime(float time) {
        showTime = time;
        showTimeCount = 0f;
    }

    /// <summary>
    /// true shows the bar until HideBar; false shows it for TIME_GETRAGE, 2 seconds.
    /// </summary>
    public void ShowBar(bool noEnd) {
        if (noEnd) {
            ShowBar(-1f);
        }
        else {
            ShowBar(TIME_GETRAGE);
        }
    }

    /// <summary>
    /// 隐藏怒气条
    /// </summary>
    public void HideBar() {
        if (panelFather == null) {
            return;
        }

        panelFather.Dismiss();

        barState = STATE_HIDE;
        showTime = 0f;

        // Hiding the bar also switches off the glow.
        LightOff();
    }

    /// <summary>
    /// 开始光晕显示。
    /// </summary>
    /// <param name="time">光晕显示时间，单位：秒。</param>
    public void LightOn(float time) {
        if (light == null) {
            return;
        }

        if (time == 0f) {
            return;
        }

        if (!light.gameObject.active) //理论上人物进度条是没光晕的，所以按照之前的逻辑这里不做任何处理
        {
            return;
        }

        // If the glow is already on, only its timer restarts; angle keeps its value, so the pulse
        // continues without a jump.
        if (lightState == STATE_SHOW) {
            lightTime = time;
            lightTimeCount = 0f;
            return;
        }

        // A new glow starts at alpha 0 and angle 0, so it fades up from nothing.
        lightState = STATE_SHOW;
        var col = light.Color;
        col.a = 0.0f;
        light.Color = col;
        light.Hide(false);
        lightTimeCount = 0f;
        lightTime = time;
        angle = 0f;
    }

    public void LightOn() {
        LightOn(TIME_LIGHT);
    }

    /// <summary>
    /// 关闭光晕
    /// </summary>
    public void LightOff() {
        if (light == null) {
            return;
        }

        lightState = STATE_HIDE;
        light.Hide(true);
    }

    /// <summary>
    /// 设置进度条比例
    /// </summary>
    /// <param name="pecent">进度条比例值：1=100%</param>
    public void SetProgress(float pecent) {
        if (progress == null) {
            return;
        }

        progress.Value = pecent;
    }

    /// <summary>
    /// True at 1 or above; false if the bar was never found.
    /// </summary>
    public bool IsFull() {
        if (progress == null) {
            return false;
        }

        return (progress.Value >= 1.0f) ? true : false;
    }

    public void GetRage() {
        ShowBar(false);
        LightOn();
    }

    #endregion
}
