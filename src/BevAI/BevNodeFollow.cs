/*
 * Keeps a role walking toward a point tied to a leader. BevNodeFollow uses the current player as
 * leader and targets an offset in the player's local space. BevNodeFollowForNPC uses an NPC as
 * leader and targets that NPC's position minus a walk-path table offset. In both, yDis of 0 means
 * request a move on every tick, falling back to casual or idle when the move is refused; a nonzero
 * yDis requests a move only while the role is farther than yDis from the leader. Each class reads
 * four values from text or binary in one fixed order, copies them, and writes them back in that
 * same order.
 */
using System.IO;
using UnityEngine;
namespace BevAI
{
    public class BevNodeFollow : BevNodeAction
    {
        float xPos = 0;
        /// <summary>
        /// Distance threshold to the player. Exactly 0 selects the always-move branch; otherwise a
        /// move is requested only beyond this distance.
        /// </summary>
        float yDis = 0;
        float zPos = 0;
        bool _bMove = false;
        /// <summary>
        /// Walk speed passed to the move event; stays 5 when no data is read.
        /// </summary>
        float speed = 5f;

        public override bool Evaluate(BevNodeInputParam input)
        {
            if (input.role.modMFS != null)
            {
                if (input.role.modMFS.GetCurrentStateId() == CONTROL_STATE.SKILL)
                    return false;
                // The leader is looked up afresh on each evaluation. The cast assumes the current
                // player's role is a Player.
                Player mRole = (Player)SceneManager.RoleMan.GetRole(Player.currentPlayerId);
                if (mRole == null)
                    return false;
                // TransformPoint maps the offset through the player's rotation, so the follow spot
                // turns with the player. For example, an offset of (0, z=-2) keeps the role 2
                // behind the player's facing. The local y is 0, so the spot sits at the player's height.
                Vector3 position = mRole.GetTrans().TransformPoint(new Vector3(xPos, 0f, zPos));
                // Exact float compare, so only a stored value of exactly 0 takes this branch.
                if (yDis == 0f)
                {
                    if (input.role.modMFS.ChangeState(new ControlEventMoveForward(false, position, ACTION_INDEX.AN_WALK, speed, true)))
                    {
                        lastTrueTime = GameTime.time;
                        return true;
                    }
                    else
                    {
                        // The int overload of Range excludes 5 and returns 0 to 4. A roll of 0, 1
                        // or 2 (3 in 5) tries casual, and a roll of 3 or 4 tries idle.
                        int rand = UnityEngine.Random.Range(0, 5);
                        if (rand < 3)
                        {
                            if (input.role.modMFS.ChangeState(new ControlEventCasual(false)))
                            {
                                lastTrueTime = GameTime.time;
                                return true;
                            }
                            else
                                return false;
                        }
                        // Reached only on a roll of 3 or 4. A refused casual returns false above
                        // and never tries idle.
                        if (input.role.modMFS.ChangeState(new ControlEventRestoreIdle(false)))
                        {
                            lastTrueTime = GameTime.time;
                            return true;
                        }
                        else
                            return false;
                    }
                }

                // Measured to the player, not to the offset spot. With yDis 3 and the player 5
                // away, 5 > 3 requests a move; at 2 away no new move is issued, even if the offset
                // spot is still farther.
                float _distance = Vector3.Distance(mRole.GetPos(), input.role.GetPos());
                if (_distance > yDis)
                {
                    _bMove = true;
                    if (input.role.modMFS.ChangeState(new ControlEventMoveForward(false, position, ACTION_INDEX.AN_WALK, speed, true)))
                    {
                        lastTrueTime = GameTime.time;
                        return true;
                    }
                    else
                        return false;
                }
                else
                    return false;
            }
            else
                return false;
        }

        /// <summary>
        /// Order is xPos, yDis, zPos, speed, matching the binary reader and WriteData. Only the
        /// first position is range-checked, so all four entries must exist from idx.
        /// </summary>
        public override bool ReadData(string[] param, ref int idx)
        {
            if (idx < 0 || idx >= param.Length)
                return false;
            xPos = System.Convert.ToSingle(param[idx]);
            idx++;
            yDis = System.Convert.ToSingle(param[idx]);
            idx++;
            zPos = System.Convert.ToSingle(param[idx]);
            idx++;
            speed = System.Convert.ToSingle(param[idx]);
            idx++;
            return true;
        }

        /// <summary>
        /// Must mirror WriteData's order exactly, or each later field takes the wrong four bytes.
        /// </summary>
        public override bool ReadData(ref BinaryReader br)
        {
            xPos = br.ReadSingle();
            yDis = br.ReadSingle();
            zPos = br.ReadSingle();
            speed = br.ReadSingle();
            return true;
        }

