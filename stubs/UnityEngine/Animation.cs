// Stand-in for UnityEngine.Animation (legacy): holds clips as named states and plays them. The frame step
// (EngineHost.Substeps) advances playing states by deltaTime * speed: Once/Default clips stop at their end,
// Loop/PingPong/ClampForever keep going; queued clips start when the others are done; clip curves are applied
// and clip events sent. Playing a name that no clip has adds a blank 1-second clip under that name.
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Keeps an Animation's clips as named states, advances the enabled ones on each engine
	/// substep, applies their curves and sends their events through SendMessage. Fades are not
	/// modelled: CrossFade plays like Play, Blend sets the target weight at once and the
	/// CrossFadeQueued overloads ignore fadeLength, where Unity ramps weights over fadeLength.
	/// Play, Blend and PlayQueued on a name with no clip add a blank clip and go on, where Unity
	/// fails. The frame-range AddClip copies only frame rate, wrap mode and a length from the frame
	/// count, not the source clip's curves or events as Unity does.
	/// </summary>
	public sealed class Animation : Behaviour, IEnumerable
	{
		static readonly List<Animation> s_Animations = new List<Animation>();

		public AnimationClip clip;
		public bool playAutomatically = true;
		public WrapMode wrapMode = WrapMode.Default;
		public bool animatePhysics;
		public bool animateOnlyIfVisible = true;
		public AnimationCullingType cullingType = AnimationCullingType.AlwaysAnimate;
		public Bounds localBounds;
		// The clips a prefab lists (Unity's serialized name); turned into states on first use.
		internal AnimationClip[] m_Animations;

		readonly List<AnimationState> m_States = new List<AnimationState>();
		readonly List<Queued> m_Queue = new List<Queued>();
		bool m_ListedAdded;

		struct Queued
		{
			public AnimationState state;
			public PlayMode mode;
		}

		static Animation()
		{
			EngineHost.Substeps += Step;
		}

		public Animation()
		{
			s_Animations.Add(this);
		}

		internal override void EngineOnEnable()
		{
			Prepare();
			if (playAutomatically && clip != null && !isPlaying)
				Play();
		}

		internal override void EngineOnCloned(Component original)
		{
			// States belong to one Animation: the copy builds its own from the same clips.
			Animation src = (Animation)original;
			m_States.Clear();
			m_Queue.Clear();
			m_ListedAdded = false;
			foreach (AnimationState s in src.States())
			{
				AnimationState copy = Add(s.m_Clip, s.m_Name);
				copy.speed = s.speed;
				copy.wrapMode = s.wrapMode;
				copy.layer = s.layer;
				copy.blendMode = s.blendMode;
			}
		}

		void Prepare()
		{
			if (m_ListedAdded)
				return;
			m_ListedAdded = true;
			if (m_Animations != null)
				foreach (AnimationClip c in m_Animations)
					if (c != null && Find(c.name) == null)
						Add(c, c.name);
			if (clip != null && Find(clip.name) == null)
				Add(clip, clip.name);
		}

		List<AnimationState> States()
		{
			Prepare();
			return m_States;
		}

		AnimationState Find(string name)
		{
			foreach (AnimationState s in m_States)
				if (s.m_Name == name)
					return s;
			return null;
		}

		AnimationState Add(AnimationClip c, string name)
		{
			AnimationState s = Find(name);
			if (s == null)
			{
				s = new AnimationState(this, c, name);
				m_States.Add(s);
			}
			else
				s.m_Clip = c;
			return s;
		}

		/// <summary>The state, adding a blank 1-second clip under the name when no clip has it.</summary>
		AnimationState Need(string name)
		{
			if (name == null)
				return null;
			AnimationState s = this[name];
			if (s != null)
				return s;
			AnimationClip blank = new AnimationClip();
			blank.name = name;
			return Add(blank, name);
		}

		public AnimationState this[string name]
		{
			get
			{
				Prepare();
				return name != null ? Find(name) : null;
			}
		}

		public bool isPlaying
		{
			get
			{
				foreach (AnimationState s in States())
					if (s.m_Enabled)
						return true;
				return false;
			}
		}

		public bool IsPlaying(string name)
		{
			AnimationState s = this[name];
			return s != null && s.m_Enabled;
		}

		public AnimationClip GetClip(string name)
		{
			AnimationState s = this[name];
			return s != null ? s.m_Clip : null;
		}

		public void AddClip(AnimationClip clip, string newName)
		{
			if (clip == null)
				return;
			Prepare();
			Add(clip, newName ?? clip.name);
		}

		/// <summary>Adds the frames firstFrame..lastFrame of clip as a clip of its own.</summary>
		public void AddClip(AnimationClip clip, string newName, int firstFrame, int lastFrame)
		{
			AddClip(clip, newName, firstFrame, lastFrame, false);
		}

		public void AddClip(AnimationClip clip, string newName, int firstFrame, int lastFrame, bool addLoopFrame)
		{
			if (clip == null)
				return;
			AnimationClip part = new AnimationClip();
			part.name = newName;
			part.frameRate = clip.frameRate;
			part.wrapMode = clip.wrapMode;
			part.m_Length = Mathf.Max(0f, (lastFrame - firstFrame) / (clip.frameRate > 0f ? clip.frameRate : 30f));
			AddClip(part, newName);
		}

		public void RemoveClip(AnimationClip clip)
		{
			Prepare();
			m_States.RemoveAll(s => s.m_Clip == clip);
			m_Queue.RemoveAll(q => q.state.m_Clip == clip);
		}

		public void RemoveClip(string clipName)
		{
			Prepare();
			m_States.RemoveAll(s => s.m_Name == clipName);
			m_Queue.RemoveAll(q => q.state.m_Name == clipName);
		}

		// ---- playing ----

		public bool Play() { return Play(PlayMode.StopSameLayer); }

		public bool Play(PlayMode mode)
		{
			Prepare();
			if (clip == null)
				return false;
			AnimationState s = Find(clip.name) ?? Add(clip, clip.name);
			Start(s, mode);
			return true;
		}

		public bool Play(string animation) { return Play(animation, PlayMode.StopSameLayer); }

		/// <summary>Stops the other states of the layer (or all) and plays the state at full weight; a state
		/// that is already playing keeps its time.</summary>
		public bool Play(string animation, PlayMode mode)
		{
			AnimationState s = Need(animation);
			if (s == null)
				return false;
			Start(s, mode);
			return true;
		}

		void Start(AnimationState s, PlayMode mode)
		{
			foreach (AnimationState o in m_States)
			{
				if (o == s)
					continue;
				if (mode == PlayMode.StopAll || o.layer == s.layer)
				{
					o.m_Enabled = false;
					o.m_Time = 0f;
					o.weight = 0f;
				}
			}
			if (!s.m_Enabled)
				s.m_Time = 0f;
			s.m_Enabled = true;
			s.weight = 1f;
			Apply(s);
		}

		public void CrossFade(string animation) { CrossFade(animation, 0.3f, PlayMode.StopSameLayer); }
		public void CrossFade(string animation, float fadeLength) { CrossFade(animation, fadeLength, PlayMode.StopSameLayer); }

		/// <summary>Played like Play: the fade is not modelled.</summary>
		public void CrossFade(string animation, float fadeLength, PlayMode mode)
		{
			Play(animation, mode);
		}

		public void Blend(string animation) { Blend(animation, 1f, 0.3f); }
		public void Blend(string animation, float targetWeight) { Blend(animation, targetWeight, 0.3f); }

		/// <summary>Plays the state beside the others at the target weight.</summary>
		public void Blend(string animation, float targetWeight, float fadeLength)
		{
			AnimationState s = Need(animation);
			if (s == null)
				return;
			if (!s.m_Enabled)
				s.m_Time = 0f;
			s.m_Enabled = true;
			s.weight = targetWeight;
		}

		public AnimationState PlayQueued(string animation) { return PlayQueued(animation, QueueMode.CompleteOthers, PlayMode.StopSameLayer); }
		public AnimationState PlayQueued(string animation, QueueMode queue) { return PlayQueued(animation, queue, PlayMode.StopSameLayer); }

		/// <summary>PlayNow restarts the state at once; CompleteOthers starts it from 0 once no state plays.</summary>
		public AnimationState PlayQueued(string animation, QueueMode queue, PlayMode mode)
		{
			AnimationState s = Need(animation);
			if (s == null)
				return null;
			if (queue == QueueMode.PlayNow)
			{
				s.m_Enabled = false;
				Start(s, mode);
				return s;
			}
			Queued q = new Queued();
			q.state = s;
			q.mode = mode;
			m_Queue.Add(q);
			StartQueued();
			return s;
		}

		public AnimationState CrossFadeQueued(string animation) { return PlayQueued(animation, QueueMode.CompleteOthers, PlayMode.StopSameLayer); }
		public AnimationState CrossFadeQueued(string animation, float fadeLength) { return PlayQueued(animation, QueueMode.CompleteOthers, PlayMode.StopSameLayer); }
		public AnimationState CrossFadeQueued(string animation, float fadeLength, QueueMode queue) { return PlayQueued(animation, queue, PlayMode.StopSameLayer); }
		public AnimationState CrossFadeQueued(string animation, float fadeLength, QueueMode queue, PlayMode mode) { return PlayQueued(animation, queue, mode); }

		void StartQueued()
		{
			if (m_Queue.Count == 0 || isPlaying)
				return;
			Queued q = m_Queue[0];
			m_Queue.RemoveAt(0);
			if (!m_States.Contains(q.state))
				return;
			q.state.m_Enabled = false;
			Start(q.state, q.mode);
		}

		public void Stop()
		{
			m_Queue.Clear();
			foreach (AnimationState s in States())
			{
				s.m_Enabled = false;
				s.m_Time = 0f;
			}
		}

		public void Stop(string name)
		{
			AnimationState s = this[name];
			m_Queue.RemoveAll(q => q.state.m_Name == name);
			if (s == null)
				return;
			s.m_Enabled = false;
			s.m_Time = 0f;
		}

		public void Rewind()
		{
			foreach (AnimationState s in States())
				s.m_Time = 0f;
		}

		public void Rewind(string name)
		{
			AnimationState s = this[name];
			if (s != null)
				s.m_Time = 0f;
		}

		public IEnumerator GetEnumerator()
		{
			return new List<AnimationState>(States()).GetEnumerator();
		}

		// ---- frame step ----

		void Apply(AnimationState s)
		{
			if (s.m_Clip != null && s.m_Clip.m_Curves.Count > 0)
				s.m_Clip.Apply(transform, s.SampleTime);
		}

		void Advance(float dt)
		{
			foreach (AnimationState s in States().ToArray())
			{
				if (!s.m_Enabled)
					continue;
				float len = s.length;
				float from = s.m_Time;
				float to = from + dt * s.speed;
				WrapMode wrap = s.EffectiveWrap;
				bool ends = wrap == WrapMode.Once && (s.speed >= 0f ? to >= len : to <= 0f);
				if (ends)
					to = s.speed >= 0f ? len : 0f;
				s.m_Time = to;
				Apply(s);
				FireEvents(s, from, to, len, wrap);
				if (this == null || m_Destroyed)
					return;
				if (ends && s.m_Time == to)
				{
					s.m_Enabled = false;
					s.m_Time = 0f;
				}
			}
			StartQueued();
		}

		void FireEvents(AnimationState s, float from, float to, float len, WrapMode wrap)
		{
			AnimationClip c = s.m_Clip;
			if (c == null || c.m_Events.Count == 0 || to == from)
				return;
			float lo = Mathf.Min(from, to), hi = Mathf.Max(from, to);
			foreach (AnimationEvent e in c.m_Events.ToArray())
			{
				bool hit = false;
				if (wrap == WrapMode.Loop && len > 0f)
				{
					// Every repetition of the event time that lies in (lo, hi].
					float k = Mathf.Ceil((lo - e.time) / len);
					float t = e.time + k * len;
					if (t <= lo) t += len;
					hit = t <= hi;
				}
				else
					hit = e.time > lo && e.time <= hi || from == 0f && e.time == 0f;
				if (hit)
					SendEvent(s, e);
			}
		}

		void SendEvent(AnimationState s, AnimationEvent e)
		{
			GameObject go = gameObject;
			if (go == null || string.IsNullOrEmpty(e.functionName))
				return;
			e.m_State = s;
			object arg = null;
			foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
			{
				MethodInfo[] methods = mb.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				foreach (MethodInfo mi in methods)
				{
					if (mi.Name != e.functionName)
						continue;
					ParameterInfo[] ps = mi.GetParameters();
					if (ps.Length == 1)
					{
						System.Type pt = ps[0].ParameterType;
						if (pt == typeof(AnimationEvent)) arg = e;
						else if (pt == typeof(string)) arg = e.stringParameter;
						else if (pt == typeof(float)) arg = e.floatParameter;
						else if (pt == typeof(int)) arg = e.intParameter;
						else if (typeof(Object).IsAssignableFrom(pt)) arg = e.objectReferenceParameter;
					}
					break;
				}
				if (arg != null)
					break;
			}
			go.SendMessage(e.functionName, arg, e.messageOptions);
		}

		static void Step(float dt)
		{
			for (int i = s_Animations.Count - 1; i >= 0; i--)
				if (s_Animations[i].m_Destroyed)
					s_Animations.RemoveAt(i);
			foreach (Animation a in s_Animations.ToArray())
			{
				if (a.m_Destroyed || !a.m_Enabled || (object)a.m_GameObject == null || !a.m_GameObject.m_Live)
					continue;
				a.Advance(dt);
			}
		}
	}
}
