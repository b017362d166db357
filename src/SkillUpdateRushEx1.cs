/*
 * Drives a charge attack as a per-frame state machine. On start the caster turns toward the
 * nearest enemy in front, and after a three-second wind-up it moves forward with a
 * CharacterController until it touches something sideways or travels the configured maximum
 * distance. If an enemy is still found in front, it plays the finishing animation and applies each
 * configured hit once its time offset passes; otherwise it plays the fail animation. Configuration
 * comes from Read or TextRead and is copied by Clone, while Init rebuilds the per-cast hit flags,
 * so Init must run before Update reaches the hit stage.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityUtility;
using NS_RoleBaseFun;

/* * 子弹式升级 -- 冲向前方怪物，碰撞或到达最大距离后释放绝杀
 * **/
public class SkillUpdateRushEx1 : CSkillBase
{
    /// <summary>
    /// Update consumes these status values in order, and several transitions skip ahead with += 2
    /// or += 3, so renumbering them changes which branch runs next.
    /// </summary>
    private  const short SKILL_STATUS_NONE         = 0;

    private  const short SKILL_STATUS_BEGIN        = 1;

    private  const short SKILL_STATUS_SHOOT_BEGIN  = 2;

    private  const short SKILL_STATUS_SHOOT_MIDDLE = 3;

    private  const short SKILL_STATUS_SHOOT_END    = 4;

    private  const short SKILL_STATUS_SHOOT_END1   = 5;

    private  const short SKILL_STATUS_SHOOT_END2   = 6;

    private  const short SKILL_STATUS_SHOOT_END3   = 7;

    private  const short SKILL_STATUS_END          = 8;

    private const short SKILL_BIGGANG = 4;
    
    //动作
    private int   m_iAnimation;
    //绝杀动作
    private int   m_iAnimationBigBang;
    //失败动作
    private int   m_iAnimationFail;

    //速度
    private  float  m_fSpeed;

    //最大距离
    private float m_fMaxDis;

    //击中部位
    private string m_strHitPart;

    //打击时间
    List<float> m_lstHitTime = new List<float>();

    //攻击的部位
    List<string> m_lstHitPart = new List<string>();

    //是否击中
    List<bool> m_lstIsHit = new List<bool>();

    /// <summary>
    /// Number of entries in each per-hit list; the loops in the copy constructor, Write, Read,
    /// TextRead, Init and Update all use it as their bound, so every per-hit list must hold at
    /// least this many items.
    /// </summary>
    private int m_iHitCount;

    /// <summary>
    /// Position where the charge began; Update measures travel from it as a full 3D distance,
    /// vertical difference included, and compares it against m_fMaxDis.
    /// </summary>
    private Vector3 m_vecStartPos;

    /// <summary>
    /// Default setup targets every role type with a circular range.
    /// </summary>
    public SkillUpdateRushEx1()
    {
        m_sTargetType   = TARGET_TYPE.TYPE_ALL;
        m_sRangeType    = RANGE_TYPE.TYPE_CIRCLE;
        m_sStopAnimateState = STOP_ANIMATE_STATE.STOP_ANIMATE_U_B;
    }

    /// <summary>
    /// Copies the configuration and the per-hit time and part lists; the hit flags are not copied
    /// because Init rebuilds them for each cast.
    /// </summary>
    public SkillUpdateRushEx1(SkillUpdateRushEx1 sur)
        :base(sur)
    {
        m_iAnimation    = sur.m_iAnimation;

        m_iAnimationBigBang = sur.m_iAnimationBigBang;

        m_iAnimationFail = sur.m_iAnimationFail;

        m_fSpeed    = sur.m_fSpeed;

        m_fMaxDis   = sur.m_fMaxDis;

        m_strHitPart = sur.m_strHitPart;

        m_iHitCount = sur.m_iHitCount;

        m_lstHitPart.Clear();

        m_lstHitTime.Clear();
        for (int i = 0; i < m_iHitCount; i++)
        {
            m_lstHitTime.Add(sur.m_lstHitTime[i]);

            m_lstHitPart.Add(sur.m_lstHitPart[i]);
        }
    }

