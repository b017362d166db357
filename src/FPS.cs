/*
 * Frame-rate counter. The one in the scene is FPS.instance; GetFPS gives the frames per second
 * measured over the last half second of real time.
 */
using UnityEngine;

public class FPS : MonoBehaviour
{
	public static FPS instance;

	public float updateInterval = 0.5f;

	private float m_fLastInterval;
	private int m_iFrames;
	private float m_fFps = 60f;

	void Awake()
	{
		instance = this;
	}

	void Start()
	{
		m_fLastInterval = Time.realtimeSinceStartup;
	}

	void Update()
	{
		m_iFrames++;
		float now = Time.realtimeSinceStartup;
		if (now > m_fLastInterval + updateInterval)
		{
			m_fFps = m_iFrames / (now - m_fLastInterval);
			m_iFrames = 0;
			m_fLastInterval = now;
		}
	}

	void OnDestroy()
	{
		if (instance == this)
			instance = null;
	}

	public float GetFPS()
	{
		return m_fFps;
	}
}
