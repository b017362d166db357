// Stand-in for UnityEngine.NavMeshAgent: walks its object straight toward destination at speed (the NavMesh is
// one open plane), turning to face the way; the frame step moves it and it stops within stoppingDistance.
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class NavMeshAgent : Behaviour
	{
		static readonly List<NavMeshAgent> s_Agents = new List<NavMeshAgent>();

		public float speed = 3.5f;
		public float angularSpeed = 120f;
		public float acceleration = 8f;
		public float stoppingDistance;
		public float radius = 0.5f;
		public float height = 2f;
		public float baseOffset;
		public bool autoBraking = true;
		public bool updatePosition = true;
		public bool updateRotation = true;
		public int walkableMask = -1;
		public int avoidancePriority = 50;

		Vector3 m_Destination;
		bool m_HasPath;
		bool m_Stopped;
		Vector3 m_Velocity;

		static NavMeshAgent()
		{
			EngineHost.Substeps += Step;
		}

		public NavMeshAgent()
		{
			s_Agents.Add(this);
		}

		public Vector3 destination
		{
			get { return m_Destination; }
			set { SetDestination(value); }
		}

		public bool SetDestination(Vector3 target)
		{
			m_Destination = target;
			m_HasPath = true;
			return true;
		}

		public Vector3 velocity { get { return m_Velocity; } set { m_Velocity = value; } }

		public NavMeshPath path
		{
			get
			{
				NavMeshPath p = new NavMeshPath();
				if (m_HasPath)
					NavMesh.CalculatePath(transform.position, m_Destination, -1, p);
				return p;
			}
		}

		public void Stop() { Stop(false); }
		/// <summary>
		/// stopUpdates is ignored in this stub; in Unity, true also stops the agent's position and
		/// rotation updates.
		/// </summary>
		public void Stop(bool stopUpdates) { m_Stopped = true; m_Velocity = Vector3.zero; }
		public void Resume() { m_Stopped = false; }

		public void Move(Vector3 offset) { transform.position = transform.position + offset; }

		void Advance(float dt)
		{
			if (!m_HasPath || m_Stopped || dt <= 0f)
				return;
			Transform t = transform;
			Vector3 d = m_Destination - t.position;
			d.y = 0f;
			float dist = d.magnitude;
			if (dist <= Mathf.Max(stoppingDistance, 1e-3f))
			{
				m_Velocity = Vector3.zero;
				if (stoppingDistance <= 0f)
					m_HasPath = false;
				return;
			}
			float step = Mathf.Min(speed * dt, dist - stoppingDistance);
			Vector3 dir = d / dist;
			// The velocity jumps straight to full speed. acceleration, autoBraking and avoidance
			// are not used here, whereas Unity ramps the speed up by acceleration and slows down
			// near the goal when autoBraking is on.
			m_Velocity = dir * speed;
			if (updatePosition)
				t.position = t.position + dir * step;
			if (updateRotation)
				t.rotation = Quaternion.RotateTowards(t.rotation, Quaternion.LookRotation(dir), angularSpeed * dt);
		}

		static void Step(float dt)
		{
			for (int i = s_Agents.Count - 1; i >= 0; i--)
				if (s_Agents[i].m_Destroyed)
					s_Agents.RemoveAt(i);
			foreach (NavMeshAgent a in s_Agents.ToArray())
			{
				if (!a.m_Enabled || (object)a.m_GameObject == null || !a.m_GameObject.m_Live)
					continue;
				a.Advance(dt);
			}
		}
	}
}
