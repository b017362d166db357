/*
 * Collects debug text through Put and either draws it in an IMGUI window or sends it to Debug.Log,
 * depending on the mode. The AUTO_WIN2LOG default resolves on every call to a window inside the
 * editor and to the log in a player build. All text lives in one string: Put rebuilds it and OnGUI
 * draws it, unless a caller-supplied draw callback takes its place.
 */
using UnityEngine;

public class TempConsoleWindow : MonoBehaviour
{
    Callback  call;
    string Title = "TempConsoleWindow";
    public string Message
    {
        get { return strOutputString; }
    }
    TCWMODE _Mode = TCWMODE.AUTO_WIN2LOG;
    string strOutputString = string.Empty;
    int _maxLen = -1;
    Color _color = Color.white;
    public void Clear()
    {
        strOutputString = string.Empty;
        // Also drops the draw callback, so OnGUI goes back to showing the text label.
        call = null;
    }
    public void SetBackColor(Color col)
    {
        _color = col;
    }
    public void SetTitle(string ti)
    {
        Title = ti;
    }
    public void SetRect(Rect rc)
    {
        winRect = rc;
    }
    public void SetMode(TCWMODE mode)
    {
        _Mode = mode;
    }
    public void SetCall(Callback cb)
    {
        call = cb;
    }
    public void SetMaxLen(int len)
    {
        _maxLen = len;
    }
    TCWMODE GetCurrentMode()
    {
        TCWMODE mode = _Mode;
        if (mode == TCWMODE.AUTO_WIN2LOG)
        {
            mode = Application.isEditor ? TCWMODE.WINDOW : TCWMODE.LOG;
        }
        return mode;
    }
    public void Put(params object[] message)
    {
		string strhead = string.Empty;
        TCWMODE mode = GetCurrentMode();
        // In log mode the text held before this call is logged first, and the new text is logged
        // after the loop.
        if(mode == TCWMODE.LOG)
        {
            Debug.Log(strOutputString);
        }
        else if(mode == TCWMODE.WINDOW)
        {
            // Window mode keeps history: the old text goes below a newline, so the newest line is
            // on top.
            strhead = "\n" + strOutputString;
        }
		// The elements are joined in order and put above the old text, so Put("a", "b") adds "ab";
		// a null element throws on ToString.
		string strbody = string.Empty;
		foreach(object o in message)
		{
            strbody += o.ToString();
        }
        if (message.Length > 0)
        {
            strOutputString = strbody + strhead;
        }
        if (mode == TCWMODE.LOG)
        {
            Debug.Log(strOutputString);
        }
    }
    // gui相关
    Vector2 pos = new Vector2(0, 0);
    Rect winRect = new Rect(50, 50, 200, 500);
    void OnGUI()
    {
        TCWMODE mode = GetCurrentMode();
        if(mode == TCWMODE.LOG)
        {
            return;
        }
        GUILayout.Space(2);
        GUILayout.BeginArea(winRect);
        GUILayout.BeginVertical(GUI.skin.GetStyle("box"), GUILayout.MaxHeight(winRect.yMax + 5));
        GUI.backgroundColor = _color;
        GUILayout.Label(Title, GUILayout.MaxWidth(winRect.width), GUILayout.MaxHeight(50));
        GUILayout.Space(2);
        Vector2 npos = GUILayout.BeginScrollView(pos, GUILayout.MaxWidth(winRect.width + 5), GUILayout.MaxHeight(winRect.yMax + 5));
        if (pos != npos) {
            pos = npos;
        }
        // Text longer than a positive _maxLen is wiped completely, not trimmed; the default of -1
        // never clears it.
        if(_maxLen > 0 && !string.IsNullOrEmpty(strOutputString))
        {
            if(strOutputString.Length > _maxLen)
            {
                strOutputString = string.Empty;
            }
        }
        // A callback draws inside the scroll view in place of the text label.
        if (call != null)
        {
            call();
        }
        else
        {
            GUILayout.Label(strOutputString, GUILayout.MaxWidth(winRect.width));
        }
        GUILayout.EndScrollView();
        GUILayout.EndVertical();
        GUILayout.EndArea();
        GUILayout.Space(10);
    }
    // Use this for initialization
    void Awake()
    {
        
    }
    // Update is called once per frame
    void Update()
    {
       
    }
}
