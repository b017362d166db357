/// <summary>
/// Easing kinds; LINEAR, with value 0, is the only member declared.
/// </summary>
public enum EASING_TYPE
{
	LINEAR
}
