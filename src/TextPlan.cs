/*
 * Turns a string into a word-wrapped TextMesh under a given parent and reports its size in text
 * units for the caller's layout. Width is counted in half-width units: characters in the U+4E00 to
 * U+9FFF range and punctuation count 2, and all others count 1. CreateTextPlan wraps first,
 * setting RowCount and LineCount before TextWidth and TextHeight are derived from them, and then
 * loads the font and material.
 */
using UnityEngine;
using System.Collections.Generic;

public class TextPlan
{
	const string FONT_PATH ="Fonts/consola";
	const string MATERIAL_PATH ="Fonts/PopFontsMat";
	public const int ADJUST_FONT = 10;
	public float TextWidth;
	public float TextHeight;
	public int RowCount;
	public int LineCount;
	const int FontSize = 10;
	public float lineSpace = 3.5f;
	public float rowSpace = 1.5f;
	/// <summary>
	/// Created with each TextPlan, so constructing one adds a scene object even before
	/// CreateTextPlan runs.
	/// </summary>
	public GameObject theText = new GameObject("Text");

	public static TextPlan Create(string str,int lineLength,Transform trans)
	{
		TextPlan ret = new TextPlan();
		ret.CreateTextPlan(str,lineLength,trans);
		
		return ret;
	}
	
	/// <summary>
	/// Drops the font and material references before destroying the object. It expects the TextMesh
	/// and MeshRenderer that CreateTextPlan adds.
	/// </summary>
	public void Clear()
	{
		if(theText!=null)
		{
			TextMesh ttm = theText.GetComponent<TextMesh>();
			ttm.font = null;
			ttm = null;
			
			MeshRenderer mr = theText.GetComponent<MeshRenderer>();
			mr.sharedMaterial = null;
			mr = null;
			
			Object.Destroy(theText);
		}
	}
	
	public void CreateTextPlan(string str,int lineLength,Transform trans)
	{
		// A line limit larger than the text's own length is cut down to it, so short text becomes
		// one line exactly as wide as itself.
		if(GetStrRealLength(str)<lineLength)
		{
			lineLength = GetStrRealLength(str);
		}
		
		theText.layer = LayerMask.NameToLayer ("POPOGUI");
		theText.transform.parent = trans;
		theText.transform.localPosition = new Vector3(0,0,-0.3f);
		theText.transform.localRotation = Quaternion.identity;
		theText.transform.localScale = new Vector3(0.1f,0.1f,0.1f);
		
		TextMesh tm = theText.GetComponent<TextMesh>();
		if(tm == null)
		{
			tm = theText.AddComponent<TextMesh>();
		}
		
		MeshRenderer mr = theText.GetComponent<MeshRenderer>();
		if(mr == null)
		{
			mr= theText.AddComponent<MeshRenderer>();
		}
		
		string wStr = WordWrap(str,lineLength);
		tm.text = wStr;
		tm.fontSize = 100;
		tm.lineSpacing = 1;
		
		// RowCount and FontSize are ints, so the first term and RowCount/2 use integer division.
		// RowCount 20 gives 100 + 9*1.5 = 113.5, and LineCount 3 gives 30 + 2*3.5 = 37.
		TextWidth = RowCount*FontSize/2+(RowCount/2-1)*rowSpace;
		TextHeight = LineCount*FontSize + (LineCount-1)*lineSpace;
		
		tm.font = null;
		
		Font f = ResourceLoader.Load(FONT_PATH,typeof(Font)) as Font;
		
		if(f==null)
		{
			Debug.LogWarning("Can't find font:Fonts/consola");
			return;
		}
		
		tm.font = f;
		
		mr.sharedMaterial = null;
		
		Material mat = ResourceLoader.Load(MATERIAL_PATH,typeof(Material)) as Material;
		
		if(mat == null)
		{
			Debug.LogWarning("Can't find material:Fonts/PopFontsMat");
			return;
		}
		
		// The material takes the font's texture so the glyphs sample the font's own atlas.
		mat.mainTexture = f.material.mainTexture;
		
		mr.sharedMaterial = mat;
	}
	
	static bool IsChease(string str,int idx)
	{
		if(str.Length <= 0)
			return false;
		
		int textnumber = 0;
		int chease1 = System.Convert.ToInt32("4e00",16); //中文范围起点 
		int chease2 = System.Convert.ToInt32("9fff",16); //中文范围终点 
		textnumber = str[idx];
		
		if(textnumber>= chease1 && textnumber <= chease2 || char.IsPunctuation(str,idx))
			return true;
		
		return false;
	}
	
	
	/// <summary>
	/// For example, "ab中" gives 1 + 1 + 2 = 4.
	/// </summary>
	public static int GetStrRealLength(string str)
	{
		int rtn = 0;
		for(int i=0;i<str.Length;i++)
		{
			if(IsChease(str,i))
			{
				rtn+=2;
			}
			else
			{
				rtn++;
			}
		}

		return rtn;
	}
	
	/// <summary>
	/// Breaks after the character at which the running width reaches lineLength, so a double-width
	/// character can push a line one unit past the limit; existing newlines reset the count. Break
	/// positions are recorded against the original string and shifted by i on insert to allow for
	/// newlines already added. With lineLength 4, "ab中文x" becomes "ab中\n文x" with LineCount 2.
	/// </summary>
	private string WordWrap(string str,int lineLength)
	{
		LineCount = 1;
		if(GetStrRealLength(str)<=lineLength)
		{
			RowCount = GetStrRealLength(str);
			return str;
		}
		
		int count = 0;
		List<int> list = new List<int>();
		for(int i=0;i<str.Length;i++)
		{
			if(str[i]=='\n')
			{
				count=0;
				LineCount++;
				continue;
			}
			
			if(IsChease(str,i))
			{
				count+=2;
			}
			else
			{
				count++;
			}
			
			if(count>=lineLength)
			{
				list.Add(i+1);
				count=0;
			}
		}
		
		string ws = str;
		for(int i=0;i<list.Count;i++)
		{
			ws = ws.Insert(list[i]+i,"\n");
			LineCount++;
		}
		
		RowCount = lineLength;
		
		return ws; 
	}
}
