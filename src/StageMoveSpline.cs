/*
 * Moves a target back and forth along a single spline path between its ends A and B. Reset picks
 * the target, the player or this object, and builds a new interpolator over the path. Excute calls
 * Reset before passing every command to To, so each command works on a freshly built interpolator.
 * To sets the state, points the interpolator at an end or a direction and fires that state's
 * events. Update steps a running move and calls To with the reached end when it finishes.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("关卡2/位移/曲线/单一曲线")]
public class StageMoveSpline : StageState
{
    public enum TYPE
    {
        TypeSelf,
        TypeFrom
    }

    /// <summary>
    /// State ids double as command ids; GetCmds gives each a label.
    /// </summary>
    public const int StateA = 0;
    public const int StateAtoB = 1;
    public const int StateBtoA = 2;
    public const int StateB = 3;
    public const int StateRevert = 4;
    public const int StateStop = 5;

    public Transform m_Root;

    private StageBevSplineInerpolator m_BevSpline;
    public StageGateTriggerArgsCombine[] OnA;
    public StageGateTriggerArgsCombine[] OnAtoB;
    public StageGateTriggerArgsCombine[] OnBtoA;
    public StageGateTriggerArgsCombine[] OnB;
    public StageGateTriggerArgsCombine[] OnRevert;
    public StageGateTriggerArgsCombine[] OnStop;
    /// <summary>
    /// TypeFrom moves the player; TypeSelf moves m_Target, or this object when none is set.
    /// </summary>
    public TYPE m_Type;
    public Transform m_Target;
    public eOrientationMode m_TranType;
    public bool m_Smooth;
    public float m_AtoBTime = 3.0f;
    public float m_BtoATime = 3.0f;

    public override string GetGroup(string str)
    {
        return base.GetGroup("关卡2/位移/曲线/");
    }

    public override string GetTitle()
    {
        return "单一曲线";
    }

    public override Dictionary<string, int> GetCmds()
    {
        Dictionary<string, int> cmds = new Dictionary<string, int>();
        cmds.Add("到A点", StateA);
        cmds.Add("A到B", StateAtoB);
        cmds.Add("B到A", StateBtoA);
        cmds.Add("到B点", StateB);
        cmds.Add("反转移动", StateRevert);
        cmds.Add("停止移动", StateStop);
        return cmds;
    }

    public override void Reset()
    {
        base.Reset();

        if (m_Type == TYPE.TypeFrom)
        {
            // Re-read on each call, so the current player is used.
            m_Target = Player.Instance.GetTrans();
        }
        else if (m_Type == TYPE.TypeSelf && m_Target == null)
        {
            m_Target = transform;
        }

        if (m_Target != null)
        {
            // In smooth mode the target's own transform goes first, so the path starts at its
            // current place.
            if (!m_Smooth)
            {
                m_BevSpline = new StageBevSplineInerpolator(m_Target, m_TranType, StageBevSplineInerpolator.MoveType.NONE, SplineController.GetTransforms(m_Root), m_AtoBTime, m_BtoATime);
            }
            else
            {
                List<Transform> trans = new List<Transform>();
                trans.Add(m_Target);
                trans.AddRange(SplineController.GetTransforms(m_Root));
                m_BevSpline = new StageBevSplineInerpolator(m_Target, m_TranType, StageBevSplineInerpolator.MoveType.NONE, trans.ToArray(), m_AtoBTime, m_BtoATime);
            }
        }

    }

    public override bool Excute(StageGateTriggerArgs args)
    {
        if (!base.Excute(args))
            return false;

        Reset();

        // Unknown states return false; the others go through To even when already in that state.
        if (args.State == StateA)
        {
            To(StateA);
        }
        else if (args.State == StateB)
        {
            To(StateB);
        }
        else if (args.State == StateBtoA)
        {
            To(StateBtoA);
        }
        else if (args.State == StateAtoB)
        {
            To(StateAtoB);
        }
        else if (args.State == StateRevert)
        {
            To(StateRevert);
        }
        else if (args.State == StateStop)
        {
            To(StateStop);
        }
        else
            return false;
        return true;
    }

    protected void To(int state)
    {
        if (state == StateA)
        {
            m_State = StateA;
            m_BevSpline.ChangeBev(StageBevSplineInerpolator.MoveType.A);
            StageExParam.ExParam(OnA);
        }
        else if (state == StateB)
        {
            m_State = StateB;
            m_BevSpline.ChangeBev(StageBevSplineInerpolator.MoveType.B);
            StageExParam.ExParam(OnB);
        }
        else if (state == StateAtoB || (state == StateRevert && (m_State == StateA || m_State == StateBtoA)))
        {
            // Revert turns the direction around. From A, or while moving B to A, it starts A to B;
            // from B, or while moving A to B, it starts B to A; from Stop it does nothing.
            m_State = StateAtoB;
            m_BevSpline.ChangeBev(StageBevSplineInerpolator.MoveType.AtoB);
            StageExParam.ExParam(OnAtoB);
        }
        else if (state == StateBtoA || (state == StateRevert && (m_State == StateB || m_State == StateAtoB)))
        {
            m_State = StateBtoA;
            m_BevSpline.ChangeBev(StageBevSplineInerpolator.MoveType.BtoA);
            StageExParam.ExParam(OnBtoA);
        }
        else if (state == StateStop)
        {
            // Leaves Update idle, since Update only steps the two moving states.
            m_State = StateStop;
            m_BevSpline.ChangeBev(StageBevSplineInerpolator.MoveType.NONE);
            StageExParam.ExParam(OnStop);
        }

    }

    /// <summary>
    /// Update returning false marks the end of a move: A to B lands in StateB and fires OnB, and B
    /// to A lands in StateA and fires OnA.
    /// </summary>
    void Update()
    {
        if (m_State == StateAtoB)
        {
            if (m_BevSpline != null)
            {
                if (!m_BevSpline.Update())
                {
                    To(StateB);
                }
            }
            else
            {
                Debug.LogWarning(DU.Warning("NO such obj"));
            }
        }
        else if (m_State == StateBtoA)
        {
            if (m_BevSpline != null)
            {
                if (!m_BevSpline.Update())
                {
                    To(StateA);
                }
            }
            else
            {
                Debug.LogWarning(DU.Warning("NO such obj"));
            }
        }
    }
}