    /// <summary>
    /// Collects the base resources plus effect 1, which Update spawns at the contact point and at
    /// each hit position.
    /// </summary>
    public override KeyValuePair<string, Type>[] GetRes()
    {
        List<KeyValuePair<string, Type>> lkp = new List<KeyValuePair<string, Type>>();

        if (base.GetRes() != null)
        {
            lkp.AddRange(base.GetRes());
        }

        KeyValuePair<string, Type>[] res = UtilityRoleResource.GetEffectResPath(1);
        if (res != null)
        {
            lkp.AddRange(res);
        }

        return lkp.ToArray();
    }

    /// <summary>
    /// Clones through the copy constructor, so the clone carries configuration but not per-cast
    /// state.
    /// </summary>
    public override CSkillBase Clone()
    {
        SkillUpdateRushEx1 sur = (new SkillUpdateRushEx1(this));

        return sur;
    }

    /// <summary>
    /// Refills one false flag per configured hit so that every hit can fire once this cast;
    /// SHOOT_END indexes these flags by hit number.
    /// </summary>
    public override void Init(Role sourceRole, Role targetRole, Vector3 targetPos)
    {
        base.Init(sourceRole, targetRole, targetPos);
        m_lstIsHit.Clear();
        for (int i = 0; i < m_iHitCount; i++)
        {
            m_lstIsHit.Add(false);
        }
    }

    /// <summary>
    /// Field order here must match Read exactly; after the fixed fields, each hit writes four
    /// values in turn: its time, its part, its scope and its value converted by AnalyticalIntValue.
    /// </summary>
    public override void Write(CSerializer cs)
    {
        base.Write(cs);
        cs.Write(m_iAnimation);

        cs.Write(m_iAnimationBigBang);

        cs.Write(m_iAnimationFail);

        cs.Write(m_fSpeed);

        cs.Write(m_fMaxDis);

        cs.Write(m_strHitPart);

        cs.Write(m_iHitCount);

        for (int i = 0; i < m_iHitCount; i++)
        {
            cs.Write(m_lstHitTime[i]);

            cs.Write(m_lstHitPart[i]);

            cs.Write(m_lstValueScope[i]);

            cs.Write(UtilityFunction.AnalyticalIntValue(m_lstValue[i]));
        }
    }

    /// <summary>
    /// Mirrors Write field for field, rebuilding the per-hit lists from the stream.
    /// </summary>
    public override void Read(CSerializer cs)
    {
        base.Read(cs);
        m_iAnimation = cs.ReadInt32();

        m_iAnimationBigBang = cs.ReadInt32();

        m_iAnimationFail = cs.ReadInt32();

        m_fSpeed = cs.ReadFloat();

        m_fMaxDis = cs.ReadFloat();

        m_strHitPart = cs.ReadStr();

        m_iHitCount = cs.ReadInt32();

        m_lstHitPart.Clear();

        m_lstHitTime.Clear();

        m_lstValueScope.Clear();
        for (int i = 0; i < m_iHitCount; i++)
        {
            m_lstHitTime.Add(cs.ReadFloat());

            m_lstHitPart.Add(cs.ReadStr());

            m_lstValueScope.Add(cs.ReadFloat());

            m_lstValue.Add(UtilityFunction.AnalyticalStringValue(cs.ReadStr()));
        }
    }

