// Stand-in for the iTween asset: moves and turns GameObjects over game time (MoveTo, RotateTo), eased, calling
// "oncomplete" by name at the end; plus its path helpers (a Catmull-Rom curve through the given points).
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Moves or turns a GameObject over scaled game time. MoveTo and RotateTo first end any running
/// tween of the same kind on that object, then add one iTween component per tween. Update takes the
/// start value once the delay is over and eases from it to the target. Finish removes the
/// component, and only when the tween reached its end does it send "oncomplete" by name. Hash and
/// the path helpers are static and use no tween.
/// </summary>
public class iTween : MonoBehaviour
{
	public enum EaseType
	{
		easeInQuad, easeOutQuad, easeInOutQuad,
		easeInCubic, easeOutCubic, easeInOutCubic,
		easeInQuart, easeOutQuart, easeInOutQuart,
		easeInQuint, easeOutQuint, easeInOutQuint,
		easeInSine, easeOutSine, easeInOutSine,
		easeInExpo, easeOutExpo, easeInOutExpo,
		easeInCirc, easeOutCirc, easeInOutCirc,
		linear, spring,
		easeInBounce, easeOutBounce, easeInOutBounce,
		easeInBack, easeOutBack, easeInOutBack,
		easeInElastic, easeOutElastic, easeInOutElastic
	}

	enum Kind { Move, Rotate }

	const float DefaultTime = 1f;

	Kind m_kind;
	Vector3 m_from;
	Vector3 m_to;
	bool m_local;
	float m_time;
	float m_delay;
	float m_elapsed;
	EaseType m_ease = EaseType.easeOutExpo;
	object m_lookTarget;
	string m_onComplete;
	GameObject m_onCompleteTarget;
	object m_onCompleteParams;
	bool m_started;
	bool m_done;

	/// <summary>A Hashtable from name, value pairs.</summary>
	public static Hashtable Hash(params object[] args)
	{
		Hashtable table = new Hashtable(args.Length / 2);
		if (args.Length % 2 != 0)
		{
			Debug.LogError("Tween Error: Hash requires an even number of arguments!");
			return table;
		}
		for (int i = 0; i < args.Length; i += 2)
			table[args[i]] = args[i + 1];
		return table;
	}

	public static void MoveTo(GameObject target, Vector3 position, float time)
	{
		MoveTo(target, Hash("position", position, "time", time));
	}

	/// <summary>Moves to "position" (a Vector3 or Transform) in "time" seconds after "delay", eased by "easetype";
	/// "islocal" moves the local position; "looktarget" is faced while moving.</summary>
	public static void MoveTo(GameObject target, Hashtable args)
	{
		Launch(target, Kind.Move, args);
	}

	public static void RotateTo(GameObject target, Vector3 rotation, float time)
	{
		RotateTo(target, Hash("rotation", rotation, "time", time));
	}

	/// <summary>Turns to "rotation" (Euler angles or a Transform) in "time" seconds, the short way round.</summary>
	public static void RotateTo(GameObject target, Hashtable args)
	{
		Launch(target, Kind.Rotate, args);
	}

	/// <summary>Stops every tween on the object (and on its children when includechildren).</summary>
	public static void Stop(GameObject target, bool includechildren)
	{
		if (target == null)
			return;
		foreach (iTween t in target.GetComponents<iTween>())
			t.Finish(false);
		if (includechildren)
		{
			Transform tr = target.transform;
			for (int i = 0; i < tr.childCount; i++)
				Stop(tr.GetChild(i).gameObject, true);
		}
	}

	public static void Stop(GameObject target)
	{
		Stop(target, false);
	}

	/// <summary>A smooth path through the points: the Catmull-Rom curve sampled ten times a segment.</summary>
	public static Vector3[] GetPathPoint(Vector3[] path)
	{
		if (path == null || path.Length < 2)
			return path == null ? new Vector3[0] : (Vector3[])path.Clone();
		int count = (path.Length - 1) * 10 + 1;
		Vector3[] points = new Vector3[count];
		for (int i = 0; i < count; i++)
			points[i] = PointOnPath(path, (float)i / (count - 1));
		return points;
	}

	/// <summary>The point at that fraction (0..1) of the Catmull-Rom curve through the points.</summary>
	public static Vector3 PointOnPath(Vector3[] path, float percent)
	{
		if (path == null || path.Length == 0)
			return Vector3.zero;
		if (path.Length == 1)
			return path[0];
		int n = path.Length;
		Vector3[] pts = new Vector3[n + 2];
		Array.Copy(path, 0, pts, 1, n);
		pts[0] = pts[1] + (pts[1] - pts[2]);
		pts[n + 1] = pts[n] + (pts[n] - pts[n - 1]);
		int sections = n - 1;
		percent = Mathf.Clamp01(percent);
		int cur = Mathf.Min(Mathf.FloorToInt(percent * sections), sections - 1);
		float u = percent * sections - cur;
		Vector3 a = pts[cur], b = pts[cur + 1], c = pts[cur + 2], d = pts[cur + 3];
		return 0.5f * ((-a + 3f * b - 3f * c + d) * (u * u * u)
			+ (2f * a - 5f * b + 4f * c - d) * (u * u)
			+ (-a + c) * u
			+ 2f * b);
	}

