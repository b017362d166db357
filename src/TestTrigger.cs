/*
 * When a collider tagged Player enters this object's trigger, asks the ScriptDataManager singleton
 * to run the script numbered scriptId, logging the contact and then logging again only if
 * RunScript returns true.
 */
using UnityEngine;

public class TestTrigger : MonoBehaviour {

    public int scriptId = 0;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    void OnTriggerEnter(Collider collider)
    {
        if (collider.tag == "Player")
        {
            Debug.Log("Collision happened!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!");
            if (Singleton<ScriptDataManager>.GetInstance().RunScript(scriptId))
                Debug.Log("Script run is ok!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!");
        }
    }
}
