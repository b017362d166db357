/*
 * Physical hit reactions of the prototype mob (MobCharacter). SetPhyAni applies the physical
 * effect of an attack: a push back (APET_MOVEBACK, force vecValue1 damped by floatValue1 per
 * second), a throw (APET_THROW: the mob turns into its ragdoll and the force goes to the bone named
 * by childType) or a grasp (APET_GRASP: the ragdoll's bone is held at the grasping object
 * gameObj1). ProcessGrasp, called each frame while the mob is a ragdoll, keeps a grasped bone on
 * the grasping object and lets go once that object is gone or inactive.
 */
using UnityEngine;

public class PhyAniPro
{
    private MobCharacter m_cMob;
    private GameObject m_cGraspObj;
    private RoleChildType m_eGraspBone;

    public void SetPhyAni(AttackInfo atkInfo, MobCharacter mob)
    {
        if (atkInfo == null || atkInfo._phyEffect == null || mob == null)
        {
            return;
        }
        m_cMob = mob;
        AtkPhyEffect effect = atkInfo._phyEffect;
        switch (effect.apetType)
        {
            case APEType.APET_MOVEBACK:
                {
                    Vector3 force = effect.vecValue1;
                    Vector3 damp = force.normalized * -effect.floatValue1;
                    mob.SetForeMoveDir(force, damp);
                }
                break;
            case APEType.APET_THROW:
                m_cGraspObj = null;
                mob.ChangeRagdoll(true);
                mob.SetForceToRagdoll(effect.vecValue1, effect.childType);
                break;
            case APEType.APET_GRASP:
                mob.ChangeRagdoll(true);
                m_cGraspObj = effect.gameObj1;
                m_eGraspBone = effect.childType;
                break;
        }
    }

    public void ProcessGrasp()
    {
        if (m_cMob == null || m_cGraspObj == null)
        {
            return;
        }
        if (!m_cGraspObj.activeSelf)
        {
            m_cGraspObj = null;
            return;
        }
        Transform bone = m_cMob.roleChildren.GetTransformByType(m_eGraspBone);
        if (bone != null)
        {
            bone.position = m_cGraspObj.transform.position;
        }
    }
}
