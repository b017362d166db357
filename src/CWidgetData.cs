/*
 * Holds a widget's scene name, ID, start delay and duration, plus two lists of parameter pairs,
 * filled either all at once by CopyBy from a WidgetConfig or one pair at a time by the Add
 * methods. The typed getters read _Parameters by position. Each one checks the entry's
 * FAN_PAR_TYPE tag through GetObjectType and returns a fixed default when the position is out of
 * range or the tag differs. GetPar looks at the tag, calls the matching typed getter and boxes its
 * result.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using FantasyTools;
public class CWidgetData : MonoBehaviour
{	
	public string SceneName = default(string);
	public int ID = default(int);
	public float StartDelayTime = default(float);
	public float LastTime = default(float);
	public string Desc = "Widget Data 镜像组件数据集对象";
	//参数列表
	public List<KeyValuePair<object, string>> _Parameters = new List<KeyValuePair<object, string>>();
	/// <summary>
	/// Pairs of object text and description, kept apart from _Parameters; none of the typed getters
	/// read this list.
	/// </summary>
	public List<KeyValuePair<string, string>> _ObjParameters = new List<KeyValuePair<string, string>>();
	

	//--------------------------------------------------------------------------
	public bool CopyBy(WidgetConfig data)
	{
		// On null nothing is changed and false is returned.
		if (data ==null)
		{
			return false;
		}
		SceneName = data.SceneName;
		ID = data.ID;
		StartDelayTime = data.StartDelayTime;
		LastTime = data.LastTime;
		// New lists are built so that later adds here leave the config's lists untouched; the
		// pairs are value copies, but object keys still refer to the same objects.
		_Parameters = new List<KeyValuePair<object,string>>(data._Parameters);
		_ObjParameters = new List<KeyValuePair<string,string>>(data._ObjParameters);
		return true;
	}
	
	// Use this for initialization
	void Start () {
	
	}

	//--------------------------------------------------------------------------	
	public  void AddParameters(object par,string desc)
	{
		KeyValuePair<object, string> temp = new KeyValuePair<object, string>(par,desc);
		// Contains compares both the value and the description, so an identical pair is skipped
		// while the same value with another description is added again, taking a new position.
		if (!_Parameters.Contains(temp))
		{
			_Parameters.Add(temp);
		}
	}

	//--------------------------------------------------------------------------	
	//物体处理
	public  void AddOBJParameters(string par, string desc)
	{
		KeyValuePair<string, string> temp = new KeyValuePair<string, string>(par, desc);
		// The same duplicate rule applies: only an exact name and description match is skipped.
		if (!_ObjParameters.Contains(temp))
		{
			_ObjParameters.Add(temp);
		}
	}


	//--------------------------------------------------------------------------	
	public object GetPar(int pos)
	{
		// An invalid position or an FPT_NULL entry gives a boxed false rather than null; null
		// comes back only when the tag matches none of the checks below.
		if (_Parameters == null || pos < 0 ||
			pos >= _Parameters.Count || _Parameters[pos].GetObjectType() == FAN_PAR_TYPE.FPT_NULL)
		{
			return false;
		}
		
		// Each branch calls the typed getter, which repeats the range and tag check before reading
		// the value, and the result is boxed again as object.
		if (_Parameters[pos].GetObjectType() == FAN_PAR_TYPE.FPT_BOOL)
		{
			return GetBoolPar(pos);
		}
		if (_Parameters[pos].GetObjectType() == FAN_PAR_TYPE.FPT_INT)
		{
			return GetIntPar(pos);
		}
		if (_Parameters[pos].GetObjectType() == FAN_PAR_TYPE.FPT_FLOAT)
		{
			return GetFloatPar(pos);
		}
		if (_Parameters[pos].GetObjectType() == FAN_PAR_TYPE.FPT_STRING)
		{
			return GetStringPar(pos);
		}
		if (_Parameters[pos].GetObjectType() == FAN_PAR_TYPE.FPT_VECTOR2)
		{
			return GetVector2Par(pos);
		}
		if (_Parameters[pos].GetObjectType() == FAN_PAR_TYPE.FPT_VECTOR3)
		{
			return GetVector3Par(pos);
		}

		if (_Parameters[pos].GetObjectType() == FAN_PAR_TYPE.FPT_VECTOR4)
		{
			return GetVector4Par(pos);
		}

		if (_Parameters[pos].GetObjectType() == FAN_PAR_TYPE.FPT_COLOR)
		{
			return GetColorPar(pos);
		}
		return null;
	}
	//--------------------------------------------------------------------------
	public bool GetBoolPar(int pos)
	{
		// Every typed getter falls back to its own default on a bad position or a tag mismatch:
		// false, -1, 0, empty string, a zero vector or white.
		if (_Parameters == null || pos < 0 ||
			pos >= _Parameters.Count || _Parameters[pos].GetObjectType() != FAN_PAR_TYPE.FPT_BOOL)
		{
			return false;
		}
		return _Parameters[pos].Key.Get<bool>();
	}
	//--------------------------------------------------------------------------
	public int GetIntPar(int pos)
	{
		if (_Parameters == null || pos < 0 ||
			pos >= _Parameters.Count || _Parameters[pos].GetObjectType() != FAN_PAR_TYPE.FPT_INT)
		{
			return -1;
		}
		
		return _Parameters[pos].Key.Get<int>();
	}
	//--------------------------------------------------------------------------
	public float GetFloatPar(int pos)
	{
		if (_Parameters == null || pos < 0 ||
			pos >= _Parameters.Count || _Parameters[pos].GetObjectType() != FAN_PAR_TYPE.FPT_FLOAT)
		{
			return 0.0f;
		}
		
		return _Parameters[pos].Key.Get<float>();
	}
	//--------------------------------------------------------------------------
	public string GetStringPar(int pos)
	{
		// Writes the position and, on success, the stored value to the log on every call.
		Debug.Log (pos);
		if (_Parameters == null || pos < 0 ||
			pos >= _Parameters.Count || _Parameters[pos].GetObjectType() != FAN_PAR_TYPE.FPT_STRING)
		{
			return string.Empty;
		}
		Debug.Log (_Parameters[pos].Key);
		return _Parameters[pos].Key.Get<string>();
	}
	//--------------------------------------------------------------------------
	public Vector2 GetVector2Par(int pos)
	{
		if (_Parameters == null || pos < 0 ||
			pos >= _Parameters.Count || _Parameters[pos].GetObjectType() != FAN_PAR_TYPE.FPT_VECTOR2)
		{
			return Vector2.zero;
		}
		
		return _Parameters[pos].Key.GetVector2();
	}
	//--------------------------------------------------------------------------
	public Vector3 GetVector3Par(int pos)
	{
		if (_Parameters == null || pos < 0 ||
			pos >= _Parameters.Count || _Parameters[pos].GetObjectType() != FAN_PAR_TYPE.FPT_VECTOR3)
		{
			return Vector3.zero;
		}
		
		return _Parameters[pos].Key.GetVector3();
	}
	//--------------------------------------------------------------------------
	public Vector4 GetVector4Par(int pos)
	{
		if (_Parameters == null || pos < 0 ||
			pos >= _Parameters.Count || _Parameters[pos].GetObjectType() != FAN_PAR_TYPE.FPT_VECTOR4)
		{
			return Vector4.zero;
		}
		
		return _Parameters[pos].Key.GetVector4();
	}	
	//--------------------------------------------------------------------------
	public Color GetColorPar(int pos)
	{
		if (_Parameters == null || pos < 0 ||
			pos >= _Parameters.Count || _Parameters[pos].GetObjectType() != FAN_PAR_TYPE.FPT_COLOR)
		{
			// The colour getter falls back to white rather than black or clear.
			return Color.white;
		}
		
		return _Parameters[pos].Key.GetColor();
	}
}
