/*
 * Draws a debug command box, and optionally a scrolling help list, while Config.DEBUG is on.
 * OpenConsole creates a GameObject holding the single instance, turning hotkeys off and showing
 * the cursor; CloseConsole destroys it and reverses both. Typed text goes to
 * GMFunctions.HandleCommand either through the button or through Enter, which also closes the
 * console. The help list is built from the command definitions GMDataManager loaded, keyed by ID.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GMConsole : MonoBehaviour
{
    /// <summary>
    /// The open console, or null when closed; OpenConsole and CloseConsole check it to avoid a
    /// duplicate console or a double close.
    /// </summary>
    public static GMConsole instance;

    private Rect inpuRect;
    private Rect helpRect;
    private string inputStr = string.Empty;
    Vector2 scrollPos = new Vector2(0, 0);

    private Dictionary<int, GMCommandData> commandData = null;

    private bool showHelp = false;

    void Start()
    {
        // Rectangles are fixed from the screen size at Start. The input box is 60% of the width at
        // 2% from the left and runs from 80% to 90% of the height; the help box runs from 20% to
        // 75%.
        inpuRect = new Rect(Screen.width * 0.02f, Screen.height - Screen.height * 0.2f, Screen.width * 0.6f, Screen.height * 0.1f);
        helpRect = new Rect(Screen.width * 0.02f, Screen.height * 0.2f, Screen.width * 0.6f, Screen.height * 0.55f);

        commandData = Singleton<GMDataManager>.GetInstance().CommandData;
    }

    void Update()
    {

    }

    void OnGUI()
    {
        if (!Config.DEBUG)
        {
            return;
        }

        if (showHelp)
        {
            DrawHelp();
        }

        Event e = Event.current;
        if (e.keyCode == KeyCode.Return && e.type == EventType.keyDown) //Enter键执行指令
        {
            // Destroy is deferred to the end of the frame, so GetCommand can still read this
            // instance's inputStr after the console is closed.
            GMConsole.CloseConsole();
            GetCommand();
        }

        inputStr = DrawInputBox(inputStr);
    }

    public static void OpenConsole()
    {
        if (instance != null)
        {
            return;
        }

        GameObject go = new GameObject("GMConsole");

        instance = go.AddComponent<GMConsole>();

        KeyManager.hotKeyEnabled = false;
        MouseManager.ShowCursor(true);
    }

    public static void CloseConsole()
    {
        if (instance == null)
        {
            return;
        }

        UnityEngine.Object.Destroy(instance.gameObject);

        instance = null;

        KeyManager.hotKeyEnabled = true;
        MouseManager.ShowCursor(false);
    }

    public static void OpenHelp()
    {
        OpenConsole();

        // OpenConsole returns early when the console is already open, but instance is set in both
        // cases, so this works either way.
        instance.ShowHelp();
    }

    public void ShowHelp()
    {
        showHelp = true;
    }

    public void HideHelp()
    {
        showHelp = false;
    }

    private string DrawInputBox(string s)
    {
        GUILayout.BeginArea(inpuRect);

        GUILayout.BeginHorizontal();

        // Input is capped at 100 characters. Unlike Enter, the button runs the command without
        // closing the console.
        s = GUILayout.TextField(s, 100, GUILayout.MinWidth(0.5f * Screen.width));
        if (GUILayout.Button("确定"))
        {
            GetCommand();
        }

        GUILayout.EndHorizontal();

        GUILayout.EndArea();

        return s;
    }

    private void GetCommand()
    {
        GMFunctions.COMMAND_RESULT result = GMFunctions.HandleCommand(inputStr);
        // The result is logged, and each case below maps it to its own message.
        Logger.Log(result); // GM调试日志

        string s = string.Empty;

        switch (result)
        {
            case GMFunctions.COMMAND_RESULT.COMMAND_EMPTY:
                s = "命令为空！";
                break;
            case GMFunctions.COMMAND_RESULT.COMMAND_NOT_EXIST:
                s = "命令不存在！";
                break;
            case GMFunctions.COMMAND_RESULT.FAIL:
                s = "指令操作失败！";
                break;
            case GMFunctions.COMMAND_RESULT.PARAMETER_ERROR:
                s = "参数错误！";
                break;
            case GMFunctions.COMMAND_RESULT.SUCCESS:
                s = "操作成功！";
                break;
            case GMFunctions.COMMAND_RESULT.PARAMETER_LACK:
                s = "缺少参数！";
                break;
        }
    }

    private void DrawHelp()
    {
        GUI.Box(helpRect, string.Empty);

        GUILayout.BeginArea(helpRect);

        scrollPos = GUILayout.BeginScrollView(scrollPos);
        GUILayout.Label("********格式为：‘命令名称(或编号)’‘空格’‘参数1’‘空格’‘参数2’........*********\n***带‘*’的参数为可选参数***");

        foreach (GMCommandData d in commandData.Values)
        {
            string params_des = string.Empty;
            foreach (string s in d.ParamsDes)
            {
                // Each parameter description gets a "+" in front, e.g. descriptions "id" and
                // "*count" give "+id+*count" after the command name.
                params_des = params_des + "+" + s;
            }
            GUILayout.Label(string.Format("编号{0}  {1}\n{2}{3}", d.ID.ToString(), d.Description, d.CommandName, params_des));
        }

        GUILayout.EndScrollView();

        GUILayout.EndArea();
    }
}
