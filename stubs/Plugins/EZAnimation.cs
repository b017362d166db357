// Stand-in for the sprite UI kit's EZAnimation: a timed change run on game time by EZAnimator, calling its completion delegate at the end.
using UnityEngine;

public abstract class EZAnimation
{
	/// <summary>To: from the current value to the given one; From: from the given one back to the current;
	/// By: from the current value by the given amount.</summary>
	public enum ANIM_MODE
	{
		To,
		From,
		By
	}

	/// <summary>Value at time t of a change from start by delta lasting duration.</summary>
	public delegate float Interpolator(float time, float start, float delta, float duration);

	/// <summary>What the caller hangs on the animation.</summary>
	public object Data;
	protected float m_duration;
	protected float m_delay;
	protected float m_elapsed;
	protected Interpolator m_interpolator;
	protected EZAnimCompleteDelegate m_startDelegate;
	protected EZAnimCompleteDelegate m_completedDelegate;
	bool m_started;
	bool m_running;

	public bool running
	{
		get { return m_running; }
	}

	public static float linear(float time, float start, float delta, float duration)
	{
		if (duration <= 0f)
			return start + delta;
		return delta * time / duration + start;
	}

	protected void Begin(float duration, float delay, Interpolator interp, EZAnimCompleteDelegate startDel, EZAnimCompleteDelegate completedDel)
	{
		m_duration = Mathf.Max(0f, duration);
		m_delay = Mathf.Max(0f, delay);
		m_elapsed = 0f;
		m_interpolator = interp ?? linear;
		m_startDelegate = startDel;
		m_completedDelegate = completedDel;
		m_started = false;
		m_running = true;
		EZAnimator.Add(this);
	}

	/// <summary>Advances by dt seconds; false once the animation has ended (or its target is gone).</summary>
	internal bool Step(float dt)
	{
		if (!m_running)
			return false;
		if (!TargetAlive())
		{
			m_running = false;
			return false;
		}
		m_elapsed += dt;
		if (m_elapsed < m_delay)
			return true;
		if (!m_started)
		{
			m_started = true;
			if (m_startDelegate != null)
				m_startDelegate(this);
		}
		float t = m_elapsed - m_delay;
		if (t >= m_duration)
		{
			Apply(m_duration, m_duration);
			m_running = false;
			if (m_completedDelegate != null)
				m_completedDelegate(this);
			return false;
		}
		Apply(t, m_duration);
		return true;
	}

	/// <summary>Stops the animation where it is, without calling its completion delegate.</summary>
	public void Stop()
	{
		m_running = false;
	}

	protected float Interp(float time, float start, float end, float duration)
	{
		return m_interpolator(time, start, end - start, duration);
	}

	protected abstract bool TargetAlive();
	protected abstract void Apply(float time, float duration);
}
