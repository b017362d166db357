/// <summary>
/// Two kinds, with Normal at 0 and Scene at 1.
/// </summary>
public enum MOI_Type
{
	Normal,
	Scene
}
