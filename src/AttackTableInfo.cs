/*
 * Groups the attack animations of one weapon type. GetAtkAniInfo scans the list in order and
 * returns the first entry whose ID matches, or null if none does. When IDs are duplicated, the
 * later entries are never returned.
 */
using System.Collections.Generic;

// 攻击动画信息数据
public class AttackTableInfo
{
    // 武器类型
    private int m_iWeaponType;

    public int weaponType
    {
        get
        {
            return m_iWeaponType;
        }
        set
        {
            m_iWeaponType = value;
        }
    }

    // 单个武器所有动作
    public List<AttackAnimationInfo> AtkAniInfList = new List<AttackAnimationInfo>();

    public AttackAnimationInfo GetAtkAniInfo(int ID)
    {
        for (int i = 0; i < AtkAniInfList.Count; i++)
        {
            if (AtkAniInfList[i].ID == ID)
            {
                return AtkAniInfList[i];
            }
        }
        return null;
    }
}
