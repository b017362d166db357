/// <summary>
/// Contract with a single parameterless Create method that returns nothing.
/// </summary>
public interface IFactory
{
	void Create();
}
