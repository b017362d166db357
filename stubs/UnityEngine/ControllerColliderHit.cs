// Stand-in for UnityEngine.ControllerColliderHit: sent with OnControllerColliderHit when CharacterController.Move is stopped.
namespace UnityEngine
{
	/// <summary>
	/// Unlike Unity's class, this one has no moveDirection or moveLength.
	/// </summary>
	public class ControllerColliderHit
	{
		internal CharacterController m_Controller;
		internal Collider m_Collider;
		internal Vector3 m_Point;
		internal Vector3 m_Normal;

		public CharacterController controller { get { return m_Controller; } }
		public Collider collider { get { return m_Collider; } }
		public Rigidbody rigidbody { get { return m_Collider != null ? m_Collider.attachedRigidbody : null; } }
		public GameObject gameObject { get { return m_Collider != null ? m_Collider.gameObject : null; } }
		public Transform transform { get { return m_Collider != null ? m_Collider.transform : null; } }
		public Vector3 point { get { return m_Point; } }
		public Vector3 normal { get { return m_Normal; } }
	}
}
