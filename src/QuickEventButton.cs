/*
 * Registers as a GUI and publishes itself through the static Instance once Init runs. Show and
 * Hide turn GUIControl.OpeText on or off, and do nothing while GUIControl.instance is unset.
 */
using UnityEngine;

public class QuickEventButton : GUIBase 
{
    public static QuickEventButton Instance;

    public override bool Init()
    {
        Instance = this;
        return true;
    }

    void Awake()
    {
        RegisterGUI();
    }

    private Vector3 GetButtonPos()
    {
        // Five units above the middle anchor of the main layer.
        Vector3 pos = Position(GUI_LAYER.UILAYER_MAIN, GUI_POS.UIPOS_MIDDLE, 0f, 0f) + new Vector3(0f,5,0);
        return pos;
    }

    public void ShowOnceKey()
    {
        if (GUIControl.instance) GUIControl.OpeText.active = true;
    }

    public void HideOnceKey()
    {
        if (GUIControl.instance) GUIControl.OpeText.active = false;
    }

    public override void Hide()
    {
        HideOnceKey();
    }

    public override void Show()
    {
        ShowOnceKey();
    }
}
