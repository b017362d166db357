/*
 * Moves or rotates a target by a fixed offset multiplied by m_Times, forward or backward, in
 * response to numbered stage commands. Reset picks the target and builds a StageBevTranBy stepper.
 * Excute passes a new command to To, which works out the end pose from the target's current pose,
 * switches the stepper's direction and fires the matching trigger arrays. Update steps the stepper
 * each frame while it moves. Once CheckEnd sees the target near the end pose, Update calls To with
 * an end state, which stops the stepper and snaps the target onto the end values. Reset must run
 * before any command, or To only logs a warning.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 缓动位移/次数
/// </summary>
[AddComponentMenu("关卡2/位移/缓动(次数)")]
public class StageMoveByTimes : StageState {

	/// <summary>
	/// 正向缓动
	/// </summary>
	public const int StatePositive = 0;
	/// <summary>
	/// 反向缓动
	/// </summary>
	public const int StateDispositive = 1;
	/// <summary>
	/// 取反
	/// </summary>
	public const int StateRevert = 2;

	/// <summary>
	/// 停止
	/// </summary>
	public const int StateStop = 3;

	/// <summary>
	/// 正向缓动完成
	/// </summary>
	public const int StatePositiveEnd = 4;

	/// <summary>
	/// 反向缓动完成
	/// </summary>
	public const int StateDispositiveEnd = 5;

	public enum TYPE {
		TypeSelf,
		TypeFrom,
	}
	/// <summary>
	/// Speeds handed to the stepper when Reset builds it; changing them later has no effect until
	/// the next Reset.
	/// </summary>
	public UnityEngine.Vector3 m_PosSpeed;
	public UnityEngine.Vector3 m_RotSpeed;

	/// <summary>
	/// Offset per repetition: To adds or subtracts m_PosDamp * m_Times and m_RotDamp * m_Times from
	/// the current pose to get the end pose.
	/// </summary>
	public UnityEngine.Vector3 m_PosDamp;
	public UnityEngine.Vector3 m_RotDamp;

	private StageBevTranBy m_BevBy;
	public StageGateTriggerArgsCombine[] OnPositive;
	public StageGateTriggerArgsCombine[] OnPositiveEnd;
	public StageGateTriggerArgsCombine[] OnDispositive;
	public StageGateTriggerArgsCombine[] OnDispositiveEnd;
	public StageGateTriggerArgsCombine[] OnStop;

	public StageMoveByTimes.TYPE m_Type = StageMoveByTimes.TYPE.TypeSelf;
	public UnityEngine.Transform m_Target;
	/// <summary>
	/// Multiplier for the damp vectors; e.g. m_PosDamp (0,2,0) with m_Times 3 puts the end 6 units
	/// along y from where the target is when the command arrives.
	/// </summary>
	public int m_Times = 1;
	public bool m_IsLocal = true;
	public StageBevTranBy.TranType m_TranType;
	private UnityEngine.Vector3 m_EndRot;
	private UnityEngine.Vector3 m_EndPos;

	/// <summary>
	/// Arrival tolerances that CheckEnd compares against, for position and rotation.
	/// </summary>
	public float m_VarPos = 3f;
    public float m_VarRot = 3f;

    public override string GetGroup(string str){
        return base.GetGroup("关卡2/位移/");
	}
    public override string GetTitle(){
        return "缓动(次数)";
    }

    public override Dictionary<string,int> GetCmds(){
		Dictionary<string, int> dict = new Dictionary<string, int>();
		dict.Add("正向转动",StatePositive);
		dict.Add("反向转动",StateDispositive);
		dict.Add("取反转动",StateRevert);
		dict.Add("停止转动",StateStop);
		return dict;
    }

    public override bool Excute(StageGateTriggerArgs args){
        if(!base.Excute(args))
            return false;

		// A command equal to the current state is ignored and returns false, so repeating Positive
		// while moving forward does not recompute the end pose. m_State is never set to
		// StateRevert, so a Revert command always reaches To.
		if(args.State == StateDispositive && m_State != StateDispositive){
            To(StateDispositive);
		}else if(args.State == StateRevert && m_State != StateRevert){
            To(StateRevert);
		}else if(args.State == StateStop && m_State != StateStop){
			To(StateStop);
		}else if(args.State == StatePositive && m_State != StatePositive){
            To(StatePositive);
		}else{
            return false;
		}
        return true;
    }

    protected void To(int state)
    {
		if (m_BevBy == null)
		{
			UnityEngine.Debug.LogWarning(DU.Warning("NO such obj"));
			return;
		}

		// && binds tighter than ||, so this branch runs for Positive, or for Revert only while
		// moving backward. Revert from Stop, an end state or the initial state matches no branch
		// and changes nothing.
		if (state == StatePositive || state == StateRevert
		    && m_State == StateDispositive)
		{
			m_State = StatePositive;

			// The end pose is measured from where the target is now, so each new command moves one
			// more offset from the current pose, not to a fixed point.
			m_EndRot = Singleton<StageManagerRot>.GetInstance().GetRot(m_Target, m_IsLocal).value + m_RotDamp * m_Times;
			m_EndPos = Singleton<StageManagerRot>.GetInstance().GetPos(m_Target, m_IsLocal).value + m_PosDamp * m_Times;
			
			m_BevBy.ChangeBev(StageBevTranBy.MoveType.Positive);

			StageExParam.ExParam(OnPositive);
		}else if (state == StateDispositive || state == StateRevert
		    && m_State == StatePositive)
		{
			// Reached for Dispositive, or for Revert while moving forward; the end pose mirrors
			// the positive branch with the offset subtracted.
			m_State = StateDispositive;

			m_EndRot = Singleton<StageManagerRot>.GetInstance().GetRot(m_Target, m_IsLocal).value - m_RotDamp * m_Times;
			m_EndPos = Singleton<StageManagerRot>.GetInstance().GetPos(m_Target, m_IsLocal).value - m_PosDamp * m_Times;

			m_BevBy.ChangeBev(StageBevTranBy.MoveType.Dispositive);

			StageExParam.ExParam(OnDispositive);

		}
        else if (state == StatePositiveEnd||state ==StateDispositiveEnd)
		{
			// End states stop the stepper and then write the stored end pose directly, closing the
			// gap left by the CheckEnd tolerance; only the channels chosen by m_TranType are
			// written.
			m_State = state;
			m_BevBy.ChangeBev(StageBevTranBy.MoveType.NONE);

			if (m_TranType == StageBevTranBy.TranType.Pos || m_TranType == StageBevTranBy.TranType.Both)
				Singleton<StageManagerRot>.GetInstance().SetPos(m_Target, m_IsLocal, m_EndPos);
			if (m_TranType == StageBevTranBy.TranType.Rot || m_TranType == StageBevTranBy.TranType.Both)
				Singleton<StageManagerRot>.GetInstance().SetRot(m_Target, m_IsLocal, m_EndRot);
            if (m_State == StatePositiveEnd)
                StageExParam.ExParam(OnPositiveEnd);
            else
                StageExParam.ExParam(OnDispositiveEnd);

		}
		else if (state == StateStop)
		{
			// Stop halts wherever the target is, with no snapping, and keeps m_EndPos/m_EndRot
			// until the next command replaces them.
			m_State = StateStop;
			m_BevBy.ChangeBev(StageBevTranBy.MoveType.NONE);
			StageExParam.ExParam(OnStop);
		}
    }


	void Update()
	{
		if (m_State == StatePositive)
		{
			// CheckEnd runs before the stepper advances. The stepper is still stepped on the frame
			// the end state is entered.
			if(CheckEnd()){
				To(StatePositiveEnd);
			}
			if (m_BevBy != null)
			{
				m_BevBy.Update();
			}
			else
			{
				UnityEngine.Debug.LogWarning(DU.Warning("NO such obj"));
			}
		}
		else if (m_State == StateDispositive)
		{
			if (CheckEnd())
			{
                To(StateDispositiveEnd);
			}

			if (m_BevBy != null)
			{
				m_BevBy.Update();
			}
			else
			{
				UnityEngine.Debug.LogWarning(DU.Warning("NO such obj"));
			}
		}
	}


	/// <summary>
	/// Returns true when either selected channel is within its tolerance, so with Both the move
	/// ends as soon as position or rotation arrives, even if the other is still far off.
	/// </summary>
	private bool CheckEnd()
	{
		if (m_TranType == StageBevTranBy.TranType.Pos || m_TranType == StageBevTranBy.TranType.Both)
		{
			if (TransformUtility.DistanceFromTwoVector(Singleton<StageManagerRot>.GetInstance().GetPos(m_Target, m_IsLocal).value, m_EndPos) < m_VarPos)
			{
				return true;
			}
		}

		if (m_TranType == StageBevTranBy.TranType.Rot || m_TranType == StageBevTranBy.TranType.Both)
		{
			if (TransformUtility.DistanceFromTwoVector(Singleton<StageManagerRot>.GetInstance().GetRot(m_Target, m_IsLocal).value, m_EndRot) < m_VarRot)
			{
				return true;
			}
		}

		return false;

	}

    /// <summary>
    /// m_BevBy is only created when a target exists; with no target, a command logs a warning
    /// instead of moving.
    /// </summary>
    public override void Reset()
    {
        base.Reset();

        // TypeFrom replaces m_Target with the player's transform on every Reset, overwriting any
        // assigned target; with no player the previous m_Target stays.
        if (m_Type == StageMoveByTimes.TYPE.TypeFrom)
        {
            if (Player.Instance != null)
            {
                m_Target = Player.Instance.GetTrans();
            }
        }
        else if (m_Type == StageMoveByTimes.TYPE.TypeSelf)
        {
            // TypeSelf keeps an assigned target and falls back to this object's transform only
            // when none is set.
            if (m_Target == null)
            {
                m_Target = this.transform;
            }
        }	
		if (m_Target != null)
		{
			// Each Reset builds a fresh stepper that starts with MoveType NONE, using the speeds
			// as they are at this moment.
			m_BevBy = new StageBevTranBy(m_Target, m_IsLocal, StageBevTranBy.MoveType.NONE, m_TranType, m_PosSpeed, m_RotSpeed);
		}
    }



}
