/*
 * The image effects of the main camera that level components and screens switch: motion blur
 * (QTE runs, StageCameraMotionBlur), the grey death screen (DieGUI) and the sun shafts whose sun
 * ShaftsCasterTrigger moves. Each is a component on the main camera, added the first time it is
 * asked for (on a holder object while there is no main camera) and starting disabled.
 */
using UnityEngine;

public class CameraEffectManager
{
	public class MotionBlurEffect : MonoBehaviour
	{
		public float blurAmount = 0.8f;
		public bool extraBlur = false;
	}

	public class GrayscaleEffect : MonoBehaviour
	{
		public float rampOffset = 0f;
	}

	public class SunShaftsEffect : MonoBehaviour
	{
		public Transform sunTransform;
		public float sunShaftIntensity = 1f;
	}

	private static GameObject s_goHolder;

	static T Get<T>(ref T field) where T : Behaviour
	{
		if (field != null)
			return field;
		GameObject host = Camera.main != null ? Camera.main.gameObject : null;
		if (host == null)
		{
			if (s_goHolder == null)
				s_goHolder = new GameObject("CameraEffectManager");
			host = s_goHolder;
		}
		field = host.GetComponent<T>();
		if (field == null)
		{
			field = host.AddComponent<T>();
			field.enabled = false;
		}
		return field;
	}

	private static MotionBlurEffect s_motionBlur;
	private static GrayscaleEffect s_grayscale;
	private static SunShaftsEffect s_sunShafts;

	public static MotionBlurEffect motionBlur
	{
		get { return Get(ref s_motionBlur); }
	}

	public static GrayscaleEffect MainGrayscaleEffect
	{
		get { return Get(ref s_grayscale); }
	}

	/// <summary>
	/// The sun shafts, with a sun object of their own.
	/// </summary>
	public static SunShaftsEffect sunShafts
	{
		get
		{
			SunShaftsEffect s = Get(ref s_sunShafts);
			if (s.sunTransform == null)
				s.sunTransform = new GameObject("Sun").transform;
			return s;
		}
	}
}
