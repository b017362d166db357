// Stand-in for the decal system's DecalsMeshCutter: trims the active projector's triangles to its box.
namespace Edelweiss.DecalSystem
{
	public class DecalsMeshCutter
	{
		/// <summary>Drops the triangles of the active projector that lie wholly outside its box (none are split).</summary>
		public void CutDecalsPlanes(DecalsMesh decalsMesh)
		{
			if (decalsMesh != null)
				decalsMesh.CutActiveProjector();
		}
	}
}
