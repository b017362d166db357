/*
 * Base for triggers that react to the player. While GetEnable() is true, a collider whose object
 * resolves to a Player role enables this component, is stored in player and reaches OnGetCollider.
 * Its exit disables the component, clears player and reaches OnLoseCollider.
 */
#region using

using UnityEngine;
using NS_RoleBaseFun;

#endregion


public class StageGateTrigger : StageGateMonoBase
{
    #region fields

    protected Role player;

    #endregion

    #region class method

    public StageGateTrigger()
    {
    }

    protected virtual void OnGetCollider(Role player)
    {
    }

    protected virtual void OnLoseCollider(Role player)
    {
    }

    protected override void Start()
    {
        base.Start();

        // The component stays disabled until a player enters. Unity stops calling Update on
        // disabled components but still delivers trigger messages, so entry can enable it again.
        enabled = false;
    }

    private void OnTriggerEnter(Collider other)
    {
        if (GetEnable() == false)
        {
            return;
        }

        var role = RoleBaseFun.GetRoleScriptFromGo(other.gameObject);
        if(role is Player)
        {
            enabled = true;
            player = role;
            OnGetCollider(role);
        }

    }

    private void OnTriggerExit(Collider other)
    {
         if (GetEnable() == false)
        {
            return;
        }
        var role = RoleBaseFun.GetRoleScriptFromGo(other.gameObject);
        if (role is Player)
        {
            enabled = false;
            player = null;
            OnLoseCollider(role);
        }
    }

    #endregion
}
