// Stand-in for UnityEngine.BoxCollider: a box (center, size in local space) for the stand-in physics.
namespace UnityEngine
{
	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;

		public BoxCollider() { }

		public Vector3 extents
		{
			get { return size * 0.5f; }
			set { size = value * 2f; }
		}

		internal override Bounds ComputeBounds()
		{
			return BoxBounds(center, size);
		}
	}
}
