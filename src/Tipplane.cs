/*
 * Drives a small hint panel placed near the right anchor of the loading layer. SaveTip shows the
 * autosave text, while JQTip and JQTipExit show one of two cutscene hints. JQTipExit does nothing
 * when the panel is already showing. Each hint schedules two timers: one starts the panel's hide
 * transition, and a slightly later one calls Hide to deactivate it.
 */
using UnityEngine;
using System.Collections.Generic;

public class Tipplane : GUIBase 
{
  public GameObject _JuQPlane;
  public SpriteText _text;
  public SpriteText _textT;
  public string KEY_TEST_PLANE = "EZGUI/Tipplane";
  private TimeOutManager m_TimeoutManager = null;
  private List<TimeOutManager> m_SaveTimeouts = new List<TimeOutManager>();

  void Awake()
  {
	RegisterGUI();
  }
  public override bool Init()
  {
    GameObject testPlaneTemplet = (GameObject)ResourceLoader.Load(KEY_TEST_PLANE, typeof(GameObject));
    _JuQPlane = Instantiate(testPlaneTemplet, Vector3.zero, Quaternion.identity) as GameObject;

    _text = _JuQPlane.transform.FindChild("Text").GetComponent<SpriteText>();
    _textT = _JuQPlane.transform.FindChild("Text1").GetComponent<SpriteText>();
    _text.Text = string.Empty;
    _textT .Text =string .Empty;

    SetParentEx(_JuQPlane);
    _JuQPlane.name = "Tipplane";

    AdjustPosition();
    _JuQPlane.SetActiveRecursively(false);

    return true;
  }
  public void AdjustPosition()
  {
        _JuQPlane.transform.position = Position(GUI_LAYER.UILAYER_LOADING, GUI_POS.UIPOS_RIGHT, 0.0f, 0.0f);
        // Shifts the panel 3 left, 9 up and 1.8 along z from the right anchor.
        _JuQPlane.transform.position = new Vector3(_JuQPlane.transform.position.x-3, _JuQPlane.transform.position.y + 9, _JuQPlane.transform.position.z+1.8f);
  }
  public void SaveTip()
  {
      Show();
      _text.Text="自动存档中…";
      _textT.Text=string .Empty;
      // The transition starts at 3 seconds and the deactivation follows at 3.5, leaving half a
      // second for the transition. SaveTip never checks m_TimeoutManager, so each call adds a
      // fresh pair of timers.
      m_SaveTimeouts.Add(TimeOutManager.SetTimeOut(Main.Instance.transform, 3f, _JuQPlane.transform.GetComponent<UIBistateInteractivePanel>().Hide));
      m_SaveTimeouts.Add(TimeOutManager.SetTimeOut(Main.Instance.transform, 3.5f, this.Hide));
  }
  public void JQTip()
  {
      foreach (TimeOutManager t in m_SaveTimeouts)
      {
          if (t != null)
          {
              Destroy(t);
          }
      }
      m_SaveTimeouts.Clear();
      Show();
      _text.Text = "按【ESC】退出剧情。";
      _textT.Text = string.Empty;
      // A stored timer means a cutscene hint is already scheduled, so a repeat call only rewrites
      // the text and keeps the first schedule.
      if (m_TimeoutManager == null)
      {
          m_TimeoutManager = TimeOutManager.SetTimeOut(Main.Instance.transform, 5f, _JuQPlane.transform.GetComponent<UIBistateInteractivePanel>().Hide);
          TimeOutManager.SetTimeOut(Main.Instance.transform, 5.5f, this.Hide);
      }
  }
  public void JQTipExit()
  {
      if (_JuQPlane.active == true)
      {
          return;
      }
      Show();
      _textT.Text = "此动画不能跳过";
      _text.Text = string.Empty;
      if (m_TimeoutManager == null)
      {
          m_TimeoutManager = TimeOutManager.SetTimeOut(Main.Instance.transform, 5f, _JuQPlane.transform.GetComponent<UIBistateInteractivePanel>().Hide);
          TimeOutManager.SetTimeOut(Main.Instance.transform, 5.2f, this.Hide);
      }
  }
  public override void Hide()
  {
    if (_JuQPlane.active)
    {
        _JuQPlane.SetActiveRecursively(false);
        if (m_TimeoutManager != null)
        {
            // Unity objects compare equal to null once destroyed, so after this the null checks in
            // JQTip and JQTipExit let a new schedule be set.
            Destroy(m_TimeoutManager);
        }
    }
  }
  public override void Show()
  {
    if (!_JuQPlane.active)
    {
        _JuQPlane.SetActiveRecursively(true);
        _JuQPlane.transform.GetComponent<UIBistateInteractivePanel>().Reveal();
    }
    AdjustPosition();
  }
}
