/*
 * Base of every UI screen. A screen registers with EZGUIManager in Awake (RegisterGUI, keyed by its
 * class name); the manager calls Init once, which loads the screen's "EZGUI/..." prefab and hangs
 * it under the UI root with SetParentEx. Show and Hide open and close the screen. Child controls
 * send their pointer events through the EventEZMsg objects that RegisterChildEZMsg makes; the
 * manager routes them back to OnChildEZMessage with the child's key. Position gives the world
 * position of a screen anchor (left, middle, right) on one of the GUI_LAYER depths in front of the
 * UI camera.
 */
using UnityEngine;
using System.Collections.Generic;

public class GUIBase : MonoBehaviour
{
	/// <summary>
	/// The message object as the screens name it (EquipPlane.EventEZMsg); it is the shared
	/// EventEZMsg with the screen's name as its parent key.
	/// </summary>
	public class EventEZMsg : global::EventEZMsg
	{
		public EventEZMsg(GUI_TYPE cmd, string parentkey, string childkey, bool bIsChild)
			: base(cmd, parentkey, childkey, bIsChild)
		{
		}
	}

	// Set by EZGUIManager once Init has returned true.
	private bool m_bIsInited;
	// Set by the base Show and cleared by the base Hide.
	private bool m_bIsShow;
	// Every object that SetParentEx or SetParent hung under the UI for this screen.
	protected List<GameObject> m_GUIRoots = new List<GameObject>();

	public bool IsInited
	{
		get { return m_bIsInited; }
		set { m_bIsInited = value; }
	}

	public bool IsShow
	{
		get { return m_bIsShow; }
		protected set { m_bIsShow = value; }
	}

	/// <summary>
	/// The key under which the screen is registered, opened (HideActiveGO) and looked up (GetGUI).
	/// </summary>
	public string GUIName
	{
		get { return GetType().Name; }
	}

	/// <summary>
	/// Adds the screen to EZGUIManager. False when a screen of the same name was already there.
	/// </summary>
	public bool RegisterGUI()
	{
		return Singleton<EZGUIManager>.GetInstance().RegisterGUI(this);
	}

	public virtual bool Init()
	{
		return true;
	}

	public virtual void Show()
	{
		m_bIsShow = true;
	}

	/// <summary>
	/// Clears the shown flag. A screen registered as a menu (MenuGUI) whose root is still open is
	/// closed as a menu: its root goes inactive, game time runs again, hotkeys come back and the
	/// cursor is hidden.
	/// </summary>
	public virtual void Hide()
	{
		m_bIsShow = false;
		Singleton<EZGUIManager>.GetInstance().CloseMenuRoot(this);
	}

	/// <summary>
	/// Answers a click on a child control registered with RegisterChildEZMsg. 0: not handled.
	/// </summary>
	public virtual int OnChildEZMessage(GUI_TYPE type, string key, POINTER_INFO ptCmd)
	{
		return 0;
	}

	/// <summary>
	/// Answers a message sent to the screen itself (an EventEZMsg made without a child key).
	/// </summary>
	public virtual int OnEZMessage(GUI_TYPE type, POINTER_INFO ptCmd)
	{
		return 0;
	}

	/// <summary>
	/// A message object whose OnCallBackMethod, given to a control's AddInputDelegate, brings the
	/// control's pointer events to this screen's OnChildEZMessage with the given key.
	/// </summary>
	public EventEZMsg RegisterChildEZMsg(GUI_TYPE type, string childKey)
	{
		return new EventEZMsg(type, GUIName, childKey, true);
	}

	/// <summary>
	/// Hangs a screen object under the UI root, keeping its world position.
	/// </summary>
	public void SetParentEx(GameObject go)
	{
		if (go == null)
		{
			return;
		}
		Transform root = Singleton<EZGUIManager>.GetInstance().ParentTrans;
		if (root != null)
		{
			go.transform.parent = root;
		}
		if (!m_GUIRoots.Contains(go))
		{
			m_GUIRoots.Add(go);
		}
	}

	/// <summary>
	/// Hangs an object under the screen's own object (the UI camera), keeping its world position.
	/// </summary>
	public void SetParent(GameObject go)
	{
		if (go == null)
		{
			return;
		}
		go.transform.parent = transform;
		if (!m_GUIRoots.Contains(go))
		{
			m_GUIRoots.Add(go);
		}
	}

	/// <summary>
	/// Registers the screen as a menu: Esc (EZGUIManager.HideActiveMenu) closes it while it is open.
	/// </summary>
	public void MenuGUI(string name, GameObject go)
	{
		Singleton<EZGUIManager>.GetInstance().RegisterMenu(name, this, go);
	}

	public List<GameObject> GUIRoots
	{
		get { return m_GUIRoots; }
	}

	public Vector3 Position(GUI_LAYER layer, GUI_POS pos)
	{
		return Position(layer, pos, 0f, 0f);
	}

	/// <summary>
	/// World position of an anchor: left and right put an object of the given width against that
	/// edge of the screen, middle centres it; the layer is the depth in front of the UI camera
	/// (a smaller layer is nearer, so drawn over the larger ones).
	/// </summary>
	public Vector3 Position(GUI_LAYER layer, GUI_POS pos, float width, float height)
	{
		Vector3 origin = EZGUIManager.UIOrigin;
		float x = 0f;
		switch (pos)
		{
			case GUI_POS.UIPOS_LEFT:
				x = -EZGUIManager.SCREEN_HALF_WIDTH + width * 0.5f;
				break;
			case GUI_POS.UIPOS_RIGHT:
				x = EZGUIManager.SCREEN_HALF_WIDTH - width * 0.5f;
				break;
			default:
				x = 0f;
				break;
		}
		return new Vector3(origin.x + x, origin.y, origin.z + (int)layer);
	}
}
