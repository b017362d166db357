/*
 * Performs a charge at the target as a per-frame state machine. Shoot-begin faces the target,
 * plays the animation, binds effect m_iEffID and builds a capsule-ray collider on a new child
 * object of the caster. The middle stage opens that collider after m_fColTime, then charges
 * between 1.5 s and 3 s with collisions between the caster and target controllers ignored, and
 * drops effect 591 when the charge ends. Shoot-end waits for the animation, restores the camera,
 * destroys the child object and restores those collisions. Destory also restores them when a
 * target exists. Hits go through HitEnter into m_harm, which Init sets up.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityUtility;

public class SkillUpdateWCHDYJ : CSkillBase
{
	/// <summary>
	/// The stage values are consecutive, so each case moves on with m_sUpdateStatus++.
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
	//突进速度
	private float m_fSpeed;
	//特效ID
	private int m_iEffID;	
	//伤害值
	private float m_fHurtValue;  
	//击中反馈动作
	private int m_iHitAnimation; 
    /// <summary>
    /// The number of seconds after m_fCreateTime before the capsule collider opens.
    /// </summary>
    private float m_fColTime;
	//镜头区域
	private int m_iAreaId;
	//镜头起始特效
	private int m_iFaetureId;
	//镜头结束特效
	private int m_iInitalId;

    private bool m_bIsEffect;
    private bool m_bIsColl;

    private FightCameraArea fca;
    /// <summary>
    /// pos is a random point 1.2 units from the target and is used only for the stop test, while
    /// dir points at the target itself. Both are fixed at shoot-begin.
    /// </summary>
    private Vector3 pos;
    private Vector3 dir;
    private float speed;
    
    /// <summary>
    /// m_Go is the child object that owns the component m_collider refers to. It exists from
    /// shoot-begin until shoot-end destroys it.
    /// </summary>
    private ColliderCheckObject m_collider;
    private GameObject m_Go;
    private HarmOnce m_harm = new HarmOnce();

    public SkillUpdateWCHDYJ()
    {
        m_sTargetType = 0;
        m_sRangeType = 3;
        m_sStopAnimateState = 4;
    }

    public SkillUpdateWCHDYJ(SkillUpdateWCHDYJ suec)
        : base(suec)
    {
        m_iAnimation = suec.m_iAnimation;
        m_fSpeed = suec.m_fSpeed;
        m_iEffID = suec.m_iEffID;
        m_fHurtValue = suec.m_fHurtValue;
        m_iHitAnimation = suec.m_iHitAnimation;
        m_fColTime = suec.m_fColTime;
        m_iAreaId = suec.m_iAreaId;
        m_iFaetureId = suec.m_iFaetureId;
        m_iInitalId = suec.m_iInitalId;
    }

    /// <summary>
    /// Combines the base resources with those of the configured effect and of effects 590 and 591,
    /// which are used during and after the charge; null results are skipped.
    /// </summary>
    public override KeyValuePair<string, Type>[] GetRes()
    {
        List<KeyValuePair<string, Type>> kvp = new List<KeyValuePair<string, Type>>();
        if (base.GetRes() != null)
            kvp.AddRange(base.GetRes());

        KeyValuePair<string, Type>[] kvp2 = UtilityRoleResource.GetEffectResPath(m_iEffID);
        if (kvp2 != null)
            kvp.AddRange(kvp2);

        KeyValuePair<string, Type>[] kvp3 = UtilityRoleResource.GetEffectResPath(590);
        if (kvp3 != null)
            kvp.AddRange(kvp3);

        KeyValuePair<string, Type>[] kvp4 = UtilityRoleResource.GetEffectResPath(591);
        if (kvp4 != null)
            kvp.AddRange(kvp4);

        return kvp.ToArray();
    }

    //Clone并初始化出新的CSkillBase.
    public override CSkillBase Clone()
    {
        CSkillBase skillObj = new SkillUpdateWCHDYJ(this);

        return skillObj;
    }

    //-------------------战斗相关---------------//
    public override void Init(Role sourceRole, Role targetRole, Vector3 targetPos)
    {
        base.Init(sourceRole, targetRole, targetPos);
        
        m_bIsEffect = false;
        m_bIsColl = false;
        // The damage is stored negated, so an m_fHurtValue of 80 becomes -80. The info is built on
        // each cast from the current configuration.
        FightInfo fi = new FightInfo();
        fi._role = m_cSourceRole;
        fi._damage = m_fHurtValue * -1;
        fi.hurtBev = m_iHitAnimation;
        fi._fightType = (FightInfo.FightType)m_sDamageType;
        fi.hurtBev = m_iHitAnimation;
        m_harm.SetHarmInfo(fi);
    }

    /// <summary>
    /// The base fields come first, then the nine fields in this order. Read and TextRead consume
    /// them in the same order, so all three must change together.
    /// </summary>
    public override void Write(UnityUtility.CSerializer cs)
    {
        base.Write(cs);
		cs.Write(m_iAnimation);
		cs.Write(m_fSpeed);
		cs.Write(m_iEffID);
		cs.Write(m_fHurtValue);
		cs.Write(m_iHitAnimation);
        cs.Write(m_fColTime);
		cs.Write(m_iAreaId);
		cs.Write(m_iFaetureId);
		cs.Write(m_iInitalId);
    }

    public override void Read(UnityUtility.CSerializer cs)
    {
        base.Read(cs);
        m_iAnimation = cs.ReadInt32();
        m_fSpeed = cs.ReadFloat();
        m_iEffID = cs.ReadInt32();
        m_fHurtValue = cs.ReadFloat();
        m_iHitAnimation = cs.ReadInt32();
        m_fColTime = cs.ReadFloat();
        m_iAreaId = cs.ReadInt32();
        m_iFaetureId = cs.ReadInt32();
        m_iInitalId = cs.ReadInt32();
    }

    /// <summary>
    /// Consumes nine entries and moves index past them; an entry Convert cannot parse makes it
    /// throw.
    /// </summary>
    public override void TextRead(List<string> infoList, ref int index)
    {
        base.TextRead(infoList, ref index);
        m_iAnimation = Convert.ToInt32(infoList[index++]);
        m_fSpeed = Convert.ToSingle(infoList[index++]);
        m_iEffID = Convert.ToInt32(infoList[index++]);
        m_fHurtValue = Convert.ToSingle(infoList[index++]);
        m_iHitAnimation = Convert.ToInt32(infoList[index++]);
        m_fColTime = Convert.ToSingle(infoList[index++]);
        m_iAreaId = Convert.ToInt32(infoList[index++]);
        m_iFaetureId = Convert.ToInt32(infoList[index++]);
        m_iInitalId = Convert.ToInt32(infoList[index++]);
    }

    //---------------移除引用---------------//
    public override void Destory()
    {
        ModColliderProperty mcp = m_cSourceRole.GetModule(MODULE_TYPE.MT_COLLIDER) as ModColliderProperty;
        if (mcp != null)
            mcp.Stop();
        // Passing false restores collision between the caster and target controllers, so a cast
        // that ends early does not leave them passing through each other.
        if (m_cTargetRole != null)
            Physics.IgnoreCollision(m_cSourceRole.roleGameObject.RoleController, m_cTargetRole.roleGameObject.RoleController,false);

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
            case SKILL_STATUS_NONE:		//放技能初始状态

                break;
            case SKILL_STATUS_BEGIN:		//放技能起始状态
                fca = BroadcastManager.Instance.GetArea(m_iAreaId);

                if (fca != null)
                    fca.ApplyFeature(m_iFaetureId, null);
                else
                    Debug.LogWarning("*****can't find  Camera  AreaId");
                m_sUpdateStatus++;
                break;
            case SKILL_STATUS_SHOOT_BEGIN:		//放射击状态
                // Every step of this stage reads m_cTargetRole, so a target must be set before the
                // stage runs.
                m_cSourceRole.GetTrans().LookAt(new Vector3(m_cTargetRole.GetPos().x, m_cSourceRole.GetPos().y, m_cTargetRole.GetPos().z));
                mma.PlayAnimation((ACTION_INDEX)m_iAnimation);
                pos = NS_RoleBaseFun.RoleBaseFun.GetRandomPosOnRadius(m_cTargetRole.GetPos(), 1.2f);
                // dir is not normalised. A target 8 units away with m_fSpeed 0.5 gives 4 units per
                // second, so farther targets are charged faster.
                dir = m_cTargetRole.GetPos() - m_cSourceRole.GetPos();
                SingletonMono<EffectManager>.GetInstance().AddEffectBind(m_iEffID, m_cSourceRole.GetTrans().gameObject);
                // The new object is parented to the caster so it follows it, one unit along the
                // caster's local negative z axis. Its capsule uses 1.5 for radius, height and
                // width, and its check stays closed until m_fColTime.
                m_Go = new GameObject();
                ColliderCheckCapsuleMoveRay cccmr = m_Go.AddComponent<ColliderCheckCapsuleMoveRay>();
                cccmr.Radius = 1.5f;
                cccmr.Height = 1.5f;
                cccmr.Width = 1.5f;
                m_Go.transform.parent = m_cSourceRole.GetTrans().transform;
                m_Go.transform.localPosition = new Vector3(0, 0, -1);
                m_collider = cccmr;
                m_collider.CloseCheck();
                //技能释放时间
                m_fCreateTime = GameTime.time;
                m_sUpdateStatus++;
                break;
            case SKILL_STATUS_SHOOT_MIDDLE:		//放射击状态
                // Opens once. If m_fColTime is not reached before this stage ends, the collider
                // never opens.
                if (GameTime.time - m_fCreateTime > m_fColTime && !m_bIsColl)
                {
                    m_bIsColl = true;
                    m_collider.OnHitEnter = new ColliderCheckHandle(HitEnter);
                    m_collider.OpenCheck();
                }
                // The charge runs only between 1.5 s and 3 s after m_fCreateTime. Effect 590 is
                // bound on the first charge frame, and a one-unit downward push comes before each
                // horizontal step. The two controllers are set to pass through each other on every
                // charge frame.
                if (GameTime.time - m_fCreateTime > 1.5f && GameTime.time - m_fCreateTime < 3.0f)
                {
                    CharacterController cr = this.m_cSourceRole.GetTrans().GetComponent<CharacterController>();
                    if (!m_bIsEffect)
                    {
                        m_bIsEffect = true;
                        SingletonMono<EffectManager>.GetInstance().AddEffectBind(590, m_cSourceRole.GetTrans().gameObject);
                    }
                    cr.Move(Vector3.up * -1);
                    cr.Move(dir * m_fSpeed * GameTime.deltaTime);
                    Physics.IgnoreCollision(m_cSourceRole.roleGameObject.RoleController, m_cTargetRole.roleGameObject.RoleController);
                }
                // Ends on the 3 s limit or, once the charge has begun, within 3.6 units of the stop point; since that point is
                // only 1.2 units from the target, this can end the charge before reaching it.
                if (GameTime.time - m_fCreateTime >= 3.0f || (m_bIsEffect && (m_cSourceRole.GetPos() - pos).magnitude < 3.6f))
                {
                    // Effect 591 is placed at the caster's final position, lifted 0.1 units on y.
                    SingletonMono<EffectManager>.GetInstance().AddEffectFixure(591, m_cSourceRole.GetPos() + new Vector3(0, 0.1f, 0), Quaternion.identity);
                    m_sUpdateStatus++;
                }
                break;
            case SKILL_STATUS_SHOOT_END:		//射击结束状态
                // Waits for the animation to stop before restoring the camera and removing the
                // collider.
                if (!mma.IsPlaying((ACTION_INDEX)m_iAnimation))
                {
                    if (fca != null)
                        fca.ApplyFeature(m_iInitalId, null);
                    else
                        Debug.LogWarning("** FightCameraArea  is  Null**");

                    m_sUpdateStatus++;
                    // Destroys the child object and its collider at once. Passing false to
                    // IgnoreCollision makes the two controllers collide again.
                    MonoBehaviour.DestroyImmediate(m_Go);
                    Physics.IgnoreCollision(m_cSourceRole.roleGameObject.RoleController, m_cTargetRole.roleGameObject.RoleController,false);
                }
                break;
            case SKILL_STATUS_END:
                return false;
        }

        return true;
    }

    /// <summary>
    /// Colliders named Terrain are skipped. Others are added to m_harm only if they carry a
    /// HurtGameObject.
    /// </summary>
    private void HitEnter(object sender, HitEventArgs hea)
    {
        Collider collider = hea.collider;
        if (collider.name != "Terrain")
        {
            HurtGameObject hgo = collider.GetComponent<HurtGameObject>();
            if (hgo != null)
                m_harm.AddTarget(hgo);
        }
    }
}
