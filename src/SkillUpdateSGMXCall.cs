/*
 * Runs a summon skill as a per-frame state machine. It switches a fight camera area to a
 * configured feature, binds an effect to the caster, moves the caster to a fixed spot and plans
 * one spawn position per monster on a ring around it. After 3.5 seconds it plays the main effect
 * once, loops a swallow animation and shakes the camera; after 4.6 seconds it places marker
 * effects on every planned position and spawns the first monster. The remaining monsters appear
 * one per interval, each replacing its marker, and then the skill waits for the ice circle
 * animation to end and restores the camera's initial feature.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityUtility;
using NS_RoleBaseFun;

/* * 召唤技能
 * */
public class SkillUpdateSGMXCall : CSkillBase
{
    private const short SKILL_VALUE_COUNT = 1;

    /// <summary>
    /// The statuses run in order, except that BEGIN_END jumps two steps past SHOOT_BEGIN when only
    /// one monster is configured.
    /// </summary>
    private const short SKILL_STATUS_NONE = 0;

    private const short SKILL_STATUS_BEGIN = 1;

    private const short SKILL_STATUS_BEGIN_END = 2;

    private const short SKILL_STATUS_SHOOT_BEGIN = 3;

    private const short SKILL_STATUS_SHOOT_MIDDLE = 4;

    private const short SKILL_STATUS_SHOOT_END = 5;

    private const short SKILL_STATUS_END = 6;

    //动作
    private int   m_iAnimation;

    //特效
    private int m_iEffectId;

    //召唤间隔时间
    private float m_fSpawnMonsterBreakTime;

    //召唤的怪物id
    private int m_iMonsterId;

    //怪物出现特效
    private int m_iMonsterAppearEff;

    //怪物出现半径
    private float m_fRadius;

    //怪物出现个数
    private int m_iCount;

    //镜头区域id
    private int m_iAreaId;

    //镜头特性id
    private int m_iFaetureId;

    //初始id
    private int m_iInitalId;

    /// <summary>
    /// Spawn positions planned in BEGIN, one per monster, sharing their index with m_lstEffId.
    /// </summary>
    private List<Vector3> m_lisPos = new List<Vector3>();

    /// <summary>
    /// Ids returned by AddEffectFixure for each position's marker effect, kept so each marker can
    /// be deleted when its monster spawns.
    /// </summary>
    private List<int> m_lstEffId = new List<int>();

    /// <summary>
    /// Index of the last position spawned; SHOOT_BEGIN spawns at num + 1 and then increments.
    /// </summary>
    private int num = 0;

    /// <summary>
    /// Guards the 3.5-second effect, animation and camera shake so they happen only once per cast.
    /// </summary>
    private bool m_IsEff = false;

    private GameObject Go;

    private CameraPathMovement cpm;

    /// <summary>
    /// Camera area found in BEGIN and kept so that SHOOT_END can switch it back to m_iInitalId.
    /// </summary>
    private FightCameraArea fca;

    /// <summary>
    /// Default setup targets terrain or ground, with a quad range.
    /// </summary>
    public SkillUpdateSGMXCall()
    {
        m_sTargetType = TARGET_TYPE.TYPE_TERRAIN | TARGET_TYPE.TYPE_GROUND;
        m_sRangeType = RANGE_TYPE.TYPE_QUAD;
        m_sStopAnimateState = STOP_ANIMATE_STATE.STOP_ANIMATE_U_B;
    }

    /// <summary>
    /// Copies configuration only; Init resets the per-cast positions, marker ids, index and effect
    /// flag.
    /// </summary>
    public SkillUpdateSGMXCall(SkillUpdateSGMXCall suc)
        : base(suc)
    {
        m_iAnimation = suc.m_iAnimation;

        m_iEffectId = suc.m_iEffectId;

        m_fSpawnMonsterBreakTime = suc.m_fSpawnMonsterBreakTime;

        m_iMonsterId = suc.m_iMonsterId;

        m_iMonsterAppearEff = suc.m_iMonsterAppearEff;

        m_fRadius = suc.m_fRadius;

        m_iCount = suc.m_iCount;

        m_iAreaId = suc.m_iAreaId;

        m_iFaetureId = suc.m_iFaetureId;

        m_iInitalId = suc.m_iInitalId;
    }

