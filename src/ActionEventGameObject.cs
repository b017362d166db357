/*
 * A MonoBehaviour whose Start and Update are empty; it holds no state and does nothing at runtime.
 */
using UnityEngine;

public class ActionEventGameObject : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
