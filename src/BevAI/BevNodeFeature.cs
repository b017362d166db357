/*
 * Plays a feature showcase for a monster at most once per node. It resets a hash entry keyed by
 * the monster's ID, then requests a feature state built from the role's transform, a height, a
 * distance and an animation index. If that state is accepted, it passes the role's name plus a
 * looked-up string to a script call and marks the node as used. The four settings are read, copied
 * and written in one fixed order: height, distance, animation index, string id.
 */
using System.IO;

namespace BevAI
{
    public class BevNodeFeature : BevNodeAction
    {
        int actionIndex = 0;
        int strId = 0;
        private string showStr;
        float height = 6;
        float distance = 6;
        /// <summary>
        /// Cleared only after a successful state change, so a refused change leaves it true and the
        /// node tries again on the next evaluation.
        /// </summary>
        private bool _bOnce = true;

        public override bool Evaluate(BevNodeInputParam input)
        {
            if (input.role.modMFS != null)
            {
                if (input.role.modMFS.GetCurrentStateId() == CONTROL_STATE.SKILL)
                    return false;
                if (_bOnce == true)
                {
                    // Runs before the state change, so it repeats on every failed attempt. The
                    // cast throws for any role that is not a Monster.
                    GameData.Instance.HashChange(((Monster)input.role).MonInfo.MonsterID, 0);
                    if (input.role.modMFS.ChangeState(new ControlEventFeature(false, input.role.GetTrans(), height, distance, (ACTION_INDEX)actionIndex)))
                    {
                        // The string id is resolved through GetStr and joined to the role's name
                        // with one space.
                        showStr = input.role.GetName() + " " + GameData.Instance.GetStr(strId);
                        GameData.Instance.ScrMan.Exec(10, showStr, 0);
                        input.type = BevNodeType.Feature;
                        lastTrueTime = GameTime.time;
                        _bOnce = false;
                        return true;
                    }
                    else
                        return false;
                }
                else
                    return false;
            }
            return false;
        }

        /// <summary>
        /// Consumes four entries from idx in the same order as the binary reader and WriteData;
        /// only the first position is range-checked, so all four must be present.
        /// </summary>
        public override bool ReadData(string[] param, ref int idx)
        {
            if (idx < 0 || idx >= param.Length)
                return false;
            height = System.Convert.ToSingle(param[idx]);
            idx++;
            distance = System.Convert.ToSingle(param[idx]);
            idx++;
            actionIndex = System.Convert.ToInt32(param[idx]);
            idx++;
            strId = System.Convert.ToInt32(param[idx]);
            idx++;
            return true;
        }

        public override bool ReadData(ref BinaryReader br)
        {
            height = br.ReadSingle();
            distance = br.ReadSingle();
            actionIndex = br.ReadInt32();
            strId = br.ReadInt32();
            return true;
        }

        /// <summary>
        /// _bOnce is not copied, so this node keeps its own once-flag.
        /// </summary>
        public override void CopyDataFromNode(BevNode node)
        {
            base.CopyDataFromNode(node);
            BevNodeFeature leaf = node as BevNodeFeature;
            if (leaf == null)
                return;
            height = leaf.height;
            distance = leaf.distance;
            actionIndex = leaf.actionIndex;
            strId = leaf.strId;
        }

        public override bool WriteData(ref BinaryWriter bw)
        {
            bw.Write(height);
            bw.Write(distance);
            bw.Write(actionIndex);
            bw.Write(strId);
            return true;
        }
    }
}
