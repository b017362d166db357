/// <summary>
/// Two transform modes, TO as 0 and BY as 1.
/// </summary>
public enum TRANSFORM_MOD
{
	TO = 0, // 参数模式
	BY = 1, // 参考模式
}
