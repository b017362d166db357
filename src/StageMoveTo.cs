/*
 * Moves or rotates a target from wherever it currently is to the fixed pose
 * m_VecEndPos/m_VecEndRot at a set speed. Reset resolves the target and turns distance and speed
 * into a duration. It then builds a StageBevTranTwoPoint whose A end is the target's current pose
 * and whose B end is the goal. Commands pass through Excute to To, which rebuilds through Reset
 * before starting or finishing, so the start point is always fresh. Update watches the behaviour
 * and switches to StateEnd when it reports arrival at B.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 移动到
/// </summary>
[AddComponentMenu("关卡2/位移/移动到")]
public class StageMoveTo: StageState {
   
	/// <summary>
	/// StateActive
	/// </summary>
	public const int StateActive = 0;
	/// <summary>
	/// StateDisactive
	/// </summary>
	public const int StateDisactive = 1;
	/// <summary>
	/// StateEnd
	/// </summary>
	public const int StateEnd = 2;

	public enum TYPE {
		TypeSelf,
		TypeFrom,
	}
    public UnityEngine.Transform m_PointB;
	public UnityEngine.Vector3 m_VecEndPos;
	public UnityEngine.Vector3 m_VecEndRot;
	/// <summary>
	/// Divisor that turns distance into the duration passed to the behaviour; 0 gives a duration of
	/// 0.
	/// </summary>
	public float m_Speed;
    public StageGateTriggerArgsCombine[] OnActive;
    public StageGateTriggerArgsCombine[] OnDisactive;
    public StageGateTriggerArgsCombine[] OnEnd;
    public StageMoveTo.TYPE m_Type = StageMoveTo.TYPE.TypeSelf;
    public UnityEngine.Transform m_Target;
    private StageBevTranTwoPoint m_BevTwoPoint;
    public StageBevTranTwoPoint.TranType m_TranType;

	/// <summary>
	/// Rot mode only: when set, the goal rotation goes through TransformUtility.CatchRot with the
	/// current rotation before the duration is worked out.
	/// </summary>
	public bool m_IsRotCatch = false;
	public bool m_IsLocal = true;

	public float m_VarRot = 3f;

    public override string GetGroup(string str){
        return base.GetGroup("关卡2/位移/");
	}
    public override string GetTitle(){
        return "移动到";
    }
    public override Dictionary<string, int> GetCmds()
    {
        Dictionary<string, int> cmds = new Dictionary<string, int>();
        cmds.Add("移动到", StateActive);
        cmds.Add("停止移动", StateDisactive);
		cmds.Add("瞬移到B点", StateEnd);
        return cmds;
    }
    public override void Reset()
    {
        base.Reset();
        if (m_Type == StageMoveTo.TYPE.TypeFrom)
        {
            if (Player.Instance != null)
            {
                m_Target = Player.Instance.GetTrans();
            }
        }
        else if (m_Type == StageMoveTo.TYPE.TypeSelf)
        {
            if (m_Target == null)
            {
                m_Target = this.transform;
            }
        }
        // Without a target nothing is rebuilt, and any earlier behaviour stays in m_BevTwoPoint.
        if (m_Target == null)
            return;
		float moveCost = 0;
		UnityEngine.Vector3 vecRot =  m_VecEndRot;
		// With Both, the duration comes from position distance alone, and the goal rotation is
		// used as given even if m_IsRotCatch is set.
		if (m_TranType == StageBevTranTwoPoint.TranType.Pos || m_TranType == StageBevTranTwoPoint.TranType.Both)
		{
			moveCost = CalculateMoveTime(Singleton<StageManagerRot>.GetInstance().GetPos(m_Target, m_IsLocal).value, m_VecEndPos, m_Speed);
		}
		else if(m_TranType == StageBevTranTwoPoint.TranType.Rot)
		{
			UnityEngine.Vector3 sourceRot = Singleton<StageManagerRot>.GetInstance().GetRot(m_Target, m_IsLocal).value;
			if (m_IsRotCatch)
			{
				vecRot =TransformUtility.CatchRot(sourceRot, m_VecEndRot);
			}
			moveCost = CalculateRotateTime(sourceRot,vecRot ,m_Speed);
		}
		if (m_Target != null)
		{
			// The same duration is used both ways, with the current pose as A and the goal as B.
			m_BevTwoPoint = new StageBevTranTwoPoint(m_Target, m_IsLocal, StageBevTranTwoPoint.MoveType.NONE, m_TranType, moveCost, moveCost, Singleton<StageManagerRot>.GetInstance().GetPos(m_Target, m_IsLocal).value, Singleton<StageManagerRot>.GetInstance().GetRot(m_Target, m_IsLocal).value, m_VecEndPos, vecRot,m_VarRot);
		}
		
    }

    public override bool Excute(StageGateTriggerArgs args)
    {
        if (!base.Excute(args))
            return false;


		// StateEnd acts even when already at StateEnd, while Active and Disactive are ignored when
		// repeated. Once base.Excute accepts, the method returns true in every case.
		if (args.State == StateEnd)
		{
			To(StateEnd);
		}else if(args.State == StateActive && m_State != StateActive){
            To(StateActive);
		}else if(args.State == StateDisactive && m_State != StateDisactive){
            To(StateDisactive);
		}
        return true;
    }
    protected void To(int state)
    {
        if(state == StateEnd)
        {
            // Reset runs first so the behaviour starts from the target's present pose. E.g. 10
            // units at m_Speed 2 takes 5; after a stop halfway, a new Active command rebuilds over
            // 5 units, giving 2.5.
            Reset();
            m_State = StateEnd;

			if (m_BevTwoPoint != null)
			{
				m_BevTwoPoint.ChangeBev(StageBevTranTwoPoint.MoveType.B);
			}
            StageExParam.ExParam(OnEnd);
        }else if(state == StateActive)
        {
            Reset();
            m_State = StateActive;
			if (m_BevTwoPoint != null)
			{
				m_BevTwoPoint.ChangeBev(StageBevTranTwoPoint.MoveType.AtoB);
			}
            StageExParam.ExParam(OnActive);
        }else if(state == StateDisactive)
        {
			// Disactive halts without rebuilding, so the target stays where it stopped.
			if (m_BevTwoPoint != null)
			{
				m_BevTwoPoint.ChangeBev(StageBevTranTwoPoint.MoveType.NONE);
			}
            m_State = StateDisactive;
            StageExParam.ExParam(OnDisactive);
        }
    }

	void Update()
	{
		if (m_State == StateActive)
		{
			// Arrival needs both checks: the behaviour's Update must return true and its
			// UpdateType must be B. Only then is StateEnd entered, which also rebuilds and fires
			// OnEnd.
			if( m_BevTwoPoint != null && m_BevTwoPoint.Update())
            {
				if (m_BevTwoPoint.UpdateType() == StageBevTranTwoPoint.MoveType.B)
                {
					To(StateEnd);
				}					
            }				
		}
	}

	/// <summary>
	/// 计算时间
	/// </summary>
	/// <param name="sourcePos">Source position.</param>
	/// <param name="targetPos">Target position.</param>
	/// <param name="speed">Speed.</param>
	public static float CalculateMoveTime(UnityEngine.Vector3 sourcePos,UnityEngine.Vector3 targetPos, float speed)
	{
		// Zero speed returns 0 instead of dividing by zero; e.g. (0,0,0) to (3,4,0) at speed 2
		// gives 5 / 2 = 2.5.
		if (speed == 0)
			return 0;

		float length = UnityEngine.Vector3.Distance(sourcePos,targetPos);
		return length / speed;
	}

	public static float CalculateRotateTime(UnityEngine.Vector3 sourceElur, UnityEngine.Vector3 targetElur, float speed)
	{
		if (speed == 0)
			return 0;
		// Takes the straight-line distance between the Euler angle triples, so (0,0,0) to (0,90,0)
		// at speed 30 gives 3. Angles that wrap, such as y 350 and y 10, count as 340 apart.
		float degrees = UnityEngine.Vector3.Distance(targetElur, sourceElur);
		return degrees / speed;
	}

}
