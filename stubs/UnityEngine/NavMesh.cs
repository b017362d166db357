// Stand-in for UnityEngine.NavMesh: no baked navigation mesh exists, so the whole world counts as one open walkable
// plane: every point is on the mesh, paths are straight lines and nothing blocks a NavMesh ray.
namespace UnityEngine
{
	public sealed class NavMesh
	{
		public const int AllAreas = -1;

		public static bool Raycast(Vector3 sourcePosition, Vector3 targetPosition, out NavMeshHit hit, int passableMask)
		{
			hit = new NavMeshHit();
			hit.position = targetPosition;
			hit.distance = (targetPosition - sourcePosition).magnitude;
			hit.hit = false;
			return false;
		}

		public static bool CalculatePath(Vector3 sourcePosition, Vector3 targetPosition, int passableMask, NavMeshPath path)
		{
			if (path == null)
				return false;
			path.m_Corners = new Vector3[] { sourcePosition, targetPosition };
			path.m_Status = NavMeshPathStatus.PathComplete;
			return true;
		}

		public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int allowedMask)
		{
			hit = new NavMeshHit();
			hit.position = sourcePosition;
			hit.distance = 0f;
			hit.hit = true;
			return true;
		}
	}

	public struct NavMeshHit
	{
		public Vector3 position;
		public Vector3 normal;
		public float distance;
		public int mask;
		public bool hit;
	}

	public sealed class NavMeshPath
	{
		internal Vector3[] m_Corners = new Vector3[0];
		internal NavMeshPathStatus m_Status = NavMeshPathStatus.PathInvalid;

		public NavMeshPath() { }

		public Vector3[] corners { get { return (Vector3[])m_Corners.Clone(); } }
		public NavMeshPathStatus status { get { return m_Status; } }
	}

	public enum NavMeshPathStatus
	{
		PathComplete = 0,
		PathPartial = 1,
		PathInvalid = 2
	}
}
