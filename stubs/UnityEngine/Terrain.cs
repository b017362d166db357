// Stand-in for UnityEngine.Terrain: flat ground at the terrain object's height (its TerrainCollider is the
// collision shape); activeTerrain is the last enabled terrain in the scene.
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Terrain : Behaviour
	{
		static readonly List<Terrain> s_Terrains = new List<Terrain>();

		public TerrainData terrainData;
		public float heightmapPixelError = 5f;
		public float basemapDistance = 1000f;
		public bool castShadows = true;
		public float detailObjectDistance = 80f;
		public float treeDistance = 5000f;
		public int lightmapIndex = -1;

		public Terrain()
		{
			s_Terrains.Add(this);
		}

		public static Terrain activeTerrain
		{
			get
			{
				for (int i = s_Terrains.Count - 1; i >= 0; i--)
				{
					Terrain t = s_Terrains[i];
					if (t.m_Destroyed)
					{
						s_Terrains.RemoveAt(i);
						continue;
					}
					if (t.m_Enabled && (object)t.m_GameObject != null && t.m_GameObject.m_Live)
						return t;
				}
				return null;
			}
		}

		/// <summary>Height of the ground above the terrain's position: the terrain is flat, so 0.</summary>
		public float SampleHeight(Vector3 worldPosition) { return 0f; }

		public void Flush() { }
	}

	public sealed class TerrainData : Object
	{
		public Vector3 size = new Vector3(1000f, 600f, 1000f);
		public int heightmapResolution = 513;

		public TerrainData() { }
	}
}
