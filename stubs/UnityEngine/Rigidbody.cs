// Stand-in for UnityEngine.Rigidbody: holds velocity and the forces it is given; the physics step moves it.
namespace UnityEngine
{
	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public Vector3 angularVelocity;
		public float mass = 1f;
		public float drag;
		public float angularDrag = 0.05f;
		public bool useGravity = true;
		public bool isKinematic;
		public bool freezeRotation;
		public bool detectCollisions = true;
		public float maxAngularVelocity = 7f;
		public float sleepVelocity = 0.14f;
		public float sleepAngularVelocity = 0.14f;
		public RigidbodyConstraints constraints;
		public CollisionDetectionMode collisionDetectionMode;
		public Vector3 centerOfMass;

		// Forces (per second, already divided by mass) and velocity changes gathered until the next physics step.
		internal Vector3 m_Acceleration;
		internal Vector3 m_AngularAcceleration;
		bool m_Sleeping;

		public Rigidbody()
		{
			Physics.Register(this);
		}

		public Vector3 position
		{
			get { return transform.position; }
			set { transform.position = value; }
		}

		public Quaternion rotation
		{
			get { return transform.rotation; }
			set { transform.rotation = value; }
		}

		public Vector3 worldCenterOfMass
		{
			get { return transform.TransformPoint(centerOfMass); }
		}

		public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }
		public void AddForce(float x, float y, float z) { AddForce(new Vector3(x, y, z), ForceMode.Force); }
		public void AddForce(float x, float y, float z, ForceMode mode) { AddForce(new Vector3(x, y, z), mode); }

		public void AddForce(Vector3 force, ForceMode mode)
		{
			m_Sleeping = false;
			float m = mass > 0f ? mass : 1f;
			switch (mode)
			{
				case ForceMode.Force: m_Acceleration += force / m; break;
				case ForceMode.Acceleration: m_Acceleration += force; break;
				case ForceMode.Impulse: velocity += force / m; break;
				case ForceMode.VelocityChange: velocity += force; break;
			}
		}

		public void AddRelativeForce(Vector3 force) { AddForce(transform.TransformDirection(force), ForceMode.Force); }
		public void AddRelativeForce(Vector3 force, ForceMode mode) { AddForce(transform.TransformDirection(force), mode); }

		public void AddTorque(Vector3 torque) { AddTorque(torque, ForceMode.Force); }

		public void AddTorque(Vector3 torque, ForceMode mode)
		{
			m_Sleeping = false;
			float m = mass > 0f ? mass : 1f;
			switch (mode)
			{
				// Torque is divided by mass here, where Unity uses the body's inertia tensor.
				case ForceMode.Force: m_AngularAcceleration += torque / m; break;
				case ForceMode.Acceleration: m_AngularAcceleration += torque; break;
				case ForceMode.Impulse: angularVelocity += torque / m; break;
				case ForceMode.VelocityChange: angularVelocity += torque; break;
			}
		}

		/// <summary>Pushes away from the explosion, the force falling off linearly to 0 at radius.</summary>
		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius)
		{
			AddExplosionForce(explosionForce, explosionPosition, explosionRadius, 0f, ForceMode.Force);
		}

		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier)
		{
			AddExplosionForce(explosionForce, explosionPosition, explosionRadius, upwardsModifier, ForceMode.Force);
		}

		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier, ForceMode mode)
		{
			Vector3 source = explosionPosition - Vector3.up * upwardsModifier;
			Vector3 dir = worldCenterOfMass - source;
			float dist = (worldCenterOfMass - explosionPosition).magnitude;
			float scale = 1f;
			if (explosionRadius > 0f)
			{
				if (dist > explosionRadius)
					return;
				scale = 1f - dist / explosionRadius;
			}
			if (dir.sqrMagnitude < 1e-8f)
				dir = Vector3.up;
			AddForce(dir.normalized * (explosionForce * scale), mode);
		}

		/// <summary>
		/// The position is ignored here, so no torque is added, unlike Unity, where a force applied
		/// away from the centre of mass also turns the body.
		/// </summary>
		public void AddForceAtPosition(Vector3 force, Vector3 position) { AddForce(force, ForceMode.Force); }
		public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode) { AddForce(force, mode); }

		public void Sleep()
		{
			m_Sleeping = true;
			velocity = Vector3.zero;
			angularVelocity = Vector3.zero;
			m_Acceleration = Vector3.zero;
			m_AngularAcceleration = Vector3.zero;
		}

		internal bool IsLive
		{
			get
			{
				if (m_Destroyed)
					return false;
				GameObject go = m_GameObject;
				return (object)go != null && !go.m_Destroyed && go.m_Live;
			}
		}

		/// <summary>One physics step: gathered forces and gravity change the velocity, the body moves by it
		/// (stopped by solid colliders in its way) and turns by its angular velocity.</summary>
		internal void Step(float dt)
		{
			if (isKinematic)
			{
				m_Acceleration = Vector3.zero;
				m_AngularAcceleration = Vector3.zero;
				return;
			}
			Vector3 acc = m_Acceleration;
			if (useGravity)
				acc += Physics.gravity;
			if (m_Sleeping && m_Acceleration == Vector3.zero && m_AngularAcceleration == Vector3.zero)
				return;
			velocity += acc * dt;
			angularVelocity += m_AngularAcceleration * dt;
			m_Acceleration = Vector3.zero;
			m_AngularAcceleration = Vector3.zero;
			if (drag > 0f)
				velocity *= 1f / (1f + drag * dt);
			if (angularDrag > 0f)
				angularVelocity *= 1f / (1f + angularDrag * dt);
			if (angularVelocity.magnitude > maxAngularVelocity)
				angularVelocity = angularVelocity.normalized * maxAngularVelocity;

			Vector3 v = velocity;
			if ((constraints & RigidbodyConstraints.FreezePositionX) != 0) v.x = 0f;
			if ((constraints & RigidbodyConstraints.FreezePositionY) != 0) v.y = 0f;
			if ((constraints & RigidbodyConstraints.FreezePositionZ) != 0) v.z = 0f;
			velocity = v;

			if (v != Vector3.zero)
			{
				Vector3 moved;
				Physics.SweepBody(this, v * dt, out moved);
				// A blocked axis loses its speed.
				Vector3 want = v * dt;
				if (Mathf.Abs(moved.x - want.x) > 1e-5f) v.x = 0f;
				if (Mathf.Abs(moved.y - want.y) > 1e-5f) v.y = 0f;
				if (Mathf.Abs(moved.z - want.z) > 1e-5f) v.z = 0f;
				velocity = v;
			}

			if (!freezeRotation && (constraints & RigidbodyConstraints.FreezeRotation) != RigidbodyConstraints.FreezeRotation)
			{
				float angle = angularVelocity.magnitude * dt * Mathf.Rad2Deg;
				if (angle > 1e-4f)
					transform.rotation = Quaternion.AngleAxis(angle, angularVelocity.normalized) * transform.rotation;
			}
		}
	}
}
