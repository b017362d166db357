/*
 * Runs a scripted repositioning skill as a per-frame state machine. The first step attaches an
 * effect to a fixed bone and adds a buff. After 0.2 seconds it turns the caster toward the target
 * and sets its position to a configured point. The next frame spawns an effect at a configured
 * position and yaw and runs a stage script event, and two frames later the skill reports it is
 * over. Zero ids switch off the effect, buff, arrows and stage steps one by one.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// 降龙-十八掌-移位
/// </summary>
public class SkillUpdateSXPOS : CSkillBase
{

    /// <summary>
    /// Update steps through these with ++, so the values must stay consecutive.
    /// </summary>
    private const short SKILL_STATUS_NONE = 0;
    private const short SKILL_STATUS_BEGIN = 1;
    private const short SKILL_STATUS_SHOOT_BEGIN = 2;
    private const short SKILL_STATUS_SHOOT_MIDDLE = 3;
    private const short SKILL_STATUS_SHOOT_END = 4;
    private const short SKILL_STATUS_END = 5;

    //自身效果 XU_NVSHEN_CHUNMING
    private int m_iEffectId;
    /// <summary>
    /// The world position the caster is placed at in SHOOT_BEGIN.
    /// </summary>
    private Vector3 m_vecPos;
    private int m_iBuffId;

    //箭矢效果 图片视角 XU_TANGERJIAN_JIANYU
    private int m_iArrowsEffectId;
    /// <summary>
    /// The position and yaw in degrees for the effect spawned in SHOOT_MIDDLE.
    /// </summary>
    private Vector3 m_vArrowsPos;
    private float m_fAngle;

    //boss触发剧情ID
    private int m_iStageID;


    public SkillUpdateSXPOS()
    {
        this.m_sTargetType = 0; // 自身

        this.m_sRangeType = 3;  // 矩形

        this.m_sStopAnimateState = 4;
    }


    /// <summary>
    /// Copies all configured fields. This skill keeps no per-cast state beyond what the base holds.
    /// </summary>
    public SkillUpdateSXPOS(SkillUpdateSXPOS susp)
        : base(susp)
    {
        this.m_iEffectId = susp.m_iEffectId;
        m_vecPos = susp.m_vecPos;
        m_iBuffId = susp.m_iBuffId;
        m_iArrowsEffectId = susp.m_iArrowsEffectId;
        m_vArrowsPos = susp.m_vArrowsPos;
        m_fAngle = susp.m_fAngle;
   
        m_iStageID = susp.m_iStageID;
    }
    /// <summary>
    /// Preloads the configured self effect and also the fixed effect id 407, which SHOOT_MIDDLE
    /// spawns.
    /// </summary>
    public override KeyValuePair<string, System.Type>[] GetRes()
    {
        List<KeyValuePair<string, System.Type>> lstRes = new List<KeyValuePair<string, System.Type>>();
        if (base.GetRes() != null)
        {
            lstRes.AddRange(base.GetRes());
        }
        KeyValuePair<string, System.Type>[] arrEffectRes = UtilityRoleResource.GetEffectResPath(this.m_iEffectId);
        if (arrEffectRes != null)
        {
            lstRes.AddRange(arrEffectRes);
        }

        KeyValuePair<string, System.Type>[] arrArrowsEffectRes = UtilityRoleResource.GetEffectResPath(407);

        if (arrArrowsEffectRes != null)
        {
            lstRes.AddRange(arrArrowsEffectRes);
        }

        return lstRes.ToArray();
    }

    public override CSkillBase Clone()
    {
        CSkillBase retSkill = new SkillUpdateSXPOS(this);
        return retSkill;
    }

    public override void Init(Role sourceRole, Role targetRole, UnityEngine.Vector3 targetPos)
    {
        base.Init(sourceRole, targetRole, targetPos);
      
    }

    /// <summary>
    /// Vectors are written whole here, while TextRead takes them as three separate x, y, z entries.
    /// Both use the same field order.
    /// </summary>
    public override void Write(UnityUtility.CSerializer cs)
    {
        base.Write(cs);
        cs.Write(this.m_iEffectId);
        cs.Write(m_vecPos);
        cs.Write(m_iBuffId);
        cs.Write(m_iArrowsEffectId);
        cs.Write(m_vArrowsPos);
        cs.Write(m_fAngle);
        cs.Write(m_iStageID);

        
    }

    public override void Read(UnityUtility.CSerializer cs)
    {
        base.Read(cs);
        this.m_iEffectId = cs.ReadInt32();
        m_vecPos = cs.ReadVector3();
        m_iBuffId = cs.ReadInt32();
        m_iArrowsEffectId  =cs.ReadInt32();
        m_vArrowsPos = cs.ReadVector3();
        m_fAngle = cs.ReadFloat();
        m_iStageID = cs.ReadInt32();

    }

    /// <summary>
    /// Takes eleven entries after the base fields. For example, entries after the effect id of 1.5,
    /// 0 and -3 give m_vecPos (1.5, 0, -3).
    /// </summary>
    public override void TextRead(List<string> infoList, ref int index)
    {
        base.TextRead(infoList, ref index);
        this.m_iEffectId = Convert.ToInt32(infoList[index++]);
        float x = Convert.ToSingle(infoList[index++]);
        float y = Convert.ToSingle(infoList[index++]);
        float z = Convert.ToSingle(infoList[index++]);
        m_vecPos = new Vector3(x,y,z);
        m_iBuffId = Convert.ToInt32(infoList[index++]);
        m_iArrowsEffectId = Convert.ToInt32(infoList[index++]);
        x = Convert.ToSingle(infoList[index++]);
        y = Convert.ToSingle(infoList[index++]);
        z = Convert.ToSingle(infoList[index++]);
        m_vArrowsPos = new Vector3(x, y, z);
        m_fAngle = Convert.ToSingle(infoList[index++]);
        m_iStageID = Convert.ToInt32(infoList[index++]);

    }

    /// <summary>
    /// Stops the source role's collider when the skill ends.
    /// </summary>
    public override void Destory()
    {
        ModColliderProperty colliderProperty = this.m_cSourceRole.GetModule(MODULE_TYPE.MT_COLLIDER) as ModColliderProperty;
        if (colliderProperty != null)
        {
            colliderProperty.Stop();
        }

        base.Destory();
    }

    /// <summary>
    /// Called once per frame. It returns false when the base stops or END is reached.
    /// </summary>
    public override bool Update()
    {
        if (base.Update() == false)
        {
            return false;
        }

        switch ((int)this.m_sUpdateStatus)
        {
            case SKILL_STATUS_BEGIN:
                // The effect is bound to the mesh found under the bone path "MobMesh/Bip001" on
                // the caster.
                if (m_iEffectId != 0)
                {
                    GameObject eff = GetMeshObjByBone(m_cSourceRole, "MobMesh/Bip001").gameObject;
                    SingletonMono<EffectManager>.GetInstance().AddEffectBind(this.m_iEffectId, eff);
                }

                ModBuffProperty modBuff = (ModBuffProperty)m_cSourceRole.GetModule(MODULE_TYPE.MT_BUFF);
                if (modBuff != null && m_iBuffId != 0)
                {
                    modBuff.AddBuff(m_iBuffId);
                }

                this.m_fCreateTime = GameTime.time;
                this.m_sUpdateStatus++;
                break;
            case SKILL_STATUS_SHOOT_BEGIN:
                // Holds this step for just over 0.2 seconds after the effect and buff were
                // applied.
                if (GameTime.time - this.m_fCreateTime > 0.2)
                {
                    // The turn is computed from the old position, before the move below, so the
                    // role faces the target as seen from where it stood.
                    if (this.m_cTargetRole != null)
                    {
                        this.m_cSourceRole.GetTrans().LookAt(new Vector3(this.m_cTargetRole.GetPos().x, this.m_cSourceRole.GetPos().y, this.m_cTargetRole.GetPos().z));
                    }
                    this.m_cSourceRole.GetTrans().position = m_vecPos;

                    this.m_sUpdateStatus++;
                }
                break;
            case SKILL_STATUS_SHOOT_MIDDLE:
                // m_iArrowsEffectId only decides whether to spawn. The effect spawned is always id
                // 407, placed at m_vArrowsPos with a yaw of m_fAngle.
                if (m_iArrowsEffectId != 0)
                {
                    SingletonMono<EffectManager>.GetInstance().AddEffectFixure(407, m_vArrowsPos, Quaternion.Euler(0,m_fAngle,0));
                }
                if (m_iStageID != 0)
                {
                    // Runs the stage script event with m_iStageID and 0. An id of 0 skips it.
                    GameData.Instance.ScrMan.Exec((int)ENUM_TRIGGER_EVENT_TYPE.ETET_STAGE_ROLE_HP, m_iStageID,0);
                }
                this.m_sUpdateStatus++;     
                    break;
            // A pass-through state, so END is reached one frame later and returns false.
            case SKILL_STATUS_SHOOT_END:
                this.m_sUpdateStatus++;
                break;
            case SKILL_STATUS_END:              
                return false;           
        }


        return true;
    }
}
