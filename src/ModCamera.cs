/*
 * The player's camera module: a camera rig (cameraControl, the pivot that follows the player;
 * cameraFather under it, which is the cameraTransform that a movie zeroes; the camera itself)
 * that follows the player, can be locked by cut-scenes (isLockCamera), shaken by hits and skills,
 * and turned to look at a target.
 */
using UnityEngine;

public class ModCamera : Module
{
	public enum CameraState
	{
		Follow = 0,
		MouseOrbit,
		LookTarget,
		Lock,
	}

	public GameObject cameraControl;
	public GameObject cameraFather;
	public Transform cameraTransform;
	public Camera mainCamera;

	public bool isLockCamera = false;
	public bool isSmooth = false;

	public float distance = 8f;
	public float height = 4f;

	private CameraState m_eState = CameraState.Follow;
	private Vector3 m_vShake = Vector3.zero;
	private float m_fShakeTime = 0f;
	private float m_fShakeLeft = 0f;
	private Transform m_cLookTarget;
	private float m_fOrbitHeight;
	private float m_fOrbitDistance;

	public ModCamera(Role role) : base(role)
	{
		ModType = MODULE_TYPE.MT_CAMERA;
	}

	public override bool Init()
	{
		if (cameraControl == null)
		{
			cameraControl = new GameObject("CameraControl");
			// The rig, with the main camera under it, goes along with the player into each level.
			Object.DontDestroyOnLoad(cameraControl);
			cameraFather = new GameObject("CameraFather");
			cameraFather.transform.parent = cameraControl.transform;
			cameraFather.transform.localPosition = new Vector3(0f, height, -distance);
			Camera cam = Camera.main;
			if (cam == null)
			{
				GameObject go = new GameObject("Main Camera");
				go.tag = "MainCamera";
				cam = go.AddComponent<Camera>();
			}
			mainCamera = cam;
			// The movie code moves cameraControl and zeroes cameraTransform and the camera under it.
			cameraTransform = cameraFather.transform;
			cam.transform.parent = cameraTransform;
			cam.transform.localPosition = Vector3.zero;
			cam.transform.localRotation = Quaternion.identity;
			if (ActorManager.GetInstance().MainCamera == null)
				ActorManager.GetInstance().MainCamera = cam.gameObject;
		}
		return true;
	}

	public void SetCameraState(CameraState state)
	{
		// Leaving a look-at puts back the orbit's own height and distance.
		if (m_eState == CameraState.LookTarget && state != CameraState.LookTarget)
		{
			height = m_fOrbitHeight;
			distance = m_fOrbitDistance;
		}
		m_eState = state;
	}

	/// <summary>
	/// Shakes the camera by up to amplitude, dying away over time seconds.
	/// </summary>
	public void ShakeCameraPosition(Vector3 amplitude, float time)
	{
		m_vShake = amplitude;
		m_fShakeTime = Mathf.Max(0.01f, time);
		m_fShakeLeft = m_fShakeTime;
	}

	public void CameraLookTarget(Transform target, float h, float dis)
	{
		m_cLookTarget = target;
		if (m_eState != CameraState.LookTarget)
		{
			m_fOrbitHeight = height;
			m_fOrbitDistance = distance;
		}
		height = h;
		distance = dis;
		m_eState = CameraState.LookTarget;
	}

	public override void Process()
	{
		if (cameraControl == null || m_cRole == null || m_cRole.GetTrans() == null)
			return;
		if (!isLockCamera)
		{
			cameraControl.transform.position = m_cRole.GetPos();
			cameraFather.transform.localPosition = new Vector3(0f, height, -distance);
			Transform look = m_eState == CameraState.LookTarget && m_cLookTarget != null ? m_cLookTarget : m_cRole.GetTrans();
			cameraFather.transform.LookAt(look.position + Vector3.up);
		}
		if (mainCamera != null && mainCamera.transform.parent == cameraFather.transform)
		{
			if (m_fShakeLeft > 0f)
			{
				m_fShakeLeft -= GameTime.deltaTime;
				float k = Mathf.Max(0f, m_fShakeLeft / m_fShakeTime);
				mainCamera.transform.localPosition = new Vector3(Random.Range(-1f, 1f) * m_vShake.x, Random.Range(-1f, 1f) * m_vShake.y, Random.Range(-1f, 1f) * m_vShake.z) * k * 0.1f;
			}
			else
				mainCamera.transform.localPosition = Vector3.zero;
		}
	}
}
