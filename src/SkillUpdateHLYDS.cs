/*
 * Runs a timed area attack from a status counter that Update advances one step at a time. At the
 * BEGIN step the caster turns toward the target, the skill saves that rotation and spawns a fixed
 * effect. More than a second later it spawns the configured effect with the saved rotation and
 * takes its ColliderCheckObject. The skill then opens that check in a short window of each cycle
 * so HitEnter damages and debuffs enemies, until seven seconds pass. Init must run before Update,
 * because it resets per-cast state and creates the animation player that Update polls.
 */
using UnityEngine;
using UnityUtility;
using System.Collections.Generic;

public class SkillUpdateHLYDS : SkillPlayer
{
    private const short SKILL_STATUS_NONE = 0;
    private const short SKILL_STATUS_BEGIN = 1;
    private const short SKILL_STATUS_SHOOT_BEGIN = 2;
    private const short SKILL_STATUS_SHOOT_MIDDLE = 3;
    private const short SKILL_STATUS_SHOOT_END = 4;
    private const short SKILL_STATUS_END = 5;

    private List<int> EffectIds = new List<int>();
    private int m_iAnimation = 0;
    private int m_iEffectId = 0;
	private float m_fBreakTime = 0f;
	/// <summary>
	/// Negated into the FightInfo damage, so a table value of 50 becomes a _damage of -50.
	/// </summary>
	private float m_fHurtValue = 0;
    /// <summary>
    /// Passed as hurtBev on every hit.
    /// </summary>
    private int m_iCount = 0;

    //当前特效ID
    private int m_iNowEffectId = 0;

    //特效存在时间
    private float m_fContinueTime = 0;


    //伤害生成
    private float m_fCreateTimehit = 0;


    private List<Vector3> nodes = new List<Vector3>();
    /// <summary>
    /// 判断碰撞气泡的办法
    /// </summary>
    private List<ColliderCheckObject> m_lstcollider = new List<ColliderCheckObject>();

    /// <summary>
    /// True while the collider check is open, so the close branch runs once per window and restarts
    /// the cycle timer.
    /// </summary>
    private bool m_bIsHit = false;
    int m_iDeleteEffectId = 0;
    PlayRoleAnimationOnce play;

    /// <summary>
    /// 施法者的朝向
    /// </summary>
    private Quaternion roat;
    public SkillUpdateHLYDS()
    {
        m_sTargetType = 0;
        m_sRangeType = 3;
        m_sStopAnimateState = (short)ACTION_INDEX.AN_WIN;
    }

    /// <summary>
    /// Copies only the table settings; the per-cast fields are reset by Init.
    /// </summary>
    public SkillUpdateHLYDS(SkillUpdateHLYDS suyds):base(suyds)
    {
        m_iAnimation = suyds.m_iAnimation;
        m_iEffectId = suyds.m_iEffectId;
        m_fBreakTime = suyds.m_fBreakTime;
        m_fHurtValue = suyds.m_fHurtValue;
        m_iCount = suyds.m_iCount;
    }

    /// <summary>
    /// Collects the base resources, two fixed effect ids and the configured effect so they can be
    /// loaded in advance; null lists are skipped.
    /// </summary>
    override public KeyValuePair<string, System.Type>[] GetRes()
    {
        List<KeyValuePair<string, System.Type>> listRes = new List<KeyValuePair<string, System.Type>>();
        if (base.GetRes() != null)
        {
            listRes.AddRange(base.GetRes());
        }
        KeyValuePair<string, System.Type>[] res_list = UtilityRoleResource.GetEffectResPath(477);
        if (res_list != null)
        {
            listRes.AddRange(res_list);
        }
        KeyValuePair<string, System.Type>[] res_list1 = UtilityRoleResource.GetEffectResPath(669);
        if (res_list1 != null)
        {
            listRes.AddRange(res_list1);
        }
        KeyValuePair<string, System.Type>[] res_list2 = UtilityRoleResource.GetEffectResPath(m_iEffectId);
        if (res_list2 != null)
        {
            listRes.AddRange(res_list2);
        }
        return listRes.ToArray();
    }

