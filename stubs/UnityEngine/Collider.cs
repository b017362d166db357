// Stand-in for UnityEngine.Collider: a shape with world bounds that the stand-in physics (Physics) tests and pairs.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider : Component
	{
		bool m_Enabled = true;
		public bool isTrigger;
		public PhysicMaterial material;
		public PhysicMaterial sharedMaterial;

		public Collider()
		{
			Physics.Register(this);
		}

		public bool enabled
		{
			get { return m_Enabled; }
			set { m_Enabled = value; }
		}

		/// <summary>The Rigidbody on this object or the nearest parent that has one.</summary>
		public Rigidbody attachedRigidbody
		{
			get
			{
				Transform t = transform;
				while (t != null)
				{
					Rigidbody body = t.GetComponent<Rigidbody>();
					if (body != null)
						return body;
					t = t.parent;
				}
				return null;
			}
		}

		/// <summary>World-space axis-aligned bounds of the shape.</summary>
		public Bounds bounds
		{
			get { return ComputeBounds(); }
		}

		internal virtual Bounds ComputeBounds()
		{
			return BoxBounds(Vector3.zero, Vector3.one);
		}

		/// <summary>A sphere shape answers sphere tests exactly; the others are tested as their bounds.</summary>
		internal virtual bool IsSphere { get { return false; } }

		internal virtual void WorldSphere(out Vector3 center, out float radius)
		{
			Bounds b = ComputeBounds();
			center = b.center;
			radius = b.extents.magnitude;
		}

		/// <summary>Product of the local scales from this object up to the root.</summary>
		internal Vector3 LossyScale()
		{
			Vector3 s = Vector3.one;
			Transform t = transform;
			while (t != null)
			{
				Vector3 l = t.localScale;
				s = new Vector3(s.x * l.x, s.y * l.y, s.z * l.z);
				t = t.parent;
			}
			return new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z));
		}

		/// <summary>Bounds of an oriented box given in local space (center, size), turned into world space.</summary>
		internal Bounds BoxBounds(Vector3 localCenter, Vector3 localSize)
		{
			Transform t = transform;
			Vector3 scale = LossyScale();
			Vector3 half = new Vector3(localSize.x * scale.x, localSize.y * scale.y, localSize.z * scale.z) * 0.5f;
			Vector3 c = t.TransformPoint(localCenter);
			Quaternion r = t.rotation;
			Vector3 ax = r * new Vector3(half.x, 0f, 0f);
			Vector3 ay = r * new Vector3(0f, half.y, 0f);
			Vector3 az = r * new Vector3(0f, 0f, half.z);
			Vector3 ext = new Vector3(
				Mathf.Abs(ax.x) + Mathf.Abs(ay.x) + Mathf.Abs(az.x),
				Mathf.Abs(ax.y) + Mathf.Abs(ay.y) + Mathf.Abs(az.y),
				Mathf.Abs(ax.z) + Mathf.Abs(ay.z) + Mathf.Abs(az.z));
			return new Bounds(c, ext * 2f);
		}

		/// <summary>True while the collider takes part in physics: enabled, not destroyed, its object active.</summary>
		internal bool IsLive
		{
			get
			{
				if (m_Destroyed || !m_Enabled)
					return false;
				GameObject go = m_GameObject;
				return (object)go != null && !go.m_Destroyed && go.m_Live;
			}
		}

		public bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
		{
			return Physics.CastAgainst(this, ray.origin, ray.direction, 0f, Vector3.zero, distance, out hitInfo);
		}
	}
}
