/*
 * Keeps the ids of discovered roles and customs, each added at most once and only when matching
 * display data exists, and advances achievement progress. Unlocks and updates post a message
 * through the script manager. Finishing an achievement shows a tip, runs AchievementReward and
 * adds one step to its owner achievement, and records the cultures that link it. RecordEvent
 * takes the events of play (a kill, items gained, a level entered) to the achievements whose
 * condition names them. GetSDNote rebuilds both lists and writes saved flags,
 * indexes and progress back into the shared data singletons, so loading replaces state rather than
 * merging into it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 记录图鉴信息
/// </summary>
public class Handbook
{
    //已发现人物
    private List<int> m_lstRoleKnown = new List<int>();
    public List<int> RoleKnown { get { return m_lstRoleKnown; } }

    //已发现风俗
    private List<int> m_lstCultureKnown = new List<int>();
    public List<int> CultureKnown { get { return m_lstCultureKnown; } }

    public bool RecordRoleKnown(int id)
    {
        // A duplicate id returns false before any lookup, so the unlock message appears only once
        // per id.
        if (m_lstRoleKnown.Contains(id)) return false;
        RoleDisplayData.Data data = Singleton<RoleDisplayData>.GetInstance().GetRoleDisplayData(id);
        // Ids without display data are rejected and never enter the list.
        if (data == null) return false;
        ShowMessage("新图鉴解锁：" + data.Name);
        m_lstRoleKnown.Add(id);
        return true;
    }

    public bool SetRoleindex(int id, int index)
    {
        // Only roles already recorded can be updated.
        if (!m_lstRoleKnown.Contains(id)) return false;
        RoleDisplayData.Data data = Singleton<RoleDisplayData>.GetInstance().GetRoleDisplayData(id);
        if (data == null) return false;
        // The index is clamped to 0..3, so 5 becomes 3 and -1 becomes 0; it is stored on the
        // shared display data, not in this class.
        index = Mathf.Clamp(index, 0, 3);
        ShowMessage("图鉴信息更新！");
        data.Index = index;
        return true;
    }

    public bool ActiveRoleKnown(int id)
    {
        // Sets Active on the shared data without showing any message.
        if (!m_lstRoleKnown.Contains(id)) return false;
        RoleDisplayData.Data data = Singleton<RoleDisplayData>.GetInstance().GetRoleDisplayData(id);
        if (data == null) return false;
        data.Active = true;
        return true;
    }

    public bool RecordCulture(int id)
    {
        if (m_lstCultureKnown.Contains(id)) return false;
        CultureData.Data data = Singleton<CultureData>.GetInstance().GetData(id);
        if (data == null) return false;
        ShowMessage("新轶闻解锁：" + data.Name);
        m_lstCultureKnown.Add(id);
        return true;
    }

    public bool AddAchievementProgresss(int id, int progress)
    {
        AchievementData.AchData data = Singleton<AchievementData>.GetInstance().GetAchData(id);
        if (data == null)
            return false;

        // A finished achievement is left unchanged and returns false, so the completion steps
        // below run at most once.
        if (data.Finished) return false;

        data.Progress += progress;
        // Finished is read again after adding, so only the call that completes the achievement
        // reaches this branch.
        if (data.Finished)
        {
            ShowAchievementFinished(data);
            if (id == 20)
            {
                GameData.Instance.ScrMan.Exec(44, 1001102);
            }
            AchievementReward(data);
            // The cultures that link the achievement are told in the journal.
            foreach (CultureData.Data culture in Singleton<CultureData>.GetInstance().DATA.Values)
            {
                if (Array.IndexOf(culture.AchievementID, id) >= 0)
                    RecordCulture(culture.ID);
            }
            // A negative OwnerAch means there is no parent; otherwise the parent gains one step,
            // which can in turn complete it and climb further up the chain.
            if (data.OwnerAch >= 0)
                AddAchievementProgresss(data.OwnerAch, 1);
        }
        return true;
    }

    /// <summary>
    /// An event of play: a role slain (its monster id), items gained (their kind, count of them) or
    /// a level entered (its scene id). Each achievement whose condition names the event (its kind,
    /// and its id or 0 for any) grows by count.
    /// </summary>
    public void RecordEvent(AchievementData.ACH_CONDITION condition, int id, int count)
    {
        foreach (AchievementData.AchData data in Singleton<AchievementData>.GetInstance().Achievement.Values)
        {
            if (data.Condition == condition && (data.ConditionID == 0 || data.ConditionID == id))
                AddAchievementProgresss(data.ID, count);
        }
    }

    private void ShowMessage(string message)
    {
        GameData.Instance.ScrMan.Exec(10, message, 0);
    }

    void ShowAchievementFinished(AchievementData.AchData data)
    {
        AchTipPlane plane = Singleton<EZGUIManager>.GetInstance().GetGUI<AchTipPlane>();
        // If the tip panel is not found, the notice is skipped without error.
        if (plane != null)
        {
            plane.AddMessage("获得成就：" + data.Name, 3);
        }
    }

    void AchievementReward(AchievementData.AchData data)
    {
    }

    public void GetSDNote(SaveData.SDNote note)
    {
        // Both lists are cleared first, so saved ids that no longer have data are simply dropped.
        m_lstRoleKnown.Clear();
        m_lstCultureKnown.Clear();
        foreach (SaveData.NoteInfo info in note.roleKonwn)
        {
            RoleDisplayData.Data data = Singleton<RoleDisplayData>.GetInstance().GetRoleDisplayData(info.ID);
            if (data != null)
            {
                m_lstRoleKnown.Add(info.ID);
                data.Active = info.Active;
                data.Index = info.Index;
            }
        }
        foreach (SaveData.NoteInfo info in note.cultureKnown)
        {
            CultureData.Data data = Singleton<CultureData>.GetInstance().GetData(info.ID);
            if (data != null)
            {
                m_lstCultureKnown.Add(info.ID);
                data.Active = info.Active;
            }
        }
        foreach (SaveData.NoteInfo info in note.achievement)
        {
            AchievementData.AchData data = Singleton<AchievementData>.GetInstance().GetAchData(info.ID);
            if (data != null)
            {
                // Saved progress is read from the Index field of the note entry.
                data.Progress = info.Index;
                data.Active = info.Active;
            }
        }
    }
}
