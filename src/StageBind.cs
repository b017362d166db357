/*
 * Attaches m_Target under m_Parent on an activate command, remembering the previous parent, and
 * optionally overwrites the local position and rotation as chosen by m_SetType. A release command
 * puts m_Target back under the remembered parent. The state checks make a repeated identical
 * command do nothing.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("关卡2/简单/绑定对象")]
public class StageBind : StageState
{
    protected new const int StateActive = 0;
    protected new const int StateDisactive = 1;
    public GameObject m_Parent;
    public GameObject m_Target;
    /// <summary>
    /// The parent m_Target had before the last activation, as distinct from the public m_Parent it
    /// is moved under.
    /// </summary>
    private Transform m_parent;
    public SetType m_SetType = SetType.None;
    public Vector3 m_Pos;
    public Vector3 m_Rot;

    public override string GetGroup(string str)
    {
        return base.GetGroup("关卡2/简单/");
    }

    public override string GetTitle()
    {
        return "绑定对象";
    }

    public override Dictionary<string, int> GetCmds()
    {
        Dictionary<string, int> dicCmd = new Dictionary<string, int>();
        dicCmd.Add("激活绑定", StateActive);
        dicCmd.Add("解除绑定", StateDisactive);
        return dicCmd;
    }

    public enum SetType
    {
        None,
        Pos,
        Rot,
        Both,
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
            m_parent = m_Target.transform.parent;
            m_Target.transform.parent = m_Parent.transform;
            // Applied after reparenting, so m_Pos and m_Rot are local to m_Parent; Both sets both,
            // and None leaves the world pose Unity kept.
            if (m_SetType == SetType.Pos || m_SetType == SetType.Both)
            {
                m_Target.transform.localPosition = m_Pos;
            }
            if (m_SetType == SetType.Rot || m_SetType == SetType.Both)
            {
                m_Target.transform.localEulerAngles = m_Rot;
            }
        }
        else if (args.State == StateDisactive && m_State != StateDisactive)
        {
            m_State = StateDisactive;

            // A target that began at the scene root saved null here and stays under m_Parent on
            // release.
            if (m_parent != null)
            {
                m_Target.transform.parent = m_parent;
            }
        }

        return true;
    }
}
