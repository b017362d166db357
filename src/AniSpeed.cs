using UnityEngine;

public class AniSpeed : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
		// Speed 0.1 plays the clip at a tenth of normal rate; the state must exist on this
		// object's animation.
		animation["gongji1"].speed=0.1f;
		animation.CrossFade("gongji1");

	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
