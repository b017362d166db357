using UnityEngine;

/*
	用来激活摄像机
*/
public class ActiveCamera : MonoBehaviour 
{
	public string ClassName = "ActiveCamera";
	// Use this for initialization
	void Awake () 
	{
		// Force-enables the attached camera on load. The object must have a camera component.
		camera.enabled = true;
	}
}
