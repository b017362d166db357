/*
 * Casts a meteor strike. The caster turns to its target and plays an animation, ground marks
 * appear at random points near the target, and then falling meteor effects drop from above those
 * marks and hit whatever they touch. The configuration includes one value slot used for the hit
 * calculation; Write stores it and Read or TextRead load it back in the same order. In the
 * SHOOT_MIDDLE state, Update uses two one-shot flags and two time stamps to place the marks after
 * m_fBreakTime and launch the meteors 1.5 seconds later. Each meteor reports collisions to
 * EffCollisionEnter, and Init clears the per-cast lists and flags.
 */
using System;
using System.Collections.Generic;
using NS_RoleBaseFun;
using UnityEngine;
using UnityUtility;

public class SkillUpdateMJBT : CSkillBase
{
    /// <summary>
    /// Number of value slots this skill serializes, each a scope plus a value string.
    /// EffCollisionEnter applies slot 0.
    /// </summary>
    private const short SKILL_VALUE_COUNT = 1;

    private const short SKILL_STATUS_NONE = 0;
    private const short SKILL_STATUS_BEGIN = 1;
    private const short SKILL_STATUS_SHOOT_BEGIN = 2;
    private const short SKILL_STATUS_SHOOT_MIDDLE = 3;
    private const short SKILL_STATUS_SHOOT_MIDDLE_MIDDLE = 4;
    private const short SKILL_STATUS_SHOOT_END = 5;
    private const short SKILL_STATUS_END = 6;

    private int m_iAnimation;                                               //动画行为
    private float m_fBreakTime;                                             //动画塌缩时间
    private string m_strMouseEffectPart;                                    //鼠标特效挂载位置
    private int m_iEffectID;                                                //鼠标特效id
    private int m_iFallEffectID;                                            //下降效果
    private int m_iFallCount;                                               //陨石数量
    private int m_iBoomEffect;                                              //陨石爆炸
    private int m_iFallSignEffect;                                          //下落标记
    private bool m_bIsBreak;                                                //是否可以坍塌
    private List<int> m_lstNowEffectId = new List<int>();                   //已经推出的特效id
    private List<int> m_lstSignEffectID = new List<int>();                  //标记特效
    private List<Vector3> m_lstPos = new List<Vector3>();                   //标记点
    /// <summary>
    /// Start time for the meteor delay. SHOOT_BEGIN stamps it together with m_fCreateTime.
    /// </summary>
    private float m_fEffectTime;
    /// <summary>
    /// Set when the meteors are launched, so they are launched only once per cast.
    /// </summary>
    private bool m_bIsEffect;


    public SkillUpdateMJBT()
    {
        m_sTargetType = (short)UpdateTargetType.UPDATE_TARGET_ENEMY;
        m_sRangeType = (short)UpdateRangeType.RANGE_RADIUS_CIRCLE;
        m_sStopAnimateState = (int)RoleState.ROLE_STATE_ATTACK;
    }