    /// <summary>
    /// Gathers the base resources, the configured and fixed effects and the summoned monster's own
    /// resources so they can be loaded ahead of the skill; any lookup that returns null is skipped.
    /// </summary>
    public override KeyValuePair<string, Type>[] GetRes()
    {
        List<KeyValuePair<string, Type>> lkp = new List<KeyValuePair<string, Type>>();

        if (base.GetRes() != null)
        {
            lkp.AddRange(base.GetRes());
        }


        KeyValuePair<string, Type>[] res1 = UtilityRoleResource.GetEffectResPath(m_iEffectId);
        if (res1 != null)
        {
            lkp.AddRange(res1);
        }

        // Effects used by Update are preloaded here: 544 marks a ring position, 147 is bound
        // to the caster, the configured appear effect plays when a monster appears.
        KeyValuePair<string, Type>[] res2 = UtilityRoleResource.GetEffectResPath(544);
        if (res2 != null)
        {
            lkp.AddRange(res2);
        }

        KeyValuePair<string, Type>[] res3 = UtilityRoleResource.GetEffectResPath(147);
        if (res3 != null)
        {
            lkp.AddRange(res3);
        }

        KeyValuePair<string, Type>[] res4 = UtilityRoleResource.GetEffectResPath(m_iMonsterAppearEff);
        if (res4 != null)
        {
            lkp.AddRange(res4);
        }

        // Resources for the monster that Update spawns once per ring position.
        KeyValuePair<string, Type>[] res5 = UtilityRoleResource.GetMonsterRes(m_iMonsterId);
        if (res5 != null)
        {
            lkp.AddRange(res5);
        }
        KeyValuePair<string, Type>[] res6 = UtilityRoleResource.GetEffectResPath(594);
        if (res6 != null)
        {
            lkp.AddRange(res6);
        }

    
        return lkp.ToArray();
    }

    public override CSkillBase Clone()
    {
        SkillUpdateSGMXCall suc = (new SkillUpdateSGMXCall(this));

        return suc;
    }

    /// <summary>
    /// Clears the planned positions, marker ids, spawn index and effect flag so that a reused
    /// instance starts a fresh cast.
    /// </summary>
    public override void Init(Role sourceRole, Role targetRole, Vector3 targetPos)
    {
        base.Init(sourceRole, targetRole, targetPos);
        m_lisPos.Clear();
        num = 0;
        m_IsEff = false;
        m_lstEffId.Clear();
    }

    /// <summary>
    /// Write, Read and TextRead keep the same ten fields in the same order after the base data;
    /// changing one without the others misaligns every field that follows.
    /// </summary>
    public override void Write(CSerializer cs)
    {
        base.Write(cs);
        cs.Write(m_iAnimation);
        cs.Write(m_iEffectId);
        cs.Write(m_fSpawnMonsterBreakTime);
        cs.Write(m_iMonsterId);
        cs.Write(m_iMonsterAppearEff);
        cs.Write(m_fRadius);
        cs.Write(m_iCount);
        cs.Write(m_iAreaId);
        cs.Write(m_iFaetureId);
        cs.Write(m_iInitalId);
    }

    public override void Read(CSerializer cs)
    {
        base.Read(cs);
        m_iAnimation = cs.ReadInt32();
        m_iEffectId = cs.ReadInt32();
        m_fSpawnMonsterBreakTime = cs.ReadFloat();
        m_iMonsterId = cs.ReadInt32();
        m_iMonsterAppearEff = cs.ReadInt32();
        m_fRadius = cs.ReadFloat();
        m_iCount = cs.ReadInt32();
        m_iAreaId = cs.ReadInt32();
        m_iFaetureId = cs.ReadInt32();
        m_iInitalId = cs.ReadInt32();
    }

