/*
 * Stage gate that makes the triggering role jump to this object's position: execution builds a
 * single-point jump QTE and hands it to the role's control state machine.
 */
using UnityEngine;
using NS_RoleBaseFun;

[AddComponentMenu("关卡/机关/跳跃到指定点")]
public class SGMonoPointJump : StageGateMonoBase
{
    public float jumpTime;
    public float rotateSpeed;
    public int ignorColliderLayer = 21;   //蜡烛层

    /// <summary>
    /// Without args there is no role to move, so only the base checks run.
    /// </summary>
    public override bool Excute()
    {
        if (!base.Excute())
        {
            return false;
        }

        return true;
    }

    public override bool Excute(StageGateTriggerArgs args)
    {
        if (!base.Excute(args))
        {
            return false;
        }

        if (args.TriggerRole == null)
        {
            return false;
        }
        QTERolePiontJump new_QTE = new QTERolePiontJump(null);
        new_QTE.Init(args.TriggerRole);
        new_QTE.SetJumpPoinsAndTime(new Vector3[] { transform.position }, new float[] { jumpTime }, rotateSpeed,ignorColliderLayer);

        ModControlMFS smod = args.TriggerRole.GetModule(MODULE_TYPE.MT_CONTROL_MFS) as ModControlMFS;
        // Returns false when the control module does not take the QTE, so callers can see whether
        // the jump started.
        if (!smod.ChangeState(new ControlEventQTE(true, new_QTE)))
        {
            return false;
        }
        return true;
    }

    void OnDrawGizmos()
    {
        Gizmos.DrawIcon(transform.position, "ActionFlag.png");
    }
}
