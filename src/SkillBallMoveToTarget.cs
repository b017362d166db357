/*
 * Moves a ball role toward a named bone of a target monster, then removes the ball on arrival or
 * failure. TextRead loads the speed, target id, bone name, healing amount and destroy effect, and
 * Clone copies them into a fresh instance. Update runs a two-state machine on each call. It
 * returns true while the ball is still travelling, and false once it has spawned its destroy
 * effect and deleted itself.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 球状物移动到目标模型身上，然后销毁球状物
/// </summary>
public class SkillBallMoveToTarget : CSkillBase
{
    private float moveSpeed;              //球体移动速度
    private int targetID;                //目标角色ID
    private string targetBoneName;       //目标角色骨骼节点名
    private float lifeAdd;               //对目标角色加的生命值
    public int destroyEffect;           //销毁时的特效

    private int state = 0;             //移动状态
    private Role targetRole;            //目标角色
    private Transform targetTrans;      //目标角色骨骼节点的transform
    private TransMoveSmooth move; //移动效果

    public SkillBallMoveToTarget()
        : base()
    {
    }

    /// <summary>
    /// Copies only configured values; runtime fields (state, target, bone, mover) start fresh, so a
    /// clone begins at state 0.
    /// </summary>
    public SkillBallMoveToTarget(SkillBallMoveToTarget clone)
        : base(clone)
    {
        moveSpeed = clone.moveSpeed;
        targetID = clone.targetID;
        targetBoneName = clone.targetBoneName;
        lifeAdd = clone.lifeAdd;
        destroyEffect = clone.destroyEffect;
    }

    public override System.Collections.Generic.KeyValuePair<string, System.Type>[] GetRes()
    {
        // Only the destroy effect's resources are returned.
        System.Collections.Generic.KeyValuePair<string, System.Type>[] kvps = UtilityRoleResource.GetEffectResPath(destroyEffect);
        return kvps;
    }

    public override CSkillBase Clone()
    {
        return new SkillBallMoveToTarget(this);
    }

    public override void TextRead(List<string> infoList, ref int index)
    {
        base.TextRead(infoList, ref index);

        // Read in fixed order after the base fields, each advancing index; infoList must hold five
        // more entries past the base ones.
        moveSpeed = System.Convert.ToSingle(infoList[index++]);
        targetID = System.Convert.ToInt32(infoList[index++]);
        targetBoneName = infoList[index++];
        lifeAdd = System.Convert.ToSingle(infoList[index++]);
        destroyEffect = System.Convert.ToInt32(infoList[index++]);
    }

    public override void Init(Role sourceRole, Role targetRole, Vector3 targetPos)
    {
        // Target lookup is deferred to the first Update.
        base.Init(sourceRole, targetRole, targetPos);
    }

    public override bool Update()
    {
        switch (state) 
        {
            case 0:  //初始化
                //获取角色的骨骼节点，必须是Monster类型
                targetRole = SceneManager.RoleMan.GetRoleByType(ROLE_TYPE.RT_MONSTER, targetID);
                if (targetRole != null)
                {
                    // Searches the target's transform hierarchy for the bone by name.
                    targetTrans = NS_RoleBaseFun.RoleBaseFun.FindDescendants(targetRole.GetTrans(), targetBoneName);
                }

                //目标角色或骨骼节点不存在没法移动，直接销毁
                if (targetTrans == null)
                {
                    // The effect spawns at the ball's current position, and returning false ends
                    // the skill.
                    EffectManager.GetInstance().AddEffect(destroyEffect, m_cSourceRole.GetPos(), m_cSourceRole.GetPos(), m_cSourceRole.GetPos(), Quaternion.identity, null, false);
                    SceneManager.RoleMan.DelRole(m_cSourceRole);
                    return false;
                }
                
                //移动到目标角色设定骨骼节点的效果
                move = new TransMoveSmooth();
                // The ball's own transform is the one moved.
                move.SetActor(m_cSourceRole.GetTrans());
                move.SetSpeed(moveSpeed);

                //移动时不做碰撞检查
                m_cSourceRole.roleGameObject.RoleController.enabled = false;

                // Moves on to the travel state; the first movement happens on the next Update.
                ++state;

                break;
            case 1:  //向目标移动中
                //角色正在死亡时，禁止移动，直接销毁
                if (targetRole.IsDieing())
                {
                    EffectManager.GetInstance().AddEffect(destroyEffect, m_cSourceRole.GetPos(), m_cSourceRole.GetPos(), m_cSourceRole.GetPos(), Quaternion.identity, null, false);
                  
                    SceneManager.RoleMan.DelRole(m_cSourceRole);
                    return false;
                }
                
                //更新移动方向
                Vector3 dir = targetTrans.position - m_cSourceRole.GetTrans().position;
                // Recomputed each call so the ball follows a moving bone.
                move.Direction = dir;

                //和目标节点小于1帧移动距离时销毁自己
                float stepDis = moveSpeed * GameTime.deltaTime;
                // Comparing squared lengths avoids a square root. Example: speed 10 and deltaTime
                // 0.02 give a 0.2 step, so the ball arrives once it is within 0.2 units.
                if (dir.sqrMagnitude <= stepDis * stepDis)
                {
                    ModAttribute attrModule = targetRole.GetModule(MODULE_TYPE.MT_ATTRIBUTE) as ModAttribute;
                    // lifeAdd reaches the target's HP only on arrival, not when the target is
                    // dying or missing.
                    attrModule.UpdateAttributeNum(ATTRIBUTE_TYPE.ATT_HP, lifeAdd, true);

                    EffectManager.GetInstance().AddEffect(destroyEffect, m_cSourceRole.GetPos(), m_cSourceRole.GetPos(), m_cSourceRole.GetPos(), Quaternion.identity, null, false);
                    SceneManager.RoleMan.DelRole(m_cSourceRole);
                    return false;
                }

                // Reached only while more than one step remains.
                move.Update();
                break;
            // Any other state does nothing and keeps the skill alive.
            default:
                break;
        }
        return true;
    }
}
