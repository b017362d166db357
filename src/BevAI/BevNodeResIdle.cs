/*
 * Returns the role to idle and, when _iRotate is 1, then rotates it toward a transform at _fSpeed.
 * _iType 1 faces the current player, and any other value faces the input's target. It returns
 * false only during a skill or when the needed player or target is missing. Otherwise it returns
 * true, even if the idle change was refused.
 */
using System.IO;
using UnityEngine;

namespace BevAI
{
    public class BevNodeResIdle : BevNodeAction
    {
        /// <summary>
        /// _iType 1 picks the player as the rotate target, and any other value picks the input's
        /// target. _iRotate 1 enables the rotate step.
        /// </summary>
        int _iType = 0, _iRotate = 0;
        float _fSpeed = 0;

        public override bool Evaluate(BevNodeInputParam input)
        {
            if (input.role.modMFS.GetCurrentStateId() == CONTROL_STATE.SKILL)
                return false;
            if (_iType == 1)
            {
                Player mRole = (Player)SceneManager.RoleMan.GetRole(Player.currentPlayerId);
                if (mRole == null)
                    return false;
                // The rotate is only requested after idle is accepted, so the two changes always
                // happen in that order.
                if (input.role.modMFS.ChangeState(new ControlEventRestoreIdle(false)))
                {
                    if(_iRotate == 1)
                    {
                        input.role.modMFS.ChangeState(new ControlEventRotate(false, mRole.GetTrans(), _fSpeed));
                    }
                    // In this branch lastTrueTime is stamped only when idle is accepted. In the
                    // target branch below, it is stamped either way.
                    lastTrueTime = GameTime.time;
                }
            }
            else
            {
                if (input.targetRole == null)
                    return false;
                if (input.role.modMFS.ChangeState(new ControlEventRestoreIdle(false)))
                {
                    if (_iRotate == 1)
                    {
                        input.role.modMFS.ChangeState(new ControlEventRotate(false, input.targetRole.GetTrans(), _fSpeed));
                    }
                }
                lastTrueTime = GameTime.time;
            }
            return true;
        }

        /// <summary>
        /// Reads type, rotate flag and speed in that order. All three entries must exist from idx.
        /// </summary>
        public override bool ReadData(string[] param, ref int idx)
        {
            if (idx < 0 || idx >= param.Length)
                return false;
            _iType = System.Convert.ToInt32(param[idx]);
            idx++;
            _iRotate = System.Convert.ToInt32(param[idx]);
            idx++;
            _fSpeed = System.Convert.ToSingle(param[idx]);
            idx++;
            return true;
        }

        public override bool ReadData(ref BinaryReader br)
        {
            _iType = br.ReadInt32();
            _iRotate = br.ReadInt32();
            _fSpeed = br.ReadSingle();
            return true;
        }

        public override void CopyDataFromNode(BevNode node)
        {
            base.CopyDataFromNode(node);
            BevNodeResIdle leaf = node as BevNodeResIdle;
            if (leaf == null)
                return;
            _iType = leaf._iType;
            _iRotate = leaf._iRotate;
            _fSpeed = leaf._fSpeed;
        }

        public override bool WriteData(ref BinaryWriter bw)
        {
            bw.Write(_iType);
            bw.Write(_iRotate);
            bw.Write(_fSpeed);
            return true;
        }
    }
}
