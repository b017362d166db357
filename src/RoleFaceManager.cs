/*
 * Reads a tab-separated shader table into a static list, one ShaderInfo per line, and lets callers
 * find an entry by shader name or log every entry. ReadIni must run before any lookup. It clears
 * the list first, so calling it again reloads the table instead of adding to it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ShaderInfo
{
	public string Name;
	public List<string> TextureNameList = new List<string>();

	public static ShaderInfo TextRead(string[] res, ref int idx)
	{
		// A line that is blank or holds only tabs splits to nothing and gives null, which ReadIni
		// skips.
		if (res.Length <= 0) return null;
		ShaderInfo info = new ShaderInfo();
		info.Name = res[idx++];
		// The first field is the name and every field after it is a texture name, e.g. "Foo\tA\tB"
		// gives Foo with textures A and B.
		int length = res.Length - idx;
		for(int i = 0; i < length; ++i)
		{
			info.TextureNameList.Add(res[idx++]);
		}
		return info;
	}
}

public class ShaderInfoManager
{
	public static List<ShaderInfo> ShaderInfoList = new List<ShaderInfo>();

	public static void ReadIni()
	{
		ShaderInfoList.Clear();
		List<String> listStrInfo = new List<string>();
		bool bIniInfo = global::EngineFun.ReadFile(Application.dataPath +
												   "/Resources/conf/res/ShaderTextureInfo.txt",
												   ref listStrInfo);
		if (!bIniInfo || listStrInfo.Count == 0) return;

		String[] separator = new String[1];
		foreach (string strTemp in listStrInfo)
		{
			separator[0] = "\t";
			String[] itemInfo = strTemp.Split(separator, StringSplitOptions.RemoveEmptyEntries);
			int nIdx = 0;
			ShaderInfo info = ShaderInfo.TextRead(itemInfo, ref nIdx);
			if(null != info)ShaderInfoList.Add(info);
		}
	}

	public static ShaderInfo GetShaderInfoByName(string name)
	{
		// Linear scan, so if names repeat, the first matching entry wins.
		foreach (ShaderInfo info in ShaderInfoList)
			if (info.Name == name) return info;

		Debug.LogWarning("not find shader name:"+name);
		Debug.LogWarning("Shader name:" + name + "not ind ShaderTextureInfo.txt!");
		return null;
	}

	public static void Print()
	{
		foreach (ShaderInfo info in ShaderInfoList)
		{
			String printInfo = info.Name + ":";
			foreach( String textureName in info.TextureNameList)
			{
				printInfo = printInfo + textureName + ",";
			}
			Debug.Log(printInfo);
		}
	}
}
