/*
 * Runs a channelled skill as a state machine that Update steps through once per frame. It opens
 * with an effect bound to a bone, a fixed-position flash, a camera-area feature and a start
 * animation. It then loops an animation under buff 245 and heals a share of max HP about once a
 * second. If the buff lasts past 15 seconds, it spawns an effect whose collider hurts roles of
 * another type during a timed window. If the buff is gone first, it plays animation 807 under buff
 * 116 instead. Both paths meet at SHOOT_END, which reapplies the area's initial feature, and END
 * returns false.
 */
using System;
using UnityEngine;
using UnityUtility;
using System.Collections.Generic;

//终末血魂（刃舞技能）
public class SkillUpdateZMXH : CSkillBase
{
    /// <summary>
    /// The status values below are stepped through in order by Update; SHOOT_MIDDLE jumps by two to
    /// SHOOT_MIDDLE_TWO and SHOOT_MIDDLE_ONE jumps by two to SHOOT_END, so renumbering any of
    /// them breaks those jumps.
    /// </summary>
    private const Int16 SKILL_VALUE_COUNT = 1;
    private const Int16 SKILL_STATUS_NONE = 0;
    private const Int16 SKILL_STATUS_BEGIN = 1;
    private const Int16 SKILL_STATUS_SHOOT_BEGIN = 2;
    private const Int16 SKILL_STATUS_SHOOT_MIDDLE = 3;
    private const Int16 SKILL_STATUS_SHOOT_MIDDLE_ONE = 4;
    private const Int16 SKILL_STATUS_SHOOT_MIDDLE_TWO = 5;
    private const Int16 SKILL_STATUS_SHOOT_END = 6;
    private const Int16 SKILL_STATUS_END = 7;

    //Data

    //回血的比例
    private float m_fBlood = 0.0f;

    //剑球的造成伤害的时候
    private float m_fHitTime = 0.0f;

    //剑球的造成伤害的结束
    private float m_fEndTime = 0.0f;

    //范围技能的镜头ID
    private int m_iAreaId = 0;

    //范围技能的镜头特征
    private int m_iFaetureId = 0;

    //范围技能的镜头初始
    private int m_iInitalId = 0;

    //伤害数值
    private float m_fHitValue = 0.0f;

    //Data
    private float m_fAddBloodTime = 0;

    /// <summary>
    /// Id returned when the damaging effect is spawned in SHOOT_MIDDLE. SHOOT_MIDDLE_ONE and
    /// Destory look the effect up by this id, and Init sets it back to 0.
    /// </summary>
    private int m_iNowEffectId = 0;

    /// <summary>
    /// Camera area fetched in BEGIN and kept so SHOOT_END can apply m_iInitalId. It stays null when
    /// the lookup fails, and SHOOT_END then skips the camera step.
    /// </summary>
    private  FightCameraArea fca;

    private Vector3 m_vecDirection;

    //Method

    //construct
    public SkillUpdateZMXH()
    {
        //技能流派
        m_sTargetType = (short)TARGET_TYPE.E_TARGET_BUFFPOSROLE;

        m_sRangeType = 4;

        m_sStopAnimateState = (short)ACTION_INDEX.AN_SKILL_JLTD;
    } 

    //construct
    public SkillUpdateZMXH(SkillUpdateZMXH suph)
        : base(suph)
    {

        // Copies only the configured tuning values. fca, m_iNowEffectId and the timers keep their
        // defaults in the new instance.
        this.m_fBlood = suph.m_fBlood;
        this.m_fHitTime = suph.m_fHitTime;
        this.m_fEndTime = suph.m_fEndTime;
        this.m_fHitValue = suph.m_fHitValue;
        this.m_iAreaId = suph.m_iAreaId;
        this.m_iFaetureId = suph.m_iFaetureId;
        this.m_iInitalId = suph.m_iInitalId;
    }

