/*
 * Splits settings strings on '|' and parses each item as an int, float, bool, string or Vector3,
 * reading Vector3 items with TryGetVector3. Empty items are dropped and items that fail to parse
 * are skipped. Numeric and vector results with no valid item come back as null.
 */
using UnityEngine;
using System.Collections.Generic;

public static partial class UtilityStringData 
{
	const char			NUMBER_COMBINE			= '|';
	const char			CONNECT_WORD			= ',';

	public static int[] GetIntFromCombineStr(string s)
	{
		// For example "5||x|7" splits into "5", "x" and "7", and the result is [5, 7]; "" or "x"
		// alone gives null.
		string[] strs = s.Split(new char[] { NUMBER_COMBINE }, System.StringSplitOptions.RemoveEmptyEntries);
		
		if(strs == null || strs.Length == 0)
		{
			return null;
		}
		
		List<int> allints = new List<int>();
		foreach(string str in strs)
		{
			int value = 0;
			
			if(int.TryParse(str, out value))
			{
				allints.Add(value);	
			}
		}
		
		if(allints.Count > 0)
		{
			return allints.ToArray();	
		}
		
		return null;
	}
	
	/// <summary>
	/// Returns the items unparsed; with no items this is an empty array, not null.
	/// </summary>
	public static string[] GetStringFromCombineStr(string s)
	{
		string[] strs = s.Split(new char[] { NUMBER_COMBINE }, System.StringSplitOptions.RemoveEmptyEntries);
		
		return strs;
	}
	
	public static float[] GetFloatFromCombineStr(string s)
	{
		string[] strs = s.Split(new char[] { NUMBER_COMBINE }, System.StringSplitOptions.RemoveEmptyEntries);
		
		if(strs == null || strs.Length == 0)
		{
			return null;
		}

		List<float> allints = new List<float>();
		foreach(string str in strs)
		{
			float value = 0;
			
			if(float.TryParse(str, out value))
			{
				allints.Add(value);	
			}
		}
		
		if(allints.Count > 0)
		{
			return allints.ToArray();	
		}
		
		return null;		
	}
	
	public static bool[] GetBooltFromCombineStr(string s)
	{
		string[] strs = s.Split(new char[] { NUMBER_COMBINE }, System.StringSplitOptions.RemoveEmptyEntries);
		
		if(strs == null || strs.Length == 0)
		{
			return null;
		}
		
		// Every item yields an entry, so the result has one bool per non-empty item.
		bool[] values = new bool[strs.Length];
		
		for(int i = 0; i < values.Length; i++)
		{
			values[i] = GetBoolFromStr(strs[i]);
		}
		
		return values;
	}
	
	/// <summary>
	/// A case-insensitive prefix test: "True" and "TRUE1" give true, while "1" or "yes" give false.
	/// </summary>
	public static bool GetBoolFromStr(string s)
	{
		s = s.ToLower();
		return s.StartsWith("true") ? true : false;
	}
	
	public static Vector3[] GetVector3FromCombineStr(string s)
	{
		
		string[] strs = s.Split(new char[] { NUMBER_COMBINE }, System.StringSplitOptions.RemoveEmptyEntries);
		
		if(strs == null || strs.Length == 0)
		{
			return null;
		}

		List<Vector3> allints = new List<Vector3>();
		
		foreach(string str in strs)
		{
			Vector3 value = Vector3.zero;
			
			if(TryGetVector3(str, out value))
			{
				allints.Add(value);	
			}
		}
		
		if(allints.Count > 0)
		{
			return allints.ToArray();	
		}
		
		return null;
	}
	
	/// <summary>
	/// A failed parse also yields the zero vector, so it cannot be told apart from a parsed zero
	/// vector.
	/// </summary>
	public static Vector3 GetVector3FromStr(string str)
	{
		Vector3 vResult = Vector3.zero;
		if (TryGetVector3(str, out vResult))
			return vResult;

		return Vector3.zero;
	}

	// Reads "x,y,z"; false when there are not three numbers.
	public static bool TryGetVector3(string str, out Vector3 value)
	{
		value = Vector3.zero;
		string[] parts = str.Split(CONNECT_WORD);
		if (parts.Length != 3)
			return false;
		float x, y, z;
		if (!float.TryParse(parts[0], out x) || !float.TryParse(parts[1], out y) || !float.TryParse(parts[2], out z))
			return false;
		value = new Vector3(x, y, z);
		return true;
	}
}
