// Stand-in for UnityEngine.SphereCollider: a sphere (center, radius scaled by the largest axis of the scale).
namespace UnityEngine
{
	public class SphereCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public float radius = 0.5f;

		public SphereCollider() { }

		internal override bool IsSphere { get { return true; } }

		internal override void WorldSphere(out Vector3 c, out float r)
		{
			Vector3 s = LossyScale();
			c = transform.TransformPoint(center);
			r = radius * Mathf.Max(s.x, Mathf.Max(s.y, s.z));
		}

		internal override Bounds ComputeBounds()
		{
			Vector3 c;
			float r;
			WorldSphere(out c, out r);
			return new Bounds(c, Vector3.one * (2f * r));
		}
	}
}
