/*
 * Holds the object at a fixed height above the ground, found by a downward ray of up to 20 units
 * on layers 0, 1 and 13.
 */
using UnityEngine;

public class KeepFloatOnGround : MonoBehaviour {

    public float MaxFollowAngle = 30f;
    public float Height = 5f;

    public bool KeepStartHeight = true;

    int layer = (1 << 0) | (1 << 1) | (1 << 13);

	// Use this for initialization
	void Start () {
        RaycastHit hit;
        if (KeepStartHeight && Physics.Raycast(transform.position, -Vector3.up, out hit, 20f, layer))
        {
            // The starting gap becomes the height to keep.
            Height = hit.distance;
        }
	}
	
	// Update is called once per frame
	void Update () {
        RaycastHit hit;
        if(Physics.Raycast(transform.position,-Vector3.up,out hit,20f,layer))
        {
            // Ground steeper than MaxFollowAngle leaves the object where it is; with 30, a
            // 40-degree slope is ignored.
            if (Vector3.Angle(Vector3.up, hit.normal) > MaxFollowAngle)
                return;

             // For example, a ground hit at y 2 with Height 5 puts the object at y 7, keeping x
             // and z.
             var v =  Vector3.up * Height + hit.point ;
             transform.position = new Vector3(transform.position.x, v.y,transform.position.z);
        }	
	}
}
