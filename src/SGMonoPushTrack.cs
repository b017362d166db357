/*
 * Moves an object along an animation clip as the player pushes it. Each frame that F is held
 * inside the trigger adds the power to a clip time, samples the clip there and keeps the player at
 * the same offset from the object. Start loads the prompt texture and readies the clip. Update
 * handles input and carries the player, and the trigger events set or clear the pushing role.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Animation))]
[RequireComponent(typeof(BoxCollider))]
public class SGMonoPushTrack : SGMonoPush
{
    private bool m_bEnable;
    private Texture m_cTexture;
    private Animation m_cAnimation;
    /// <summary>
    /// Accumulated clip time in seconds. It grows by m_fPower on each pushing frame and is never
    /// reduced here.
    /// </summary>
    private float m_fAniTime;
    /// <summary>
    /// The player's offset from the object, taken before the clip moves it. m_bMove marks that the
    /// next frame should reapply it.
    /// </summary>
    private Vector3 m_vecLocalPos;
    private bool m_bMove;
    private string m_strAniName = string.Empty;

    public override void Setting(List<string> args)
    {
        base.Setting(args);
        // From position 3: the power, then the clip name.
        int iIndex = 3;
        m_fPower = float.Parse(args[iIndex++]);
        m_strAniName = args[iIndex++];
    }

    public override bool Excute()
    {
        if (!base.Excute())
        {
            return false;
        }

        // Example: power 0.02 held for 50 frames puts the clip 1 second in. Past the clip's
        // length, ClampForever holds the last pose.
        m_fAniTime += m_fPower;
        m_bMove = true;
        m_vecLocalPos = m_cRole.GetPos() - transform.position;

        m_cAnimation.CrossFade(m_strAniName);
        m_cAnimation[m_strAniName].time = m_fAniTime;
        return true;
    }

    protected override void Start()
    {
        m_cTexture = ResourceLoader.Load("Prefabs/StageGate/FUI", typeof(Texture)) as Texture;
        m_cAnimation = GetComponent<Animation>();
        // The clip is set up and then stopped, so it is not playing until the first push.
        m_cAnimation[m_strAniName].wrapMode = WrapMode.ClampForever;
        m_cAnimation.CrossFade(m_strAniName);
        m_cAnimation.Stop(m_strAniName);
    }

    void OnGUI()
    {
        if (m_bEnable && GetEnable())
        {
            GUI.DrawTexture(new Rect(Screen.width / 2f - 17.5f, Screen.height / 2f - 17.5f, 35f, 35f), m_cTexture);
        }
    }

    void Update()
    {
        // Stopping the clip at the start of every frame keeps it from playing on; only the time
        // set by Excute moves the object.
        m_cAnimation.Stop(m_strAniName);
        if (m_bEnable && GetEnable())
        {
            if (Input.GetKey(KeyCode.F))
            {
                if (m_bMove)
                {
                    // Carries the player one frame behind: the offset recorded in the previous
                    // Excute is reapplied to the object's new position, and Excute then records a
                    // fresh one.
                    m_cRole.GetTrans().position = transform.position + m_vecLocalPos;
                    m_bMove = false;
                }
                Excute();
            }
            else
            {
                // Releasing F clears m_bMove, so the next press records a new offset instead of
                // moving the player.
                m_bMove = false;
                if (m_bEnable && GetEnable() && m_cRole != null)
                {
                    ModControlMFS cControl = (ModControlMFS)m_cRole.GetModule(MODULE_TYPE.MT_CONTROL_MFS);
                    cControl.ChangeState(new ControlEventIdle(false));
                }
            }
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (!GetEnable())
        {
            return;
        }
        Role role = NS_RoleBaseFun.RoleBaseFun.GetRoleScriptFromGo(other.gameObject);
        if (role != null)
        {
            if (role is Player)
            {
                m_cRole = role;
                m_bEnable = true;
                m_bMove = false;
            }
        }
    }
    private void OnTriggerExit(Collider other)
    {
        if (!GetEnable())
        {
            return;
        }
        Role role = NS_RoleBaseFun.RoleBaseFun.GetRoleScriptFromGo(other.gameObject);
        if (role != null)
        {
            if (role is Player)
            {
                if (m_bEnable && m_cRole != null)
                {
                    ModControlMFS cControl = (ModControlMFS)m_cRole.GetModule(MODULE_TYPE.MT_CONTROL_MFS);
                    cControl.ChangeState(new ControlEventIdle(false));
                }
                m_cRole = null;
                m_bEnable = false;
                m_bMove = false;
            }
        }
    }
}
