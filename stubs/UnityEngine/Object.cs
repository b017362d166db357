// Stand-in for UnityEngine.Object: base of every engine object, with Unity's "destroyed equals null" rule.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		static int s_NextInstanceID;

		int m_InstanceID;
		string m_Name = "";
		internal bool m_Destroyed;

		public Object()
		{
			m_InstanceID = ++s_NextInstanceID;
		}

		internal virtual string GetNameCore() { return m_Name; }
		internal virtual void SetNameCore(string value) { m_Name = value ?? ""; }

		public string name
		{
			get { return GetNameCore(); }
			set { SetNameCore(value); }
		}

		public HideFlags hideFlags { get; set; }

		public int GetInstanceID() { return m_InstanceID; }

		internal void AssignNewInstanceID() { m_InstanceID = ++s_NextInstanceID; }

		internal static bool IsAlive(Object o) { return (object)o != null && !o.m_Destroyed; }

		public override int GetHashCode() { return m_InstanceID; }

		public override bool Equals(object o)
		{
			Object other = o as Object;
			if (o != null && (object)other == null) return false;
			return CompareBaseObjects(this, other);
		}

		static bool CompareBaseObjects(Object lhs, Object rhs)
		{
			bool lhsNull = !IsAlive(lhs);
			bool rhsNull = !IsAlive(rhs);
			if (lhsNull && rhsNull) return true;
			if (lhsNull || rhsNull) return false;
			return ReferenceEquals(lhs, rhs);
		}

		public static bool operator ==(Object x, Object y) { return CompareBaseObjects(x, y); }
		public static bool operator !=(Object x, Object y) { return !CompareBaseObjects(x, y); }
		public static implicit operator bool(Object exists) { return IsAlive(exists); }

		public override string ToString()
		{
			return name + " (" + GetType().FullName + ")";
		}

		// ---- creation ----

		public static Object Instantiate(Object original)
		{
			return ObjectCloner.Instantiate(original, false, Vector3.zero, Quaternion.identity);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return ObjectCloner.Instantiate(original, true, position, rotation);
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)ObjectCloner.Instantiate(original, false, Vector3.zero, Quaternion.identity);
		}

		// ---- destruction ----

		public static void Destroy(Object obj) { Destroy(obj, 0f); }

		public static void Destroy(Object obj, float t)
		{
			if (!IsAlive(obj)) return;
			EngineHost.ScheduleDestroy(obj, t);
		}

		public static void DestroyObject(Object obj) { Destroy(obj, 0f); }
		public static void DestroyObject(Object obj, float t) { Destroy(obj, t); }

		public static void DestroyImmediate(Object obj) { DestroyImmediate(obj, false); }

		/// <summary>
		/// allowDestroyingAssets is ignored here, so any live object is destroyed; Unity refuses to
		/// destroy an asset unless this is true.
		/// </summary>
		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
		{
			if (!IsAlive(obj)) return;
			EngineHost.DestroyNow(obj);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			if (!IsAlive(target)) return;
			GameObject go = target as GameObject;
			Component c = target as Component;
			if ((object)go == null && (object)c != null) go = c.gameObject;
			if ((object)go != null) go.m_DontDestroyOnLoad = true;
			else target.m_KeepOnLoad = true;
		}

		internal bool m_KeepOnLoad;

		// ---- finding ----

		public static Object FindObjectOfType(Type type)
		{
			Object[] all = FindObjectsOfType(type);
			return all.Length > 0 ? all[0] : null;
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			return (T)FindObjectOfType(typeof(T));
		}

		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> result = new List<Object>();
			foreach (GameObject go in EngineHost.SceneObjectsSnapshot())
			{
				if (!IsAlive(go) || !go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) { result.Add(go); continue; }
				foreach (Component c in go.m_Components)
				{
					if (IsAlive(c) && type.IsInstanceOfType(c)) result.Add(c);
				}
			}
			return result.ToArray();
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			Object[] all = FindObjectsOfType(typeof(T));
			T[] result = new T[all.Length];
			for (int i = 0; i < all.Length; i++) result[i] = (T)all[i];
			return result;
		}
	}
}
