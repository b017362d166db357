/*
 * Each frame, sweeps a capsule through a slab of depth Width in front of and behind the object.
 * One cast runs backward from the current front face and the other runs forward from the previous
 * frame's rear face; both pass their hits to TouchAGameObject. OpenCheck and the end of each
 * Update reset the stored rear position.
 */
using UnityEngine;

/** 加入运动的胶囊线型
 * 这样可以大幅度降低特效扫到的东西未注册碰撞的几率
 * 比纯纯的胶囊碰撞开销小些。
 */
[AddComponentMenu("碰撞检测/移动胶囊射线碰撞")]
public class ColliderCheckCapsuleMoveRay : ColliderCheckRay
{
    //新的走位点
    private Vector3 lastTopPoint;
    private Vector3 lastBottomPoint;

    public float Height = 2;    //上下的长度
    public float Width = 0.5f;  //检测的长度
    public float Radius = 0.5f;  //半径

    private Vector3 forwardVec = Vector3.zero; //前方向的length/2*forward向量
    private Vector3 upVec = Vector3.zero;
    protected override void Start()
    {
        base.Start();
        // These offsets use the orientation at Start and are not recomputed, so later rotation or
        // changes to Width and Height do not move them.
        forwardVec = base.transform.forward * 0.5f * Width;
        upVec = base.transform.up * (Height * 0.5f);
        SetLastPoint();
    }

    public override void OpenCheck()
    {
        base.OpenCheck();
        SetLastPoint();
    }

    protected override void Update()
    {
        Vector3 curTop = forwardVec + base.transform.position + upVec;
        Vector3 curBottom = forwardVec + base.transform.position - upVec;

        StartHandle();

        // With Width 0.5, the front capsule sits 0.25 ahead and sweeps 0.5 back to 0.25 behind.
        RaycastHit[] curHit = Physics.CapsuleCastAll(curTop, curBottom, Radius, -transform.forward, Width, EffectiveLayer);
        RaycastHit[] lashHit = Physics.CapsuleCastAll(lastTopPoint, lastBottomPoint, Radius, transform.forward, Width, EffectiveLayer);

        if (curHit != null)
        {
            foreach (RaycastHit hit in curHit)
            {
                TouchAGameObject(hit.collider, hit.point, hit.normal);
            }
        }

        if (lashHit != null)
        {
            foreach (RaycastHit hit in lashHit)
            {
                TouchAGameObject(hit.collider, hit.point, hit.normal);
            }
        }

        LastHandle();

        SetLastPoint();
    }

    private void SetLastPoint()
    {
        lastTopPoint = -forwardVec  + base.transform.position + upVec;
        lastBottomPoint = -forwardVec + base.transform.position - upVec;
    }

    void OnDrawGizmos()
    {
        if (!enabled)
            return;
        Gizmos.color = Color.cyan;
        GizmosDrawFunction.DrawCapsuleLine(base.transform.position, transform.up, transform.forward, Height, Width, Radius);
    }

}
