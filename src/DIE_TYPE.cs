/// <summary>
/// Four death handling kinds, implicitly numbered 0 to 3; RAGDOLL is the default value.
/// </summary>
public enum DIE_TYPE
{
	RAGDOLL,
	ANIMATION,
	QTE,
	Destroy
}
