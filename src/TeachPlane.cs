/*
 * Builds a modal tutorial panel from a loaded prefab, caches its image, title and text children,
 * and wires its confirm button to close it. Show activates the panel, plays its reveal transition
 * and stops GameTime, and Hide undoes each of these. Unless the pause panel is already open, Show
 * also turns off hotkeys and shows the cursor, and Hide turns hotkeys back on and hides the
 * cursor. Init must run before Show or Hide, since both act on the instantiated panel.
 */
using UnityEngine;

public class TeachPlane : GUIBase 
{
  public GameObject _TeachPlane;
  public MeshRenderer _IMG;
  public SpriteText _Title;
  public SpriteText _textA;
  public SpriteText _textAT;
  public SpriteText _textB;
  public SpriteText _textBT;
  public string KEY_TEST_PLANE = "EZGUI/TeachPlane";
  private UIButton _close;

  void Awake()
  {
	RegisterGUI();
  }
  public override bool Init()
  {
    GameObject testPlaneTemplet = (GameObject)ResourceLoader.Load(KEY_TEST_PLANE, typeof(GameObject));
    // The clone made here is the object that every other member reads and changes.
    _TeachPlane = Instantiate(testPlaneTemplet, Vector3.zero, Quaternion.identity) as GameObject;

    _IMG = _TeachPlane.transform.FindChild("Back/info/IMG").GetComponent<MeshRenderer>();
    _Title = _TeachPlane.transform.FindChild("Back/info/Title").GetComponent<SpriteText>();
    _textA = _TeachPlane.transform.FindChild("Back/info/TextA").GetComponent<SpriteText>();
    _textB = _TeachPlane.transform.FindChild("Back/info/TextB").GetComponent<SpriteText>();
    _textAT = _TeachPlane.transform.FindChild("Back/info/TextAT").GetComponent<SpriteText>();
    _textBT = _TeachPlane.transform.FindChild("Back/info/TextBT").GetComponent<SpriteText>();
    _close = _TeachPlane.transform.FindChild("Back/info/Sure").GetComponent<UIButton>();
    _close.AddInputDelegate(OnClosed);

    _Title.Text = string.Empty;
    _textA.Text = string.Empty;
    _textB.Text = string.Empty;

    SetParentEx(_TeachPlane);
    _TeachPlane.name = "TeachPlane";

    AdjustPosition();
    // Placed first and then deactivated, so the panel exists but stays hidden until Show.
    _TeachPlane.SetActiveRecursively(false);

    return true;
  }
  public void AdjustPosition()
  {
    _TeachPlane.transform.position = Position(GUI_LAYER.UILAYER_LAND, GUI_POS.UIPOS_MIDDLE, 0.0f, 0.0f);
    // Moves the panel 0.7 units lower on z than the middle anchor of the land layer.
    _TeachPlane.transform.position = new Vector3(_TeachPlane.transform.position.x, _TeachPlane.transform.position.y, _TeachPlane.transform.position.z - 0.7f);
  }
  void OnClosed(ref POINTER_INFO pt)
  {
    POINTER_INFO.INPUT_EVENT evt = pt.evt;
    // Only a tap closes the panel; other pointer events are ignored.
    if (evt != POINTER_INFO.INPUT_EVENT.TAP)
      return;
    _TeachPlane.transform.GetComponent<UIBistateInteractivePanel>().Hide();
    // The hide transition starts at once, and the full Hide, which deactivates the panel and
    // restarts GameTime, runs 0.3 seconds later so the transition can play.
    TimeOutManager.SetTimeOut(Main.Instance.transform, 0.3f, this.Hide);
  }
  public override void Hide()
  {
    // The active check means a repeated Hide does not call GameTime.Start again.
    if (_TeachPlane.active)
    {
      _TeachPlane.SetActiveRecursively(false);
      GameTime.Start();
    }
    // While the pause panel is open, hotkeys and the cursor are left as the pause panel set them.
    if (Singleton<EZGUIManager>.GetInstance().GetGUI<PlayerUIManager>().pausePanelInstant.active == false)
    {
      KeyManager.hotKeyEnabled = true;
      MouseManager.ShowCursor(false);
    }
  }
  public override void Show()
  {
    if (!_TeachPlane.active)
    {
      _TeachPlane.SetActiveRecursively(true);
      _TeachPlane.transform.GetComponent<UIBistateInteractivePanel>().Reveal();
      GameTime.Stop();
    }

    if (Singleton<EZGUIManager>.GetInstance().GetGUI<PlayerUIManager>().pausePanelInstant.active == false)
    {
      KeyManager.hotKeyEnabled = false;
      MouseManager.ShowCursor(true);
    }
    AdjustPosition();
  }
}
