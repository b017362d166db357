// Stand-in for UnityEngine.AssetBundle: no bundles ship with this build; CreateFromFile gives null when the file
// is missing, and a bundle holds no assets.
using System;
using System.IO;

namespace UnityEngine
{
	public sealed class AssetBundle : Object
	{
		public static AssetBundle CreateFromFile(string path)
		{
			if (string.IsNullOrEmpty(path) || !File.Exists(path)) return null;
			AssetBundle b = new AssetBundle();
			b.name = Path.GetFileNameWithoutExtension(path);
			return b;
		}

		public bool Contains(string name) { return false; }
		public Object Load(string name) { return null; }
		public Object Load(string name, Type type) { return null; }
		public Object[] LoadAll() { return new Object[0]; }
		public Object[] LoadAll(Type type) { return new Object[0]; }
		public void Unload(bool unloadAllLoadedObjects) { m_Destroyed = true; }
	}
}
