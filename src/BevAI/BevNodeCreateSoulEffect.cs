/*
 * Behaviour-tree action that spawns soul balls around its monster, at most once per node instance.
 * It asks DropItemManager to expand the configured drop id, reading the first result as the model
 * and the second as the number of balls. Each ball lands at a random offset of 0.2 to 2 units in x
 * and z from a point 2 units behind the monster on z. The id is kept in text, binary and copied
 * form.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace BevAI
{
    public class BevNodeCreateSoulEffect : BevNodeAction
    {
        int _id;
        bool _bOnce;

        public override bool Evaluate(BevNodeInputParam input)
        {
            if (!_bOnce)
            {
                // 首先计算掉落灵魂晶石的ID列表
                Monster monster = (Monster)input.role;
                List<int> _idList = new List<int>();
                List<int> _diamondIDList = new List<int>();
                _idList.Clear();
                _diamondIDList.Clear();

                _idList.Add(_id);
                _diamondIDList = DropItemManager.GetItemIdList(_idList);
                Vector3 _deadRolePos = new Vector3(monster.GetPos().x, monster.GetPos().y, monster.GetPos().z - 2);

                // An empty result fails without setting _bOnce, so the spawn is retried on later
                // evaluations.
                if (_diamondIDList.Count == 0)
                    return false;
                int modelValue = _diamondIDList[0];
                int createCountValue = _diamondIDList[1];
                for (int i = 0; i < createCountValue; ++i)
                {
                    SceneManager.RoleMan.CreateSoulBall(modelValue, _deadRolePos + new Vector3(Random.Range(0.2f, 2.0f), 0.0f, Random.Range(0.2f, 2.0f)));
                }

                _bOnce = true;
                return true;
            }
            return false;
        }

        public override bool ReadData(string[] param, ref int idx)
        {
            if (idx < 0 || idx >= param.Length)
                return false;

            _id = System.Convert.ToInt32(param[idx++]);
            return true;
        }

        public override bool ReadData(ref System.IO.BinaryReader br)
        {
            _id = br.ReadInt32();
            return true;
        }

        public override void CopyDataFromNode(BevNode node)
        {
            base.CopyDataFromNode(node);

            BevNodeCreateSoulEffect srcnode = node as BevNodeCreateSoulEffect;
            if (srcnode == null)
                return;

            _id = srcnode._id;
        }

        public override bool WriteData(ref System.IO.BinaryWriter bw)
        {
            bw.Write(_id);
            return true;
        }
    }
}
