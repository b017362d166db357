/*
 * Moves the caster when no enemies are near. It binds an effect to the caster's bone, picks a
 * random point within 8 units of the player, and moves the caster by that offset in one step. With
 * enemies nearby, it skips the move and just runs to the end. It has no table fields of its own,
 * so reading, writing and cloning only pass through to the base class. The dir field is its only
 * state: the begin state sets it and the next state uses it.
 */
using UnityEngine;
using UnityUtility;
using NS_RoleBaseFun;
using System;
using System.Collections.Generic;

/*
 * @brief 召唤影分身，血厚，瞬移跟随。
 */
public class SkillUpdateHLCallMOVE : CSkillBase
{
	const short			SKILL_VALUE_COUNT = 1;        // 技能使用个各种数值的数量
    const short         SKILL_STATUS_NONE = 0;        // 技能使用过程当中的不同状态 -- 无
	const short			SKILL_STATUS_BEGIN = 1;        // 技能使用过程当中的不同状态 -- 开始
	const short			SKILL_STATUS_SHOOT_BEGIN = 2;        // 技能使用过程当中的不同状态 -- 开始
	const short			SKILL_STATUS_SHOOT_MIDDLE = 3;        // 技能使用过程当中的不同状态 -- 中
	const short			SKILL_STATUS_SHOOT_END = 4;        // 技能使用过程当中的不同状态 -- 结束
	const short			SKILL_STATUS_END = 5;


    /// <summary>
    /// Horizontal offset from the caster to the chosen point. It is read only in the shoot-begin
    /// state, which is reached only after the begin state has set it.
    /// </summary>
    Vector3 dir;
	public SkillUpdateHLCallMOVE()
	{
        m_sTargetType = 4;
        m_sRangeType = 4;
        m_sStopAnimateState = 4;
	}
	public SkillUpdateHLCallMOVE(SkillUpdateHLCallMOVE sufl) : base(sufl)
	{

	}

    #region 读表数据
    /// <summary>
    /// Preloads effect 147, the same effect Update binds to the caster.
    /// </summary>
    public override KeyValuePair<string, Type>[] GetRes()
    {
        List<KeyValuePair<string, Type>> lstTemp = new List<KeyValuePair<string, Type>>();
        if (base.GetRes() != null)
        {
            lstTemp.AddRange(base.GetRes());
        }
        KeyValuePair<string, Type>[] path = UtilityRoleResource.GetEffectResPath(147);
        if (path != null)
        {
            lstTemp.AddRange(path);
        }
        return lstTemp.ToArray();
    }

	public override CSkillBase Clone()
    {
		SkillUpdateHLCallMOVE pSkillBase = new SkillUpdateHLCallMOVE(this);
		return pSkillBase;
	}

	public override void Init(Role sourceRole, Role targetRole, Vector3 targetPos)
    {
		base.Init (sourceRole, targetRole, targetPos);

    }

	public override void Write(CSerializer cs)
	{
		base.Write (cs);
	}

	public override void Read(CSerializer cs)
	{
		base.Read (cs);

	}

	public override void TextRead(List<string> infoList,ref int index)
	{
		base.TextRead (infoList,ref index);
    }
    #endregion

    #region 技能状态
    public override bool Update()
    {
        if (!base.Update())
        {
            return false;
        }

        switch (m_sUpdateStatus)
        {
            case SKILL_STATUS_BEGIN:
            {
                //判断周边位置是否有敌人
                List<Role> allyRole = SceneManager.RoleMan.GetNearestEnmitys(m_cSourceRole);
                // An empty enemy list leads to the move. Otherwise the status jumps by two to the
                // shoot-middle state and skips the move entirely.
                if (allyRole.Count == 0)
                {
                    GameObject go = GetMeshObjByBone(m_cSourceRole, "MobMesh/Bip001").gameObject;
                    SingletonMono<EffectManager>.GetInstance().AddEffectBind(147, go);

                    Role temp = Player.Instance;
                    // The destination is a random point within radius 8 of the player character;
                    // dir stores the offset from the caster to it.
                    Vector3 dis = RoleBaseFun.GetRandomPosInRadius(temp.GetPos(), 8);
                    dir = dis - m_cSourceRole.GetPos();

                    m_sUpdateStatus++;
                }
                else
                {
                    m_sUpdateStatus += 2;
                }

            }
            break;
            
            case SKILL_STATUS_SHOOT_BEGIN:
            {
                CharacterController cha = m_cSourceRole.GetTrans().GetComponent<CharacterController>();
                //移动到附近的一个随机地点
                dir.y = 0;
                cha.Move(dir);
                m_cSourceRole.roleGameObject.RoleColliderCheck.OpenCheck();
                        m_sUpdateStatus++;
            }
            break;

            // Middle and end only pass through, so Update returns false on the third call after
            // the move.
            case SKILL_STATUS_SHOOT_MIDDLE:
            {
                m_sUpdateStatus++;
            }
            break;

            case SKILL_STATUS_SHOOT_END:
            {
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
    #endregion
}