    /// <summary>
    /// Consumes tokens in the same order as Read, advancing index once per field; with a hit count
    /// of 2 it reads seven fixed tokens and then eight more, leaving index 15 past where the base
    /// left it.
    /// </summary>
    public override void TextRead(List<string> infoList, ref int index)
    {
        base.TextRead(infoList, ref index);
        m_iAnimation = Convert.ToInt32(infoList[index++]);

        m_iAnimationBigBang = Convert.ToInt32(infoList[index++]);

        m_iAnimationFail = Convert.ToInt32(infoList[index++]);

        m_fSpeed = Convert.ToSingle(infoList[index++]);

        m_fMaxDis = Convert.ToSingle(infoList[index++]);

        m_strHitPart = infoList[index++];

        m_iHitCount = Convert.ToInt32(infoList[index++]);

        m_lstHitPart.Clear();

        m_lstHitTime.Clear();

        m_lstValueScope.Clear();
        for (int i = 0; i < m_iHitCount; i++)
        {
            m_lstHitTime.Add(Convert.ToSingle(infoList[index++]));

            m_lstHitPart.Add(infoList[index++]);

            m_lstValueScope.Add(Convert.ToSingle(infoList[index++]));

            m_lstValue.Add(UtilityFunction.AnalyticalStringValue(infoList[index++]));
        }
    }

