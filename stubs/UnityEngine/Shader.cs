// Stand-in for UnityEngine.Shader: a named shader; Find answers every name with one shared shader object.
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Shader : Object
	{
		static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();
		static readonly Dictionary<string, int> s_PropertyIds = new Dictionary<string, int>();

		public int maximumLOD = -1;
		public static int globalMaximumLOD = -1;
		public int renderQueue = 2000;

		public Shader() { }

		public static Shader Find(string name)
		{
			if (name == null)
				return null;
			Shader s;
			// An unknown name gets a new shader here; Unity returns null for a shader it cannot
			// find.
			if (!s_Shaders.TryGetValue(name, out s) || s == null)
			{
				s = new Shader();
				s.name = name;
				if (name.StartsWith("Transparent"))
					s.renderQueue = 3000;
				s_Shaders[name] = s;
			}
			return s;
		}

		internal static string IdToName(int id)
		{
			foreach (KeyValuePair<string, int> kv in s_PropertyIds)
				if (kv.Value == id)
					return kv.Key;
			return id.ToString();
		}
	}
}
