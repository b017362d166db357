/*
 * A linking skill: it plays a burst effect at the caster and keeps up to m_iCount of the enemies
 * returned within m_fRadius. When the cast animation ends, it creates one link effect between each
 * pair of neighbors in that target list and pins each link to a target's bone. It then gives every
 * target the buff m_iBuffId. For 15 seconds it deletes a link whenever a target at either end of
 * it is dead. All remaining links are deleted when the skill ends or is destroyed.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using UnityUtility;

public class SkillUpdateHLXLBS : SkillPlayer
{
    const short SKILL_VALUE_COUNT   = 1;

    const short SKILL_STATUS_NONE   = 0;
    const short SKILL_STATUS_BEGIN  = 1;
    const short SKILL_STATUS_SHOOT_BEGIN = 2;
    const short SKILL_STATUS_SHOOT_MIDDLE = 3;
    const short SKILL_STATUS_SHOOT_MIDDLE_END = 4;
    const short SKILL_STATUS_SHOOT_END = 5;
    const short SKILL_STATUS_END    = 6;

    int m_iAnimation;
    /// <summary>
    /// Read, written and copied with the configuration; the effects Update spawns and GetRes
    /// preloads are the fixed ids 279 and 779.
    /// </summary>
    int m_iReadyEffectId;
    int m_iEffectId;

    /// <summary>
    /// Maximum number of targets to chain.
    /// </summary>
    int m_iCount;
    float m_fRadius;

    int m_iBuffId;

    int m_iNowEffectId;

    bool m_IsBreak;

    PlayRoleAnimationOnce play;

    /// <summary>
    /// All enemies found in range, in the order the role manager returns them.
    /// </summary>
    List<Role> lstMonsters = new List<Role>();
    /// <summary>
    /// The chained targets, a prefix of lstMonsters; target i and target i+1 are the ends of link
    /// i.
    /// </summary>
    List<Role> lstTragetMt = new List<Role>();

    /// <summary>
    /// These three lists are index-aligned by link: the bone object of target i+1, the link's
    /// effect instance id and the link's GameObject.
    /// </summary>
    List<GameObject> lstGo = new List<GameObject>();
    List<int> lstNowEffectId = new List<int>();
    List<GameObject> lstEffectGo = new List<GameObject>();

    /// <summary>
    /// Target type, range type and stop-animation state are fixed for this skill type.
    /// </summary>
    public SkillUpdateHLXLBS()
    {
        m_sTargetType = 4;

        m_sRangeType = 4;

        m_sStopAnimateState = 4;
    }

    /// <summary>
    /// Copies configuration only; the lists come from field initializers, so each clone gets its
    /// own empty lists.
    /// </summary>
    public SkillUpdateHLXLBS(SkillUpdateHLXLBS suxlb)
        : base(suxlb)
    {
        this.m_iAnimation = suxlb.m_iAnimation;
        this.m_iEffectId = suxlb.m_iEffectId;
        this.m_iReadyEffectId = suxlb.m_iReadyEffectId;

        m_iCount = suxlb.m_iCount;
        m_fRadius = suxlb.m_fRadius;

        m_iBuffId = suxlb.m_iBuffId;
    }

    /// <summary>
    /// Preloads the fixed effects 279 (links) and 779 (burst) that Update spawns, after the base
    /// resources.
    /// </summary>
    public override KeyValuePair<string, System.Type>[] GetRes()
    {
        List<KeyValuePair<string, System.Type>> result = new List<KeyValuePair<string, System.Type>>();

        if (base.GetRes() != null)
        {
            result.AddRange(base.GetRes());
        }

        KeyValuePair<string, System.Type>[] effectnyreadyid = UtilityRoleResource.GetEffectResPath(279);

        if (effectnyreadyid != null)
        {
            result.AddRange(effectnyreadyid);
        }

        KeyValuePair<string, System.Type>[] effectny = UtilityRoleResource.GetEffectResPath(779);

        if (effectny != null)
        {
            result.AddRange(effectny);
        }

        return result.ToArray();
    }

    public override CSkillBase Clone()
    {
        SkillUpdateHLXLBS CloneSkillHLXLBS = new SkillUpdateHLXLBS(this);

        return CloneSkillHLXLBS;
    }

    /// <summary>
    /// Clears every per-cast list so targets and links from an earlier cast do not carry over.
    /// </summary>
    public override void Init(Role sourceRole, Role targetRole, Vector3 targetPos)
    {
        base.Init(sourceRole, targetRole, targetPos);

        Player.Instance.weaponManager.OpenWeapon();


        lstMonsters.Clear();

        lstTragetMt.Clear();
        lstGo.Clear();
        lstNowEffectId.Clear();
        lstEffectGo.Clear();

        play = new PlayRoleAnimationOnce();
        play.SetActor(m_cSourceRole);
        play.AniINdex = m_iAnimation;
    }

    public override void Write(CSerializer cs)
    {
        base.Write(cs);
        cs.Write(m_iAnimation);
        cs.Write(m_iReadyEffectId);
        cs.Write(m_iEffectId);
        cs.Write(m_iCount);
        cs.Write(m_fRadius);
        cs.Write(m_iBuffId);
    }

    public override void Read(CSerializer cs)
    {
        base.Read(cs);

        m_iAnimation = cs.ReadInt32();
        m_iReadyEffectId = cs.ReadInt32();
        m_iEffectId = cs.ReadInt32();
        m_iCount = cs.ReadInt32();
        m_fRadius = cs.ReadFloat();
        m_iBuffId = cs.ReadInt32();
    }

    /// <summary>
    /// Reads six entries after the base ones, in the same order as Write and Read.
    /// </summary>
    public override void TextRead(List<string> infoList, ref int index)
    {
        base.TextRead(infoList, ref index);
        this.m_iAnimation = Convert.ToInt32(infoList[index++]);
        this.m_iReadyEffectId = Convert.ToInt32(infoList[index++]);
        this.m_iEffectId = Convert.ToInt32(infoList[index++]);
        this.m_iCount = Convert.ToInt32(infoList[index++]);
        this.m_fRadius = Convert.ToSingle(infoList[index++]);
        this.m_iBuffId = Convert.ToInt32(infoList[index++]);
    }

    public override bool Update()
    {
        if (!base.Update())
        {
            return false;
        }

        if (play.Update() == false)
        {
            m_bCanChangeState = true;
        }

        // Marks the caster out of control once the remaining animation time is at most backTime.
        if (play.GetLength() - play.GetCurrentTime() <= this.backTime)
        {
            this.IsOutControl = true;
        }

        switch (m_sUpdateStatus)
        {
            case SKILL_STATUS_BEGIN:
                EffectManager.GetInstance().AddEffectFixure(779, m_cSourceRole.GetPos(), m_cSourceRole.GetTrans().rotation);

                lstMonsters = SceneManager.RoleMan.GetNearestEnmitys(m_cSourceRole, m_cSourceRole.GetPos(), m_fRadius);

                // Keeps the first min(count, m_iCount) enemies; for example, m_iCount 3 with 5
                // found gives 3 targets, and with 2 found gives 2.
                if (lstMonsters.Count > m_iCount)
                {
                    for (int i = 0; i < m_iCount; i++)
                    {
                        lstTragetMt.Add(lstMonsters[i]);
                    }
                }
                else
                {
                    for (int i = 0; i < lstMonsters.Count; i++)
                    {
                        lstTragetMt.Add(lstMonsters[i]);
                    }
                }

                m_sUpdateStatus++;
                break;
            case SKILL_STATUS_SHOOT_BEGIN:
                // Links are created only after the cast animation has finished.
                if (play.Update() == false)
                {
                    if (lstMonsters.Count > m_iCount)
                    {
                        // N targets give N-1 links, and link i starts at target i and is bound to
                        // target i+1's bone; with 3 targets that is T0–T1 and T1–T2, while 0 or 1
                        // target gives none.
                        for (int i = 0; i < m_iCount - 1; i++)
                        {
                            lstGo.Add(GetMeshObjByBone(lstTragetMt[i + 1], "MobMesh/Bip001").gameObject);

                            lstNowEffectId.Add(EffectManager.GetInstance().AddEffectLink(279,
                                lstTragetMt[i].GetPos(), Quaternion.identity, lstGo[i]));

                            // Stores each link's GameObject so it can be reparented and checked
                            // for null later.
                            lstEffectGo.Add(ActorManager.GetInstance().GetObject(lstNowEffectId[i]));
                        }
                    }
                    else
                    {
                        for (int i = 0; i < lstMonsters.Count - 1; i++)
                        {
                            lstGo.Add(GetMeshObjByBone(lstTragetMt[i + 1], "MobMesh/Bip001").gameObject);

                            lstNowEffectId.Add(EffectManager.GetInstance().AddEffectLink(279,
                                lstTragetMt[i].GetPos(), Quaternion.identity, lstGo[i]));

                            lstEffectGo.Add(ActorManager.GetInstance().GetObject(lstNowEffectId[i]));
                        }
                    }

                    m_sUpdateStatus++;
                }

                break;
            case SKILL_STATUS_SHOOT_MIDDLE:

                // Reparents link i under target i's bone and snaps it there, so both ends of the
                // link now follow their targets.
                for (int i = 0; i < lstEffectGo.Count; i++)
                {
                    lstEffectGo[i].transform.parent = lstTragetMt[i].GetTrans().FindChild("MobMesh/Bip001");
                    lstEffectGo[i].transform.position = lstEffectGo[i].transform.parent.position;
                }

                // Every target gets the buff, including a lone target that has no link.
                foreach (Role rMt in lstTragetMt)
                {
                    ModBuffProperty buffsys = rMt.GetModule(MODULE_TYPE.MT_BUFF) as ModBuffProperty;

                    buffsys.AddBuff(m_iBuffId);
                }

                // Starts the 15-second linked phase.
                m_fCreateTime = GameTime.time;

                m_sUpdateStatus++;
                break;
            case SKILL_STATUS_SHOOT_MIDDLE_END:
                // Link i is removed when target i or i+1 is dead; this is written out separately
                // for 2 to 5 targets, so other counts remove nothing early.
                if (lstTragetMt.Count == 2)
                {
                    for (int i = 0; i < lstTragetMt.Count; i++)
                    {
                        // With two targets there is one link, and either death removes it.
                        if (lstTragetMt[i] != null && lstTragetMt[i].IsDead() && lstEffectGo[0] != null)
                        {
                            EffectManager.GetInstance().Delete(lstNowEffectId[0]);
                        }
                    }
                }

                if (lstTragetMt.Count == 3)
                {
                    for (int i = 0; i < lstTragetMt.Count; i++)
                    {
                        if (lstTragetMt[i] != null)
                        {
                            // Deleting a link is guarded by a null test on its GameObject; Unity's
                            // overloaded comparison also treats a destroyed object as null.
                            if (lstTragetMt[0].IsDead() && lstEffectGo[0] != null)
                            {
                                EffectManager.GetInstance().Delete(lstNowEffectId[0]);
                            }

                            // A middle target ends two links, so both are removed when it dies;
                            // for example, if T1 dies with 3 targets, links 0 and 1 both go.
                            if (lstTragetMt[1].IsDead())
                            {
                                if (lstEffectGo[0] != null)
                                {
                                    EffectManager.GetInstance().Delete(lstNowEffectId[0]);
                                }

                                if (lstEffectGo[1] != null)
                                {
                                    EffectManager.GetInstance().Delete(lstNowEffectId[1]);
                                }
                            }

                            if (lstTragetMt[2].IsDead() && lstEffectGo[1] != null)
                            {
                                EffectManager.GetInstance().Delete(lstNowEffectId[1]);
                            }
                        }
                    }
                }

                if (lstTragetMt.Count == 4)
                {
                    for (int i = 0; i < lstTragetMt.Count; i++)
                    {
                        if (lstTragetMt[i] != null)
                        {
                            if (lstTragetMt[0].IsDead() && lstEffectGo[0] != null)
                            {
                                EffectManager.GetInstance().Delete(lstNowEffectId[0]);
                            }

                            if (lstTragetMt[1].IsDead())
                            {
                                if (lstEffectGo[0] != null)
                                {
                                    EffectManager.GetInstance().Delete(lstNowEffectId[0]);
                                }

                                if (lstEffectGo[1] != null)
                                {
                                    EffectManager.GetInstance().Delete(lstNowEffectId[1]);
                                }
                            }

                            if (lstTragetMt[2].IsDead())
                            {
                                if (lstEffectGo[1] != null)
                                {
                                    EffectManager.GetInstance().Delete(lstNowEffectId[1]);
                                }

                                if (lstEffectGo[2] != null)
                                {
                                    EffectManager.GetInstance().Delete(lstNowEffectId[2]);
                                }
                            }

                            if (lstTragetMt[3].IsDead() && lstEffectGo[2] != null)
                            {
                                EffectManager.GetInstance().Delete(lstNowEffectId[2]);
                            }
                        }
                    }
                }

                if (lstTragetMt.Count == 5)
                {
                    for (int i = 0; i < lstTragetMt.Count; i++)
                    {
                        if (lstTragetMt[i] != null)
                        {
                            if (lstTragetMt[0].IsDead() && lstEffectGo[0] != null)
                            {
                                EffectManager.GetInstance().Delete(lstNowEffectId[0]);
                            }

                            if (lstTragetMt[1].IsDead())
                            {
                                if (lstEffectGo[0] != null)
                                {
                                    EffectManager.GetInstance().Delete(lstNowEffectId[0]);
                                }

                                if (lstEffectGo[1] != null)
                                {
                                    EffectManager.GetInstance().Delete(lstNowEffectId[1]);
                                }
                            }

                            if (lstTragetMt[2].IsDead())
                            {
                                if (lstEffectGo[1] != null)
                                {
                                    EffectManager.GetInstance().Delete(lstNowEffectId[1]);
                                }

                                if (lstEffectGo[2] != null)
                                {
                                    EffectManager.GetInstance().Delete(lstNowEffectId[2]);
                                }
                            }

                            if (lstTragetMt[3].IsDead())
                            {
                                if (lstEffectGo[2] != null)
                                {
                                    EffectManager.GetInstance().Delete(lstNowEffectId[2]);
                                }

                                if (lstEffectGo[3] != null)
                                {
                                    EffectManager.GetInstance().Delete(lstNowEffectId[3]);
                                }
                            }

                            if (lstTragetMt[4].IsDead() && lstEffectGo[3] != null)
                            {
                                EffectManager.GetInstance().Delete(lstNowEffectId[3]);
                            }
                        }
                    }
                }

                // Leaves the linked phase 15 seconds after SHOOT_MIDDLE, whether or not the
                // targets are still alive.
                if (GameTime.time - m_fCreateTime > 15.0f)
                {
                    m_sUpdateStatus++;
                }

                break;
            case SKILL_STATUS_SHOOT_END:

                m_sUpdateStatus++;

                break;
            case SKILL_STATUS_END:
                // Removes the remaining links, and clearing lstEffectGo afterwards makes a later
                // Destory find nothing to delete.
                DeleteLinkEffects();
                lstGo.Clear();
                lstEffectGo.Clear();

                return false;
        }

        return true;
    }

    /// <summary>
    /// Removes links before base teardown, so a skill destroyed before its END state does not leave
    /// links in the scene.
    /// </summary>
    public override void Destory()
    {
        DeleteLinkEffects();
        base.Destory();
    }

    private void DeleteLinkEffects()
    {
        // Bounded by both lists, so it stops at the shorter one; for example, after END empties
        // lstEffectGo, the loop runs zero times.
        for (int i = 0; i < lstNowEffectId.Count && i < lstEffectGo.Count; i++)
        {
            if (lstEffectGo[i] != null)
            {
                EffectManager.GetInstance().Delete(lstNowEffectId[i]);
            }
        }
    }
}
