// Stand-in for UnityEngine.Joint: links its Rigidbody to connectedBody; held only (no joint forces are simulated).
namespace UnityEngine
{
	public class Joint : Component
	{
		public Rigidbody connectedBody;
		public Vector3 anchor;
		public Vector3 axis = Vector3.right;
		public Vector3 connectedAnchor;
		public float breakForce = Mathf.Infinity;
		public float breakTorque = Mathf.Infinity;

		public Joint() { }
	}
}
