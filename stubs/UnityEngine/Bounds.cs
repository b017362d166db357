// Stand-in for UnityEngine.Bounds: an axis-aligned bounding box.
using System;

namespace UnityEngine
{
	public struct Bounds
	{
		Vector3 m_Center;
		Vector3 m_Extents;

		public Bounds(Vector3 center, Vector3 size) { m_Center = center; m_Extents = size * 0.5f; }

		public Vector3 center { get { return m_Center; } set { m_Center = value; } }
		public Vector3 size { get { return m_Extents * 2f; } set { m_Extents = value * 0.5f; } }
		public Vector3 extents { get { return m_Extents; } set { m_Extents = value; } }
		public Vector3 min { get { return m_Center - m_Extents; } set { SetMinMax(value, max); } }
		public Vector3 max { get { return m_Center + m_Extents; } set { SetMinMax(min, value); } }

		public void SetMinMax(Vector3 min, Vector3 max)
		{
			m_Extents = (max - min) * 0.5f;
			m_Center = min + m_Extents;
		}
		public void Encapsulate(Vector3 point) { SetMinMax(Vector3.Min(min, point), Vector3.Max(max, point)); }
		public void Encapsulate(Bounds bounds)
		{
			Encapsulate(bounds.center - bounds.extents);
			Encapsulate(bounds.center + bounds.extents);
		}
		public void Expand(float amount)
		{
			amount *= 0.5f;
			m_Extents += new Vector3(amount, amount, amount);
		}
		public void Expand(Vector3 amount) { m_Extents += amount * 0.5f; }

		public bool Contains(Vector3 point)
		{
			Vector3 a = min, b = max;
			return point.x >= a.x && point.x <= b.x && point.y >= a.y && point.y <= b.y && point.z >= a.z && point.z <= b.z;
		}
		public float SqrDistance(Vector3 point)
		{
			Vector3 c = ClosestPoint(point);
			return (c - point).sqrMagnitude;
		}
		public Vector3 ClosestPoint(Vector3 point)
		{
			return Vector3.Max(min, Vector3.Min(max, point));
		}

		public bool IntersectRay(Ray ray)
		{
			float d;
			return IntersectRay(ray, out d);
		}
		public bool IntersectRay(Ray ray, out float distance)
		{
			Vector3 o = ray.origin, dir = ray.direction, bMin = min, bMax = max;
			float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(dir[i]) < 1E-8f)
				{
					if (o[i] < bMin[i] || o[i] > bMax[i]) { distance = 0f; return false; }
				}
				else
				{
					float t1 = (bMin[i] - o[i]) / dir[i];
					float t2 = (bMax[i] - o[i]) / dir[i];
					if (t1 > t2) { float tt = t1; t1 = t2; t2 = tt; }
					if (t1 > tmin) tmin = t1;
					if (t2 < tmax) tmax = t2;
					if (tmin > tmax) { distance = 0f; return false; }
				}
			}
			if (tmax < 0f) { distance = 0f; return false; }
			distance = tmin >= 0f ? tmin : 0f;
			return true;
		}

		public static bool operator ==(Bounds lhs, Bounds rhs) { return lhs.center == rhs.center && lhs.extents == rhs.extents; }
		public static bool operator !=(Bounds lhs, Bounds rhs) { return !(lhs == rhs); }

		public override bool Equals(object other)
		{
			if (!(other is Bounds)) return false;
			Bounds b = (Bounds)other;
			return center.Equals(b.center) && extents.Equals(b.extents);
		}
		public override int GetHashCode() { return center.GetHashCode() ^ extents.GetHashCode() << 2; }
		public override string ToString() { return string.Format("Center: {0}, Extents: {1}", m_Center, m_Extents); }
	}
}
