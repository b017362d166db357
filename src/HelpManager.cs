/*
 * Runs the tutorial help step that is on screen. One manager lives for the whole game (_instance);
 * Begin puts a HelpInfo row on the HelpPlane, ends any other running step (HelpBase.ChangeHelp),
 * records the step in the player's help groups and, for a stopping step, stops game time. After
 * the row's delay the row's key or mouse button closes it: the step counts as finished and the
 * row's closing script runs. ExitEx ends the running step without finishing it.
 */
using UnityEngine;

public class HelpManager : MonoBehaviour
{
	public static HelpManager _instance;

	/// <summary>
	/// The row on screen; an empty row while no step runs.
	/// </summary>
	public HelpInfo m_Info = new HelpInfo();

	private bool m_bRunning;
	private bool m_bStopTime;
	private float m_fBeginTime;

	/// <summary>
	/// The manager, made on first use and kept across level loads.
	/// </summary>
	public static HelpManager Create()
	{
		if (_instance == null)
		{
			GameObject go = new GameObject("HelpManager");
			DontDestroyOnLoad(go);
			_instance = go.AddComponent<HelpManager>();
		}
		return _instance;
	}

	private void Awake()
	{
		if (_instance == null)
		{
			_instance = this;
		}
	}

	public bool IsRunning
	{
		get { return m_bRunning; }
	}

	public void Begin(HelpInfo info)
	{
		if (info == null)
		{
			return;
		}
		HelpBase helpBase = (Player.Instance != null) ? Player.Instance._helpBase : null;
		if (m_bRunning)
		{
			ExitEx();
		}
		if (helpBase != null)
		{
			helpBase.ChangeHelp(info.m_ID, info._pathName, info.m_Once);
			HelpBase.HelpItem item;
			if (!helpBase.m_HelpGroup.TryGetValue(info.m_ID, out item))
			{
				item = new HelpBase.HelpItem();
				helpBase.m_HelpGroup.Add(info.m_ID, item);
			}
			item.manager = this;
		}
		// A step whose exit type names a page of the pause menu leads there: the next Esc opens
		// that page, its tab and its first row highlighted.
		if (!string.IsNullOrEmpty(info._escType) && info._escType != "null")
		{
			PlayerUIManager._help = info._escType;
		}
		m_Info = info;
		m_bRunning = true;
		m_fBeginTime = Time.time;
		HelpBase._iId = info.m_ID;

		HelpPlane plane = Singleton<EZGUIManager>.GetInstance().GetGUI<HelpPlane>();
		if (plane != null && plane.IsInited)
		{
			string front = ShownText(info._sStrF);
			string back = ShownText(info._sStrB);
			plane._helStrF.Text = front;
			plane._helStrB.Text = back;
			plane._helStrFT.Text = front;
			plane._helStrBT.Text = back;
			plane.Show();
		}
		if (info.m_Stop)
		{
			m_bStopTime = true;
			GameTime.Stop();
		}
	}

	// A "null" column is no text.
	private static string ShownText(string text)
	{
		if (text == null || text == "null")
		{
			return string.Empty;
		}
		return text;
	}

	private void Update()
	{
		if (!m_bRunning)
		{
			return;
		}
		if (Time.time - m_fBeginTime < m_Info._fDelTime)
		{
			return;
		}
		bool close = false;
		if (m_Info._iKey > 0 && Input.GetKeyDown((KeyCode)m_Info._iKey))
		{
			close = true;
		}
		if (m_Info._iMouse >= 0 && m_Info._iMouse <= 2 && Input.GetMouseButtonDown(m_Info._iMouse))
		{
			close = true;
		}
		if (close)
		{
			Finish();
		}
	}

	/// <summary>
	/// The player closed the step: it is finished and its closing script runs.
	/// </summary>
	public void Finish()
	{
		if (!m_bRunning)
		{
			return;
		}
		HelpInfo info = m_Info;
		HelpBase.HelpItem item;
		if (Player.Instance != null && Player.Instance._helpBase.m_HelpGroup.TryGetValue(info.m_ID, out item))
		{
			item.finished = true;
		}
		ExitEx();
		if (info._scriptM > 0)
		{
			Singleton<ScriptDataManager>.GetInstance().RunScript(info._scriptM);
		}
	}

	/// <summary>
	/// Takes the running step off the screen and gives time back; nothing when none runs.
	/// </summary>
	public void ExitEx()
	{
		if (!m_bRunning)
		{
			return;
		}
		m_bRunning = false;
		HelpPlane plane = Singleton<EZGUIManager>.GetInstance().GetGUI<HelpPlane>();
		if (plane != null && plane.IsInited)
		{
			plane.Hide();
		}
		if (m_bStopTime)
		{
			m_bStopTime = false;
			GameTime.Start();
		}
		HelpBase.HelpItem item;
		if (Player.Instance != null && Player.Instance._helpBase.m_HelpGroup.TryGetValue(m_Info.m_ID, out item) && item.manager == this)
		{
			item.manager = null;
		}
	}
}
