/*
 * Turns one delimited text line into an event record, and fades a material's alpha in and out.
 * ExecuteEventData.Add splits the line on CacheData.separator and reads the first four fields
 * directly. It then parses three sub-lists of slash-separated pairs, where the literal text "null"
 * stands for an empty list. AlphaCtlComponent picks a colour property from the renderer's shader
 * in Awake, then takes OnFantasyAlphaMessage to start a fade. Update steps the alpha each frame
 * until it passes zero or its limit, and a finished fade-out releases the widget sent with the
 * message.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using FantasyTools;
/******************************************
	ExecuteEventData 及相关结构
********************************************/
public class ExecuteEventData
{
	public string	ExecuteSceneName;
	public int		ID;
	public float 	StartExecuteTime;
	public float 	LastExecuteTime;
	
	/// <summary>
	/// Each entry is a name and number taken from text such as "Door/3"; field 4 fills this list
	/// and field 5 fills EndCloseID.
	/// </summary>
	public		List<KeyValuePair<string,int>> StartCloseID = new List<KeyValuePair<string, int>>();
	public		List<KeyValuePair<string,int>> EndCloseID = new List<KeyValuePair<string, int>>();
	public		bool	bModify;
	//参数列表
	public Dictionary<int,object>	IfChangePar = new Dictionary<int, object> ();
	//--------------------------------------------------------------------------
	public bool Add(string linedata)
	{
		if (string.IsNullOrEmpty(linedata))
		{
			return false;
		}
		string[] tmpList = linedata.Split(CacheData.separator);
		// At least eight fields are needed and any extra ones are ignored; on failure the lists
		// keep their old contents, because clearing happens only after this check.
		if (tmpList == null || tmpList.Length < 8)
		{
			return false;
		}
		// Only the two close lists are cleared, so IfChangePar keeps the entries from earlier
		// calls.
		StartCloseID.Clear();
		EndCloseID.Clear();
		
		ExecuteSceneName = tmpList[0];
		ID = Toolset.Get<int>(tmpList[1]);
		StartExecuteTime = Toolset.Get<float>(tmpList[2]);
		LastExecuteTime = Toolset.Get<float>(tmpList[3]);
			
		if(tmpList[4]!="null")
		{
			// For example "Door/3,Lamp/5" yields ("Door",3) and ("Lamp",5); an item with no slash
			// is skipped, and parts after the second slash are ignored.
			string[] list =tmpList[4].Split(new char[]{','});
			foreach(string nstr in list)
			{
				string[] stt = nstr.Split(new char[]{'/'});
				if (stt==null || stt.Length<2)
				{
					continue;
				}
				
				int tt = Toolset.Get<int>(stt[1]);
				KeyValuePair<string, int> t  = new KeyValuePair<string, int>(stt[0],tt);
				StartCloseID.Add(t);
			}
		}
		
		if(tmpList[5]!="null")
		{
			string[] list =tmpList[5].Split(new char[]{','});
			foreach(string nstr in list)
			{
				string[] stt = nstr.Split(new char[]{'/'});
				if (stt==null || stt.Length<2)
				{
					continue;
				}
				
				int tt = Toolset.Get<int>(stt[1]);
				KeyValuePair<string, int> t  = new KeyValuePair<string, int>(stt[0],tt);
				EndCloseID.Add(t);
			}
		}
		// Field 6 is the modify flag.
		bModify = Toolset.Get<bool>(tmpList[6]);
		if (tmpList[7]!="null")
		{
			string[] list =tmpList[7].Split(new char[]{','});
			foreach(string nstr in list)
			{
				string[] stt = nstr.Split(new char[]{'/'});
				if (stt==null || stt.Length<2)
				{
					continue;
				}
				
				// Field 7 holds index/value items; the value text is stored as a string and not
				// converted, and its GetObjectType result only decides whether it is accepted.
				int nIndex = Toolset.Get<int>(stt[0]);
				FAN_PAR_TYPE tt = stt[1].GetObjectType();
				if ( tt== FAN_PAR_TYPE.FPT_NULL)
				{
					Debug.LogError(ExecuteSceneName +":"+ ID + " unknow type !" );
				}
				else
				{
					// When an index repeats, the value seen first is kept.
					if (!IfChangePar.ContainsKey(nIndex))
					{
						IfChangePar.Add(nIndex,stt[1]);
					}
				}
			}
		}
		return true;
	}
}


