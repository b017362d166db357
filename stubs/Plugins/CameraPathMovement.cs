// Stand-in for the camera-path asset's CameraPathMovement: moves an object (the main camera by default) along the
// CameraPathByBezier on the same object over pathTime seconds of game time; Play, Pause and Stop.
using UnityEngine;

[RequireComponent(typeof(CameraPathByBezier))]
public class CameraPathMovement : MonoBehaviour
{
	/// <summary>The object moved; none: the main camera when Play is called.</summary>
	public Transform animationObject;
	public float pathTime = 5f;
	public bool playOnStart;
	float m_percent;
	bool m_playing;

	void Start()
	{
		if (playOnStart)
			Play();
	}

	/// <summary>Starts from the beginning, or goes on after a Pause.</summary>
	public void Play()
	{
		if (animationObject == null && Camera.main != null)
			animationObject = Camera.main.transform;
		if (m_percent >= 1f)
			m_percent = 0f;
		m_playing = true;
		Place();
	}

	public void Pause()
	{
		m_playing = false;
	}

	/// <summary>Stops and goes back to the beginning of the path.</summary>
	public void Stop()
	{
		m_playing = false;
		m_percent = 0f;
	}

	void Update()
	{
		if (!m_playing)
			return;
		m_percent += pathTime > 0f ? Time.deltaTime / pathTime : 1f;
		if (m_percent >= 1f)
		{
			m_percent = 1f;
			m_playing = false;
		}
		Place();
	}

	void Place()
	{
		if (animationObject == null)
			return;
		CameraPathByBezier path = GetComponent<CameraPathByBezier>();
		if (path == null)
			return;
		animationObject.position = path.GetPathPosition(m_percent);
		if (path.target != null && (path.target.position - animationObject.position).sqrMagnitude > 1e-8f)
			animationObject.LookAt(path.target);
	}
}
