// Stand-in for UnityEngine.Component: something attached to a GameObject; forwards to its GameObject.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Component : Object
	{
		[ThreadStatic] static GameObject s_Constructing;

		internal GameObject m_GameObject;
		internal bool m_Awoken;
		internal bool m_OnEnableCalled;
		internal bool m_Started;

		public Component()
		{
			m_GameObject = s_Constructing;
			s_Constructing = null;
		}

		internal static Component Construct(Type type, GameObject owner)
		{
			GameObject saved = s_Constructing;
			s_Constructing = owner;
			try
			{
				Component c = (Component)Activator.CreateInstance(type, true);
				c.m_GameObject = owner;
				return c;
			}
			catch (System.Reflection.TargetInvocationException e)
			{
				throw e.InnerException ?? e;
			}
			finally
			{
				s_Constructing = saved;
			}
		}

		// Hooks for engine-side components (colliders, animation, audio...) in this assembly.
		internal virtual void EngineAwake() { }
		internal virtual void EngineOnEnable() { }
		internal virtual void EngineOnDisable() { }
		internal virtual void EngineOnDestroy() { }
		// Called on a clone made by Object.Instantiate after its fields were copied from the original.
		internal virtual void EngineOnCloned(Component original) { }

		internal override string GetNameCore() { return (object)m_GameObject != null ? m_GameObject.name : base.GetNameCore(); }
		internal override void SetNameCore(string value)
		{
			if ((object)m_GameObject != null) m_GameObject.name = value;
			else base.SetNameCore(value);
		}

		public GameObject gameObject { get { return m_GameObject; } }
		public Transform transform { get { return (object)m_GameObject != null ? m_GameObject.m_Transform : null; } }

		public string tag
		{
			get { return m_GameObject.tag; }
			set { m_GameObject.tag = value; }
		}

		public bool CompareTag(string tag) { return m_GameObject.CompareTag(tag); }

		// Unity 3 style: the GameObject's active state.
		public bool active
		{
			get { return m_GameObject.active; }
			set { m_GameObject.active = value; }
		}


		// ---- shortcut properties (Unity 4): GetComponent of that type ----
		public Renderer renderer { get { return m_GameObject.GetComponent<Renderer>(); } }
		public Collider collider { get { return m_GameObject.GetComponent<Collider>(); } }
		public Rigidbody rigidbody { get { return m_GameObject.GetComponent<Rigidbody>(); } }
		public Camera camera { get { return m_GameObject.GetComponent<Camera>(); } }
		public Light light { get { return m_GameObject.GetComponent<Light>(); } }
		public AudioSource audio { get { return m_GameObject.GetComponent<AudioSource>(); } }
		public GUIText guiText { get { return m_GameObject.GetComponent<GUIText>(); } }
		public GUITexture guiTexture { get { return m_GameObject.GetComponent<GUITexture>(); } }
		public Animation animation { get { return m_GameObject.GetComponent<Animation>(); } }
		public ParticleSystem particleSystem { get { return m_GameObject.GetComponent<ParticleSystem>(); } }
		public ParticleEmitter particleEmitter { get { return m_GameObject.GetComponent<ParticleEmitter>(); } }
		// ---- end shortcuts ----

		public Component GetComponent(Type type) { return m_GameObject.GetComponent(type); }
		public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
		public Component GetComponent(string type) { return m_GameObject.GetComponent(type); }
		public Component[] GetComponents(Type type) { return m_GameObject.GetComponents(type); }
		public T[] GetComponents<T>() { return m_GameObject.GetComponents<T>(); }
		public void GetComponents<T>(List<T> results) { m_GameObject.GetComponents<T>(results); }
		public Component GetComponentInChildren(Type t) { return m_GameObject.GetComponentInChildren(t); }
		public Component GetComponentInChildren(Type t, bool includeInactive) { return m_GameObject.GetComponentInChildren(t, includeInactive); }
		public T GetComponentInChildren<T>() { return m_GameObject.GetComponentInChildren<T>(); }
		public T GetComponentInChildren<T>(bool includeInactive) { return m_GameObject.GetComponentInChildren<T>(includeInactive); }
		public Component[] GetComponentsInChildren(Type t) { return m_GameObject.GetComponentsInChildren(t, false); }
		public Component[] GetComponentsInChildren(Type t, bool includeInactive) { return m_GameObject.GetComponentsInChildren(t, includeInactive); }
		public T[] GetComponentsInChildren<T>() { return m_GameObject.GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }
		public void GetComponentsInChildren<T>(bool includeInactive, List<T> result) { m_GameObject.GetComponentsInChildren<T>(includeInactive, result); }
		public Component GetComponentInParent(Type t) { return m_GameObject.GetComponentInParent(t); }
		public T GetComponentInParent<T>() { return m_GameObject.GetComponentInParent<T>(); }
		public Component[] GetComponentsInParent(Type t, bool includeInactive) { return m_GameObject.GetComponentsInParent(t, includeInactive); }
		public T[] GetComponentsInParent<T>() { return m_GameObject.GetComponentsInParent<T>(false); }
		public T[] GetComponentsInParent<T>(bool includeInactive) { return m_GameObject.GetComponentsInParent<T>(includeInactive); }

		public void SendMessage(string methodName) { m_GameObject.SendMessage(methodName); }
		public void SendMessage(string methodName, object value) { m_GameObject.SendMessage(methodName, value); }
		public void SendMessage(string methodName, SendMessageOptions options) { m_GameObject.SendMessage(methodName, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { m_GameObject.SendMessage(methodName, value, options); }
		public void SendMessageUpwards(string methodName) { m_GameObject.SendMessageUpwards(methodName); }
		public void SendMessageUpwards(string methodName, object value) { m_GameObject.SendMessageUpwards(methodName, value); }
		public void SendMessageUpwards(string methodName, SendMessageOptions options) { m_GameObject.SendMessageUpwards(methodName, options); }
		public void SendMessageUpwards(string methodName, object value, SendMessageOptions options) { m_GameObject.SendMessageUpwards(methodName, value, options); }
		public void BroadcastMessage(string methodName) { m_GameObject.BroadcastMessage(methodName); }
		public void BroadcastMessage(string methodName, object parameter) { m_GameObject.BroadcastMessage(methodName, parameter); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { m_GameObject.BroadcastMessage(methodName, options); }
		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) { m_GameObject.BroadcastMessage(methodName, parameter, options); }
	}
}