    override public CSkillBase Clone()
    {
        SkillUpdateHLYDS newSkill = new SkillUpdateHLYDS(this);
        
        return newSkill;
    }

    public override void Init(Role sourceRole, Role targetRole, Vector3 targetPos)
    {
        base.Init(sourceRole, targetRole, targetPos);

        nodes.Clear();
        //所以记录上一次创建得Id
        m_iNowEffectId = 0;
        EffectIds.Clear();
        m_fContinueTime = 0;
        m_fCreateTimehit = 0;
        m_bIsHit = false;
        m_iDeleteEffectId = 0;
        m_lstcollider.Clear();
        
        // A new player per cast, bound to the caster with the configured animation index.
        play = new PlayRoleAnimationOnce();
        play.SetActor(m_cSourceRole);
        play.AniINdex = m_iAnimation;
    }

    /// <summary>
    /// The order must match Read and TextRead: animation, effect id, break time, hurt value and
    /// count, after the base fields.
    /// </summary>
    public override void Write(CSerializer cs)
    {
        base.Write(cs);
        cs.Write(m_iAnimation);
        cs.Write(m_iEffectId);
        cs.Write(m_fBreakTime);
        cs.Write(m_fHurtValue);
        cs.Write(m_iCount);
    }

    public override void Read(CSerializer cs)
    {
        base.Read(cs);
        m_iAnimation = cs.ReadInt32();
        m_iEffectId = cs.ReadInt32();
        m_fBreakTime = cs.ReadFloat();
        m_fHurtValue = cs.ReadFloat();
        m_iCount = cs.ReadInt32();
    }

    /// <summary>
    /// Consumes five consecutive entries and leaves index past them for the caller.
    /// </summary>
    public override void TextRead(List<string> infoList, ref int index)
    {
		base.TextRead(infoList, ref index);
		m_iAnimation = System.Convert.ToInt32(infoList[index++]);
        m_iEffectId = System.Convert.ToInt32(infoList[index++]);
		m_fBreakTime = System.Convert.ToSingle(infoList[index++]);
		m_fHurtValue = System.Convert.ToSingle(infoList[index++]);
        m_iCount = System.Convert.ToInt32(infoList[index++]);
    }
  
    /// <summary>
    /// Stops the caster's collider module, if it has one, before base teardown.
    /// </summary>
    override public void Destory()
    {
        ModColliderProperty mfp = m_cSourceRole.GetModule(MODULE_TYPE.MT_COLLIDER) as ModColliderProperty;
        if (mfp != null)
        {
            mfp.Stop();
        }
        base.Destory();
    }

