/*
 * Drives a target transform by fixed position and rotation speeds through a StageBevTranBy, with
 * commands to run forward, run backward, flip direction and stop. Reset picks the target and
 * builds the behaviour, and Excute filters commands. To switches the behaviour's direction and
 * fires the matching events. Update advances the behaviour each frame, but only while moving
 * forward or backward.
 */
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("关卡2/位移/缓动")]
public class StageMoveBy : StageState
{
    public enum TYPE
    {
        TypeSelf,
        TypeFrom,
    }

    protected const int StatePositive = 0;
    protected const int StateDispositive = 1;
    protected const int StateRevert = 2;
    protected const int StateStop = 3;

    
    public StageGateTriggerArgsCombine[] OnPositive;
    public StageGateTriggerArgsCombine[] OnDispositive;
    public StageGateTriggerArgsCombine[] OnStop;
    public TYPE m_Type;
    public Transform m_Target;
    public StageBevTranBy.TranType m_TranType;
    public bool m_IsLocal = true;
    public Vector3 m_PosSpeed;
    public Vector3 m_RotSpeed;
    private StageBevTranBy m_BevBy;

    public override string GetGroup(string str)
    {
        return base.GetGroup("关卡2/位移/");
    }
    public override string GetTitle()
    {
        return "缓动";
    }
    /// <summary>
    /// Command names map to the state constants that Excute receives in args.State.
    /// </summary>
    public override Dictionary<string, int> GetCmds()
    {
        Dictionary<string, int> dict = new Dictionary<string, int>();
        dict.Add("正向转动", StatePositive);
        dict.Add("反向转动", StateDispositive);
        dict.Add("取反转动", StateRevert);
        dict.Add("停止转动", StateStop);

        return dict;
    }
    
    public override bool Excute(StageGateTriggerArgs args)
    {
        if (!base.Excute(args))
        {
            return false;
        }
        // A command equal to the current state, or an unknown one, returns false without firing
        // events.
        if (args.State == StatePositive)
        {
            if (m_State != StatePositive)
            {
                To(StatePositive);
            }
            else
            {
                return false;
            }
        }
        else if (args.State == StateDispositive)
        {
            if (m_State != StateDispositive)
            {
                To(StateDispositive);
            }
            else
            {
                return false;
            }
        }
        else if (args.State == StateRevert)
        {
            // m_State is never set to StateRevert, so this check always passes and a flip is
            // always attempted.
            if (m_State != StateRevert)
            {
                To(StateRevert);
            }
            else
            {
                return false;
            }
        }
        else if (args.State == StateStop)
        {
            if (m_State != StateStop)
            {
                To(StateStop);
            }
            else
            {
                return false;
            }
        }
        else
        {
            return false;
        }
        return true;
    }

	protected void To(int state)
    {
        // Revert flips direction, turning forward into backward and backward into forward. A
        // revert from stop or any other state matches no branch and changes nothing.
        if (state == StatePositive || (state == StateRevert && m_State == StateDispositive))
        {
            m_State = StatePositive;
            m_BevBy.ChangeBev(StageBevTranBy.MoveType.Positive);
            StageExParam.ExParam(OnPositive);
        }
        else if (state == StateDispositive || (state == StateRevert && m_State == StatePositive))
        {
            m_State = StateDispositive;
            m_BevBy.ChangeBev(StageBevTranBy.MoveType.Dispositive);
            StageExParam.ExParam(OnDispositive);
        }
        else if (state == StateStop)
        {
            m_State = StateStop;
            // Stop sets the behaviour to NONE and also halts per-frame updates, since Update ticks
            // only the two moving states.
            m_BevBy.ChangeBev(StageBevTranBy.MoveType.NONE);
            StageExParam.ExParam(OnStop);
        }

    }
    
    void Update()
    {
        if (m_State == StatePositive)
        {
            if (m_BevBy != null)
            {
                m_BevBy.Update();
            }
            else
            {
                Debug.LogWarning(DU.Warning("NO such obj"));
            }
        }
        else if (m_State == StateDispositive)
        {
            if (m_BevBy != null)
            {
                m_BevBy.Update();
            }
            else
            {
                Debug.LogWarning(DU.Warning("NO such obj"));
            }
        }
    }

    public override void Reset()
    {
        base.Reset();
        if (m_Type == TYPE.TypeFrom)
        {
            // TypeFrom always retargets the player's transform, replacing any target set in the
            // inspector.
            m_Target = Player.Instance.GetTrans();
        }
        else if (m_Type == TYPE.TypeSelf)
        {
            if (m_Target == null)
            {
                m_Target = transform;
            }
        }

        // Rebuilt on every Reset with no movement, so Reset must come before any command reaches
        // To, and speed changes apply only after the next Reset.
        m_BevBy = new StageBevTranBy(m_Target, m_IsLocal, StageBevTranBy.MoveType.NONE, m_TranType, m_PosSpeed, m_RotSpeed);
        
    }
}
