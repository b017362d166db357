// Stand-in for UnityEngine.ParticleEmitter (legacy particles): while emit is on it emits particles at a rate
// between minEmission and maxEmission, each living between minEnergy and maxEnergy; the frame step ages them.
// With a ParticleAnimator set to autodestruct, the object is destroyed once it has emitted and all are gone.
using System.Collections.Generic;

namespace UnityEngine
{
	public class ParticleEmitter : Component
	{
		static readonly List<ParticleEmitter> s_Emitters = new List<ParticleEmitter>();

		bool m_Enabled = true;
		public bool emit = true;
		public float minSize = 0.1f;
		public float maxSize = 0.1f;
		public float minEnergy = 3f;
		public float maxEnergy = 3f;
		public float minEmission = 50f;
		public float maxEmission = 50f;
		public float emitterVelocityScale = 0.05f;
		public Vector3 worldVelocity;
		public Vector3 localVelocity;
		public Vector3 rndVelocity;
		public bool useWorldSpace = true;
		public bool rndRotation;
		public float angularVelocity;
		public float rndAngularVelocity;

		readonly List<float> m_Particles = new List<float>();
		float m_EmitDebt;
		bool m_HasEmitted;

		static ParticleEmitter()
		{
			EngineHost.Substeps += Step;
		}

		public ParticleEmitter()
		{
			s_Emitters.Add(this);
		}

		public bool enabled
		{
			get { return m_Enabled; }
			set { m_Enabled = value; }
		}

		public int particleCount { get { return m_Particles.Count; } }

		float Energy { get { return (minEnergy + maxEnergy) * 0.5f; } }

		/// <summary>
		/// Each particle gets the mean of minEnergy and maxEnergy as its life, and Emit() emits the
		/// mean of minEmission and maxEmission, where Unity picks random values between each min
		/// and max.
		/// </summary>
		public void Emit() { Emit((int)((minEmission + maxEmission) * 0.5f)); }

		public void Emit(int count)
		{
			for (int i = 0; i < count; i++)
				m_Particles.Add(Energy);
			if (count > 0)
				m_HasEmitted = true;
		}

		/// <summary>
		/// Position, velocity, size and color are ignored in this stub; only the energy is kept.
		/// Unity spawns the particle with all of them.
		/// </summary>
		public void Emit(Vector3 pos, Vector3 velocity, float size, float energy, Color color)
		{
			m_Particles.Add(energy);
			m_HasEmitted = true;
		}

		public void Simulate(float deltaTime) { Advance(deltaTime); }

		void Advance(float dt)
		{
			if (dt <= 0f)
				return;
			for (int i = m_Particles.Count - 1; i >= 0; i--)
			{
				m_Particles[i] -= dt;
				if (m_Particles[i] <= 0f)
					m_Particles.RemoveAt(i);
			}
			if (emit && m_Enabled)
			{
				m_EmitDebt += (minEmission + maxEmission) * 0.5f * dt;
				int n = (int)m_EmitDebt;
				m_EmitDebt -= n;
				Emit(n);
			}
			if (m_HasEmitted && m_Particles.Count == 0 && !emit)
			{
				ParticleAnimator animator = GetComponent<ParticleAnimator>();
				if (animator != null && animator.autodestruct)
					Destroy(gameObject);
			}
		}

		static void Step(float dt)
		{
			for (int i = s_Emitters.Count - 1; i >= 0; i--)
				if (s_Emitters[i].m_Destroyed)
					s_Emitters.RemoveAt(i);
			foreach (ParticleEmitter e in s_Emitters.ToArray())
			{
				if (e.m_Destroyed || (object)e.m_GameObject == null || !e.m_GameObject.m_Live)
					continue;
				e.Advance(dt);
			}
		}
	}
}