	static object Arg(Hashtable args, string key)
	{
		foreach (DictionaryEntry e in args)
		{
			string k = e.Key as string;
			if (k != null && string.Equals(k, key, StringComparison.OrdinalIgnoreCase))
				return e.Value;
		}
		return null;
	}

	static float FloatArg(Hashtable args, string key, float def)
	{
		object v = Arg(args, key);
		if (v == null)
			return def;
		return Convert.ToSingle(v, System.Globalization.CultureInfo.InvariantCulture);
	}

	static void Launch(GameObject target, Kind kind, Hashtable args)
	{
		if (target == null || args == null)
			return;
		// A new tween of a kind replaces the running one of that kind.
		foreach (iTween old in target.GetComponents<iTween>())
		{
			if (old.m_kind == kind && !old.m_done)
				old.Finish(false);
		}
		iTween t = target.AddComponent<iTween>();
		t.m_kind = kind;
		object local = Arg(args, "islocal");
		t.m_local = local is bool && (bool)local;
		// Only "time" sets the duration in this stub. A "speed" argument is ignored, unlike
		// iTween, whose MoveTo accepts a speed in place of a time.
		t.m_time = FloatArg(args, "time", DefaultTime);
		t.m_delay = FloatArg(args, "delay", 0f);
		object ease = Arg(args, "easetype");
		if (ease is EaseType)
			t.m_ease = (EaseType)ease;
		else if (ease is string)
			t.m_ease = (EaseType)Enum.Parse(typeof(EaseType), (string)ease, true);
		t.m_lookTarget = Arg(args, "looktarget");
		t.m_onComplete = Arg(args, "oncomplete") as string;
		t.m_onCompleteTarget = Arg(args, "oncompletetarget") as GameObject;
		t.m_onCompleteParams = Arg(args, "oncompleteparams");
		// Only the destination key is read here. A "path" or "orienttopath" argument is ignored,
		// unlike iTween, where MoveTo can follow a path.
		object dest = Arg(args, kind == Kind.Move ? "position" : "rotation");
		Transform tr = target.transform;
		if (kind == Kind.Move)
		{
			Vector3 cur = t.m_local ? tr.localPosition : tr.position;
			t.m_to = dest is Transform ? ((Transform)dest).position : dest is Vector3 ? (Vector3)dest : cur;
		}
		else
		{
			Vector3 cur = t.m_local ? tr.localEulerAngles : tr.eulerAngles;
			t.m_to = dest is Transform ? ((Transform)dest).eulerAngles : dest is Vector3 ? (Vector3)dest : cur;
		}
	}

	void Update()
	{
		if (m_done)
			return;
		// Progress always uses scaled Time.deltaTime in this stub. "ignoretimescale" is not read,
		// unlike iTween, where it lets a tween run in real time.
		m_elapsed += Time.deltaTime;
		if (m_elapsed < m_delay)
			return;
		if (!m_started)
		{
			// The start value is taken when the tween starts moving (after its delay).
			m_started = true;
			if (m_kind == Kind.Move)
				m_from = m_local ? transform.localPosition : transform.position;
			else
			{
				m_from = m_local ? transform.localEulerAngles : transform.eulerAngles;
				m_to = new Vector3(ShortAngle(m_from.x, m_to.x), ShortAngle(m_from.y, m_to.y), ShortAngle(m_from.z, m_to.z));
			}
		}
		float p = m_time > 0f ? Mathf.Clamp01((m_elapsed - m_delay) / m_time) : 1f;
		Apply(p >= 1f ? 1f : Ease(m_ease, p));
		if (p >= 1f)
			Finish(true);
	}

	static float ShortAngle(float from, float to)
	{
		return from + Mathf.DeltaAngle(from, to);
	}

	void Apply(float k)
	{
		Vector3 v = m_from + (m_to - m_from) * k;
		if (m_kind == Kind.Move)
		{
			if (m_local)
				transform.localPosition = v;
			else
				transform.position = v;
			Vector3? look = m_lookTarget is Vector3 ? (Vector3)m_lookTarget
				: m_lookTarget is Transform ? ((Transform)m_lookTarget).position : null;
			if (look.HasValue && (look.Value - transform.position).sqrMagnitude > 1e-8f)
				transform.LookAt(look.Value);
		}
		else if (m_local)
			transform.localEulerAngles = v;
		else
			transform.eulerAngles = v;
	}

