/*
 * Logs the name of each collider entering or leaving the ColliderCheckObject on the same
 * GameObject.
 */
using UnityEngine;

public class ColliderCheckTest : MonoBehaviour
{
	void Start ()
	{
		// Assignment replaces any handler set earlier instead of adding to it.
		GetComponent<ColliderCheckObject>().OnHitEnter=OnHitEnter;
		GetComponent<ColliderCheckObject>().OnHitExit = OnHitExit;
	}
	
	void Update ()
	{
	
	}

	private void OnHitEnter(object sender, HitEventArgs e)
	{
		Debug.Log(e.collider.name+"........................................enter");
	}

	private void OnHitExit(object sender, HitEventArgs e)
	{
		Debug.Log(e.collider.name + "........................................exit");
	}
}
