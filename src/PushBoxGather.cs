/*
 * Pulls a pushed box into place. When a PushBox enters this trigger, its interaction is cut and
 * its triggers are switched off. Update then moves its CharacterController to this object's
 * position and runs a Rotate using this object's forward until both finish, after which the box's
 * triggers come back. One box is handled at a time, until that box leaves.
 */
using UnityEngine;

[AddComponentMenu("关卡/机关/箱子收集者")]
public class PushBoxGather : MonoBehaviour
{
    private Rotate rotate;
    private ControllerMoveTarget move;
    private PushBox pushBox;

    public float rotateSpeed;
    public float moveSpeed;

    private bool isCenter;

    // Use this for initialization
    void Start()
    {
        enabled = false;
    }

    void OnTriggerEnter(Collider other)
    {
        // A box is already captured; other boxes are ignored until it exits.
        if (pushBox != null)
        {
            return;
        }

        pushBox = other.GetComponent<PushBox>();
        if (pushBox == null)
        {
            return;
        }
        enabled = true;
        pushBox.StopMutual();
        pushBox.SetTriggerActive(false);
        rotate = new Rotate(pushBox.transform, rotateSpeed, transform.forward);
        CharacterController cc = pushBox.GetComponent<CharacterController>();
        if (cc != null)
        {
            move = new ControllerMoveTarget(cc, transform.position, moveSpeed, true);
        }
    }


    void Update()
    {
        if (pushBox == null)
        {
            return; 
        }
        // Without a CharacterController, move stays null, so nothing runs and the box's triggers
        // stay off until it exits.
        if (move == null || rotate == null)
        {
            return;
        }
        move.Update();
        rotate.Update();
        if (!move.Enable && !rotate.Enable)
        {
            pushBox.SetTriggerActive(true);
            enabled = false;
        }
    }


    void OnTriggerExit(Collider other)
    {
        if (pushBox == null)
        {
            return;
        }
        PushBox getBox = other.GetComponent<PushBox>();
        if (getBox == null)
        {
            return;
        }

        // Only the captured box leaving releases the gatherer, and all state is cleared so the
        // next box can be taken.
        if (pushBox == getBox)
        {
            pushBox.SetTriggerActive(true);
            enabled = false;
            pushBox = null;
            move = null;
            rotate = null;
        }
    }
}
