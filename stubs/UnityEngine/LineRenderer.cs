// Stand-in for UnityEngine.LineRenderer: holds the points, widths and colors of a line; nothing is drawn.
namespace UnityEngine
{
	/// <summary>
	/// The positions, widths and colors are only stored; no line is drawn.
	/// </summary>
	public class LineRenderer : Renderer
	{
		Vector3[] m_Positions = new Vector3[0];
		public bool useWorldSpace = true;
		public float startWidth = 1f;
		public float endWidth = 1f;
		public Color startColor = Color.white;
		public Color endColor = Color.white;

		public LineRenderer() { }

		public void SetVertexCount(int count)
		{
			System.Array.Resize(ref m_Positions, Mathf.Max(0, count));
		}

		public void SetPosition(int index, Vector3 position)
		{
			if (index < 0 || index >= m_Positions.Length)
				throw new System.IndexOutOfRangeException("LineRenderer.SetPosition index out of bounds!");
			m_Positions[index] = position;
		}

		public Vector3 GetPosition(int index) { return m_Positions[index]; }

		public void SetWidth(float start, float end)
		{
			startWidth = start;
			endWidth = end;
		}

		public void SetColors(Color start, Color end)
		{
			startColor = start;
			endColor = end;
		}
	}
}
