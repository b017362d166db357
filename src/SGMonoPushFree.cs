/*
 * Lets the player push this object freely. While the player stands in its trigger, a centred
 * prompt is drawn. Holding F switches the player's control module into a push state carrying the
 * power and this object, and releasing F returns it to idle. The object's own CharacterController
 * is moved down on every frame.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
[RequireComponent(typeof(CharacterController))]
public class SGMonoPushFree : SGMonoPush
{
    /// <summary>
    /// True while the player who entered the trigger is inside. It is set and cleared together with
    /// m_cRole, so m_cRole is non-null whenever this is true.
    /// </summary>
    private bool m_bEnable;
    private Texture m_cTexture;
    private CharacterController m_cController;

    public override void Setting(List<string> args)
    {
        base.Setting(args);
        int iIndex = 3;
        m_fPower = float.Parse(args[iIndex++]);
    }

    protected override void Start()
    {
        m_cTexture = ResourceLoader.Load("Prefabs/StageGate/FUI", typeof(Texture)) as Texture;
        m_cController = GetComponent<CharacterController>();
        BoxCollider cCollider = GetComponent<BoxCollider>();
        // Keeps the object's controller and its own box collider from colliding with each other.
        Physics.IgnoreCollision(m_cController, cCollider);
    }

    void OnGUI()
    {
        if (m_bEnable && GetEnable())
        {
            // Draws a 35 by 35 prompt centred on the screen while the player is in
            // range.
            GUI.DrawTexture(new Rect(Screen.width / 2f - 17.5f, Screen.height / 2f - 17.5f, 35f, 35f), m_cTexture);
        }
    }

    public override bool Excute()
    {
        if (!base.Excute())
        {
            return false;
        }
        // Runs on every frame that F is held, sending a fresh push state each time.
        ModControlMFS cControl = (ModControlMFS)m_cRole.GetModule(MODULE_TYPE.MT_CONTROL_MFS);
        cControl.ChangeState(new ControlEventPush(true, m_fPower, this.gameObject));
        return true;
    }

    void Update()
    {
        if (m_bEnable && GetEnable())
        {
            if (Input.GetKey(KeyCode.F))
            {
                Excute();
            }
            else
            {
                // While the player is in range and F is not held, the idle state is sent again on
                // every frame.
                if (m_bEnable && GetEnable() && m_cRole != null)
                {
                    ModControlMFS cControl = (ModControlMFS)m_cRole.GetModule(MODULE_TYPE.MT_CONTROL_MFS);
                    cControl.ChangeState(new ControlEventIdle(false));
                }
            }
        }
        // Runs every frame whether or not the player is present: a fixed one-unit downward move,
        // not scaled by frame time, drops the object onto whatever lies below it.
        m_cController.Move(Vector3.up * -1.0f);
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
                // Leaving while engaged returns the player's control to idle before the references
                // are dropped.
                if (m_bEnable && m_cRole != null)
                {
                    ModControlMFS cControl = (ModControlMFS)m_cRole.GetModule(MODULE_TYPE.MT_CONTROL_MFS);
                    cControl.ChangeState(new ControlEventIdle(false));
                }
                m_cRole = null;
                m_bEnable = false;
            }
        }
    }
}
