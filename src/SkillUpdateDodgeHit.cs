/*
 * Drives a dash-and-strike skill as a per-frame state machine. The caster turns toward the nearest
 * enemy in its first quadrant, plays a dash animation and switches to a strike animation after
 * half a second. From 1.3 seconds it moves forward at m_fSpeed while effect 1 is spawned at bone
 * m_strHitPart. The dash stops on a side collision or after m_fMaxDis, and with an enemy still
 * ahead the hit state applies each configured hit once at its time offset; otherwise the skill
 * skips to the closing states. Per-hit times, bone names and values live in parallel lists indexed
 * by hit number, all sized by m_iHitCount.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SkillUpdateDodgeHit : CSkillBase
{
    private const Int16 SKILL_STATUS_NONE = 0;
    private const Int16 SKILL_STATUS_BEGIN = 1;
    private const Int16 SKILL_STATUS_SHOOT_BEGIN = 2;
    private const Int16 SKILL_STATUS_SHOOT_MIDDLE = 3;
    private const Int16 SKILL_STATUS_SHOOT_END = 4;
    private const Int16 SKILL_STATUS_SHOOT_END1 = 5;
    private const Int16 SKILL_STATUS_SHOOT_END2 = 6;
    private const Int16 SKILL_STATUS_SHOOT_END3 = 7;
    private const Int16 SKILL_STATUS_END = 8;
    /// <summary>
    /// Shares value 4 with SHOOT_END, so the case for it is the state after SHOOT_MIDDLE, the hit
    /// phase.
    /// </summary>
    private const Int16 SKILL_BIGGANG = 4;

    private int m_iAnimation;
    private int m_iAnimationBigBang;

    private float m_fSpeed;
    private float m_fMaxDis;

    /// <summary>
    /// Bone name where effect 1 is placed during the dash.
    /// </summary>
    private string m_strHitPart;
    private int m_iHitCount;

    /// <summary>
    /// Parallel per-hit lists: the delay after the hit phase starts, the bone the hit is computed
    /// at, and whether the hit has already been applied this cast.
    /// </summary>
    List<float> m_lstHitTime = new List<float>();
    List<string> m_lstHitPart = new List<string>();
    List<bool> m_lstIsHit = new List<bool>();

    private Vector3 m_vecStartPos;


    public SkillUpdateDodgeHit()
    {
        m_sTargetType = ((Int16)TARGET_TYPE.TT_ENEMY);
        m_sRangeType = ((Int16)TargetRangeType.SINGLE);
        m_sStopAnimateState = ((int)ACTION_INDEX.ACTION_DIE);
    }
    public SkillUpdateDodgeHit(SkillUpdateDodgeHit sur) : base(sur)
    {
        m_iAnimation = sur.m_iAnimation;
        m_iAnimationBigBang = sur.m_iAnimationBigBang;
        m_fSpeed = sur.m_fSpeed;
        m_fMaxDis = sur.m_fMaxDis;
        m_strHitPart = sur.m_strHitPart;

        m_iHitCount = sur.m_iHitCount;
        m_lstHitPart.Clear();
        m_lstHitTime.Clear();

        // Copies the first m_iHitCount entries of each per-hit list, so the source lists must hold
        // at least that many; m_lstIsHit stays empty until Init fills it.
        for (int i = 0; i < m_iHitCount; i++)
        {
            m_lstHitTime.Add(sur.m_lstHitTime[i]);
            m_lstHitPart.Add(sur.m_lstHitPart[i]);
        }
    }
    public override KeyValuePair<string, Type>[] GetRes()
    {
        List<KeyValuePair<string, System.Type>> tree = new List<KeyValuePair<string, System.Type>>();
        if (base.GetRes() != null)
        {
            tree.AddRange(base.GetRes());
        }
        KeyValuePair<string, System.Type>[] strarr1 = UtilityRoleResource.GetEffectResPath(1);
        if (strarr1 != null)
        {
            tree.AddRange(strarr1);
        }
        return tree.ToArray();
    }
    public override CSkillBase Clone()
    {
        SkillUpdateDodgeHit tmpS = new SkillUpdateDodgeHit(this);
        return tmpS;
    }
    /// <summary>
    /// Refills the hit flags with m_iHitCount false entries so every hit can fire once this cast;
    /// Update indexes this list by hit number, so Init must run first.
    /// </summary>
    public override void Init(Role sourceRole, Role targetRole, Vector3 targetPos)
    {
        base.Init(sourceRole, targetRole, targetPos);

        m_lstIsHit.Clear();
        for (int i = 0; i < m_iHitCount; i++)
            m_lstIsHit.Add(false);
    }

    public override void Write(UnityUtility.CSerializer cs)
    {
        base.Write(cs);
        cs.Write(m_iAnimation);
        cs.Write(m_iAnimationBigBang);

        cs.Write(m_fSpeed);
        cs.Write(m_fMaxDis);
        cs.Write(m_strHitPart);


        cs.Write(m_iHitCount);
        // Each hit writes four values (time, bone, value scope and value), so m_lstValueScope and
        // m_lstValue must also hold m_iHitCount entries.
        for (int i = 0; i < m_iHitCount; i++)
        {
            cs.Write(m_lstHitTime[i]);
            cs.Write(m_lstHitPart[i]);
            cs.Write(m_lstValueScope[i]);
            cs.Write(UnityUtility.UtilityFunction.AnalyticalIntValue(m_lstValue[i]));
        }
    }
    public override void Read(UnityUtility.CSerializer cs)
    {
        base.Read(cs);

        m_iAnimation = cs.ReadInt32();
        m_iAnimationBigBang = cs.ReadInt32();

        m_fSpeed = cs.ReadFloat();
        m_fMaxDis = cs.ReadFloat();
        m_strHitPart = cs.ReadStr();



        // The count comes first, then four values per hit, in the same order Write uses.
        m_iHitCount = cs.ReadInt32();
        m_lstHitPart.Clear();
        m_lstHitTime.Clear();
        m_lstValueScope.Clear();
        for (int i = 0; i < m_iHitCount; i++)
        {
            m_lstHitTime.Add(cs.ReadFloat());
            m_lstHitPart.Add(cs.ReadStr());
            m_lstValueScope.Add(cs.ReadFloat());
            m_lstValue.Add(UnityUtility.UtilityFunction.AnalyticalStringValue(cs.ReadStr()));
        }
    }
    public override void TextRead(List<string> infoList, ref int index)
    {
        base.TextRead(infoList, ref index);

        m_iAnimation = Convert.ToInt32(infoList[index++]);
        m_iAnimationBigBang = Convert.ToInt32(infoList[index++]);
        m_fSpeed = Convert.ToSingle(infoList[index++]);
        m_fMaxDis = Convert.ToSingle(infoList[index++]);
        m_strHitPart = infoList[index++];


        // After the count, each hit takes four consecutive entries; with a count of 2 this reads
        // eight more entries and leaves index just past them.
        m_iHitCount = Convert.ToInt32(infoList[index++]);
        m_lstHitPart.Clear();
        m_lstHitTime.Clear();
        m_lstValueScope.Clear();
        for (int i = 0; i < m_iHitCount; i++)
        {
            m_lstHitTime.Add(Convert.ToSingle(infoList[index++]));
            m_lstHitPart.Add(infoList[index++]);
            m_lstValueScope.Add(Convert.ToSingle(infoList[index++]));
            m_lstValue.Add(UnityUtility.UtilityFunction.AnalyticalStringValue(infoList[index++]));
        }
    }
    public override bool Update()
    {
        if (!base.Update())
            return false;

        ModAnimation motionModule = ((ModAnimation)m_cSourceRole.GetModule(MODULE_TYPE.MT_MOTION));
        switch (m_sUpdateStatus)
        {
            case SKILL_STATUS_BEGIN:
                {
                    // Faces the nearest enemy in the first quadrant, with its height replaced by
                    // the caster's so the turn stays level; with no such enemy, the current facing
                    // is kept.
                    Role targetRole = SceneManager.RoleMan.GetNearestDirEnemy(m_cSourceRole, TargetQuadrant.FIRST);
                    if (targetRole != null)
                    {
                        Vector3 tmpVec = targetRole.GetPos();
                        tmpVec.y = m_cSourceRole.GetPos().y;
                        m_cSourceRole.GetTrans().LookAt(tmpVec);
                    }

                    m_vecStartPos = m_cSourceRole.GetPos();

                    ++m_sUpdateStatus;

                    break;
                }
            case SKILL_STATUS_SHOOT_BEGIN:
                {
                    if (m_cSourceRole != null)
                    {
                        // ClampForever holds the dash animation on its last frame instead of
                        // letting it end.
                        motionModule.PlayAnimation((ACTION_INDEX)m_iAnimation, WrapMode.ClampForever);
                    }
                    m_fCreateTime = GameTime.time;

                    // The start position is taken again here, so the distance limit is measured
                    // from where the dash begins.
                    m_vecStartPos = m_cSourceRole.GetPos();

                    ++m_sUpdateStatus;
                    break;
                }
            case SKILL_STATUS_SHOOT_MIDDLE:
                {
                    CharacterController cc = m_cSourceRole.GetTrans().GetComponent<CharacterController>();

                    // Times count from SHOOT_BEGIN: from 0.5 s the strike animation is requested
                    // each frame, from 1.26 s effect 1 is spawned at the hit bone each frame, and
                    // from 1.3 s the controller moves down one unit and then forward by m_fSpeed
                    // times the frame time.
                    if (GameTime.time - m_fCreateTime >= 0.5)
                    {

                        motionModule.PlayAnimation((ACTION_INDEX)m_iAnimationBigBang);
                        if (GameTime.time - m_fCreateTime >= 1.26)
                        {
                            Vector3 tmpSetPos = GetMeshPosByBone(m_cSourceRole, m_strHitPart);
                            SingletonMono<EffectManager>.GetInstance().AddEffectFixure(1, tmpSetPos, Quaternion.identity);
                        }

                        if (GameTime.time - m_fCreateTime >= 1.3)
                        {
                            cc.Move(Vector3.up * -1.0f);
                            cc.Move(m_cSourceRole.GetTrans().forward * m_fSpeed * GameTime.deltaTime);
                        }
                    }
                    // Only a pure side collision from the last Move counts; flags that also
                    // include above or below are not equal to Sides.
                    if (cc.collisionFlags == CollisionFlags.Sides)
                    {
                        // With a target in front, the next state runs the hits; otherwise += 3
                        // goes to SHOOT_END2 and finishes without hitting.
                        Role targetRole = SceneManager.RoleMan.GetNearestDirEnemy(m_cSourceRole, TargetQuadrant.FIRST);
                        if (targetRole != null)
                        {
                            m_fCreateTime = GameTime.time;
                            ++m_sUpdateStatus;
                        }
                        else
                        {
                            m_sUpdateStatus += 3;
                        }
                    }
                    else if ((m_cSourceRole.GetPos() - m_vecStartPos).magnitude >= m_fMaxDis)
                    {
                        Role targetRole = SceneManager.RoleMan.GetNearestDirEnemy(m_cSourceRole, TargetQuadrant.FIRST);
                        if (targetRole != null)
                        {
                            m_fCreateTime = GameTime.time;
                            ++m_sUpdateStatus;
                        }
                        else
                        {
                            m_sUpdateStatus += 3;
                        }
                    }
                    break;
                }
            case SKILL_BIGGANG:
                {
                    // A hit fires when its time is non-negative, the time since entering this
                    // state has reached it and it has not fired yet; with times 0.2 and 0.5, only
                    // hit 0 has fired at 0.3 s. A negative time never fires.
                    for (int i = 0; i < m_iHitCount; i++)
                    {
                        if (m_lstHitTime[i] >= 0.0f && GameTime.time - m_fCreateTime >= m_lstHitTime[i] && !m_lstIsHit[i])
                        {
                            m_lstIsHit[i] = true;
                            Vector3 hitPosWorld = GetMeshPosByBone(m_cSourceRole, m_lstHitPart[i]);
                            CalculationValue(i, m_cSourceRole, m_cTargetRole, hitPosWorld);
                        }
                    }

                    // When the strike animation stops, += 3 moves to SHOOT_END3 and then to END,
                    // passing over SHOOT_END1 and SHOOT_END2.
                    if (!motionModule.IsPlaying((ACTION_INDEX)m_iAnimationBigBang))
                    {
                        m_sUpdateStatus += 3;
                    }
                    break;
                }
            case SKILL_STATUS_SHOOT_END1:
                {

                    break;
                }
            // Reached from the dash when no enemy is ahead; it steps on to SHOOT_END3 and then to
            // END.
            case SKILL_STATUS_SHOOT_END2:
                {

                    ++m_sUpdateStatus;
                    break;
                }
            case SKILL_STATUS_SHOOT_END3:
                {

                    ++m_sUpdateStatus;
                    break;
                }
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
