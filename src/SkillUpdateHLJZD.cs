/*
 * Runs a timed area skill as a per-frame state machine, driven by Update after Init. It takes the
 * caster's position as a fixed centre, waits 4 s, then spawns a centre effect and four effects
 * kept in m_lstJianId. In the middle phase it fires flying effects at the nearest enemy every
 * m_fFJTime along a three-node path, and EffCollisionEnter turns each collision into a hit.
 * Enemies near the centre trigger explosions, and each explosion uses up one of the four effects.
 * The phase ends when m_fCTime passes or all four are used, and any remaining effects give way to
 * a closing effect.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityUtility;

public class SkillUpdateHLJZD : SkillPlayer
{
    private const short SKILL_STATUS_NONE = 0;
    private const short SKILL_STATUS_BEGIN = 1;
    private const short SKILL_STATUS_SHOOT_BEGIN = 2;
    private const short SKILL_STATUS_SHOOT_MIDDLE = 3;
    private const short SKILL_STATUS_SHOOT_END = 4;
    private const short SKILL_STATUS_END = 5;

    private int m_iAnimation = 0;
    private float m_fAnimationSpeed = 0;
    /// <summary>
    /// Interval in seconds between flying shots in the middle phase.
    /// </summary>
    private float m_fFJTime = 0;
    private float m_fFJHitValue = 0;        // 技能伤害
    private int m_iFJHitId = 0;             // 伤害效果技能ID
    /// <summary>
    /// Minimum time between centre explosions; see the rearm step in Update.
    /// </summary>
    private float m_fFZTime = 0;
    private float m_fFZHitValue = 0;        // 技能伤害
    private int m_iFZHitId = 0;             // 伤害效果技能ID
    /// <summary>
    /// Longest time the middle phase may run before the skill ends.
    /// </summary>
    private float m_fCTime = 0;
    private int m_iNowEffectId = 0;
    /// <summary>
    /// Start of the current explosion window; it restarts only at the rearm step.
    /// </summary>
    private float m_fSCCreateTime = 0;
    /// <summary>
    /// False after an explosion, so the rearm step restarts the window only once per explosion.
    /// </summary>
    private bool m_bRest = false;
    /// <summary>
    /// Fixed centre of the skill: the caster's position when the skill begins, not updated if the
    /// caster later moves.
    /// </summary>
    private Vector3 m_vecHitPos;

    /// <summary>
    /// Scratch path for one flying shot, filled and cleared within the same step.
    /// </summary>
    private List<Vector3> nodes = new List<Vector3>();

    private Vector3[] pathNotes;
    private GameObject effectGo;
    /// <summary>
    /// Ids of effects 684 to 687, in that order; each explosion deletes the next one, indexed by
    /// count.
    /// </summary>
    private List<int> m_lstJianId = new List<int>();
    /// <summary>
    /// Set by an explosion and cleared by the rearm step; it blocks further explosions in between.
    /// </summary>
    private bool IsExplode = false;
    /// <summary>
    /// Number of explosions so far, which is also the index of the next entry in m_lstJianId; a
    /// value of four ends the middle phase.
    /// </summary>
    private int count = 0;
    /// <summary>
    /// Start time of the middle phase, compared against m_fCTime.
    /// </summary>
    private float CTime;
    /// <summary>
    /// Id of effect 680, deleted in SKILL_STATUS_SHOOT_END.
    /// </summary>
    private int m_iFazhenId;

    private PlayRoleAnimationOnce play;

    public SkillUpdateHLJZD()
    {
        m_sTargetType = 0;
        m_sRangeType = 3;
        m_sStopAnimateState = 4;
    }

    /// <summary>
    /// Copies only the configuration fields; Init resets the per-cast state.
    /// </summary>
    public SkillUpdateHLJZD(SkillUpdateHLJZD sujzd)
        : base(sujzd)
    {
        m_iAnimation = sujzd.m_iAnimation;
        m_fAnimationSpeed = sujzd.m_fAnimationSpeed;
        m_fFJTime = sujzd.m_fFJTime;
        m_fFJHitValue = sujzd.m_fFJHitValue;
        m_iFJHitId = sujzd.m_iFJHitId;
        m_fFZTime = sujzd.m_fFZTime;
        m_fFZHitValue = sujzd.m_fFZHitValue;
        m_iFZHitId = sujzd.m_iFZHitId;
        m_fCTime = sujzd.m_fCTime;
    }

    /// <summary>
    /// Base resources plus those of effects 678 to 687, skipping lookups that return null.
    /// </summary>
    public override KeyValuePair<string, Type>[] GetRes()
    {
        List<KeyValuePair<string, Type>> res = new List<KeyValuePair<string, Type>>();
        if (base.GetRes() != null)
        {
            res.AddRange(base.GetRes());
        }

        KeyValuePair<string, Type>[] temp1 = UtilityRoleResource.GetEffectResPath(678);
        if (temp1 != null)
        {
            res.AddRange(temp1);
        }
        KeyValuePair<string, Type>[] temp2 = UtilityRoleResource.GetEffectResPath(679);
        if (temp2 != null)
        {
            res.AddRange(temp2);
        }
        KeyValuePair<string, Type>[] temp3 = UtilityRoleResource.GetEffectResPath(680);
        if (temp3 != null)
        {
            res.AddRange(temp3);
        }
        KeyValuePair<string, Type>[] temp4 = UtilityRoleResource.GetEffectResPath(681);
        if (temp4 != null)
        {
            res.AddRange(temp4);
        }
        KeyValuePair<string, Type>[] temp5 = UtilityRoleResource.GetEffectResPath(682);
        if (temp5 != null)
        {
            res.AddRange(temp5);
        }
        KeyValuePair<string, Type>[] temp6 = UtilityRoleResource.GetEffectResPath(683);
        if (temp6 != null)
        {
            res.AddRange(temp6);
        }
        KeyValuePair<string, Type>[] temp7 = UtilityRoleResource.GetEffectResPath(684);
        if (temp7 != null)
        {
            res.AddRange(temp7);
        }
        KeyValuePair<string, Type>[] temp8 = UtilityRoleResource.GetEffectResPath(685);
        if (temp8 != null)
        {
            res.AddRange(temp8);
        }
        KeyValuePair<string, Type>[] temp9 = UtilityRoleResource.GetEffectResPath(686);
        if (temp9 != null)
        {
            res.AddRange(temp9);
        }
        KeyValuePair<string, Type>[] temp10 = UtilityRoleResource.GetEffectResPath(687);
        if (temp10 != null)
        {
            res.AddRange(temp10);
        }

        return res.ToArray();
    }

    public override CSkillBase Clone()
    {
        SkillUpdateHLJZD sujzd = new SkillUpdateHLJZD(this);
        return sujzd;
    }

    /// <summary>
    /// Resets the per-cast state for a cloned instance and binds a new animation player to the
    /// caster; Update relies on play being set here.
    /// </summary>
    public override void Init(Role sourceRole, Role targetRole, Vector3 targetPos)
    {
        base.Init(sourceRole, targetRole, targetPos);

        m_iNowEffectId = 0;
        m_fSCCreateTime = 0;
        IsExplode = false;
        m_lstJianId.Clear();
        count = 0;
        m_iFazhenId = 0;
        m_bRest = false;

        play = new PlayRoleAnimationOnce();
        play.SetActor(m_cSourceRole);
        play.AniINdex = m_iAnimation;

    }

    /// <summary>
    /// Order must match Read and TextRead, which read the values back by position after the base
    /// fields.
    /// </summary>
    public override void Write(UnityUtility.CSerializer cs)
    {
        base.Write(cs);

        cs.Write(m_iAnimation);
        cs.Write(m_fAnimationSpeed);
        cs.Write(m_fFJTime);
        cs.Write(m_fFJHitValue);
        cs.Write(m_iFJHitId);
        cs.Write(m_fFZTime);
        cs.Write(m_fFZHitValue);
        cs.Write(m_iFZHitId);
        cs.Write(m_fCTime);
    }

    public override void Read(UnityUtility.CSerializer cs)
    {
        base.Read(cs);

        m_iAnimation = cs.ReadInt32();
        m_fAnimationSpeed = cs.ReadFloat();
        m_fFJTime = cs.ReadFloat();
        m_fFJHitValue = cs.ReadFloat();
        m_iFJHitId = cs.ReadInt32();
        m_fFZTime = cs.ReadFloat();
        m_fFZHitValue = cs.ReadFloat();
        m_iFZHitId = cs.ReadInt32();
        m_fCTime = cs.ReadFloat();
    }

    /// <summary>
    /// Consumes nine entries after the base entries; a conversion throws if an entry is not
    /// numeric.
    /// </summary>
    public override void TextRead(List<string> infoList, ref int index)
    {
        base.TextRead(infoList, ref index);

        m_iAnimation = Convert.ToInt32(infoList[index++]);
        m_fAnimationSpeed = Convert.ToSingle(infoList[index++]);
        m_fFJTime = Convert.ToSingle(infoList[index++]);
        m_fFJHitValue = Convert.ToSingle(infoList[index++]);
        m_iFJHitId = Convert.ToInt32(infoList[index++]);
        m_fFZTime = Convert.ToSingle(infoList[index++]);
        m_fFZHitValue = Convert.ToSingle(infoList[index++]);
        m_iFZHitId = Convert.ToInt32(infoList[index++]);
        m_fCTime = Convert.ToSingle(infoList[index++]);
    }

    /// <summary>
    /// Stops the caster's collider module, when it is a ModColliderProperty, before the base
    /// cleanup.
    /// </summary>
    public override void Destory()
    {
        ModColliderProperty collider = m_cSourceRole.GetModule(MODULE_TYPE.MT_COLLIDER) as ModColliderProperty;
        if (collider != null)
        {
            collider.Stop();
        }
        base.Destory();
    }

    /// <summary>
    /// Returns true while running. The caster may change state once the animation ends, and
    /// IsOutControl is raised when the remaining animation time is backTime or less.
    /// </summary>
    public override bool Update()
    {
        if (!base.Update())
            return false;

        if(!play.Update())
            m_bCanChangeState = true;

        if (play.GetLength() - play.GetCurrentTime() <= backTime)
        {
            IsOutControl = true;
        }

        switch (m_sUpdateStatus)
        {
            case SKILL_STATUS_BEGIN:
                {
                    if (m_cTargetRole != null)
                    {
                        // Faces the target on the horizontal plane by keeping the caster's own
                        // height.
                        m_cSourceRole.GetTrans().LookAt(new Vector3(m_cTargetRole.GetPos().x, m_cSourceRole.GetPos().y, m_cTargetRole.GetPos().z));
                    }
                    EffectManager.GetInstance().AddEffectFixure(678, m_cSourceRole.GetPos(), Quaternion.identity);
                    m_vecHitPos = m_cSourceRole.GetPos();
                    m_fCreateTime = GameTime.time;
                    m_sUpdateStatus++;
                }
                break;
            case SKILL_STATUS_SHOOT_BEGIN:
                {
                    // After a 4 s wait, spawns effect 680 and effects 684 to 687 at the centre,
                    // then starts the three timers of the middle phase.
                    if (GameTime.time - m_fCreateTime > 4f)
                    {
                        m_iFazhenId = EffectManager.GetInstance().AddEffectFixure(680, m_vecHitPos, Quaternion.identity);
                        m_lstJianId.Add(EffectManager.GetInstance().AddEffectFixure(684, m_vecHitPos, Quaternion.identity));
                        m_lstJianId.Add(EffectManager.GetInstance().AddEffectFixure(685, m_vecHitPos, Quaternion.identity));
                        m_lstJianId.Add(EffectManager.GetInstance().AddEffectFixure(686, m_vecHitPos, Quaternion.identity));
                        m_lstJianId.Add(EffectManager.GetInstance().AddEffectFixure(687, m_vecHitPos, Quaternion.identity));
                        m_fCreateTime = GameTime.time;
                        m_fSCCreateTime = GameTime.time;
                        CTime = GameTime.time;
                        m_sUpdateStatus++;
                    }
                }
                break;
            case SKILL_STATUS_SHOOT_MIDDLE:
                {
                    // The nearest enemy is looked up every frame and replaces the target, so shots
                    // follow whoever is closest. With no enemy, neither shots nor explosions
                    // happen, but the end check below still runs.
                    Role mTargetRole = SceneManager.RoleMan.GetNearestEnmity(m_cSourceRole);
                    if (mTargetRole != null)
                    {
                        m_cTargetRole = mTargetRole;

                        if (GameTime.time - m_fCreateTime > m_fFJTime)
                        {
                            m_fCreateTime = GameTime.time;
                            // The path goes 4 above the centre, then to a random point raised 3.5,
                            // then to a point 2 from the target. The middle point's radius is half
                            // the distance plus 0.1, so a target 6 away gives 3.1; under 2 away it
                            // is 1.1.
                            nodes.Add(m_vecHitPos + new Vector3(0, 4, 0));
                            float dis = Vector3.Distance(m_vecHitPos, m_cTargetRole.GetPos());
                            Vector3 pos;
                            if (dis >= 2)
                            {
                                pos = NS_RoleBaseFun.RoleBaseFun.GetRandomPosInRadius(m_vecHitPos, dis / 2 + 0.1f);
                            }
                            else
                            {
                                pos = NS_RoleBaseFun.RoleBaseFun.GetRandomPosInRadius(m_vecHitPos, 1.1f);
                            }
                            nodes.Add(new Vector3(pos.x, pos.y + 3.5f, pos.z));
                            Vector3 tempPos = NS_RoleBaseFun.RoleBaseFun.GetRandomPosOnRadius(m_cTargetRole.GetPos(), 2);
                            nodes.Add(tempPos);
                            // The flying effect starts at the centre, and EffCollisionEnter is
                            // registered to handle its collision.
                            m_iNowEffectId = EffectManager.GetInstance().AddEffectRay(682, m_vecHitPos, Quaternion.identity, Vector3.zero);
                            effectGo = ActorManager.GetInstance().GetObject(m_iNowEffectId);
                            FlyEffect eff = effectGo.AddComponent<FlyEffect>();
                            eff.Init(nodes.ToArray(), m_cSourceRole, m_cTargetRole, false, false);
                            ActorManager.GetInstance().GetObject(m_iNowEffectId).GetComponent<EffectRadial>().SetCallBackFun(EffCollisionEnter);
                            Collider myCollider = ActorManager.GetInstance().GetObject(m_iNowEffectId).GetComponent<Collider>();
                            List<Role> mRole = SceneManager.RoleMan.GetAllyRole(m_cSourceRole);
                            // Collisions with the caster and its allies are ignored only when the
                            // caster's collider exists and is enabled and its object is active;
                            // otherwise no collisions are ignored, allies' included.
                            if (m_cSourceRole.GetTrans().GetComponent<Collider>() != null && m_cSourceRole.GetTrans().GetComponent<Collider>().enabled && m_cSourceRole.GetTrans().gameObject.activeSelf)
                            {
                                Physics.IgnoreCollision(myCollider, m_cSourceRole.GetTrans().GetComponent<Collider>());
                                foreach (Role temp in mRole)
                                {
                                    Collider tempCollider = temp.GetTrans().GetComponent<Collider>();
                                    if (tempCollider != null && tempCollider.enabled && temp.GetTrans().gameObject.activeSelf)
                                    {
                                        Physics.IgnoreCollision(myCollider, tempCollider);
                                    }
                                }
                            }
                            // ToArray above copied the path, so clearing the shared list leaves
                            // the flying effect's nodes intact and the next shot starts from an
                            // empty list.
                            nodes.Clear();
                        }
                        // Enemies within 2.5 of the centre trigger an explosion; the count <= 3
                        // check keeps the m_lstJianId index within its four entries.
                        List<Role> mRolle = SceneManager.RoleMan.GetNearestEnmitys(m_cSourceRole, m_vecHitPos, 2.5f);
                        if (mRolle.Count != 0 && IsExplode == false && count <= 3)
                        {
                            IsExplode = true;
                            int temp2 = EffectManager.GetInstance().AddEffectFixure(679, m_vecHitPos, Quaternion.identity);

                            SkillAutoOpenCheck skillHit = ActorManager.GetInstance().GetObject(temp2).AddComponent<SkillAutoOpenCheck>();
                            skillHit.Init(GameTime.time, 0.1f, m_cSourceRole, m_fFZHitValue, m_iFZHitId);

                            EffectManager.GetInstance().Delete(m_lstJianId[count]);
                            count++;
                            m_bRest = false;
                        }

                        // Once m_fFZTime has passed since the window start and m_bRest is false,
                        // the window restarts and IsExplode clears. If no explosion follows,
                        // m_bRest stays true, and the next enemy near the centre explodes at once.
                        // With m_fFZTime of 1, an explosion at 0.2 s is followed by a rearm at 1
                        // s, which allows the next one from about 1 s.
                        if (GameTime.time - m_fSCCreateTime > m_fFZTime && m_bRest == false)
                        {
                            m_bRest = true;
                            m_fSCCreateTime = GameTime.time;
                            IsExplode = false;
                        }
                    }

                    // Ends the middle phase when m_fCTime has passed since it began or when all
                    // four effects have been used.
                    if (GameTime.time - CTime > m_fCTime || count >= 4)
                    {
                        m_sUpdateStatus++;
                    }
                }
                break;
            case SKILL_STATUS_SHOOT_END:
                {
                    EffectManager.GetInstance().Delete(m_iFazhenId);
                    // Entries below count were already deleted by explosions, so only the
                    // remaining ones are removed here.
                    for (int i = count; i < m_lstJianId.Count; i++)
                    {
                        EffectManager.GetInstance().Delete(m_lstJianId[i]);
                    }
                    EffectManager.GetInstance().AddEffectFixure(681, m_vecHitPos, Quaternion.identity);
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

    /// <summary>
    /// Collision callback for each flying effect. It deletes the effect by the id it reports, then
    /// spawns effect 683 at the first contact point with a 0.1 s hit check using the FJ hit values.
    /// </summary>
    private void EffCollisionEnter(int id, GameObject go, ContactPoint[] contactPoints)
    {
        EffectManager.GetInstance().Delete(id);
        int temp = EffectManager.GetInstance().AddEffectFixure(683, contactPoints[0].point, Quaternion.identity);
        SkillAutoOpenCheck skillHit = ActorManager.GetInstance().GetObject(temp).AddComponent<SkillAutoOpenCheck>();
        skillHit.Init(GameTime.time, 0.1f, m_cSourceRole, m_fFJHitValue, m_iFJHitId);
    }
}
