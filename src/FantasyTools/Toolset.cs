/*
 * Small conversion helpers of the fantasy (cut-scene) tools: text to a value of a given type
 * (Get<T>: numbers, bools, strings, vectors and colours written as "x,y,z"), the extension of a
 * file path, and the extension methods that read a boxed parameter back (object.Get<T>,
 * GetVector2/3/4, GetColor) and name its kind (GetObjectType on a parameter pair, on the boxed
 * value itself and on a value written as text).
 */
using System;
using System.Globalization;
using UnityEngine;
using System.Collections.Generic;

namespace FantasyTools
{
	public static class Toolset
	{
		private static readonly char[] s_cTrim = new char[] { ' ', '\t', '(', ')', '[', ']', '"' };

		/// <summary>
		/// The value of obj as T: obj itself when it is a T already, else converted from its text
		/// (invariant culture; bools also accept 0/1). default(T) when it cannot be converted.
		/// </summary>
		public static T Get<T>(this object obj)
		{
			if (obj == null)
				return default(T);
			if (obj is T)
				return (T)obj;
			Type t = typeof(T);
			string s = obj.ToString().Trim();
			try
			{
				if (t == typeof(string))
					return (T)(object)s;
				if (t == typeof(bool))
				{
					int n;
					if (int.TryParse(s, out n))
						return (T)(object)(n != 0);
					return (T)(object)bool.Parse(s);
				}
				if (t == typeof(Vector2))
					return (T)(object)GetVector2(s);
				if (t == typeof(Vector3))
					return (T)(object)GetVector3(s);
				if (t == typeof(Vector4))
					return (T)(object)GetVector4(s);
				if (t == typeof(Color))
					return (T)(object)GetColor(s);
				if (t.IsEnum)
					return (T)Enum.Parse(t, s);
				if (t == typeof(int) || t == typeof(long) || t == typeof(short) || t == typeof(uint) || t == typeof(ulong))
				{
					double d;
					if (s.IndexOf('.') >= 0 && double.TryParse(s, NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out d))
						return (T)Convert.ChangeType(Math.Truncate(d), t, System.Globalization.CultureInfo.InvariantCulture);
				}
				return (T)Convert.ChangeType(s, t, System.Globalization.CultureInfo.InvariantCulture);
			}
			catch (Exception)
			{
				return default(T);
			}
		}

		private static float[] GetFloats(object obj, int count)
		{
			float[] f = new float[count];
			if (obj == null)
				return f;
			string[] parts = obj.ToString().Trim(s_cTrim).Split(new char[] { ',', ' ', ';' }, StringSplitOptions.RemoveEmptyEntries);
			for (int i = 0; i < count && i < parts.Length; i++)
				float.TryParse(parts[i].Trim(s_cTrim), NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out f[i]);
			return f;
		}

		public static Vector2 GetVector2(this object obj)
		{
			if (obj is Vector2)
				return (Vector2)obj;
			float[] f = GetFloats(obj, 2);
			return new Vector2(f[0], f[1]);
		}

		public static Vector3 GetVector3(this object obj)
		{
			if (obj is Vector3)
				return (Vector3)obj;
			float[] f = GetFloats(obj, 3);
			return new Vector3(f[0], f[1], f[2]);
		}

		public static Vector4 GetVector4(this object obj)
		{
			if (obj is Vector4)
				return (Vector4)obj;
			float[] f = GetFloats(obj, 4);
			return new Vector4(f[0], f[1], f[2], f[3]);
		}

		/// <summary>
		/// A colour from "r,g,b[,a]" (0..1); alpha 1 when not given.
		/// </summary>
		public static Color GetColor(this object obj)
		{
			if (obj is Color)
				return (Color)obj;
			if (obj == null)
				return Color.white;
			string[] parts = obj.ToString().Trim(s_cTrim).Split(new char[] { ',', ' ', ';' }, StringSplitOptions.RemoveEmptyEntries);
			float[] f = GetFloats(obj, 4);
			if (parts.Length < 4)
				f[3] = 1f;
			return new Color(f[0], f[1], f[2], f[3]);
		}

