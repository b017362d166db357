/*
 * Behaviour-tree action that runs a script module through GameData's script manager with an
 * integer parameter. Module 39 with IsGPS set also receives the role's world position and runs on
 * every evaluation. Other modules honour IsOnce, which limits the call to the first evaluation by
 * way of bOnceTag. All five fields persist in binary and copied form, while the text form reads
 * only the first four.
 */
using System;
using System.IO;
using UnityEngine;

namespace BevAI
{
    public class BevNodeExcuteScript : BevNodeAction
    {
        public int ModelID;
        public int Par;
        public int IsGPS;

        //执行一次和每次执行选项：IsOnce == 1 只执行一次，否则每次都执行指定脚本
        public int IsOnce;
        public int bOnceTag = 0;
        public override bool Evaluate(BevNodeInputParam input)
        {
            // An ID missing from ScrModType logs an error and fails before anything runs.
            if (!Enum.IsDefined(typeof(ScrModType), ModelID))
            {
                Debug.LogError("BevNodeExcuteScript failed ! ModelID error : " + ModelID);
                return false;
            }

            // This path returns before the IsOnce check, so the once setting does not apply here.
            if(ModelID == 39 && IsGPS == 1 && input != null && input.role != null)
            {
                object[] param = new object[] { Par, input.role.GetTrans().position.x,
                                                    input.role.GetTrans().position.y,
                                                    input.role.GetTrans().position.z};
                GameData.Instance.ScrMan.Exec(ModelID, param);
                return true;
            }

            //指定表现一次的话
            if (IsOnce == 1)
            {
                if(bOnceTag == 0)
                {
                    GameData.Instance.ScrMan.Exec(ModelID, Par);
                    bOnceTag = 1;
                }
            }
            else
            {
                GameData.Instance.ScrMan.Exec(ModelID, Par);
            }

            // Succeeds even when once mode has already run and nothing was executed.
            return true;
        }

        public override bool ReadData(ref System.IO.BinaryReader br)
        {
            ModelID = br.ReadInt32();
            Par = br.ReadInt32();
            IsGPS = br.ReadInt32();
            IsOnce = br.ReadInt32();
            // bOnceTag is persisted too, so data saved after the script ran loads with the script
            // already spent.
            bOnceTag = br.ReadInt32();
            return true;
        }

        public override bool WriteData(ref System.IO.BinaryWriter bw)
        {
            bw.Write(ModelID);
            bw.Write(Par);
            bw.Write(IsGPS);
            bw.Write(IsOnce);
            bw.Write(bOnceTag);
            return true;
        }

        public override bool ReadData(string[] param, ref int idx)
        {
            if (idx < 0 || idx >= param.Length)
                return false;

            // An empty entry keeps the current value and writes it back into param as text, so the
            // array ends up filled in.
            if (string.IsNullOrEmpty(param[idx]))
                param[idx] = ModelID.ToString();
            else
                ModelID = System.Convert.ToInt32(param[idx]);
            ++idx;

            if (string.IsNullOrEmpty(param[idx]))
                param[idx] = Par.ToString();
            else
                Par = System.Convert.ToInt32(param[idx]);
            ++idx;

            if (string.IsNullOrEmpty(param[idx]))
                param[idx] = IsGPS.ToString();
            else
                IsGPS = System.Convert.ToInt32(param[idx]);
            ++idx;

            // The fourth entry is optional; without it IsOnce becomes 0 and the script runs on
            // every evaluation.
            if(idx < param.Length)
            {
                if (string.IsNullOrEmpty(param[idx]))
                    param[idx] = IsOnce.ToString();
                else
                    IsOnce = System.Convert.ToInt32(param[idx]);
                ++idx;
            }
            else
            {
                IsOnce = 0; //用于兼容以前的行为树配表 避免 2147xxxx
            }
            return true;
        }

        public override void CopyDataFromNode(BevNode node)
        {
            base.CopyDataFromNode(node);

            BevNodeExcuteScript srcnode = node as BevNodeExcuteScript;
            if (srcnode == null)
                return;
            ModelID = srcnode.ModelID;
            Par = srcnode.Par;
            IsGPS = srcnode.IsGPS;
            IsOnce = srcnode.IsOnce;
            bOnceTag = srcnode.bOnceTag;
        }
    }

}
