/*
 * Moves a role toward a fixed point taken from a walk-path table entry. Monsters run to it
 * whenever the move is accepted. NPCs walk to it only while their walk-path attribute equals this
 * node's _walkPath, no NPC call is active, and they are not already walking forward. Coming within
 * 1 unit of the point can bump that attribute, and it is reset to 0 when the value read at the
 * start equals _count. Settings are read, copied and written as index, speed, path number, count.
 */
using System.IO;
using UnityEngine;

namespace BevAI
{
    public class BevNodeForwardPosition : BevNodeAction
    {
        /// <summary>
        /// Selects the walk-path entry whose x, y and z form the goal.
        /// </summary>
        int _index = 0;
        /// <summary>
        /// Attribute value at which the NPC's walk-path counter is reset to 0.
        /// </summary>
        int _count = 0;
        /// <summary>
        /// Used for both the monster run and the NPC walk; stays 23 when no data is read.
        /// </summary>
        private float speed = 23f;
        /// <summary>
        /// Walk-path attribute value this node responds to; stored as a float so it can be compared
        /// with the attribute directly.
        /// </summary>
        private float _walkPath = 1;

        public override bool Evaluate(BevNodeInputParam input)
        {
            if (input.role.modMFS != null)
            {
                if (input.role.modMFS.GetCurrentStateId() == CONTROL_STATE.SKILL)
                    return false;
                Player mRole = (Player)SceneManager.RoleMan.GetRole(Player.currentPlayerId);
                if (mRole == null)
                    return false;
                WalkPathInfo info = GameData.Instance.walkPathInfo.GetWalkPathByType(_index);
                // A monster whose move is refused falls through. It cannot match the NPC branch,
                // so it ends at the final return false.
                if (input.role._roleType == ROLE_TYPE.RT_MONSTER)
                {
                    if (input.role.modMFS.ChangeState(new ControlEventMoveForward(false, new Vector3(info._xPos, info._yPos, info._zPos), ACTION_INDEX.AN_RUN, speed, true)))
                    {
                        input.type = BevNodeType.MoveForwardPos;
                        lastTrueTime = GameTime.time;
                        return true;
                    }
                }
                if (input.role._roleType == ROLE_TYPE.RT_NPC)
                {
                    // Read once before any update, so the _count check below sees the value from
                    // before the increment.
                    float _course = input.Att.GetAttributeValue(ATTRIBUTE_TYPE.ATT_WALKPATH);
                    // Exact float compare, so only a node whose _walkPath equals the NPC's current
                    // attribute acts.
                    if (_course == _walkPath)
                    {
                        if (NPCClick._bCall == false)
                        {
                            // No new walk is issued while one is in progress. As a result, the
                            // arrival check below only runs on ticks where a new walk starts.
                            if (input.role.modMFS.GetCurrentStateId() != CONTROL_STATE.WALK_FORWARD)
                            {
                                if (input.role.modMFS.ChangeState(new ControlEventMoveForward(false, new Vector3(info._xPos, info._yPos, info._zPos), ACTION_INDEX.AN_WALK, speed, false)))
                                {
                                    input.type = BevNodeType.MoveForwardPos;
                                    lastTrueTime = GameTime.time;
                                    Vector3 _distance = new Vector3(info._xPos, info._yPos, info._zPos);
                                    // Compares the gap between the target point and the role.
                                    // When the role is within 1 unit of the point, the counter
                                    // advances by 1.
                                    if ((_distance - input.role.GetPos()).magnitude < 1f)
                                    {
                                        if (_distance.magnitude > input.role.GetPos().magnitude - 1f)
                                            input.Att.UpdateAttributeNum(ATTRIBUTE_TYPE.ATT_WALKPATH, 1, true);
                                    }
                                    // Since _course already equals _walkPath here, the reset fires
                                    // only in a node whose _walkPath equals _count. For example,
                                    // with _walkPath 3 and _count 3 the attribute is set to 0,
                                    // even if the increment above just ran.
                                    if (_course == _count)
                                    {
                                        input.Att.SetAttributeNum(ATTRIBUTE_TYPE.ATT_WALKPATH, 0, true);
                                    }
                                    return true;
                                }
                            }
                        }
                    }
                }

                return false;
            }
            else
                return false;
        }
        /// <summary>
        /// Reads index, speed, path number and count in that order. All four entries must exist
        /// from idx.
        /// </summary>
        public override bool ReadData(string[] param, ref int idx)
        {
            if (idx < 0 || idx >= param.Length)
                return false;

            _index = System.Convert.ToInt32(param[idx]);
            idx++;
            speed = System.Convert.ToSingle(param[idx]);
            idx++;

            _walkPath = System.Convert.ToSingle(param[idx]);
            idx++;
            _count = System.Convert.ToInt32(param[idx]);
            idx++;


            return true;
        }

        /// <summary>
        /// Int, float, float, int: the exact layout WriteData emits.
        /// </summary>
        public override bool ReadData(ref BinaryReader br)
        {
            _index = br.ReadInt32();
            speed = br.ReadSingle();

            _walkPath = br.ReadSingle();
            _count = br.ReadInt32();
            return true;
        }

        public override void CopyDataFromNode(BevNode node)
        {
            base.CopyDataFromNode(node);
            BevNodeForwardPosition leaf = node as BevNodeForwardPosition;
            if (leaf == null)
                return;
            _index = leaf._index;
            speed = leaf.speed;

            _walkPath = leaf._walkPath;
            _count = leaf._count;
        }

        public override bool WriteData(ref BinaryWriter bw)
        {
            bw.Write(_index);
            bw.Write(speed);

            bw.Write(_walkPath);
            bw.Write(_count);
            return true;
        }
    }
}
