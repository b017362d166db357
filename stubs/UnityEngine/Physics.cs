// Stand-in for UnityEngine.Physics: queries (rays, sphere/capsule sweeps, overlaps) against collider bounds, and the
// physics step run from EngineHost.Substeps: Rigidbody motion, then OnTrigger*/OnCollision* messages for pairs of
// colliders whose shapes start, keep or stop overlapping.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public class Physics
	{
		public const int IgnoreRaycastLayer = 4;
		public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
		public const int AllLayers = -1;
		const float Skin = 1e-4f;
		// The project's layer collision matrix: layer 10, where the screens' controls stand for the UI camera,
		// collides with no other layer, so a click box never stops a role in the world (rays still find it).
		const int UILayer = 10;

		public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);
		public static float minPenetrationForPenalty = 0.01f;
		public static float bounceThreshold = 2f;
		public static float sleepVelocity = 0.15f;
		public static float sleepAngularVelocity = 0.14f;
		public static float maxAngularVelocity = 7f;
		public static int solverIterationCount = 6;

		static readonly List<Collider> s_Colliders = new List<Collider>();
		static readonly List<Rigidbody> s_Bodies = new List<Rigidbody>();
		static readonly HashSet<Pair> s_Ignored = new HashSet<Pair>(new PairComparer());
		static readonly Dictionary<Pair, bool> s_Touching = new Dictionary<Pair, bool>(new PairComparer());
		static readonly int[] s_LayerIgnore = new int[32];

		static Physics()
		{
			EngineHost.Substeps += Step;
			EngineHost.Resetting += Clear;
			Clear();
		}

		static void Clear()
		{
			s_Colliders.Clear();
			s_Bodies.Clear();
			s_Ignored.Clear();
			s_Touching.Clear();
			Array.Clear(s_LayerIgnore, 0, s_LayerIgnore.Length);
			for (int i = 0; i < 32; i++)
				if (i != UILayer)
					IgnoreLayerCollision(UILayer, i, true);
			gravity = new Vector3(0f, -9.81f, 0f);
		}

		internal static void Register(Collider c) { s_Colliders.Add(c); }
		internal static void Register(Rigidbody b) { s_Bodies.Add(b); }

		// ---------------------------------------------------------------- ignore rules

		public static void IgnoreCollision(Collider collider1, Collider collider2)
		{
			IgnoreCollision(collider1, collider2, true);
		}

		public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore)
		{
			if ((object)collider1 == null || (object)collider2 == null)
				return;
			Pair p = new Pair(collider1, collider2);
			if (ignore)
				s_Ignored.Add(p);
			else
				s_Ignored.Remove(p);
		}

		public static void IgnoreLayerCollision(int layer1, int layer2)
		{
			IgnoreLayerCollision(layer1, layer2, true);
		}

		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore)
		{
			if (layer1 < 0 || layer1 > 31 || layer2 < 0 || layer2 > 31)
				return;
			if (ignore)
			{
				s_LayerIgnore[layer1] |= 1 << layer2;
				s_LayerIgnore[layer2] |= 1 << layer1;
			}
			else
			{
				s_LayerIgnore[layer1] &= ~(1 << layer2);
				s_LayerIgnore[layer2] &= ~(1 << layer1);
			}
		}

		public static bool GetIgnoreLayerCollision(int layer1, int layer2)
		{
			if (layer1 < 0 || layer1 > 31 || layer2 < 0 || layer2 > 31)
				return false;
			return (s_LayerIgnore[layer1] & (1 << layer2)) != 0;
		}

		static bool Ignores(Collider a, Collider b)
		{
			if (s_Ignored.Contains(new Pair(a, b)))
				return true;
			return GetIgnoreLayerCollision(a.gameObject.layer, b.gameObject.layer);
		}

		// ---------------------------------------------------------------- rays

		public static bool Raycast(Vector3 origin, Vector3 direction)
		{
			RaycastHit hit;
			return Raycast(origin, direction, out hit, Mathf.Infinity, DefaultRaycastLayers);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, float distance)
		{
			RaycastHit hit;
			return Raycast(origin, direction, out hit, distance, DefaultRaycastLayers);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, float distance, int layerMask)
		{
			RaycastHit hit;
			return Raycast(origin, direction, out hit, distance, layerMask);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo)
		{
			return Raycast(origin, direction, out hitInfo, Mathf.Infinity, DefaultRaycastLayers);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance)
		{
			return Raycast(origin, direction, out hitInfo, distance, DefaultRaycastLayers);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask)
		{
			return Closest(origin, direction, 0f, Vector3.zero, distance, layerMask, out hitInfo);
		}

		public static bool Raycast(Ray ray)
		{
			RaycastHit hit;
			return Raycast(ray.origin, ray.direction, out hit, Mathf.Infinity, DefaultRaycastLayers);
		}

		public static bool Raycast(Ray ray, float distance)
		{
			RaycastHit hit;
			return Raycast(ray.origin, ray.direction, out hit, distance, DefaultRaycastLayers);
		}

		public static bool Raycast(Ray ray, float distance, int layerMask)
		{
			RaycastHit hit;
			return Raycast(ray.origin, ray.direction, out hit, distance, layerMask);
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo)
		{
			return Raycast(ray.origin, ray.direction, out hitInfo, Mathf.Infinity, DefaultRaycastLayers);
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
		{
			return Raycast(ray.origin, ray.direction, out hitInfo, distance, DefaultRaycastLayers);
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
		{
			return Raycast(ray.origin, ray.direction, out hitInfo, distance, layerMask);
		}

		public static RaycastHit[] RaycastAll(Ray ray)
		{
			return RaycastAll(ray.origin, ray.direction, Mathf.Infinity, DefaultRaycastLayers);
		}

		public static RaycastHit[] RaycastAll(Ray ray, float distance)
		{
			return RaycastAll(ray.origin, ray.direction, distance, DefaultRaycastLayers);
		}

		public static RaycastHit[] RaycastAll(Ray ray, float distance, int layerMask)
		{
			return RaycastAll(ray.origin, ray.direction, distance, layerMask);
		}

		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction)
		{
			return RaycastAll(origin, direction, Mathf.Infinity, DefaultRaycastLayers);
		}

		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float distance)
		{
			return RaycastAll(origin, direction, distance, DefaultRaycastLayers);
		}

		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float distance, int layerMask)
		{
			return All(origin, direction, 0f, Vector3.zero, distance, layerMask);
		}

		public static bool Linecast(Vector3 start, Vector3 end)
		{
			RaycastHit hit;
			return Linecast(start, end, out hit, DefaultRaycastLayers);
		}

		public static bool Linecast(Vector3 start, Vector3 end, int layerMask)
		{
			RaycastHit hit;
			return Linecast(start, end, out hit, layerMask);
		}

		public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo)
		{
			return Linecast(start, end, out hitInfo, DefaultRaycastLayers);
		}

		public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask)
		{
			Vector3 d = end - start;
			return Raycast(start, d, out hitInfo, d.magnitude, layerMask);
		}

		// ---------------------------------------------------------------- sphere and capsule sweeps

		public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo)
		{
			return SphereCast(origin, radius, direction, out hitInfo, Mathf.Infinity, DefaultRaycastLayers);
		}

		public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float distance)
		{
			return SphereCast(origin, radius, direction, out hitInfo, distance, DefaultRaycastLayers);
		}

		public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask)
		{
			return Closest(origin, direction, radius, Vector3.zero, distance, layerMask, out hitInfo);
		}

		public static bool SphereCast(Ray ray, float radius)
		{
			RaycastHit hit;
			return SphereCast(ray.origin, radius, ray.direction, out hit, Mathf.Infinity, DefaultRaycastLayers);
		}

		public static bool SphereCast(Ray ray, float radius, float distance)
		{
			RaycastHit hit;
			return SphereCast(ray.origin, radius, ray.direction, out hit, distance, DefaultRaycastLayers);
		}

		public static bool SphereCast(Ray ray, float radius, float distance, int layerMask)
		{
			RaycastHit hit;
			return SphereCast(ray.origin, radius, ray.direction, out hit, distance, layerMask);
		}

		public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo)
		{
			return SphereCast(ray.origin, radius, ray.direction, out hitInfo, Mathf.Infinity, DefaultRaycastLayers);
		}

		public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo, float distance)
		{
			return SphereCast(ray.origin, radius, ray.direction, out hitInfo, distance, DefaultRaycastLayers);
		}

		public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo, float distance, int layerMask)
		{
			return SphereCast(ray.origin, radius, ray.direction, out hitInfo, distance, layerMask);
		}

		public static RaycastHit[] SphereCastAll(Ray ray, float radius)
		{
			return SphereCastAll(ray.origin, radius, ray.direction, Mathf.Infinity, DefaultRaycastLayers);
		}

		public static RaycastHit[] SphereCastAll(Ray ray, float radius, float distance)
		{
			return SphereCastAll(ray.origin, radius, ray.direction, distance, DefaultRaycastLayers);
		}

		public static RaycastHit[] SphereCastAll(Ray ray, float radius, float distance, int layerMask)
		{
			return SphereCastAll(ray.origin, radius, ray.direction, distance, layerMask);
		}

		public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction)
		{
			return SphereCastAll(origin, radius, direction, Mathf.Infinity, DefaultRaycastLayers);
		}

		public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float distance)
		{
			return SphereCastAll(origin, radius, direction, distance, DefaultRaycastLayers);
		}

		public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float distance, int layerMask)
		{
			return All(origin, direction, radius, Vector3.zero, distance, layerMask);
		}

		public static bool CapsuleCast(Vector3 point1, Vector3 point2, float radius, Vector3 direction)
		{
			RaycastHit hit;
			return CapsuleCast(point1, point2, radius, direction, out hit, Mathf.Infinity, DefaultRaycastLayers);
		}

		public static bool CapsuleCast(Vector3 point1, Vector3 point2, float radius, Vector3 direction, float distance)
		{
			RaycastHit hit;
			return CapsuleCast(point1, point2, radius, direction, out hit, distance, DefaultRaycastLayers);
		}

		public static bool CapsuleCast(Vector3 point1, Vector3 point2, float radius, Vector3 direction, float distance, int layerMask)
		{
			RaycastHit hit;
			return CapsuleCast(point1, point2, radius, direction, out hit, distance, layerMask);
		}

		public static bool CapsuleCast(Vector3 point1, Vector3 point2, float radius, Vector3 direction, out RaycastHit hitInfo)
		{
			return CapsuleCast(point1, point2, radius, direction, out hitInfo, Mathf.Infinity, DefaultRaycastLayers);
		}

		public static bool CapsuleCast(Vector3 point1, Vector3 point2, float radius, Vector3 direction, out RaycastHit hitInfo, float distance)
		{
			return CapsuleCast(point1, point2, radius, direction, out hitInfo, distance, DefaultRaycastLayers);
		}

		public static bool CapsuleCast(Vector3 point1, Vector3 point2, float radius, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask)
		{
			Vector3 mid = (point1 + point2) * 0.5f;
			// The capsule is swept as a box: its midpoint is widened by half the segment and by
			// the radius along each axis. This gives square ends and edges, and a sphere collider
			// is met as its bounds, where Unity sweeps a rounded capsule against the real shapes.
			return Closest(mid, direction, radius, Abs(point2 - point1) * 0.5f, distance, layerMask, out hitInfo);
		}

		public static RaycastHit[] CapsuleCastAll(Vector3 point1, Vector3 point2, float radius, Vector3 direction)
		{
			return CapsuleCastAll(point1, point2, radius, direction, Mathf.Infinity, DefaultRaycastLayers);
		}

		public static RaycastHit[] CapsuleCastAll(Vector3 point1, Vector3 point2, float radius, Vector3 direction, float distance)
		{
			return CapsuleCastAll(point1, point2, radius, direction, distance, DefaultRaycastLayers);
		}

		public static RaycastHit[] CapsuleCastAll(Vector3 point1, Vector3 point2, float radius, Vector3 direction, float distance, int layerMask)
		{
			Vector3 mid = (point1 + point2) * 0.5f;
			return All(mid, direction, radius, Abs(point2 - point1) * 0.5f, distance, layerMask);
		}

		// ---------------------------------------------------------------- overlaps

		public static Collider[] OverlapSphere(Vector3 position, float radius)
		{
			return OverlapSphere(position, radius, AllLayers);
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
		{
			List<Collider> result = new List<Collider>();
			foreach (Collider c in LiveColliders())
			{
				if (!InMask(c, layerMask))
					continue;
				if (SphereTouches(c, position, radius))
					result.Add(c);
			}
			return result.ToArray();
		}

		public static bool CheckSphere(Vector3 position, float radius)
		{
			return CheckSphere(position, radius, DefaultRaycastLayers);
		}

		public static bool CheckSphere(Vector3 position, float radius, int layerMask)
		{
			foreach (Collider c in LiveColliders())
				if (InMask(c, layerMask) && SphereTouches(c, position, radius))
					return true;
			return false;
		}

		public static bool CheckCapsule(Vector3 start, Vector3 end, float radius)
		{
			return CheckCapsule(start, end, radius, DefaultRaycastLayers);
		}

		public static bool CheckCapsule(Vector3 start, Vector3 end, float radius, int layerMask)
		{
			// The capsule is tested as the axis-aligned box that encloses it, and every collider
			// as its bounds. A point beside its rounded ends or beside a slanted capsule therefore
			// still counts, where Unity tests the capsule against the actual shapes.
			Bounds capsule = new Bounds((start + end) * 0.5f, Abs(end - start) + Vector3.one * (2f * radius));
			foreach (Collider c in LiveColliders())
				if (InMask(c, layerMask) && Overlap(c.bounds, capsule, 0f))
					return true;
			return false;
		}

		// ---------------------------------------------------------------- query core

		static Vector3 Abs(Vector3 v)
		{
			return new Vector3(Mathf.Abs(v.x), Mathf.Abs(v.y), Mathf.Abs(v.z));
		}

		static bool InMask(Collider c, int layerMask)
		{
			int layer = c.gameObject.layer;
			return (layerMask & (1 << layer)) != 0;
		}

		static List<Collider> LiveColliders()
		{
			List<Collider> live = new List<Collider>();
			for (int i = s_Colliders.Count - 1; i >= 0; i--)
			{
				Collider c = s_Colliders[i];
				if (c == null)
				{
					s_Colliders.RemoveAt(i);
					continue;
				}
				if (c.IsLive)
					live.Add(c);
			}
			live.Reverse();
			return live;
		}

		static bool SphereTouches(Collider c, Vector3 position, float radius)
		{
			if (c.IsSphere)
			{
				Vector3 sc;
				float sr;
				c.WorldSphere(out sc, out sr);
				return (sc - position).sqrMagnitude <= (sr + radius) * (sr + radius);
			}
			return c.bounds.SqrDistance(position) <= radius * radius;
		}

		static bool Closest(Vector3 origin, Vector3 direction, float radius, Vector3 halfExtents, float distance, int layerMask, out RaycastHit hitInfo)
		{
			hitInfo = new RaycastHit();
			bool found = false;
			float best = float.MaxValue;
			foreach (Collider c in LiveColliders())
			{
				if (!InMask(c, layerMask))
					continue;
				RaycastHit hit;
				if (CastAgainst(c, origin, direction, radius, halfExtents, distance, out hit) && hit.distance < best)
				{
					best = hit.distance;
					hitInfo = hit;
					found = true;
				}
			}
			return found;
		}

		static RaycastHit[] All(Vector3 origin, Vector3 direction, float radius, Vector3 halfExtents, float distance, int layerMask)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			foreach (Collider c in LiveColliders())
			{
				if (!InMask(c, layerMask))
					continue;
				RaycastHit hit;
				if (CastAgainst(c, origin, direction, radius, halfExtents, distance, out hit))
					hits.Add(hit);
			}
			// Hits come back sorted nearest first in this stub. Unity leaves the order of
			// RaycastAll, SphereCastAll and CapsuleCastAll results undefined.
			hits.Sort((a, b) => a.distance.CompareTo(b.distance));
			return hits.ToArray();
		}

		/// <summary>Casts a ray (radius 0), a sphere (radius) or a box-capped capsule (radius plus halfExtents
		/// around the center line) along direction against one collider. A ray that starts inside a collider
		/// does not hit it, nor does a sweep that starts overlapping it (as the Unity 4/5 docs say of
		/// SphereCast and CapsuleCast). Rays hit triggers; sweeps, as Unity 4's, pass through them.</summary>
		internal static bool CastAgainst(Collider c, Vector3 origin, Vector3 direction, float radius, Vector3 halfExtents, float distance, out RaycastHit hit)
		{
			hit = new RaycastHit();
			float len = direction.magnitude;
			if (len < 1e-8f || distance < 0f)
				return false;
			Vector3 dir = direction / len;
			bool sweep = radius > 0f || halfExtents != Vector3.zero;
			if (sweep && c.isTrigger)
				return false;
			float t;
			Vector3 normal;
			if (c.IsSphere && halfExtents == Vector3.zero)
			{
				Vector3 sc;
				float sr;
				c.WorldSphere(out sc, out sr);
				float r = sr + radius;
				Vector3 m = origin - sc;
				float b = Vector3.Dot(m, dir);
				float cc = Vector3.Dot(m, m) - r * r;
				if (cc <= 0f)
					return false;
				else
				{
					if (b > 0f)
						return false;
					float disc = b * b - cc;
					if (disc < 0f)
						return false;
					t = -b - Mathf.Sqrt(disc);
				}
				if (t > distance)
					return false;
				Vector3 at = origin + dir * t;
				normal = t == 0f ? -dir : (at - sc).normalized;
				hit.m_Point = t == 0f ? origin : sc + normal * sr;
			}
			else
			{
				// Every collider except a sphere met by a ray or a sphere sweep is tested as its
				// world-space axis-aligned bounds. A rotated box, a capsule or a mesh is therefore
				// hit at its enclosing box, not at its surface as in Unity. The sweep widens that
				// box by the radius along each axis, giving square corners where a true sphere
				// sweep rounds them.
				Bounds box = c.bounds;
				box.extents = box.extents + halfExtents + Vector3.one * radius;
				if (Inside(box, origin))
					return false;
				else if (!Slab(box, origin, dir, out t, out normal) || t > distance)
					return false;
				Vector3 at = origin + dir * t;
				hit.m_Point = t == 0f && sweep ? origin : c.bounds.ClosestPoint(at);
			}
			hit.m_Normal = normal;
			hit.m_Distance = t;
			hit.m_Collider = c;
			return true;
		}

		/// <summary>Ray against box (slab test) from outside: entry distance and the normal of the face entered.</summary>
		static bool Slab(Bounds box, Vector3 origin, Vector3 dir, out float tEnter, out Vector3 normal)
		{
			tEnter = 0f;
			normal = Vector3.zero;
			float tmin = float.NegativeInfinity;
			float tmax = float.PositiveInfinity;
			int axis = -1;
			Vector3 bmin = box.min;
			Vector3 bmax = box.max;
			for (int i = 0; i < 3; i++)
			{
				float o = origin[i];
				float d = dir[i];
				if (Mathf.Abs(d) < 1e-8f)
				{
					if (o < bmin[i] || o > bmax[i])
						return false;
					continue;
				}
				float t1 = (bmin[i] - o) / d;
				float t2 = (bmax[i] - o) / d;
				if (t1 > t2)
				{
					float tmp = t1;
					t1 = t2;
					t2 = tmp;
				}
				if (t1 > tmin)
				{
					tmin = t1;
					axis = i;
				}
				if (t2 < tmax)
					tmax = t2;
				if (tmin > tmax)
					return false;
			}
			if (axis < 0 || tmax < 0f || tmin < 0f)
				return false;
			tEnter = tmin;
			Vector3 n = Vector3.zero;
			n[axis] = dir[axis] > 0f ? -1f : 1f;
			normal = n;
			return true;
		}

		static bool Inside(Bounds box, Vector3 p)
		{
			Vector3 bmin = box.min, bmax = box.max;
			for (int i = 0; i < 3; i++)
				if (p[i] <= bmin[i] + Skin || p[i] >= bmax[i] - Skin)
					return false;
			return true;
		}

		static bool Overlap(Bounds a, Bounds b, float skin)
		{
			Vector3 amin = a.min, amax = a.max, bmin = b.min, bmax = b.max;
			for (int i = 0; i < 3; i++)
				if (amin[i] >= bmax[i] - skin || bmin[i] >= amax[i] - skin)
					return false;
			return true;
		}

		static bool Overlap(Collider a, Collider b)
		{
			if (a.IsSphere && b.IsSphere)
			{
				Vector3 ca, cb;
				float ra, rb;
				a.WorldSphere(out ca, out ra);
				b.WorldSphere(out cb, out rb);
				return (ca - cb).sqrMagnitude < (ra + rb) * (ra + rb);
			}
			if (a.IsSphere || b.IsSphere)
			{
				Collider s = a.IsSphere ? a : b;
				Collider o = a.IsSphere ? b : a;
				Vector3 sc;
				float sr;
				s.WorldSphere(out sc, out sr);
				return o.bounds.SqrDistance(sc) < sr * sr;
			}
			// Two non-sphere colliders overlap by their world bounds, and a sphere meets any other
			// shape by distance to that shape's bounds. Contacts and trigger messages can
			// therefore begin for rotated or non-box shapes whose real surfaces do not yet touch,
			// unlike Unity, which tests the shapes themselves.
			return Overlap(a.bounds, b.bounds, 0f);
		}

		// ---------------------------------------------------------------- moving through solids

		internal struct SweepHit
		{
			public Collider collider;
			public Vector3 point;
			public Vector3 normal;
			public CollisionFlags flags;
		}

		static bool IsUnder(Transform t, Transform root)
		{
			while (t != null)
			{
				if (t == root)
					return true;
				t = t.parent;
			}
			return false;
		}

		/// <summary>Moves root by motion one axis at a time (x, z, then y), stopping each axis at the face of
		/// the first solid collider that the movers' joint bounds would run into. Colliders in root's own
		/// hierarchy, triggers and ignored pairs do not stop it. Returns the motion made.</summary>
		internal static Vector3 Sweep(List<Collider> movers, Transform root, Vector3 motion, List<SweepHit> hits, bool collide)
		{
			if (movers.Count == 0 || !collide)
			{
				root.position = root.position + motion;
				return motion;
			}
			Bounds box = movers[0].bounds;
			for (int i = 1; i < movers.Count; i++)
				box.Encapsulate(movers[i].bounds);
			List<Collider> solids = new List<Collider>();
			foreach (Collider c in LiveColliders())
			{
				if (c.isTrigger || movers.Contains(c) || IsUnder(c.transform, root))
					continue;
				bool ignored = false;
				for (int i = 0; i < movers.Count && !ignored; i++)
					ignored = Ignores(movers[i], c);
				if (!ignored)
					solids.Add(c);
			}
			Vector3 done = Vector3.zero;
			int[] order = { 0, 2, 1 };
			foreach (int axis in order)
			{
				float d = motion[axis];
				if (Mathf.Abs(d) < 1e-7f)
					continue;
				Collider stopper = null;
				Bounds stopBox = new Bounds();
				Vector3 bmin = box.min, bmax = box.max;
				foreach (Collider c in solids)
				{
					Bounds cb = c.bounds;
					Vector3 cmin = cb.min, cmax = cb.max;
					bool side = true;
					for (int k = 0; k < 3 && side; k++)
						if (k != axis && (bmin[k] >= cmax[k] - Skin || cmin[k] >= bmax[k] - Skin))
							side = false;
					if (!side)
						continue;
					if (d > 0f && bmax[axis] <= cmin[axis] + Skin && bmax[axis] + d > cmin[axis])
					{
						float allowed = Mathf.Max(0f, cmin[axis] - bmax[axis]);
						if (allowed < d)
						{
							d = allowed;
							stopper = c;
							stopBox = cb;
						}
					}
					else if (d < 0f && bmin[axis] >= cmax[axis] - Skin && bmin[axis] + d < cmax[axis])
					{
						float allowed = Mathf.Min(0f, cmax[axis] - bmin[axis]);
						if (allowed > d)
						{
							d = allowed;
							stopper = c;
							stopBox = cb;
						}
					}
				}
				Vector3 step = Vector3.zero;
				step[axis] = d;
				box.center = box.center + step;
				done += step;
				if (stopper != null && hits != null)
				{
					SweepHit h = new SweepHit();
					h.collider = stopper;
					Vector3 n = Vector3.zero;
					n[axis] = motion[axis] > 0f ? -1f : 1f;
					h.normal = n;
					h.point = stopBox.ClosestPoint(box.center);
					if (axis == 1)
						h.flags = motion[axis] < 0f ? CollisionFlags.Below : CollisionFlags.Above;
					else
						h.flags = CollisionFlags.Sides;
					hits.Add(h);
				}
			}
			root.position = root.position + done;
			return done;
		}

		internal static void SweepBody(Rigidbody body, Vector3 motion, out Vector3 moved)
		{
			List<Collider> movers = new List<Collider>();
			Transform root = body.transform;
			foreach (Collider c in LiveColliders())
				if (!c.isTrigger && IsUnder(c.transform, root) && c.attachedRigidbody == body)
					movers.Add(c);
			moved = Sweep(movers, root, motion, null, body.detectCollisions);
		}

		// ---------------------------------------------------------------- the physics step

		static void Step(float dt)
		{
			for (int i = s_Bodies.Count - 1; i >= 0; i--)
				if (s_Bodies[i] == null)
					s_Bodies.RemoveAt(i);
			foreach (Rigidbody body in s_Bodies.ToArray())
				if (body != null && body.IsLive)
					body.Step(dt);
			Contacts();
		}

		static void Contacts()
		{
			List<Collider> live = LiveColliders();
			Dictionary<Pair, bool> now = new Dictionary<Pair, bool>(new PairComparer());
			List<Pair> entered = new List<Pair>();
			List<Pair> stayed = new List<Pair>();
			for (int i = 0; i < live.Count; i++)
			{
				Collider a = live[i];
				Rigidbody ra = a.attachedRigidbody;
				for (int j = i + 1; j < live.Count; j++)
				{
					Collider b = live[j];
					if (a.gameObject == b.gameObject)
						continue;
					Rigidbody rb = b.attachedRigidbody;
					if (ra != null && ra == rb)
						continue;
					bool trigger = a.isTrigger || b.isTrigger;
					// A pair with a trigger is kept even when neither collider has a Rigidbody.
					// Unity sends no trigger messages between two colliders that both lack one.
					if (!trigger && ra == null && rb == null)
						continue;
					if (Ignores(a, b) || !Overlap(a, b))
						continue;
					Pair p = new Pair(a, b);
					now[p] = trigger;
					if (s_Touching.ContainsKey(p))
						stayed.Add(p);
					else
						entered.Add(p);
				}
			}
			List<KeyValuePair<Pair, bool>> exited = new List<KeyValuePair<Pair, bool>>();
			foreach (KeyValuePair<Pair, bool> kv in s_Touching)
			{
				if (now.ContainsKey(kv.Key))
					continue;
				// A collider that was destroyed, switched off or deactivated leaves without a message.
				if (kv.Key.a.IsLive && kv.Key.b.IsLive)
					exited.Add(kv);
			}
			s_Touching.Clear();
			foreach (KeyValuePair<Pair, bool> kv in now)
				s_Touching[kv.Key] = kv.Value;

			foreach (Pair p in entered)
				Send(p, now[p], "Enter");
			foreach (Pair p in stayed)
				Send(p, now[p], "Stay");
			foreach (KeyValuePair<Pair, bool> kv in exited)
				Send(kv.Key, kv.Value, "Exit");
		}

		static void Send(Pair p, bool trigger, string phase)
		{
			if (trigger)
			{
				Tell(p.a, "OnTrigger" + phase, p.b);
				Tell(p.b, "OnTrigger" + phase, p.a);
			}
			else
			{
				Tell(p.a, "OnCollision" + phase, MakeCollision(p.a, p.b));
				Tell(p.b, "OnCollision" + phase, MakeCollision(p.b, p.a));
			}
		}

		static Collision MakeCollision(Collider self, Collider other)
		{
			Bounds sb = self.bounds;
			Bounds ob = other.bounds;
			Vector3 point = ob.ClosestPoint(sb.center);
			Vector3 normal = sb.center - point;
			normal = normal.sqrMagnitude > 1e-10f ? normal.normalized : Vector3.up;
			Rigidbody rs = self.attachedRigidbody;
			Rigidbody ro = other.attachedRigidbody;
			Vector3 rel = (ro != null ? ro.velocity : Vector3.zero) - (rs != null ? rs.velocity : Vector3.zero);
			// Only one contact is built: the point on the other collider's bounds nearest this
			// collider's center, with the normal from that point toward the center (up when they
			// coincide). Unity reports contacts from the surfaces that actually touch.
			return new Collision(other, new ContactPoint[] { new ContactPoint(point, normal, self, other) }, rel);
		}

		/// <summary>Sends to the collider's object, and to its Rigidbody's object when that is another one.</summary>
		static void Tell(Collider self, string message, object arg)
		{
			if (self == null)
				return;
			GameObject go = self.gameObject;
			if (go == null)
				return;
			go.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
			Rigidbody body = self.attachedRigidbody;
			if (body != null && body.gameObject != go)
				body.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
		}

		struct Pair
		{
			public readonly Collider a;
			public readonly Collider b;

			public Pair(Collider x, Collider y)
			{
				if (RuntimeHelpers.GetHashCode(x) <= RuntimeHelpers.GetHashCode(y))
				{
					a = x;
					b = y;
				}
				else
				{
					a = y;
					b = x;
				}
			}
		}

		class PairComparer : IEqualityComparer<Pair>
		{
			public bool Equals(Pair x, Pair y)
			{
				return ReferenceEquals(x.a, y.a) && ReferenceEquals(x.b, y.b)
					|| ReferenceEquals(x.a, y.b) && ReferenceEquals(x.b, y.a);
			}

			public int GetHashCode(Pair p)
			{
				return RuntimeHelpers.GetHashCode(p.a) ^ RuntimeHelpers.GetHashCode(p.b);
			}
		}
	}
}
