using UnityEngine;

public class DragRigidbody : MonoBehaviour
{
    // The force which pulls the rigidbody towards the mouse
    static float spring = 50.0f;
    // The force which dampens the rigidbody
    static float damper = 5.0f; 
    // The drag used while dragging
    static float drag = 10.0f;
    // The angular drag used while dragging
    static float angularDrag = 5.0f;
    // The distance of the rigidbody from your "mouse" when grabbing
    static float distance = 0.2f; 

    /// <summary>
    /// Creates a kinematic mouse body joined by a spring to dragHandle's rigidbody. It returns null
    /// when there is no handle. The handle needs a rigidbody, because its drag values are
    /// overwritten with the fixed values above.
    /// </summary>
    public static GameObject GetRigidbodyDragger(GameObject dragHandle)
    {
        // Draging helpers
        if (dragHandle)
        {
            // make mouse rigidbody
            GameObject mouseObjectWithRigidbody = new GameObject("Rigidbody dragger");
            Rigidbody rigid = mouseObjectWithRigidbody.AddComponent<Rigidbody>();
            SpringJoint js = mouseObjectWithRigidbody.AddComponent<SpringJoint>();
            rigid.isKinematic = true;

            // Move object to the drag handle
            js.transform.position = dragHandle.transform.position;

            // Set spring params
            js.anchor = Vector3.zero;
            js.spring = spring;
            js.damper = damper;
            js.maxDistance = distance;

            js.connectedBody = dragHandle.rigidbody;
            js.connectedBody.drag = drag;
            js.connectedBody.angularDrag = angularDrag;

            return mouseObjectWithRigidbody;
        }
        return null;
    }
}
