/*
 * Plays one configured cutscene full-screen. Play records the config and volume and can show the
 * loading screen, then after a one-second wait LoadMovie reads a MovieTexture and an optional
 * AudioClip from an asset bundle and starts both. Update stretches the texture over the main
 * camera, holds the volume and hides the cursor. It ends playback when the movie stops or Escape
 * is pressed. Stop finishes at once or, for AllowStyle 2, pauses and sends a confirmation box's
 * answer to ExcuteStop, which frees the texture and bundle and tells VideoManager.
 */
using UnityEngine;
using System.Collections;
using System.IO;

public class PlayVideo : MonoBehaviour 
{
	public VideoManager.VideoConfig _Video;
	private GUIText _BackText;

	MovieTexture movie ;
	AssetBundle  ab;
	
	bool _IsPlaying = false;
	bool _IsPause = false;
	
	Vector2 _Size = Vector2.zero;
	/// <summary>
	/// Copied from SystemSetting.bgSoundValue in Play and forced onto the AudioSource every frame,
	/// so the video follows the background volume setting.
	/// </summary>
	float  _LastVolume  = 1;
	ThreadPriority srcThreadValue = ThreadPriority.Normal;
	
	string GetCode(string src)
	{
        System.Text.Encoding gb = System.Text.Encoding.GetEncoding("gb2312");
        byte[] unicodeBytes = null;
        byte[] gbBytes = gb.GetBytes(src);
        unicodeBytes = System.Text.Encoding.Convert(gb, System.Text.Encoding.UTF8, gbBytes);
        return System.Text.Encoding.UTF8.GetString(unicodeBytes);
	}

	/// <summary>
	/// Rebuilds the string one character at a time. Characters with a code above 128 go through
	/// GetCode, which encodes them as GB2312, converts the bytes to UTF-8 and decodes them again;
	/// the rest are copied as they are.
	/// </summary>
	private string Check(string str)
	{
		string strUTF8 = string.Empty;
		for (int i = 0; i < str.Length; i++)
		{
			if (System.Convert.ToInt32(System.Convert.ToChar(str.Substring(i, 1))) > System.Convert.ToInt32(System.Convert.ToChar(128)))
			{
				string temp = str.Substring(i, 1).ToString();
				strUTF8 += GetCode(temp);
			}
			else
			{
				strUTF8 += str.Substring(i, 1).ToString();
			}
		}
		return strUTF8;
	}

	IEnumerator LoadMovie() 
	{
		// The file read is the video path with its extension replaced by .mv, under
		// Application.dataPath. Every failure below ends through Stop(true), which reports the end
		// to VideoManager.
		string ext = FantasyTools.Toolset.GetFileExt(_Video.Path, true);
		string file = _Video.Path.Replace(ext, ".mv");
		string path =  Application.dataPath + "/" + file;
		if (!File.Exists(path))
		{
			Debug.Log(_Video.Path +" video is no find");
			StopCoroutine("LoadMovie");
			HideLoadUI();
			Stop(true);
			yield break;
		}
		
		ab = AssetBundle.CreateFromFile(path);
		
		if (ab == null)
		{
			Debug.Log(_Video.Path +" video is error");
			StopCoroutine("LoadMovie");
			HideLoadUI();
			Stop(true);
			yield break;
		}

		int pe = _Video.Path.LastIndexOf(ext);
		int ps = _Video.Path.LastIndexOf("/") + 1;
		string temp =_Video.Path;
		
		Object[] objs = ab.LoadAll();
		if (objs == null)
		{
			Debug.Log(_Video.Path +" video is error");
			StopCoroutine("LoadMovie");
			HideLoadUI();
			Stop(true);
			yield break;
		}
		
		MovieTexture mv = objs[0] as MovieTexture;
		if (mv == null)
		{
			Debug.Log(_Video.Path +" video is error");
			StopCoroutine("LoadMovie");
			HideLoadUI();
			Stop(true);
			yield break;
		}
		
		gameObject.AddComponent<AudioSource>();
		if (objs.Length > 1)
		{
			audio.clip = objs[1] as AudioClip;
		}

		movie = mv;
		gameObject.AddComponent<GUITexture>();
		
		
		guiTexture.texture = movie;
		audio.rolloffMode = AudioRolloffMode.Linear;

		// The loading screen shown by Play stays up through the wait and the load, and is hidden
		// only once the video is ready.
		if (_Video.bIsShowLoadUI)
		{
			LoadingMain main = Singleton<EZGUIManager>.GetInstance().GetGUI<LoadingMain>();
			if ( main != null )
			{
				main.Hide();
			}
		}
		
		Application.backgroundLoadingPriority   =   srcThreadValue;
		
		PlayStart();
	}
	
	
	//播放开始
	void PlayStart()
	{
		// A running video is not restarted; after Pause this check falls through and resumes audio
		// and movie together.
		if (_IsPlaying && _IsPause == false) return;
		_IsPlaying = true;
		_IsPause = false;
		if (audio!=null)
		{
			audio.Play();
		}
		if (movie!=null)
		{
			movie.Play();
		}
	}
	
