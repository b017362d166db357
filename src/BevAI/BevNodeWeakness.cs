/*
 * Puts the role into the weakness state with the AN_GB_WEAKNESS animation and a configurable time,
 * unless there is no state machine or a skill is running. On success it tags the input as Weakness
 * and records lastTrueTime. The time is the node's only data, read from text or binary and written
 * back as one float.
 */
using System.IO;
using UnityEngine;

namespace BevAI
{
    public class BevNodeWeakness : BevNodeAction
     {
		/// <summary>
		/// Stays 3 when no data is read, and is passed straight to ControlEventWeakness.
		/// </summary>
		private float lastWeaknessTime = 3f;
		
        public override bool Evaluate(BevNodeInputParam input)
        {
            if (input.role.modMFS != null) {
				if (input.role.modMFS.GetCurrentStateId() == CONTROL_STATE.SKILL)
                    return false;
                if (input.role.modMFS.ChangeState(new ControlEventWeakness(false, lastWeaknessTime, ACTION_INDEX.AN_GB_WEAKNESS))) {
                    input.type = BevNodeType.Weakness;
                    lastTrueTime = GameTime.time;
                    return true;
                } else
                    return false;
            } else
                return false;
        }
		
		/// <summary>
		/// Consumes one entry at idx and advances idx past it.
		/// </summary>
		public override bool ReadData(string[] param, ref int idx)
        {
            if (idx < 0 || idx >= param.Length)
                return false;
			
			lastWeaknessTime = System.Convert.ToSingle(param[idx]);
            idx++;
			
			return true;
        }

        public override bool ReadData(ref BinaryReader br)
        {
            lastWeaknessTime = br.ReadSingle();
			return true;
        }
		
		/// <summary>
		/// Copies base data first; a source of another type leaves the time unchanged.
		/// </summary>
		public override void CopyDataFromNode(BevNode node)
        {
            base.CopyDataFromNode(node);
            BevNodeWeakness weakness = node as BevNodeWeakness;
            if(weakness == null)
                return;
			
			lastWeaknessTime = weakness.lastWeaknessTime;
        }
		
		public override bool WriteData(ref BinaryWriter bw)
        {
			bw.Write(lastWeaknessTime);
            return true;
        }
    }
}