    //GetRes
    public override KeyValuePair<string, System.Type>[] GetRes()
    {
        // Collects the base skill's resources plus the paths for effects 147, 488 and 509, which
        // this skill spawns, so they can be loaded ahead. A null list from any lookup is simply
        // skipped.
        List<KeyValuePair<string, System.Type>> lretlist
            = new List<KeyValuePair<string, System.Type>>();
        if (base.GetRes() != null)
        {
            lretlist.AddRange(base.GetRes());
        }
        //地裂
        KeyValuePair<string, System.Type>[] kList
            = UtilityRoleResource.GetEffectResPath(147);
        if (kList != null)
        {
            lretlist.AddRange(kList);
        }
        

        //技能发动闪光
        KeyValuePair<string, System.Type>[] kList1
            = UtilityRoleResource.GetEffectResPath(488);
        if (kList1 != null)
        {
            lretlist.AddRange(kList1);
        }
        //技能召唤火柱
        KeyValuePair<string, System.Type>[] kList2
            = UtilityRoleResource.GetEffectResPath(509);
        if (kList2 != null)
        {
            lretlist.AddRange(kList2);
        }
        return lretlist.ToArray();
    }

    /// <summary>
    /// clone
    /// </summary>
    public override CSkillBase Clone()
    {
        // Relies on the copy constructor, so the clone carries the configuration but none of the
        // per-cast state.
        SkillUpdateZMXH slh = new SkillUpdateZMXH(this);

        return slh;
    }

    //Init
    /// <summary>
    /// init
    /// </summary>
    public override void Init(Role sourceRole, Role targetRole, UnityEngine.Vector3 targetPos)
    {
        base.Init(sourceRole, targetRole, targetPos);

        // Starts the cast with no spawned effect id; only SHOOT_MIDDLE sets it again.
        m_iNowEffectId = 0;
    }


    //write
    public override void Write(CSerializer cs)
    {
        base.Write(cs);
        // The field order here must match Read and TextRead exactly, since both read positionally
        // after the base fields. A new field has to go in the same place in all three.
        cs.Write(this.m_fBlood);
        cs.Write(this.m_fHitTime);
        cs.Write(this.m_fEndTime);
        cs.Write(this.m_fHitValue);
        cs.Write(this.m_iAreaId);
        cs.Write(this.m_iFaetureId);
        cs.Write(this.m_iInitalId);
        
    } //read
    public override void Read(CSerializer cs)
    {
        base.Read(cs);
        this.m_fBlood = cs.ReadFloat();
        this.m_fHitTime = cs.ReadFloat();
        this.m_fEndTime = cs.ReadFloat();
        this.m_fHitValue = cs.ReadFloat();
        this.m_iAreaId = cs.ReadInt32();
        this.m_iFaetureId = cs.ReadInt32();
        this.m_iInitalId = cs.ReadInt32();
        
    }

