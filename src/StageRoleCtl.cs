/*
 * Static helpers that move the player between its normal control state and a QTE state, and give
 * short access to the player's animation and camera objects. MFSToQTE and QTEToMFS work as a pair:
 * the first swaps control, registers one before-hurt handler and masks off the key groups, and the
 * second restores the keys, removes that handler and returns to idle. Most helpers return early or
 * a default when there is no Player.Instance.
 */
using UnityEngine;

public static class StageRoleCtl  
{
    /// <summary>
    /// The before-hurt handler installed by MFSToQTE, kept so it can be removed on the next switch
    /// in either direction.
    /// </summary>
    public static RoleHurtEventHandler m_InstanceHandleHurt = null;

    public static bool MFSToQTE(QTEBase qte, RoleHurtEventHandler handler, bool force = false)
    {
        if (Player.Instance == null)
        {
            return false;
        }

        ModControlMFS ctl = Player.Instance.GetModule(MODULE_TYPE.MT_CONTROL_MFS) as ModControlMFS;

        QTEBase qteNew;

        // A null qte is replaced by a plain QTEBase so the control state receives one.
        if (qte == null)
        {
            qteNew = new QTEBase();
        }
        else
        {
            qteNew = qte;
        }


        if (ctl.ChangeState(new ControlEventQTE(force, qteNew)))
        {
            // Only one handler is tracked: registering a new one first removes the previous one,
            // so repeated entries do not stack handlers.
            if (m_InstanceHandleHurt != null)
            {
                Player.Instance.EventHandlerManager.RemoveBeforeHurtEvent(m_InstanceHandleHurt);
            }

            if (handler != null)
            {
                Player.Instance.EventHandlerManager.AddBeforeHurtEvent(handler);
                m_InstanceHandleHurt = handler;
            }

            // After a successful switch the player idles in a loop, the F button event starts and
            // all key groups are masked off until QTEToMFS.
            PlayAnim(ACTION_INDEX.AN_IDLE, WrapMode.Loop);
            SingletonMono<ButtonEventManager>.GetInstance().StartButtonEvent(new ButtonEventBase(KeyCode.F));
            KeyManager.KeyGroupMask = KeyManager.eKeyGroupMask.None;
            return true;
        }
        else 
        {
            Debug.LogWarning(DU.Warning("Not change"));
            return false;
        }
    }

    public static void QTEToMFS()
    {
        if (Player.Instance == null)
        {
            return;
        }

            // Restores every key group before leaving the QTE state.
            KeyManager.KeyGroupMask = KeyManager.eKeyGroupMask.All;

            if (m_InstanceHandleHurt != null)
            {
                if (Player.Instance != null && Player.Instance.EventHandlerManager != null)
                {
                    Player.Instance.EventHandlerManager.RemoveBeforeHurtEvent(m_InstanceHandleHurt);
                }
            }

            ModControlMFS ctl = Player.Instance.GetModule(MODULE_TYPE.MT_CONTROL_MFS) as ModControlMFS;

            ctl.ChangeStateToIdle();
            SingletonMono<ButtonEventManager>.GetInstance().StopButtonEvent();
        
    }

    public static void PlayAnim(ACTION_INDEX index, WrapMode wrapmode)
    {
        if (Player.Instance == null)
        {
            return;
        }

        ModAnimation modAnim = Player.Instance.GetModule(MODULE_TYPE.MT_MOTION) as ModAnimation;

        modAnim.PlayAnimation(index, wrapmode);
        
    }

    /// <summary>
    /// Shorthand that plays the action looping.
    /// </summary>
    public static void PlayAnim(ACTION_INDEX index)
    {
        if (Player.Instance == null)
        {
            return;
        }

        PlayAnim(index, WrapMode.Loop);
    }

    public static ModAnimation GetModAnim()
    {
        if (Player.Instance == null)
        {
            return null;
        }       
        
        return GetModAnim(Player.Instance);
    }

    public static ModAnimation GetModAnim(Role role)
    {
        if (role == null)
        {
            return null;
        }

        return role.GetModule(MODULE_TYPE.MT_MOTION) as ModAnimation;
    }

    public static Animation GetAnim()
    {
        if (Player.Instance == null)
        {
            return null;
        }

        return Player.Instance.roleGameObject.RoleAnimation;
    }



    public static Transform GetCameraControl()
    {
        if (Player.Instance == null)
        {
            return null;
        }

        return Player.Instance.m_cModCamera.cameraControl.transform;
    }

    public static Transform GetCameraFather()
    {
        if (Player.Instance == null)
        {
            return null;
        }

        return Player.Instance.m_cModCamera.cameraFather.transform;
    }

    public static Transform GetCamera()
    {
        if (Player.Instance == null)
        {
            return null;
        }

        return Camera.main.transform;
    }

    /// <summary>
    /// Returns the name of a random animation node for the action id, or null without a player.
    /// </summary>
    public static string GetPlayerAniName(int id)
    {
        if (Player.Instance == null)
        {
            return null;
        }

        return GetModAnim().GetAniInfoNodeRandom((ACTION_INDEX)id).Name;
    }

    /// <summary>
    /// Returns the action's animation length, or 0 without a player.
    /// </summary>
    public static float GetPlayerAniLength(int id)
    {
        if (Player.Instance == null)
        {
            return 0f;
        }

        return GetModAnim().GetAnimationLength((ACTION_INDEX)id);
    }
}
