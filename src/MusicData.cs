/*
 * A serializable record for one music entry, holding its ID, fade-in time, start time, volume and
 * loop flag.
 */
using System;
using UnityEngine;
using UnityUtility;

/// <summary>
/// 音乐信息
/// </summary>
[System.Serializable]
public class MusicData
{
	/// <summary>
	/// ID
	/// </summary>
	public int ID;

	/// <summary>
	/// 指定淡入时间
	/// </summary>
	public float FadeTime;

	/// <summary>
	/// 指定背景音乐开始时间
	/// </summary>
	public float StartTime;

	/// <summary>
	/// 指定环境音乐音量
	/// </summary>
	public float Volume;

	/// <summary>
	/// 是否循环
	/// </summary>
	public bool loop;

	/// <summary>
	/// constructor
	/// </summary>
	public MusicData() { }

	/// <summary>
	/// constructor
	/// </summary>
	/// <param name="id"> id of music </param>
	/// <param name="fadeTime"> 指定淡入时间 </param>
	/// <param name="volume"> 指定环境音乐音量 </param>
	/// <param name="starTime"> 指定背景音乐开始时间 </param>
	public MusicData(int id,float fadeTime, float volume, float starTime)
	{
		// The arguments take volume before start time. Loop is never set here and stays false.
		ID = id;
		FadeTime = fadeTime;
		StartTime = starTime;
		Volume = volume;
	}
}