	// Ends the tween; when it ran to the end, its "oncomplete" method is called by name.
	void Finish(bool completed)
	{
		if (m_done)
			return;
		m_done = true;
		Destroy(this);
		if (completed && !string.IsNullOrEmpty(m_onComplete))
		{
			GameObject receiver = m_onCompleteTarget != null ? m_onCompleteTarget : gameObject;
			receiver.SendMessage(m_onComplete, m_onCompleteParams, SendMessageOptions.DontRequireReceiver);
		}
	}

	static float Ease(EaseType e, float t)
	{
		switch (e)
		{
			case EaseType.linear: return t;
			case EaseType.spring: return (Mathf.Sin(t * Mathf.PI * (0.2f + 2.5f * t * t * t)) * Mathf.Pow(1f - t, 2.2f) + t) * (1f + 1.2f * (1f - t));
			case EaseType.easeInQuad: return t * t;
			case EaseType.easeOutQuad: return 1f - (1f - t) * (1f - t);
			case EaseType.easeInOutQuad: return InOut(t, x => x * x);
			case EaseType.easeInCubic: return t * t * t;
			case EaseType.easeOutCubic: return 1f - Mathf.Pow(1f - t, 3f);
			case EaseType.easeInOutCubic: return InOut(t, x => x * x * x);
			case EaseType.easeInQuart: return Mathf.Pow(t, 4f);
			case EaseType.easeOutQuart: return 1f - Mathf.Pow(1f - t, 4f);
			case EaseType.easeInOutQuart: return InOut(t, x => Mathf.Pow(x, 4f));
			case EaseType.easeInQuint: return Mathf.Pow(t, 5f);
			case EaseType.easeOutQuint: return 1f - Mathf.Pow(1f - t, 5f);
			case EaseType.easeInOutQuint: return InOut(t, x => Mathf.Pow(x, 5f));
			case EaseType.easeInSine: return 1f - Mathf.Cos(t * Mathf.PI / 2f);
			case EaseType.easeOutSine: return Mathf.Sin(t * Mathf.PI / 2f);
			case EaseType.easeInOutSine: return -(Mathf.Cos(Mathf.PI * t) - 1f) / 2f;
			case EaseType.easeInExpo: return t <= 0f ? 0f : Mathf.Pow(2f, 10f * (t - 1f));
			case EaseType.easeOutExpo: return t >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t);
			case EaseType.easeInOutExpo: return InOut(t, x => x <= 0f ? 0f : Mathf.Pow(2f, 10f * (x - 1f)));
			case EaseType.easeInCirc: return 1f - Mathf.Sqrt(1f - t * t);
			case EaseType.easeOutCirc: return Mathf.Sqrt(1f - (t - 1f) * (t - 1f));
			case EaseType.easeInOutCirc: return InOut(t, x => 1f - Mathf.Sqrt(1f - x * x));
			case EaseType.easeInBounce: return 1f - Bounce(1f - t);
			case EaseType.easeOutBounce: return Bounce(t);
			case EaseType.easeInOutBounce: return t < 0.5f ? (1f - Bounce(1f - 2f * t)) / 2f : (1f + Bounce(2f * t - 1f)) / 2f;
			case EaseType.easeInBack: return BackIn(t);
			case EaseType.easeOutBack: return 1f - BackIn(1f - t);
			case EaseType.easeInOutBack: return InOut(t, BackIn);
			case EaseType.easeInElastic: return 1f - ElasticOut(1f - t);
			case EaseType.easeOutElastic: return ElasticOut(t);
			case EaseType.easeInOutElastic: return t < 0.5f ? (1f - ElasticOut(1f - 2f * t)) / 2f : (1f + ElasticOut(2f * t - 1f)) / 2f;
		}
		return t;
	}

	// The in-out form of an ease-in curve: the curve on the first half, its mirror on the second.
	static float InOut(float t, Func<float, float> easeIn)
	{
		return t < 0.5f ? easeIn(2f * t) / 2f : 1f - easeIn(2f - 2f * t) / 2f;
	}

	static float Bounce(float t)
	{
		const float n = 7.5625f, d = 2.75f;
		if (t < 1f / d) return n * t * t;
		if (t < 2f / d) { t -= 1.5f / d; return n * t * t + 0.75f; }
		if (t < 2.5f / d) { t -= 2.25f / d; return n * t * t + 0.9375f; }
		t -= 2.625f / d;
		return n * t * t + 0.984375f;
	}

	static float BackIn(float t)
	{
		const float s = 1.70158f;
		return t * t * ((s + 1f) * t - s);
	}

	static float ElasticOut(float t)
	{
		if (t <= 0f || t >= 1f)
			return t <= 0f ? 0f : 1f;
		return Mathf.Pow(2f, -10f * t) * Mathf.Sin((t - 0.075f) * (2f * Mathf.PI) / 0.3f) + 1f;
	}
}