    public override void TextRead(List<string> infoList, ref int index)
    {
        base.TextRead(infoList, ref index);

        // Each entry is consumed in turn, and index is left just past the last one read. A
        // non-numeric entry makes Convert throw.
        this.m_fBlood = Convert.ToSingle(infoList[index++]);
        this.m_fHitTime = Convert.ToSingle(infoList[index++]);
        this.m_fEndTime = Convert.ToSingle(infoList[index++]);
        this.m_fHitValue = Convert.ToSingle(infoList[index++]);
        this.m_iAreaId = Convert.ToInt32(infoList[index++]);
        this.m_iFaetureId = Convert.ToInt32(infoList[index++]);
        this.m_iInitalId = Convert.ToInt32(infoList[index++]);
    }
    //Update
    /// <summary>
    /// Update
    /// </summary>
    public override bool Update()
    {
        // When the base update ends the skill, this returns false before any state runs.
        if (!base.Update())
        {
            return false;
        }
        ModAnimation cma = m_cSourceRole.GetModule(MODULE_TYPE.MT_MOTION) as ModAnimation;
        switch (m_sUpdateStatus)
        {
           
            case SKILL_STATUS_BEGIN: //开始技能
                //向前三步
                m_cSourceRole.GetTrans().position = new Vector3(113.8634f, 302.7954f, 97.45632f);

                // This effect is attached to the Bip001 bone object. The flash below is placed at
                // a fixed position instead.
                GameObject temp = GetMeshObjByBone(m_cSourceRole, "MobMesh/Bip001").gameObject;
                SingletonMono<EffectManager>.GetInstance().AddEffectBind(147, temp);


                // If no area matches m_iAreaId, the miss is only logged and the rest of BEGIN
                // still runs.
                fca = BroadcastManager.Instance.GetArea(m_iAreaId);
                if (fca != null)
                {
                    fca.ApplyFeature(m_iFaetureId);

                }
                else
                {
                    Debug.Log("*****can't find  Area Id ::" + m_iAreaId);
                }
                cma.PlayAnimation(ACTION_INDEX.AN_SKILL_TREAD_START);


                //执行特效
                SingletonMono<EffectManager>.GetInstance().AddEffectFixure(488, m_cSourceRole.GetPos(), Quaternion.identity);

                //执行转身
                if (m_cTargetRole != null)
                {
                    // Turns toward the target in the horizontal plane only: the target's x and z
                    // are combined with the caster's own y, so the role does not pitch.
                    m_cSourceRole.GetTrans().LookAt(new Vector3(m_cTargetRole.GetPos().x, m_cSourceRole.GetPos().y, m_cTargetRole.GetPos().z));
                }

                // BEGIN runs for a single frame, then moves on to SHOOT_BEGIN.
                m_sUpdateStatus++;
                break;
            case SKILL_STATUS_SHOOT_BEGIN:
                // Waits frame by frame for the start animation to finish. It then loops the next
                // animation, adds buff 245, and starts the 15-second channel timer and the heal
                // timer at the same moment.
                if (!cma.IsPlaying(ACTION_INDEX.AN_SKILL_TREAD_START))
                {
                    cma.PlayAnimation(ACTION_INDEX.AN_SKILL_TREAD_END, WrapMode.Loop);

                    ModBuffProperty buff = m_cSourceRole.GetModule(MODULE_TYPE.MT_BUFF) as ModBuffProperty;
                    buff.AddBuff(245);

                    m_fCreateTime = GameTime.time;
                    m_fAddBloodTime = GameTime.time;
                    m_sUpdateStatus++;

                }
                break;
            case SKILL_STATUS_SHOOT_MIDDLE:
                {
                    ModBuffProperty buffs = m_cSourceRole.GetModule(MODULE_TYPE.MT_BUFF) as ModBuffProperty;
                    // When buff 245 is no longer present, the channel has ended early. The code
                    // plays animation 807, adds buff 116 and jumps to SHOOT_MIDDLE_TWO.
                    if (!buffs.ContainBuff(245))
                    {
                        cma.PlayAnimation((ACTION_INDEX)807);

                        ModBuffProperty buff = m_cSourceRole.GetModule(MODULE_TYPE.MT_BUFF) as ModBuffProperty;
                        buff.AddBuff(116);

                        m_fCreateTime = GameTime.time;

                        m_sUpdateStatus += 2;

                    }


                    // Once more than 15 seconds pass with buff 245 still held, animation 806 plays
                    // and the effect is spawned at the caster's position. Its id is kept, and the
                    // timer restarts for the hit window.
                    if ((GameTime.time - m_fCreateTime) > 15 && buffs.ContainBuff(245))
                    {


                        cma.PlayAnimation((ACTION_INDEX)806);
                        m_iNowEffectId = SingletonMono<EffectManager>.GetInstance().AddEffectFixure(509, m_cSourceRole.GetPos(), Quaternion.identity);

                        m_fCreateTime = GameTime.time;
                        m_sUpdateStatus++;
                    }

                    //开始回血
                    if ((GameTime.time - m_fAddBloodTime) > 1 && buffs.ContainBuff(245))
                    {
                        // Resetting the timer to now makes a tick at most once per frame after
                        // each second. With maxHp 2000 and m_fBlood 0.05, each tick adds 100 HP,
                        // roughly 15 ticks over the channel.
                        m_fAddBloodTime = GameTime.time;

                        ModAttribute modAttribute = m_cSourceRole.GetModule(MODULE_TYPE.MT_ATTRIBUTE) as ModAttribute;
                        float maxHp=modAttribute.GetAttributeValue(ATTRIBUTE_TYPE.ATT_MAXHP);
                        float addHp=maxHp*m_fBlood;
                        modAttribute.UpdateAttributeNum(ATTRIBUTE_TYPE.ATT_HP, addHp, true);
                    }
                }
                break;
            case SKILL_STATUS_SHOOT_MIDDLE_ONE:
                //停留在空中

                ModColliderProperty colliderRing = m_cSourceRole.GetModule(MODULE_TYPE.MT_COLLIDER) as ModColliderProperty;
                // Time is measured from the spawn. With m_fHitTime 0.5 and m_fEndTime 2, the
                // effect's collider is given the callback and started on every frame from 0.5 up
                // to 2. It is stopped on frames after 2. At exactly 2, neither branch runs.
                float deltaTime = GameTime.time - m_fCreateTime;
                if ((deltaTime >= m_fHitTime) && (deltaTime < m_fEndTime))
                {
                    // Starting also needs the caster to have a collider module, though it is the
                    // effect's own collider that gets started.
                    if (colliderRing != null)
                    {
                        EffectBase eb=SingletonMono<EffectManager>.GetInstance().GetEffectById(m_iNowEffectId);

                        if (eb != null)
                        {

                            eb.ColliderProperty.SetCallBack(EffectCallBack);
                            eb.ColliderProperty.Start();
                        }
                    }
                }
                else if (deltaTime > m_fEndTime)
                {
                    EffectBase eb = SingletonMono<EffectManager>.GetInstance().GetEffectById(m_iNowEffectId);

                    if (eb != null)
                    {

                        eb.ColliderProperty.Stop();
                    }
                }

                // When animation 806 ends, the state skips SHOOT_MIDDLE_TWO and goes straight to
                // SHOOT_END. The Stop branch above only runs while deltaTime is past m_fEndTime in
                // this state.
                if (!cma.IsPlaying((ACTION_INDEX)806))
                {
                    m_sUpdateStatus += 2;
                }

                break;
            case SKILL_STATUS_SHOOT_MIDDLE_TWO:
                //向上飞到半空中
                if (!cma.IsPlaying((ACTION_INDEX)807))
                {
                    //删除血
                    ModBuffProperty buff = m_cSourceRole.GetModule(MODULE_TYPE.MT_BUFF) as ModBuffProperty;
                    // Removes buff 116, added in SHOOT_MIDDLE, once animation 807 ends; this path
                    // then rejoins at SHOOT_END.
                    buff.DelBuff(116);
                    m_sUpdateStatus++;
                }
                break;
            case SKILL_STATUS_SHOOT_END:
                //半空中落下

                //执行镜头跟踪
                if (fca != null)
                {
                    // Applies the initial feature to the same area whose feature was applied in
                    // BEGIN.
                    fca.ApplyFeature(m_iInitalId);
                }
                m_sUpdateStatus++;

                break;
            case SKILL_STATUS_END:

                // END is the only case that returns false. NONE has no case, so it keeps returning
                // true without any state change.
                return false;
                
        }

        return true;
    }

