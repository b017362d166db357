/*
 * Two attack actions. BevNodeAttact runs a combo from role attributes: it reads the range and hit
 * limits, picks a random attack animation when a combo starts, plays the hits in order and resets
 * the hit counter after the last one. BevNodeAttactEx hands a randomised attack event to the
 * role's control state machine and keeps its four bounds in text, binary and copied form.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;

namespace BevAI
{
    public class BevNodeAttact : BevNodeAction
    {
        /// <summary>
        /// Cooldown in seconds. It ticks down by frame time only while positive, and hits wait
        /// until it is zero or below.
        /// </summary>
        public float nextPhyAtkTime = 0.0f;
        float creatTime = 0.0f;
        float actionRange = 0.0f;

        ModControlMFS mfs = null;
        int atkInfoIdx;
        AttackAnimationInfo atkAniInfo;

        /// <summary>
        /// Starts true so the first evaluation with attributes zeroes ATT_CUR_ATK_TIMES. It is set
        /// true again when the counted hits reach the limit, which restarts the combo.
        /// </summary>
        bool _bHadAttackTimes = true;
        public override bool Evaluate(BevNodeInputParam input)
        {
            if (input.role.modMFS.GetCurrentStateId() == CONTROL_STATE.SKILL)
                return false;
            if (input.targetRole == null)
                return false;
            if (input.Att != null)
            {
                actionRange = input.Att.GetAttributeValue(ATTRIBUTE_TYPE.ATT_ATTACK_RANGE);
                input.attackTimes = input.Att.GetAttributeValue(ATTRIBUTE_TYPE.ATT_ATTACK_TIMES);
                // The count is read before the reset below, so the evaluation that performs the
                // reset still sees the old count and fails. The new combo's first hit comes on the
                // following evaluation.
                input.hadAttackTimes = input.Att.GetAttributeValue(ATTRIBUTE_TYPE.ATT_CUR_ATK_TIMES);

                if (_bHadAttackTimes)
                {
                    input.Att.SetAttributeNum(ATTRIBUTE_TYPE.ATT_CUR_ATK_TIMES, 0, true);
                    _bHadAttackTimes = false;
                }
            }

            if (input.dis <= actionRange && nextPhyAtkTime <= 0.0f)
            {
                // An attackTimes of -1 means there is no hit limit.
                if (input.attackTimes == -1 || input.hadAttackTimes < input.attackTimes)
                {
                    input.type = BevNodeType.Attact;
                    input.Fight.TargetRole = input.targetRole;

                    int objID = input.role.SpawnInfo.ObjectType;
                    AttackTableInfo atkInfo = GameData.Instance.attackTable.getAttackInfo(objID);

                    if (atkInfo == null)
                        return false;

                    int count = 0;
                    if (atkInfo != null)
                    {
                        count = atkInfo.AtkAniInfList.Count;
                    }

                    // First hit of a combo. Integer Random.Range excludes its upper bound, so the
                    // index is in 0 to count-1. The chosen combo's length becomes
                    // ATT_ATTACK_TIMES, the limit for later hits.
                    if (input.hadAttackTimes == 0)
                    {
                        atkInfoIdx = UnityEngine.Random.Range(0, count);
                        atkAniInfo = GameData.Instance.attackTable.getAttackAniInfo(objID, atkInfoIdx);
                        input.Att.SetAttributeNum(ATTRIBUTE_TYPE.ATT_ATTACK_TIMES, atkAniInfo.ComboInfoList.Count, true);
                    }
                    // Reloads the stored index (0 by default) when no animation was picked yet, as
                    // when evaluation starts mid-combo.
                    if (atkAniInfo == null)
                    {
                        atkAniInfo = GameData.Instance.attackTable.getAttackAniInfo(objID, atkInfoIdx);
                    }
                    Logger.LogOnce("input.hadAttackTimes:" + input.hadAttackTimes + ",atkAniInfo.ComboInfoList.Count:" + atkAniInfo.ComboInfoList.Count);
                    // The 1-based hit number is clamped to the combo length: 2 hits done with a
                    // 3-hit combo gives 3, and 5 hits done still gives 3.
                    int ii = Mathf.Min((int)(input.hadAttackTimes + 1), atkAniInfo.ComboInfoList.Count);
                    input.Fight.Attack(ii, atkInfoIdx);

                    input.Att.UpdateAttributeNum(ATTRIBUTE_TYPE.ATT_CUR_ATK_TIMES, 1, true);
                    // The exit delay is random between 0.6 and 1.1 times ATT_PREPARE_TIME; a
                    // prepare time of 2 gives 1.2 to 2.2.
                    input.exitTime = UnityEngine.Random.Range(input.Att.GetAttributeValue(ATTRIBUTE_TYPE.ATT_PREPARE_TIME) * 0.6f, input.Att.GetAttributeValue(ATTRIBUTE_TYPE.ATT_PREPARE_TIME) * 1.1f);

                    input.exitTimeforBoss = UnityEngine.Random.Range(input.AttackData.AttackTimeMin, input.AttackData.AttacktimeMax);

                    lastTrueTime = GameTime.time;

                    return true;
                }
            }
            if (nextPhyAtkTime > 0.0f)
                nextPhyAtkTime -= Time.deltaTime;

            if (input.hadAttackTimes >= input.attackTimes)
            {
                _bHadAttackTimes = true;
                return false;
            }
            return false;
        }
    }

    public class BevNodeAttactEx : BevNodeAction
    {
        /// <summary>
        /// Bounds for the random combo count and attack index. Integer Random.Range excludes the
        /// max, so min 1 and max 3 yield 1 or 2.
        /// </summary>
        public int _minCount;
        public int _maxCount;
        public int _minIndex;
        public int _maxIndex;
        public override bool Evaluate(BevNodeInputParam input)
        {
            if (input.role.modMFS != null)
            {
                if (input.role.modMFS.GetCurrentStateId() == CONTROL_STATE.SKILL)
                    return false;

                bool b= input.role.modMFS.ChangeState(new ControlEventAttack(false, Vector3.zero, input.targetRole, 
                    UnityEngine.Random.Range(_minCount,_maxCount), UnityEngine.Random.Range(_minIndex,_maxIndex)));
                if (b)
                {
                    input.type = BevNodeType.Attact; 
                    lastTrueTime = GameTime.time;

                    input.exitTimeforBoss = UnityEngine.Random.Range(input.AttackData.AttackTimeMin, input.AttackData.AttacktimeMax);
                    input.exitTime = UnityEngine.Random.Range(input.Att.GetAttributeValue(ATTRIBUTE_TYPE.ATT_PREPARE_TIME) * 0.6f,
                                  input.Att.GetAttributeValue(ATTRIBUTE_TYPE.ATT_PREPARE_TIME) * 1.25f);
                    return true;
                }
                else
                    return false;
            }
            return false;
        }

        /// <summary>
        /// Consumes four entries starting at idx, in the same order as the binary form, and leaves
        /// idx after them.
        /// </summary>
        public override bool ReadData(string[] param, ref int idx)
        {
            if (idx < 0 || idx >= param.Length)
                return false;

            _minCount = System.Convert.ToInt32(param[idx++]);
            _maxCount = System.Convert.ToInt32(param[idx++]);
            _minIndex = System.Convert.ToInt32(param[idx++]);
            _maxIndex = System.Convert.ToInt32(param[idx++]);
            return true;
        }

        public override bool ReadData(ref System.IO.BinaryReader br)
        {
            _minCount = br.ReadInt32();
            _maxCount = br.ReadInt32();
            _minIndex = br.ReadInt32();
            _maxIndex = br.ReadInt32();
            return true;
        }

        /// <summary>
        /// Copies base data first; a source of another type leaves these bounds unchanged.
        /// </summary>
        public override void CopyDataFromNode(BevNode node)
        {
            base.CopyDataFromNode(node);

            BevNodeAttactEx srcnode = node as BevNodeAttactEx;
            if (srcnode == null)
                return;

            _minCount = srcnode._minCount;
            _maxCount = srcnode._maxCount;
            _minIndex = srcnode._minIndex;
            _maxIndex = srcnode._maxIndex;
        }

        public override bool WriteData(ref System.IO.BinaryWriter bw)
        {
            bw.Write(_minCount);
            bw.Write(_maxCount);
            bw.Write(_minIndex);
            bw.Write(_maxIndex);
            return true;
        }
    }
}
