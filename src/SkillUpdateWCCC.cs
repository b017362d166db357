/*
 * Runs a dash as a per-frame state machine in which each stage moves m_sUpdateStatus one step
 * forward, and Update returns false once the end stage is reached. The begin stage applies a
 * camera feature to an area. Shoot-begin binds effect 645 to the caster, plays the animation and
 * fixes a dash point. The middle stage moves the caster toward that point inside a fixed time
 * window, and the last stage restores the camera once the animation stops. Read or TextRead supply
 * the configuration, and the copy constructor used by Clone carries it over.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityUtility;

public class SkillUpdateWCCC : CSkillBase
{
	/// <summary>
	/// The stage values are consecutive, so each case moves on with m_sUpdateStatus++; renumbering
	/// them changes the sequence. No case handles SKILL_STATUS_NONE, so in that state Update only
	/// returns true.
	/// </summary>
	private const short SKILL_STATUS_NONE = 0;		//初始状态
	private const short SKILL_STATUS_BEGIN = 1;		//起始状态
	private const short SKILL_STATUS_SHOOT_BEGIN = 2;		//放特效
	private const short SKILL_STATUS_SHOOT_MIDDLE = 3;		//放动画
	private const short SKILL_STATUS_SHOOT_END = 4;		//伤害判断
	private const short SKILL_STATUS_END = 5;		//结束状态

	//---------xml读入内容-----------//
	//动作路径
    private int m_iAnimation;
	//技能打断保护时间戳
	private float m_fBreakTime;
	//突进速度
	private float m_fSpeed;
	//镜头区域
	private int m_iAreaId;
	//镜头起始特效
	private int m_iFaetureId;
	//镜头结束特效
	private int m_iInitalId;

    //控制参数
    private int m_iNowEffectId;
    /// <summary>
    /// Kept from the begin stage so that the end stage applies m_iInitalId to the same camera area;
    /// it stays null if the lookup failed.
    /// </summary>
    private FightCameraArea fca;
    /// <summary>
    /// The dash destination and the raw caster-to-destination vector are both fixed at shoot-begin.
    /// dir is not normalised, so the dash speed grows with the distance.
    /// </summary>
    private Vector3 pos;
    private Vector3 dir;
    private float speed;

    public SkillUpdateWCCC()
    {
        m_sTargetType = 0;
        m_sRangeType = 3;
        m_sStopAnimateState = 4;
    }

    /// <summary>
    /// Copies only the configuration; per-cast fields such as the effect id, camera area and dash
    /// vectors start empty in the clone.
    /// </summary>
    public SkillUpdateWCCC(SkillUpdateWCCC suec)
        : base(suec)
    {
        m_iAnimation = suec.m_iAnimation;
        m_fBreakTime = suec.m_fBreakTime;
        m_fSpeed = suec.m_fSpeed;
        m_iAreaId = suec.m_iAreaId;
        m_iFaetureId = suec.m_iFaetureId;
        m_iInitalId = suec.m_iInitalId;
    }

    /// <summary>
    /// Combines the base resources with those of effect 645, which shoot-begin binds to the caster;
    /// a null result from either source is skipped.
    /// </summary>
    public override KeyValuePair<string, Type>[] GetRes()
    {
        List<KeyValuePair<string, Type>> kvp = new List<KeyValuePair<string, Type>>();
        if (base.GetRes() != null)
            kvp.AddRange(base.GetRes());

        KeyValuePair<string, Type>[] kvp2 = UtilityRoleResource.GetEffectResPath(645);
        if (kvp2 != null)
            kvp.AddRange(kvp2);

        return kvp.ToArray();
    }

    //Clone并初始化出新的CSkillBase.
    public override CSkillBase Clone()
    {
        CSkillBase skillObj = new SkillUpdateWCCC(this);

        return skillObj;
    }

    //-------------------战斗相关---------------//
    public override void Init(Role sourceRole, Role targetRole, Vector3 targetPos)
    {
        base.Init(sourceRole, targetRole, targetPos);

        m_iNowEffectId = 0;
    }

    /// <summary>
    /// The base fields come first and the six fields follow in this order. Read and TextRead
    /// consume them in the same order, so all three must change together.
    /// </summary>
    public override void Write(UnityUtility.CSerializer cs)
    {
        base.Write(cs);
		cs.Write(m_iAnimation);
		cs.Write(m_fBreakTime);
		cs.Write(m_fSpeed);
		cs.Write(m_iAreaId);
		cs.Write(m_iFaetureId);
		cs.Write(m_iInitalId);
    }

    public override void Read(UnityUtility.CSerializer cs)
    {
        base.Read(cs);
        m_iAnimation = cs.ReadInt32();
        m_fBreakTime = cs.ReadFloat();
        m_fSpeed = cs.ReadFloat();
        m_iAreaId = cs.ReadInt32();
        m_iFaetureId = cs.ReadInt32();
        m_iInitalId = cs.ReadInt32();
    }

    public override void TextRead(List<string> infoList, ref int index)
    {
        base.TextRead(infoList, ref index);
        m_iAnimation = Convert.ToInt32(infoList[index++]);
        m_fBreakTime = Convert.ToSingle(infoList[index++]);
        m_fSpeed = Convert.ToSingle(infoList[index++]);
        m_iAreaId = Convert.ToInt32(infoList[index++]);
        m_iFaetureId = Convert.ToInt32(infoList[index++]);
        m_iInitalId = Convert.ToInt32(infoList[index++]);
    }

    //---------------移除引用---------------//
    public override void Destory()
    {
        // Stops the caster's collider module when it is a ModColliderProperty. The bound effect is
        // then deleted only if the middle stage has not already done so, which a non-zero id
        // shows.
        ModColliderProperty mcp = m_cSourceRole.GetModule(MODULE_TYPE.MT_COLLIDER) as ModColliderProperty;
        if (mcp != null)
            mcp.Stop();

        if (m_iNowEffectId != 0)
        {
            SingletonMono<EffectManager>.GetInstance().Delete(m_iNowEffectId);
            m_iNowEffectId = 0;
        }

        base.Destory();
    }

    //状态机
    public override bool Update()
    {
        if (!base.Update())
            return false;

        ModAnimation mma = (ModAnimation)m_cSourceRole.GetModule(MODULE_TYPE.MT_MOTION);
        switch (m_sUpdateStatus)
        {
            case SKILL_STATUS_BEGIN:		//放技能起始状态
                fca = BroadcastManager.Instance.GetArea(m_iAreaId);

                if (fca != null)
                    fca.ApplyFeature(m_iFaetureId, null);
                else
                    Debug.LogWarning("*****can't find  Camera  AreaId");
                m_sUpdateStatus++;
                break;
            case SKILL_STATUS_SHOOT_BEGIN:		//放射击状态
                m_iNowEffectId = SingletonMono<EffectManager>.GetInstance().AddEffectBind(645, m_cSourceRole.GetTrans().gameObject);
                if (m_cTargetRole != null)
                    m_cSourceRole.GetTrans().LookAt(new Vector3(m_cTargetRole.GetPos().x, m_cSourceRole.GetPos().y, m_cTargetRole.GetPos().z));
                mma.PlayAnimation((ACTION_INDEX)m_iAnimation);
                // The dash aims at a random point on a 3-unit circle round the target, not at the
                // target itself; with no target it dashes in place.
                pos = m_cTargetRole != null ? NS_RoleBaseFun.RoleBaseFun.GetRandomPosOnRadius(m_cTargetRole.GetPos(), 3.0f) : m_cSourceRole.GetPos();
                // Example: a caster at (0,0,0) and a destination at (6,0,8) give dir a length of
                // 10, so with m_fSpeed 2 the caster moves 20 units per second. Without a target
                // dir is zero and no dash happens.
                dir = pos - m_cSourceRole.GetPos();
                //技能释放时间
                m_fCreateTime = GameTime.time;
                m_sUpdateStatus++;
                break;
            case SKILL_STATUS_SHOOT_MIDDLE:		//放射击状态
                // Moves only between 0.75 s and 1.9 s after m_fCreateTime. A one-unit downward
                // push comes before the horizontal step and keeps the controller pressed to the
                // ground, and the role's collider check is reopened on every frame of the window.
                if (GameTime.time - m_fCreateTime > 0.75f && GameTime.time - m_fCreateTime < 1.9f)
                {
                    CharacterController cr = m_cSourceRole.GetTrans().GetComponent<CharacterController>();
                    cr.Move(Vector3.up * -1);
                    cr.Move(dir * m_fSpeed * GameTime.deltaTime);
                    m_cSourceRole.roleGameObject.RoleColliderCheck.OpenCheck();
                }
                // Ends at 1.9 s or within 1.5 units of the destination. Without a target the
                // destination is the start point, so the stage ends on its first frame. Clearing
                // the id after deleting the effect stops Destory from deleting it again.
                if (GameTime.time - m_fCreateTime >= 1.9f || (m_cSourceRole.GetPos() - pos).magnitude < 1.5f)
                {
                    SingletonMono<EffectManager>.GetInstance().Delete(m_iNowEffectId);
                    m_iNowEffectId = 0;
                    m_sUpdateStatus++;
                }
                break;
            case SKILL_STATUS_SHOOT_END:		//射击结束状态
                // Waits for the dash animation to finish before restoring the camera with
                // m_iInitalId.
                if (!mma.IsPlaying((ACTION_INDEX)m_iAnimation))
                {
                    if (fca != null)
                        fca.ApplyFeature(m_iInitalId, null);
                    else
                        Debug.LogWarning("** FightCameraArea  is  Null**");

                    m_sUpdateStatus++;
                }
                break;
            case SKILL_STATUS_END:
                return false;
        }

        return true;
    }
}