	void StopVideo()
	{
		_IsPlaying = false;
		_IsPause = false;
		if (audio!=null)
		{
			audio.Stop();
		}
		if (movie!=null)
		{
			movie.Stop();
		}
		
		if (guiTexture != null)
			guiTexture.enabled = false;
	}

	public void Pause()
	{
		if (!_IsPlaying) return;
		if (audio!=null)
		{
			audio.Pause();
		}
		if (movie!=null)
		{
			movie.Pause();
		}	
		_IsPause = true;
	}
	
	public void Play( VideoManager.VideoConfig vc)
	{
		if (vc == null)
		{
			Stop(true);
			return;
		}
		_Video = vc;
		
		_LastVolume = SystemSetting.bgSoundValue;
		
		if (_Video.bIsShowLoadUI)
		{
			LoadingMain main = Singleton<EZGUIManager>.GetInstance().GetGUI<LoadingMain>();
			if ( main != null )
			{
				main.Show();
			}
		}

		StartCoroutine(WaitingPlay());
		
	}

	private void HideLoadUI()
	{
		if (_Video != null && _Video.bIsShowLoadUI)
		{
			LoadingMain main = Singleton<EZGUIManager>.GetInstance().GetGUI<LoadingMain>();
			if ( main != null )
			{
				main.Hide();
			}
		}
	}

	IEnumerator WaitingPlay()
	{
		yield return new WaitForSeconds(1);
		StartCoroutine(LoadMovie());
	}
	
	public void Stop(bool bKill)
	{		
		// Stop requests are ignored while paused, as when the confirmation box is open. With
		// AllowStyle 2, a first Escape pauses and shows the box, and a second Escape returns here.
		if (_IsPause) return;
		if (!bKill && _Video.AllowStyle == 2)
		{
			Pause();
			Singleton<MsgBoxs>.GetInstance().MessageBox(-1, "确定要跳过视频吗?", new Vector3(0,0,-5.65f), ExcuteStop);
		}
		else
		{
			ExcuteStop(0, 1, null);
		}
	}
	
	/// <summary>
	/// Answer 1 tears everything down and ends the video; any other answer resumes playback. The
	/// this == null test is true for a destroyed Unity object, so a late callback does nothing.
	/// </summary>
	public int ExcuteStop(int id, int reslut, GameObject taget)
	{
		if (this == null) return 0;
		if (reslut == 1)
		{
			StopVideo();
			DestroyImmediate(movie, true);
			movie = null;
			if(ab != null) ab.Unload(true);
			ab = null;
			Singleton<VideoManager>.GetInstance().OnPlayEnd(this);
		}
		else
		{
			PlayStart();
		}
		return 1;
	}

	public void StopKill(int id)
	{
		if (_Video == null  || _Video.ID != id) return;
		Stop(true);
	}

	void Start () 
	{

	}

	void Update () 
	{
		if (_IsPlaying)
		{
			if (guiTexture != null && Camera.main != null )
			{
				// The inset is reset only when the camera size changes, e.g. from 1280x720 to
				// 1920x1080.
				if (_Size.x != Camera.main.pixelWidth || _Size.y != Camera.main.pixelHeight)
				{
					guiTexture.pixelInset = new Rect(0, 0, Camera.main.pixelWidth, Camera.main.pixelHeight);
					_Size.x = Camera.main.pixelWidth;
					_Size.y = Camera.main.pixelHeight;
				}
				
				if (_LastVolume != audio.volume && audio != null)
				{
					audio.volume = _LastVolume;
				}
				
				if (_IsPlaying && _IsPause == false && movie.isPlaying)
					MouseManager.ShowCursor(false);

				// A movie that stops playing while not paused ends the video.
				if (_IsPause == false && !movie.isPlaying)
					Stop(true);
			}

		}
		
		// AllowStyle 0 ignores Escape, 2 asks before skipping, and any other value skips at once.
		if (Input.GetKeyDown(KeyCode.Escape) && _Video.AllowStyle != 0)
		{
			Stop(false);
		}
		
	}


}
