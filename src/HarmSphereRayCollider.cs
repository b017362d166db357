/*
 * Sweeps a sphere of the given radius from last frame's position to the current one. A hit on a
 * HurtGameObject becomes the target, and any other hit destroys this object.
 */
using UnityEngine;

public class HarmSphereRayCollider : HarmRay
{
    public float radius = 0;

    Vector3 lastPosition;

    protected override void Start()
    {
        base.Start();

        lastPosition = transform.position;
    }

    protected override void Update()
    {
        base.Update();

        // This is stored after base.Update, so the next cast covers the next frame's movement.
        lastPosition = transform.position;
    }

    protected override HurtGameObject[] CheckHurtTarget()
    {

        RaycastHit hitInfo;
        bool hitRst = Physics.SphereCast(lastPosition, radius, transform.position - lastPosition, out hitInfo, (transform.position - lastPosition).magnitude, (int)effectiveLayer);

        if (hitRst)
        {
            HurtGameObject hurtGo = hitInfo.collider.GetComponent<HurtGameObject>();
            if (hurtGo != null)
            {
                return new HurtGameObject[] { hurtGo };
            }
            else
            {
                Destroy(gameObject);
            }



        }

        return null;
    }

    /// <summary>
    /// Draws both ends of the sweep and the path between them in the editor.
    /// </summary>
    void OnDrawGizmos()
    {
        Gizmos.color = Color.yellow;

        Gizmos.DrawSphere(lastPosition, radius);

        Gizmos.DrawSphere(transform.position, radius);

        Gizmos.DrawLine(lastPosition, transform.position);
    }
}
