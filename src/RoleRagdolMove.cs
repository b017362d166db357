/*
 * Launches a role as a ragdoll and keeps the role's transform on the ragdoll's root body until the
 * root comes to rest. SetActor picks the root Rigidbody from the ROOT ragdoll entry, or else the
 * first Rigidbody under the body, and collects the bodies that have no Joint. The first Update
 * turns the ragdoll on and applies the impulses. Later calls track the root and end once it stops.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RoleRagdolMove:RoleBev
{

    public Vector3 Force;
    private float timeCount;
    private Rigidbody rootRigibody;
    private Vector3 lastPos;
    /// <summary>
    /// This is a squared distance, not a speed: the root counts as stopped when it moves no more
    /// than this over one checkTime window.
    /// </summary>
    private const float stopSpeed=0.00001f;
    private const float checkTime=0.2f;
    private List<Rigidbody> rigibodys;
    public override void SetActor(Role theRole)
    {
        base.SetActor(theRole);
        if (role.roleGameObject.RagdollTrans.ContainsKey(CHILD_RAGDOLL_POINT.ROOT))
        {
            rootRigibody = role.roleGameObject.RagdollTrans[CHILD_RAGDOLL_POINT.ROOT];
        }
        if (rootRigibody == null)
        {
            rootRigibody = role.roleGameObject.RoleBody.GetComponentInChildren<Rigidbody>();
        }
        rigibodys = new List<Rigidbody>();
        if (role.roleGameObject.Rigidbodys!=null)
        {
            foreach (Rigidbody rigi in role.roleGameObject.Rigidbodys)
            {
                if (rigi.GetComponent<Joint>() == null)
                {
                    rigibodys.Add(rigi);
                }
            }
        }
      
    }
    public override bool Update()
    {
        if (!base.Update())
        {
            return false;
        }
        if (rootRigibody == null)
        {
            return false;
        }
        if (!isStarted)
        {
            role.ChangeRagdoll(true);
            if (rigibodys.Count > 0)
            {
                foreach (Rigidbody rigi in rigibodys)
                {
                    if (rigi == rootRigibody)
                    {
                        rigi.AddForce(Force);
                    }
                    else
                    {
                        // Jointless bodies other than the root get a fixed 500-unit push along
                        // Force's direction plus the same random spin on all three axes.
                        rigi.AddForce(Force.normalized * 500);
                        float spin = UnityEngine.Random.Range(-100000f, 100000f);
                        rigi.angularVelocity = new Vector3(spin, spin, spin);
                    }
                }
            }
            lastPos = rootRigibody.transform.position;
            isStarted = true;
        }
        role.GetTrans().position = rootRigibody.transform.position;
        rootRigibody.transform.position = role.GetTrans().position;
        // Example: a root that moves 0.003 units in a 0.2 second window gives 0.000009, at or
        // under the limit, so the ragdoll is switched off and Update ends; a zero lastPos skips
        // the test.
        if (timeCount >= checkTime)
        {
            if (lastPos != Vector3.zero)
            {
                if ((lastPos - rootRigibody.transform.position).sqrMagnitude <= stopSpeed)
                {
                    role.roleGameObject.EnableRagdoll(false);
                    return false;
                }
            }
            timeCount = 0;
            lastPos = rootRigibody.transform.position;
        }
        timeCount += GameTime.deltaTime;
        return true;
    }
    public override void Reset()
    {
        base.Reset();
        timeCount = 0;
    }
}