    /// <summary>
    /// Consumes exactly ten tokens after the base, advancing index by one per field.
    /// </summary>
    public override void TextRead(List<string> infoList, ref int index)
    {
        base.TextRead(infoList, ref index);
        m_iAnimation = Convert.ToInt32(infoList[index++]);

        m_iEffectId = Convert.ToInt32(infoList[index++]);

        m_fSpawnMonsterBreakTime = Convert.ToSingle(infoList[index++]);

        m_iMonsterId = Convert.ToInt32(infoList[index++]);

        m_iMonsterAppearEff = Convert.ToInt32(infoList[index++]);

        m_fRadius = Convert.ToSingle(infoList[index++]);

        m_iCount = Convert.ToInt32(infoList[index++]);

        m_iAreaId = Convert.ToInt32(infoList[index++]);

        m_iFaetureId = Convert.ToInt32(infoList[index++]);

        m_iInitalId = Convert.ToInt32(infoList[index++]);
    }

    /// <summary>
    /// Returns false to end the skill when the base update fails or at SKILL_STATUS_END; statuses
    /// with no case do nothing and keep it running.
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
                    //镜头聚焦
                   
                    fca=BroadcastManager.Instance.GetArea(m_iAreaId);
                    // When no area exists for m_iAreaId, the camera change is skipped with a log
                    // message, and SHOOT_END will skip the restore as well.
                    if(fca!=null)
                    {
                        fca.ApplyFeature(m_iFaetureId, null);
                    }
                    else
                    {
                        Debug.Log("*****can't find  Camera");
                    }
              

                    // The effect is attached to the object found at the MobMesh/Bip001 bone path,
                    // so it moves with that bone.
                    GameObject obj = GetMeshObjByBone(m_cSourceRole, "MobMesh/Bip001").gameObject;

                    SingletonMono<EffectManager>.GetInstance().AddEffectBind(147, obj);

                    

                    // The caster is placed here before the ring is computed, so every spawn
                    // position is measured from this fixed world position rather than from where
                    // the caster stood.
                    m_cSourceRole.GetTrans().position = new Vector3(157,2.75f, -1.36f);
                    

                    // Angles step by 90 degrees from 45, so with four monsters the positions sit
                    // at 45, 135, 225 and 315; the same value is passed as both angle bounds.
                    for (int i = 0; i < m_iCount; i++)
                    {
                        m_lisPos.Add(NS_RoleBaseFun.RoleBaseFun.GetRandomPosOnAngleRadius(m_cSourceRole.GetPos(), m_fRadius, m_cSourceRole, 45 + 90 * i, 45 + 90 * i));
                    }

                    modAnim.PlayAnimation((ACTION_INDEX)m_iAnimation);

