// Stand-in for UnityEngine.Collision: sent with OnCollisionEnter/Stay/Exit; describes the other collider.
using System.Collections;

namespace UnityEngine
{
	public class Collision : IEnumerable
	{
		internal Collider m_Collider;
		internal ContactPoint[] m_Contacts;
		internal Vector3 m_RelativeVelocity;

		public Collision() { m_Contacts = new ContactPoint[0]; }

		internal Collision(Collider other, ContactPoint[] contacts, Vector3 relativeVelocity)
		{
			m_Collider = other;
			m_Contacts = contacts;
			m_RelativeVelocity = relativeVelocity;
		}

		public Collider collider { get { return m_Collider; } }
		public Rigidbody rigidbody { get { return m_Collider != null ? m_Collider.attachedRigidbody : null; } }
		/// <summary>
		/// The collider's own GameObject here; Unity returns the hit Rigidbody's GameObject when
		/// there is one.
		/// </summary>
		public GameObject gameObject { get { return m_Collider != null ? m_Collider.gameObject : null; } }
		public Transform transform { get { return m_Collider != null ? m_Collider.transform : null; } }
		public ContactPoint[] contacts { get { return m_Contacts; } }
		public Vector3 relativeVelocity { get { return m_RelativeVelocity; } }

		public IEnumerator GetEnumerator()
		{
			return m_Contacts.GetEnumerator();
		}
	}
}
