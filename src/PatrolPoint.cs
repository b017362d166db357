/*
 * Caches the object's position once at Awake as a patrol waypoint.
 */
using UnityEngine;

public class PatrolPoint : MonoBehaviour
{
	public Vector3 position;

	void Awake()
	{
		position = transform.position;
	}
}
