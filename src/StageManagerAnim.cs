/// <summary>
/// Singleton that only holds the shared constant m_MinPoint, 0.001.
/// </summary>
public class StageManagerAnim : Singleton<StageManagerAnim>
{
	public const float m_MinPoint = 0.001f;
}
