// Stand-in for Unity's object cloning behind Object.Instantiate: copies a GameObject hierarchy with its
// components (script fields by Unity's serialization rule, engine components field by field), remapping
// references inside the copied hierarchy to the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	internal static class ObjectCloner
	{
		const BindingFlags AnyDeclared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly object Skip = new object();

		public static Object Instantiate(Object original, bool setPose, Vector3 position, Quaternion rotation)
		{
			if (!Object.IsAlive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject srcGo = original as GameObject;
			Component srcComp = original as Component;
			if ((object)srcComp != null) srcGo = srcComp.m_GameObject;
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			if ((object)srcGo == null) return CloneAsset(original, map);

			GameObject root = CloneTree(srcGo, map);
			foreach (KeyValuePair<object, object> kv in new List<KeyValuePair<object, object>>(map))
			{
				Component src = kv.Key as Component;
				if ((object)src == null || src is Transform) continue;
				CopyComponentFields(src, (Component)kv.Value, map);
			}
			Transform rt = root.m_Transform;
			if (setPose)
			{
				rt.m_LocalPosition = position;
				rt.m_LocalRotation = rotation;
			}
			else
			{
				rt.m_LocalPosition = srcGo.m_Transform.position;
				rt.m_LocalRotation = srcGo.m_Transform.rotation;
			}
			root.name = srcGo.name + "(Clone)";
			foreach (KeyValuePair<object, object> kv in new List<KeyValuePair<object, object>>(map))
			{
				Component src = kv.Key as Component;
				if ((object)src == null) continue;
				Component dst = (Component)kv.Value;
				try { dst.EngineOnCloned(src); }
				catch (Exception e) { EngineHost.ReportException(e); }
			}
			RegisterTree(root);
			EngineHost.RefreshHierarchy(root);
			if ((object)srcComp != null) return (Object)map[srcComp];
			return root;
		}

		static void RegisterTree(GameObject go)
		{
			EngineHost.RegisterSceneObject(go);
			foreach (Transform child in go.m_Transform.m_Children)
				RegisterTree(child.m_GameObject);
		}

		static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
		{
			GameObject dst = new GameObject(src.name, true);
			dst.m_ActiveSelf = src.m_ActiveSelf;
			dst.tag = src.tag;
			dst.layer = src.layer;
			dst.isStatic = src.isStatic;
			dst.hideFlags = src.hideFlags;
			map[src] = dst;
			Transform st = src.m_Transform, dt = dst.m_Transform;
			map[st] = dt;
			dt.m_LocalPosition = st.m_LocalPosition;
			dt.m_LocalRotation = st.m_LocalRotation;
			dt.m_LocalScale = st.m_LocalScale;
			foreach (Component c in src.m_Components)
			{
				if (c.m_Destroyed || c is Transform) continue;
				Component copy = Component.Construct(c.GetType(), dst);
				dst.m_Components.Add(copy);
				map[c] = copy;
			}
			foreach (Transform child in st.m_Children)
			{
				if (child.m_Destroyed) continue;
				GameObject childCopy = CloneTree(child.m_GameObject, map);
				childCopy.m_Transform.m_Parent = dt;
				dt.m_Children.Add(childCopy.m_Transform);
			}
			return dst;
		}

		static bool IsBaseType(Type t)
		{
			return t == null || t == typeof(MonoBehaviour) || t == typeof(Behaviour) || t == typeof(Component) || t == typeof(Transform) || t == typeof(Object) || t == typeof(object);
		}

		static void CopyComponentFields(Component src, Component dst, Dictionary<object, object> map)
		{
			Behaviour sb = src as Behaviour;
			if ((object)sb != null) ((Behaviour)dst).m_Enabled = sb.m_Enabled;
			MonoBehaviour smb = src as MonoBehaviour;
			if ((object)smb != null) ((MonoBehaviour)dst).useGUILayout = smb.useGUILayout;
			for (Type t = src.GetType(); !IsBaseType(t); t = t.BaseType)
			{
				bool engine = t.Assembly == typeof(Object).Assembly;
				foreach (FieldInfo f in t.GetFields(AnyDeclared))
				{
					if (f.IsStatic || f.IsLiteral) continue;
					try
					{
						if (engine)
						{
							object v = CloneEngineValue(f.GetValue(src), map);
							if (v != Skip) f.SetValue(dst, v);
						}
						else
						{
							if (!IsSerializedField(f)) continue;
							bool ok;
							object v = CloneSerialized(f.GetValue(src), f.FieldType, map, 0, out ok);
							if (ok) f.SetValue(dst, v);
						}
					}
					catch (Exception e)
					{
						EngineHost.ReportException(e);
					}
				}
			}
		}

		internal static bool IsSerializedField(FieldInfo f)
		{
			if (f.IsStatic || f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsLiteral) return false;
			if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) return false;
			return !typeof(Delegate).IsAssignableFrom(f.FieldType);
		}

		static object Remap(Object o, Dictionary<object, object> map)
		{
			object mapped;
			if (map.TryGetValue(o, out mapped)) return mapped;
			return o;
		}

		// Unity's serialization rule for script fields: values, strings, Objects (remapped), arrays and lists of
		// those, and [Serializable] classes; anything else keeps the value the new instance was built with.
		static object CloneSerialized(object value, Type declared, Dictionary<object, object> map, int depth, out bool ok)
		{
			ok = true;
			// A null stays null in the copy. Unity's serializer instead turns a null array or list
			// field into an empty one, and fills a null field of a [Serializable] class type with
			// a new instance.
			if (value == null) return null;
			Object o = value as Object;
			if ((object)o != null) return Remap(o, map);
			Type vt = value.GetType();
			// Any struct is copied whole here, private fields included; Unity serializes a custom
			// struct only when it is marked [Serializable], and then only its serializable fields.
			if (vt.IsPrimitive || vt.IsEnum || vt == typeof(string) || vt == typeof(decimal) || vt.IsValueType) return value;
			if (depth > 7) { ok = false; return null; }
			// Arrays and lists whose elements are themselves arrays or lists are cloned level by
			// level here; Unity does not serialize such nested or jagged containers, so a real
			// clone keeps the field's constructed value instead.
			Array arr = value as Array;
			if (arr != null)
			{
				if (arr.Rank != 1) { ok = false; return null; }
				Type et = vt.GetElementType();
				Array copy = Array.CreateInstance(et, arr.Length);
				for (int i = 0; i < arr.Length; i++)
				{
					bool eok;
					object ev = CloneSerialized(arr.GetValue(i), et, map, depth + 1, out eok);
					if (eok) copy.SetValue(ev, i);
				}
				return copy;
			}
			if (vt.IsGenericType && vt.GetGenericTypeDefinition() == typeof(List<>))
			{
				Type et = vt.GetGenericArguments()[0];
				IList copy = (IList)Activator.CreateInstance(vt);
				foreach (object item in (IList)value)
				{
					bool eok;
					object ev = CloneSerialized(item, et, map, depth + 1, out eok);
					copy.Add(eok ? ev : (et.IsValueType ? Activator.CreateInstance(et) : null));
				}
				return copy;
			}
			if (vt.IsClass && !vt.IsAbstract && vt.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(vt))
			{
				object mapped;
				// The map keeps an object that several fields share as one shared copy; Unity's
				// serializer writes plain [Serializable] objects inline, so after cloning, such
				// shared references become separate copies.
				if (map.TryGetValue(value, out mapped)) return mapped;
				object copy = NewInstance(vt);
				map[value] = copy;
				for (Type t = vt; t != null && t != typeof(object); t = t.BaseType)
				{
					foreach (FieldInfo f in t.GetFields(AnyDeclared))
					{
						if (!IsSerializedField(f)) continue;
						bool fok;
						object fv = CloneSerialized(f.GetValue(value), f.FieldType, map, depth + 1, out fok);
						if (fok) f.SetValue(copy, fv);
					}
				}
				return copy;
			}
			ok = false;
			return null;
		}

		internal static object NewInstance(Type t)
		{
			try
			{
				return Activator.CreateInstance(t, true);
			}
			catch (Exception)
			{
				return RuntimeHelpers.GetUninitializedObject(t);
			}
		}

		// Engine components and assets: every field; containers and engine helper objects are copied.
		static object CloneEngineValue(object value, Dictionary<object, object> map)
		{
			if (value == null) return null;
			Object o = value as Object;
			if ((object)o != null) return Remap(o, map);
			Type vt = value.GetType();
			if (vt.IsPrimitive || vt.IsEnum || vt == typeof(string) || vt == typeof(decimal) || vt.IsValueType) return value;
			if (value is Delegate) return Skip;
			object mapped;
			if (map.TryGetValue(value, out mapped)) return mapped;
			Array arr = value as Array;
			if (arr != null)
			{
				if (arr.Rank != 1) return value;
				Array copy = Array.CreateInstance(vt.GetElementType(), arr.Length);
				map[value] = copy;
				for (int i = 0; i < arr.Length; i++)
				{
					object ev = CloneEngineValue(arr.GetValue(i), map);
					if (ev != Skip) copy.SetValue(ev, i);
				}
				return copy;
			}
			if (vt.IsGenericType && vt.GetConstructor(Type.EmptyTypes) != null)
			{
				IDictionary dict = value as IDictionary;
				if (dict != null)
				{
					IDictionary copy = (IDictionary)Activator.CreateInstance(vt);
					map[value] = copy;
					foreach (DictionaryEntry e in dict)
					{
						object k = CloneEngineValue(e.Key, map);
						object v = CloneEngineValue(e.Value, map);
						if (k == Skip) continue;
						copy[k] = v == Skip ? null : v;
					}
					return copy;
				}
				IList list = value as IList;
				if (list != null)
				{
					IList copy = (IList)Activator.CreateInstance(vt);
					map[value] = copy;
					foreach (object item in list)
					{
						object ev = CloneEngineValue(item, map);
						copy.Add(ev == Skip ? null : ev);
					}
					return copy;
				}
			}
			if (vt.Assembly == typeof(Object).Assembly && vt.IsClass)
			{
				object copy = RuntimeHelpers.GetUninitializedObject(vt);
				map[value] = copy;
				for (Type t = vt; t != null && t != typeof(object); t = t.BaseType)
				{
					foreach (FieldInfo f in t.GetFields(AnyDeclared))
					{
						if (f.IsStatic || f.IsLiteral) continue;
						object fv = CloneEngineValue(f.GetValue(value), map);
						if (fv != Skip) f.SetValue(copy, fv);
					}
				}
				return copy;
			}
			return value;
		}

		static Object CloneAsset(Object original, Dictionary<object, object> map)
		{
			Object copy = (Object)RuntimeHelpers.GetUninitializedObject(original.GetType());
			map[original] = copy;
			for (Type t = original.GetType(); t != null && t != typeof(object); t = t.BaseType)
			{
				bool engine = t.Assembly == typeof(Object).Assembly;
				foreach (FieldInfo f in t.GetFields(AnyDeclared))
				{
					if (f.IsStatic || f.IsLiteral) continue;
					object v = f.GetValue(original);
					if (engine && t != typeof(Object))
					{
						v = CloneEngineValue(v, map);
						if (v == Skip) continue;
					}
					f.SetValue(copy, v);
				}
			}
			copy.AssignNewInstanceID();
			copy.m_Destroyed = false;
			copy.name = original.name + "(Clone)";
			return copy;
		}
	}
}
