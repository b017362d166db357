/*
 * The game's own clock. It follows UnityEngine.Time frame by frame but stands still while the game
 * is stopped (Stop/Start, used by the shop and message windows) or paused (PauseGame/ReturnGame,
 * which also freeze Time.timeScale). time is the game time in seconds since start-up without the
 * stopped spans; deltaTime is the game time of the current frame, 0 while stopped.
 */
using UnityEngine;

public class GameTime
{
	private static float s_fTime = 0f;
	private static float s_fDeltaTime = 0f;
	private static int s_nLastFrame = -1;

	private static bool s_bStop = false;
	private static bool s_bPause = false;
	private static float s_fPauseTimeScale = 1f;

	public static float time
	{
		get { Sync(); return s_fTime; }
	}

	public static float deltaTime
	{
		get { Sync(); return s_fDeltaTime; }
	}

	/// <summary>
	/// True while the game is stopped or paused.
	/// </summary>
	public static bool IsPause
	{
		get { return s_bPause || s_bStop; }
	}

	/// <summary>
	/// Advances the clock once per engine frame; reading time or deltaTime does it on demand, so
	/// every caller in a frame sees the same values.
	/// </summary>
	public static void Sync()
	{
		int frame = Time.frameCount;
		if (frame == s_nLastFrame)
			return;
		s_nLastFrame = frame;
		if (IsPause)
		{
			s_fDeltaTime = 0f;
			return;
		}
		s_fDeltaTime = Time.deltaTime;
		s_fTime += s_fDeltaTime;
	}

	/// <summary>
	/// 关闭系统时间: the game clock stops until Start.
	/// </summary>
	public static void Stop()
	{
		Sync();
		s_bStop = true;
		s_fDeltaTime = 0f;
	}

	/// <summary>
	/// 打开系统时间: the clock runs again.
	/// </summary>
	public static void Start()
	{
		Sync();
		s_bStop = false;
	}

	/// <summary>
	/// Pauses the whole game: the clock stops and Time.timeScale drops to 0 until ReturnGame.
	/// </summary>
	public static void PauseGame()
	{
		Sync();
		if (s_bPause)
			return;
		s_bPause = true;
		s_fDeltaTime = 0f;
		s_fPauseTimeScale = Time.timeScale;
		Time.timeScale = 0f;
	}

	public static void ReturnGame()
	{
		Sync();
		if (!s_bPause)
			return;
		s_bPause = false;
		Time.timeScale = s_fPauseTimeScale > 0f ? s_fPauseTimeScale : 1f;
	}

	/// <summary>
	/// Back to the start state (used when a new game begins).
	/// </summary>
	public static void Reset()
	{
		s_fTime = 0f;
		s_fDeltaTime = 0f;
		s_bStop = false;
		if (s_bPause)
			ReturnGame();
		s_nLastFrame = Time.frameCount;
	}
}
