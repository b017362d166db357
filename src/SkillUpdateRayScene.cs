/*
 * Fires one ray bullet from a fixed configured position along a fixed configured velocity vector,
 * instead of from the caster's bone toward a target. The caster's clip is played if the caster has
 * an animation module. After the break time has passed, Update spawns the bullet once, and it
 * leaves the shooting state only once the bullet has been fired and the clip has stopped. The
 * collision callback deletes the bullet, shows the explosion at the first contact point and
 * applies value index 0 only when the hit object belongs to a role. Write, Read and TextRead share
 * one field order, and Destory removes a named message listener before the base teardown.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityUtility;
using NS_RoleBaseFun;
/// <summary>
/// 场景射线
/// 简化特效调用方式
/// （使用技能内拥有的信息）
/// </summary>
public class SkillUpdateRayScene : CSkillBase
{
    //数值个数
    private const short SKILL_VALUE_COUNT = 1;

    #region
    //技能阶段
    private const short SKILL_STATUS_NONE = 0;            //技能状态:技能空闲中
    /// <summary>
    /// States advance by one per Update call, from BEGIN through END. No state here resets the
    /// timer, so the shot time is measured from m_fCreateTime as it stands when this skill reaches
    /// SHOOT_MIDDLE.
    /// </summary>
    private const short SKILL_STATUS_BEGIN = 1;            //技能状态:技能开始准备
    private const short SKILL_STATUS_SHOOT_BEGIN = 2;            //技能状态:准备阶段
    private const short SKILL_STATUS_SHOOT_MIDDLE = 3;            //技能状态:维持状态
    private const short SKILL_STATUS_SHOOT_END = 4;            //技能状态:结束阶段
    private const short SKILL_STATUS_END = 5;            //技能状态:技能结束    
    #endregion
    
    /// <summary>
    /// 动画组
    /// </summary>
    private int m_iAnimation;
    /// <summary>
    /// 特效暂停时间
    /// </summary>
    private float m_fBreakTime;
    /// <summary>
    /// 施放位置
    /// </summary>
    private Vector3 m_vecPos;
    /// <summary>
    /// 射线特效ID
    /// </summary>
    private int m_iShootEffect;   
    /// <summary>
    /// 爆炸特效ID
    /// </summary>
    private int m_iBoomEffect;
    /// <summary>
    /// 发射方向
    /// </summary>
    private Vector3 m_vecDir;


    /// <summary>
    /// 技能是否在破坏状态
    /// </summary>
    private bool m_bIsBreak;
    /// <summary>
    /// Id of the spawned bullet; 0 until it is fired, and reset by Init.
    /// </summary>
    private int m_iNowEffectId;
    /// <summary>
    /// 构造函数
    /// </summary>
    public SkillUpdateRayScene()
    {
        // A new skill defaults to a position target, a sector range and the Z_CJ_2 stop state.
        m_sTargetType = (short)SKILL_TARGET_TYPE.POSITION;
        m_sRangeType = (short)SKILL_RANGE_TYPE.SECTOR;
        m_sStopAnimateState = (short)ACTION_INDEX.Z_CJ_2;
    }

    /// <summary>
    /// /拷贝构造函数
    /// </summary>
    /// <param name="sur"></param>
    public SkillUpdateRayScene(SkillUpdateRayScene sur)
        :base(sur)
    {
        // Only configuration is copied. The fire flag and bullet id start fresh through Init.
        m_iAnimation = sur.m_iAnimation;
        m_fBreakTime = sur.m_fBreakTime;               
        m_vecPos = sur.m_vecPos;
        m_iShootEffect = sur.m_iShootEffect;
        m_iBoomEffect = sur.m_iBoomEffect;
        m_vecDir = sur.m_vecDir;      
    }

    /// <summary>
    /// 获取所需资源
    /// </summary>
    /// <returns></returns>
    public override KeyValuePair<string, System.Type>[] GetRes()
    {
        // Collects the base resources plus the shoot and explosion effect resources. A null result
        // from any source is skipped.
        List<KeyValuePair<string, System.Type>> ret = new List<KeyValuePair<string, System.Type>>();

        if (base.GetRes() != null)
        {
            ret.AddRange(base.GetRes());
        }

        KeyValuePair<string, System.Type>[] effectkvList = UtilityRoleResource.GetEffectResPath(m_iShootEffect);
        if (effectkvList != null)
        {
            ret.AddRange(effectkvList);
        }
        effectkvList = UtilityRoleResource.GetEffectResPath(m_iBoomEffect);
        if (effectkvList != null)
        {
            ret.AddRange(effectkvList);
        }
        return ret.ToArray();
    }

    /// <summary>
    /// 写入
    /// </summary>
    /// <param name="cs"></param>
    public override void Write(CSerializer cs)
    {
        base.Write(cs);
        // Unlike Read, this indexes m_lstValue[0] directly, so it expects one parsed value group
        // to be present.
        for (int i = 0; i < SKILL_VALUE_COUNT; i++)
        {
            cs.Write(m_lstValueScope[i]);

            string str = UtilityFunction.AnalyticalIntValue(m_lstValue[i]);
            cs.Write(str);
        }
        // Must stay in the same order as Read: animation, break time, position, shoot effect, boom
        // effect, direction.
        cs.Write(m_iAnimation);      
        cs.Write(m_fBreakTime);
        cs.Write(m_vecPos);
        cs.Write(m_iShootEffect);
        cs.Write(m_iBoomEffect);
        cs.Write(m_vecDir);
    }

    /// <summary>
    /// 读取
    /// </summary>
    /// <param name="cs"></param>
    public override void Read(CSerializer cs)
    {
        base.Read(cs);
        // The lists are cleared so that reloading replaces the values instead of appending. An
        // empty parsed value string leaves m_lstValue without an entry.
        m_lstValue.Clear();
        m_lstValueScope.Clear();

        for (int i = 0; i < SKILL_VALUE_COUNT; i++)
        {

            m_lstValueScope.Add(cs.ReadFloat());

            string str = cs.ReadStr();
            List<List<int>> lstAllValue = UtilityFunction.AnalyticalStringValue(str);
            if (lstAllValue.Count > 0)
            {
                m_lstValue.Add(lstAllValue);
            }
        }
        m_iAnimation = cs.ReadInt32();     
        m_fBreakTime = cs.ReadFloat();        
        m_vecPos = cs.ReadVector3();
        m_iShootEffect = cs.ReadInt32();
        m_iBoomEffect = cs.ReadInt32();
        m_vecDir = cs.ReadVector3();
    }

    /// <summary>
    /// 读表
    /// </summary>
    /// <param name="infoList"></param>
    /// <param name="index"></param>
    public override void TextRead(List<string> infoList, ref int index)
    {
        // After the base columns this class consumes 12 from the shared index: scope, value
        // string, animation, break time, position x/y/z, shoot effect, boom effect and direction
        // x/y/z. A non-numeric cell makes Convert throw.
        base.TextRead(infoList, ref index);
        m_lstValue.Clear();
        m_lstValueScope.Clear();

        for (int i = 0; i < SKILL_VALUE_COUNT; i++)
        {
            m_lstValueScope.Add(System.Convert.ToSingle(infoList[index++]));

            string str = infoList[index++];
            List<List<int>> lstAllValue = UtilityFunction.AnalyticalStringValue(str);
            if (lstAllValue.Count > 0)
            {
                m_lstValue.Add(lstAllValue);
            }
        }
        m_iAnimation = System.Convert.ToInt32(infoList[index++]);
        m_fBreakTime = System.Convert.ToSingle(infoList[index++]);
        float x = System.Convert.ToSingle(infoList[index++]);
        float y = System.Convert.ToSingle(infoList[index++]);
        float z = System.Convert.ToSingle(infoList[index++]);
        m_vecPos = new Vector3(x, y, z);       
        m_iShootEffect = System.Convert.ToInt32(infoList[index++]);
        m_iBoomEffect = System.Convert.ToInt32(infoList[index++]);
        // The same x/y/z locals are reused for the direction, which is read three columns after
        // the position.
        x = System.Convert.ToSingle(infoList[index++]);
        y = System.Convert.ToSingle(infoList[index++]);
        z = System.Convert.ToSingle(infoList[index++]);
        m_vecDir = new Vector3(x, y, z);    
    }

    /// <summary>
    /// 克隆自己
    /// </summary>
    /// <returns></returns>
    public override CSkillBase Clone()
    {
        SkillUpdateRayScene sur = new SkillUpdateRayScene(this);
        return sur;
    }

    /// <summary>
    /// 初始化
    /// </summary>
    /// <param name="sourceRole"></param>
    /// <param name="targetRole"></param>
    /// <param name="targetPos"></param>
    public override void Init(Role sourceRole, Role targetRole, Vector3 targetPos)
    {
        base.Init(sourceRole, targetRole, targetPos);

        // Clears the fire-once flag and the bullet id before each cast.
        m_bIsBreak = false;
        m_iNowEffectId = 0;
    }
    /// <summary>
    /// 逻辑更新
    /// </summary>
    /// <returns></returns>
    public override bool Update()
    {
        if (!base.Update())
        {
            return false;
        }
        // ma stays null when there is no source role, and the states below treat that as "no clip
        // to wait for".
        ModAnimation ma = null;
        if (m_cSourceRole!=null)
        {
            ma = (ModAnimation)m_cSourceRole.GetModule(MODULE_TYPE.MT_MOTION);
        }        

        switch (m_sUpdateStatus)
        {
            case SKILL_STATUS_BEGIN:
                // Moves on at once. The clip starts in the next state.
                m_sUpdateStatus++;
                break;
            case SKILL_STATUS_SHOOT_BEGIN:
                if (ma != null)
                {
                    ma.PlayAnimation((ACTION_INDEX)m_iAnimation);
                }
                m_sUpdateStatus++;
                break;
            case SKILL_STATUS_SHOOT_MIDDLE:
                //发射
                if (GameTime.time - m_fCreateTime > m_fBreakTime && !m_bIsBreak)
                {
                    m_bIsBreak = true;
                    CEffectData ceff = Singleton<EffectTableManager>.GetInstance().GetEffectInfo(m_iShootEffect);
                    if (ceff != null && ceff.Type == 4)
                    {
                        // The bullet spawns at the configured world position with identity
                        // rotation, and m_vecDir is passed as its velocity vector. Neither value
                        // depends on the caster's pose or the target.
                        m_iNowEffectId = SingletonMono<EffectManager>.GetInstance().AddEffectRay(m_iShootEffect, m_vecPos, Quaternion.identity, m_vecDir);
                        SingletonMono<EffectManager>.GetInstance().GetEffectById(m_iNowEffectId).GetComponent<EffectRadial>().SetCallBackFun(EffCollisionEnter);
                        //删除子弹碰撞体上面的自己的碰撞体
                        Collider col = ActorManager.GetInstance().GetObject(m_iNowEffectId).GetComponent<Collider>();
                        List<Role> roles = SceneManager.RoleMan.GetAllyRole(m_cSourceRole);
                        // The caster's collider and every ally's collider are excluded from the
                        // bullet's collisions here without enabled or active checks.
                        Physics.IgnoreCollision(col, m_cSourceRole.GetTrans().GetComponent<Collider>());
                        foreach (Role r in roles)
                        {
                            Collider proCol = r.GetTrans().GetComponent<Collider>();
                            Physics.IgnoreCollision(col, proCol);
                        }
                    }
                    else
                    {
                        Debug.LogError("The Effect type is Error or there is no Effect.");
                    }
                }
                // Leaving this state needs two things: the clip has stopped (or there is no
                // animation module), and the bullet has been fired. The shot can therefore never
                // be skipped, even when the clip is shorter than the break time.
                if (ma == null||!ma.IsPlaying((ACTION_INDEX)m_iAnimation))
                {
                    if (m_bIsBreak)
                    {
                        m_sUpdateStatus++;
                    }
                }
                break;
            // Passes through one frame before the final state, where Update returns false.
            case SKILL_STATUS_SHOOT_END:                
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
    /// Bullet hit handler: deletes the bullet by id, then shows the explosion at the first contact
    /// point with identity rotation.
    /// </summary>
    private void EffCollisionEnter(int id, GameObject go, ContactPoint[] contactPoints)
    {
        //删除子弹特效
        SingletonMono<EffectManager>.GetInstance().Delete(id);
        //创建爆炸特效
        SingletonMono<EffectManager>.GetInstance().AddEffectFixure(m_iBoomEffect, contactPoints[0].point, Quaternion.identity);
        //计算伤害/治疗
        Role role = RoleBaseFun.GetRoleScriptFromGo(go);
        // A hit on an object with no role, such as scenery, still removes the bullet and shows the
        // explosion, but applies no value.
        if (role == null)
        {
            return;
        }
        CalculationValue(0, m_cSourceRole, role, contactPoints[0].point);
    }    

    /// <summary>
    /// 析构函数
    /// </summary>
    public override void Destory()
    {
        // The named "EffCollisionEnter" listener is removed before the base teardown runs.
        Messenger<int, GameObject, ContactPoint[]>.RemoveListener("EffCollisionEnter", EffCollisionEnter);
        base.Destory();
    }
}
