/*
 * Adds only empty Start and Update methods to ActionEventArgs. Unity does not call these on a
 * class that is not a MonoBehaviour, so this class behaves like its base.
 */
using UnityEngine;

public class ActionEventRole : ActionEventArgs
{

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
