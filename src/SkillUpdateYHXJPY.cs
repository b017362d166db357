/*
 * Makes the caster jump to m_vecPos and play an attack animation, repeating the pass three times
 * in a per-frame state machine run by Update. The first step switches the camera area to feature
 * m_iFaetureId and turns the caster toward the target. The first landing can shake the screen, and
 * the stage script runs once after m_fTime. Each finished animation raises m_iCount and returns to
 * the jump step until three passes are done; then the camera is restored with m_iInitalId and the
 * skill ends. Init must run first to build the RoleJump helper and clear the counters.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using NS_RoleBaseFun;

//月下夏洁Pos
public class SkillUpdateYHXJPY : CSkillBase
{
    private const short SKILL_VALUE_COUNT = 1;
    //状态
    private const short SKILL_STATUS_NONE = 0;
    private const short SKILL_STATUS_BEGIN = 1;
    private const short SKILL_STATUS_BEGIN_END = 2;
    private const short SKILL_STATUS_SHOOT_BEGIN = 3;
    private const short SKILL_STATUS_SHOOT_MIDDLE = 4;
    private const short SKILL_STATUS_SHOOT_END = 5;
    private const short SKILL_STATUS_END = 6;
    //动作名
    int m_iAnimation;

    //跳跃的目的坐标
    Vector3 m_vecPos;

    //跳跃时间
    float m_fJumpTime;

    //读条时间
    float m_fTime;

    //是否震动相机
    bool m_bIsShakeCamera;

    //振幅
    int m_iShake;

    //维持时间
    float m_fBreakTime;

    //场景机关id
    int m_iStageID;

    //场景机关状态
    int m_iStageState;

    /// <summary>
    /// Camera area id, the feature applied at the start, and the feature applied at the end to
    /// restore the view.
    /// </summary>
    int m_iAreaId;
    int m_iFaetureId;
    int m_iInitalId;

    /// <summary>
    /// Area fetched in BEGIN and reused for the restore; if it is null, only a warning is logged.
    /// </summary>
    FightCameraArea fca;

    /// <summary>
    /// The jump helper is rebuilt in each Init. m_bStage and m_bJump let the stage script and the
    /// shake fire once per cast, and m_iCount counts finished animation passes.
    /// </summary>
    RoleJump m_AniJump;
    bool m_bStage;
    bool m_bJump;
    int m_iCount;


    public SkillUpdateYHXJPY()
    {
        m_sTargetType = (short)ETargetType.SKT_POS_DIR;
        m_sRangeType = (short)ERangeType.SKR_BOX;
        m_sStopAnimateState = (short)ACTION_INDEX.CASTSPELLPREP;
    }
    //克隆，拷贝构造函数
    public SkillUpdateYHXJPY( SkillUpdateYHXJPY suc) : base(suc)
    {
        // Copies configuration only; m_AniJump, fca and the counters come from Init and Update.
        m_iAnimation = suc.m_iAnimation;

        m_vecPos = suc.m_vecPos;

        m_fJumpTime = suc.m_fJumpTime;

        m_bIsShakeCamera = suc.m_bIsShakeCamera;

        m_iShake = suc.m_iShake;
        
        m_fTime = suc.m_fTime;

        m_fBreakTime = suc.m_fBreakTime;

        m_iStageID = suc.m_iStageID;

        m_iStageState = suc.m_iStageState;

        m_iAreaId = suc.m_iAreaId;

        m_iFaetureId = suc.m_iFaetureId;

        m_iInitalId = suc.m_iInitalId;
    }
    //获取资源列表
    public override KeyValuePair<string, Type>[] GetRes()
    {
        List<KeyValuePair<string, Type>> reslist = new List<KeyValuePair<string,Type>>();
        if (base.GetRes() != null)
        {
            reslist.AddRange(base.GetRes());
        }

        // Adds no resources beyond the base list.
        return reslist.ToArray();
    }

    public override CSkillBase Clone()
    {
        SkillUpdateYHXJPY suc = new SkillUpdateYHXJPY(this);
        return suc;
    }
    public override void Init(Role sourceRole, Role targetRole, Vector3 targetPos)
    {
        base.Init(sourceRole, targetRole, targetPos);

        m_AniJump = new RoleJump();
        // Bound to the source role, so Init must receive a valid caster before Update runs.
        m_AniJump.SetActor(m_cSourceRole);
        m_AniJump.SetDampGravity(1f, 0, 107);

        m_bStage = false;
        m_bJump = false;
        //计数器
        m_iCount = 0;
    }


    public override void Write(UnityUtility.CSerializer cs)
    {
        // Fields are written in the same order that Read and TextRead consume them.
        base.Write(cs);

        //写入动作名
        cs.Write(m_iAnimation);

        cs.Write(m_vecPos);

        cs.Write(m_fJumpTime);

        cs.Write(m_bIsShakeCamera);

        cs.Write(m_iShake);

        cs.Write(m_fTime);

        cs.Write(m_fBreakTime);

        cs.Write(m_iStageID);

        cs.Write(m_iStageState);

        cs.Write(m_iAreaId);

        cs.Write(m_iFaetureId);
        cs.Write(m_iInitalId);
    }

    public override void Read(UnityUtility.CSerializer cs)
    {
        base.Read(cs);

        //动作名
        m_iAnimation = cs.ReadInt32();

        m_vecPos = cs.ReadVector3();

        m_fJumpTime = cs.ReadFloat();

        m_bIsShakeCamera = cs.ReadBool();

        m_iShake = cs.ReadInt32();

        m_fTime = cs.ReadFloat();

        m_fBreakTime = cs.ReadFloat();

        m_iStageID = cs.ReadInt32();

        m_iStageState = cs.ReadInt32();

        m_iAreaId = cs.ReadInt32();
        m_iFaetureId = cs.ReadInt32();
        m_iInitalId = cs.ReadInt32();
    }

    //文本数据信息读取
    public override void TextRead(List<string> infoList, ref int index)
    {
        base.TextRead(infoList, ref index);

        //动作名
        m_iAnimation = Convert.ToInt32(infoList[index++]);

        float fX = Convert.ToSingle(infoList[index++]);
       
        float fY = Convert.ToSingle(infoList[index++]);
       
        float fZ = Convert.ToSingle(infoList[index++]);
        m_vecPos = new Vector3(fX, fY, fZ);

        m_fJumpTime = Convert.ToSingle(infoList[index++]);

        // Convert.ToBoolean accepts only true or false text, in any letter case, so any other
        // entry throws.
        m_bIsShakeCamera = Convert.ToBoolean(infoList[index++]);

        m_iShake = Convert.ToInt32(infoList[index++]);

        m_fTime = Convert.ToSingle(infoList[index++]);

        m_fBreakTime = Convert.ToSingle(infoList[index++]);

        m_iStageID = Convert.ToInt32(infoList[index++]);

        m_iStageState = Convert.ToInt32(infoList[index++]);

        m_iAreaId = Convert.ToInt32(infoList[index++]);
        m_iFaetureId = Convert.ToInt32(infoList[index++]);
        m_iInitalId = Convert.ToInt32(infoList[index++]);
    }

    public override bool Update()
    {
        if (!base.Update())
        {
            return false;
        }
        // Fetched every frame without a null check, so the source role must be set.
        ModAnimation madm = (ModAnimation)(m_cSourceRole.GetModule(MODULE_TYPE.MT_MOTION));
        switch (m_sUpdateStatus)
        {
            case SKILL_STATUS_BEGIN:
                
                fca = BroadcastManager.Instance.GetArea(m_iAreaId);
                if (fca != null)
                {
                    fca.ApplyFeature(m_iFaetureId, null);
                }
                else
                {
                    Debug.LogWarning("*****can't find  Camera  AreaId");
                }
                //读取坐标点
                Vector3 vecDir = m_vecPos - m_cSourceRole.GetPos();
                // Zeroing y keeps LookAt from tilting the caster when m_vecPos is above or below
                // it.
                vecDir.y = 0;
                Vector3 vecNewPos = m_cSourceRole.GetPos() + vecDir;
                m_cSourceRole.GetTrans().LookAt(vecNewPos);

                m_AniJump.SetTargetPos(m_vecPos, m_fJumpTime);

                m_fCreateTime = GameTime.time;

                m_sUpdateStatus = SKILL_STATUS_BEGIN_END;
                break;
            case SKILL_STATUS_BEGIN_END:
                // When m_AniJump.Update returns false, the jump is over: the animation starts and
                // its timer begins from now.
                if (!m_AniJump.Update())
                {
                    madm.PlayAnimation((ACTION_INDEX)m_iAnimation);
                    m_fCreateTime = GameTime.time;
                    m_sUpdateStatus = SKILL_STATUS_SHOOT_BEGIN;
                }
                // m_bJump is cleared only in Init, so the shake happens on the first landing of a
                // cast, not on the repeats.
                if (m_AniJump.IsGrounded() && !m_bJump)
                {
                    /// 震屏
                    if (m_bIsShakeCamera)
                    {
                        SingletonMono<ScreenShockController>.GetInstance().Shock(m_iShake);
                    }

                    m_bJump = true;
                }
                
                break;
            case SKILL_STATUS_SHOOT_BEGIN:
                // m_fTime counts from the start of the animation; m_bStage keeps the script from
                // running again on later passes.
                if (GameTime.time - m_fCreateTime > m_fTime && !m_bStage)
                {
                        m_bStage = true;
                        //开启机关
                        GameData.Instance.ScrMan.Exec(51, m_iStageID, m_iStageState);
                    
                }
                // When the animation stops, one pass is counted and the break timer starts.
                if (!madm.IsPlaying((ACTION_INDEX)m_iAnimation))
                {
                    m_iCount++;

                    m_fCreateTime = GameTime.time;

                    m_sUpdateStatus = SKILL_STATUS_SHOOT_MIDDLE;
                }

                break;
            case SKILL_STATUS_SHOOT_MIDDLE:
                madm.IsPlaying((ACTION_INDEX)m_iAnimation);

                /// 动作重复
                if (m_iCount < 3)
                {
                    m_sUpdateStatus = SKILL_STATUS_BEGIN_END;
                }

                // Restores the camera once m_fBreakTime has passed and the animation is not
                // playing; only at m_iCount 3 does the skill then end, e.g. with break 0.5 the
                // view returns about 0.5 s after the third pass.
                if (GameTime.time - m_fCreateTime > m_fBreakTime && !madm.IsPlaying((ACTION_INDEX)m_iAnimation))
                {
                    if (fca != null)
                    {
                        fca.ApplyFeature(m_iInitalId, null);
                    }
                    else
                    {
                        Debug.LogWarning("** FightCameraArea  is  Null**");
                    }
                    if (m_iCount == 3)
                    {
                        m_sUpdateStatus = SKILL_STATUS_SHOOT_END;
                    }
                    
                }
                break;
            case SKILL_STATUS_SHOOT_END:
                m_sUpdateStatus = SKILL_STATUS_END;
                break;
            case SKILL_STATUS_END:
                //end skill
                return false;
        }

        return true;
    }

    public override void Destory()
    {
        base.Destory();
    }
}
