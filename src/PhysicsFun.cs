/*
 * ThrowObject ignores its arguments and always returns true.
 */
using UnityEngine;

//投掷物
class PhysicsFun : MonoBehaviour
{

	public static bool ThrowObject( GameObject obj, Vector3 forceVec )
	{

		return true;
	}

}
