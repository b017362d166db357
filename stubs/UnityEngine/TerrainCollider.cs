// Stand-in for UnityEngine.TerrainCollider: flat ground at the terrain's height, reaching far in x and z.
namespace UnityEngine
{
	public class TerrainCollider : Collider
	{
		public const float Reach = 100000f;
		public const float Depth = 10f;

		public TerrainCollider() { }

		internal override Bounds ComputeBounds()
		{
			Vector3 p = transform.position;
			return new Bounds(new Vector3(p.x, p.y - Depth * 0.5f, p.z), new Vector3(Reach * 2f, Depth, Reach * 2f));
		}
	}
}
