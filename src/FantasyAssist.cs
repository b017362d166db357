/*
 * The helper of the scripted ambience widgets (FantasyAssist.Instance, made on first use and kept
 * across level loads): it creates the widget executor (FantasyGod) and steps it each frame, holds
 * the widget table (ExecuteInfos) and the timers that widgets, AI nodes and level components use
 * (TimerMan). Timers call a method of their target by name when their time is over.
 * ExecuteInfos reads Resources conf/FantasyWorld/Config/WidgetTable on first use, one widget a
 * line, tab-separated: scene, id, widget class, prefab path, position x y z, rotation x y z w,
 * scale x y z, start delay, running time, then the parameters, each "type:value" with type a
 * FAN_PAR_TYPE number (0 bool, 1 int, 2 float, 3 string).
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine;

public class FantasyAssist : MonoBehaviour
{
	/// <summary>
	/// Timers: delay events in real seconds, which run on while the game is paused (the upgrade
	/// chest closes its paused plane by one: AddDelayTimeEvent*), delay events on the fantasy
	/// clock, which stands still while TimePause(true) holds (AddDelayFantasyTimeEvent*), and
	/// heartbeat packets that call their method every _frequency seconds of the fantasy clock. The
	/// Ex forms carry a key that IsEvent asks after; a key is free again once its event has run.
	/// </summary>
	public class FantasyTimer
	{
		class DelayEvent
		{
			public string Key;
			public float Time;
			public bool Fantasy;
			public object Target;
			public string Method;
		}

		List<DelayEvent> m_lstEvent = new List<DelayEvent>();
		Dictionary<int, FantasyTools.THeartbeatPacket> m_dicPacket = new Dictionary<int, FantasyTools.THeartbeatPacket>();
		bool m_bPause = false;
		float m_fFantasyTime = 0f;
		float m_fFantasyDelta = 0f;

		/// <summary>
		/// The time that passed on the fantasy clock in the last frame (0 while paused).
		/// </summary>
		public float FantasyDeltaTime
		{
			get { return m_fFantasyDelta; }
		}

		public bool IsPause
		{
			get { return m_bPause; }
		}

		public void TimePause(bool pause)
		{
			m_bPause = pause;
		}

		void Add(float delay, string key, object target, string method, bool fantasy)
		{
			DelayEvent e = new DelayEvent();
			e.Key = key;
			e.Fantasy = fantasy;
			e.Time = (fantasy ? m_fFantasyTime : Time.realtimeSinceStartup) + delay;
			e.Target = target;
			e.Method = method;
			m_lstEvent.Add(e);
		}

		public void AddDelayTimeEvent(float delay, object target, string method)
		{
			Add(delay, null, target, method, false);
		}

		public void AddDelayTimeEventEx(float delay, string key, object target, string method)
		{
			Add(delay, key, target, method, false);
		}

		public void AddDelayFantasyTimeEvent(float delay, object target, string method)
		{
			Add(delay, null, target, method, true);
		}

		public void AddDelayFantasyTimeEventEx(float delay, string key, object target, string method)
		{
			Add(delay, key, target, method, true);
		}

		/// <summary>
		/// True while an event with this key waits to run.
		/// </summary>
		public bool IsEvent(string key)
		{
			for (int i = 0; i < m_lstEvent.Count; i++)
			{
				if (m_lstEvent[i].Key == key)
					return true;
			}
			return false;
		}

		/// <summary>
		/// Calls method of target every frequency seconds (fantasy clock) under id; a second packet
		/// with the same id replaces the first.
		/// </summary>
		public void AddHeartbeatPacket(int id, float frequency, object target, string method)
		{
			FantasyTools.THeartbeatPacket p = new FantasyTools.THeartbeatPacket();
			p._PacketID = id;
			p._frequency = frequency;
			p._fPartTime = 0f;
			p._CallClass = target;
			p._strCallMethodName = method;
			if (p.IsInvalid())
				return;
			m_dicPacket[id] = p;
		}

		public void RemoveHeartbeatPacket(int id)
		{
			m_dicPacket.Remove(id);
		}

		public void Clear()
		{
			m_lstEvent.Clear();
			m_dicPacket.Clear();
		}

		static bool Alive(object target)
		{
			if (target == null)
				return false;
			UnityEngine.Object o = target as UnityEngine.Object;
			return !(target is UnityEngine.Object) || o != null;
		}

		static void Call(object target, string method)
		{
			if (!Alive(target) || string.IsNullOrEmpty(method))
				return;
			MethodInfo mi = target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
			if (mi == null)
			{
				Debug.LogWarning("FantasyTimer: " + target.GetType().Name + " has no method " + method);
				return;
			}
			mi.Invoke(target, null);
		}

		public void Update()
		{
			m_fFantasyDelta = m_bPause ? 0f : Time.deltaTime;
			m_fFantasyTime += m_fFantasyDelta;

			List<DelayEvent> due = null;
			for (int i = 0; i < m_lstEvent.Count; )
			{
				DelayEvent e = m_lstEvent[i];
				if ((e.Fantasy ? m_fFantasyTime : Time.realtimeSinceStartup) >= e.Time)
				{
					if (due == null)
						due = new List<DelayEvent>();
					due.Add(e);
					m_lstEvent.RemoveAt(i);
				}
				else
				{
					i++;
				}
			}
			if (due != null)
			{
				foreach (DelayEvent e in due)
					Call(e.Target, e.Method);
			}

			if (m_fFantasyDelta <= 0f || m_dicPacket.Count == 0)
				return;
			List<FantasyTools.THeartbeatPacket> beats = new List<FantasyTools.THeartbeatPacket>(m_dicPacket.Values);
			foreach (FantasyTools.THeartbeatPacket p in beats)
			{
				if (!Alive(p._CallClass))
				{
					m_dicPacket.Remove(p._PacketID);
					continue;
				}
				p._fPartTime += m_fFantasyDelta;
				if (p._fPartTime >= p._frequency)
				{
					p._fPartTime = 0f;
					Call(p._CallClass, p._strCallMethodName);
				}
			}
		}
	}

	/// <summary>
	/// The widget table: the WidgetConfig of a scene's widget id.
	/// </summary>
	public class CExecuteInfos
	{
		Dictionary<string, WidgetConfig> m_dicWidget;

		static string Key(string scene, int id)
		{
			return scene + "_" + id;
		}

		public WidgetConfig GetExecuteWidget(string scene, int id)
		{
			if (m_dicWidget == null)
				Load();
			WidgetConfig config;
			if (m_dicWidget.TryGetValue(Key(scene, id), out config))
				return config;
			Debug.LogWarning("FantasyAssist: no widget " + Key(scene, id));
			return null;
		}

		static float F(string s)
		{
			float v;
			float.TryParse(s.Trim(), NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out v);
			return v;
		}

		public void Load()
		{
			m_dicWidget = new Dictionary<string, WidgetConfig>();
			foreach (string line in NS_RoleBaseFun.RoleBaseFun.LoadConfInAssets(FantasyConfig.widgetTable))
			{
				string[] c = line.Split('\t');
				int id;
				if (c.Length < 16 || !int.TryParse(c[1].Trim(), out id))
					continue;
				WidgetConfig w = new WidgetConfig();
				w.SceneName = c[0].Trim();
				w.ID = id;
				w.WidgetName = c[2].Trim();
				w.ResPath = c[3].Trim();
				w.Position = new Vector3(F(c[4]), F(c[5]), F(c[6]));
				w.LocalRotation = new Quaternion(F(c[7]), F(c[8]), F(c[9]), F(c[10]));
				w.LocalScale = new Vector3(F(c[11]), F(c[12]), F(c[13]));
				w.StartDelayTime = F(c[14]);
				w.LastTime = F(c[15]);
				for (int i = 16; i < c.Length; i++)
				{
					string[] tv = c[i].Trim().Split(new char[] { ':' }, 2);
					int t;
					if (tv.Length < 2 || !int.TryParse(tv[0], out t))
						continue;
					object par = null;
					switch ((FAN_PAR_TYPE)t)
					{
						case FAN_PAR_TYPE.FPT_BOOL: par = tv[1].Trim() == "1" || tv[1].Trim().ToLower() == "true"; break;
						case FAN_PAR_TYPE.FPT_INT: int iv; int.TryParse(tv[1].Trim(), out iv); par = iv; break;
						case FAN_PAR_TYPE.FPT_FLOAT: par = F(tv[1]); break;
						case FAN_PAR_TYPE.FPT_STRING: par = tv[1]; break;
					}
					if (par != null)
						w._Parameters.Add(new KeyValuePair<object, string>(par, string.Empty));
				}
				m_dicWidget[Key(w.SceneName, w.ID)] = w;
			}
		}
	}

	private static FantasyAssist s_cInstance;

	public static FantasyAssist Instance
	{
		get
		{
			if (s_cInstance == null)
			{
				GameObject go = new GameObject("FantasyAssist");
				DontDestroyOnLoad(go);
				s_cInstance = go.AddComponent<FantasyAssist>();
			}
			return s_cInstance;
		}
	}

	public FantasyTimer TimerMan = new FantasyTimer();
	public CExecuteInfos ExecuteInfos = new CExecuteInfos();
	public FantasyGod God;

	void Awake()
	{
		if (s_cInstance == null)
			s_cInstance = this;
		if (FantasyGod.Instance == null)
		{
			God = new FantasyGod();
			God.Create();
		}
		else
		{
			God = FantasyGod.Instance;
		}
	}

	void Update()
	{
		TimerMan.Update();
		if (FantasyGod.Instance != null)
			FantasyGod.Instance.Update();
	}

	void FixedUpdate()
	{
		if (FantasyGod.Instance != null)
			FantasyGod.Instance.FixUpdate();
	}

	void OnDestroy()
	{
		if (s_cInstance == this)
			s_cInstance = null;
	}
}
