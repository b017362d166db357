/*
 * Moves a target through a chain of spline paths, one per item, waiting each item's stay time
 * before following its path. Excute rebinds the target through Reset and hands each command to To,
 * which either starts the chain at item 0 or snaps the target to the chain's first or last point.
 * While active, Update alternates two behaviours keyed by m_CurIndex: a stay timer, then a spline
 * interpolator, each one replaced by the next when it ends.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("关卡2/位移/曲线/多曲线")]
public class StageMoveMultiSpline : StageState
{
    public enum BToCType
    {
        Nothing = 0,
        InstantA = 1
    }

    public enum TargetType
    {
        Player = 0,
        Obj = 1
    }

    /// <summary>
    /// One leg of the chain. OnBTimeEnd fires when its stay ends, OnA when its path starts, and OnB
    /// when the path ends or cannot be built.
    /// </summary>
    [Serializable]
    public class Item
    {
        public Transform m_Root;
        public float m_Duration = 3.0f;
        public float m_StayTime = 1.0f;
        public StageGateTriggerArgsCombine[] OnA;
        public StageGateTriggerArgsCombine[] OnB;
        public StageGateTriggerArgsCombine[] OnBTimeEnd;
        public eOrientationMode m_OrtMode;
        Transform[] m_Trans;
        public bool m_Smooth;

        public Transform[] GetTrans()
        {
            // Fetched once and cached, so changes under m_Root after the first call are not picked
            // up.
            if (m_Trans == null)
            {
                m_Trans = SplineController.GetTransforms(m_Root);
            }
            return m_Trans;
        }
    }

    public const int StateActive = 0;
    public const int StateA = 1;
    public const int StateB = 2;
    public const int StateStop = 3;
    public StageGateTriggerArgsCombine[] OnActive;
    public StageGateTriggerArgsCombine[] OnDisactive;
    public StageGateTriggerArgsCombine[] OnA;
    public StageGateTriggerArgsCombine[] OnStop;
    public StageGateTriggerArgsCombine[] OnB;
    
    public StageMoveMultiSpline.Item[] m_Items;
    /// <summary>
    /// Item whose stay or path is running; set to 0 on activation and advanced only by Update.
    /// </summary>
    private int m_CurIndex = 0;

    private StageBevSplineInerpolator m_BevSpline;
    private StageBevAfterAWhile m_BevAfterAWhile;

    public TargetType m_TargetType = TargetType.Obj;
    public Transform m_Target;

    public override string GetGroup(string str)
    {
        return base.GetGroup("关卡2/位移/曲线/");
    }

    public override string GetTitle()
    {
        return "多曲线";
    }

    public override Dictionary<string, int> GetCmds()
    {
        Dictionary<string, int> cmds = new Dictionary<string, int>();
        return cmds;
    }

    /// <summary>
    /// With TargetType.Player the target is re-read from the current player on every call; with Obj
    /// the assigned m_Target is kept.
    /// </summary>
    public override void Reset()
    {
        base.Reset();

        if (m_TargetType == TargetType.Player)
        {
            if (Player.Instance != null)
                m_Target = Player.Instance.GetTrans();
        }
    }

    /// <summary>
    /// Replaces the running behaviour with a spline for the current item, passing its duration for
    /// both time arguments; returns false, leaving no behaviour, when there is no target or the
    /// item has no path.
    /// </summary>
    public bool ResetSpline()
    {
        m_BevSpline = null;
        m_BevAfterAWhile = null;
        if (m_Target != null && m_Items[m_CurIndex].GetTrans() != null)
        {
            if (m_Items[m_CurIndex].m_Smooth)
            {
                // The target's own transform goes first, so the path begins at the target's
                // current place.
                List<Transform> trans = new List<Transform>();
                trans.Add(m_Target);
                trans.AddRange(m_Items[m_CurIndex].GetTrans());
                m_BevSpline = new StageBevSplineInerpolator(m_Target, m_Items[m_CurIndex].m_OrtMode, StageBevSplineInerpolator.MoveType.AtoB, trans.ToArray(), m_Items[m_CurIndex].m_Duration, m_Items[m_CurIndex].m_Duration);
            }
            else
            {
                m_BevSpline = new StageBevSplineInerpolator(m_Target, m_Items[m_CurIndex].m_OrtMode, StageBevSplineInerpolator.MoveType.AtoB, m_Items[m_CurIndex].GetTrans(), m_Items[m_CurIndex].m_Duration, m_Items[m_CurIndex].m_Duration);
            }
            return true;
        }
        return false;
    }

    public void ResetStayTime()
    {
        m_BevSpline = null;
        m_BevAfterAWhile = null;
        m_BevAfterAWhile = new StageBevAfterAWhile(m_Items[m_CurIndex].m_StayTime, null, StageBevAfterAWhile.BevType.Start);
    }

    public override bool Excute(StageGateTriggerArgs args)
    {
        if (!base.Excute(args))
            return false;

        Reset();

        // Fewer than two items is refused, after Reset has already run.
        if (m_Items.Length < 2)
            return false;

        // Activation is ignored while already active so the chain is not restarted, but A, B and
        // Stop reapply even when already in that state; any other state returns false.
        if (args.State == StateActive && m_State != StateActive)
        {
            To(StateActive);
        }
        else if (args.State == StateA)
        {
            To(StateA);
        }
        else if (args.State == StateB)
        {
            To(StateB);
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
        if (state == StateActive)
        {
            m_State = StateActive;
            m_CurIndex = 0;
            ResetStayTime();
            StageExParam.ExParam(OnActive);
        }
        else if (state == StateA)
        {
            m_State = StateA;
            m_BevAfterAWhile = null;
            m_BevSpline = null;
            if (m_Target != null)
            {
                // Snaps the target to the first point of item 0's path, with any stay or spline
                // dropped.
                m_Target.position = m_Items[0].GetTrans()[0].position;
                m_Target.eulerAngles = m_Items[0].GetTrans()[0].eulerAngles;
            }
            StageExParam.ExParam(OnA);
        }
        else if (state == StateB)
        {
            m_BevAfterAWhile = null;
            m_BevSpline = null;
            m_State = StateB;
            if (m_Target != null)
            {
                // Uses the last point of the second-to-last item, the last path Update follows;
                // with 3 items that is item 1's final point.
                Transform[] last = m_Items[m_Items.Length - 2].GetTrans();
                m_Target.position = last[last.Length - 1].position;
                m_Target.eulerAngles = last[last.Length - 1].eulerAngles;
            }
            StageExParam.ExParam(OnB);
        }
        else if (state == StateStop)
        {
            m_State = StateStop;
            m_BevAfterAWhile = null;
            m_BevSpline = null;
            StageExParam.ExParam(OnStop);
        }
    }

    /// <summary>
    /// With 3 items: item 0 waits then follows its path, item 1 does the same, then item 2 waits
    /// and, since 2 = Length-1, the state turns to B. The last item adds only a pause and its
    /// OnBTimeEnd.
    /// </summary>
    void Update()
    {
        if (m_State == StateActive)
        {
            if (m_BevAfterAWhile != null && !m_BevAfterAWhile.Update())
            {
                StageExParam.ExParam(m_Items[m_CurIndex].OnBTimeEnd);

                if (m_CurIndex >= m_Items.Length - 1)
                {
                    m_BevAfterAWhile = null;
                    m_BevSpline = null;
                    m_State = StateB;
                    StageExParam.ExParam(OnB);
                }
                else
                {
                    StageExParam.ExParam(m_Items[m_CurIndex].OnA);

                    // If no path can be built, the item counts as finished at once: its OnB fires
                    // and the next item's stay begins.
                    if (!ResetSpline())
                    {
                        StageExParam.ExParam(m_Items[m_CurIndex].OnB);

                        m_CurIndex++;
                        ResetStayTime();
                    }
                }
            }

            // Also runs in the frame a spline was just built above, so a new path takes its first
            // step at once.
            if (m_BevSpline != null && !m_BevSpline.Update())
            {
                StageExParam.ExParam(m_Items[m_CurIndex].OnB);

                m_CurIndex++;
                ResetStayTime();
            }
        }
    }
}
