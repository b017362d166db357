// Stand-in for UnityEngine.AnimationClip (legacy): a length, frame rate, wrap mode, property curves and events.
// A blank placeholder clip (missing art) lasts 1 second; a clip with curves lasts until its last key.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Holds the curves and events that Animation samples into transforms and renderer materials.
	/// Only Transform and Material curves take effect here: a curve on any other type is stored but
	/// never applied, while Unity also animates other component properties.
	/// </summary>
	public sealed class AnimationClip : Motion
	{
		internal float m_Length = 1f;
		public float frameRate = 30f;
		public WrapMode wrapMode = WrapMode.Default;
		public Bounds localBounds;
		public bool legacy = true;
		internal List<Curve> m_Curves = new List<Curve>();
		internal List<AnimationEvent> m_Events = new List<AnimationEvent>();

		internal sealed class Curve
		{
			public string path;
			public Type type;
			public string property;
			public AnimationCurve curve;
		}

		/// <summary>A blank clip of 1 second.</summary>
		public AnimationClip() { }

		public float length
		{
			get
			{
				if (m_Curves.Count == 0)
					return m_Length;
				float end = 0f;
				foreach (Curve c in m_Curves)
				{
					int n = c.curve.length;
					if (n > 0)
						end = Mathf.Max(end, c.curve[n - 1].time);
				}
				return end;
			}
		}

		public AnimationEvent[] events
		{
			get { return m_Events.ToArray(); }
			set
			{
				m_Events = new List<AnimationEvent>(value ?? new AnimationEvent[0]);
				m_Events.Sort((a, b) => a.time.CompareTo(b.time));
			}
		}

		public void AddEvent(AnimationEvent evt)
		{
			if (evt == null)
				return;
			m_Events.Add(evt);
			m_Events.Sort((a, b) => a.time.CompareTo(b.time));
		}

		/// <summary>Animates one property: path is the child under the animated object ("" for itself), type
		/// Transform (localPosition/localRotation/localScale/localEulerAngles .x/.y/.z/.w) or Material
		/// ("_Name.offset.x", "_Name.scale.y", "_Color.a", a float property). A null curve removes it.</summary>
		public void SetCurve(string relativePath, Type type, string propertyName, AnimationCurve curve)
		{
			relativePath = relativePath ?? "";
			m_Curves.RemoveAll(c => c.path == relativePath && c.type == type && c.property == propertyName);
			if (curve == null)
				return;
			Curve entry = new Curve();
			entry.path = relativePath;
			entry.type = type;
			entry.property = propertyName;
			entry.curve = curve;
			m_Curves.Add(entry);
		}

		internal void Apply(Transform root, float time)
		{
			foreach (Curve c in m_Curves)
			{
				Transform target = c.path.Length == 0 ? root : root.Find(c.path);
				if (target == null || c.type == null)
					continue;
				float v = c.curve.Evaluate(time);
				if (typeof(Transform).IsAssignableFrom(c.type))
					SetTransform(target, c.property, v);
				else if (typeof(Material).IsAssignableFrom(c.type))
				{
					Renderer r = target.GetComponent<Renderer>();
					if (r != null)
						SetMaterial(r.material, c.property, v);
				}
			}
		}

		static string Field(string property, out string member)
		{
			int dot = property.LastIndexOf('.');
			member = dot >= 0 ? property.Substring(dot + 1) : "";
			return dot >= 0 ? property.Substring(0, dot) : property;
		}

		static Vector3 With(Vector3 v, string axis, float value)
		{
			switch (axis)
			{
				case "x": v.x = value; break;
				case "y": v.y = value; break;
				case "z": v.z = value; break;
			}
			return v;
		}

		static void SetTransform(Transform t, string property, float value)
		{
			string axis;
			string field = Field(property, out axis);
			if (field.StartsWith("m_"))
				field = char.ToLowerInvariant(field[2]) + field.Substring(3);
			switch (field)
			{
				case "localPosition":
					t.localPosition = With(t.localPosition, axis, value);
					break;
				case "localScale":
					t.localScale = With(t.localScale, axis, value);
					break;
				case "localEulerAngles":
				case "localEulerAnglesBaked":
				case "localEulerAnglesRaw":
					t.localEulerAngles = With(t.localEulerAngles, axis, value);
					break;
				case "localRotation":
					Quaternion q = t.localRotation;
					switch (axis)
					{
						case "x": q.x = value; break;
						case "y": q.y = value; break;
						case "z": q.z = value; break;
						case "w": q.w = value; break;
					}
					t.localRotation = q;
					break;
			}
		}

		static void SetMaterial(Material m, string property, float value)
		{
			string[] parts = property.Split('.');
			string name = parts[0];
			if (parts.Length == 3 && (parts[1] == "offset" || parts[1] == "scale"))
			{
				bool offset = parts[1] == "offset";
				Vector2 v = offset ? m.GetTextureOffset(name) : m.GetTextureScale(name);
				if (parts[2] == "x") v.x = value;
				else v.y = value;
				if (offset) m.SetTextureOffset(name, v);
				else m.SetTextureScale(name, v);
			}
			else if (parts.Length == 2)
			{
				Color c = m.GetColor(name);
				switch (parts[1])
				{
					case "r": c.r = value; break;
					case "g": c.g = value; break;
					case "b": c.b = value; break;
					case "a": c.a = value; break;
				}
				m.SetColor(name, c);
			}
			else
				m.SetFloat(name, value);
		}
	}
}
