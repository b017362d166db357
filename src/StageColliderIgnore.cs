/*
 * Switches collisions between two physics layers off on one command and back on with the other,
 * through Unity's global layer collision matrix. The change affects every collider in those layers
 * and lasts until it is changed again.
 */
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("关卡2/简单/忽略碰撞")]
public class StageColliderIgnore : StageState
{
    protected new const int StateActive = 0;
    protected new const int StateDisactive = 1;
    /// <summary>
    /// These are layer indices, not masks; Unity accepts 0 to 31 here.
    /// </summary>
    public int m_LayerA;
    public int m_LayerB;

    public override string GetGroup(string str)
    {
        return base.GetGroup("关卡2/简单/");
    }

    public override string GetTitle()
    {
        return "忽略碰撞";
    }

    public override Dictionary<string, int> GetCmds()
    {
        Dictionary<string, int> dicCmd = new Dictionary<string, int>();
        dicCmd.Add("忽略", StateActive);
        dicCmd.Add("取消忽略", StateDisactive);
        return dicCmd;
    }

    public override bool Excute(StageGateTriggerArgs args)
    {
        if (!base.Excute(args))
        {
            return false;
        }

        // The state check skips calls that would set the matrix to the value this component last
        // gave it.
        if (args.State == StateActive && m_State != StateActive)
        {
            m_State = StateActive;

            Physics.IgnoreLayerCollision(m_LayerA, m_LayerB, true);
        }
        else if (args.State == StateDisactive && m_State != StateDisactive)
        {
            m_State = StateDisactive;

            Physics.IgnoreLayerCollision(m_LayerA, m_LayerB, false);
        }
        return true;
    }
}