		/// <summary>
		/// The kind of a boxed parameter value.
		/// </summary>
		public static FAN_PAR_TYPE GetObjectType(this object obj)
		{
			if (obj == null)
				return FAN_PAR_TYPE.FPT_NULL;
			if (obj is string)
				return GetTextType((string)obj);
			if (obj is bool)
				return FAN_PAR_TYPE.FPT_BOOL;
			if (obj is int || obj is short || obj is long || obj is uint || obj is ulong || obj is byte)
				return FAN_PAR_TYPE.FPT_INT;
			if (obj is float || obj is double)
				return FAN_PAR_TYPE.FPT_FLOAT;
			if (obj is Vector2)
				return FAN_PAR_TYPE.FPT_VECTOR2;
			if (obj is Vector3)
				return FAN_PAR_TYPE.FPT_VECTOR3;
			if (obj is Vector4)
				return FAN_PAR_TYPE.FPT_VECTOR4;
			if (obj is Color)
				return FAN_PAR_TYPE.FPT_COLOR;
			if (obj is GameObject)
				return FAN_PAR_TYPE.FPT_GAMEOBJECT;
			return FAN_PAR_TYPE.FPT_OBJECT;
		}

		/// <summary>
		/// The kind of a parameter pair: the kind of its value (Key).
		/// </summary>
		public static FAN_PAR_TYPE GetObjectType(this KeyValuePair<object, string> par)
		{
			return GetObjectType(par.Key);
		}

		/// <summary>
		/// The kind of a value written as text: a whole number, a decimal, true/false, 2 to 4
		/// comma-separated numbers (vectors), else a string. Empty or "null" text is FPT_NULL.
		/// </summary>
		public static FAN_PAR_TYPE GetObjectType(this string text)
		{
			return GetTextType(text);
		}

		private static FAN_PAR_TYPE GetTextType(string text)
		{
			if (text == null)
				return FAN_PAR_TYPE.FPT_NULL;
			string s = text.Trim();
			if (s.Length == 0 || s.ToLower() == "null")
				return FAN_PAR_TYPE.FPT_NULL;
			int n;
			if (int.TryParse(s, NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out n))
				return FAN_PAR_TYPE.FPT_INT;
			float f;
			if (float.TryParse(s, NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out f))
				return FAN_PAR_TYPE.FPT_FLOAT;
			bool b;
			if (bool.TryParse(s, out b))
				return FAN_PAR_TYPE.FPT_BOOL;
			string[] parts = s.Trim(s_cTrim).Split(',');
			if (parts.Length >= 2 && parts.Length <= 4)
			{
				bool allNumbers = true;
				foreach (string p in parts)
				{
					if (!float.TryParse(p.Trim(), NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out f))
						allNumbers = false;
				}
				if (allNumbers)
				{
					if (parts.Length == 2)
						return FAN_PAR_TYPE.FPT_VECTOR2;
					if (parts.Length == 3)
						return FAN_PAR_TYPE.FPT_VECTOR3;
					return FAN_PAR_TYPE.FPT_VECTOR4;
				}
			}
			return FAN_PAR_TYPE.FPT_STRING;
		}

		/// <summary>
		/// The extension of path ("mp4" or, with withDot, ".mp4"); empty when it has none.
		/// </summary>
		public static string GetFileExt(string path, bool withDot)
		{
			if (string.IsNullOrEmpty(path))
				return string.Empty;
			int slash = Math.Max(path.LastIndexOf('/'), path.LastIndexOf('\\'));
			int dot = path.LastIndexOf('.');
			if (dot < 0 || dot < slash)
				return string.Empty;
			return withDot ? path.Substring(dot) : path.Substring(dot + 1);
		}
	}
}
