/*
 * Builds a crafting-style panel from a prefab and keeps it hidden until it is shown. On each Show
 * it finds its child objects again, wires the icon button to a child-message event once, and places its
 * left, middle and right parts on screen. Init must run before Show or Hide, because both use the
 * plane it creates. Pointer input that reaches OnChildEZMessage is passed to the base handler only
 * on release.
 */
using UnityEngine;
using System.Collections.Generic;

public class ComposePlane : GUIBase
{
    public const string Plane_Prefab = "EZGUI/ComposePlane/ComposePlane";

    public const string UILeftText = "Left/Text";
    public const string UISrc = "Middle/bk/up/1";
    public const string NameIconMsg = "IconMsg";    
    public const string MsgSrc = "MsgSrc";
    private Transform m_Plane;
    private Texture2D m_DefultIcon;
    private Texture2D m_LockIcon;
    private bool m_IconDelegateAdded = false;

    public Dictionary<string, Transform> m_UIObjects = new Dictionary<string, Transform>();
    public override bool Init()
    {
        // Returns false on a second call, so the prefab is not instantiated a second time.
        if (IsInited)
            return false;

        GameObject obj = (GameObject)ResourceLoader.Load(Plane_Prefab, typeof(GameObject));
        if (obj == null)
            return false;

        m_Plane = (Instantiate(obj) as GameObject).transform;
        if (m_Plane == null)
            return false;

        SetParentEx(m_Plane.gameObject);

        // 修改Z轴位置
        m_Plane.transform.position = Position(GUI_LAYER.UILAYER_LOADING, GUI_POS.UIPOS_MIDDLE, 0.0f, 0.0f);
        m_DefultIcon = ResourceLoader.Load("ItemICO/defultIcon", typeof(Texture2D)) as Texture2D;
        m_LockIcon = ResourceLoader.Load("GameLegend/Icon/Item/lock", typeof(Texture2D)) as Texture2D ;

        // The panel starts inactive and stays that way until Show is called.
        Hide();
        return true;
    }

    public override void Hide()
    {
        m_Plane.gameObject.SetActiveRecursively(false);
        base.Hide();
    }

    public void AdjustPosition()
    {
        Transform Middle = m_Plane.transform.FindChild("Middle");
        Transform Left = m_Plane.transform.FindChild("Left");
        Transform Right = m_Plane.transform.FindChild("Right");

        // 设置视图出现的位置
        m_Plane.transform.position = Position(GUI_LAYER.UILAYER_ESC_CHILD_CHILDPLANE, GUI_POS.UIPOS_MIDDLE, 0.0f, 0.0f);
        // middle需要特殊指定为屏幕中央
        Middle.transform.position = Position(GUI_LAYER.UILAYER_ESC_CHILD_CHILDPLANE, GUI_POS.UIPOS_MIDDLE, 0.0f, 0.0f);
        // This local offset replaces the world position set just above, so Middle sits at the
        // plane's origin with a depth offset of 0.2.
        Middle.transform.localPosition = new Vector3(0.0f, 0.0f, 0.2f);

        UIButton LeftButton = Left.GetComponent<UIButton>();
        // These are fallback sizes for when Left has no UIButton. Otherwise the button's own width
        // and height go to Position, so the part is placed according to its size.
        float Leftwidth = 8.6252F;
        float Leftheigh = 14.4F;
        if (LeftButton != null)
        {
            Leftwidth = LeftButton.width;
            Leftheigh = LeftButton.height;
        }

        Left.transform.position =
            Position(GUI_LAYER.UILAYER_ESC_CHILD_CHILDPLANE, GUI_POS.UIPOS_LEFT, Leftwidth, Leftheigh);

        UIButton RightButton = Right.GetComponent<UIButton>();
        float Rightwidth = 8.6252F;
        float Rightheigh = 14.4F;
        if (RightButton != null)
        {
            Rightwidth = RightButton.width;
            Rightheigh = RightButton.height;
        }

        Right.transform.position =
            Position(GUI_LAYER.UILAYER_ESC_CHILD_CHILDPLANE, GUI_POS.UIPOS_RIGHT, Rightwidth, Rightheigh);
    }

    private void LoadUIObject()
    {
        // The dictionary is cleared first because Add throws on a duplicate key, and Show calls
        // this method every time the panel opens.
        m_UIObjects.Clear();
        m_UIObjects.Add(UILeftText, m_Plane.FindChild(UILeftText));
        m_UIObjects.Add(UISrc, m_Plane.FindChild(UISrc));

        // The IconMsg button under the UISrc node gets the callback of the event registered under
        // the MsgSrc key, so its input is sent through that event.
        UIButton iconBtn = (m_UIObjects[UISrc].FindChild(NameIconMsg).GetComponent(typeof(UIButton)) as UIButton);
        EventEZMsg iconEvent = RegisterChildEZMsg(GUI_TYPE.UICMD_NONE,MsgSrc);

        if (iconBtn != null && iconEvent != null && !m_IconDelegateAdded)
        {
            iconBtn.AddInputDelegate(iconEvent.OnCallBackMethod);
            m_IconDelegateAdded = true;
        }
    }

    public override void Show()
    {
        // This guard stops a second Show from reloading the objects and adding the input delegate
        // again.
        if (IsShow)
            return;

        base.Show(); 
        LoadUIObject();
        AdjustPosition();
        m_Plane.gameObject.SetActiveRecursively(true);
    }


    public override int OnChildEZMessage(GUI_TYPE type, string strChildKey, POINTER_INFO pt)
    {
        // Returns 1 without forwarding for a null key or for any event other than RELEASE, so only
        // a finished click reaches the base handler.
        if (null == strChildKey)
            return 1;

        if(pt.evt != POINTER_INFO.INPUT_EVENT.RELEASE)
            return 1;

        return base.OnChildEZMessage(type, strChildKey, pt);
    }

    private void Awake()
    {
        RegisterGUI();
    }
}
