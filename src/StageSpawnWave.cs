/*
 * Spawns roles in ordered groups from m_Items and tracks them until they die, firing handler lists
 * at begin, end and all-dead. An Active command rewinds the run. Update then spawns group 0 and
 * counts deaths each frame through UpdateLives. Once a group's death quota is met, Wait arms a
 * delay, and when that delay runs out NextItem spawns the next group. A WAVE run enters StateEnd
 * as soon as its last group spawns, and To(StateAllDie) finishes it once every tracked role is
 * gone, while a BOSS run cycles groups 1 onward until the role with spawn ID m_BossID dies.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("关卡2/刷怪/一波一波")]
public class StageSpawnWave : StageState
{
    /// <summary>
    /// Commands handled here on top of the negative ones in StageState; StateEnd is also the state
    /// held between the last spawn and the last death.
    /// </summary>
    protected const int StateActive  = 0;
    protected const int StateDisactive = 1;
    protected const int StateEnd = 2;
    protected const int StateAllDie = 3;
    public TYPE m_Type = TYPE.WAVE;
    public int m_BossID;
    /// <summary>
    /// One group: its spawn points, the delay before it spawns once Wait arms it, and how many
    /// deaths after it spawns are needed before the next delay starts (values below 1 count as 1).
    /// </summary>
    [System.Serializable]
    public class StageSpawnItem
    {
        public List<StageSpawnPoint> m_Value;
        public float m_AfterAWhile = 0;
        public int m_NeedDieCount = 1;
    }
    public enum TYPE
    {
        WAVE,
        BOSS,
    }
    public ORG_TYPE orgType= ORG_TYPE.OT_MONSTER;
    public List<StageSpawnItem> m_Items = new List<StageSpawnItem>();
    private List<Role> m_Lives = new List<Role>();
    private bool m_IsBossDie = false;
    /// <summary>
    /// Index of the next group to spawn; 0 means the current run has not spawned anything yet.
    /// </summary>
    private int m_Index = 0;
    
    public StageGateTriggerArgsCombine[] OnBegin;
    public StageGateTriggerArgsCombine[] OnEnd;
    public StageGateTriggerArgsCombine[] OnAllDie;

    BevUpdateAfterAWhile m_BevUpdateAfterAWhile = null;
    int m_NeedDieCount = 0;
    /// <summary>
    /// Deaths since the last group spawned, including deaths of survivors from earlier groups.
    /// </summary>
    int m_ThisWaveDieCount = 0;

    protected override void Awake()
    {
        base.Awake();

        CachePrefab();
    }

    private void CachePrefab()
    {
        foreach (StageSpawnItem item in m_Items)
        {
            foreach (StageSpawnPoint item2 in item.m_Value)
            {
                StageSpawnInterval.CachePrefab(item2.GetInfo());
            }
        }
    }

    public override bool Excute(StageGateTriggerArgs args)
    {
        if (false == base.Excute(args))
            return false;

        // With an empty m_Items an Active command changes nothing, and an already active run is
        // not restarted.
        if (args.State == StateActive && m_State != StateActive)
        {
            if (m_Items.Count >= 1)
            {
                // Drops roles that died in an earlier run, so they are not counted toward the
                // first group's quota in this run.
                UpdateLives();

                m_State = StateActive;
                m_BevUpdateAfterAWhile = null;
                m_Index = 0;
                m_IsBossDie = false;

                StageExParam.ExParam(OnBegin);
            }
        }
        else if (args.State == StateDisactive && m_State != StateDisactive)
        {
            m_State = StateDisactive;
            m_BevUpdateAfterAWhile = null;
            m_Index = 0;
            m_IsBossDie = false;
        }
        else if (args.State == StateAllDie && m_State != StateAllDie)
        {
            To(StateAllDie);
        }
        else if (args.State == StateEnd)
        {
            Excute(new StageGateTriggerArgs(null, StateActive));
        }

        return true;
    }
    /// <summary>
    /// Kills by setting the role's HP attribute to 0 through its attribute module.
    /// </summary>
    public static void Kill(Role role)
    {
        ModAttribute att = role.GetModule(MODULE_TYPE.MT_ATTRIBUTE) as ModAttribute;
        att.SetAttributeNum(ATTRIBUTE_TYPE.ATT_HP, 0f, true);
    }
    private void To(int state)
    {
        // Forces the all-dead outcome: survivors are killed and forgotten, the component goes
        // inactive and OnAllDie fires.
        if (state == StateAllDie)
        {
            m_State = StateDisactive;
            m_BevUpdateAfterAWhile = null;
            m_Index = 0;
            foreach (Role item in m_Lives)
            {
                Kill(item);
            }
            m_Lives.Clear();

            m_IsBossDie = false;
            StageExParam.ExParam(OnAllDie);
        }
    }
    private void Update()
    {
        if (m_State == StateActive)
        {
            // Index 0 means activation has just happened, so the first group spawns at once with
            // no delay.
            if(m_Index == 0)
            {
                NextItem();
            }
            else
            {
                m_ThisWaveDieCount += UpdateLives();

                // Only a BOSS run can set this flag, and it ends the run whatever groups remain.
                if(m_IsBossDie)
                {
                    ExEnd();
                }
                else if (m_BevUpdateAfterAWhile != null)
                {
                    // When the delay runs out the armed group spawns; in a WAVE run with 2 groups,
                    // spawning group 1 makes m_Index 2 and the run ends at once, leaving StateEnd
                    // to wait for survivors.
                    if (!m_BevUpdateAfterAWhile.Update())
                    {
                        NextItem();

                        if (m_Type == TYPE.BOSS)
                        {
                            // In a BOSS run with 3 groups, spawning group 2 makes m_Index 3, which
                            // resets to 1, so the next delay times group 1 again and group 0
                            // spawns only once per run.
                            if (m_Index >= m_Items.Count)
                            {
                                m_Index = 1;
                            }
                        }
                        else if (m_Type == TYPE.WAVE)
                        {
                            if (m_Index >= m_Items.Count)
                            {
                                ExEnd();
                            }
                        }
                    }
                }
                else
                {
                    // With no delay armed, the quota decides when Wait arms the next one; in a
                    // single-group BOSS run Wait arms nothing and is reached again every frame.
                    if(m_ThisWaveDieCount >= m_NeedDieCount)
                    {
                        Wait();
                    }
                }
            }
        }
        else if(m_State == StateEnd)
        {
            // No more groups spawn in StateEnd; the run finishes once every tracked role has died
            // or been destroyed.
            UpdateLives();
            if (m_Lives.Count <= 0)
            {
                To(StateAllDie);
            }
        }
    }

    private void ExEnd()
    {
        m_State = StateEnd;

        StageExParam.ExParam(OnEnd);
    }

    private void Wait()
    {
        if (m_Type == TYPE.BOSS)
        {
            if (m_Index >= m_Items.Count)
            {
                this.m_Index = 1;
            }
            // With only the opening item there is nothing to loop, so no further wave is timed.
            if (m_Index < m_Items.Count)
            {
                StageSpawnItem item = this.m_Items[this.m_Index];
                m_BevUpdateAfterAWhile = new BevUpdateAfterAWhile(item.m_AfterAWhile);
            }
        }
        else if (m_Type == TYPE.WAVE)
        {
            if (m_Index >= m_Items.Count)
            {
                ExEnd();
            }
            else
            {
                StageSpawnItem item = this.m_Items[this.m_Index];
                m_BevUpdateAfterAWhile = new BevUpdateAfterAWhile(item.m_AfterAWhile);
            }
        }
    }

    public void NextItem()
    {
        // Clearing the timer means the next delay is armed only by Wait, after this group's quota
        // is met.
        m_BevUpdateAfterAWhile = null;

        StageSpawnItem item = this.m_Items[this.m_Index];
        m_NeedDieCount = item.m_NeedDieCount;

        if(m_NeedDieCount < 1)
        {
            m_NeedDieCount = 1;
        }
        m_ThisWaveDieCount = 0;

        // m_Index moves on before spawning, so it now names the group the next Wait will time.
        m_Index++;
        foreach (StageSpawnPoint point2 in item.m_Value)
        {
            // Points with no transform name are skipped; the others are combined with this
            // transform and orgType, then spawn m_Count roles each, and every role is added to
            // m_Lives.
            if (point2.m_TranName != null && point2.m_TranName != string.Empty)
            {
                point2.Combine(base.transform, orgType);

                for (int j = 0; j < point2.m_Count; j++)
                {
                    Role role = SceneManager.RoleMan.CreateRoleGO(point2.GetInfo(), false);
                    m_Lives.Add(role);
                }
            }
        }
    }
    /// <summary>
    /// Counts tracked roles that are non-null and not dead, without changing m_Lives.
    /// </summary>
    int GetLiveRoleCount()
    {
        if(m_Lives.Count == 0)
        {
            return 0;
        }

        int result = 0;
        for(int i = 0; i < m_Lives.Count; ++i)
        {
            if(m_Lives[i] == null)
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
    int UpdateLives()
    {
        if (m_Lives.Count <= 0)
        {
            return 0;
        }

        int result = 0;

        // i advances only when a role stays, because Remove shifts the next entry into slot i; the
        // result is how many null or dead roles were removed.
        for (int i = 0; i < m_Lives.Count; )
        {
            Role role = m_Lives[i];

            if (role == null)
            {
                m_Lives.Remove(role);
                result++;
            }
            else if(role.IsDead())
            {
                // The boss flag stays set until the run is reset, and it is set only in a BOSS
                // run, by a dead role whose spawn ID equals m_BossID.
                if (!m_IsBossDie)
                {
                    m_IsBossDie = m_Type == TYPE.BOSS && role.SpawnInfo.ID == this.m_BossID;
                }
                m_Lives.Remove(role);
                result++;
            }
            else
            {
                i++;
            }
        }

        return result;
    }
}
