/*
 * Spawns monsters in timed waves and reports when they are done. Once started, Update takes one
 * StageSpawnItem per elapsed delay. It places each of the item's points on a named child transform
 * through StageSpawnPoint.Combine, creates the roles and tracks them in m_Lives, capped at
 * m_MaxCount live roles. After the last item it fires OnEnd and waits in StateEnd until no tracked
 * role is alive, then goes inactive and fires OnAllDie. The stop command does the same but kills
 * the tracked roles first.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[AddComponentMenu("关卡2/刷怪/间隔时间")]
public class StageSpawnInterval : StageState
{
    #region enum
    protected const int StateActive = 0;
    protected const int StateDisactive = 1;
    protected const int StateEnd = 2;
    protected const int StateAllDie = 3;

    [Serializable]
    public class StageSpawnItem
    {
        public List<StageSpawnPoint> m_Value;
        public float m_DeltaTime;
    }


    public override string GetGroup(string str) { return base.GetGroup("关卡2/刷怪/"); }
    public override string GetTitle() { return "间隔时间"; }
    public override Dictionary<string, int> GetCmds()
    {
        Dictionary<string, int> dict = new Dictionary<string, int>();
        dict.Add("开始执行", StateActive);
        dict.Add("终止执行", StateAllDie);
        return dict;
    }
    #endregion

    #region param

    int m_Index = 0;
    float m_Time = 0;

    /// <summary>
    /// Upper bound on tracked roles alive at once; spawns beyond it are dropped, not queued.
    /// </summary>
    public int m_MaxCount = 10;

    public StageGateTriggerArgsCombine[] OnBegin;
    public StageGateTriggerArgsCombine[] OnEnd;
    public StageGateTriggerArgsCombine[] OnAllDie;
    public List<StageSpawnItem> m_Items = new List<StageSpawnItem>();
    private List<Role> m_Lives = new List<Role>();
    public ORG_TYPE orgType = ORG_TYPE.OT_MONSTER;

    #endregion

    #region UntiyOverFunc
    protected override void Awake()
    {
        base.Awake();
        m_Index = 0;
        m_Time = 0;
        if (m_MaxCount > 0)
        {
            CachePrefab();
        }
    }
    private void CachePrefab()
    {
        foreach (StageSpawnItem item in m_Items)
        {
            foreach (StageSpawnPoint point in item.m_Value)
            {
                CachePrefab(point.GetInfo());
            }
        }
    }

    //这里先要知道ID，
    public static void CachePrefab(GameObjSpawn.SpawnInfo spawnInfo)
    {
        MonsterInfo info = GameData.Instance.RoleData.GetMonsterInfoByID(spawnInfo.ObjectType);
        if (info != null)
        {
        }
    }
    public override bool Excute(StageGateTriggerArgs args)
    {
        if (!base.Excute(args))
        {
            return false;
        }

        if (args.State == StateActive && m_State != StateActive)
        {
            m_State = StateActive;
            m_Time = 0;
            m_Index = 0;
            StageExParam.ExParam(OnBegin);
        }
        else if (args.State == StateDisactive && m_State != StateDisactive)
        {
            m_State = StateDisactive;
            m_Time = 0;
            m_Index = 0;
        }
        else if (args.State == StateAllDie && m_State != StateAllDie)
        {
            To(StateAllDie, true);
        }
        else if (args.State == StateEnd)
        {
            // StateEnd is not offered in GetCmds. Receiving it re-enters the start command, which,
            // when not already active, restarts from the first item and fires OnBegin again.
            Excute(new StageGateTriggerArgs(null, StateActive));//做个循环...
        }
        return false;
    }

    private void To(int state, bool killall)
    {
        if (state == StateAllDie)
        {
            // Stopping lands in StateDisactive, not StateAllDie, so a later stop command is
            // handled again and a later start begins from the first item.
            m_State = StateDisactive;
            m_Index = 0;
            m_Time = 0;

            if (killall)
            {
                foreach (Role role in m_Lives)
                {
                    StageSpawnWave.Kill(role);
                }
            }
            // The list is emptied either way, so roles from an earlier run neither count against
            // m_MaxCount nor delay the next end check.
            m_Lives.Clear();

            StageExParam.ExParam(OnAllDie);
        }
    }

    private void Update()
    {
        if (m_State == StateActive)
        {
            // The next item spawns once the countdown set by the previous one reaches zero. E.g.
            // deltas [2, 3] spawn item 0 at start and item 1 about 2 seconds later. The end check
            // below then passes in that same frame, so the last item's delay is never waited.
            if (m_Time <= 0 && m_Index < m_Items.Count)
            {
                // An empty m_Items spawns nothing and goes straight to the end check below.
                StageSpawnItem item = m_Items[m_Index];
                m_Index++;
                m_Time = item.m_DeltaTime;

                foreach (StageSpawnPoint point in item.m_Value)
                {
                    if (point.m_TranName == null || point.m_TranName == string.Empty)
                    {
                        continue;
                    }
                    if (point.Combine(base.transform, this.orgType))
                    {
                        for (int i = 0; i < point.m_Count; i++)
                        {
                            // The live count is taken again for each role, so newly created roles
                            // count toward the cap. E.g. a cap of 10 with 8 alive and m_Count 5
                            // creates 2 and skips 3.
                            if (GetLiveRoleCount() >= m_MaxCount)
                            {
                                continue;
                            }
                            Role role = SceneManager.RoleMan.CreateRoleGO(point.GetInfo(), false);
                            if (role == null)
                            {
                                Debug.LogWarning(DU.Warning("CreateRole Err", point.GetInfo().ObjectType));
                            }
                            else
                            {
                                m_Lives.Add(role);
                            }
                        }
                    }
                }
            }
            else
            {
                m_Time -= GameTime.deltaTime;
            }
            if (m_Index >= m_Items.Count)
            {
                m_State = StateEnd;
                StageExParam.ExParam(OnEnd);
            }
        }
        else if (m_State == StateEnd)
        {
            if (GetLiveRoleCount() <= 0)
            {
                To(StateAllDie, false);
            }
        }
    }

    /// <summary>
    /// Null entries and dead roles are skipped but stay in m_Lives until To clears it.
    /// </summary>
    private int GetLiveRoleCount()
    {
        if (m_Lives.Count == 0)
        {
            return 0;
        }
        int result = 0;
        for (int i = 0; i < m_Lives.Count; i++)
        {
            if (m_Lives[i] == null)
            {
                continue;
            }
            if (!m_Lives[i].IsDead())
            {
                result++;
            }
        }
        return result;
    }
    #endregion
}
[Serializable]
public class StageSpawnPoint
{
    public int m_Count;
    public string m_TranName;
    GameObjSpawn.SpawnInfo m_Info;
    public int ID;
    public int ObjectType;
    public string partroName;
    public string areaName;
    public int spawnManID;
    public int bevTreeID;
    public Role parentRole = null;
    public int hatredRuleID = 0;
    public int BornBev = 0;
    /// <summary>
    /// Copies this point's settings into the spawn info and places it at the child of parent named
    /// m_TranName, found with TransformUtility.findChild. It returns false and leaves the info
    /// unchanged when the name is empty or no such child exists.
    /// </summary>
    public bool Combine(Transform parent, ORG_TYPE orgType)
    {
        if (m_TranName == null || m_TranName == string.Empty)
        {
            return false;
        }
        Transform child = TransformUtility.findChild(parent, m_TranName);
        if (child == null)
        {
            Debug.LogWarning(DU.Warning("The Spawn Interval Point Wrong", m_TranName));
            return false;
        }

        m_Info.position = child.position;
        m_Info.rotation = child.rotation;
        m_Info.forward = child.forward;
        m_Info.ID = ID;
        m_Info.ObjectType = ObjectType;
        m_Info.orgType = orgType;
        m_Info.partroName = this.partroName;
        m_Info.areaName = this.areaName;

        m_Info.SType = GameObjSpawn.SpawnType.MONSTER;
        m_Info.spawnManID = this.spawnManID;
        m_Info.bevTreeID = this.bevTreeID;
        m_Info.hatredRuleID = this.hatredRuleID;
        m_Info.BornBev = this.BornBev;

        return true;
    }

    /// <summary>
    /// Returns the info as filled by the last successful Combine.
    /// </summary>
    public GameObjSpawn.SpawnInfo GetInfo()
    {
        return m_Info;
    }
}
