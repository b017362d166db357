// Stand-in for UnityEngine.SpringJoint: a spring toward connectedBody. The physics step pulls the attached
// Rigidbody toward the connected body (or the anchor's world point when none) once it is farther than maxDistance.
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class SpringJoint : Joint
	{
		static readonly List<SpringJoint> s_Joints = new List<SpringJoint>();

		public float spring = 2f;
		public float damper = 0.2f;
		public float minDistance;
		public float maxDistance;

		static SpringJoint()
		{
			EngineHost.Substeps += Step;
		}

		public SpringJoint()
		{
			s_Joints.Add(this);
		}

		static void Step(float dt)
		{
			for (int i = s_Joints.Count - 1; i >= 0; i--)
			{
				SpringJoint j = s_Joints[i];
				if (j.m_Destroyed)
				{
					s_Joints.RemoveAt(i);
					continue;
				}
				if ((object)j.m_GameObject == null || !j.m_GameObject.m_Live)
					continue;
				Rigidbody body = j.GetComponent<Rigidbody>();
				if (body == null || body.isKinematic)
					continue;
				Vector3 from = j.transform.TransformPoint(j.anchor);
				Vector3 to = j.connectedBody != null ? j.connectedBody.transform.TransformPoint(j.connectedAnchor) : j.connectedAnchor;
				Vector3 d = to - from;
				float dist = d.magnitude;
				if (dist <= j.maxDistance || dist < 1e-6f)
					continue;
				Vector3 dir = d / dist;
				Vector3 force = dir * (j.spring * (dist - j.maxDistance)) - body.velocity * j.damper;
				body.AddForce(force, ForceMode.Force);
			}
		}
	}
}