        /// <summary>
        /// Copies base data first; a source of another type leaves these fields unchanged.
        /// </summary>
        public override void CopyDataFromNode(BevNode node)
        {
            base.CopyDataFromNode(node);
            BevNodeFollow leaf = node as BevNodeFollow;
            if (leaf == null)
                return;
            xPos = leaf.xPos;
            yDis = leaf.yDis;
            zPos = leaf.zPos;
            speed = leaf.speed;
        }

        public override bool WriteData(ref BinaryWriter bw)
        {
            bw.Write(xPos);
            bw.Write(yDis);
            bw.Write(zPos);
            bw.Write(speed);
            return true;
        }

    }

    /// <summary>
    /// Same follow pattern as BevNodeFollow, but with no skill-state check. The leader is an NPC
    /// found by type and id, and the target is that NPC's position shifted by a walk-path entry's x
    /// and z without rotation.
    /// </summary>
    public class BevNodeFollowForNPC : BevNodeAction
    {
        /// <summary>
        /// NPC id looked up with RT_NPC.
        /// </summary>
        int id = 0;
        /// <summary>
        /// Walk-path entry whose _xPos and _zPos are subtracted from the NPC's position.
        /// </summary>
        int _index = 0;
        float yDis = 0;
        bool _bMove = false;
        float speed = 5f;

        public override bool Evaluate(BevNodeInputParam input)
        {
            if (input.role.modMFS != null)
            {
                Npc npc = (Npc)SceneManager.RoleMan.GetRoleByType(ROLE_TYPE.RT_NPC, id);
                if (npc == null)
                    return false;
                // The target is (npc.x - _xPos, npc.y, npc.z - _zPos). For example, an NPC at (10,
                // 0, 20) with an entry of x 1 and z 2 gives (9, 0, 18).
                WalkPathInfo info = GameData.Instance.walkPathInfo.GetWalkPathByType(_index);
                if (yDis == 0f)
                {
                    if (input.role.modMFS.ChangeState(new ControlEventMoveForward(false, new Vector3(npc.GetPos().x - info._xPos, npc.GetPos().y, npc.GetPos().z - info._zPos), ACTION_INDEX.AN_WALK, speed, true)))
                    {
                        lastTrueTime = GameTime.time;
                        return true;
                    }
                    else
                    {
                        // Same 3-in-5 roll as BevNodeFollow: 0 to 2 try casual, and 3 or 4 try
                        // idle.
                        int rand = UnityEngine.Random.Range(0, 5);
                        if (rand < 3)
                        {
                            if (input.role.modMFS.ChangeState(new ControlEventCasual(false)))
                            {
                                lastTrueTime = GameTime.time;
                                return true;
                            }
                            else
                                return false;
                        }
                        if (input.role.modMFS.ChangeState(new ControlEventRestoreIdle(false)))
                        {
                            lastTrueTime = GameTime.time;
                            return true;
                        }
                        else
                            return false;
                    }
                }

                // The threshold compares against the NPC itself, not the shifted point.
                float _distance = Vector3.Distance(npc.GetPos(), input.role.GetPos());
                if (_distance > yDis)
                {
                    _bMove = true;
                    if (input.role.modMFS.ChangeState(new ControlEventMoveForward(false, new Vector3(npc.GetPos().x - info._xPos, npc.GetPos().y, npc.GetPos().z - info._zPos), ACTION_INDEX.AN_WALK, speed, true)))
                    {
                        lastTrueTime = GameTime.time;
                        return true;
                    }
                    else
                        return false;
                }
                else
                    return false;
            }
            else
                return false;
        }

        /// <summary>
        /// Order is id, walk-path index, yDis, speed. The two ints are parsed with ToInt32 and the
        /// two floats with ToSingle; all four entries must exist from idx.
        /// </summary>
        public override bool ReadData(string[] param, ref int idx)
        {
            if (idx < 0 || idx >= param.Length)
                return false;
            id = System.Convert.ToInt32(param[idx]);
            idx++;
            _index = System.Convert.ToInt32(param[idx]);
            idx++;
            yDis = System.Convert.ToSingle(param[idx]);
            idx++;
            speed = System.Convert.ToSingle(param[idx]);
            idx++;
            return true;
        }

        /// <summary>
        /// Two ints then two floats, the layout WriteData emits.
        /// </summary>
        public override bool ReadData(ref BinaryReader br)
        {
            id = br.ReadInt32();
            _index = br.ReadInt32();
            yDis = br.ReadSingle();
            speed = br.ReadSingle();
            return true;
        }

        public override void CopyDataFromNode(BevNode node)
        {
            base.CopyDataFromNode(node);
            BevNodeFollowForNPC leaf = node as BevNodeFollowForNPC;
            if (leaf == null)
                return;
            id = leaf.id;
            _index = leaf._index;
            yDis = leaf.yDis;
            speed = leaf.speed;
        }

        public override bool WriteData(ref BinaryWriter bw)
        {
            bw.Write(id);
            bw.Write(_index);
            bw.Write(yDis);
            bw.Write(speed);
            return true;
        }
    }
}
