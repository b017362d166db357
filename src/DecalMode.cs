/// <summary>
/// Two decal modes, with MESH_COLLIDER at 0 and MESH_FILTER at 1.
/// </summary>
public enum DecalMode
{
	MESH_COLLIDER,
	MESH_FILTER
}