    /// <summary>
    /// Copies only the configuration. Init resets the per-cast lists and flags instead.
    /// </summary>
    public SkillUpdateMJBT(SkillUpdateMJBT subt)
        : base(subt)
    {
        m_iAnimation = subt.m_iAnimation;
        m_fBreakTime = subt.m_fBreakTime;
        m_strMouseEffectPart = subt.m_strMouseEffectPart;
        m_iEffectID = subt.m_iEffectID;
        m_iFallEffectID = subt.m_iFallEffectID;
        m_iFallCount = subt.m_iFallCount;
        m_iBoomEffect = subt.m_iBoomEffect;
        m_iFallSignEffect = subt.m_iFallSignEffect;

    }
    /// <summary>
    /// Preloads the base resources plus the mouse, fall, mark and explosion effects, adding only
    /// lookups that do not return null.
    /// </summary>
    public override KeyValuePair<string, Type>[] GetRes()
    {
        List<KeyValuePair<string, Type>> resList = new List<KeyValuePair<string, Type>>();

        //技能资源
        if (base.GetRes() != null)
        {
            resList.AddRange(base.GetRes());
        }

        KeyValuePair<string, Type>[] effectRes = UtilityRoleResource.GetEffectResPath(m_iEffectID);

        if (effectRes != null)
        {
            resList.AddRange(effectRes);
        }

        KeyValuePair<string, Type>[] effectRes1 = UtilityRoleResource.GetEffectResPath(m_iFallEffectID);

        if (effectRes1 != null)
        {
            resList.AddRange(effectRes1);
        }

        KeyValuePair<string, Type>[] effectRes2 = UtilityRoleResource.GetEffectResPath(m_iFallSignEffect);

        if (effectRes2 != null)
        {
            resList.AddRange(effectRes2);
        }

        KeyValuePair<string, Type>[] effectRes3 = UtilityRoleResource.GetEffectResPath(m_iBoomEffect);
        if (effectRes3 != null)
        {
            resList.AddRange(effectRes3);
        }

        return resList.ToArray();
    }

    public override CSkillBase Clone()
    {
        SkillUpdateMJBT skillMJBT = new SkillUpdateMJBT(this);

        return skillMJBT;
    }

    /// <summary>
    /// Clears the per-cast state before base.Init, so a reused or cloned instance starts with no
    /// marks, no meteors and no flags set.
    /// </summary>
    public override void Init(Role sourceRole, Role targetRole, Vector3 targetPos)
    {
        m_lstNowEffectId.Clear();
        m_lstSignEffectID.Clear();
        m_bIsBreak = false;
        m_lstPos.Clear();
        m_fEffectTime = 0;
        m_bIsEffect = false;
        base.Init(sourceRole, targetRole, targetPos);
    }

    /// <summary>
    /// For each value slot, writes the scope float and then the values encoded as a string. A slot
    /// with no values gets an empty string.
    /// </summary>
    public override void Write(CSerializer cs)
    {
        base.Write(cs);
        for (int i = 0; i < SKILL_VALUE_COUNT; i++)
        {
            cs.Write(m_lstValueScope[i]);
            string strvlaue = i < m_lstValue.Count ? UtilityFunction.AnalyticalIntValue(m_lstValue[i]) : string.Empty;
            cs.Write(strvlaue);
        }
        cs.Write(m_iAnimation);
        cs.Write(m_fBreakTime);
        cs.Write(m_strMouseEffectPart);
        cs.Write(m_iEffectID);
        cs.Write(m_iFallEffectID);
        cs.Write(m_iFallCount);
        cs.Write(m_iBoomEffect);
        cs.Write(m_iFallSignEffect);


    }

    /// <summary>
    /// Mirrors Write. A value string that parses to no entries adds nothing to m_lstValue, so that
    /// list can end up shorter than m_lstValueScope; Write covers this case with an empty string.
    /// </summary>
    public override void Read(CSerializer cs)
    {
        base.Read(cs);
        m_lstValue.Clear();
        m_lstValueScope.Clear();
        for (int i = 0; i < SKILL_VALUE_COUNT; i++)
        {
            m_lstValueScope.Add(cs.ReadFloat());
            string strvalue = cs.ReadStr();
            List<List<int>> lstValue = UtilityFunction.AnalyticalStringValue(strvalue);
            if (lstValue.Count > 0)
                m_lstValue.Add(lstValue);
        }
        m_iAnimation = cs.ReadInt32();
        m_fBreakTime = cs.ReadFloat();
        m_strMouseEffectPart = cs.ReadStr();
        m_iEffectID = cs.ReadInt32();
        m_iFallEffectID = cs.ReadInt32();
        m_iFallCount = cs.ReadInt32();
        m_iBoomEffect = cs.ReadInt32();
        m_iFallSignEffect = cs.ReadInt32();
    }

