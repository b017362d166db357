/*
 * Engine-side file helpers: ReadFile reads a text file of the data folder line by line, without
 * empty lines and comment lines (starting with # or //).
 */
using System.IO;
using System.Collections.Generic;

public class EngineFun
{
	/// <summary>
	/// Adds the lines of the file at path to lines; false when the file cannot be read.
	/// </summary>
	public static bool ReadFile(string path, ref List<string> lines)
	{
		if (lines == null)
			lines = new List<string>();
		if (string.IsNullOrEmpty(path) || !File.Exists(path))
			return false;
		try
		{
			foreach (string raw in File.ReadAllLines(path))
			{
				string t = raw.Trim();
				if (t.Length == 0 || t.StartsWith("#") || t.StartsWith("//"))
					continue;
				lines.Add(raw.TrimEnd('\r'));
			}
		}
		catch (IOException)
		{
			return false;
		}
		return true;
	}
}
