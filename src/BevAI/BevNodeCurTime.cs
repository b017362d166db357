/*
 * Timer-driven condition that turns true once each time a delayed timer event it registered has
 * fired. Evaluate filters out a missing role, and also the SKILL control state for roles other
 * than Bar. Time then registers events with the timer manager, and TimeIsOver, called back by
 * name, raises the flag that Time consumes. Config supplies delay, type, _iIndex and _delTwo in
 * that order for both text and binary data.
 */
namespace BevAI
{
	using UnityEngine;
	
	public class BevNodeCurTime : BevNodeCondition
    {
        int type = 0;
		private float delay = 10.0f;
        private bool _bOnce = false;
        private int _iIndex = 0;
        private bool _bTimeOver = false;
        private int _iInt = 0;
        private int _delTwo = 0;

		public override bool Evaluate(BevNodeInputParam input)
		{
            if (input.role == null || (input.role.Identity() != IdentityType.Bar && input.role.modMFS.GetCurrentStateId() == CONTROL_STATE.SKILL))
            {
                return false;
            }
			if( Time())
            {
                return true;
            }
            return false;
		}

        public bool Time()
        {
            // In type 0 the timer is keyed by _iIndex as a string, and whenever no event with that
            // key is registered, a new one is added. The first uses delay and later ones use
            // _delTwo, because TimeIsOver increments _iInt. With delay 10 and _delTwo 3, the first
            // wait is 10 and later waits are 3.
            if (type == 0)
            {
                if (!FantasyAssist.Instance.TimerMan.IsEvent(_iIndex.ToString()))
                {
                    if (_iInt == 0)
                    {
                        FantasyAssist.Instance.TimerMan.AddDelayTimeEventEx(delay, _iIndex.ToString(), this, "TimeIsOver");
                    }
                    else
                    {
                        FantasyAssist.Instance.TimerMan.AddDelayTimeEventEx(_delTwo, _iIndex.ToString(), this, "TimeIsOver");
                    }
                }
                if (_bTimeOver)
                {
                    _bTimeOver = false;
                    lastTrueTime = GameTime.time;
                    return true;
                }
                return false;
            }
            else
            {
                // Other types register one unkeyed event for the node's lifetime and return true
                // only the single time it fires.
                if (!_bOnce)
                {
                    FantasyAssist.Instance.TimerMan.AddDelayTimeEvent(delay, this, "TimeIsOver");
                    _bOnce = true;
                }
                if (_bTimeOver)
                {
                    _bTimeOver = false;
                    return true;
                }
            }
            
            return false;
        }

        /// <summary>
        /// The method name is passed as a string to the timer manager, so renaming it means
        /// changing both registration strings.
        /// </summary>
        public void TimeIsOver()
        {
            _bTimeOver = true;
            _iInt++;
        }

		public override bool ReadData (string[] param, ref int idx)
		{
			if(idx < 0 || idx >= param.Length)
			{
				return false;
			}
			delay = System.Convert.ToSingle(param[idx]);
			idx += 1;

            if (idx < 0 || idx >= param.Length)
            {
                return false;
            }
            type = System.Convert.ToInt32(param[idx]);
            idx += 1;

            if (idx < 0 || idx >= param.Length)
            {
                return false;
            }
            _iIndex = System.Convert.ToInt32(param[idx]);
            idx += 1;

            if (idx < 0 || idx >= param.Length)
            {
                return false;
            }
            _delTwo = System.Convert.ToInt32(param[idx]);
            idx += 1;
			
			return true;
		}

		public override bool ReadData (ref System.IO.BinaryReader br)
        {
            delay = br.ReadSingle();
            type = br.ReadInt32();
            _iIndex = br.ReadInt32();
            _delTwo = br.ReadInt32();
			return true;
		}
		
		public override bool WriteData (ref System.IO.BinaryWriter bw)
        {
            bw.Write(delay);
            bw.Write(type);
            bw.Write(_iIndex);
            bw.Write(_delTwo);
			return true;
		}

		/// <summary>
		/// Only configuration is copied, so the runtime flags and counter start fresh in the new
		/// node.
		/// </summary>
		public override void CopyDataFromNode (BevNode node)
		{
			base.CopyDataFromNode (node);
			BevNodeCurTime bnf = node as BevNodeCurTime;
            if (bnf == null)
            {
                return;
            }
			
			this.delay = bnf.delay;
            type = bnf.type;
            _iIndex = bnf._iIndex;
            _delTwo = bnf._delTwo;
		}
	}
}
