/*
 * Plays the cut-scenes (MovieManager.MovieMag, made on first use and kept across level loads).
 * The cut-scenes are read on first use from Resources conf/MovieData: all its cells in order (one
 * line or many, tab-separated), each cut-scene in the layout MovieContent.TextRead reads (enable
 * flag, id, name, frame count, the frames, the closing event), one after another. PlayMovie(id)
 * starts one (counted in DynamicData); each frame steps it until MovieContent.Update reports it
 * over, and then IsPlaying is false again. IsPauseAsk is set while the game asks the player
 * whether to leave a paused cut-scene.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityUtility;

public class MovieManager : MonoBehaviour
{
	public const string MOVIE_DATA = "conf/MovieData";

	public static bool IsPauseAsk = false;

	private static MovieManager s_cMovieMag;

	public static MovieManager MovieMag
	{
		get
		{
			if (s_cMovieMag == null)
			{
				GameObject go = new GameObject("MovieManager");
				DontDestroyOnLoad(go);
				s_cMovieMag = go.AddComponent<MovieManager>();
			}
			return s_cMovieMag;
		}
	}

	private Dictionary<int, MovieContent> m_dicMovie;
	private MovieContent m_cCurrent;

	void Awake()
	{
		if (s_cMovieMag == null)
			s_cMovieMag = this;
	}

	void OnDestroy()
	{
		if (s_cMovieMag == this)
			s_cMovieMag = null;
	}

	public void LoadMovies()
	{
		m_dicMovie = new Dictionary<int, MovieContent>();
		List<string> cells = UtilityLoader.LoadConfText(MOVIE_DATA);
		int index = 0;
		while (index < cells.Count)
		{
			MovieContent movie = new MovieContent();
			int start = index;
			try
			{
				movie.TextRead(cells, ref index);
			}
			catch (Exception e)
			{
				Debug.LogError("MovieManager: bad movie data at cell " + start + ": " + e.Message);
				break;
			}
			if (index <= start)
				break;
			m_dicMovie[movie.Id] = movie;
		}
	}

	public MovieContent GetMovie(int id)
	{
		if (m_dicMovie == null)
			LoadMovies();
		MovieContent movie;
		m_dicMovie.TryGetValue(id, out movie);
		return movie;
	}

	public bool IsPlaying()
	{
		return m_cCurrent != null;
	}

	/// <summary>
	/// Starts cut-scene id; false when it is unknown or disabled, or another one is playing.
	/// </summary>
	public bool PlayMovie(int id)
	{
		if (m_cCurrent != null)
		{
			Debug.LogWarning("MovieManager: movie " + m_cCurrent.Id + " is playing, " + id + " not started");
			return false;
		}
		MovieContent movie = GetMovie(id);
		if (movie == null || !movie.Enable)
		{
			Debug.LogWarning("MovieManager: no movie " + id);
			return false;
		}
		movie.Clear();
		m_cCurrent = movie;
		DynamicData.AddMoivePlayCount(id);
		Debug.Log("MovieManager: play movie " + id + " " + movie.Name);
		return true;
	}

	/// <summary>
	/// Ends the cut-scene now: its frames stop and it counts as over.
	/// </summary>
	public void StopMovie()
	{
		if (m_cCurrent == null)
			return;
		m_cCurrent.StopMovie();
	}

	void Update()
	{
		if (m_cCurrent == null || IsPauseAsk)
			return;
		if (!m_cCurrent.Update())
		{
			Debug.Log("MovieManager: movie " + m_cCurrent.Id + " over");
			m_cCurrent.Clear();
			m_cCurrent = null;
			// The camera that the movie locked follows the player again.
			StageCameraIdle.ResetCamera();
		}
	}
}
