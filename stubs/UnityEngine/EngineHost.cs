// Stand-in for Unity's player loop: the host and tests drive frames through this class. It keeps the scene's
// GameObjects, calls script messages by name (Awake, OnEnable, Start, FixedUpdate, Update, LateUpdate, OnGUI,
// OnDisable, OnDestroy, OnLevelWasLoaded), runs coroutines and Invoke timers on game time, performs delayed
// destruction and level loads.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class EngineHost
	{
		// ---- public contract ----

		/// <summary>Set by Application.Quit; the host ends its loop when it sees it.</summary>
		public static bool QuitRequested { get; set; }

		/// <summary>Engine subsystems (physics messages, animation...) advance here each frame, after Update,
		/// coroutines and Invokes and before LateUpdate. The argument is Time.deltaTime.</summary>
		public static event Action<float> Substeps;

		/// <summary>Raised just before and after the OnGUI pass of each frame.</summary>
		public static event Action BeforeGUI;
		public static event Action AfterGUI;

		/// <summary>Raised by Reset after the scene was cleared, for subsystems to clear their own state.</summary>
		public static event Action Resetting;

		/// <summary>Raised during a level load, after the old scene objects were destroyed and before
		/// OnLevelWasLoaded is sent: (level name, level index).</summary>
		public static event Action<string, int> LevelLoading;

		/// <summary>Exceptions thrown by scripts during messages and coroutines (logged, and the first 1000 kept here).</summary>
		public static readonly List<Exception> Exceptions = new List<Exception>();

		/// <summary>Known level names in build order (LoadLevel by name appends unknown names).</summary>
		public static readonly List<string> Levels = new List<string>();

		/// <summary>Runs one frame.</summary>
		public static void Step(float deltaTime)
		{
			if (deltaTime < 0f || float.IsNaN(deltaTime)) deltaTime = 0f;
			Time.BeginFrame(deltaTime);
			Input.BeginFrame();
			ProcessDestroys();

			RunStarts();
			// FixedUpdate runs exactly once per Step here, whatever deltaTime is. Unity runs it
			// zero or more times per frame on a fixed timestep.
			CallOnLive("FixedUpdate");
			AdvanceCoroutines(WaitFixed);
			CallOnLive("Update");
			AdvanceCoroutines(WaitNextFrame);
			RunInvokes();
			Action<float> sub = Substeps;
			if (sub != null)
			{
				try { sub(Time.deltaTime); }
				catch (Exception e) { ReportException(e); }
			}
			CallOnLive("LateUpdate");
			Action before = BeforeGUI;
			if (before != null) before();
			// OnGUI runs once per frame here, while Unity calls it for Layout and Repaint and
			// again for each input event.
			CallOnLive("OnGUI");
			Action after = AfterGUI;
			if (after != null) after();
			AdvanceCoroutines(WaitEndOfFrame);

			ProcessDestroys();
			ProcessLevelLoad();
		}

		/// <summary>The host's `place`: builds the scene fragment that the file describes (the prefab form) into the
		/// running level, as the editor does when a designer drops an object into a scene; at the given place, else
		/// at the description's.</summary>
		public static GameObject Place(string file, Vector3? at)
		{
			GameObject template = Resources.LoadDescription(file);
			if ((object)template == null) return null;
			Transform t = template.m_Transform;
			// It wakes under its own name, as a scene's object does (a gate registers by its name).
			bool active = template.m_ActiveSelf;
			template.m_ActiveSelf = false;
			GameObject go = (GameObject)Object.Instantiate(template, at ?? t.m_LocalPosition, t.m_LocalRotation);
			go.name = template.name;
			go.SetActive(active);
			return go;
		}

		/// <summary>Scene GameObjects without a parent (active or not), in creation order.</summary>
		public static GameObject[] RootObjects()
		{
			List<GameObject> roots = new List<GameObject>();
			foreach (GameObject go in s_Scene)
				if (!go.m_Destroyed && (object)go.m_Transform.m_Parent == null) roots.Add(go);
			return roots.ToArray();
		}

		/// <summary>Destroys every object and clears time, input and engine state (between tests).</summary>
		public static void Reset()
		{
			for (int pass = 0; pass < 4 && s_Scene.Count > 0; pass++)
			{
				foreach (GameObject go in RootObjects())
				{
					try { DestroyNow(go); }
					catch (Exception e) { ReportException(e); }
				}
			}
			foreach (GameObject go in s_Scene.ToArray()) MarkDestroyed(go);
			s_Scene.Clear();
			s_Coroutines.Clear();
			s_Invokes.Clear();
			s_Destroys.Clear();
			s_PendingLevel = null;
			s_PendingLevelOps.Clear();
			QuitRequested = false;
			Levels.Clear();
			Time.Reset();
			Input.Reset();
			Screen.Reset();
			Application.Reset();
			Resources.ClearCache();
			Action r = Resetting;
			if (r != null)
			{
				try { r(); }
				catch (Exception e) { ReportException(e); }
			}
			Exceptions.Clear();
		}

		// ---- scene registry ----

		static readonly List<GameObject> s_Scene = new List<GameObject>();

		internal static void RegisterSceneObject(GameObject go)
		{
			s_Scene.Add(go);
			go.m_IsTemplate = false;
		}

		internal static GameObject[] SceneObjectsSnapshot()
		{
			return s_Scene.ToArray();
		}

		static bool ComputeLive(GameObject go)
		{
			return !go.m_Destroyed && !go.m_IsTemplate && go.activeInHierarchy;
		}

		// Brings the lifecycle of go and its descendants in line with their active state.
		internal static void RefreshHierarchy(GameObject go)
		{
			if (go.m_Destroyed) return;
			bool live = ComputeLive(go);
			if (live && !go.m_Live)
			{
				go.m_Live = true;
				foreach (Component c in go.m_Components.ToArray())
				{
					if (!go.m_Live) break;
					if (!c.m_Destroyed) ActivateComponent(c);
				}
			}
			else if (!live && go.m_Live)
			{
				go.m_Live = false;
				foreach (Component c in go.m_Components.ToArray())
				{
					if (!c.m_Destroyed) DeactivateComponent(c);
					MonoBehaviour mb = c as MonoBehaviour;
					if ((object)mb != null) StopAllCoroutines(mb);
				}
			}
			foreach (Transform child in go.m_Transform.m_Children.ToArray())
				RefreshHierarchy(child.m_GameObject);
		}

		internal static void OnParentChanged(GameObject go)
		{
			if (go.m_IsTemplate || go.m_Destroyed) return;
			RefreshHierarchy(go);
		}

		internal static void ActivateComponent(Component c)
		{
			GameObject go = c.m_GameObject;
			if (!c.m_Awoken)
			{
				c.m_Awoken = true;
				Guard(c.EngineAwake);
				if (c is MonoBehaviour) CallMessage(c, "Awake", null);
				if (c.m_Destroyed || !go.m_Live) return;
			}
			Behaviour b = c as Behaviour;
			if ((object)b != null && !b.m_Enabled) return;
			if (c.m_OnEnableCalled) return;
			c.m_OnEnableCalled = true;
			Guard(c.EngineOnEnable);
			if (c is MonoBehaviour) CallMessage(c, "OnEnable", null);
		}

		internal static void DeactivateComponent(Component c)
		{
			if (!c.m_OnEnableCalled) return;
			c.m_OnEnableCalled = false;
			Guard(c.EngineOnDisable);
			if (c is MonoBehaviour) CallMessage(c, "OnDisable", null);
		}

		static void Guard(Action a)
		{
			try { a(); }
			catch (Exception e) { ReportException(e); }
		}

		// ---- messages ----

		sealed class MessageKey : IEquatable<MessageKey>
		{
			public readonly Type Type;
			public readonly string Name;
			public MessageKey(Type t, string n) { Type = t; Name = n; }
			public bool Equals(MessageKey o) { return o != null && o.Type == Type && o.Name == Name; }
			public override bool Equals(object o) { return Equals(o as MessageKey); }
			public override int GetHashCode() { return Type.GetHashCode() * 31 + Name.GetHashCode(); }
		}

		static readonly Dictionary<MessageKey, MethodInfo[]> s_MethodCache = new Dictionary<MessageKey, MethodInfo[]>();

		const BindingFlags AnyInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		// All instance methods of that name (0 or 1 parameter), most derived first, stopping at the engine base types.
		static MethodInfo[] GetMethods(Type type, string name)
		{
			MessageKey key = new MessageKey(type, name);
			MethodInfo[] found;
			if (s_MethodCache.TryGetValue(key, out found)) return found;
			List<MethodInfo> list = new List<MethodInfo>();
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
			{
				foreach (MethodInfo mi in t.GetMethods(AnyInstance))
				{
					if (mi.Name != name || mi.IsGenericMethodDefinition) continue;
					int n = mi.GetParameters().Length;
					if (n > 1) continue;
					bool hidden = false;
					foreach (MethodInfo m in list)
					{
						if (m.GetParameters().Length == n && (n == 0 || m.GetParameters()[0].ParameterType == mi.GetParameters()[0].ParameterType)) { hidden = true; break; }
					}
					if (!hidden) list.Add(mi);
				}
			}
			found = list.ToArray();
			s_MethodCache[key] = found;
			return found;
		}

		internal static MethodInfo FindMethod(Type type, string name, object arg)
		{
			MethodInfo zero = null;
			MethodInfo one = null;
			foreach (MethodInfo mi in GetMethods(type, name))
			{
				ParameterInfo[] ps = mi.GetParameters();
				if (ps.Length == 0) { if (zero == null) zero = mi; }
				else if (one == null)
				{
					Type pt = ps[0].ParameterType;
					if (arg == null ? !pt.IsValueType || Nullable.GetUnderlyingType(pt) != null : pt.IsInstanceOfType(arg)) one = mi;
				}
			}
			if (arg != null) return one ?? zero;
			return zero ?? one;
		}

		static bool HasMessage(Type type, string name)
		{
			return GetMethods(type, name).Length > 0;
		}

		// Calls a message on one component; returns whether it had a receiver.
		internal static bool CallMessage(Component c, string name, object arg)
		{
			MethodInfo mi = FindMethod(c.GetType(), name, arg);
			if (mi == null) return false;
			Invoke(c, mi, arg);
			return true;
		}

		static void Invoke(Component c, MethodInfo mi, object arg)
		{
			object[] args = null;
			ParameterInfo[] ps = mi.GetParameters();
			if (ps.Length == 1) args = new object[] { ConvertArg(arg, ps[0].ParameterType) };
			object result;
			try
			{
				result = mi.Invoke(c, args);
			}
			catch (TargetInvocationException e)
			{
				ReportException(e.InnerException ?? e);
				return;
			}
			catch (ArgumentException e)
			{
				ReportException(e);
				return;
			}
			IEnumerator routine = result as IEnumerator;
			MonoBehaviour mb = c as MonoBehaviour;
			if (routine != null && (object)mb != null && !mb.m_Destroyed) StartCoroutine(mb, routine, mi.Name);
		}

		static object ConvertArg(object arg, Type t)
		{
			if (arg == null)
			{
				if (t.IsValueType && Nullable.GetUnderlyingType(t) == null) return Activator.CreateInstance(t);
				return null;
			}
			if (t.IsInstanceOfType(arg)) return arg;
			try
			{
				if (t.IsEnum) return Enum.ToObject(t, arg);
				return Convert.ChangeType(arg, t, System.Globalization.CultureInfo.InvariantCulture);
			}
			catch (Exception)
			{
				return arg;
			}
		}

		// SendMessage to every MonoBehaviour (enabled or not) of an active GameObject.
		internal static bool SendMessageTo(GameObject go, string methodName, object value)
		{
			if (go.m_Destroyed || !go.m_Live) return false;
			bool received = false;
			foreach (Component c in go.m_Components.ToArray())
			{
				if (c.m_Destroyed || !(c is MonoBehaviour)) continue;
				MethodInfo mi = FindMethod(c.GetType(), methodName, value);
				if (mi == null) continue;
				received = true;
				Invoke(c, mi, value);
			}
			return received;
		}

		// Calls a message on every enabled behaviour of every live scene object.
		static void CallOnLive(string message)
		{
			foreach (GameObject go in s_Scene.ToArray())
			{
				if (!go.m_Live || go.m_Destroyed) continue;
				foreach (Component c in go.m_Components.ToArray())
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if ((object)mb == null || mb.m_Destroyed || !mb.m_Enabled || !mb.m_OnEnableCalled || !go.m_Live) continue;
					if (!mb.m_Started) continue;
					MethodInfo mi = FindMethod(mb.GetType(), message, null);
					if (mi == null || mi.GetParameters().Length != 0) continue;
					Invoke(mb, mi, null);
				}
			}
		}

		static void RunStarts()
		{
			foreach (GameObject go in s_Scene.ToArray())
			{
				if (!go.m_Live || go.m_Destroyed) continue;
				foreach (Component c in go.m_Components.ToArray())
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if ((object)mb == null || mb.m_Started || mb.m_Destroyed || !mb.m_Enabled || !mb.m_OnEnableCalled || !go.m_Live) continue;
					mb.m_Started = true;
					// When a type has no parameterless Start, CallMessage can pick a one-parameter
					// Start and pass null or the type's default. Unity instead reports a script
					// error for a Start that takes parameters.
					CallMessage(mb, "Start", null);
				}
			}
		}

		// ---- exceptions ----

		internal static void ReportException(Exception e)
		{
			if (Exceptions.Count < 1000) Exceptions.Add(e);
			Debug.LogException(e);
		}

		// ---- type lookup ----

		static Dictionary<string, List<Type>> s_TypeIndex;
		static int s_IndexedAssemblies = -1;

		static bool IsFrameworkAssembly(Assembly asm)
		{
			string n = asm.GetName().Name ?? "";
			return n.StartsWith("System") || n.StartsWith("Microsoft") || n == "mscorlib" || n == "netstandard" || n.StartsWith("xunit") || n.StartsWith("testhost");
		}

		// Loads the assemblies that loaded ones reference (a script assembly is loaded lazily by .NET).
		static void LoadReferencedAssemblies()
		{
			HashSet<string> loaded = new HashSet<string>();
			foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies()) loaded.Add(asm.GetName().Name);
			foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
			{
				if (IsFrameworkAssembly(asm)) continue;
				foreach (AssemblyName an in asm.GetReferencedAssemblies())
				{
					if (loaded.Contains(an.Name) || an.Name.StartsWith("System") || an.Name.StartsWith("Microsoft")) continue;
					loaded.Add(an.Name);
					try { Assembly.Load(an); }
					catch (Exception) { }
				}
			}
		}

		static void BuildTypeIndex()
		{
			Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
			if (s_TypeIndex != null && assemblies.Length == s_IndexedAssemblies) return;
			Dictionary<string, List<Type>> index = new Dictionary<string, List<Type>>();
			foreach (Assembly asm in assemblies)
			{
				if (IsFrameworkAssembly(asm)) continue;
				Type[] types;
				try { types = asm.GetTypes(); }
				catch (ReflectionTypeLoadException e) { types = e.Types; }
				catch (Exception) { continue; }
				foreach (Type t in types)
				{
					if (t == null) continue;
					foreach (string key in new string[] { t.Name, t.FullName })
					{
						if (key == null) continue;
						List<Type> list;
						if (!index.TryGetValue(key, out list)) index[key] = list = new List<Type>();
						if (!list.Contains(t)) list.Add(t);
					}
				}
			}
			s_TypeIndex = index;
			s_IndexedAssemblies = assemblies.Length;
		}

		static Type LookupType(string name, Type baseType)
		{
			BuildTypeIndex();
			List<Type> list;
			if (!s_TypeIndex.TryGetValue(name, out list)) return null;
			Type found = null;
			foreach (Type t in list)
			{
				if (baseType != null && !baseType.IsAssignableFrom(t)) continue;
				if (found == null || (found.Namespace != null && t.Namespace == null)) found = t;
			}
			return found;
		}

		/// <summary>Finds a class by simple or full name in the loaded (and referenced) assemblies, of baseType
		/// when given (the global namespace wins over others).</summary>
		public static Type FindType(string name, Type baseType)
		{
			if (string.IsNullOrEmpty(name)) return null;
			lock (s_MethodCache)
			{
				Type t = LookupType(name, baseType);
				if (t == null)
				{
					LoadReferencedAssemblies();
					t = LookupType(name, baseType);
				}
				return t;
			}
		}

		// ---- coroutines ----

		internal const int WaitNextFrame = 0;
		internal const int WaitSeconds = 1;
		internal const int WaitFixed = 2;
		internal const int WaitEndOfFrame = 3;
		internal const int WaitCoroutine = 4;
		internal const int WaitAsync = 5;

		static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (owner.m_Destroyed) return null;
			if ((object)owner.m_GameObject == null || !owner.m_GameObject.m_Live)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine();
			co.m_Routine = routine;
			co.m_Owner = owner;
			co.m_MethodName = methodName;
			s_Coroutines.Add(co);
			Advance(co);
			return co;
		}

		static void Advance(Coroutine co)
		{
			for (int guard = 0; guard < 100000; guard++)
			{
				if (co.m_Done) return;
				if (co.m_Owner.m_Destroyed) { Finish(co, false); return; }
				bool moved;
				try
				{
					moved = co.m_Routine.MoveNext();
				}
				catch (Exception e)
				{
					ReportException(e);
					Finish(co, false);
					return;
				}
				if (co.m_Done) return;
				if (!moved) { Finish(co, true); return; }
				object y = co.m_Routine.Current;
				co.m_YieldFrame = Time.frameCount;
				co.m_WaitOn = null;
				if (y == null) { co.m_Wait = WaitNextFrame; return; }
				WaitForSeconds ws = y as WaitForSeconds;
				if (ws != null)
				{
					co.m_Wait = WaitSeconds;
					co.m_WaitUntil = Time.time + ws.m_Seconds;
					return;
				}
				if (y is WaitForFixedUpdate) { co.m_Wait = WaitFixed; return; }
				if (y is WaitForEndOfFrame) { co.m_Wait = WaitEndOfFrame; return; }
				Coroutine other = y as Coroutine;
				if (other != null)
				{
					if (other.m_Done) { co.m_Wait = WaitNextFrame; return; }
					co.m_Wait = WaitCoroutine;
					co.m_WaitOn = other;
					other.m_Waiters.Add(co);
					return;
				}
				IEnumerator nested = y as IEnumerator;
				if (nested != null)
				{
					Coroutine child = StartCoroutine(co.m_Owner, nested, null);
					if (child == null || child.m_Done) continue;
					co.m_Wait = WaitCoroutine;
					co.m_WaitOn = child;
					child.m_Waiters.Add(co);
					return;
				}
				AsyncOperation op = y as AsyncOperation;
				if (op != null)
				{
					if (op.isDone) continue;
					co.m_Wait = WaitAsync;
					co.m_WaitOn = op;
					return;
				}
				co.m_Wait = WaitNextFrame;
				return;
			}
		}

		static void Finish(Coroutine co, bool resumeWaiters)
		{
			co.m_Done = true;
			s_Coroutines.Remove(co);
			if (!resumeWaiters) return;
			Coroutine[] waiters = co.m_Waiters.ToArray();
			co.m_Waiters.Clear();
			foreach (Coroutine w in waiters)
			{
				if (!w.m_Done && w.m_Wait == WaitCoroutine && ReferenceEquals(w.m_WaitOn, co)) Advance(w);
			}
		}

		static void AdvanceCoroutines(int stage)
		{
			int frame = Time.frameCount;
			foreach (Coroutine co in s_Coroutines.ToArray())
			{
				if (co.m_Done) continue;
				MonoBehaviour owner = co.m_Owner;
				if (owner.m_Destroyed || (object)owner.m_GameObject == null || !owner.m_GameObject.m_Live)
				{
					Finish(co, false);
					continue;
				}
				bool due = false;
				switch (co.m_Wait)
				{
					case WaitNextFrame:
						due = stage == WaitNextFrame && co.m_YieldFrame < frame;
						break;
					case WaitSeconds:
						due = stage == WaitNextFrame && co.m_YieldFrame < frame && Time.time >= co.m_WaitUntil;
						break;
					case WaitFixed:
						due = stage == WaitFixed && co.m_YieldFrame < frame;
						break;
					case WaitEndOfFrame:
						due = stage == WaitEndOfFrame;
						break;
					case WaitAsync:
						due = stage == WaitNextFrame && ((AsyncOperation)co.m_WaitOn).isDone;
						break;
				}
				if (due) Advance(co);
			}
		}

		internal static void StopCoroutines(MonoBehaviour owner, string methodName, IEnumerator routine, Coroutine coroutine)
		{
			foreach (Coroutine co in s_Coroutines.ToArray())
			{
				if (!ReferenceEquals(co.m_Owner, owner)) continue;
				if (methodName != null && co.m_MethodName != methodName) continue;
				if (routine != null && !ReferenceEquals(co.m_Routine, routine)) continue;
				if (coroutine != null && !ReferenceEquals(co, coroutine)) continue;
				if (methodName == null && routine == null && coroutine == null) continue;
				Finish(co, false);
			}
		}

		internal static void StopAllCoroutines(MonoBehaviour owner)
		{
			foreach (Coroutine co in s_Coroutines.ToArray())
				if (ReferenceEquals(co.m_Owner, owner)) Finish(co, false);
		}

		// ---- Invoke / InvokeRepeating ----

		sealed class InvokeEntry
		{
			public MonoBehaviour Owner;
			public string Method;
			public float Time;
			public float Repeat;
		}

		static readonly List<InvokeEntry> s_Invokes = new List<InvokeEntry>();

		internal static void AddInvoke(MonoBehaviour owner, string method, float delay, float repeat)
		{
			if (owner.m_Destroyed || string.IsNullOrEmpty(method)) return;
			InvokeEntry e = new InvokeEntry();
			e.Owner = owner;
			e.Method = method;
			e.Time = Time.time + Math.Max(0f, delay);
			e.Repeat = repeat;
			s_Invokes.Add(e);
		}

		internal static void CancelInvoke(MonoBehaviour owner, string method)
		{
			s_Invokes.RemoveAll(e => ReferenceEquals(e.Owner, owner) && (method == null || e.Method == method));
		}

		internal static bool IsInvoking(MonoBehaviour owner, string method)
		{
			return s_Invokes.Exists(e => ReferenceEquals(e.Owner, owner) && (method == null || e.Method == method));
		}

		static void RunInvokes()
		{
			float now = Time.time;
			foreach (InvokeEntry e in s_Invokes.ToArray())
			{
				if (!s_Invokes.Contains(e)) continue;
				if (e.Owner.m_Destroyed) { s_Invokes.Remove(e); continue; }
				if (e.Time > now) continue;
				if (e.Repeat < 0f) s_Invokes.Remove(e);
				else e.Time = e.Repeat > 0f ? e.Time + e.Repeat : now + 1E-06f;
				if (e.Repeat > 0f && e.Time <= now) e.Time = now + e.Repeat;
				// Unity invokes only parameterless methods. Here, a method with one parameter is
				// taken when no parameterless one exists, and it is called with null or that
				// type's default value.
				MethodInfo mi = FindMethod(e.Owner.GetType(), e.Method, null);
				if (mi == null)
				{
					Debug.LogError("Trying to Invoke method: " + e.Owner.GetType().Name + "." + e.Method + " couldn't be called.");
					s_Invokes.Remove(e);
					continue;
				}
				Invoke(e.Owner, mi, null);
			}
		}

		// ---- destruction ----

		sealed class DestroyEntry
		{
			public Object Target;
			public float Time;
		}

		static readonly List<DestroyEntry> s_Destroys = new List<DestroyEntry>();

		internal static void ScheduleDestroy(Object obj, float delay)
		{
			DestroyEntry e = new DestroyEntry();
			e.Target = obj;
			e.Time = delay > 0f ? Time.time + delay : float.NegativeInfinity;
			s_Destroys.Add(e);
		}

		static void ProcessDestroys()
		{
			if (s_Destroys.Count == 0) return;
			float now = Time.time;
			DestroyEntry[] due = s_Destroys.FindAll(e => e.Time <= now).ToArray();
			s_Destroys.RemoveAll(e => e.Time <= now);
			foreach (DestroyEntry e in due)
			{
				if (e.Target.m_Destroyed) continue;
				try { DestroyNow(e.Target); }
				catch (Exception ex) { ReportException(ex); }
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj.m_Destroyed) return;
			GameObject go = obj as GameObject;
			if ((object)go != null) { DestroyGameObject(go); return; }
			Component c = obj as Component;
			if ((object)c != null)
			{
				if (c is Transform)
				{
					Debug.LogError("Destroying the Transform component is not permitted; destroy the GameObject instead.");
					return;
				}
				DestroyComponent(c);
				return;
			}
			obj.m_Destroyed = true;
			Resources.Forget(obj);
		}

		static void DestroyComponent(Component c)
		{
			GameObject go = c.m_GameObject;
			if ((object)go != null && go.m_Live) DeactivateComponent(c);
			if (c.m_Awoken)
			{
				Guard(c.EngineOnDestroy);
				if (c is MonoBehaviour) CallMessage(c, "OnDestroy", null);
			}
			c.m_Destroyed = true;
			if ((object)go != null) go.m_Components.Remove(c);
			MonoBehaviour mb = c as MonoBehaviour;
			if ((object)mb != null)
			{
				StopAllCoroutines(mb);
				CancelInvoke(mb, null);
			}
		}

		static void CollectSubtree(GameObject go, List<GameObject> list)
		{
			list.Add(go);
			foreach (Transform child in go.m_Transform.m_Children.ToArray())
				CollectSubtree(child.m_GameObject, list);
		}

		static void DestroyGameObject(GameObject root)
		{
			List<GameObject> all = new List<GameObject>();
			CollectSubtree(root, all);
			// OnDisable for everything that was running
			foreach (GameObject go in all)
			{
				if (!go.m_Live) continue;
				go.m_Live = false;
				foreach (Component c in go.m_Components.ToArray())
				{
					if (!c.m_Destroyed) DeactivateComponent(c);
					MonoBehaviour mb = c as MonoBehaviour;
					if ((object)mb != null) StopAllCoroutines(mb);
				}
			}
			// OnDestroy for everything that was awake
			foreach (GameObject go in all)
			{
				foreach (Component c in go.m_Components.ToArray())
				{
					if (c.m_Destroyed || !c.m_Awoken) continue;
					Guard(c.EngineOnDestroy);
					if (c is MonoBehaviour) CallMessage(c, "OnDestroy", null);
				}
			}
			Transform parent = root.m_Transform.m_Parent;
			if ((object)parent != null) parent.m_Children.Remove(root.m_Transform);
			root.m_Transform.m_Parent = null;
			foreach (GameObject go in all)
			{
				// children created under the tree during OnDestroy are destroyed with it
				foreach (Transform child in go.m_Transform.m_Children.ToArray())
					if (!all.Contains(child.m_GameObject)) DestroyGameObject(child.m_GameObject);
				MarkDestroyed(go);
			}
		}

		static void MarkDestroyed(GameObject go)
		{
			go.m_Live = false;
			go.m_Destroyed = true;
			foreach (Component c in go.m_Components.ToArray())
			{
				c.m_Destroyed = true;
				MonoBehaviour mb = c as MonoBehaviour;
				if ((object)mb != null)
				{
					StopAllCoroutines(mb);
					CancelInvoke(mb, null);
				}
			}
			s_Scene.Remove(go);
		}

		// ---- level loading ----

		sealed class PendingLevel
		{
			public string Name;
			public int Index;
			public bool Additive;
		}

		static PendingLevel s_PendingLevel;
		static readonly List<AsyncOperation> s_PendingLevelOps = new List<AsyncOperation>();

		internal static void RequestLevel(string name, int index, bool additive, AsyncOperation op)
		{
			if (name == null)
			{
				name = index >= 0 && index < Levels.Count ? Levels[index] : index.ToString();
			}
			else
			{
				index = Levels.IndexOf(name);
				if (index < 0)
				{
					Levels.Add(name);
					index = Levels.Count - 1;
				}
			}
			PendingLevel p = new PendingLevel();
			p.Name = name;
			p.Index = index;
			p.Additive = additive;
			s_PendingLevel = p;
			if (op != null) s_PendingLevelOps.Add(op);
		}

		internal static bool IsLoadingLevel { get { return s_PendingLevel != null; } }

		// DontDestroyOnLoad on an object keeps its whole hierarchy.
		static bool SurvivesLoad(GameObject go)
		{
			if (go.m_DontDestroyOnLoad) return true;
			foreach (Transform child in go.m_Transform.m_Children)
				if (SurvivesLoad(child.m_GameObject)) return true;
			return false;
		}

		static void ProcessLevelLoad()
		{
			for (int guard = 0; guard < 8 && s_PendingLevel != null; guard++)
			{
				PendingLevel p = s_PendingLevel;
				s_PendingLevel = null;
				AsyncOperation[] ops = s_PendingLevelOps.ToArray();
				s_PendingLevelOps.Clear();
				if (!p.Additive)
				{
					foreach (GameObject root in RootObjects())
					{
						if (root.m_Destroyed || SurvivesLoad(root)) continue;
						try { DestroyNow(root); }
						catch (Exception e) { ReportException(e); }
					}
					s_Destroys.RemoveAll(e => e.Target.m_Destroyed);
					foreach (Coroutine co in s_Coroutines.ToArray())
						if (co.m_Owner.m_Destroyed) Finish(co, false);
					// No scene files: a blank placeholder stands for the level's ground, a flat terrain at y = 0.
					GameObject ground = new GameObject("Ground");
					ground.transform.position = new Vector3(0f, -0.5f, 0f);
					ground.AddComponent<BoxCollider>().size = new Vector3(400f, 1f, 400f);
					ground.AddComponent<Terrain>();
				}
				Application.SetLoadedLevel(p.Name, p.Index);
				Action<string, int> hook = LevelLoading;
				if (hook != null)
				{
					try { hook(p.Name, p.Index); }
					catch (Exception e) { ReportException(e); }
				}
				foreach (AsyncOperation op in ops) op.Complete();
				foreach (GameObject go in s_Scene.ToArray())
				{
					if (go.m_Destroyed || !go.m_Live) continue;
					foreach (Component c in go.m_Components.ToArray())
					{
						if (c.m_Destroyed || !(c is MonoBehaviour)) continue;
						MethodInfo mi = FindMethod(c.GetType(), "OnLevelWasLoaded", p.Index);
						if (mi != null) Invoke(c, mi, p.Index);
					}
				}
			}
		}
	}
}