    /// <summary>
    /// Returns false to end the skill, either when the base update fails or once SKILL_STATUS_END
    /// is reached; statuses with no case, such as NONE, do nothing and keep the skill running.
    /// </summary>
    public override bool Update()
    {
        if (!base.Update())
        {
            return false;
        }

        ModAnimation modAnim = (ModAnimation)m_cSourceRole.GetModule(MODULE_TYPE.MT_MOTION);

        switch (m_sUpdateStatus)
        {
            case SKILL_STATUS_BEGIN:   //初始化
                {
                    Role rt =  SceneManager.RoleMan.GetNearestDirEnemy(m_cSourceRole, TargetQuadrant.FIRST);
                    if (rt != null)
                    {
                        Vector3 lookPos = rt.GetPos();
                        // Flattens the look target to the caster's own height so the turn happens
                        // only around the vertical axis.
                        lookPos.y = m_cSourceRole.GetPos().y;
                        m_cSourceRole.GetTrans().LookAt(lookPos);
                    }
                    // This start point is recorded again in SHOOT_BEGIN, just before the charge
                    // timer starts.
                    m_vecStartPos = m_cSourceRole.GetPos();

                    m_sUpdateStatus++;
                }
                break;

            case SKILL_STATUS_SHOOT_BEGIN:
                {
                    if (m_cSourceRole != null)
                    {
                        // ClampForever holds the charge pose on its last frame for as long as the
                        // caster keeps moving in the next status.
                        modAnim.PlayAnimation((ACTION_INDEX)m_iAnimation, WrapMode.ClampForever);
                    }
                    // Starts the wind-up timer that SHOOT_MIDDLE checks.
                    m_fCreateTime = GameTime.time;

           

                    m_vecStartPos = m_cSourceRole.GetPos();

                    m_sUpdateStatus++;
                }
                break;

            case SKILL_STATUS_SHOOT_MIDDLE:
                {
                    //方向指向目标
                    if (m_cTargetRole != null)
                    {
                        // Keeps the caster facing the skill's target on every frame of the charge,
                        // again at the caster's own height.
                        m_cSourceRole.GetTrans().LookAt(new Vector3(m_cTargetRole.GetPos().x, m_cSourceRole.GetPos().y, m_cTargetRole.GetPos().z));
                    }
                    
                    CharacterController charCtl = m_cSourceRole.GetTrans().GetComponent<CharacterController>();

                    // Movement starts only after three seconds have passed since SHOOT_BEGIN;
                    // before that, the collision and distance checks below still run every frame.
                    if (GameTime.time - m_fCreateTime >= 3)
                    {
                        // Pushes the controller one unit down first to keep it on the ground, then
                        // moves it forward; with speed 10 and a 0.02-second frame, that is 0.2
                        // units per frame.
                        charCtl.Move(Vector3.up * -1);

                        charCtl.Move(m_cSourceRole.GetTrans().forward * m_fSpeed * GameTime.deltaTime);
                    }
                    // This is an exact comparison, so flags that combine Sides with Above or Below
                    // do not match, and the flags describe the most recent Move call.
                    if (charCtl.collisionFlags == CollisionFlags.Sides)   //碰到物体就结束
                    {
                        Vector3 hitPos = GetMeshPosByBone(m_cSourceRole, m_strHitPart);

                        SingletonMono<EffectManager>.GetInstance().AddEffectFixure(1, hitPos, Quaternion.identity);

                        // The finisher runs only if an enemy is still found in front; otherwise +=
                        // 2 jumps to SHOOT_END1 and the fail animation.
                        Role nr = SceneManager.RoleMan.GetNearestDirEnemy(m_cSourceRole, TargetQuadrant.FIRST);
                        if (nr != null)
                        {
                            m_fCreateTime = GameTime.time;
                            modAnim.PlayAnimation((ACTION_INDEX)m_iAnimationBigBang);
                            m_sUpdateStatus++;
                        }
                        else
                        {
                            m_sUpdateStatus += 2;
                        }
                    }
                    else if ((m_cSourceRole.GetPos() - m_vecStartPos).magnitude >= m_fMaxDis) //距离超出攻击范围
                    {
                        // Gives the same outcome as a side collision, reached when travel passes
                        // m_fMaxDis; with a maximum distance of 8 and speed 10, this happens about
                        // 0.8 seconds after movement begins.
                        Vector3 hitPos = GetMeshPosByBone(m_cSourceRole, m_strHitPart);

                        SingletonMono<EffectManager>.GetInstance().AddEffectFixure(1, hitPos, Quaternion.identity);

                        Role nr = SceneManager.RoleMan.GetNearestDirEnemy(m_cSourceRole, TargetQuadrant.FIRST);
                        if (nr != null)
                        {
                            modAnim.PlayAnimation((ACTION_INDEX)m_iAnimationBigBang);
                            m_fCreateTime = GameTime.time;
                            m_sUpdateStatus++;
                        }
                        else
                        {
                            m_sUpdateStatus += 2;
                        }
                    }

                }
                break;

            case SKILL_STATUS_SHOOT_END:
                {
                    // m_fCreateTime was reset when the finisher started, so each hit time is an
                    // offset into that animation; with times 0.2 and 0.5, the two hits fire on the
                    // first frames after those offsets.
                    for (int i = 0; i < m_iHitCount; i++)
                    {
                        // A negative time disables a hit, and the flag keeps any hit from firing
                        // twice; hits whose time has not arrived when the animation stops are
                        // never applied.
                        if (m_lstHitTime[i] >= 0 && GameTime.time - m_fCreateTime >= m_lstHitTime[i] && !m_lstIsHit[i])
                        {
                            m_lstIsHit[i] = true;
                            Vector3 hitPos = GetMeshPosByBone(m_cSourceRole, m_lstHitPart[i]);
                            SingletonMono<EffectManager>.GetInstance().AddEffectFixure(1, hitPos, Quaternion.identity);
                            // Applies hit i's configured value from the caster to the target, at
                            // the effect position.
                            CalculationValue(i, m_cSourceRole, m_cTargetRole, hitPos);
                        }
                    }

                    // += 3 skips the fail states and lands on SHOOT_END3, which advances to END on
                    // the next frame.
                    if (!modAnim.IsPlaying((ACTION_INDEX)m_iAnimationBigBang))
                    {
                          m_sUpdateStatus += 3;
                    }
                    
                }
                break;
            case SKILL_STATUS_SHOOT_END1:
                {
                    // This state plays the fail animation once and then moves on.
                    modAnim.PlayAnimation((ACTION_INDEX)m_iAnimationFail);
                    m_sUpdateStatus++;
                }
                break;
            case SKILL_STATUS_SHOOT_END2:
                {
                    // Advances once the fail animation is reported as playing.
                    if (modAnim.IsPlaying((ACTION_INDEX)m_iAnimationFail))
                    {
                        m_sUpdateStatus++;
                    }
                    
                }
                break;
            case SKILL_STATUS_SHOOT_END3:
                {
                    
                    // Shared exit for both the finisher and fail paths, one frame before END.
                    m_sUpdateStatus++;
                }
                break;

            case SKILL_STATUS_END:
                {
                    return false;
                }
        }

        return true;
    }

    public override void Destory()
    {
        base.Destory();
    }

}
