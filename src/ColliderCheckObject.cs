/*
 * Base of the hit detectors (碰撞检测). A detector is switched on with OpenCheck and off with
 * CloseCheck, and reports what it touches through three handlers: OnHitEnter when a collider is
 * first touched, OnHitStay while it stays touched, OnHitExit when it is left. EffectiveLayer is
 * the layer mask that ray and overlap detectors test against. GetAllCollider gives the colliders
 * that belong to the detector itself, so owners can keep them from hitting each other.
 */
using UnityEngine;

public class ColliderCheckObject : MonoBehaviour
{
    public ColliderCheckHandle OnHitEnter;
    public ColliderCheckHandle OnHitStay;
    public ColliderCheckHandle OnHitExit;

    /// <summary>
    /// 有效检测层
    /// </summary>
    public LayerMask EffectiveLayer = -1;

    private bool m_bChecking;

    protected virtual void Start()
    {
    }

    /// <summary>
    /// 开启检测
    /// </summary>
    public virtual void OpenCheck()
    {
        m_bChecking = true;
    }

    /// <summary>
    /// 关闭检测
    /// </summary>
    public virtual void CloseCheck()
    {
        m_bChecking = false;
    }

    public virtual bool IsChecking()
    {
        return m_bChecking;
    }

    public virtual Collider[] GetAllCollider()
    {
        return GetComponentsInChildren<Collider>();
    }

    /// <summary>
    /// Calls handle, if any, with sender and e.
    /// </summary>
    protected void EventCall(ColliderCheckHandle handle, object sender, HitEventArgs e)
    {
        if (handle != null && e != null)
        {
            handle(sender, e);
        }
    }
}
