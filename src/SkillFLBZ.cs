/*
 * Runs a timed area skill. On cast it plays the caster's animation, buffs nearby enemies and lays
 * out ten points around the caster. It then drops up to ten explosion effects (id 494), one about
 * every 0.3 seconds, each at a random spot near one of those points. Each explosion's collider is
 * active only from 0.2 to 0.35 seconds after it spawns, and roles it touches are hurt through
 * EffectCallBack. Init must run before Update so the counter, position list and phase timer start
 * empty; the per-cast arrays are built on the first Update.
 */
using System.Collections.Generic;
using UnityEngine;
using NS_RoleBaseFun;
using UnityUtility;

public class SkillFLBZ : SkillPlayer
{
    //多少技能数值
    const short SKILL_VALUE_COUNT = 1;
    const short SKILL_STATUS_NONE = 0;
    const short SKILL_STATUS_BEGIN = 1;
    const short SKILL_STATUS_SHOOT_BEGIN = 2;
    const short SKILL_STATUS_SHOOT_MIDDLE = 3;
    const short SKILL_STATUS_SHOOT_END = 4;
    const short SKILL_STATUS_END = 5;

    private int m_iAnimation;                     //动作
    private int m_iStartEffect;                   //起始特效
    private float m_fBreakTime;                   //持续时间
    private string m_strEffectPart;               //特效挂点
    private int m_iBuffId;                       //buff
    private int m_iShake;                         //震动
    private float m_fHitValue;                    //伤害
    /// <summary>
    /// Number of explosions spawned so far, from 0 to 10; it is also the next index into lstPos and
    /// the three slot arrays.
    /// </summary>
    private int count;                            //爆炸次数
	/// <summary>
	/// Start time of the explosion phase, kept apart from m_fCreateTime because that timer is reset
	/// on every spawn.
	/// </summary>
	private float CreateTimeHit;                     //创建时间
	/// <summary>
	/// Effect id per explosion slot, ten slots allocated in the BEGIN phase; slots not yet spawned
	/// hold 0.
	/// </summary>
	int[] lstEffectID ;
	/// <summary>
	/// Spawn time per slot, used to open and close each explosion's collider window; unspawned
	/// slots hold 0.
	/// </summary>
	float[] m_lstEffectBoomTime;
    /// <summary>
    /// Marks slots that already shook the screen, so each explosion shakes only once.
    /// </summary>
    bool[] m_lstIsShake;
    /// <summary>
    /// Ten centre points for the explosions, filled once per cast in SHOOT_BEGIN and indexed by
    /// count.
    /// </summary>
    List<Vector3> lstPos = new List<Vector3>();
    public SkillFLBZ()
    {
        m_sTargetType = (short)eTargetType.ENEMY;
        m_sRangeType = (short)eRangeType.SELF;
        m_sStopAnimateState = (short)4;
    }

    /// <summary>
    /// Copies only the configured values; per-cast state is rebuilt by Init and the first Update.
    /// </summary>
    public SkillFLBZ(SkillFLBZ subz)
        : base(subz)
    {
        m_iAnimation = subz.m_iAnimation;
        m_iStartEffect = subz.m_iStartEffect;
        m_fBreakTime = subz.m_fBreakTime;
        m_strEffectPart = subz.m_strEffectPart;
        m_iBuffId = subz.m_iBuffId;
        m_iShake = subz.m_iShake;
        m_fHitValue = subz.m_fHitValue;
    }

    /// <summary>
    /// Lists the base resources plus the start effect and explosion effect 494, the effect ids this
    /// class feeds to UtilityRoleResource.GetEffectResPath.
    /// </summary>
    public override KeyValuePair<string, System.Type>[] GetRes()
    {
        List<KeyValuePair<string, System.Type>> res = new List<KeyValuePair<string, System.Type>>();
        if (base.GetRes() != null)
            res.AddRange(base.GetRes());
        KeyValuePair<string, System.Type>[] EffectList = UtilityRoleResource.GetEffectResPath(m_iStartEffect);
        if (EffectList != null)
        {
            res.AddRange(EffectList);
        }
        EffectList = UtilityRoleResource.GetEffectResPath(494);
        if (EffectList != null)
        {
            res.AddRange(EffectList);
        }
        return res.ToArray();

    }

    public override CSkillBase Clone()
    {
        SkillFLBZ skill = new SkillFLBZ(this);
        return skill;
    }



