/*
 * Works like a push track that slides back. Holding F inside the trigger moves the clip time
 * forward by the power each frame, and releasing F moves it back by the same step. The time stays
 * between 0 and the clip length. The player is carried at a fixed offset while pushing, and the
 * control module is set to idle on each frame F is not held.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
[RequireComponent(typeof(Animation))]
public class SGMonoPushTrackEx : SGMonoPush
{
    private bool m_bEnable;
    private Texture m_cTexture;
    private Animation m_cAnimation;
    private float m_fAniTime;
    private Vector3 m_vecLocalPos;
    private bool m_bMove;
    private string m_strAniName = string.Empty;

    public override void Setting(List<string> args)
    {
        base.Setting(args);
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
        m_bMove = true;
        m_vecLocalPos = m_cRole.GetPos() - transform.position;
        // Clamped at the clip length: with length 3 and power 0.05, the time reaches 3 after 60
        // frames and stays there.
        m_fAniTime = Mathf.Min(m_fAniTime + m_fPower, m_cAnimation[m_strAniName].length);
        m_cAnimation.CrossFade(m_strAniName);
        m_cAnimation[m_strAniName].time = m_fAniTime;
        return true;
    }

    protected override void Start()
    {
        m_cTexture = ResourceLoader.Load("Prefabs/StageGate/FUI", typeof(Texture)) as Texture;
        m_cAnimation = GetComponent<Animation>();
        m_cAnimation[m_strAniName].wrapMode = WrapMode.ClampForever;
        // A negative speed plays the clip backward, so between the times set here the clip also
        // runs toward its start on its own.
        m_cAnimation[m_strAniName].speed = -1.0f;
        m_cAnimation.CrossFade(m_strAniName);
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
        if (m_bEnable && GetEnable())
        {
            if (Input.GetKey(KeyCode.F))
            {
                if (m_bMove)
                {
                    // Same one-frame carry as in the forward push: the offset taken in the
                    // previous Excute is reapplied to the moved object.
                    m_cRole.GetTrans().position = transform.position + m_vecLocalPos;
                    m_bMove = false;
                }
                Excute();              
            }
            else
            {
                 // While F is released, the offset is refreshed every frame without moving the
                 // player, so the next push starts from where the player now stands.
                 m_vecLocalPos = m_cRole.GetPos() - transform.position;
                // Rolls back one power step per frame, floored at 0: a time of 1.0 with power 0.05
                // returns to 0 after 20 frames.
                m_fAniTime = Mathf.Max(m_fAniTime - m_fPower, 0f);
                m_cAnimation.CrossFade(m_strAniName);
                m_cAnimation[m_strAniName].time = m_fAniTime;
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