    /**
     * 每帧刷新函数
     * 
     * 
     * */
    override public bool Update()
    {
        if (base.Update() == false)
        {
            return false;
        }

        // Once the animation ends, the skill allows a state change while the area effect keeps
        // running.
        if (play.Update() == false)
        {
            m_bCanChangeState = true;
        }

        // Within backTime of the animation's end the caster is marked out of control.
        if (play.GetLength() - play.GetCurrentTime() <= backTime)
        {
            IsOutControl = true;
        }

        switch (m_sUpdateStatus)
        {
            case SKILL_STATUS_BEGIN:
                if (m_cTargetRole != null)
                {
                    // Uses the target's x and z with the caster's own y, so the caster turns only
                    // about the vertical axis.
                    m_cSourceRole.GetTrans().LookAt(new Vector3(m_cTargetRole.GetPos().x, m_cSourceRole.GetPos().y, m_cTargetRole.GetPos().z));
                }
                roat = m_cSourceRole.GetTrans().rotation;
                    SingletonMono<EffectManager>.GetInstance().AddEffectFixure(477, m_cSourceRole.GetPos(), m_cSourceRole.GetTrans().rotation);
                m_fCreateTime = GameTime.time;
                m_sUpdateStatus++;
                break;
            case SKILL_STATUS_SHOOT_BEGIN:
                // Waits until more than one second has passed since the BEGIN step.
                if (GameTime.time - m_fCreateTime > 1f)
                {
                    //攻击特效
                    m_iNowEffectId = SingletonMono<EffectManager>.GetInstance().AddEffectFixure(m_iEffectId, m_cSourceRole.GetPos(), roat);

                    // Expects a ColliderCheckObject under the spawned object; only index 0 is
                    // used, and it is closed at once so nothing is hit before the first window.
                    m_lstcollider.Add(Singleton<ActorManager>.GetInstance().GetObject(m_iNowEffectId).GetComponentInChildren<ColliderCheckObject>());
                    m_lstcollider[0].CloseCheck();
                    m_fCreateTime = GameTime.time;
                    m_fCreateTimehit = GameTime.time;
                    m_fContinueTime = GameTime.time;
                    m_sUpdateStatus++;
                }
                break;
            case (SKILL_STATUS_SHOOT_MIDDLE):
                ModColliderProperty mfp = m_cSourceRole.GetModule(MODULE_TYPE.MT_COLLIDER) as ModColliderProperty;
                // Measured from m_fCreateTimehit, which resets whenever the check closes. For
                // example, the check is open on frames where time is in [0.7, 0.8), and the first
                // frame past 0.8 closes it and restarts the count, giving one hit window about
                // every 0.8 s.
                float time = GameTime.time - m_fCreateTimehit;
                if (time >= 0.7f&&time<0.8f)
                {
                    // The check opens only when the caster has a collider module.
                    if (mfp != null)
                    { //打开检测
                        // Assigned again on each frame of the window, replacing the handler rather
                        // than adding another.
                        m_lstcollider[0].OnHitEnter = new ColliderCheckHandle(HitEnter);
                        m_lstcollider[0].OpenCheck();
                        m_bIsHit = true;
                    }
                }
                else
                {
                    if (time > 0.8f)
                    {
                        //关闭检测
                        if (m_bIsHit)
                        {
                            m_lstcollider[0].CloseCheck();
                            m_bIsHit = false;
                        }
                        m_fCreateTimehit = GameTime.time;
                    }
                }

                //检测时间如果到了就删除父物体
                if (GameTime.time - m_fContinueTime > 7f)
                {
                    // After more than seven seconds since the spawn, the status moves to SHOOT_END
                    // and then to END, where Update returns false.
                    SingletonMono<EffectManager>.GetInstance().Delete(m_iNowEffectId);
                    m_sUpdateStatus++;
                }


                break;
            case (SKILL_STATUS_SHOOT_END):
                m_sUpdateStatus++;
                break;
            case SKILL_STATUS_END:
                return false;
            default:
                break;
        }
        return true;
    }


    /// <summary>
    /// Acts only on a hit object that maps to a Role whose _roleType differs from the caster's and
    /// is not NPC. It spawns an effect 1.2 units above that role and applies magic damage through
    /// its ModFight module. It then adds a buff through its buff module; both casts assume the
    /// modules exist.
    /// </summary>
    private void HitEnter(object sender, HitEventArgs hea)
    {

        Collider hitObj = hea.collider;

        Role role = NS_RoleBaseFun.RoleBaseFun.GetRoleScriptFromGo(hitObj.gameObject);


        if (role!=null&&role._roleType!=m_cSourceRole._roleType&&role._roleType != ROLE_TYPE.RT_NPC)
        {

            SingletonMono<EffectManager>.GetInstance().AddEffectFixure(291, role.GetPos() + new Vector3(0, 1.2f, 0), Quaternion.identity);
            ModFight mfp = (ModFight)role.GetModule(MODULE_TYPE.MT_FIGHT);
            FightInfo info = new FightInfo();
            info._role = m_cSourceRole;
            info._damage = m_fHurtValue * -1;
            info._fightType = FightInfo.FightType.FT_MAG;
            info.hurtBev = m_iCount;
            info.attackPoint = m_cSourceRole.GetPos();
            info.screenShakeID = 1;
            info.timeScaleID = 1;
            // Vertical force is m_fVForce and horizontal force is m_fHForce on the z axis.
            info.attackForce = new Vector3(0, m_fVForce, m_fHForce);
            mfp.Hurt(info, ACTION_INDEX.AN_NONE);
            ModBuffProperty buffProperty = (ModBuffProperty)role.GetModule(MODULE_TYPE.MT_BUFF);
            buffProperty.AddBuff(282);
        }
    }

}
