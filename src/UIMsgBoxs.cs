/*
 * Shows a single confirm/cancel message box whose visuals come from a prefab instantiated under
 * this object the first time MsgBox needs it. MsgBox sets the ID, text and optional colour, plays
 * the window sound, and activates and positions the box. The OK and cancel buttons then report the
 * stored ID to the MsgBoxs singleton, with 1 for OK or 0 for cancel, along with the box object.
 */
using UnityEngine;

public class UIMsgBoxs : MonoBehaviour
{
    public int ID { get; set; }

    /// <summary>
    /// First entry is the resource path of the prefab; the rest are names of its children: text, OK
    /// button and cancel button.
    /// </summary>
    private string[] StylePath = { "EZGUI/Main/MsgBoxPlane", "MsgBoxText", "MsgBoxOK", "MsgBoxCanel" };

    public GameObject Obj;
    public SpriteText Text;

    /// <summary>
    /// 显示消息窗
    /// </summary>
    /// <param name="id">ID</param>
    /// <param name="text">文本</param>
    /// <param name="pos">位置</param>
    public void MsgBox(int id, string text, Vector3 pos)
    {
        MsgBox(id, text, pos, Color.white);
    }
    //! 显示消息窗
    /*!
     -#参数：[in] id ID.\n
     -#参数：[in] text 文本.\n
     -#参数：[in] pos 位置.\n
     -#参数：[in] col 颜色.\n
    */
    public void MsgBox(int id, string text, Vector3 pos, Color col)
    {
        if (null == Obj || null == Text)
        {
            // 重新加载资源
            LoadDefultStyle();
        }
        // Text can still be null here, since LoadDefultStyle returns at once when Obj is already
        // set.
        if (null == Text)
            return;

        ID = id;
        // White means leave the text colour as it is, so a colour set by an earlier call stays.
        if (col != Color.white)
            Text.color = col;
        Text.Text = text;

        EZGUIManager.SetSoundEx(EZGUIManager.E_EZSound.E_EZS_WndShow, EZGUIManager._aTiShiKuang);

        if (!gameObject.active)
            gameObject.SetActiveRecursively(true);
        if (!Obj.active)
            Obj.SetActiveRecursively(true);

        gameObject.transform.localPosition = pos;
        // The box is placed through this object's local position, with the prefab instance kept at
        // its parent's origin.
        Obj.transform.localPosition = Vector3.zero;
    }

    // 默认样式
    public virtual void LoadDefultStyle()
    {
        if (null != Obj)
            return;
        // A missing resource falls back to an empty object named Res-Error.
        Obj = ResourceLoader.Load(StylePath[0], typeof(GameObject)) as GameObject;
        if (null == Obj)
        {
            Obj = new GameObject("Res-Error");
        }
        // The asset is cloned, so only the clone is parented and changed.
        Obj = GameObject.Instantiate(Obj) as GameObject;
        Obj.layer = 10;
        Obj.transform.parent = this.transform;

        Text = Obj.transform.FindChild(StylePath[1]).GetComponent<SpriteText>();
        GameObject BtnOK = Obj.transform.FindChild(StylePath[2]).gameObject;
        // 添加点击处理代理
        BtnOK.GetComponent<UIButton>().AddInputDelegate(OnOK);

        GameObject BtnCanel = Obj.transform.FindChild(StylePath[3]).gameObject;
        // 添加点击处理代理
        BtnCanel.GetComponent<UIButton>().AddInputDelegate(OnCanel);

        // The box starts hidden; MsgBox activates it.
        Obj.SetActiveRecursively(false);
    }

    public virtual void OnOK(ref POINTER_INFO pt)
    {
        // Only taps are reported; other pointer events on the button are ignored.
        switch (pt.evt)
        {
            case POINTER_INFO.INPUT_EVENT.TAP:
                {
                    Singleton<MsgBoxs>.GetInstance().OnMessage(ID, 1, Obj);
                    EZGUIManager.SetSoundEx(EZGUIManager.E_EZSound.E_EZS_ButtonUp, EZGUIManager._aButtoFiveClick);
                    break;
                }
        }
    }

    public virtual void OnCanel(ref POINTER_INFO pt)
    {
        switch (pt.evt)
        {
            case POINTER_INFO.INPUT_EVENT.TAP:
                {
                    Singleton<MsgBoxs>.GetInstance().OnMessage(ID, 0, Obj);
                    EZGUIManager.SetSoundEx(EZGUIManager.E_EZSound.E_EZS_ButtonUp, EZGUIManager._aButtoFiveClick);
                    break;
                }
        }
    }
}