    /// <summary>
    /// Same order as Read, with the scope and the value string taken as two entries in a row.
    /// </summary>
    public override void TextRead(List<string> infoList, ref int index)
    {
        base.TextRead(infoList, ref index);
        m_lstValue.Clear();
        m_lstValueScope.Clear();
        for (int i = 0; i < SKILL_VALUE_COUNT; i++)
        {
            m_lstValueScope.Add(Convert.ToSingle(infoList[index++]));
            string strvalue = infoList[index++];
            List<List<int>> lstValue = UtilityFunction.AnalyticalStringValue(strvalue);
            if (lstValue.Count > 0)
                m_lstValue.Add(lstValue);
        }
        m_iAnimation = Convert.ToInt32(infoList[index++]);
        m_fBreakTime = Convert.ToSingle(infoList[index++]);
        m_strMouseEffectPart = infoList[index++];
        m_iEffectID = Convert.ToInt32(infoList[index++]);
        m_iFallEffectID = Convert.ToInt32(infoList[index++]);
        m_iFallCount = Convert.ToInt32(infoList[index++]);
        m_iBoomEffect= Convert.ToInt32(infoList[index++]);
        m_iFallSignEffect = Convert.ToInt32(infoList[index++]);
    }


    public override bool Update()
    {
        if (!base.Update())
            return false;
        // Fetched on every call and cast directly, so the caster's motion module must be a
        // ModAnimation.
        ModAnimation anim = (ModAnimation)m_cSourceRole.GetModule(MODULE_TYPE.MT_MOTION);
        switch (m_sUpdateStatus)
        {
            case SKILL_STATUS_BEGIN:
                {
                    Role t = m_cTargetRole;
                    if (t != null)
                    {
                        // Replaces the target's height with the caster's so that LookAt turns the
                        // caster only around the vertical axis.
                        Vector3 dir = t.GetPos();
                        dir.y = m_cSourceRole.GetPos().y;
                        m_cSourceRole.GetTrans().LookAt(dir);
                    }
                    m_sUpdateStatus++;
                    break;
                }
            case SKILL_STATUS_SHOOT_BEGIN:
                {
                    if (m_cSourceRole != null)
                    {
                        anim.PlayAnimation((ACTION_INDEX)m_iAnimation);
                    }

                    // Both stamps take the same time, so the meteor check always comes
                    // m_fBreakTime + 1.5 seconds after this point.
                    m_fCreateTime = GameTime.time;
                    m_fEffectTime = GameTime.time;
                    m_sUpdateStatus++;
                    break;
                }
            case SKILL_STATUS_SHOOT_MIDDLE:
                {
                    float curTime = GameTime.time - m_fCreateTime;


                    // The m_bIsBreak flag makes the marking happen once per cast; with no target
                    // role the marks go around the target point.
                    if ((curTime > m_fBreakTime) && !m_bIsBreak)
                    {
                        m_bIsBreak = true;
                        m_lstSignEffectID.Clear();
                        m_lstPos.Clear();
                        Player.Instance.m_cModCamera.ShakeCameraPosition(new Vector3(0.5f, 0.5f, 0.5f), 3);
                        for (int i = 0; i < m_iFallCount; i++)
                        {
                            Vector3 target = m_cTargetRole != null ? m_cTargetRole.GetPos() : m_vecTargetPos;
                            // Each meteor's start point is random within radius 8 of a point 17
                            // units above the target. Its mark is placed 17 units lower, at the
                            // target's height, and the raised point is kept in m_lstPos for the
                            // meteor.
                            Vector3 pos = RoleBaseFun.GetRandomPosInRadius(new Vector3(target.x, target.y + 17.0f, target.z), 8);
                            m_lstSignEffectID.Add(SingletonMono<EffectManager>.GetInstance().AddEffectFixure(m_iFallSignEffect, new Vector3(pos.x, pos.y - 17.0f, pos.z), Quaternion.identity,false));
                            m_lstPos.Add(pos);
                        }
                    }

                    // The mark step runs earlier in this same case and its threshold is 1.5
                    // seconds smaller, so m_lstPos already holds m_iFallCount points when the
                    // meteors launch.
                    if (((GameTime.time - m_fEffectTime) > (m_fBreakTime + 1.5)) && !m_bIsEffect)
                    {
                        m_bIsEffect = true;
                        m_lstNowEffectId.Clear();

                        for (int i = 0; i < m_iFallCount; i++)
                        {
                            // Random factor that gives each meteor's downward ray vector a length
                            // between 2 and 3.
                            float temp = UnityEngine.Random.Range(0f, 1f);

                            // Effect ids cycle through five consecutive ids starting at
                            // m_iFallEffectID. For example, i = 7 uses m_iFallEffectID + 2.
                            if (i<5)
                            {
                                m_lstNowEffectId.Add(SingletonMono<EffectManager>.GetInstance().AddEffectRay((m_iFallEffectID + i), m_lstPos[i], Quaternion.LookRotation(new Vector3(1, 0, 0)),Vector3.up * -1.0f * (2 + temp)));
                            }
                            else
                            {
                                m_lstNowEffectId.Add(SingletonMono<EffectManager>.GetInstance().AddEffectRay((m_iFallEffectID + i - 5), m_lstPos[i], Quaternion.LookRotation(new Vector3(1, 0, 0)), Vector3.up * -1.0f * (2 + temp)));
                            }
                        }

                        // Each new meteor gets the collision callback and is set to ignore the
                        // caster's collider, so it cannot hit the caster.
                        foreach (int id in m_lstNowEffectId)
                        {
                            Singleton<ActorManager>.GetInstance().GetObject(id).GetComponent<EffectRadial>().SetCallBackFun(EffCollisionEnter);
                            Collider effectCollider = Singleton<ActorManager>.GetInstance().GetObject(id).GetComponent<Collider>();
                            Physics.IgnoreCollision(effectCollider, m_cSourceRole.GetTrans().GetComponent<Collider>());

                        }


                    }

                    // The state moves on as soon as the animation stops playing, so marks and
                    // meteors appear only if their delays run out before that.
                    if (!anim.IsPlaying((ACTION_INDEX)m_iAnimation))
                    {
                        m_sUpdateStatus++;
                    }

                    break;
                }
            // Pass-through state: it takes one Update call before SHOOT_END, and then END returns
            // false.
            case SKILL_STATUS_SHOOT_MIDDLE_MIDDLE:
                {
                    m_sUpdateStatus++;
                    break;
                }
            case SKILL_STATUS_SHOOT_END:
                {
                    m_sUpdateStatus++;
                    break;
                }
            case SKILL_STATUS_END:
                {
                    return false;
                }
        }

        return true;
    }



    /// <summary>
    /// Removes the meteor, puts the explosion at the contact point on the target's (or the target
    /// point's) ground height, and applies value slot 0 to the role hit.
    /// </summary>
    private void EffCollisionEnter(int id, GameObject go, ContactPoint[] contactPoints)
    {
        SingletonMono<EffectManager>.GetInstance().Delete(id);
        SingletonMono<EffectManager>.GetInstance().AddEffectFixure(m_iBoomEffect, new Vector3(contactPoints[0].point.x, m_cTargetRole != null ? m_cTargetRole.GetPos().y : m_vecTargetPos.y, contactPoints[0].point.z), Quaternion.identity);
        // The hit role is taken from the collided GameObject. Only the first contact point is used
        // for the explosion position and for the calculation.
        Role role = RoleBaseFun.GetRoleScriptFromGo(go);
        CalculationValue(0, m_cSourceRole, role, contactPoints[0].point);

    }


    public override void Destory()
    {
        base.Destory();
    }


}