//--------------------------------------------------------------------------
public class AlphaCtlComponent : MonoBehaviour
{
	/// <summary>
	/// Multiplier in the fade-in step, which adds fTime * fAddValue * GameTime.deltaTime to alpha
	/// each frame.
	/// </summary>
	private float	fAddValue = 3.5f;
	private bool bIsOk = false;
	/// <summary>
	/// Replaced in Awake by maxLimit, which is the material's starting alpha when that is nonzero,
	/// so fade-in speed scales with that alpha.
	/// </summary>
	private float fTime = 0.0015f;
	
	private Color defultColor = Color.black;
	private string destName = string.Empty;
	/// <summary>
	/// Upper alpha bound for fade-in, and the alpha a fade-out starts from.
	/// </summary>
	private float maxLimit = 1.0f;
	/// <summary>
	/// 0 idle, 1 fading out, 2 fading in.
	/// </summary>
	private int nowState = 0;

	private Color TempColor = Color.black;
	AhphaTransWidget _TempWidget = null;

	void Awake()
	{
		// Without a renderer, material or shader, bIsOk stays false and every update and message
		// is ignored.
		if (renderer == null  || renderer.sharedMaterial == null ||
		    renderer.sharedMaterial.shader == null)
		{
			bIsOk = false;
			return;
		}
		// Only these two shader names are handled; each sets which colour property carries the
		// alpha and a fallback limit.
		switch (renderer.sharedMaterial.shader.name) 
		{
		case "HardSurface/Hardsurface Free/Transparent Bump":
				destName = "_Color";
				maxLimit = 0.53f;
			break;
		case "AngryBots/FX/AlphaBlend":
				destName = "_TintColor";
				maxLimit = 0.2f;
			break;
		default:
				bIsOk = false;
				return;
		}
		defultColor = renderer.sharedMaterial.GetColor(destName);
		// A nonzero starting alpha replaces the fallback limit, so fade-in climbs back to the
		// material's own alpha; a starting alpha of zero keeps the fallback.
		if (defultColor.a > 0)
		{
			maxLimit = defultColor.a;
		}
		fTime = maxLimit;
		nowState = 0;
		bIsOk = true;
	}

	// Update is called once per frame
	void Update () {
		if (!bIsOk)
		{
			return;
		}
		// Fade-out lowers alpha by a fixed 0.01 per frame, whatever the frame time, so from 0.53
		// it takes about 54 frames; the step that would go below zero is not written, and the
		// widget is then released.
		if (nowState == 1)
		{
			TempColor = renderer.sharedMaterial.GetColor(destName);
			TempColor.a -= 0.01f;
			if (TempColor.a >= 0.0f)
			{
				renderer.sharedMaterial.SetColor(destName,TempColor);
			}
			else
			{
				nowState = 0;

				if (_TempWidget != null)
				{
					_TempWidget.Release();
				}
			}
		}
		else if (nowState == 2)
		{

			TempColor = renderer.sharedMaterial.GetColor(destName);
			// Example: a starting alpha of 0.4 sets both fTime and maxLimit to 0.4, so alpha rises
			// 0.4 * 3.5 = 1.4 per second and reaches the limit in about 0.29 s; the step that
			// would pass maxLimit is not written.
			TempColor.a += (fTime * fAddValue * GameTime.deltaTime);
			if (TempColor.a <= maxLimit)
			{
				renderer.sharedMaterial.SetColor(destName,TempColor);
			}
			else
			{
				nowState = 0;
			}
		}
	}

	/// <summary>
	/// Message 1 sets alpha to maxLimit and starts a fade-out, and message 2 sets it to zero and
	/// starts a fade-in; the widget is stored for any ID, but only a finished fade-out calls
	/// Release on it.
	/// </summary>
	public void OnFantasyAlphaMessage(int nMsgID,AhphaTransWidget widget)
	{
		if (!bIsOk)
		{
			return;
		}
		if (nMsgID == 1)
		{
			Color startColor = defultColor;
			startColor.a = maxLimit;

			// sharedMaterial is changed, so every renderer that uses this material fades along
			// with this one.
			renderer.sharedMaterial.SetColor(destName,startColor);
			nowState = 1;
		}
		else if (nMsgID == 2)
		{
			Color startColor = defultColor;
			startColor.a = 0;
			
			renderer.sharedMaterial.SetColor(destName,startColor);
			nowState = 2;
		}
		_TempWidget = widget;
	}

	/// <summary>
	/// Puts back the material's starting colour, since edits to a shared material stay in the
	/// material asset when run in the editor.
	/// </summary>
	void OnApplicationQuit()
	{
		nowState = 0;
		if (!bIsOk)
		{
			return;
		}
		renderer.sharedMaterial.SetColor(destName,defultColor);
	}
}
