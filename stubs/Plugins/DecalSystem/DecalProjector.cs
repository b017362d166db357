// Stand-in for the decal system's DecalProjector: a projector made from its settings.
using UnityEngine;

namespace Edelweiss.DecalSystem
{
	public class DecalProjector : DecalProjectorBase
	{
		public DecalProjector(Vector3 position, Quaternion rotation, Vector3 scale, float cullingAngle, float meshOffset, int uv1RectangleIndex, int uv2RectangleIndex)
		{
			Position = position;
			Rotation = rotation;
			Scale = scale;
			CullingAngle = cullingAngle;
			MeshOffset = meshOffset;
			UV1RectangleIndex = uv1RectangleIndex;
			UV2RectangleIndex = uv2RectangleIndex;
		}
	}
}
