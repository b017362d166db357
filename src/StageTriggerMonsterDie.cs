/*
 * Kills matching roles that enter this trigger volume and reports entries and exits. Reset makes
 * sure a trigger collider exists. OnTriggerEnter and OnTriggerExit find the Role on the touching
 * object and filter it with CheckType against m_Type and m_OrgType. On enter, the role's HP is set
 * to 0 before OnEnters and EventOnEnters fire; exits only fire OnExits and EventOnExits. Contacts
 * are ignored while the component is disabled or in the inactive state, and the entered and exited
 * states keep listening.
 */
using UnityEngine;
using NS_RoleBaseFun;

[RequireComponent(typeof(Collider))]
[AddComponentMenu("关卡2/简单/怪物进入死亡")]
public class StageTriggerMonsterDie : StageState
{
    #region enum
    public enum Type
    {
        Player,
        NotPlayer,
        Org,
        PlayerAndOrg
    }
    public const int StateActive = 0;
    public const int StateDisactive = 1;
    public const int StateEnter = 2;
    public const int StateExit = 3;

    public event Callback EventOnEnters;
    public event Callback EventOnExits;
    #endregion


    #region param
    public StageGateTriggerArgsCombine[] OnEnters;
    public StageGateTriggerArgsCombine[] OnExits;
    public StageGateTriggerArgsCombine[] OnActive;
    public StageGateTriggerArgsCombine[] OnDisactive;
    public Type m_Type = Type.Player;

    public ORG_TYPE m_OrgType = ORG_TYPE.OT_MONSTER;
    #endregion

    #region UntiyOverFunc
    public override void Reset()
    {
        base.Reset();
        if (base.collider == null)
        {
            base.gameObject.AddComponent<BoxCollider>();
        }

        // Unity sends OnTriggerEnter and OnTriggerExit for trigger colliders. Turning gravity off
        // keeps an attached Rigidbody from falling away.
        base.collider.isTrigger = true;
        if (base.rigidbody != null) { base.rigidbody.useGravity = false; }
    }

    public override bool Excute(StageGateTriggerArgs args)
    {
        if (!base.Excute(args))
        {
            return false;
        }

        if (args.State == StateActive && m_State != StateActive)
        {
            m_State = StateActive;
            StageExParam.ExParam(OnActive);
        }
        else if (args.State == StateDisactive && m_State != StateDisactive)
        {
            m_State = StateDisactive;
            StageExParam.ExParam(OnDisactive);
        }
        return true;
    }

    private void To(int state)
    {
        // The player role is passed to the listeners for every event, not the role that touched
        // the trigger.
        Role role = Player.Instance;
        if (state == StateEnter)
        {
            m_State = StateEnter;
            StageExParam.ExParam(OnEnters, role);
            EventUtility.SafeDo(EventOnEnters);
        }
        else if (state == StateExit)
        {
            m_State = StateExit;
            StageExParam.ExParam(OnExits, role);
            EventUtility.SafeDo(EventOnExits);
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (!GetEnable())
        {
            return;
        }
        if (m_State == StateDisactive)
        {
            return;
        }
        Role role = RoleBaseFun.GetRoleScriptFromGo(other.gameObject);
        if(CheckType(role,m_Type,m_OrgType))
        {
            ModAttribute attr = role.GetModule(MODULE_TYPE.MT_ATTRIBUTE) as ModAttribute;
            // HP is set straight to 0 through the attribute module rather than reduced by damage.
            attr.SetAttributeNum(ATTRIBUTE_TYPE.ATT_HP, 0.0f,true);
            To(StateEnter);
        }
    }

    /// <summary>
    /// Player and PlayerAndOrg accept the player. NotPlayer accepts any other role. Org and
    /// PlayerAndOrg accept a role whose organisation type equals orgType, and a null role gives
    /// false. E.g. PlayerAndOrg with orgType OT_MONSTER accepts the player and every OT_MONSTER
    /// role.
    /// </summary>
    public static bool CheckType(Role role, Type type, ORG_TYPE orgType)
    {
        if (role != null)
        {
            if (type == StageTriggerMonsterDie.Type.Player || type == StageTriggerMonsterDie.Type.PlayerAndOrg)
            {
                if (role == Player.Instance)
                {
                    return true;
                }
            }
            if (type == StageTriggerMonsterDie.Type.NotPlayer)
            {
                if (role != Player.Instance)
                {
                    return true;
                }
            }
            // A role that failed the player checks reaches here, but only Org and PlayerAndOrg can
            // still match.
            ModOrganization mod = role.GetModule(MODULE_TYPE.MT_ORGANIZATION) as ModOrganization;
            if (mod == null)
            {
                // A role with no organisation module is logged and rejected.
                Debug.LogWarning(DU.Warning(mod));
            }
            else
            {
                ORG_TYPE orgtype = mod.OrgType;
                if (type == StageTriggerMonsterDie.Type.Org || type == StageTriggerMonsterDie.Type.PlayerAndOrg)
                {
                    if (orgtype == orgType)
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }

    private void OnTriggerExit(Collider other)
    {
        if (!GetEnable())
        {
            return;
        }
        if (m_State == StateDisactive)
        {
            return;
        }
        Role role = RoleBaseFun.GetRoleScriptFromGo(other.gameObject);

        if(CheckType(role,m_Type,m_OrgType))
        {
            To(StateExit);
        }
    }

    #endregion
}