	public override void Init(Role sourceRole, Role targetRole, Vector3 targetPos)
	{
        // Clearing lstPos matters when an instance is cast again, since SHOOT_BEGIN appends ten
        // points and lstPos[count] must read the new ones.
        count = 0;
        lstPos.Clear();
		CreateTimeHit = 0;
		base.Init(sourceRole, targetRole, targetPos);
	}

    /// <summary>
    /// Fields follow the base data in a fixed order that Read must mirror exactly.
    /// </summary>
    public override void Write(UnityUtility.CSerializer cs)
    {
        base.Write(cs);
        cs.Write(m_iAnimation);
        cs.Write(m_iStartEffect);
        cs.Write(m_fBreakTime);
        cs.Write(m_strEffectPart);
        cs.Write(m_iBuffId);
        cs.Write(m_iShake);
        cs.Write(m_fHitValue);

    }

    public override void Read(UnityUtility.CSerializer cs)
    {
        base.Read(cs);
        m_iAnimation = cs.ReadInt32();
        m_iStartEffect = cs.ReadInt32();
        m_fBreakTime = cs.ReadFloat();
        m_strEffectPart = cs.ReadStr();
        m_iBuffId = cs.ReadInt32();
        m_iShake = cs.ReadInt32();
        m_fHitValue = cs.ReadFloat();
    }

    /// <summary>
    /// Consumes seven entries after the base entries, in the same order as Read, advancing index
    /// past them.
    /// </summary>
    public override void TextRead(List<string> infoList, ref int index)
    {

        base.TextRead(infoList, ref index);
        m_iAnimation = System.Convert.ToInt32(infoList[index++]);
        m_iStartEffect = System.Convert.ToInt32(infoList[index++]);
        m_fBreakTime = System.Convert.ToSingle(infoList[index++]);
        m_strEffectPart = infoList[index++];
        m_iBuffId = System.Convert.ToInt32(infoList[index++]);
        m_iShake = System.Convert.ToInt32(infoList[index++]);
        m_fHitValue = System.Convert.ToSingle(infoList[index++]);
    }


    /// <summary>
    /// Returns false when the base update fails or the END phase is reached; true keeps the skill
    /// alive for another frame.
    /// </summary>
    public override bool Update()
    {
        if (base.Update() == false)
        {
            return false;
        }
        ModAnimation modAni = (ModAnimation)m_cSourceRole.GetModule(MODULE_TYPE.MT_MOTION);

        switch (m_sUpdateStatus)
        {
            //第一帧初始化
            case SKILL_STATUS_BEGIN:
                // Size 10 matches the count < 10 spawn limit and the ten points added to lstPos.
                lstEffectID = new int[10];
                m_lstEffectBoomTime = new float[10];
                m_lstIsShake = new bool[10];
                m_sUpdateStatus++;
                break;
            //开始
            case SKILL_STATUS_SHOOT_BEGIN:
                //丢雷    
                modAni.PlayAnimation((ACTION_INDEX)m_iAnimation);

                CEffectData eD = Singleton<EffectTableManager>.GetInstance().GetEffectInfo(m_iStartEffect);
                if (eD != null && m_iStartEffect != 0)
                {
                    SingletonMono<EffectManager>.GetInstance().AddEffectFixure(m_iStartEffect, m_cSourceRole.GetPos(), m_cSourceRole.GetTrans().rotation);
                }
                // Every role returned by GetNearestEnmitys (called with argument 4) gets buff
                // m_iBuffId; roles without a buff module are skipped.
                List<Role> lstEnmitys = SceneManager.RoleMan.GetNearestEnmitys(m_cSourceRole, m_cSourceRole.GetPos(), 4);

                foreach (Role eR in lstEnmitys)
                {
                    ModBuffProperty buffModule = (ModBuffProperty)eR.GetModule(MODULE_TYPE.MT_BUFF);
                    if (buffModule != null)
                    {
                        buffModule.AddBuff(m_iBuffId);
                    }
                }

                // Angles are 36 * i for i from 0 to 9, that is 0, 36, ..., 324, at radius argument
                // 3 from the caster's position.
                for (int i = 0; i < 10; i++)
                {
                    lstPos.Add(RoleBaseFun.GetPosOnAngleRadius(m_cSourceRole.GetPos(), 3, 36 * i));
                }
                // Both timers start here: m_fCreateTime paces the spawns, CreateTimeHit bounds the
                // whole phase.
                m_fCreateTime = GameTime.time;
				CreateTimeHit = GameTime.time;
                m_sUpdateStatus++;


                break;
            //持续发光
            case SKILL_STATUS_SHOOT_MIDDLE:
                // Spawns when more than 0.3 s have passed since the last spawn or the phase start
                // and fewer than ten exist. The first comes about 0.3 s in and the tenth a little
                // after 3 s, inside the 4 s phase limit.
                if (GameTime.time - m_fCreateTime > 0.3 && count < 10)
                {
                    m_fCreateTime = GameTime.time;

                    Vector3 pos = RoleBaseFun.GetRandomPosInRadius(lstPos[count], 2);

                    lstEffectID[count] = SingletonMono<EffectManager>.GetInstance().AddEffectFixure(494, pos, m_cSourceRole.GetTrans().rotation);
                    m_lstEffectBoomTime[count] = GameTime.time;
                    count++;
                }

                // Example: an explosion spawned at t=10.0 has its collider started with
                // EffectCallBack on every frame from 10.2 to 10.35, then stopped from 10.35 on.
                // Unspawned slots have time 0, so they fall in the stop branch.
                for (int i = 0; i < lstEffectID.Length; i++)
                {
                    if (GameTime.time - m_lstEffectBoomTime[i] > 0.2f && GameTime.time - m_lstEffectBoomTime[i] < 0.35f)
                    {
                        EffectBase effLiziE = SingletonMono<EffectManager>.GetInstance().GetEffectById(lstEffectID[i]);
                        if(effLiziE != null)
                        {
                            effLiziE.ColliderProperty.SetCallBack(EffectCallBack);
                            effLiziE.ColliderProperty.Start(null, 0);
                            if (!m_lstIsShake[i])
                            {
                                m_lstIsShake[i] = true;
                                SingletonMono<ScreenShockController>.GetInstance().Shock(m_iShake);
                            }
                        }
                    }else if (GameTime.time - m_lstEffectBoomTime[i] >= 0.35f)
                    {
                        EffectBase effLiziE = SingletonMono<EffectManager>.GetInstance().GetEffectById(lstEffectID[i]);
                        if (effLiziE != null)
                        {
                            effLiziE.ColliderProperty.Stop();
                        }
                    }
                }
                // Once the animation ends, m_sStopAnimateState goes from 4, set in the
                // constructor, to 3 while the explosions keep going.
                if (!modAni.IsPlaying((ACTION_INDEX)m_iAnimation))
                {
                    m_sStopAnimateState = 3;
                }
                // The phase ends 4 s after SHOOT_BEGIN however many explosions have spawned.
                if (GameTime.time-CreateTimeHit > 4)
                {
                    m_sUpdateStatus++;
                }
                break;
            //结束
            case SKILL_STATUS_SHOOT_END:
                m_sUpdateStatus++;
                break;
            case SKILL_STATUS_END:
                return false;
        }

        return true;
    }

