/*
 * Holds a faction type, a list of reputation entries and the threshold constants for each
 * reputation level, from 0 at the lowest to 21000 at the highest.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityUtility;

public class OrganizationInfo
{
    public ORG_TYPE OrgType;

    public List<Reputation> RepList = new List<Reputation>();

    /// <summary>
    /// 崇拜最高级
    /// </summary>
    public  const  int ORG_Worship         = 21000;
    /// <summary>
    /// 尊敬等级
    /// </summary>
    public const int ORG_Respect          = 12000;
    /// <summary>
    /// 友善等级
    /// </summary>
    public const int ORG_Friendly         = 9000;
    /// <summary>
    /// 不友等级
    /// </summary>
    public const int ORG_Inhospitality    = 3000;
    /// <summary>
    /// 敌视等级
    /// </summary>
    public const int ORG_Enmity           = 0;

    /// <summary>
    /// Pairs a faction type with a reputation value.
    /// </summary>
    public class Reputation
    {
        public ORG_TYPE orgType;
        public int value;
    }
}
