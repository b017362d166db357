/*
 * Walks a role back and forth between one configured point and its spawn position. bTrans picks
 * the leg: false heads for (xPos, zPos), true heads for the spawn's x and z, each at the role's
 * current height. When the role's x or z equals the leg's goal exactly, it restores idle, flips
 * bTrans and returns false, so the next evaluation starts the other leg. Point and speed are read,
 * copied and written in the order x, y, z, speed.
 */
using System.IO;
using UnityEngine;

namespace BevAI
{
    public class BevNodePatrolRoute : BevNodeAction
    {
        Vector3 pPos;
        static Vector3 pNewPos;
        /// <summary>
        /// Default point used when no data is read. yPos is loaded and saved, but the moves use the
        /// role's own height.
        /// </summary>
        float xPos = 75.53485f;
        float yPos = 85f;
        float zPos = 255.6313f;
        float speed = 5f;
        /// <summary>
        /// Per-node leg flag. CopyDataFromNode does not copy it, so a copied-into node keeps its
        /// own value.
        /// </summary>
        bool bTrans = false;
        public override bool Evaluate(BevNodeInputParam input)
        {
            if (input.role.modMFS != null)
            {
                if (input.role.modMFS.GetCurrentStateId() == CONTROL_STATE.SKILL)
                    return false;
                if (bTrans == false)
                {
                    // Both x and z must differ to keep walking; an exact float match on either one
                    // ends the leg. For example, a role whose x is already 75.53485 counts as
                    // arrived under the defaults, whatever its z.
                    if (input.role.GetPos().x != xPos && input.role.GetPos().z != zPos)
                    {
                        if (input.role.modMFS.ChangeState(new ControlEventMoveForward(false, new Vector3(xPos, input.role.GetPos().y, zPos), ACTION_INDEX.AN_WALK, speed, true)))
                        {
                            lastTrueTime = GameTime.time;
                            return true;
                        }
                        else
                            return false;
                    }
                    else
                    {
                        // The result of the idle change is ignored; the leg flips either way.
                        input.role.modMFS.ChangeState(new ControlEventRestoreIdle(false));
                        bTrans = true;
                        return false;
                    }
                }
                else
                {
                    // Same exact-match rule, tested against SpawnInfo.position.
                    if (input.role.GetPos().x != input.role.SpawnInfo.position.x && input.role.GetPos().z != input.role.SpawnInfo.position.z)
                    {
                        if (input.role.modMFS.ChangeState(new ControlEventMoveForward(false, new Vector3(input.role.SpawnInfo.position.x, input.role.GetPos().y, input.role.SpawnInfo.position.z), ACTION_INDEX.AN_WALK, speed, true)))
                        {
                            lastTrueTime = GameTime.time;
                            return true;
                        }
                        else
                            return false;
                    }
                    else
                    {
                        input.role.modMFS.ChangeState(new ControlEventRestoreIdle(false));
                        bTrans = false;
                        return false;
                    }
                }
            
            }
            else
                return false;
        }

        /// <summary>
        /// Reads x, y, z, speed. Only the first position is range-checked, so all four entries must
        /// exist from idx.
        /// </summary>
        public override bool ReadData(string[] param, ref int idx)
        {
            if (idx < 0 || idx >= param.Length)
                return false;
            xPos = System.Convert.ToSingle(param[idx]);
            idx++;
            yPos = System.Convert.ToSingle(param[idx]);
            idx++;
            zPos = System.Convert.ToSingle(param[idx]);
            idx++;
            speed = System.Convert.ToSingle(param[idx]);
            idx++;
            return true;
        }

        /// <summary>
        /// Must match WriteData's order: four floats.
        /// </summary>
        public override bool ReadData(ref BinaryReader br)
        {
            xPos = br.ReadSingle();
            yPos = br.ReadSingle();
            zPos = br.ReadSingle();
            speed = br.ReadSingle();
            return true;
        }

        public override void CopyDataFromNode(BevNode node)
        {
            base.CopyDataFromNode(node);
            BevNodePatrolRoute leaf = node as BevNodePatrolRoute;
            if (leaf == null)
                return;
            xPos = leaf.xPos;
            yPos = leaf.yPos;
            zPos = leaf.zPos;
            speed = leaf.speed;
        }

        public override bool WriteData(ref BinaryWriter bw)
        {
            bw.Write(xPos);
            bw.Write(yPos);
            bw.Write(zPos);
            bw.Write(speed);
            return true;
        }
    }
}
