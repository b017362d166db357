/*
 * Makes the player jump to one target point. Command 0 builds a QTERolePiontJump from the target's
 * current position, the jump time, the turn speed and a collider layer. It hands this to the
 * player's MFS control module as a QTE event, and OnActive fires only if the module accepts the
 * change. Command 1 returns control to normal MFS mode and fires OnDisactive.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 跳一个点
/// </summary>
[AddComponentMenu("关卡2/角色控制/跳跃到指定点")]
public class StageQTEJump : StageState {
    protected const int StateActive = 0;
    public const int StateDisactive = 1;

    public float m_JumpTime;
    public float m_RotateSpeed;
    public Transform m_Target;
    public int m_IgnorColliderLayer = 21;
    public StageGateTriggerArgsCombine[] OnActive;
    public StageGateTriggerArgsCombine[] OnDisactive;

    public override string GetGroup(string str)
    {
        return base.GetGroup("关卡2/角色控制/");
    }

    public override string GetTitle()
    {
        return "跳跃到指定点";
    }
    /// <summary>
    /// Only the jump is listed here; code 1 is not offered among the commands.
    /// </summary>
    public override Dictionary<string, int> GetCmds()
    {
        Dictionary<string, int> kv = new Dictionary<string, int>();
        kv.Add("激活跳跃", StateActive);
        return kv;
    }
    public override bool Excute(StageGateTriggerArgs args)
    {
        if (!base.Excute(args))
        {
            return false;
        }

        if (args.State == StateActive)
        {
            m_State = StateDisactive;
            // With no player the command reports failure, after m_State has already been set.
            if (Player.Instance == null)
            {
                return false;
            }
            QTERolePiontJump qte = new QTERolePiontJump(null);
            qte.Init(Player.Instance);
            // The target position is read when the command fires, so moving m_Target beforehand
            // changes where the jump lands. The jump has one point and one duration.
            qte.SetJumpPoinsAndTime( new Vector3[]{ m_Target.position }, new float[] { m_JumpTime }, m_RotateSpeed, m_IgnorColliderLayer);

            ModControlMFS mod = Player.Instance.GetModule(MODULE_TYPE.MT_CONTROL_MFS) as ModControlMFS;
            if (mod.ChangeState(new ControlEventQTE(true, qte)))
            {
                StageExParam.ExParam(OnActive);
            }
        }
        else if (args.State == StateDisactive)
        {
            m_State = StateDisactive;
            StageRoleCtl.QTEToMFS();
            StageExParam.ExParam(OnDisactive);
        }
        return true;
    }
}
