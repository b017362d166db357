/*
 * Moves its object between two configured points when the player steps onto its trigger, carrying
 * the player's transform by the same offset. Trigger entry records the player and calls MoveStart.
 * After the delay, Update interpolates both the object and the player over the cost time. The trip
 * pauses when the player leaves and resumes from m_fProgress on re-entry. Each completed trip
 * flips the direction, so the next trip goes back.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Collider))]
public class SGMonoMove : StageGateMonoBase
{
    private Vector3 m_vecStartPos;
    private Vector3 m_vecEndPos;
    private float m_fCostTime;
    private float m_ftimedelay;
    /// <summary>
    /// Direction of the current or next trip; flipped when a trip completes.
    /// </summary>
    private bool m_bFromStartPosToEndPos = true;
    //role move
    private Vector3 m_vecRoleStart;
    private Vector3 m_vecRoleEnd;
    //move
    private bool m_bStart;
    private float m_fStartTime;
    /// <summary>
    /// Separate from GetEnable: true only while a trip is running or waiting out its delay. It is
    /// cleared by Reset, by trip completion and by the player leaving.
    /// </summary>
    private bool m_bEnable;
    private float m_fDelayStartTime;
    /// <summary>
    /// Fraction of the current trip already done. It is kept across a pause so the trip can resume,
    /// and reset to 0 on arrival.
    /// </summary>
    private float m_fProgress;

    public override void Reset()
    {
        base.Reset();
        this.m_bEnable = false;
    }

    public override void Load()
    {
        base.Load();
    }

    public override void Save()
    {
        base.Save();
    }

    public override void Setting(List<string> args)
    {
        base.Setting(args);

        // Eight values from position 3: start x, y, z, end x, y, z, the cost time in seconds, then
        // the delay.
        int iIndex = 3;
        float x = Convert.ToSingle(args[iIndex++]);
        float y = Convert.ToSingle(args[iIndex++]);
        float z = Convert.ToSingle(args[iIndex++]);
        m_vecStartPos = new Vector3(x, y, z);
        x = Convert.ToSingle(args[iIndex++]);
        y = Convert.ToSingle(args[iIndex++]);
        z = Convert.ToSingle(args[iIndex++]);
        m_vecEndPos = new Vector3(x, y, z);
        m_fCostTime = Convert.ToSingle(args[iIndex++]);
        m_ftimedelay = Convert.ToSingle(args[iIndex++]);
    }

    public override bool Excute()
    {
        if (!base.Excute())
        {
            return false;
        }
        this.MoveStart();
        return true;
    }

    public override bool Excute(StageGateTriggerArgs args)
    {
        if (!base.Excute(args))
        {
            return false;
        }
        return true;
    }

    protected override void Start()
    {
        this.Reset();
    }

    void Update()
    {
        if (!this.GetEnable())
        {
            return;
        }
        if (!this.m_bEnable)
        {
            return;
        }
        //delay
        if (GameTime.time - m_fDelayStartTime < m_ftimedelay)
        {
            // The delay counts from the latest MoveStart, so each re-entry waits it out again
            // before motion resumes.
            return;
        }

        // The offset points from the trip's origin to its target, so the player's end lies one
        // offset from the player's start whichever way the trip goes.
        Vector3 offsetPos = Vector3.zero;
        if (this.m_bFromStartPosToEndPos)
        {
            offsetPos = this.m_vecEndPos - this.m_vecStartPos;
        }
        else
        {
            offsetPos = this.m_vecStartPos - this.m_vecEndPos;
        }
        // The role's start and end are captured when a trip starts or resumes, on the first frame
        // after the delay, so the player moves by the same offset as the platform.
        if (!this.m_bStart)
        {
            this.m_bStart = true;
            // Backdating resumes a trip midway: with progress 0.5 and cost time 4, the start time
            // becomes now minus 2 and the role's start is placed half an offset behind its current
            // position, so the first lerp is 0.5 again.
            this.m_vecRoleStart = this.m_cRole.GetPos() - offsetPos * this.m_fProgress;
            this.m_vecRoleEnd = this.m_vecRoleStart + offsetPos;
            this.m_fStartTime = GameTime.time - this.m_fProgress * this.m_fCostTime;
        }
        Vector3 startPos = Vector3.zero;
        Vector3 endPos = Vector3.zero;
        Vector3 roleStartPos = Vector3.zero;
        Vector3 roleEndPos = Vector3.zero;
        // Only the platform endpoints swap with direction; the role endpoints already follow the
        // signed offset.
        if (this.m_bFromStartPosToEndPos)
        {
            startPos = this.m_vecStartPos;
            endPos = this.m_vecEndPos;
            roleStartPos = this.m_vecRoleStart;
            roleEndPos = this.m_vecRoleEnd;
        }
        else
        {
            startPos = this.m_vecEndPos;
            endPos = this.m_vecStartPos;
            roleStartPos = this.m_vecRoleStart;
            roleEndPos = this.m_vecRoleEnd;
        }
        float lerpTime = 0.0f;
        // A cost time of zero or less completes the trip on the first frame after the delay.
        if (m_fCostTime <= 0)
        {
            lerpTime = 1.0f;
        }
        else
        {
            lerpTime = (GameTime.time - this.m_fStartTime) / this.m_fCostTime;
        }
        // On arrival, both transforms are snapped to their ends so no fraction of a step is left
        // over.
        if (lerpTime >= 1.0f)
        {
            this.m_bEnable = false;
            this.m_fProgress = 0f;
            transform.position = endPos;
            this.m_cRole.GetTrans().position = roleEndPos;
            this.m_bFromStartPosToEndPos = !this.m_bFromStartPosToEndPos;
        }
        else
        {
            Vector3 pos = Vector3.Lerp(startPos, endPos, lerpTime);
            Vector3 rpos = Vector3.Lerp(roleStartPos, roleEndPos, lerpTime);
            this.m_fProgress = lerpTime;
            transform.position = pos;
            this.m_cRole.GetTrans().position = rpos;
        }
    }

    public void MoveStart()
    {
        this.m_bEnable = true;
        this.m_bStart = false;
        this.m_fDelayStartTime = GameTime.time;
    }

    private void OnTriggerEnter(Collider other)
    {
        if (!this.GetEnable())
        {
            return;
        }
        // Only a Player entering starts a trip; other roles and objects are ignored.
        Role role = NS_RoleBaseFun.RoleBaseFun.GetRoleScriptFromGo(other.gameObject );
        if (role != null)
        {
            if (role is Player)
            {
                m_cRole = role;
                this.MoveStart();
            }
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (!this.GetEnable())
        {
            return;
        }
        Role role = NS_RoleBaseFun.RoleBaseFun.GetRoleScriptFromGo(other.gameObject);
        if (role != null)
        {
            if (role is Player)
            {
                // Leaving only pauses the trip. m_fProgress is kept, so the next entry resumes
                // where the trip stopped.
                this.m_bEnable = false;
            }
        }
    }
}
