/*
 * Same command set and behaviour as StageMoveBy, filed under its own menu entry and title: a
 * StageBevTranBy moves the chosen target by m_PosSpeed and m_RotSpeed in the direction To selects.
 * Reset chooses the target and builds the behaviour, and Excute accepts only commands that change
 * state. To applies the direction and fires events. Update ticks the behaviour while a direction
 * is active.
 */
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("关卡2/位移/缓动(有刚体)")]
public class StageMoveByRigidbody : StageState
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
        return "缓动(有刚体)";
    }
    /// <summary>
    /// Each entry pairs a command label with the state number Excute reads from args.State; adding
    /// a command needs a matching branch in Excute and To.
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
            if (m_State != StateRevert)
            {
                // Revert never becomes the stored state, so repeated revert commands keep flipping
                // direction each time.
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
            // Unknown states return false, which the caller sees the same way as a repeated
            // command.
            return false;
        }
        return true;
    }

	protected void To(int state)
    {
        // With m_State backward, a revert command lands here and the target starts moving forward;
        // from stop, revert does nothing.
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
            m_BevBy.ChangeBev(StageBevTranBy.MoveType.NONE);
            StageExParam.ExParam(OnStop);
        }

    }
    
    void Update()
    {
        // Any state other than the two directions skips the behaviour update, so nothing moves
        // until a direction command arrives.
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
            // Player.Instance must exist when Reset runs in TypeFrom mode.
            m_Target = Player.Instance.GetTrans();
        }
        else if (m_Type == TYPE.TypeSelf)
        {
            if (m_Target == null)
            {
                // Only an empty target falls back to this object; an assigned one is kept.
                m_Target = transform;
            }
        }

        // Created stationary. To needs this instance, so commands must not arrive before Reset.
        m_BevBy = new StageBevTranBy(m_Target, m_IsLocal, StageBevTranBy.MoveType.NONE, m_TranType, m_PosSpeed, m_RotSpeed);
        
    }
}
