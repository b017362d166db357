// Stand-in for UnityEngine.Flare: a lens flare asset, held only.
namespace UnityEngine
{
	public sealed class Flare : Object
	{
		public Flare() { }
	}
}
