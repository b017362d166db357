// Stand-in for UnityEngine.MeshFilter: holds the mesh of an object (mesh gives an own copy, sharedMesh the shared one).
namespace UnityEngine
{
	public sealed class MeshFilter : Component
	{
		Mesh m_SharedMesh;
		bool m_Owned;

		public MeshFilter() { }

		public Mesh sharedMesh
		{
			get { return m_SharedMesh; }
			set { m_SharedMesh = value; m_Owned = false; }
		}

		public Mesh mesh
		{
			get
			{
				if (m_SharedMesh == null)
				{
					m_SharedMesh = new Mesh();
					m_Owned = true;
				}
				else if (!m_Owned)
				{
					Mesh copy = Instantiate(m_SharedMesh);
					copy.name = m_SharedMesh.name + " Instance";
					m_SharedMesh = copy;
					m_Owned = true;
				}
				return m_SharedMesh;
			}
			set
			{
				m_SharedMesh = value;
				m_Owned = true;
			}
		}
	}
}
