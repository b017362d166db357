/*
 * Approximates a box-shaped hit area with capsule sweeps. Each Update scales Size by the local
 * scale and lays a capsule along the longer of the X and Y axes, with a radius of half the shorter
 * one. It sweeps that capsule through the Z depth, forward from the near face and back from the
 * far face. Every hit goes to TouchAGameObject between StartHandle and LastHandle. The gizmo draws
 * the box and the capsule end spheres.
 */
using UnityEngine;

/** 类似矩形射线
 * 为了保证区域内所有地方都能只触发一次。
 * 
 * 参数含义：
 *          比如矩形宽为X，长为Y,射线方向为Z。
 *          由：射线从以对象位置为中心，Z轴正方向的Z/2处往对象位置，
 *              Z轴负方向的Z/2处往对象位置两个方向发出。
 *          多个射线组成的区域为X * Y。
 */
[AddComponentMenu("碰撞检测/类似矩形射线区域")]
public class ColliderCheckBoxAreaRay : ColliderCheckRay
{
    public Vector3 Size = new Vector3(1, 1, 1);

    Vector3 currentSize;
    Vector3 topNearPoint;
    Vector3 bottomNearPoint;
    Vector3 topFarPoint;
    Vector3 bottomFarPoint;

    protected override void Start()
    {
        base.Start();
    }

    public override void OpenCheck()
    {
        base.OpenCheck();
    }

    protected override void Update()
    {
        currentSize.x = Size.x * base.transform.localScale.x;
        currentSize.y = Size.y * base.transform.localScale.y;
        currentSize.z = Size.z * base.transform.localScale.z;

        StartHandle();

        // For example, Size (1, 3, 2) at unit scale chooses the up axis, radius 0.5, capsule
        // length 3 and depth 2.
        if (Mathf.Abs(currentSize.y) > Mathf.Abs(currentSize.x))
        {
            Raycast(base.transform.up, base.transform.forward, Mathf.Abs(currentSize.x) * 0.5f, Mathf.Abs(currentSize.y), Mathf.Abs(currentSize.z));
        }
        else
        {
            Raycast(base.transform.right, base.transform.forward, Mathf.Abs(currentSize.y) * 0.5f, Mathf.Abs(currentSize.x), Mathf.Abs(currentSize.z));
        }

        LastHandle();
    }

    private int GetAmount(float r, float length)
    {
        // Rounds the division up: r 0.5 and length 1.2 give 2 plus 1, so 3.
        int num = (int)(length / r);
        if (length % r != 0)
            num += 1;
        return num;
    }

    /** 用胶囊体来绘制矩形
     * */
    private void Raycast(Vector3 capsuleDirection, Vector3 castDirection, float r, float length, float castLength)
    {
        capsuleDirection = capsuleDirection.normalized;
        castDirection = castDirection.normalized;
        // The cast starts half the depth behind the object, so the swept volume is centred on its
        // position.
        var point = -castDirection * castLength * 0.5f + base.transform.position;

        // The end centres are inset by r, so in the example above they are 1.0 to
        // either side and the caps reach 1.5.
        float d = (length - 2 * r) * 0.5f;
        topNearPoint = point + capsuleDirection * d;
        bottomNearPoint = point + (-capsuleDirection) * d;

        RaycastHit[] hits = Physics.CapsuleCastAll(topNearPoint, bottomNearPoint, r, castDirection, castLength, (int)EffectiveLayer);
        foreach (var hit in hits)
        {
            TouchAGameObject(hit.collider, hit.point, hit.normal);
        }

        topFarPoint = topNearPoint + castDirection * castLength;
        bottomFarPoint = bottomNearPoint + castDirection * castLength;
        // The reverse cast from the far face covers the same volume from the other side, so a
        // collider can be reported by both casts.
        RaycastHit[] hits2 = Physics.CapsuleCastAll(topFarPoint, bottomFarPoint, r, -castDirection, castLength, (int)EffectiveLayer);
        foreach (var hit in hits2)
        {
            TouchAGameObject(hit.collider, hit.point, hit.normal);
        }
    }

    Vector3[] Getpoint(Vector3 capsuleDirection, Vector3 castDirection, float r, float length, float castLength)
    {
        capsuleDirection = capsuleDirection.normalized;
        castDirection = castDirection.normalized;
        var point = -castDirection * castLength * 0.5f + base.transform.position;

        // As in Raycast, these centres are inset by r, so the drawn spheres sit inside the box.
        float d = (length - 2 * r) * 0.5f;
        Vector3 p0 = point + capsuleDirection * d;
        Vector3 p1 = point + (-capsuleDirection) * d;
        Vector3 p2 = p0 + castDirection * castLength;
        Vector3 p3 = p1 + castDirection * castLength;
        return new Vector3[] { p0, p1, p2, p3 };
    }

    private void OnDrawGizmos()
    {
        if (!enabled)
            return;

        Gizmos.color = Color.cyan;
        Vector3 vec = Vector3.zero;

        vec.x = Size.x * base.transform.localScale.x;
        vec.y = Size.y * base.transform.localScale.y;
        vec.z = Size.z * base.transform.localScale.z;

        Vector3[] ps;
        float r;
        if (Mathf.Abs(vec.y) > Mathf.Abs(vec.x))
        {
            ps = Getpoint(transform.up, transform.forward, Mathf.Abs(vec.x) * 0.5f, Mathf.Abs(vec.y), Mathf.Abs(vec.z));
            r = Mathf.Abs(vec.x) * 0.5f;
        }
        else
        {
            ps = Getpoint(transform.right, transform.forward, Mathf.Abs(vec.y) * 0.5f, Mathf.Abs(vec.x), Mathf.Abs(vec.z));
            r = Mathf.Abs(vec.y) * 0.5f;
        }

        foreach (var vector3 in ps)
        {
            Gizmos.DrawSphere(vector3, r);
        }

        // The matrix applies position, rotation and scale, so the cube is drawn from the unscaled
        // Size.
        Gizmos.matrix = base.transform.localToWorldMatrix;
        Gizmos.DrawCube(Vector3.zero, Size);
    }
}
