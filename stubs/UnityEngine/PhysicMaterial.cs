// Stand-in for UnityEngine.PhysicMaterial: friction and bounce values, held only.
namespace UnityEngine
{
	public class PhysicMaterial : Object
	{
		public float dynamicFriction = 0.6f;
		public float staticFriction = 0.6f;
		public float bounciness;

		public PhysicMaterial() { }
		public PhysicMaterial(string name) { this.name = name; }
	}
}
