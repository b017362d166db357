/*
 * A skill that, on its first stage, plays an optional animation, spawns an optional start effect
 * at the caster and binds left and right effects to two named bones. Once the animation is no
 * longer playing, it binds the fixed effects 504 and 503 to those same bones and adds one or two
 * buffs to the caster. Read, Write and TextRead keep one field order, and Clone copies the
 * configuration through the copy constructor. Each Update advances at most one stage and returns
 * false at the end.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


public class SkillFLXRF : CSkillBase
{
    private  const short SKILL_VALUE_COUNT = 1;
    private const short SKILL_STATUS_NONE = 0;
    private const short SKILL_STATUS_BEGIN = 1;
    private const short SKILL_STATUS_SHOOT_BEGIN = 2;
    private const short SKILL_STATUS_SHOOT_MIDDLE = 3;
    private const short SKILL_STATUS_SHOOT_END = 4;
    private const short SKILL_STATUS_END = 5;

    /// <summary>
    /// Always added to the caster when the wait ends; m_iSecondBuffId is added only when it is
    /// non-zero.
    /// </summary>
    private int m_iBuffId;       

    private int m_iSecondBuffId;

    private int m_iAnimation;
    
    private int m_iStartEffect;

    private string m_strLeftEffectPart;
    private int m_iLeftEffectId;

    private string m_strRightEffectPart;
    private int m_iRightEffectId;

    public SkillFLXRF(){
        m_sTargetType = 4;
        m_sRangeType = 4;
        m_sStopAnimateState = 4;
    }

    public SkillFLXRF(SkillFLXRF sufl) : base(sufl){
        m_iBuffId = sufl.m_iBuffId;
        m_iSecondBuffId = sufl.m_iSecondBuffId;
        m_iAnimation = sufl.m_iAnimation;
        m_iStartEffect = sufl.m_iStartEffect;
        m_strLeftEffectPart = sufl.m_strLeftEffectPart;
        m_iLeftEffectId = sufl.m_iLeftEffectId;
        m_strRightEffectPart = sufl.m_strRightEffectPart;
        m_iRightEffectId = sufl.m_iRightEffectId;
    }

    /// <summary>
    /// Gathers the base resources plus the start, left and right effects and the fixed effects 503
    /// and 504, so every effect Update may bind is listed. A lookup that returns null is skipped.
    /// </summary>
    public override KeyValuePair<string, System.Type>[] GetRes()
    {
        List<KeyValuePair<string, System.Type>> tempResList = new List<KeyValuePair<string, System.Type>>();

        if (base.GetRes() != null)
        {
            tempResList.AddRange(base.GetRes());
        }

        KeyValuePair<string, System.Type>[] temp = UtilityRoleResource.GetEffectResPath(m_iStartEffect);
        if (temp != null)
        {
            tempResList.AddRange(temp);
        }

        temp = UtilityRoleResource.GetEffectResPath(m_iLeftEffectId);
        if (temp != null)
        {
            tempResList.AddRange(temp);
        }

        temp = UtilityRoleResource.GetEffectResPath(m_iRightEffectId);
        if (temp != null)
        {
            tempResList.AddRange(temp);
        }

        temp = UtilityRoleResource.GetEffectResPath(503);
        if (temp != null)
        {
            tempResList.AddRange(temp);
        }

        temp = UtilityRoleResource.GetEffectResPath(504);
        if (temp != null)
        {
            tempResList.AddRange(temp);
        }

        return tempResList.ToArray();
    }

    public override CSkillBase Clone(){
        SkillFLXRF sueTemp = new SkillFLXRF(this);
        return sueTemp;
    }

    //技能初始化
    public override void Init(Role sourceRole, Role targetRole, Vector3 targetPos){
        base.Init(sourceRole, targetRole, targetPos);
    }

    /// <summary>
    /// The order here is buff, second buff, animation, start effect, left part, left id, right
    /// part, right id. It must match Read and TextRead, and TextRead consumes these eight entries
    /// after the base ones.
    /// </summary>
    public override void Write(UnityUtility.CSerializer cs){
        base.Write(cs);
        cs.Write(m_iBuffId);
        cs.Write(m_iSecondBuffId);
        cs.Write(m_iAnimation);
        cs.Write(m_iStartEffect);
        cs.Write(m_strLeftEffectPart);
        cs.Write(m_iLeftEffectId);
        cs.Write(m_strRightEffectPart);
        cs.Write(m_iRightEffectId);
    }

    public override void Read(UnityUtility.CSerializer cs){
        base.Read(cs);
        m_iBuffId = cs.ReadInt32();
        m_iSecondBuffId = cs.ReadInt32();
        m_iAnimation = cs.ReadInt32();
        m_iStartEffect = cs.ReadInt32();
        m_strLeftEffectPart = cs.ReadStr();
        m_iLeftEffectId = cs.ReadInt32();
        m_strRightEffectPart = cs.ReadStr();
        m_iRightEffectId = cs.ReadInt32();
    }

    public override void TextRead(List<string> infoList, ref int index){
        base.TextRead(infoList, ref index);
        m_iBuffId = System.Convert.ToInt32(infoList[index++]);
        m_iSecondBuffId = System.Convert.ToInt32(infoList[index++]);
        m_iAnimation = System.Convert.ToInt32(infoList[index++]);
        m_iStartEffect = System.Convert.ToInt32(infoList[index++]);
        m_strLeftEffectPart = infoList[index++];
        m_iLeftEffectId = System.Convert.ToInt32(infoList[index++]);
        m_strRightEffectPart = infoList[index++];
        m_iRightEffectId = System.Convert.ToInt32(infoList[index++]);
    }

    public override bool Update(){
        if( !base.Update() ){
            return false;
        }

        // The animation module is used both to start the animation and to poll whether it is still
        // playing.
        ModAnimation modAnimate = (ModAnimation)m_cSourceRole.GetModule(MODULE_TYPE.MT_MOTION);

        switch( m_sUpdateStatus ) {
            case SKILL_STATUS_BEGIN:{
                // An id of zero means no animation and, below, no start effect.
                if (m_iAnimation != 0){
                    modAnimate.PlayAnimation((ACTION_INDEX)m_iAnimation);
                }

                if (m_iStartEffect != 0)
                {
                    EffectManager.GetInstance().AddEffectFixure(m_iStartEffect, m_cSourceRole.GetPos(),
                    m_cSourceRole.GetTrans().rotation);
                }

                // The bone is resolved on the caster by the part name stored in configuration.
                GameObject LeftObj = GetMeshObjByBone(m_cSourceRole,m_strLeftEffectPart).gameObject;

                EffectManager.GetInstance().AddEffectBind(m_iLeftEffectId, LeftObj);

                GameObject RightObj = GetMeshObjByBone(m_cSourceRole, m_strRightEffectPart).gameObject;

                EffectManager.GetInstance().AddEffectBind(m_iRightEffectId, RightObj);

                m_sUpdateStatus ++;
                break;
            }
            case SKILL_STATUS_SHOOT_BEGIN:
            {
                m_sUpdateStatus ++;
                break;
            }
            case SKILL_STATUS_SHOOT_MIDDLE:{
                // Checked on every Update, so this stage lasts as long as the animation keeps
                // playing.
                if( !modAnimate.IsPlaying((ACTION_INDEX)m_iAnimation)) {
                    GameObject leftObj = GetMeshObjByBone(m_cSourceRole, m_strLeftEffectPart).gameObject;

                    // The left bone gets 504 and the right bone gets 503.
                    EffectManager.GetInstance().AddEffectBind(504, leftObj);

                    GameObject rightObj = GetMeshObjByBone(m_cSourceRole, m_strRightEffectPart).gameObject;

                    EffectManager.GetInstance().AddEffectBind(503, rightObj);

                    ModBuffProperty modBuff = (ModBuffProperty)m_cSourceRole.GetModule(MODULE_TYPE.MT_BUFF);

                    modBuff.AddBuff(m_iBuffId);

                    if(m_iSecondBuffId != 0)
                    {
                        modBuff.AddBuff(m_iSecondBuffId);
                    }

                    m_sUpdateStatus ++;
                }
                break;
            }
            case SKILL_STATUS_SHOOT_END:{
                m_sUpdateStatus ++;
                break;
            }
            case SKILL_STATUS_END:{
                //结束 
                return false;
            }
        }
        return true;
    }

    public override void Destory(){
        base.Destory();
    }
}