                    // Starts the 3.5- and 4.6-second timers checked in BEGIN_END.
                    m_fCreateTime = GameTime.time;
                    m_sUpdateStatus++;
                }
                break;

            case SKILL_STATUS_BEGIN_END:
                {
                    // Runs once after 3.5 seconds because of m_IsEff, while the block below keeps
                    // waiting on the same timer.
                    if (GameTime.time - m_fCreateTime > 3.5f && m_IsEff == false)
                    {
                        m_IsEff = true;
                        SingletonMono<EffectManager>.GetInstance().AddEffectFixure(m_iEffectId, m_cSourceRole.GetPos(), m_cSourceRole.GetTrans().rotation);

                        modAnim.PlayAnimation(ACTION_INDEX.AN_SKILL_SWALLOW, WrapMode.Loop);

                        Player.Instance.m_cModCamera.ShakeCameraPosition(new Vector3(0.8f, 0.8f, 0.8f), 0.5f);
                    }
                    

                    // Fires on the first frame past 4.6 seconds; the status advance below keeps it
                    // from running again.
                    if (GameTime.time - m_fCreateTime > 4.6f)
                    {
                        // Markers go on all positions at once, and each one is deleted later as
                        // its monster appears.
                        for (int i = 0; i < m_iCount; i++)
                        {
                            m_lstEffId.Add(SingletonMono<EffectManager>.GetInstance().AddEffectFixure(544, m_lisPos[i], m_cSourceRole.GetTrans().rotation));
                        }
                          
                        // Spawns at the first ring point's x and z but one unit above the caster's
                        // height, owned by the caster and using its spawn area name.
                        SDM_SpawnMonster.SD_SpawnMonster spawnMonster = SDM_SpawnMonster.CreateSpawnData(
                            m_iMonsterId,
                            new Vector3(m_lisPos[num].x, m_cSourceRole.GetPos().y + 1, m_lisPos[num].z),
                            m_cSourceRole.GetTrans().rotation,
                            GameObjSpawn.SpawnType.MONSTER,
                            ORG_TYPE.OT_MONSTER,
                            m_cSourceRole.SpawnInfo.areaName,
                            m_cSourceRole);

                        GameData.Instance.ScrMan.Exec((int)SD_MODULE_TYPE.SDMT_SPAWN_MONSTER, spawnMonster);
                        SingletonMono<EffectManager>.GetInstance().AddEffectFixure(m_iMonsterAppearEff, m_lisPos[num], m_cSourceRole.GetTrans().rotation);
                        SingletonMono<EffectManager>.GetInstance().Delete(m_lstEffId[num]);
                        // Resets the timer so the next spawn waits m_fSpawnMonsterBreakTime from
                        // this one.
                        m_fCreateTime = GameTime.time;
                        m_sUpdateStatus++;
                        // With a single monster nothing is left for SHOOT_BEGIN, so the ice circle
                        // animation starts now and the status moves two steps to SHOOT_MIDDLE.
                        if (m_iCount == 1)
                        {
                            modAnim.PlayAnimation(ACTION_INDEX.AN_SKILL_ICE_CIRCLE);
                            m_sUpdateStatus++;
                        }
                    }

                }
                break;

            case SKILL_STATUS_SHOOT_BEGIN:
                {
                    // For four monsters, spawns go to positions 1, 2 and 3 as num rises to 3,
                    // which equals m_iCount - 1 and moves the skill on to SHOOT_MIDDLE.
                    if (GameTime.time - m_fCreateTime > m_fSpawnMonsterBreakTime)
                    {
                        m_fCreateTime = GameTime.time;

                        SDM_SpawnMonster.SD_SpawnMonster spawnMonster;

                        spawnMonster = SDM_SpawnMonster.CreateSpawnData(
                            m_iMonsterId,
                            new Vector3(m_lisPos[num+1].x, m_cSourceRole.GetPos().y+1, m_lisPos[num + 1].z),
                            m_cSourceRole.GetTrans().rotation,
                            GameObjSpawn.SpawnType.MONSTER,
                            ORG_TYPE.OT_MONSTER,
                            m_cSourceRole.SpawnInfo.areaName,
                            m_cSourceRole);

                        GameData.Instance.ScrMan.Exec((int)SD_MODULE_TYPE.SDMT_SPAWN_MONSTER, spawnMonster);
                        SingletonMono<EffectManager>.GetInstance().AddEffectFixure(m_iMonsterAppearEff, m_lisPos[num + 1], m_cSourceRole.GetTrans().rotation);
                        // Removes this position's marker now that its monster has appeared.
                        SingletonMono<EffectManager>.GetInstance().Delete(m_lstEffId[num + 1]);

                        num++;

                        if (num == m_iCount-1)
                        {
                            modAnim.PlayAnimation(ACTION_INDEX.AN_SKILL_ICE_CIRCLE);
                            m_sUpdateStatus++;
                        }

                    }
                }
                break;

            case SKILL_STATUS_SHOOT_MIDDLE:
                {
                    // Waits until the ice circle animation, started at the last spawn, has
                    // finished.
                    if (!modAnim.IsPlaying(ACTION_INDEX.AN_SKILL_ICE_CIRCLE))
                    {
                        m_sUpdateStatus++;
                    }

                }
                break;


            case SKILL_STATUS_SHOOT_END:
                {
                    // Restores the area's initial feature, using the area stored in BEGIN.
                    if (fca != null)
                    {
                        fca.ApplyFeature(m_iInitalId, null);
                    }
                    else
                    { Debug.LogWarning("** FightCameraArea  is  Null**"); }
                    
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
