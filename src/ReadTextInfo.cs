/*
 * Loads text entries (id, color, content) from the Text config into a static list and finds them
 * by id; ReadTextInf must run first, or lookups return null.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using NS_RoleBaseFun;
public class ReadTextInfo : MonoBehaviour 
{

	private static List<TextInfo> _textInfo = new List<TextInfo>();
	
	//读取文本配置
	static public void ReadTextInf()
	{
		_textInfo.Clear();
		List<string> lis = RoleBaseFun.LoadConfInAssets(@"Text");
		foreach(string str in lis)
		{
			string[] strs = str.Split(CacheData.separator);
			TextInfo ti = new TextInfo();
			// Fields: 0 is the id, 1–4 the color components, 5 is skipped, 6 the content.
			if(strs.Length < 7) continue;
			//id
			int i = 0;
			ti._textID = Convert.ToInt32(strs[i]);
			i++;
			ti._textColor = new Color(Convert.ToInt32(strs[i++]),Convert.ToInt32(strs[i++]),
													   Convert.ToInt32(strs[i++]),Convert.ToInt32(strs[i++]));
			i++;
			ti._textContent = strs[i];
			i++;
			_textInfo.Add(ti);
		}
	}
	
	public static  TextInfo GetTextInfoBySceneID(int textID)
	{
		for(int i = 0; i < _textInfo.Count; i++)
		{
			if(_textInfo[i]._textID == textID)
			{
				return _textInfo[i];
			}
		}
		// Only the first entry with a matching id is returned.
		return null;
	}
	
}
