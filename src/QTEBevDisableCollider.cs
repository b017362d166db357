/*
 * A Unity component whose Start and Update hooks are empty.
 */
using UnityEngine;

public class QTEBevDisableCollider : MonoBehaviour {

    public QTEBevDisableCollider()
    {

    }

	void Start () {
	
	}
	
	void Update () {
	
	}
}
