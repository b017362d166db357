// Stand-in for UnityEngine.CharacterController: an upright capsule moved by Move/SimpleMove, stopped by solid colliders on the way.
using System.Collections.Generic;

namespace UnityEngine
{
	public class CharacterController : Collider
	{
		public Vector3 center = Vector3.zero;
		public float radius = 0.5f;
		public float height = 2f;
		public float slopeLimit = 45f;
		public float stepOffset = 0.3f;
		public float skinWidth = 0.08f;
		public float minMoveDistance;
		public bool detectCollisions = true;

		CollisionFlags m_Flags;
		Vector3 m_Velocity;
		float m_FallSpeed;

		public CharacterController() { }

		public CollisionFlags collisionFlags { get { return m_Flags; } }
		public bool isGrounded { get { return (m_Flags & CollisionFlags.Below) != 0; } }
		public Vector3 velocity { get { return m_Velocity; } }

		internal override Bounds ComputeBounds()
		{
			Vector3 s = LossyScale();
			float r = radius * Mathf.Max(s.x, s.z);
			float h = Mathf.Max(height * s.y, 2f * r);
			Vector3 c = transform.position + new Vector3(center.x * s.x, center.y * s.y, center.z * s.z);
			return new Bounds(c, new Vector3(2f * r, h, 2f * r));
		}

		/// <summary>Moves by motion (world space), axis by axis, stopping at the faces of solid colliders;
		/// sets collisionFlags and sends OnControllerColliderHit for each collider that stopped it.</summary>
		public CollisionFlags Move(Vector3 motion)
		{
			if (!IsLive)
			{
				m_Flags = CollisionFlags.None;
				return m_Flags;
			}
			Vector3 start = transform.position;
			List<Physics.SweepHit> hits = new List<Physics.SweepHit>();
			List<Collider> movers = new List<Collider>();
			movers.Add(this);
			Vector3 moved = Physics.Sweep(movers, transform, motion, hits, detectCollisions);
			CollisionFlags flags = CollisionFlags.None;
			for (int i = 0; i < hits.Count; i++)
				flags |= hits[i].flags;
			m_Flags = flags;
			float dt = Time.deltaTime;
			m_Velocity = dt > 0f ? (transform.position - start) / dt : Vector3.zero;
			for (int i = 0; i < hits.Count; i++)
			{
				ControllerColliderHit hit = new ControllerColliderHit();
				hit.m_Controller = this;
				hit.m_Collider = hits[i].collider;
				hit.m_Point = hits[i].point;
				hit.m_Normal = hits[i].normal;
				if (this == null || gameObject == null)
					break;
				gameObject.SendMessage("OnControllerColliderHit", hit, SendMessageOptions.DontRequireReceiver);
			}
			return flags;
		}

		/// <summary>Moves at speed (units per second) along the ground; y of speed is ignored and gravity pulls
		/// down. Returns whether it stands on something.</summary>
		public bool SimpleMove(Vector3 speed)
		{
			float dt = Time.deltaTime;
			if (isGrounded)
				m_FallSpeed = 0f;
			m_FallSpeed += Physics.gravity.y * dt;
			Vector3 motion = new Vector3(speed.x * dt, m_FallSpeed * dt, speed.z * dt);
			Move(motion);
			if (isGrounded)
				m_FallSpeed = 0f;
			return isGrounded;
		}
	}
}
