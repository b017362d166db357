/*
 * Condition that stays true while a wait taken from input.exitTimeforBoss is running, and resets
 * that shared value when the wait ends. Evaluate refuses to run for a missing role, during ATTACK,
 * and during SKILL for roles other than Bar. Time registers a timer keyed by _iIndex, and
 * TimeIsOver, called back by name, marks the wait finished.
 */
namespace BevAI
{
	using UnityEngine;
	
	public class BevNodeRandomCurTime : BevNodeCondition
    {
        private int _iIndex = 0;
        private bool _bOver = false;
        private float _fTime = 0.0f;

		public override bool Evaluate(BevNodeInputParam input)
		{
            if (input.role == null || ((input.role.Identity() != IdentityType.Bar && input.role.modMFS.GetCurrentStateId() == CONTROL_STATE.SKILL) || input.role.modMFS.GetCurrentStateId() == CONTROL_STATE.ATTACK))
            {
                return false;
            }
            // The wait length is captured before the flag check, so the timer uses whatever
            // exitTimeforBoss holds when it is first registered.
            _fTime = input.exitTimeforBoss;
            // After the timer fires, one evaluation returns false and zeroes exitTimeforBoss on
            // the shared input, which keeps the node false until another node sets a new nonzero
            // value.
            if (_bOver)
            {
                input.exitTimeforBoss = 0.0f;
                _bOver = false;
                return false;
            }
            else
            {
                if (input.exitTimeforBoss != 0.0f)
                {
                    Time();
                    lastTrueTime = GameTime.time;
                    return true;
                }
            }
            return false;
		}

        public void Time()
        {
            if (!FantasyAssist.Instance.TimerMan.IsEvent(_iIndex.ToString()))
            {
                FantasyAssist.Instance.TimerMan.AddDelayTimeEventEx(_fTime, _iIndex.ToString(), this, "TimeIsOver");
            }
        }

        public void TimeIsOver()
        {
            _bOver = true;
        }

        public override string GetDebugStr()
        {
            string retStr = "随机攻击间隔时间:" + _fTime.ToString();

            return retStr;
        }

		public override bool ReadData (string[] param, ref int idx)
		{
			if(idx < 0 || idx >= param.Length)
			{
				return false;
			}
            _iIndex = System.Convert.ToInt32(param[idx]);
			idx += 1;
			
			return true;
		}

		public override bool ReadData (ref System.IO.BinaryReader br)
        {
            _iIndex = br.ReadInt32();
			return true;
		}
		
		public override bool WriteData (ref System.IO.BinaryWriter bw)
        {
            bw.Write(_iIndex);
			return true;
		}

		public override void CopyDataFromNode (BevNode node)
		{
			base.CopyDataFromNode (node);
			BevNodeRandomCurTime bnf = node as BevNodeRandomCurTime;
            if (bnf == null)
            {
                return;
            }

            _iIndex = bnf._iIndex;
		}
	}
}
