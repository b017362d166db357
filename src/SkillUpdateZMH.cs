/*
 * Binds effect 539 to the source role's Bip001 bone on the first update and turns it about the
 * vertical axis by the configured angle. It then steps through its remaining statuses one per
 * update until Update returns false. The angle is its only extra data: Write, Read and TextRead
 * handle it after the base fields, and the copy constructor used by Clone carries it over.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class SkillUpdateZMH : CSkillBase
{
    public SkillUpdateZMH()
    {
        m_sTargetType = (short)SKILL_TARGET_TYPE.STT_NONE;
        m_sRangeType = (short)SKILL_RANGE_TYPE.SRT_CIRCLE;
        m_sStopAnimateState = (short)ACTION_INDEX.AN_SKILL_FREEZING_END;
    }

    public SkillUpdateZMH(SkillUpdateZMH suzms)
        : base(suzms)
    {
        m_fAngle = suzms.m_fAngle;
    }

    /// <summary>
    /// Preloads effect 539, the same id Update binds, along with the base resources.
    /// </summary>
    public override KeyValuePair<string, Type>[] GetRes()
    {
        List<KeyValuePair<string, Type>> reList = new List<KeyValuePair<string, Type>>();

        KeyValuePair<string, Type>[] skill = null;
        skill = base.GetRes();
        if (skill != null)
        {
            reList.AddRange(skill);
        }

        KeyValuePair<string, Type>[] effectRes = null;
        effectRes = UtilityRoleResource.GetEffectResPath(539);
        if (effectRes != null)
        {
            reList.AddRange(effectRes);
        }
        return reList.ToArray();
    }

    public override CSkillBase Clone()
    {
        SkillUpdateZMH su = new SkillUpdateZMH(this);
        return su;
    }

    public override void Init(Role sourceRole, Role targetRole, Vector3 targetPos)
    {
        base.Init(sourceRole, targetRole, targetPos);
    }

    public override void Write(UnityUtility.CSerializer cs)
    {
        base.Write(cs);

        cs.Write(m_fAngle);
    }

    public override void Read(UnityUtility.CSerializer cs)
    {
        base.Read(cs);

        m_fAngle = cs.ReadFloat();
    }

    public override void TextRead(List<string> infoList, ref int index)
    {
        base.TextRead(infoList, ref index);

        m_fAngle = Convert.ToSingle(infoList[index++]);
    }

    public override bool Update()
    {
        if (!base.Update())
        {
            return false;
        }

        switch (m_sUpdateStatus)
        {
            case SKILL_STATUS_BEGIN:
                {
                    // The effect is bound to the bone object, then the actor object behind the
                    // returned id is rotated. An angle of 90 gives Quaternion.Euler(0, 90, 0), a
                    // quarter turn about Y.
                    GameObject go = GetMeshObjByBone(m_cSourceRole,"MobMesh/Bip001").gameObject;

                    int effId = SingletonMono<EffectManager>.GetInstance().AddEffectBind(539,
                                                                                         go);
                    GameObject hitGo = Singleton<ActorManager>.GetInstance().GetObject(effId);
                    hitGo.transform.rotation = Quaternion.Euler(new Vector3(0f, m_fAngle, 0));
                    m_sUpdateStatus++;
                }
                break;
            
            // Statuses 2 to 6 only advance, so if base.Update lets every call through, the skill
            // returns false on the sixth update after the bind.
            case SKILL_STATUS_SHOOT_BEGIN:
                m_sUpdateStatus++;
                break;

            case SKILL_STATUS_SHOOT_MIDDLE:
                m_sUpdateStatus++;
                break;

            case SKILL_STATUS_SHOOT_MIDDLE_ONE:
                m_sUpdateStatus++;
                break;

            case SKILL_STATUS_SHOOT_MIDDLE_TWO:
                m_sUpdateStatus++;
                break;

            case SKILL_STATUS_SHOOT_END:
                m_sUpdateStatus++;
                break;

            case SKILL_STATUS_END:
                return false;
        }

        return true;
    }

    public override void Destory()
    {
        base.Destory();
    }

    #region member

    private const short SKILL_VALUE_COUNT = 1;      //产生作用的值数目

    /// <summary>
    /// Update moves between statuses with ++, so these values must stay consecutive.
    /// </summary>
    private const short SKILL_STATUS_NONE = 0;
    private const short SKILL_STATUS_BEGIN = 1;             //开始技能
    private const short SKILL_STATUS_SHOOT_BEGIN = 2;       //开始攻击
    private const short SKILL_STATUS_SHOOT_MIDDLE = 3;      //伤害连段
    private const short SKILL_STATUS_SHOOT_MIDDLE_ONE = 4;      //伤害连段
    private const short SKILL_STATUS_SHOOT_MIDDLE_TWO = 5;      //伤害连段
    private const short SKILL_STATUS_SHOOT_END = 6;         //技能最后的处理
    private const short SKILL_STATUS_END = 7;

    /// <summary>
    /// Y rotation in degrees applied to the bound effect.
    /// </summary>
    private float m_fAngle;     //雷花角度
 
    #endregion
}
