// Stand-in for UnityEngine.Renderer: holds the materials and switches of something drawn; nothing is drawn.
namespace UnityEngine
{
	public class Renderer : Component
	{
		bool m_Enabled = true;
		Material[] m_Materials = new Material[0];
		bool[] m_Owned = new bool[0];
		public bool castShadows = true;
		public bool receiveShadows = true;
		public int lightmapIndex = -1;
		public Vector4 lightmapTilingOffset = new Vector4(1f, 1f, 0f, 0f);
		public int sortingOrder;
		public int sortingLayerID;
		public string sortingLayerName = "Default";
		public bool useLightProbes;
		public Transform lightProbeAnchor;

		public Renderer() { }

		public bool enabled
		{
			get { return m_Enabled; }
			set { m_Enabled = value; }
		}

		public Material sharedMaterial
		{
			get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
			set
			{
				if (m_Materials.Length == 0)
				{
					m_Materials = new Material[1];
					m_Owned = new bool[1];
				}
				m_Materials[0] = value;
				m_Owned[0] = false;
			}
		}

		public Material[] sharedMaterials
		{
			get { return (Material[])m_Materials.Clone(); }
			set
			{
				m_Materials = value != null ? (Material[])value.Clone() : new Material[0];
				m_Owned = new bool[m_Materials.Length];
			}
		}

		/// <summary>This renderer's own copy of its first material (made on first use).</summary>
		public Material material
		{
			get
			{
				if (m_Materials.Length == 0)
				{
					m_Materials = new Material[1];
					m_Owned = new bool[1];
				}
				return Own(0);
			}
			set
			{
				sharedMaterial = value;
				m_Owned[0] = true;
			}
		}

		public Material[] materials
		{
			get
			{
				Material[] result = new Material[m_Materials.Length];
				for (int i = 0; i < result.Length; i++)
					result[i] = Own(i);
				return result;
			}
			set
			{
				sharedMaterials = value;
				for (int i = 0; i < m_Owned.Length; i++)
					m_Owned[i] = true;
			}
		}

		// A copy made by Instantiate shares the original's materials until it asks for its own.
		internal override void EngineOnCloned(Component original)
		{
			m_Owned = new bool[m_Materials.Length];
		}

		Material Own(int i)
		{
			if (m_Owned.Length != m_Materials.Length)
				System.Array.Resize(ref m_Owned, m_Materials.Length);
			if (!m_Owned[i] || m_Materials[i] == null)
			{
				Material source = m_Materials[i];
				Material copy = source != null ? new Material(source) : new Material();
				copy.name = (source != null ? source.name : "Default-Diffuse") + " (Instance)";
				m_Materials[i] = copy;
				m_Owned[i] = true;
			}
			return m_Materials[i];
		}

		/// <summary>World bounds: the MeshFilter's mesh bounds turned by the transform, else a point at the position.</summary>
		public Bounds bounds
		{
			get
			{
				Transform t = transform;
				MeshFilter filter = GetComponent<MeshFilter>();
				if (filter != null && filter.sharedMesh != null && filter.sharedMesh.vertexCount > 0)
				{
					Bounds local = filter.sharedMesh.bounds;
					Vector3 e = local.extents;
					Bounds world = new Bounds(t.TransformPoint(local.center), Vector3.zero);
					for (int i = 0; i < 8; i++)
					{
						Vector3 corner = local.center + new Vector3((i & 1) != 0 ? e.x : -e.x, (i & 2) != 0 ? e.y : -e.y, (i & 4) != 0 ? e.z : -e.z);
						world.Encapsulate(t.TransformPoint(corner));
					}
					return world;
				}
				return new Bounds(t.position, Vector3.zero);
			}
		}
	}
}
