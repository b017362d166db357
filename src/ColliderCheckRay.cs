/*
 * Base of the detectors that find hits by casting (rays, sphere and capsule sweeps, overlaps)
 * instead of by collider messages. The component is off until OpenCheck and goes off again at
 * CloseCheck, so the subclass's Update only casts while checking. Each frame a subclass calls
 * StartHandle, passes every hit to TouchAGameObject and ends with LastHandle: a GameObject touched
 * for the first time raises OnHitEnter, every touch raises OnHitStay, and a GameObject touched
 * last frame but not this one raises OnHitExit. Hits on the detector's own colliders are ignored.
 */
using UnityEngine;
using System.Collections.Generic;

public class ColliderCheckRay : ColliderCheckObject
{
    /// <summary>
    /// GameObjects touched in the previous and in the current frame, by instance id.
    /// </summary>
    private Dictionary<int, HitEventArgs> lastTouched = new Dictionary<int, HitEventArgs>();
    private Dictionary<int, HitEventArgs> curTouched = new Dictionary<int, HitEventArgs>();

    private Collider[] ownColliders;

    protected override void Start()
    {
        base.Start();
        ownColliders = GetComponentsInChildren<Collider>();
        if (!IsChecking())
        {
            enabled = false;
        }
    }

    protected virtual void Update()
    {
    }

    public override void OpenCheck()
    {
        base.OpenCheck();
        lastTouched.Clear();
        curTouched.Clear();
        enabled = true;
    }

    public override void CloseCheck()
    {
        base.CloseCheck();
        // Everything still touched is left when checking stops.
        foreach (HitEventArgs e in lastTouched.Values)
        {
            EventCall(OnHitExit, this, e);
        }
        lastTouched.Clear();
        curTouched.Clear();
        enabled = false;
    }

    public override bool IsChecking()
    {
        return base.IsChecking() && enabled;
    }

    /// <summary>
    /// Begins one frame of casting.
    /// </summary>
    protected void StartHandle()
    {
        curTouched.Clear();
    }

    /// <summary>
    /// Reports one hit of this frame; several hits on the same GameObject count once.
    /// </summary>
    protected void TouchAGameObject(Collider other, Vector3 point, Vector3 normal)
    {
        if (other == null || IsOwnCollider(other))
        {
            return;
        }

        int id = other.gameObject.GetInstanceID();
        if (curTouched.ContainsKey(id))
        {
            return;
        }

        HitEventArgs e = new HitEventArgs(other, point, normal);
        curTouched.Add(id, e);
        if (!lastTouched.ContainsKey(id))
        {
            EventCall(OnHitEnter, this, e);
        }
        EventCall(OnHitStay, this, e);
    }

    /// <summary>
    /// Ends one frame of casting: what was touched before and not now is left.
    /// </summary>
    protected void LastHandle()
    {
        foreach (KeyValuePair<int, HitEventArgs> pair in lastTouched)
        {
            if (!curTouched.ContainsKey(pair.Key))
            {
                EventCall(OnHitExit, this, pair.Value);
            }
        }

        Dictionary<int, HitEventArgs> swap = lastTouched;
        lastTouched = curTouched;
        curTouched = swap;
        curTouched.Clear();
    }

    protected HitEventArgs CreatEvent(RaycastHit hit)
    {
        return new HitEventArgs(hit.collider, hit.point, hit.normal);
    }

    private bool IsOwnCollider(Collider other)
    {
        if (ownColliders == null)
        {
            return false;
        }
        for (int i = 0; i < ownColliders.Length; i++)
        {
            if (ownColliders[i] == other)
            {
                return true;
            }
        }
        return false;
    }
}