    /// <summary>
    /// Stops the collider of every slot; the null check covers a skill destroyed before the BEGIN
    /// phase allocated the arrays.
    /// </summary>
    public override void Destory()
    {
        for (int i = 0; lstEffectID != null && i < lstEffectID.Length; i++)
        {
            EffectBase effLiziE = SingletonMono<EffectManager>.GetInstance().GetEffectById(lstEffectID[i]);
            if (effLiziE != null)
            {
                effLiziE.ColliderProperty.Stop();
            }
        }
        base.Destory();
    }

    /// <summary>
    /// Collision callback for the explosion colliders: arg1 is read as a Collider. Only roles whose
    /// _roleType differs from the caster's are hit. They get effect 310 spawned 1.2 units above
    /// their position and a magic hit of negated m_fHitValue (120 gives _damage -120), pushed by
    /// m_fVForce and m_fHForce.
    /// </summary>
    private void EffectCallBack(object arg, object arg1)
    {
        Collider target = arg1 as Collider;
        Role role = RoleBaseFun.GetRoleScriptFromGo(target.gameObject);
        if (role != null && role._roleType != m_cSourceRole._roleType)
        {
            SingletonMono<EffectManager>.GetInstance().AddEffectFixure(310, role.GetPos() + new Vector3(0, 1.2f, 0), Quaternion.identity);
        ModFight fight = (ModFight)role.GetModule(MODULE_TYPE.MT_FIGHT);
        FightInfo info = new FightInfo();
        info._role = m_cSourceRole;
        info._damage = m_fHitValue * -1;
        info._fightType = FightInfo.FightType.FT_MAG;
        info.hurtBev = SkillHitID;
        info.attackPoint = m_cSourceRole.GetPos();
        info.screenShakeID = 1;
        info.timeScaleID = 1;
        info.attackForce = new Vector3(0, m_fVForce, m_fHForce);



		fight.Hurt(info, ACTION_INDEX.AN_HURT);
        }

    }
}
