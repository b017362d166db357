// Stand-in for UnityEngine.CollisionFlags: where CharacterController.Move touched something.
namespace UnityEngine
{
	[System.Flags]
	public enum CollisionFlags
	{
		None = 0,
		Sides = 1,
		CollidedSides = 1,
		Above = 2,
		CollidedAbove = 2,
		Below = 4,
		CollidedBelow = 4
	}
}
