// Stand-in for UnityEngine.Resources: loads from the Resources folder (UNITY_RESOURCES, else
// <current dir>/Assets/Resources, else the build-time path). "<path>.prefab" files are JSON prefab
// descriptions built into template GameObjects outside the scene; text files load as TextAsset; missing art
// gives a blank placeholder of the asked type.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
	public sealed class Resources
	{
		static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>(StringComparer.Ordinal);

		static readonly string[] s_TextExtensions = { ".txt", ".bytes", ".xml", ".csv", ".json", ".conf", ".dt", "" };
		static readonly string[] s_TextureExtensions = { ".png", ".jpg", ".jpeg", ".tga", ".psd", ".bmp", ".gif", ".dds", ".tif", ".exr" };
		static readonly string[] s_AudioExtensions = { ".wav", ".ogg", ".mp3", ".aif", ".aiff" };

		public static Object Load(string path) { return Load(path, typeof(Object)); }

		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

		public static Object Load(string path, Type systemTypeInstance)
		{
			if (path == null) return null;
			Type type = systemTypeInstance ?? typeof(Object);
			path = path.Replace('\\', '/').Trim('/');
			string key = type.FullName + "|" + path.ToLowerInvariant();
			Object cached;
			if (s_Cache.TryGetValue(key, out cached) && Object.IsAlive(cached)) return cached;
			Object result = LoadUncached(path, type);
			if ((object)result != null) s_Cache[key] = result;
			return result;
		}

		static Object LoadUncached(string path, Type type)
		{
			bool wantsGameObject = type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type);
			bool wantsAny = type == typeof(Object);
			bool wantsText = type == typeof(TextAsset) || wantsAny;

			if (wantsGameObject || wantsAny)
			{
				string prefab = FindFile(path, new string[] { ".prefab" });
				if (prefab != null)
				{
					GameObject go = LoadPrefab(prefab, LastPart(path));
					if ((object)go == null) return null;
					if (typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
					return go;
				}
			}
			if (wantsText)
			{
				string file = FindFile(path, s_TextExtensions);
				if (file != null) return new TextAsset(LastPart(path), File.ReadAllBytes(file));
			}
			if (wantsAny)
			{
				string file = FindFile(path, s_TextureExtensions);
				// An image or sound file found here gives a blank placeholder object named after
				// the file; its contents are never read, unlike Unity, which loads the texture or
				// clip data.
				if (file != null) return Placeholder(EngineType("Texture2D"), path);
				file = FindFile(path, s_AudioExtensions);
				if (file != null) return Placeholder(EngineType("AudioClip"), path);
				file = FindFile(path, null);
				if (file != null) return new TextAsset(LastPart(path), File.ReadAllBytes(file));
			}
			if (type == typeof(TextAsset)) return null;
			// A missing asset asked for as Object or GameObject gives a new, empty GameObject
			// named after the path here, where Unity returns null.
			if (wantsAny || type == typeof(GameObject))
			{
				GameObject blank = new GameObject(LastPart(path), true);
				return blank;
			}
			if (typeof(Component).IsAssignableFrom(type)) return null;
			// Any other missing asset type gives a blank instance of that type when one can be
			// created, where Unity returns null.
			return Placeholder(type, path);
		}

		static Type EngineType(string name)
		{
			return typeof(Object).Assembly.GetType("UnityEngine." + name) ?? typeof(Object);
		}

		static Object Placeholder(Type type, string path)
		{
			if (type == null || type.IsAbstract || !typeof(Object).IsAssignableFrom(type)) return null;
			Object o;
			try
			{
				o = (Object)ObjectCloner.NewInstance(type);
			}
			catch (Exception)
			{
				return null;
			}
			if (o.GetInstanceID() == 0) o.AssignNewInstanceID();
			o.name = LastPart(path);
			return o;
		}

		static string LastPart(string path)
		{
			int i = path.LastIndexOf('/');
			return i >= 0 ? path.Substring(i + 1) : path;
		}

		// Finds root/path + extension; exact case first, then a case-insensitive walk. extensions == null: any.
		static string FindFile(string path, string[] extensions)
		{
			string root = Application.ResourcesRoot;
			if (!Directory.Exists(root)) return null;
			if (extensions != null)
			{
				foreach (string ext in extensions)
				{
					string p = Path.Combine(root, path + ext);
					if (File.Exists(p)) return p;
				}
			}
			string[] parts = path.Split('/');
			string dir = root;
			for (int i = 0; i < parts.Length - 1; i++)
			{
				string next = Path.Combine(dir, parts[i]);
				if (!Directory.Exists(next))
				{
					next = null;
					foreach (string d in Directory.GetDirectories(dir))
						if (string.Equals(Path.GetFileName(d), parts[i], StringComparison.OrdinalIgnoreCase)) { next = d; break; }
					if (next == null) return null;
				}
				dir = next;
			}
			string last = parts[parts.Length - 1];
			string[] files = Directory.GetFiles(dir);
			Array.Sort(files, StringComparer.Ordinal);
			foreach (StringComparison cmp in new StringComparison[] { StringComparison.Ordinal, StringComparison.OrdinalIgnoreCase })
			{
				if (extensions != null)
				{
					foreach (string ext in extensions)
						foreach (string f in files)
							if (string.Equals(Path.GetFileName(f), last + ext, cmp)) return f;
				}
				else
				{
					foreach (string f in files)
						if (string.Equals(Path.GetFileNameWithoutExtension(f), last, cmp) && !f.EndsWith(".meta", StringComparison.OrdinalIgnoreCase)) return f;
				}
			}
			return null;
		}

		public static Object[] LoadAll(string path) { return LoadAll(path, typeof(Object)); }

		public static Object[] LoadAll(string path, Type systemTypeInstance)
		{
			List<Object> result = new List<Object>();
			string root = Application.ResourcesRoot;
			path = (path ?? "").Replace('\\', '/').Trim('/');
			string dir = path.Length == 0 ? root : Path.Combine(root, path);
			if (!Directory.Exists(dir))
			{
				Object single = Load(path, systemTypeInstance);
				if ((object)single != null && (!(single is GameObject) || ((GameObject)single).m_Components.Count > 1 || FindFile(path, new string[] { ".prefab" }) != null))
					result.Add(single);
				return result.ToArray();
			}
			List<string> files = new List<string>(Directory.GetFiles(dir, "*", SearchOption.AllDirectories));
			files.Sort(StringComparer.Ordinal);
			HashSet<string> seen = new HashSet<string>();
			foreach (string f in files)
			{
				if (f.EndsWith(".meta", StringComparison.OrdinalIgnoreCase)) continue;
				string rel = Path.GetRelativePath(root, f).Replace('\\', '/');
				string noExt = rel.Substring(0, rel.Length - Path.GetExtension(rel).Length);
				if (!seen.Add(noExt)) continue;
				Object o = Load(noExt, systemTypeInstance);
				if ((object)o != null && systemTypeInstance.IsInstanceOfType(o)) result.Add(o);
			}
			return result.ToArray();
		}

		public static T[] LoadAll<T>(string path) where T : Object
		{
			Object[] all = LoadAll(path, typeof(T));
			T[] result = new T[all.Length];
			for (int i = 0; i < all.Length; i++) result[i] = (T)all[i];
			return result;
		}

		public static ResourceRequest LoadAsync(string path) { return LoadAsync(path, typeof(Object)); }

		/// <summary>
		/// The asset is loaded at once, and the request is already complete on return, where Unity
		/// loads in the background.
		/// </summary>
		public static ResourceRequest LoadAsync(string path, Type type)
		{
			ResourceRequest r = new ResourceRequest();
			r.m_Asset = Load(path, type);
			r.Complete();
			return r;
		}

		/// <summary>
		/// Nothing is unloaded here, unlike Unity; the returned operation is simply marked
		/// complete.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets()
		{
			AsyncOperation op = new AsyncOperation();
			op.Complete();
			return op;
		}

		/// <summary>
		/// Only live scene objects and objects loaded through this class are searched, with each
		/// cached template's whole child tree, rather than every loaded object and asset as in
		/// Unity.
		/// </summary>
		public static Object[] FindObjectsOfTypeAll(Type type)
		{
			List<Object> result = new List<Object>();
			HashSet<Object> seen = new HashSet<Object>(ReferenceEqualityComparer.Instance);
			foreach (GameObject go in EngineHost.SceneObjectsSnapshot())
				AddMatching(go, type, result, seen);
			foreach (Object o in s_Cache.Values)
			{
				if (!Object.IsAlive(o)) continue;
				GameObject go = o as GameObject;
				if ((object)go != null) AddTemplateTree(go, type, result, seen);
				else if (type.IsInstanceOfType(o) && seen.Add(o)) result.Add(o);
			}
			return result.ToArray();
		}

		static void AddTemplateTree(GameObject go, Type type, List<Object> result, HashSet<Object> seen)
		{
			AddMatching(go, type, result, seen);
			foreach (Transform child in go.m_Transform.m_Children)
				AddTemplateTree(child.m_GameObject, type, result, seen);
		}

		static void AddMatching(GameObject go, Type type, List<Object> result, HashSet<Object> seen)
		{
			if (go.m_Destroyed) return;
			if (type.IsInstanceOfType(go) && seen.Add(go)) result.Add(go);
			foreach (Component c in go.m_Components)
				if (!c.m_Destroyed && type.IsInstanceOfType(c) && seen.Add(c)) result.Add(c);
		}

		internal static void Forget(Object obj)
		{
			if ((object)obj == null) return;
			List<string> keys = new List<string>();
			foreach (KeyValuePair<string, Object> kv in s_Cache)
				if (ReferenceEquals(kv.Value, obj)) keys.Add(kv.Key);
			foreach (string k in keys) s_Cache.Remove(k);
		}

		internal static void ClearCache() { s_Cache.Clear(); }

		// ---- prefab descriptions ----
		// {"name":"Root","active":true,"tag":"Untagged","layer":0,"position":[0,0,0],"rotation":[0,0,0],"scale":[1,1,1],
		//  "components":[{"type":"UIButton","text":"OK"}],"children":[ ...same form... ]}
		// Component keys other than "type" set public fields or properties of that name. A string value for an
		// Object-typed member is "@child/path" (an object inside this prefab, "@" alone for the root), "@/path"
		// (an object already in the scene, found by its hierarchy path) or a Resources path.

		sealed class PendingRef
		{
			public object Target;
			public MemberInfo Member;
			public Type MemberType;
			public string Path;
			public System.Collections.IList ArrayTarget;
			public int Index;
		}

		/// <summary>A scene fragment: the description in any file (the prefab form), built outside the scene for
		/// the host to instantiate where a designer drops it.</summary>
		public static GameObject LoadDescription(string file)
		{
			return LoadPrefab(file, Path.GetFileNameWithoutExtension(file));
		}

		static GameObject LoadPrefab(string file, string fallbackName)
		{
			JsonDocument doc;
			try
			{
				doc = JsonDocument.Parse(File.ReadAllText(file), new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip });
			}
			catch (Exception e)
			{
				Debug.LogError("Prefab " + file + " is not valid JSON: " + e.Message);
				return null;
			}
			using (doc)
			{
				List<PendingRef> refs = new List<PendingRef>();
				GameObject root = BuildTemplate(doc.RootElement, null, fallbackName, refs);
				// References written with "@" are set only after the whole tree is built, so they
				// can point at children declared later in the description.
				foreach (PendingRef r in refs) ResolveRef(root, r);
				return root;
			}
		}

		static GameObject BuildTemplate(JsonElement e, GameObject parent, string fallbackName, List<PendingRef> refs)
		{
			string name = fallbackName;
			JsonElement v;
			if (e.TryGetProperty("name", out v) && v.ValueKind == JsonValueKind.String) name = v.GetString();
			GameObject go = new GameObject(name, true);
			if ((object)parent != null)
			{
				go.m_Transform.m_Parent = parent.m_Transform;
				parent.m_Transform.m_Children.Add(go.m_Transform);
			}
			if (e.TryGetProperty("active", out v) && (v.ValueKind == JsonValueKind.True || v.ValueKind == JsonValueKind.False)) go.m_ActiveSelf = v.GetBoolean();
			if (e.TryGetProperty("tag", out v) && v.ValueKind == JsonValueKind.String) go.tag = v.GetString();
			if (e.TryGetProperty("layer", out v) && v.ValueKind == JsonValueKind.Number) go.layer = v.GetInt32();
			if (e.TryGetProperty("position", out v) || e.TryGetProperty("localPosition", out v)) go.m_Transform.m_LocalPosition = (Vector3)ConvertValue(v, typeof(Vector3), null, null);
			if (e.TryGetProperty("rotation", out v) || e.TryGetProperty("localEulerAngles", out v)) go.m_Transform.m_LocalRotation = (Quaternion)ConvertValue(v, typeof(Quaternion), null, null);
			if (e.TryGetProperty("scale", out v) || e.TryGetProperty("localScale", out v)) go.m_Transform.m_LocalScale = (Vector3)ConvertValue(v, typeof(Vector3), null, null);
			if (e.TryGetProperty("components", out v) && v.ValueKind == JsonValueKind.Array)
			{
				foreach (JsonElement ce in v.EnumerateArray())
				{
					JsonElement tv;
					if (!ce.TryGetProperty("type", out tv) || tv.ValueKind != JsonValueKind.String) continue;
					string typeName = tv.GetString();
					Type t = EngineHost.FindType(typeName, typeof(Component));
					if (t == null || t.IsAbstract)
					{
						Debug.LogWarning("Prefab " + name + ": component type '" + typeName + "' not found.");
						continue;
					}
					Component c;
					try
					{
						c = go.AddComponentRaw(t);
					}
					catch (Exception ex)
					{
						EngineHost.ReportException(ex);
						continue;
					}
					foreach (JsonProperty p in ce.EnumerateObject())
					{
						if (p.Name == "type") continue;
						SetMember(c, p.Name, p.Value, refs);
					}
				}
			}
			if (e.TryGetProperty("children", out v) && v.ValueKind == JsonValueKind.Array)
			{
				foreach (JsonElement ch in v.EnumerateArray())
					BuildTemplate(ch, go, "GameObject", refs);
			}
			return go;
		}

		static void SetMember(object target, string name, JsonElement value, List<PendingRef> refs)
		{
			Type t = target.GetType();
			const BindingFlags pub = BindingFlags.Instance | BindingFlags.Public;
			FieldInfo f = t.GetField(name, pub) ?? t.GetField(name, pub | BindingFlags.IgnoreCase)
				?? t.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic);
			PropertyInfo prop = null;
			if (f == null)
			{
				prop = t.GetProperty(name, pub) ?? t.GetProperty(name, pub | BindingFlags.IgnoreCase);
				if (prop == null || !prop.CanWrite || prop.GetIndexParameters().Length > 0)
				{
					Debug.LogWarning("Prefab: " + t.Name + " has no member '" + name + "'.");
					return;
				}
			}
			Type mt = f != null ? f.FieldType : prop.PropertyType;
			PendingRef pending = new PendingRef();
			pending.Target = target;
			pending.Member = (MemberInfo)f ?? prop;
			pending.MemberType = mt;
			object converted;
			try
			{
				converted = ConvertValue(value, mt, refs, pending);
			}
			catch (Exception e)
			{
				Debug.LogWarning("Prefab: cannot set " + t.Name + "." + name + ": " + e.Message);
				return;
			}
			if (converted == PendingMarker) return;
			try
			{
				if (f != null) f.SetValue(target, converted);
				else prop.SetValue(target, converted);
			}
			catch (Exception e)
			{
				Debug.LogWarning("Prefab: cannot set " + t.Name + "." + name + ": " + (e.InnerException ?? e).Message);
			}
		}

		static readonly object PendingMarker = new object();

		static float F(JsonElement a, int i)
		{
			int n = 0;
			foreach (JsonElement x in a.EnumerateArray())
			{
				if (n == i) return x.ValueKind == JsonValueKind.Number ? x.GetSingle() : 0f;
				n++;
			}
			return 0f;
		}

		static object ConvertValue(JsonElement v, Type t, List<PendingRef> refs, PendingRef pending)
		{
			if (v.ValueKind == JsonValueKind.Null) return t.IsValueType ? Activator.CreateInstance(t) : null;
			Type nullable = Nullable.GetUnderlyingType(t);
			if (nullable != null) t = nullable;
			if (t == typeof(string)) return v.ValueKind == JsonValueKind.String ? v.GetString() : v.GetRawText();
			if (t == typeof(bool)) return v.ValueKind == JsonValueKind.String ? bool.Parse(v.GetString()) : v.GetBoolean();
			if (t.IsEnum)
			{
				if (v.ValueKind == JsonValueKind.String) return Enum.Parse(t, v.GetString(), true);
				return Enum.ToObject(t, v.GetInt64());
			}
			if (t.IsPrimitive || t == typeof(decimal))
			{
				if (v.ValueKind == JsonValueKind.String)
					return Convert.ChangeType(v.GetString(), t, System.Globalization.CultureInfo.InvariantCulture);
				return Convert.ChangeType(v.GetDouble(), t, System.Globalization.CultureInfo.InvariantCulture);
			}
			if (t == typeof(LayerMask)) return (LayerMask)v.GetInt32();
			if (t == typeof(Vector3)) return new Vector3(F(v, 0), F(v, 1), F(v, 2));
			if (t == typeof(Vector2)) return new Vector2(F(v, 0), F(v, 1));
			if (t == typeof(Vector4)) return new Vector4(F(v, 0), F(v, 1), F(v, 2), F(v, 3));
			if (t == typeof(Quaternion))
			{
				// Three numbers are Euler angles in degrees, and four are the quaternion's x, y, z
				// and w.
				if (v.GetArrayLength() >= 4) return new Quaternion(F(v, 0), F(v, 1), F(v, 2), F(v, 3));
				return Quaternion.Euler(F(v, 0), F(v, 1), F(v, 2));
			}
			// A missing alpha becomes 1 (255 for Color32), and F gives 0 for any missing or
			// non-numeric element, so [1,0] reads as opaque red with blue 0.
			if (t == typeof(Color)) return new Color(F(v, 0), F(v, 1), F(v, 2), v.GetArrayLength() >= 4 ? F(v, 3) : 1f);
			if (t == typeof(Color32)) return new Color32((byte)F(v, 0), (byte)F(v, 1), (byte)F(v, 2), v.GetArrayLength() >= 4 ? (byte)F(v, 3) : (byte)255);
			if (t == typeof(Rect)) return new Rect(F(v, 0), F(v, 1), F(v, 2), F(v, 3));
			if (typeof(Object).IsAssignableFrom(t))
			{
				if (v.ValueKind != JsonValueKind.String) return null;
				string s = v.GetString();
				if (s.StartsWith("@"))
				{
					if (refs == null || pending == null) return null;
					pending.Path = s.Substring(1);
					refs.Add(pending);
					return PendingMarker;
				}
				return Load(s, t);
			}
			if (t.IsArray && v.ValueKind == JsonValueKind.Array)
			{
				Type et = t.GetElementType();
				Array arr = Array.CreateInstance(et, v.GetArrayLength());
				int i = 0;
				foreach (JsonElement x in v.EnumerateArray())
				{
					PendingRef pr = null;
					if (typeof(Object).IsAssignableFrom(et))
					{
						pr = new PendingRef();
						pr.ArrayTarget = arr;
						pr.Index = i;
						pr.MemberType = et;
					}
					object ev = ConvertValue(x, et, refs, pr);
					if (ev != PendingMarker) arr.SetValue(ev, i);
					i++;
				}
				return arr;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) && v.ValueKind == JsonValueKind.Array)
			{
				Type et = t.GetGenericArguments()[0];
				System.Collections.IList list = (System.Collections.IList)Activator.CreateInstance(t);
				foreach (JsonElement x in v.EnumerateArray())
				{
					PendingRef pr = null;
					if (typeof(Object).IsAssignableFrom(et))
					{
						pr = new PendingRef();
						pr.ArrayTarget = list;
						pr.Index = list.Count;
						pr.MemberType = et;
					}
					object ev = ConvertValue(x, et, refs, pr);
					// A list element waiting on an "@" reference holds null until ResolveRef fills
					// it in.
					list.Add(ev == PendingMarker ? null : ev);
				}
				return list;
			}
			if (v.ValueKind == JsonValueKind.Object && (t.IsClass || t.IsValueType))
			{
				object o = ObjectCloner.NewInstance(t);
				foreach (JsonProperty p in v.EnumerateObject())
				{
					// Struct values written as JSON objects keep their defaults, because their
					// keys are skipped.
					if (t.IsValueType) continue;
					SetMember(o, p.Name, p.Value, refs);
				}
				return o;
			}
			throw new FormatException("unsupported value for " + t.Name);
		}

		static void ResolveRef(GameObject root, PendingRef r)
		{
			string path = r.Path.Trim('/');
			Transform t = path.Length == 0 || path == "." ? root.m_Transform : root.m_Transform.Find(path);
			// A path starting with "/" is looked up in the scene through GameObject.Find instead
			// of under the template root; an empty path or "." means the root itself.
			if (r.Path.StartsWith("/"))
			{
				GameObject scene = GameObject.Find(r.Path);
				t = (object)scene != null ? scene.m_Transform : null;
			}
			if ((object)t == null)
			{
				Debug.LogWarning("Prefab " + root.name + ": no object at '@" + r.Path + "'.");
				return;
			}
			object value;
			// Object and GameObject members get the GameObject, and component members get that
			// object's component of the member type; members of any other type stay unset.
			if (r.MemberType == typeof(GameObject) || r.MemberType == typeof(Object)) value = t.m_GameObject;
			else if (typeof(Component).IsAssignableFrom(r.MemberType)) value = t.m_GameObject.GetComponent(r.MemberType);
			else return;
			if (r.ArrayTarget != null) { r.ArrayTarget[r.Index] = value; return; }
			FieldInfo f = r.Member as FieldInfo;
			if (f != null) f.SetValue(r.Target, value);
			else ((PropertyInfo)r.Member).SetValue(r.Target, value);
		}
	}

	public class ResourceRequest : AsyncOperation
	{
		internal Object m_Asset;
		public Object asset { get { return m_Asset; } }
	}
}
