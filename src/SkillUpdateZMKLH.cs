/*
 * Launches a following projectile from the source role toward an ally whose mesh index is 1403005,
 * and replaces it with a burst effect when it touches a monster. Update waits in its shoot-begin
 * status until such an ally exists. It then spawns the follow effect, hooks EffCollisionEnter as
 * its collision callback, and stops the projectile from colliding with the source, enemy roles and
 * the terrain. Write stores one scope/value pair before the projectile settings, and Read and
 * TextRead rebuild them in that same order.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class SkillUpdateZMKLH : CSkillBase
{
    public SkillUpdateZMKLH()
    {
        m_sTargetType = (short)SKILL_TARGET_TYPE.STT_ROLE;
        m_sRangeType = 2;
        m_sStopAnimateState = (short)ACTION_INDEX.AN_SKILL_FREEZING_END;
    }

    /// <summary>
    /// Copies the projectile settings; m_iNowEffectId is reset per cast in Init instead.
    /// </summary>
    public SkillUpdateZMKLH(SkillUpdateZMKLH suf)
        : base(suf)
    {
        m_iAnimation = suf.m_iAnimation;
        m_fBreakTime = suf.m_fBreakTime;
        m_strShootEffectPart = suf.m_strShootEffectPart;
        m_iShootEffect = suf.m_iShootEffect;
        m_iBoomEffect = suf.m_iBoomEffect;
        m_fFllowSpeed = suf.m_fFllowSpeed;
     }

    /// <summary>
    /// Preloads the burst and projectile effects that EffCollisionEnter and Update spawn.
    /// </summary>
    public override KeyValuePair<string, Type>[] GetRes()
    {
        List<KeyValuePair<string, Type>> reList = new List<KeyValuePair<string, Type>>();

        KeyValuePair<string, Type>[] skill = null;
        skill = base.GetRes();
        if (skill != null)
        {
            reList.AddRange(skill);
        }

        KeyValuePair<string, Type>[] effectRes = null;
        effectRes = UtilityRoleResource.GetEffectResPath(m_iBoomEffect);
        if (effectRes != null)
        {
            reList.AddRange(effectRes);
        }
        KeyValuePair<string, Type>[] effectRes2 = null;
        effectRes2 = UtilityRoleResource.GetEffectResPath(m_iShootEffect);
        if (effectRes2 != null)
        {
            reList.AddRange(effectRes2);
        }

        return reList.ToArray();
    }

    public override void Write(UnityUtility.CSerializer cs)
    {
        base.Write(cs);
        // Exactly one scope/value pair is written. When m_lstValue has no entry, the value slot
        // still gets an empty string so Read stays aligned.
        for (int i = 0; i < 1; ++i)
        {
            // m_lstValueScope must have at least one entry, since it is indexed here without a
            // count check.
            cs.Write(m_lstValueScope[i]);
            string valueStr = i < m_lstValue.Count ? UnityUtility.UtilityFunction.AnalyticalIntValue(m_lstValue[i]) : string.Empty;
            cs.Write(valueStr);
        }

        cs.Write(m_iAnimation);
        cs.Write(m_fBreakTime);
        cs.Write(m_strShootEffectPart);
        cs.Write(m_iShootEffect);
        cs.Write(m_iBoomEffect);
        cs.Write(m_fFllowSpeed);
    }

    public override void Read(UnityUtility.CSerializer cs)
    {
        base.Read(cs);
        m_lstValue.Clear();
        m_lstValueScope.Clear();

        for (int i = 0; i < 1; ++i)
        {
            m_lstValueScope.Add(cs.ReadFloat());
            string valueStr = cs.ReadStr();
            List<List<int>> value;
            value = UnityUtility.UtilityFunction.AnalyticalStringValue(valueStr);
            // An empty parse result is dropped. m_lstValue can therefore end up shorter than
            // m_lstValueScope, which is why Write checks the index before reading it.
            if (value.Count > 0)
            {
                m_lstValue.Add(value);
            }
        }

        m_iAnimation = cs.ReadInt32();
        m_fBreakTime = cs.ReadFloat();
        m_strShootEffectPart = cs.ReadStr();
        m_iShootEffect = cs.ReadInt32();
        m_iBoomEffect = cs.ReadInt32();
        m_fFllowSpeed = cs.ReadFloat();
     }

     /// <summary>
     /// Consumes eight entries after the base fields: the scope, the value string, then the six
     /// projectile settings in Write's order.
     /// </summary>
     public override void TextRead(List<string> infoList, ref int index)
     {
         base.TextRead(infoList, ref index);
         m_lstValue.Clear();
         m_lstValueScope.Clear();

         for (int i = 0; i < 1; ++i)
         {
             m_lstValueScope.Add(Convert.ToSingle(infoList[index++]));
             string valueStr = infoList[index++];
             List<List<int>> value;
             value = UnityUtility.UtilityFunction.AnalyticalStringValue(valueStr);
             if (value.Count > 0)
             {
                 m_lstValue.Add(value);
             }
         }
         m_iAnimation = Convert.ToInt32(infoList[index++]);
         m_fBreakTime = Convert.ToSingle(infoList[index++]);
         m_strShootEffectPart = infoList[index++];
         m_iShootEffect = Convert.ToInt32(infoList[index++]);
         m_iBoomEffect = Convert.ToInt32(infoList[index++]);
         m_fFllowSpeed = Convert.ToSingle(infoList[index++]);
     }

    public override CSkillBase Clone()
    {
        SkillUpdateZMKLH su = new SkillUpdateZMKLH(this);
        return su;
    }

    public override void Init(Role sourceRole, Role targetRole, Vector3 targetPos)
    {
        base.Init(sourceRole, targetRole, targetPos);

        // Clears the projectile id left over from any earlier cast.
        m_iNowEffectId = 0;
    }

    public override bool Update()
    {
        if (!base.Update())
        {
            return false;
        }

        switch (m_sUpdateStatus)
        {
            case SKILL_STATUS_BEGIN:
                m_sUpdateStatus++;
                break;
            
            case SKILL_STATUS_SHOOT_BEGIN:

                // Scans allies for mesh index 1403005. If none match, the status is unchanged and
                // the scan repeats on the next update.
                List<Role> allyRole = SceneManager.RoleMan.GetAllyRole(m_cSourceRole);
                foreach (Role r in allyRole)
                {
                    if (r.GetMeshIdx() == 1403005)
                    {
                        // The follow effect starts at the source's position with the ally's
                        // rotation and is given the ally's object and m_fFllowSpeed.
                        // EffCollisionEnter is registered on its EffectFllow component.
                        m_iNowEffectId = SingletonMono<EffectManager>.GetInstance().AddEffectFllow(m_iShootEffect,
                                                                                        m_cSourceRole.GetPos(),
                                                                                        r.GetTrans().rotation,
                                                                                        r.GetTrans().gameObject,
                                                                                        m_fFllowSpeed);
                        ((Component)(SingletonMono<EffectManager>.GetInstance().GetEffectById(m_iNowEffectId))).GetComponent<EffectFllow>().SetCallBackFun(new Callback<int, GameObject, ContactPoint[]>(EffCollisionEnter));

                        Collider effCol = Singleton<ActorManager>.GetInstance().GetObject(m_iNowEffectId).GetComponent<Collider>();

                        List<Role> enmityRole = SceneManager.RoleMan.GetEnmityRole(m_cSourceRole);
                        // The projectile ignores collisions with the source, every enemy role and
                        // the active terrain, so none of them trigger EffCollisionEnter.
                        Physics.IgnoreCollision(effCol, m_cSourceRole.GetTrans().GetComponent<Collider>());
                        foreach (Role e_r in enmityRole)
                        {
                            Collider enmityCol = e_r.GetTrans().GetComponent<Collider>();
                            Physics.IgnoreCollision(effCol, enmityCol);
                        }
                        Physics.IgnoreCollision(effCol, Terrain.activeTerrain.GetComponent<Collider>());

                        // The increment sits inside the loop, so each matching ally gets its own
                        // projectile and advances the status once, and m_iNowEffectId keeps only
                        // the last id.
                        m_sUpdateStatus++;
                    }
                }

                break;

            case SKILL_STATUS_SHOOT_MIDDLE:
                
                m_sUpdateStatus++;
                break;

            case SKILL_STATUS_SHOOT_END:
                m_sUpdateStatus++;
                break;

            case SKILL_STATUS_END:
                return false;
        }

        return true;
    }

    /// <summary>
    /// Only a monster role stops the projectile. The effect is deleted and the burst effect appears
    /// at the first contact point, so contactPoints needs at least one entry. Any other hit leaves
    /// the projectile running.
    /// </summary>
    private void EffCollisionEnter(int id, GameObject go, ContactPoint[] contactPoints)
    {
        Role r = NS_RoleBaseFun.RoleBaseFun.GetRoleScriptFromGo(go);
        if (r != null && r._roleType == ROLE_TYPE.RT_MONSTER)
        {
            SingletonMono<EffectManager>.GetInstance().Delete(id);
            SingletonMono<EffectManager>.GetInstance().AddEffectFixure(m_iBoomEffect, contactPoints[0].point, Quaternion.identity);
        }
    }

    public override void Destory()
    {
        base.Destory();
    }

    #region member
    private const short SKILL_VALUE_COUNT = 1;      //产生作用的值数目 口袋宠物=1

    /// <summary>
    /// Update moves between statuses with ++, so these values must stay consecutive.
    /// </summary>
    private const short SKILL_STATUS_NONE = 0;
    private const short SKILL_STATUS_BEGIN = 1;             //开始技能
    private const short SKILL_STATUS_SHOOT_BEGIN = 2;       //开始攻击
    private const short SKILL_STATUS_SHOOT_MIDDLE = 3;      //伤害连段
    private const short SKILL_STATUS_SHOOT_END = 4;         //技能最后的处理
    private const short SKILL_STATUS_END = 5;

    private int m_iAnimation;       //火球动画
    private float m_fBreakTime;     //与动画同步间隔
    private string m_strShootEffectPart;     //发射特效的部位

    private int m_iShootEffect;         //发射特效
    private int m_iBoomEffect;          //碰撞特效
    /// <summary>
    /// Passed to AddEffectFllow as the follow speed.
    /// </summary>
    private float m_fFllowSpeed;
    /// <summary>
    /// Id of the latest projectile; reset to 0 in Init.
    /// </summary>
    private int m_iNowEffectId;
    #endregion
}
