// Stand-in for UnityEngine.GameObject: a named, tagged holder of components with hierarchical active state.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_Components = new List<Component>();
		internal Transform m_Transform;
		internal bool m_ActiveSelf = true;
		internal bool m_IsTemplate;      // a prefab loaded from Resources (outside the scene)
		internal bool m_Live;            // in the scene, active in hierarchy and its components enabled
		internal bool m_DontDestroyOnLoad;
		string m_Tag = "Untagged";
		int m_Layer;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name)
		{
			Init(name, false);
			EngineHost.RegisterSceneObject(this);
			EngineHost.RefreshHierarchy(this);
		}

		public GameObject(string name, params Type[] components)
		{
			Init(name, false);
			EngineHost.RegisterSceneObject(this);
			EngineHost.RefreshHierarchy(this);
			if (components != null)
				foreach (Type t in components) AddComponent(t);
		}

		// Template (outside the scene) or a clone under construction.
		internal GameObject(string name, bool template)
		{
			Init(name, template);
			if (!template)
			{
				EngineHost.RegisterSceneObject(this);
				EngineHost.RefreshHierarchy(this);
			}
		}

		void Init(string name, bool template)
		{
			this.name = name;
			m_IsTemplate = template;
			m_Transform = (Transform)Component.Construct(typeof(Transform), this);
			m_Components.Add(m_Transform);
		}

		public GameObject gameObject { get { return this; } }
		public Transform transform { get { return m_Transform; } }

		public string tag
		{
			get { return m_Tag; }
			// Any non-empty string is kept as the tag, and null or empty becomes "Untagged"; Unity
			// throws for a tag not defined in the project's tag list.
			set { m_Tag = string.IsNullOrEmpty(value) ? "Untagged" : value; }
		}

		public int layer
		{
			get { return m_Layer; }
			// Any int is stored here, while Unity accepts only layers 0 to 31 and logs an error
			// for others.
			set { m_Layer = value; }
		}

		public bool CompareTag(string tag) { return m_Tag == tag; }

		public bool isStatic { get; set; }

		// ---- active state ----

		public bool activeSelf { get { return m_ActiveSelf; } }

		public bool activeInHierarchy
		{
			get
			{
				GameObject go = this;
				while ((object)go != null)
				{
					if (!go.m_ActiveSelf) return false;
					Transform p = go.m_Transform.m_Parent;
					go = (object)p != null ? p.m_GameObject : null;
				}
				return true;
			}
		}

		// Unity 3 style property: reads the state in the hierarchy, writes like SetActive.
		public bool active
		{
			get { return activeInHierarchy; }
			set { SetActive(value); }
		}

		public void SetActive(bool value)
		{
			// A destroyed object ignores the call here, and AddComponent likewise returns null for
			// one; in Unity, using a destroyed GameObject throws MissingReferenceException.
			if (m_Destroyed) return;
			if (m_ActiveSelf == value) return;
			m_ActiveSelf = value;
			EngineHost.RefreshHierarchy(this);
		}

		public void SetActiveRecursively(bool state)
		{
			if (m_Destroyed) return;
			SetActiveFlagRecursive(this, state);
			EngineHost.RefreshHierarchy(this);
		}

		static void SetActiveFlagRecursive(GameObject go, bool state)
		{
			go.m_ActiveSelf = state;
			foreach (Transform child in go.m_Transform.m_Children.ToArray())
				SetActiveFlagRecursive(child.m_GameObject, state);
		}

		// ---- components ----

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(string className)
		{
			Type t = EngineHost.FindType(className, typeof(Component));
			if (t == null)
			{
				Debug.LogError("AddComponent: the class named '" + className + "' could not be found.");
				return null;
			}
			return AddComponent(t);
		}

		public Component AddComponent(Type componentType)
		{
			if (m_Destroyed || componentType == null) return null;
			if (!typeof(Component).IsAssignableFrom(componentType) || componentType.IsAbstract)
			{
				Debug.LogError("AddComponent: cannot add '" + componentType.Name + "', it is not a concrete Component.");
				return null;
			}
			if (componentType == typeof(Transform)) return m_Transform;
			AddRequiredComponents(componentType);
			Component c = Component.Construct(componentType, this);
			m_Components.Add(c);
			if (m_Live) EngineHost.ActivateComponent(c);
			return c;
		}

		// Adds a component without running Awake/OnEnable (prefab templates, clones under construction).
		internal Component AddComponentRaw(Type componentType)
		{
			if (componentType == typeof(Transform)) return m_Transform;
			AddRequiredComponents(componentType);
			Component c = Component.Construct(componentType, this);
			m_Components.Add(c);
			return c;
		}

		void AddRequiredComponents(Type componentType)
		{
			object[] attrs = componentType.GetCustomAttributes(typeof(RequireComponent), true);
			foreach (RequireComponent rc in attrs)
			{
				foreach (Type req in new Type[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
				{
					if (req == null || req == componentType) continue;
					if ((object)GetComponentNoAlloc(req) != null) continue;
					if (req.IsAbstract || !typeof(Component).IsAssignableFrom(req)) continue;
					AddComponent(req);
				}
			}
		}

		internal Component GetComponentNoAlloc(Type type)
		{
			foreach (Component c in m_Components)
				if (!c.m_Destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}

		static bool TypeMatches(Type type, Component c)
		{
			return type.IsInstanceOfType(c);
		}


		// ---- shortcut properties (Unity 4): GetComponent of that type ----
		public Renderer renderer { get { return this.GetComponent<Renderer>(); } }
		public Collider collider { get { return this.GetComponent<Collider>(); } }
		public Rigidbody rigidbody { get { return this.GetComponent<Rigidbody>(); } }
		public Camera camera { get { return this.GetComponent<Camera>(); } }
		public Light light { get { return this.GetComponent<Light>(); } }
		public AudioSource audio { get { return this.GetComponent<AudioSource>(); } }
		public GUIText guiText { get { return this.GetComponent<GUIText>(); } }
		public GUITexture guiTexture { get { return this.GetComponent<GUITexture>(); } }
		public Animation animation { get { return this.GetComponent<Animation>(); } }
		public ParticleSystem particleSystem { get { return this.GetComponent<ParticleSystem>(); } }
		public ParticleEmitter particleEmitter { get { return this.GetComponent<ParticleEmitter>(); } }
		// ---- end shortcuts ----

		public Component GetComponent(Type type)
		{
			if (type == null) return null;
			return GetComponentNoAlloc(type);
		}

		public T GetComponent<T>()
		{
			Component c = GetComponentNoAlloc(typeof(T));
			if ((object)c == null) return default(T);
			return (T)(object)c;
		}

		public Component GetComponent(string type)
		{
			foreach (Component c in m_Components)
			{
				if (c.m_Destroyed) continue;
				for (Type t = c.GetType(); t != null && t != typeof(Object); t = t.BaseType)
					if (t.Name == type || t.FullName == type) return c;
			}
			return null;
		}

		public Component[] GetComponents(Type type)
		{
			List<Component> result = new List<Component>();
			foreach (Component c in m_Components)
				if (!c.m_Destroyed && type.IsInstanceOfType(c)) result.Add(c);
			return result.ToArray();
		}

		public T[] GetComponents<T>()
		{
			List<T> result = new List<T>();
			foreach (Component c in m_Components)
				if (!c.m_Destroyed && c is T) result.Add((T)(object)c);
			return result.ToArray();
		}

		public void GetComponents<T>(List<T> results)
		{
			results.Clear();
			results.AddRange(GetComponents<T>());
		}

		static void CollectInChildren(GameObject go, Type type, bool includeInactive, List<Component> result, bool firstOnly)
		{
			if (!includeInactive && !go.activeInHierarchy) return;
			foreach (Component c in go.m_Components)
			{
				if (!c.m_Destroyed && type.IsInstanceOfType(c))
				{
					result.Add(c);
					if (firstOnly) return;
				}
			}
			foreach (Transform child in go.m_Transform.m_Children.ToArray())
			{
				CollectInChildren(child.m_GameObject, type, includeInactive, result, firstOnly);
				if (firstOnly && result.Count > 0) return;
			}
		}

		public Component GetComponentInChildren(Type type)
		{
			List<Component> result = new List<Component>();
			CollectInChildren(this, type, false, result, true);
			return result.Count > 0 ? result[0] : null;
		}

		public Component GetComponentInChildren(Type type, bool includeInactive)
		{
			List<Component> result = new List<Component>();
			CollectInChildren(this, type, includeInactive, result, true);
			return result.Count > 0 ? result[0] : null;
		}

		public T GetComponentInChildren<T>() { return (T)(object)GetComponentInChildren(typeof(T)); }
		public T GetComponentInChildren<T>(bool includeInactive) { return (T)(object)GetComponentInChildren(typeof(T), includeInactive); }

		public Component[] GetComponentsInChildren(Type type) { return GetComponentsInChildren(type, false); }

		public Component[] GetComponentsInChildren(Type type, bool includeInactive)
		{
			List<Component> result = new List<Component>();
			CollectInChildren(this, type, includeInactive, result, false);
			return result.ToArray();
		}

		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			Component[] all = GetComponentsInChildren(typeof(T), includeInactive);
			T[] result = new T[all.Length];
			for (int i = 0; i < all.Length; i++) result[i] = (T)(object)all[i];
			return result;
		}

		public void GetComponentsInChildren<T>(bool includeInactive, List<T> results)
		{
			results.Clear();
			results.AddRange(GetComponentsInChildren<T>(includeInactive));
		}

		public Component GetComponentInParent(Type type)
		{
			for (Transform t = m_Transform; (object)t != null; t = t.m_Parent)
			{
				GameObject go = t.m_GameObject;
				if (!go.activeInHierarchy) continue;
				Component c = go.GetComponentNoAlloc(type);
				if ((object)c != null) return c;
			}
			return null;
		}

		public T GetComponentInParent<T>() { return (T)(object)GetComponentInParent(typeof(T)); }

		public Component[] GetComponentsInParent(Type type, bool includeInactive)
		{
			List<Component> result = new List<Component>();
			for (Transform t = m_Transform; (object)t != null; t = t.m_Parent)
			{
				GameObject go = t.m_GameObject;
				if (!includeInactive && !go.activeInHierarchy) continue;
				result.AddRange(go.GetComponents(type));
			}
			return result.ToArray();
		}

		public T[] GetComponentsInParent<T>() { return GetComponentsInParent<T>(false); }

		public T[] GetComponentsInParent<T>(bool includeInactive)
		{
			Component[] all = GetComponentsInParent(typeof(T), includeInactive);
			T[] result = new T[all.Length];
			for (int i = 0; i < all.Length; i++) result[i] = (T)(object)all[i];
			return result;
		}

		// ---- messages ----

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = EngineHost.SendMessageTo(this, methodName, value);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public void SendMessageUpwards(string methodName) { SendMessageUpwards(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessageUpwards(string methodName, object value) { SendMessageUpwards(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessageUpwards(string methodName, SendMessageOptions options) { SendMessageUpwards(methodName, null, options); }

		public void SendMessageUpwards(string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			for (Transform t = m_Transform; (object)t != null; t = t.m_Parent)
				received |= EngineHost.SendMessageTo(t.m_GameObject, methodName, value);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, object parameter) { BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }

		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
		{
			bool received = Broadcast(this, methodName, parameter);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
		}

		static bool Broadcast(GameObject go, string methodName, object parameter)
		{
			bool received = EngineHost.SendMessageTo(go, methodName, parameter);
			foreach (Transform child in go.m_Transform.m_Children.ToArray())
				received |= Broadcast(child.m_GameObject, methodName, parameter);
			return received;
		}

		// ---- finding ----

		public static GameObject Find(string name)
		{
			if (name == null) return null;
			bool rooted = name.StartsWith("/");
			string[] parts = name.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
			if (parts.Length == 0) return null;
			foreach (GameObject go in EngineHost.SceneObjectsSnapshot())
			{
				if (go.m_Destroyed || !go.activeInHierarchy) continue;
				if (go.name != parts[parts.Length - 1]) continue;
				Transform t = go.m_Transform;
				bool ok = true;
				for (int i = parts.Length - 2; i >= 0; i--)
				{
					t = t.m_Parent;
					if ((object)t == null || t.m_GameObject.name != parts[i]) { ok = false; break; }
				}
				if (ok && rooted && (object)t.m_Parent != null) ok = false;
				if (ok) return go;
			}
			return null;
		}

		public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }

		public static GameObject FindGameObjectWithTag(string tag)
		{
			// A tag that no live object carries gives null here, whether or not the tag is
			// defined; Unity throws for a tag not defined in the project's tag list.
			foreach (GameObject go in EngineHost.SceneObjectsSnapshot())
				if (!go.m_Destroyed && go.m_Tag == tag && go.activeInHierarchy) return go;
			return null;
		}
	}
}
