/*
 * Drives a target between two fixed poses, A and B, through a small state machine. It has rest
 * states (A, B), travel states (AtoB, BtoA), Revert and Stop. Reset resolves the target and builds
 * a StageBevTranTwoPoint from m_PosA/m_RotA to m_PosB/m_RotB, with a separate duration for each
 * direction. Excute maps each known command to To, which sets m_State, switches the behaviour's
 * move type, fires the inspector trigger array and then the matching C# event. While travelling,
 * Update steps the behaviour; when the step reports completion, it passes the destination to the
 * virtual WhenDone, so subclasses can act before the rest state is entered.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 两点移动
/// </summary>
[AddComponentMenu("关卡2/位移/两个点移动")]
public class StageMoveTwoPoint : StageState {

	/// <summary>
	/// A状态
	/// </summary>
	public const int StateA = 0;
	/// <summary>
	/// A转到B
	/// </summary>
	public const int StateAtoB = 1;
	/// <summary>
	/// B转到A
	/// </summary>
	public const int StateBtoA = 2;
	/// <summary>
	/// B状态
	/// </summary>
	public const int StateB = 3;
	/// <summary>
	/// 取反
	/// </summary>
    public const int StateRevert = 4;

	/// <summary>
	/// 停止
	/// </summary>
	public const int StateStop = 5;

	/// <summary>
	/// Raised by To through EventUtility.SafeDo, after the matching inspector trigger array has
	/// been fired.
	/// </summary>
	public event Callback EventOnA;
	public event Callback EventOnAtoB;
	public event Callback EventOnBtoA;
	public event Callback EventOnB;

	public enum TYPE {
		TypeSelf,
		TypeFrom,
	}
    public UnityEngine.Transform m_PointA;
	public UnityEngine.Transform m_PointB;

	/// <summary>
	/// End poses passed by value to the behaviour on Reset; editing them later has no effect until
	/// the next Reset.
	/// </summary>
	public UnityEngine.Vector3 m_PosA;
	public UnityEngine.Vector3 m_RotA;

	public UnityEngine.Vector3 m_PosB;
	public UnityEngine.Vector3 m_RotB;

    private StageBevTranTwoPoint m_BevTwoPoint;
    public StageGateTriggerArgsCombine[] OnA;
    public StageGateTriggerArgsCombine[] OnAtoB;
    public StageGateTriggerArgsCombine[] OnBtoA;
    public StageGateTriggerArgsCombine[] OnB;
    public StageGateTriggerArgsCombine[] OnRevert;
    public StageGateTriggerArgsCombine[] OnStop;
    public StageMoveTwoPoint.TYPE m_Type = StageMoveTwoPoint.TYPE.TypeSelf;
    public UnityEngine.Transform m_Target;
	/// <summary>
	/// Travel durations for each direction, passed as the behaviour's AtoB and BtoA times.
	/// </summary>
	public float m_AtoBTime = 3f;
	public float m_BtoATime = 3f;
	public bool m_IsLocal = true;
	public StageBevTranTwoPoint.TranType m_TranType;

	public float m_VarRot = 3f;

	public override string GetGroup(string str){
        return base.GetGroup("关卡2/位移/");
	}
    public override string GetTitle(){
        return "两个点移动";
    }
    public override Dictionary<string,int> GetCmds(){
        Dictionary<string, int> cmds = new Dictionary<string, int>();
        cmds.Add("到A点",StateA);
        cmds.Add("A到B",StateAtoB);
        cmds.Add("B到A",StateBtoA);
        cmds.Add("到B点",StateB);
        cmds.Add("反转移动",StateRevert);
        cmds.Add("停止移动",StateStop);
        return cmds;
    }
    public override void Reset()
    {
        base.Reset();
        if (m_Type == StageMoveTwoPoint.TYPE.TypeFrom)
        {
            // TypeFrom takes the player's transform on every Reset, replacing any assigned target.
            m_Target = Player.Instance.GetTrans();
        }else if(m_Type == StageMoveTwoPoint.TYPE.TypeSelf)
        {
            if(m_Target ==null){
                m_Target = this.transform;
            }
        }
		
		// Every Reset builds a fresh behaviour with MoveType NONE in place of the old one.
		m_BevTwoPoint = new StageBevTranTwoPoint(m_Target, m_IsLocal, StageBevTranTwoPoint.MoveType.NONE, m_TranType, m_AtoBTime, m_BtoATime, m_PosA, m_RotA, m_PosB, m_RotB, m_VarRot);
       
    }

    public override bool Excute(StageGateTriggerArgs args){
        if(!base.Excute(args))
            return false;

        // Every known command is passed on even if it matches the current state, so repeating AtoB
        // calls ChangeBev again; unknown states return false.
        if(args.State == StateA){
            To(StateA);
		}else if(args.State == StateAtoB){
            To(StateAtoB);
		}else if(args.State == StateBtoA){
            To(StateBtoA);
		}else if(args.State == StateB){
            To(StateB);
        }else if(args.State == StateRevert){
            To(StateRevert);
        }else if(args.State == StateStop){
            To(StateStop);
        }else {
            return false;
        }
        return true;
    }

    protected void To(int state)
    {
        if (state == StateA)
        {
            m_State = StateA;
			m_BevTwoPoint.ChangeBev(StageBevTranTwoPoint.MoveType.A);

            StageExParam.ExParam(OnA);

			EventUtility.SafeDo(EventOnA);
         
        }
		else if (state == StateB)
		{
			m_State = StateB;
			m_BevTwoPoint.ChangeBev(StageBevTranTwoPoint.MoveType.B);
            StageExParam.ExParam(OnB);

			EventUtility.SafeDo(EventOnB);
        
		}
		else if (state == StateAtoB || state == StateRevert
		    && (m_State == StateA||m_State == StateBtoA))
		{
			// Reached for AtoB, or for Revert from A or during BtoA, because && binds before ||.
			// Revert from B or during AtoB falls to the next branch, and Revert from Stop or the
			// initial state matches nothing.
			m_State = StateAtoB;
			m_BevTwoPoint.ChangeBev(StageBevTranTwoPoint.MoveType.AtoB);
			StageExParam.ExParam(OnAtoB);

			EventUtility.SafeDo(EventOnAtoB);
        
		}
		else if (state == StateBtoA || state == StateRevert
		    && (m_State == StateB||m_State == StateAtoB))
		{
			m_State = StateBtoA;
			m_BevTwoPoint.ChangeBev(StageBevTranTwoPoint.MoveType.BtoA);
			StageExParam.ExParam(OnBtoA);

			EventUtility.SafeDo(EventOnBtoA);
		}
        else if (state == StateStop)
		{
			// Stop leaves the target wherever the behaviour halted; a later Revert from here does
			// nothing.
			m_State = StateStop;
			m_BevTwoPoint.ChangeBev(StageBevTranTwoPoint.MoveType.NONE);
			StageExParam.ExParam(OnStop);
		
		}
    }


    /// <summary>
    /// Writes world position and Euler angles straight onto the target, ignoring m_IsLocal and the
    /// behaviour; does nothing without a target.
    /// </summary>
    protected void MoveTo(UnityEngine.Vector3 pos,UnityEngine.Vector3 rot)
    {
        if (m_Target != null)
        {
			m_Target.position = pos;
			m_Target.eulerAngles = rot;
        }
    }


    /// <summary>
    /// Hook run when travel finishes. The base version only enters the destination rest state
    /// through To, which fires OnA/OnB and the events, so overrides call it to keep that.
    /// </summary>
    protected virtual void WhenDone(int state)
    {
        To(state);
    }

	void Update()
	{
		if (m_State == StateAtoB)
		{
			if (m_BevTwoPoint != null)
			{
				// A false return from the behaviour's Update ends the trip: AtoB finishes at B and
				// BtoA at A. Nothing is stepped in rest or Stop states.
				if (!m_BevTwoPoint.Update())
                {
                    WhenDone(StateB);
                }
					
			}
			else
			{
				UnityEngine.Debug.LogWarning(DU.Warning("NO such obj"));
			}
		}
		else if (m_State == StateBtoA)
		{
			if (m_BevTwoPoint != null)
			{
				if (!m_BevTwoPoint.Update())
                {
                    WhenDone(StateA);
                }
					
			}
			else
			{
				UnityEngine.Debug.LogWarning(DU.Warning("NO such obj"));
			}
		}
	}

   
	    
	
}
