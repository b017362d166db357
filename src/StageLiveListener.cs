/*
 * Watches a sphere around this trigger while active, firing OnIn when the number of enemy roles
 * found in it rises to m_MinCount and OnOut when it falls back below. Excute switches between
 * active and inactive. Update polls each frame and compares the new count with m_MonsterCount from
 * the previous poll, so each event fires once per crossing.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("关卡2/刷怪/检测有怪物")]
public class StageLiveListener : StageState
{
    #region enum
    private const int StateActive = 0;
    private const int StateDisactive = 1;

    public override string GetGroup(string str) { return base.GetGroup("关卡2/刷怪/"); }
    public override string GetTitle() { return "检测有怪物"; }
    public override Dictionary<string, int> GetCmds()
    {
        Dictionary<string, int> dict = new Dictionary<string,int>();
        dict.Add("触发检测",StateActive);
        dict.Add("取消检测",StateDisactive);
        return dict;
    }
    #endregion

    #region param
    public int m_MinCount = 0;
    public StageGateTriggerArgsCombine[] OnIn;
    public StageGateTriggerArgsCombine[] OnOut;

    public SphereCollider m_Sphere;

    /// <summary>
    /// Count seen on the previous poll. It is reset to 0 on activation, so a sphere that already
    /// holds enough enemies fires OnIn on the first poll.
    /// </summary>
    int m_MonsterCount = 0;
    #endregion

    #region UntiyOverFunc
    public override bool Excute(StageGateTriggerArgs args)
    {
        if (!base.Excute(args))
        {
            return false;
        }
        if (args.State == StateActive && m_State != StateActive)
        {
            m_State = StateActive;
            m_MonsterCount = 0;
            // A threshold of 0 would be met by an empty sphere and fire OnIn with no enemies
            // present, so it is raised to 1.
            if (m_MinCount < 1) m_MinCount = 1;
        }
        else if (args.State == StateDisactive && m_State != StateDisactive)
        {
            m_State = StateDisactive;
        }
        return true;
    }

    void Update()
    {
        if (m_State == StateActive)
        {
            // The search radius is the collider radius times the largest axis of its local scale;
            // e.g. radius 2 with scale (1, 3, 2) gives 6.
            List<Role> mos = SceneManager.RoleMan.GetNearestEnmitys(Player.Instance, 
                m_Sphere.transform.position, 
                m_Sphere.radius*Mathf.Max(m_Sphere.transform.localScale.x, m_Sphere.transform.localScale.y, m_Sphere.transform.localScale.z));
            if(mos!=null)
            {
                if (mos.Count >= m_MinCount)
                {
                    if (m_MonsterCount < m_MinCount)
                    {
                        StageExParam.ExParam(OnIn);
                    }
                }
                else if (m_MonsterCount >= m_MinCount)
                {
                    StageExParam.ExParam(OnOut);
                }
                m_MonsterCount = mos.Count;
            }
            else
            {
                Debug.LogWarning(DU.Warning("StageLiveListener.cs "));
            }
        }
    }
    #endregion

}
