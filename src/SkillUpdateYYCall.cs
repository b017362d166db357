/*
 * Runs a timed summon sequence for its source role. The role sinks out of sight, three monsters
 * appear at configured points, and once GetNearestParty reports nobody near the starting spot, the
 * role comes back and loses half its max HP. Config fields are filled by Read or TextRead and
 * copied by Clone. Init resets the per-cast flags, and each frame Update advances m_sUpdateStatus
 * through the SKILL_STATUS_* steps. The status and the timer m_fCreateTime are shared with
 * CSkillBase.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityUtility;

/// <summary>
/// Each cast is a clone, so the config fields are shared by copy while the flags below are reset
/// per cast.
/// </summary>
public class SkillUpdateYYCall : CSkillBase
{
    private const short SKILL_VALUE_COUNT = 1;
    private const short SKILL_STATUS_NONE = 0;
    private const short SKILL_STATUS_BEGIN = 1;
    private const short SKILL_STATUS_SHOOT_BEGIN = 2;
    private const short SKILL_STATUS_SHOOT_MIDDLE = 3;
    private const short SKILL_STATUS_SHOOT_MIDDLE_END = 4;
    private const short SKILL_STATUS_BOSS_APPEAR = 5;
    private const short SKILL_STATUS_SHOOT_END = 6;
    private const short SKILL_STATUS_END = 7;

    private int                                                                         m_iAnimation;
    private int                                                                         m_iEffectId;
    private float                                                                       m_fBreakTime;
    private int                                                                         m_iMonsterId;
    private Vector3                                                                     m_vecMPos;
    private int                                                                         m_iMonsterIdi;
    private Vector3                                                                     m_vecMIPos;
    private int                                                                         m_iMonsterIdii;
    private Vector3                                                                     m_vecMIIPos;
    private int                                                                         m_iMonsterAppearEff;
    private float                                                                       m_fRadius;
    private Vector3                                                                     m_vecBossPos;

    /// <summary>
    /// Per-cast state, set again by Init rather than copied by the copy constructor. It includes
    /// the one-shot spawn flag, the recorded start position and the one-shot reappear flag.
    /// </summary>
    private bool                                                                        m_IsBreak;
    private List<Vector3>                                                               m_lisPos                = new List<Vector3>();
    private Vector3                                                                     m_vecPos;
    private bool                                                                        m_IsAppear;

    /// <summary>
    /// Builds the prototype that Read or TextRead fills. It sets only the base targeting, range and
    /// animator-stop settings.
    /// </summary>
    public SkillUpdateYYCall()
    {
        m_sTargetType = (short)SKILL_TARGET.TARGET_VALUE_NO;
        m_sRangeType = (short)SKILL_RANGE.RANGE_VALUE_CIRCLE;
        m_sStopAnimateState = (short)SKILL_STOP_ANIMATOR.STOP_ANIMATOR_ALL;
    }

    /// <summary>
    /// Copies only the configuration fields, so a clone starts with default per-cast state until
    /// Init runs.
    /// </summary>
    public SkillUpdateYYCall(SkillUpdateYYCall suc)
        : base(suc)
    {
        m_iAnimation = suc.m_iAnimation;
        m_iEffectId = suc.m_iEffectId;
        m_fBreakTime = suc.m_fBreakTime;
        m_iMonsterId = suc.m_iMonsterId;
        m_vecMPos = suc.m_vecMPos;
        m_iMonsterIdi = suc.m_iMonsterIdi;
        m_vecMIPos = suc.m_vecMIPos;
        m_iMonsterIdii = suc.m_iMonsterIdii;
        m_vecMIIPos = suc.m_vecMIIPos;
        m_iMonsterAppearEff = suc.m_iMonsterAppearEff;
        m_fRadius = suc.m_fRadius;
        m_vecBossPos = suc.m_vecBossPos;
    }

    /// <summary>
    /// Lists every resource the skill may load: the base list, both effects and the three monster
    /// ids. Any lookup that returns null is skipped, so the result may be empty but is never null.
    /// </summary>
    public override KeyValuePair<string, Type>[] GetRes()
    {
        List<KeyValuePair<string, Type>> tmpList = new List<KeyValuePair<string, Type>>();

        if (base.GetRes() != null)
            tmpList.AddRange(base.GetRes());

        KeyValuePair<string, Type>[] _res = UtilityRoleResource.GetEffectResPath(m_iEffectId);
        if (_res != null)
            tmpList.AddRange(_res);
        KeyValuePair<string, Type>[] _res1 = UtilityRoleResource.GetEffectResPath(m_iMonsterAppearEff);
        if (_res1 != null)
            tmpList.AddRange(_res1);
        KeyValuePair<string, Type>[] _res2 = UtilityRoleResource.GetMonsterRes(m_iMonsterId);
        if (_res2 != null)
            tmpList.AddRange(_res2);
        KeyValuePair<string, Type>[] _res3 = UtilityRoleResource.GetMonsterRes(m_iMonsterIdi);
        if (_res3 != null)
            tmpList.AddRange(_res3);
        KeyValuePair<string, Type>[] _res4 = UtilityRoleResource.GetMonsterRes(m_iMonsterIdii);
        if (_res4 != null)
            tmpList.AddRange(_res4);
        return tmpList.ToArray();
    }

    public override CSkillBase Clone()
    {
        SkillUpdateYYCall suc = new SkillUpdateYYCall(this);

        return suc;
    }

    /// <summary>
    /// The flags are cleared before base.Init. Without this, a reused instance would skip the spawn
    /// and the reappearance.
    /// </summary>
    public override void Init(Role sourceRole, Role targetRole, Vector3 targetPos)
    {
        m_IsBreak = false;
        m_IsAppear = false;
        m_lisPos.Clear();
        base.Init(sourceRole, targetRole, targetPos);
    }

    /// <summary>
    /// The field order must match Read exactly, because the stream holds no field tags.
    /// </summary>
    public override void Write(CSerializer cs)
    {
        base.Write(cs);

        cs.Write(m_iAnimation);
        cs.Write(m_iEffectId);
        cs.Write(m_fBreakTime);
        cs.Write(m_iMonsterId);
        cs.Write(m_vecMPos);
        cs.Write(m_iMonsterIdi);
        cs.Write(m_vecMIPos);
        cs.Write(m_iMonsterIdii);
        cs.Write(m_vecMIIPos);
        cs.Write(m_iMonsterAppearEff);
        cs.Write(m_fRadius);
        cs.Write(m_vecBossPos);
    }
    /// <summary>
    /// Reads fields in the same order Write emitted them, right after the base class's fields.
    /// </summary>
    public override void Read(CSerializer cs)
    {
        base.Read(cs);

        m_iAnimation = cs.ReadInt32();
        m_iEffectId = cs.ReadInt32();
        m_fBreakTime = cs.ReadFloat();
        m_iMonsterId = cs.ReadInt32();
        m_vecMPos = cs.ReadVector3();
        m_iMonsterIdi = cs.ReadInt32();
        m_vecMIPos = cs.ReadVector3();
        m_iMonsterIdii = cs.ReadInt32();
        m_vecMIIPos = cs.ReadVector3();
        m_iMonsterAppearEff = cs.ReadInt32();
        m_fRadius = cs.ReadFloat();
        m_vecBossPos = cs.ReadVector3();
    }
    /// <summary>
    /// After the base entries, this consumes 20 consecutive strings: four scalars, then three
    /// id-plus-xyz groups, then the appear effect, the radius and the boss xyz. The shared index is
    /// left past them. A malformed entry makes Convert throw, and index then stays wherever it
    /// stopped.
    /// </summary>
    public override void TextRead(List<string> infoList, ref int index)
    {
        base.TextRead(infoList, ref index);

        m_iAnimation = Convert.ToInt32(infoList[index++]);
        m_iEffectId = Convert.ToInt32(infoList[index++]);
        m_fBreakTime = Convert.ToSingle(infoList[index++]);
        m_iMonsterId = Convert.ToInt32(infoList[index++]);
        float _vecmPosX = Convert.ToSingle(infoList[index++]);
        float _vecmPosY = Convert.ToSingle(infoList[index++]);
        float _vecmPosZ = Convert.ToSingle(infoList[index++]);
        m_vecMPos = new Vector3(_vecmPosX, _vecmPosY, _vecmPosZ);
        m_iMonsterIdi = Convert.ToInt32(infoList[index++]);
        float _vecmIPosX = Convert.ToSingle(infoList[index++]);
        float _vecmIPosY = Convert.ToSingle(infoList[index++]);
        float _vecmIPosZ = Convert.ToSingle(infoList[index++]);
        m_vecMIPos = new Vector3(_vecmIPosX, _vecmIPosY, _vecmIPosZ);
        m_iMonsterIdii = Convert.ToInt32(infoList[index++]);
        float _vecmIIPosX = Convert.ToSingle(infoList[index++]);
        float _vecmIIPosY = Convert.ToSingle(infoList[index++]);
        float _vecmIIPosZ = Convert.ToSingle(infoList[index++]);
        m_vecMIIPos = new Vector3(_vecmIIPosX, _vecmIIPosY, _vecmIIPosZ);
        m_iMonsterAppearEff = Convert.ToInt32(infoList[index++]);
        m_fRadius = Convert.ToSingle(infoList[index++]);
        float _vecBossPosX = Convert.ToSingle(infoList[index++]);
        float _vecBossPosY = Convert.ToSingle(infoList[index++]);
        float _vecBossPosZ = Convert.ToSingle(infoList[index++]);
        m_vecBossPos = new Vector3(_vecBossPosX, _vecBossPosY, _vecBossPosZ);
    }
    /// <summary>
    /// Returns false to end the skill, either when base.Update declines or when the status reaches
    /// SKILL_STATUS_END. A status with no case just returns true.
    /// </summary>
    public override bool Update()
    {
        if(!base.Update())
        {
            return false;
        }
        
        switch (m_sUpdateStatus)
        {
            case SKILL_STATUS_BEGIN:
                // The position is captured once and reused as the anchor for every later step,
                // even though the role is moved in between.
                m_vecPos = m_cSourceRole.GetPos();
                m_sUpdateStatus ++;
                break;
            case SKILL_STATUS_SHOOT_BEGIN:
                SingletonMono<EffectManager>.GetInstance().AddEffectFixure(m_iEffectId, m_cSourceRole.GetPos(), m_cSourceRole.GetTrans().rotation);
                // The appear effects use each monster point's x and z but the role's recorded y,
                // so they sit at the caster's ground height.
                SingletonMono<EffectManager>.GetInstance().AddEffectFixure(m_iMonsterAppearEff, new Vector3(m_vecMPos.x, m_vecPos.y, m_vecMPos.z), Quaternion.identity);
                SingletonMono<EffectManager>.GetInstance().AddEffectFixure(m_iMonsterAppearEff, new Vector3(m_vecMIPos.x, m_vecPos.y, m_vecMIPos.z), Quaternion.identity);
                SingletonMono<EffectManager>.GetInstance().AddEffectFixure(m_iMonsterAppearEff, new Vector3(m_vecMIIPos.x, m_vecPos.y, m_vecMIIPos.z), Quaternion.identity);
                // Starts the timer that the spawn delay and the 3-second limit of the next step
                // measure against.
                m_fCreateTime = GameTime.time;
                m_sUpdateStatus ++;
                break;
            case SKILL_STATUS_SHOOT_MIDDLE:
                // The spawn is only checked while this status lasts, and the status ends 3 seconds
                // after the timer started. So with m_fBreakTime = 1.5 the monsters spawn on the
                // first frame past 1.5 s, and with m_fBreakTime of 3 or more they never spawn.
                if (GameTime.time - m_fCreateTime > m_fBreakTime && !m_IsBreak)
                {
                    m_IsBreak = true;
                    // The caster is moved 5 units below its recorded position, for example from y
                    // = 0 to y = -5. It stays there until it reappears.
                    m_cSourceRole.GetTrans().position = new Vector3(m_vecPos.x, m_vecPos.y - 5, m_vecPos.z);
                    // Each of the three monsters is spawned through the script manager at its
                    // configured position, with the caster's rotation and spawn area, and the
                    // caster is passed as the last argument.
                    SDM_SpawnMonster.SD_SpawnMonster sd = SDM_SpawnMonster.CreateSpawnData(m_iMonsterId, m_vecMPos, m_cSourceRole.GetTrans().rotation, GameObjSpawn.SpawnType.MONSTER, ORG_TYPE.OT_MONSTER, m_cSourceRole.SpawnInfo.areaName, m_cSourceRole);
                    GameData.Instance.ScrMan.Exec((int)SD_MODULE_TYPE.SDMT_SPAWN_MONSTER, sd);
                    SDM_SpawnMonster.SD_SpawnMonster sdi = SDM_SpawnMonster.CreateSpawnData(m_iMonsterIdi, m_vecMIPos, m_cSourceRole.GetTrans().rotation, GameObjSpawn.SpawnType.MONSTER, ORG_TYPE.OT_MONSTER, m_cSourceRole.SpawnInfo.areaName, m_cSourceRole);
                    GameData.Instance.ScrMan.Exec((int)SD_MODULE_TYPE.SDMT_SPAWN_MONSTER, sdi);
                    SDM_SpawnMonster.SD_SpawnMonster sdii = SDM_SpawnMonster.CreateSpawnData(m_iMonsterIdii, m_vecMIIPos, m_cSourceRole.GetTrans().rotation, GameObjSpawn.SpawnType.MONSTER, ORG_TYPE.OT_MONSTER, m_cSourceRole.SpawnInfo.areaName, m_cSourceRole);
                    GameData.Instance.ScrMan.Exec((int)SD_MODULE_TYPE.SDMT_SPAWN_MONSTER, sdii);
                }
                if (GameTime.time - m_fCreateTime > 3)
                {
                    m_sUpdateStatus++;
                }
                break;
            case SKILL_STATUS_SHOOT_MIDDLE_END:
                // The caster is pinned below ground on every frame of this step, not just once.
                m_cSourceRole.GetTrans().position = new Vector3(m_vecPos.x, m_vecPos.y - 5, m_vecPos.z);
                // The step waits with no time limit until GetNearestParty returns nothing for the
                // recorded start position with 30 as its range argument. Only then does it advance
                // and restart the timer.
                List<Role> receiveList = SceneManager.RoleMan.GetNearestParty(m_cSourceRole, m_vecPos, 30);
                if (receiveList.Count == 0)
                {
                    m_sUpdateStatus++;
                    m_fCreateTime = GameTime.time;
                }
                break;
            case SKILL_STATUS_BOSS_APPEAR:
                // Reappearance happens on the first frame more than 2 seconds after the wait
                // ended.
                if (GameTime.time - m_fCreateTime > 2 && !m_IsAppear)
                {
                    m_IsAppear = true; 
                    m_cSourceRole.GetTrans().position = m_vecPos;
                    ModAttribute ma = m_cSourceRole.GetModule(MODULE_TYPE.MT_ATTRIBUTE) as ModAttribute;
                    float value = ma.GetAttributeValue(ATTRIBUTE_TYPE.ATT_MAXHP);
                    // The caster takes damage equal to half its max HP. For example, a max HP of
                    // 8000 gives hurt = -4000, passed as a change to ATT_HP.
                    float hurt = -1 * value * 0.5f;
                    ma.UpdateAttributeNum(ATTRIBUTE_TYPE.ATT_HP, hurt, true);
                    m_sUpdateStatus++;
                }
                break;

                     
            // This step and SKILL_STATUS_END each take one more frame before Update returns false.
            case SKILL_STATUS_SHOOT_END:
                m_sUpdateStatus ++;
                break;
            case SKILL_STATUS_END:
                return false;
        }

        return true;
    }

    public override void Destory()
    {
        base.Destory();
    }


}
