/*
 * Keeps the level components (StageState) of the loaded level. Each component registers itself in
 * Awake; on the next frame the manager restores every newly registered component from the current
 * scene's save (StageState.Read: a saved state, or else the component's initial command). While it
 * does so IsLoading is true, so behaviours can ignore the commands that restoring replays.
 * Components are found by id to send them commands, and GetSaveData collects the states of the
 * components that are saved, for the scene's save record.
 */
using UnityEngine;
using System.Collections.Generic;

public class StageManager : SingletonMono<StageManager>
{
    private List<StageState> m_lstStage = new List<StageState>();
    private List<StageState> m_lstPending = new List<StageState>();
    private bool m_bLoading = false;

    public void RegistStage(StageState stage)
    {
        if (stage == null || m_lstStage.Contains(stage))
        {
            return;
        }
        m_lstStage.Add(stage);
        m_lstPending.Add(stage);
    }

    public bool IsLoading()
    {
        return m_bLoading;
    }

    void Update()
    {
        m_lstStage.RemoveAll(s => s == null);
        if (m_lstPending.Count == 0)
        {
            return;
        }
        ReadPending();
    }

    /// <summary>
    /// Restores the components registered since the last call.
    /// </summary>
    public void ReadPending()
    {
        List<StageState> pending = new List<StageState>(m_lstPending);
        m_lstPending.Clear();
        m_bLoading = true;
        try
        {
            foreach (StageState stage in pending)
            {
                if (stage != null)
                {
                    stage.Read();
                }
            }
        }
        finally
        {
            m_bLoading = false;
        }
    }

    public StageState GetStage(int id)
    {
        StageState stage;
        StageState.FindStage(m_lstStage, id, out stage);
        return stage;
    }

    /// <summary>
    /// Sends a command to the component with the given id; false when there is none.
    /// </summary>
    public bool SendCmd(int id, int state)
    {
        StageState stage = GetStage(id);
        if (stage == null)
        {
            return false;
        }
        stage.SendCmd(state);
        return true;
    }

    /// <summary>
    /// The saved states of the level's components that take part in saving.
    /// </summary>
    public List<SaveData.SDStageState> GetSaveData()
    {
        List<SaveData.SDStageState> list = new List<SaveData.SDStageState>();
        foreach (StageState stage in m_lstStage)
        {
            if (stage == null || stage.m_IsDynamic || stage.id == 0)
            {
                continue;
            }
            SaveData.SDStageState data = stage.SaveData();
            if (data != null)
            {
                list.Add(data);
            }
        }
        return list;
    }
}
