/*
 * Action node that casts a skill at its target and then holds itself back until a named timer
 * event runs out. The timer key is _key turned into a string; while TimerMan reports an event
 * under that key, Evaluate returns false. When the skill is ready, it casts at the target's
 * position and registers a delayed event of _delTime that names DelTime as its callback, and that
 * callback only logs. Parameters come in the order id, _key, _delTime in both the string and
 * binary forms.
 */
using UnityEngine;
using System.IO;


namespace BevAI
{
    //表字段
    public class BevNodeSkillForTime : BevNodeAction
    {
        int id;//技能ID

        /// <summary>
        /// Delay passed to the timer after each cast.
        /// </summary>
        float _delTime;			//这个技能时间

        /// <summary>
        /// The timer event name is this number as a string, so nodes sharing a _key share the same
        /// hold.
        /// </summary>
        public int _key;

        public override bool Evaluate(BevNodeInputParam input)
        {
            if (input.targetRole == null)
            {
                return false;
            }

            if (input.role.modMFS.GetCurrentStateId() == CONTROL_STATE.SKILL)
            {
                return false;
            }

            // While an event exists under this key, no cast is tried, even if the skill is ready.
            if (!FantasyAssist.Instance.TimerMan.IsEvent(_key.ToString()))
            {
                if (input.Skill.SkillIsReady(id))
                {
                    input.Skill.UseSkillById(id, input.targetRole, input.targetRole.GetPos());

                    // The callback is given by the string "DelTime" together with this instance,
                    // matching the method below.
                    FantasyAssist.Instance.TimerMan.AddDelayFantasyTimeEventEx(_delTime, _key.ToString(), this, "DelTime");

                    return true;
                }
            }

            return false;
        }

        public void DelTime()
        {
            Debug.Log("Time is Over::::" + _key);
        }

        public override bool ReadData(string[] param, ref int idx)
        {
            if (idx < 0 || idx >= param.Length)
            {
                return false;
            }
            id = System.Convert.ToInt32(param[idx]);
            idx++;
            // Each entry is bounds-checked in turn. If only id is present, id is still set and idx
            // advanced by one before this returns false.
            if (idx < 0 || idx >= param.Length)
            {
                return false;
            }
            _key = System.Convert.ToInt32(param[idx]);
            idx++;
            if (idx < 0 || idx >= param.Length)
            {
                return false;
            }
            // Convert.ToSingle parses using the current culture's number format.
            _delTime = System.Convert.ToSingle(param[idx]);
            idx++;
            return true;
        }

        public override bool ReadData(ref BinaryReader br)
        {
            id = br.ReadInt32();
            _key = br.ReadInt32();
            _delTime = br.ReadSingle();
            return true;
        }

        public override void CopyDataFromNode(BevNode node)
        {
            base.CopyDataFromNode(node);
            BevNodeSkillForTime realTypeNode = node as BevNodeSkillForTime;

            if (realTypeNode == null)
            {
                return;
            }
            id = realTypeNode.id;
            _key = realTypeNode._key;
            _delTime = realTypeNode._delTime;
        }

        public override bool WriteData(ref BinaryWriter bw)
        {
            bw.Write(id);
            bw.Write(_key);
            bw.Write(_delTime);
            return true;
        }
    }
}
