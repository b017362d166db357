/*
 * Turns one QTE role into a ragdoll and pushes its chest bone away from the other role, all in a
 * single frame. Init uses m_bIsSource to pick which role flies and fails unless both roles exist.
 * Update switches the ragdoll on, applies the force, calls Quit and returns false, so the work is
 * done once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 布娃娃的做法
/// </summary>
public class QTEBevRagDoll:QTEBev
{
    #region Expose
    public bool m_bIsSource { get; private set; }

    public float m_fForce { get; private set; }
    #endregion
    
    #region Construct
    public QTEBevRagDoll() : base()
    {
        isMultiBev = false;
    }

    public QTEBevRagDoll(QTEBevRagDoll clone) : base(clone)
    {
        isMultiBev = false;
        m_bIsSource = clone.m_bIsSource;
        m_fForce = clone.m_fForce;
    }

    public override QTEBev Clone()
    {
        return new QTEBevRagDoll(this);
    }

    public override bool Init(QTEBase qte)
    {
        if (!base.Init(qte))
            return false;
        //使自身变为布娃娃，然后给身上施加力
        if (m_bIsSource)
        {
            theFlyRole = m_cQTE.GetSourceRole();
            giveForceRole = m_cQTE.GetTargetRole();
        }
        else
        {
            theFlyRole = m_cQTE.GetTargetRole();
            giveForceRole = m_cQTE.GetSourceRole();
        }

        if (theFlyRole == null || giveForceRole == null)
            return false;

        return true;
    }

    public override void TextRead(List<string> infoList, ref int index)
    {
        base.TextRead(infoList, ref index);
        m_bIsSource = infoList[index++].StartsWith("TRUE") ? true : false;
        m_fForce = float.Parse(infoList[index++]);
    }
    #endregion
    

    #region Override

    public override bool Update()
    {
        // Update does not call base.Update, so this null check is its only guard.
        if (theFlyRole == null || giveForceRole == null)
            return false;

        theFlyRole.ChangeRagdoll(true);

        GameObject chestBone = theFlyRole.RoleChildObj.GetGoByType(RoleChildType.RCT_BONE_CHEST);

        // Without a chest bone or its rigidbody, the ragdoll is still switched on but no force is
        // applied.
        if (chestBone != null && chestBone.transform.rigidbody != null)
        {
            // The force points from the pushing role towards the flying one. For example, a pusher
            // at (0,0,0) and a flyer at (3,0,4) give the direction (0.6,0,0.8), scaled by
            // m_fForce.
            Vector3 ff = theFlyRole.GetPos() - giveForceRole.GetPos();

            chestBone.transform.rigidbody.AddForce(ff.normalized * m_fForce);
        }

        Quit();

        return false;
    }
    public override void Quit()
    {
        base.Quit();

        theFlyRole = null;
        giveForceRole = null;
    }

    #endregion

    #region Private
    /// <summary>
    /// 飞出去的角色
    /// </summary>
    private Role theFlyRole;

    /// <summary>
    /// 施加力的角色
    /// </summary>
    private Role giveForceRole;
    #endregion
}
