// Stand-in for UnityEngine.ContactPoint: one point where two colliders touch.
namespace UnityEngine
{
	public struct ContactPoint
	{
		internal Vector3 m_Point;
		internal Vector3 m_Normal;
		internal Collider m_ThisCollider;
		internal Collider m_OtherCollider;

		public ContactPoint(Vector3 point, Vector3 normal, Collider thisCollider, Collider otherCollider)
		{
			m_Point = point;
			m_Normal = normal;
			m_ThisCollider = thisCollider;
			m_OtherCollider = otherCollider;
		}

		public Vector3 point { get { return m_Point; } }
		public Vector3 normal { get { return m_Normal; } }
		public Collider thisCollider { get { return m_ThisCollider; } }
		public Collider otherCollider { get { return m_OtherCollider; } }
	}
}
