/*
 * On start, sends this object's NavMeshAgent toward one fixed world position.
 */
using UnityEngine;

public class NavTest : MonoBehaviour {

	// Use this for initialization
	void Awake () {
	
	}

	
	
	void Start () {
		NavMeshAgent navMeshAgent=transform.GetComponent<NavMeshAgent>();
		navMeshAgent.destination=new Vector3(20.26111f,209.9445f,41.45393f);


	}
}
