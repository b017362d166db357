/*
 * Places one decal after a delay by casting a ray from the object along its forward axis and
 * passing the chosen hit to the DecalManager singleton. Update adds up GameTime deltas until
 * DelayTime is reached, fires once and disables the component. The hit used is the first
 * non-trigger entry that is terrain, or that has a renderer plus a MeshFilter or MeshCollider. In
 * the editor, OnDrawGizmos draws a forward arrow and a guide line.
 */
using UnityEngine;
using System;

/// <summary>
/// 贴花投射器
/// </summary>
[AddComponentMenu(" 特效/贴花投射器")]
public class DecalRayProjector : MonoBehaviour
{
    /// <summary>
    /// 资源ID
    /// </summary>
    public int DecalResID = 0;
    /// <summary>
    /// 贴花索引号
    /// </summary>
    public int Index = 0;
    /// <summary>
    /// 延时时间
    /// </summary>
    public float DelayTime = 0f;
    /// <summary>
    /// 贴花大小
    /// </summary>
    public Vector3 Size = new Vector3(1f, 1f, 1f);
    /// <summary>
    /// 碰撞层
    /// </summary>
    public LayerMask Layer;
    /// <summary>
    /// 存在时间
    /// </summary>
    public float LifeTime = 1f;
    /// <summary>
    /// 消失时间
    /// </summary>
    public float FadeTime = 1f;

    /// <summary>
    /// Not reset on firing, so re-enabling the component fires again on its next Update.
    /// </summary>
    float timeCount = 0;

    void Start()
    {

    }

    private void Update()
    {
        // Example: with DelayTime 0.5, the decal is made on the first frame where the summed
        // deltas reach 0.5 s.
        timeCount += GameTime.deltaTime;
        if (timeCount >= DelayTime)
        {
            CreatDecal();
            this.enabled = false;
        }
    }

    private void CreatDecal()
    {
        // A resource ID of 0 or below makes no decal, yet Update still disables the component.
        if (DecalResID <= 0)
        {
            return;
        }
        // The ray is 8 units long and limited to the Layer mask. RaycastAll returns hits in no
        // guaranteed order, so the first qualifying entry in the array is used, which is not
        // necessarily the nearest.
        RaycastHit[] hitInfo = Physics.RaycastAll(transform.position, transform.forward, 8f, Layer.value);
        if (hitInfo != null)
        {
            foreach (RaycastHit info in hitInfo)
            {
                // Trigger colliders are passed over, so decals land only on solid colliders.
                if (info.collider.isTrigger)
                {
                    continue;
                }
                // Terrain is accepted without the renderer and mesh checks applied to other
                // colliders.
                Terrain terrain = info.collider.GetComponent<Terrain>();
                if (terrain != null)
                {
                    Singleton<DecalManager>.GetInstance().CreatDecal(DecalResID, info.point, info.normal, info.collider,Index, Size, LifeTime, FadeTime);
                    // Stops at the first accepted hit, so each firing makes at most one decal.
                    break;
                }
                else
                {
                    if (info.collider.renderer == null)
                    {
                        continue;
                    }
                    else
                    {
                        // A non-terrain hit also needs a MeshFilter or a MeshCollider on the
                        // collider's own object.
                        if (info.collider.GetComponent<MeshFilter>() == null
                            && info.collider.GetComponent<MeshCollider>() == null)
                        {
                            continue;
                        }
                        else
                        {
                            Singleton<DecalManager>.GetInstance().CreatDecal(DecalResID, info.point, info.normal, info.collider,Index, Size, LifeTime, FadeTime);
                            break;
                        }
                    }
                }
            }
        }
    }

    void OnDrawGizmos()
    {
        Gizmos.matrix.SetTRS(Vector3.zero, Quaternion.identity, transform.localScale);
        Gizmos.color = Color.blue;

        // Outlines an arrow in the up/forward plane, centred on the object. Its tail runs from 0.5
        // behind to 0.25 ahead at 0.25 above and below the axis. The head widens to 0.5 above and
        // below, with its tip 0.5 ahead.
        Vector3 pos = transform.up * 0.25f + transform.position - transform.forward * 0.5f;
        Vector3 otherPos01 = pos + transform.forward * 0.75f;
        Vector3 otherPos02 = otherPos01 + transform.up * 0.25f;
        Vector3 otherPos03 = transform.forward * 0.5f + transform.position;
        Vector3 otherPos04 = otherPos02 - transform.up;
        Vector3 otherPos05 = otherPos01 - transform.up * 0.5f;
        Vector3 otherPos06 = pos - transform.up * 0.5f;
        Gizmos.DrawLine(pos, otherPos01);
        Gizmos.DrawLine(otherPos01, otherPos02);
        Gizmos.DrawLine(otherPos02, otherPos03);
        Gizmos.DrawLine(otherPos03, otherPos04);
        Gizmos.DrawLine(otherPos04, otherPos05);
        Gizmos.DrawLine(otherPos05, otherPos06);
        Gizmos.DrawLine(otherPos06, pos);
        // Guide line running 5 units along forward.
        Gizmos.DrawLine(transform.position, transform.forward * 5f + transform.position);
    }
}
