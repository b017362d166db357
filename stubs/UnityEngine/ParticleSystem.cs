// Stand-in for UnityEngine.ParticleSystem (Shuriken): play/pause/stop state, the system's time, and particle
// lifetimes (emitted at emissionRate while playing, each living startLifetime). The frame step advances them;
// IsAlive holds while it emits or any particle lives. Nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class ParticleSystem : Component
	{
		static readonly List<ParticleSystem> s_Systems = new List<ParticleSystem>();

		public float duration = 5f;
		public bool loop = true;
		public bool playOnAwake = true;
		public float startDelay;
		public float startLifetime = 5f;
		public float startSpeed = 5f;
		public float startSize = 1f;
		public float startRotation;
		public Color startColor = Color.white;
		public float gravityModifier;
		public float emissionRate = 10f;
		public bool enableEmission = true;
		public float playbackSpeed = 1f;
		public int maxParticles = 1000;
		public ParticleSystemSimulationSpace simulationSpace;
		public uint randomSeed;

		bool m_Playing;
		bool m_Paused;
		float m_Time;
		float m_Delay;
		float m_EmitDebt;
		/// <summary>
		/// Each entry is only a particle's remaining lifetime. startSpeed, startSize,
		/// startRotation, startColor, gravityModifier, simulationSpace and randomSeed therefore
		/// change nothing in this stub, unlike Unity, where they shape every particle.
		/// </summary>
		readonly List<float> m_Particles = new List<float>();

		static ParticleSystem()
		{
			EngineHost.Substeps += Step;
		}

		public ParticleSystem()
		{
			s_Systems.Add(this);
		}

		internal override void EngineOnEnable()
		{
			if (playOnAwake && !m_Playing)
				PlaySelf();
		}

		public bool isPlaying { get { return m_Playing && !m_Paused; } }
		public bool isPaused { get { return m_Paused; } }
		public int particleCount { get { return m_Particles.Count; } }

		public float time
		{
			get { return m_Time; }
			set { m_Time = Mathf.Max(0f, value); }
		}

		bool Emitting { get { return m_Playing && !m_Paused && (loop || m_Time < duration); } }

		List<ParticleSystem> Group(bool withChildren)
		{
			List<ParticleSystem> list = new List<ParticleSystem>();
			if (withChildren && (object)m_GameObject != null)
				list.AddRange(GetComponentsInChildren<ParticleSystem>(true));
			if (!list.Contains(this))
				list.Insert(0, this);
			return list;
		}

		public void Play() { Play(true); }

		public void Play(bool withChildren)
		{
			foreach (ParticleSystem p in Group(withChildren))
				p.PlaySelf();
		}

		void PlaySelf()
		{
			if (m_Paused)
			{
				m_Paused = false;
				m_Playing = true;
				return;
			}
			if (m_Playing)
				return;
			m_Playing = true;
			m_Time = 0f;
			m_Delay = startDelay;
			m_EmitDebt = 0f;
		}

		public void Stop() { Stop(true); }

		public void Stop(bool withChildren)
		{
			foreach (ParticleSystem p in Group(withChildren))
			{
				p.m_Playing = false;
				p.m_Paused = false;
				p.m_Time = 0f;
			}
		}

		public void Pause() { Pause(true); }

		public void Pause(bool withChildren)
		{
			foreach (ParticleSystem p in Group(withChildren))
			{
				if (p.m_Playing || p.m_Particles.Count > 0)
				{
					p.m_Paused = true;
					p.m_Playing = true;
				}
			}
		}

		public void Clear() { Clear(true); }

		public void Clear(bool withChildren)
		{
			foreach (ParticleSystem p in Group(withChildren))
				p.m_Particles.Clear();
		}

		public bool IsAlive() { return IsAlive(true); }

		public bool IsAlive(bool withChildren)
		{
			foreach (ParticleSystem p in Group(withChildren))
				if (p.Emitting || p.m_Playing && p.m_Delay > 0f || p.m_Particles.Count > 0)
					return true;
			return false;
		}

		public void Simulate(float t) { Simulate(t, true, true); }
		public void Simulate(float t, bool withChildren) { Simulate(t, withChildren, true); }

		/// <summary>Runs the system forward by t seconds (from the start when restart) and leaves it paused.</summary>
		public void Simulate(float t, bool withChildren, bool restart)
		{
			foreach (ParticleSystem p in Group(withChildren))
			{
				if (restart)
				{
					p.m_Particles.Clear();
					p.m_Playing = false;
					p.m_Paused = false;
					p.PlaySelf();
				}
				else if (!p.m_Playing)
					p.PlaySelf();
				p.m_Paused = false;
				p.Advance(t);
				p.m_Paused = true;
			}
		}

		public void Emit(int count)
		{
			for (int i = 0; i < count && m_Particles.Count < maxParticles; i++)
				m_Particles.Add(startLifetime);
		}

		/// <summary>
		/// Position, velocity, size and color are dropped in this stub and only the lifetime is
		/// counted. Unity emits the particle with all of them.
		/// </summary>
		public void Emit(Vector3 position, Vector3 velocity, float size, float lifetime, Color32 color)
		{
			if (m_Particles.Count < maxParticles)
				m_Particles.Add(lifetime);
		}

		void Advance(float dt)
		{
			if (m_Paused || dt <= 0f)
				return;
			for (int i = m_Particles.Count - 1; i >= 0; i--)
			{
				m_Particles[i] -= dt;
				if (m_Particles[i] <= 0f)
					m_Particles.RemoveAt(i);
			}
			if (!m_Playing)
				return;
			if (m_Delay > 0f)
			{
				m_Delay -= dt;
				if (m_Delay > 0f)
					return;
				dt = -m_Delay;
				m_Delay = 0f;
			}
			float emitTime = dt;
			if (!loop)
				emitTime = Mathf.Clamp(duration - m_Time, 0f, dt);
			m_Time += dt;
			if (enableEmission && emitTime > 0f)
			{
				m_EmitDebt += emissionRate * emitTime;
				int n = (int)m_EmitDebt;
				m_EmitDebt -= n;
				Emit(n);
			}
			if (loop && duration > 0f)
				m_Time = Mathf.Repeat(m_Time, duration);
			else if (!loop && m_Time >= duration && m_Particles.Count == 0)
			{
				m_Playing = false;
				m_Time = 0f;
			}
		}

		static void Step(float dt)
		{
			for (int i = s_Systems.Count - 1; i >= 0; i--)
				if (s_Systems[i].m_Destroyed)
					s_Systems.RemoveAt(i);
			foreach (ParticleSystem p in s_Systems.ToArray())
			{
				if ((object)p.m_GameObject == null || !p.m_GameObject.m_Live)
					continue;
				p.Advance(dt * p.playbackSpeed);
			}
		}
	}

	public enum ParticleSystemSimulationSpace
	{
		Local = 0,
		World = 1
	}
}
