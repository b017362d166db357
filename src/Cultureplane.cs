/*
 * Text info panel created from a prefab at Init, with five text fields cleared and a close button
 * wired. Show activates the panel, plays its reveal animation and stops game time, and Hide
 * deactivates it and starts time again. Closing first plays the panel's hide animation, then calls
 * Hide 0.3 seconds later. Hot keys and the cursor are toggled only when the pause panel is
 * inactive; otherwise they are left as they are.
 */
using UnityEngine;

public class Cultureplane : GUIBase
{
    public GameObject _CulturePlane= null;
    public SpriteText _textStr1=null;
    public SpriteText _textStr2=null;
    public SpriteText _textStr3=null;
    public SpriteText _textStr4=null;
    public SpriteText _textStr5=null;
    UIButton _close;

    public string KEY_TEST_PLANE = "EZGUI/Cultureplane";


    void Awake()
    {
        RegisterGUI();
    }

    public override bool Init()
    {
        //加载
        GameObject obj = (GameObject)ResourceLoader.Load(KEY_TEST_PLANE, typeof(GameObject));

        _CulturePlane = Instantiate(obj, Vector3.zero, Quaternion.identity) as GameObject;        
        _textStr1 = _CulturePlane.transform.FindChild("Text1").GetComponent<SpriteText>();
        _textStr2 = _CulturePlane.transform.FindChild("Text2").GetComponent<SpriteText>();
        _textStr3 = _CulturePlane.transform.FindChild("Text3").GetComponent<SpriteText>();
        _textStr4 = _CulturePlane.transform.FindChild("Text4").GetComponent<SpriteText>();
        _textStr5 = _CulturePlane.transform.FindChild("Text5").GetComponent<SpriteText>();
        _close = _CulturePlane.transform.FindChild("close").GetComponent<UIButton>();
        _close.AddInputDelegate(OnClosed);
        
        
        _textStr1.Text = string.Empty;
        _textStr2.Text = string.Empty;
        _textStr3.Text = string.Empty;
        _textStr4.Text = string.Empty;
        _textStr5.Text = string.Empty;

        SetParentEx(_CulturePlane);
        _CulturePlane.name = "CulturePlane";
        AdjustPosition();
        // The panel starts inactive, so the first Show passes its active check and stops game
        // time.
        _CulturePlane.SetActiveRecursively(false);

        return true;
    }


    public void AdjustPosition()
    {
        _CulturePlane.transform.position = Position(GUI_LAYER.UILAYER_LAND, GUI_POS.UIPOS_MIDDLE, 0.0f, 0.0f);
        // Shifts the panel 0.7 lower on z than its layer position; for example, z 5 becomes 4.3.
        _CulturePlane.transform.position = new Vector3(_CulturePlane.transform.position.x,
            _CulturePlane.transform.position.y, _CulturePlane.transform.position.z - 0.7f);
    }

    private void OnClosed(ref POINTER_INFO pt)
    {
        switch(pt.evt)
        {
            // Only RELEASE acts, so a press that is never released does not close the panel.
            case POINTER_INFO.INPUT_EVENT.RELEASE:
                _CulturePlane.transform.GetComponent<UIBistateInteractivePanel>().Hide();
                TimeOutManager.SetTimeOut(Main.Instance.transform, 0.3f, Hide);
                break;
        }
    }
    public override void Hide()
    {
        // This active check keeps GameTime.Start from running when Hide is called on a hidden
        // panel, so each Stop in Show is matched by one Start.
        if (_CulturePlane.active)
        {
            _CulturePlane.SetActiveRecursively(false);
            GameTime.Start();
        }
        if (Singleton<EZGUIManager>.GetInstance().GetGUI<PlayerUIManager>().pausePanelInstant.active == false)
        {
            KeyManager.hotKeyEnabled = true;
            MouseManager.ShowCursor(false);
        }
     }

    public override void Show()
    {
        if (_CulturePlane.active == false)
        {
            _CulturePlane.SetActiveRecursively(true);
            _CulturePlane.transform.GetComponent<UIBistateInteractivePanel>().Reveal();
            GameTime.Stop();
        }
        if (Singleton<EZGUIManager>.GetInstance().GetGUI<PlayerUIManager>().pausePanelInstant.active == false)
        {
            KeyManager.hotKeyEnabled = false;

            MouseManager.ShowCursor(true);
        }
        // The position is applied again on every Show, even when the panel is already active.
        AdjustPosition();
    }
}