    //Destory

    public override void Destory()
    {
        // Stops the spawned effect's collider if the effect can still be found, then lets the base
        // class clean up.
        EffectBase eb = SingletonMono<EffectManager>.GetInstance().GetEffectById(m_iNowEffectId);
        if (eb != null)
        {
            eb.ColliderProperty.Stop();
        }
        base.Destory();
    }

    /// <summary>
    /// 特效碰撞回调
    /// </summary>
    /// <param name="arg"></param>
    /// <param name="arg1"></param>
    void EffectCallBack(object arg, object arg1)
    {
        // Expects arg1 to be the Collider that touched the effect. Only game objects that resolve
        // to a Role whose _roleType differs from the caster's are hurt.
        Collider coll = arg1 as Collider;

        Role role = NS_RoleBaseFun.RoleBaseFun.GetRoleScriptFromGo(coll.gameObject);
        if (role != null
            && role._roleType != m_cSourceRole._roleType)
        {
            ModFight mfight = role.GetModule(MODULE_TYPE.MT_FIGHT) as ModFight;
            FightInfo info = new FightInfo();
            info._role = m_cSourceRole;
            // Damage is sent as a negative number, so m_fHitValue 300 becomes -300. The hit point
            // is the caster's position, and the damage type comes from the base m_sDamageType.
            info._damage = m_fHitValue * -1;
            info._fightType = (FightInfo.FightType)m_sDamageType;
            info.hurtBev = (int)FightInfo.HurtBevType.HBT_ENEMYLIGHTHURT;
            info.hurtPoint = m_cSourceRole.GetPos();
            mfight.Hurt(info, (ACTION_INDEX)385);
        }
    }
}
