/*
 * The always-present pieces of the play UI that are not screens of their own: the "press the key"
 * prompt (OpeText), the movie panel with its full-screen FadePanel, and the area-name banner of the
 * current level (SceneName). MovieReveal fades the screen to a colour over a time, MovieHide fades
 * it back in from that colour; the fade state is FadeColor and FadeAlpha. pauseIsAuto tells that
 * the game paused itself (focus lost) rather than through the pause menu.
 */
using UnityEngine;

public class GUIControl : MonoBehaviour
{
	public const string KEY_OPE_TEXT = "EZGUI/Main/OpeText";
	public const string KEY_MOVIE_PANEL = "EZGUI/Main/MoviePanel";
	public const string KEY_FADE_PANEL = "FadePanel";

	public static GUIControl instance;
	public static GameObject OpeText;
	public static GameObject moviePanelInstant;
	public static SpriteText SceneName;
	public static bool pauseIsAuto;

	public static Color FadeColor = Color.black;
	public static float FadeAlpha;

	private static float s_fFadeFrom;
	private static float s_fFadeTo;
	private static float s_fFadeTime;
	private static float s_fFadeStart;
	private static bool s_bFading;

	private void Awake()
	{
		instance = this;
		OpeText = MakePanel(KEY_OPE_TEXT, "OpeText");
		if (OpeText != null)
		{
			OpeText.transform.position = new Vector3(0f, 128.8f, 30f);
			OpeText.SetActive(false);
		}
		moviePanelInstant = MakePanel(KEY_MOVIE_PANEL, "MoviePanel");
		if (moviePanelInstant != null)
		{
			moviePanelInstant.transform.position = EZGUIManager.UIOrigin + new Vector3(0f, 0f, (int)GUI_LAYER.UILAYER_LOADING);
			Transform fade = moviePanelInstant.transform.FindChild(KEY_FADE_PANEL);
			if (fade != null)
			{
				fade.gameObject.active = false;
			}
		}
	}

	private GameObject MakePanel(string path, string name)
	{
		GameObject prefab = ResourceLoader.Load(path, typeof(GameObject)) as GameObject;
		GameObject go = (prefab != null) ? (Instantiate(prefab) as GameObject) : new GameObject(name);
		go.name = name;
		go.transform.parent = transform;
		return go;
	}

	private void OnLevelWasLoaded(int level)
	{
		Singleton<EZGUIManager>.GetInstance().OnLevelLoaded();
	}

	private void OnDestroy()
	{
		if (instance == this)
		{
			instance = null;
		}
	}

	/// <summary>
	/// The screen comes back from the colour over time seconds.
	/// </summary>
	public static void MovieHide(float time, Color color)
	{
		StartFade(1f, 0f, time, color);
	}

	/// <summary>
	/// The screen goes to the colour over time seconds and stays covered.
	/// </summary>
	public static void MovieReveal(float time, Color color)
	{
		StartFade(0f, 1f, time, color);
	}

	private static void StartFade(float from, float to, float time, Color color)
	{
		FadeColor = color;
		s_fFadeFrom = from;
		s_fFadeTo = to;
		s_fFadeTime = time;
		s_fFadeStart = Time.time;
		s_bFading = true;
		SetFade(from);
		if (time <= 0f)
		{
			s_bFading = false;
			SetFade(to);
		}
	}

	private static void SetFade(float alpha)
	{
		FadeAlpha = alpha;
		if (moviePanelInstant == null)
		{
			return;
		}
		Transform fade = moviePanelInstant.transform.FindChild(KEY_FADE_PANEL);
		if (fade == null)
		{
			return;
		}
		bool show = alpha > 0f;
		if (show && !moviePanelInstant.activeSelf)
		{
			moviePanelInstant.SetActive(true);
		}
		fade.gameObject.active = show;
	}

	private void Update()
	{
		if (!s_bFading)
		{
			return;
		}
		float t = (Time.time - s_fFadeStart) / s_fFadeTime;
		if (t >= 1f)
		{
			s_bFading = false;
			SetFade(s_fFadeTo);
		}
		else
		{
			SetFade(Mathf.Lerp(s_fFadeFrom, s_fFadeTo, t));
		}
	}
}
