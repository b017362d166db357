/*
 * Saves the running game into one of five slots (auto and four manual ones) and loads it back.
 * Save gathers the player's scene, position and facing, the hero's items, the saved int table,
 * the states of the current level's components and the records of its operables (kept per scene
 * in SDManager.SDSave, so scenes visited before keep theirs), the journal notes, the multiverse
 * cooldowns and last portal, the finished help steps, the growth data (with the talisman energy),
 * the player's attributes (money, health, mana, level, souls ...), talents and brewing record
 * and the ambience widgets played, and writes them to <persistentDataPath>/Save/save_<slot>.sav.
 * Load reads a slot: a missing or broken file
 * leaves the game as it is and returns false; otherwise the save becomes SDManager.SDSave, the
 * items, int table, journal, multiverse record, help steps, growth data, attributes, talents
 * and brewing record are restored and the saved scene is loaded, where the level components read
 * their states back; once the level is there (OnLevelLoaded) the operables take their records,
 * the player is put where he was and the widgets play again.
 * Manual saving is allowed only in scenes whose table row says so (IsCanMudalSave).
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityUtility;

public class SaveLoadManager
{
    public enum tagSL
    {
        Save_Auto = 0,
        Save_0 = 0,
        Save_One = 1,
        Save_Two = 2,
        Save_Three = 3,
        Save_Four = 4,
    }

    static Dictionary<tagSL, SaveInfo> s_mapInfoCache = new Dictionary<tagSL, SaveInfo>();
    static bool s_bKeyLocked;
    // A save being loaded: its place and operable records apply once its level is there.
    static SaveData s_cLoading;

    /// <summary>
    /// Set while the save/load screen holds the keys; the screen clears it when it closes.
    /// </summary>
    public static void SetKey(bool locked)
    {
        s_bKeyLocked = locked;
    }

    public static string SaveFolder
    {
        get { return Application.persistentDataPath + "/Save"; }
    }

    public static string GetSavePath(tagSL slot)
    {
        return SaveFolder + "/save_" + (int)slot + ".sav";
    }

    public static tagSL SystemtagToSL(SystemTag tag)
    {
        switch (tag)
        {
            case SystemTag.SAVE_CHILD_ONE:
            case SystemTag.LOAD_CHILD_ONE:
                return tagSL.Save_One;
            case SystemTag.SAVE_CHILD_TWO:
            case SystemTag.LOAD_CHILD_TWO:
                return tagSL.Save_Two;
            case SystemTag.SAVE_CHILD_THREE:
            case SystemTag.LOAD_CHILD_THREE:
                return tagSL.Save_Three;
            case SystemTag.SAVE_CHILD_FOUR:
            case SystemTag.LOAD_CHILD_FOUR:
                return tagSL.Save_Four;
            default:
                return tagSL.Save_Auto;
        }
    }

    public static bool IsCanMudalSave()
    {
        return SceneManager.scenenInfo != null && SceneManager.scenenInfo.isCanMudalSave;
    }

    public static bool IsHaveSavedata()
    {
        foreach (tagSL slot in new tagSL[] { tagSL.Save_Auto, tagSL.Save_One, tagSL.Save_Two, tagSL.Save_Three, tagSL.Save_Four })
        {
            if (SDManager.GetSaveInfo(slot) != null)
                return true;
        }
        return false;
    }

    /// <summary>
    /// Writes the running game into a slot; null when it could not be written.
    /// </summary>
    public static SaveInfo Save(tagSL slot)
    {
        SaveData data = SDManager.SDSave ?? new SaveData();

        SceneInfo scene = SceneManager.scenenInfo;
        if (scene != null)
        {
            data.SceneID = scene.id;
            SaveData.SDSceneDate sceneData = data.GetScene(scene.id);
            sceneData.StageStateList = SingletonMono<StageManager>.GetInstance().GetSaveData();
            sceneData.OperableList = SDManager.GetOperableSaveData();
        }
        data.Items.Clear();
        foreach (KeyValuePair<ulong, CItemBase> pair in GameData.Instance.ItemMan.GetItemsByOwner(ItemOwner.ITO_HEROFOLDER))
        {
            SaveData.SDItem item = new SaveData.SDItem();
            item.ID = pair.Key;
            item.StaticID = pair.Value.ITEM_STATIC_ID;
            data.Items.Add(item);
        }
        data.Hash = new Dictionary<int, int>(GameData.Instance.HashTable);
        if (Player.Instance != null)
        {
            data.Note = MakeNote(Player.Instance.SystemHandbook);
            data.Multiverse = MultiverseSpaceData.GetMultiverseSpaceSD(Player.Instance);
            data.Help = HelpSaveData.GetHelpSD(Player.Instance);
            data.RoleGrow = RoleGrowDataSaveData.GetRoleGrowDataSaveSD(Player.Instance);
            data.Adept = AdeptTalentSaveData.GetAdeptTalentSD(Player.Instance);
            data.Mixture = MixtureSmeltSaveData.GetMxtrSmltSD(Player.Instance);
            data.Attributes.Clear();
            for (int i = 0; i < (int)ATTRIBUTE_TYPE.ATT_COUNT; i++)
                data.Attributes.Add(Player.Instance.m_cModAttribute.GetAttributeValue((ATTRIBUTE_TYPE)i));
        }
        if (Player.Instance != null && Player.Instance.GetTrans() != null)
        {
            data.PlayerPos = Player.Instance.GetPos();
            data.PlayerRotY = Player.Instance.GetTrans().eulerAngles.y;
        }

        // Taking the widgets' snapshot holds the widget timers until the file is written.
        data.Fantasy = SDFantasyExecuteData.GetFantasyExecuteDataSD();

        data.Info = new SaveInfo();
        data.Info.ShowIndex = slot;
        data.Info.MapName = scene != null ? scene.mapName : string.Empty;
        data.Info.SaveTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

        CSerializer cs = new CSerializer();
        cs.BeginWrite();
        data.Write(cs);
        byte[] bytes = cs.GetWriteBytes();
        cs.EndWrite();
        FantasyAssist.Instance.TimerMan.TimePause(false);

        try
        {
            Directory.CreateDirectory(SaveFolder);
            new CFile(GetSavePath(slot)).WriteBytesAll(bytes);
        }
        catch (Exception e)
        {
            Debug.LogError("SaveLoadManager: cannot write " + GetSavePath(slot) + ": " + e.Message);
            return null;
        }

        SDManager.SDSave = data;
        s_mapInfoCache[slot] = data.Info;
        Debug.Log("Saved slot " + slot + " (" + data.Info.MapName + ", " + data.Info.SaveTime + ")");
        return data.Info;
    }

    /// <summary>
    /// Loads a slot into the running game. False (and nothing changed) when the slot is empty or
    /// its file is broken.
    /// </summary>
    public static bool Load(tagSL slot)
    {
        SaveData data = ReadFile(slot);
        if (data == null)
            return false;

        SDManager.SDSave = data;
        GameData.Instance.ItemMan.Clear();
        foreach (SaveData.SDItem item in data.Items)
            GameData.Instance.ItemMan.RestoreItem(item.ID, item.StaticID, ItemOwner.ITO_HEROFOLDER);
        GameData.Instance.HashTable.Clear();
        foreach (KeyValuePair<int, int> pair in data.Hash)
            GameData.Instance.HashChange(pair.Key, pair.Value);
        if (Player.Instance != null)
        {
            // A load from the death screen brings the player back first (Revive resets the modules).
            if (Player.Instance.IsDead() || Player.Instance.IsDieing())
                Player.Instance.Revive();
            Player.Instance.SystemHandbook.GetSDNote(data.Note);
            ModMultiverseSpace spaces = Player.Instance.GetModule(MODULE_TYPE.MT_MULTIVERSESPACE) as ModMultiverseSpace;
            if (spaces != null)
                spaces.PushSaveData(data.Multiverse);
            Player.Instance._helpBase.PushData(data.Help);
            Player.Instance.m_RoleGrowDatas = data.RoleGrow;
            Singleton<EZGUIManager>.GetInstance().GetGUI<PropsPlane>().RefreshKeys();
            Player.Instance.m_cAdeptSystem.PushSaveData(data.Adept);
            Player.Instance.m_cMixtureSmelt.PushSaveData(data.Mixture);
            // The talisman energy is kept in the growth data (FuNum), which the gauge writes back.
            float energy = data.RoleGrow.FuNum;
            Player.Instance.SystemFigure.ClearFigureEnergy();
            Player.Instance.SystemFigure.AddFigureEnergy(energy);
            // From the last attribute down: a maximum (ATT_MAXHP, ATT_MAXMP) is set before the
            // value it holds.
            for (int i = data.Attributes.Count - 1; i > 0; i--)
                Player.Instance.m_cModAttribute.SetAttributeNum((ATTRIBUTE_TYPE)i, data.Attributes[i], false);
        }

        SceneInfo scene = GameData.Instance != null && GameData.Instance.cacheData != null
            ? GameData.Instance.cacheData.getSceneInfo(data.SceneID) : null;
        Debug.Log("Loaded slot " + slot + " (" + data.Info.MapName + ", " + data.Info.SaveTime + ")");
        if (scene != null)
        {
            // The saved scene becomes the current one and is loaded (at the end of the frame);
            // once it is there (OnLevelLoaded) the player is put where he was saved.
            SceneManager.scenenInfo = scene;
            s_cLoading = data;
            SceneManager.LoadLevel(scene.name, true, false, false);
        }
        else
            ApplyToLevel(data);
        return true;
    }

    /// <summary>
    /// SceneManager calls this when a level has loaded and the player stands at its start point:
    /// a save loaded into this level puts the player where he was saved and gives the level's
    /// operables their records.
    /// </summary>
    public static void OnLevelLoaded()
    {
        SaveData data = s_cLoading;
        s_cLoading = null;
        if (data != null)
            ApplyToLevel(data);
    }

    static void ApplyToLevel(SaveData data)
    {
        if (Player.Instance != null && Player.Instance.GetTrans() != null)
        {
            Player.Instance.GetTrans().position = data.PlayerPos;
            Player.Instance.GetTrans().rotation = Quaternion.Euler(0f, data.PlayerRotY, 0f);
        }
        SDManager.RestoreOperables();
        // The widgets that were playing play again in the loaded level (those of other scenes wait
        // for theirs).
        FantasyGod.Instance.Actor.PushSaveData(data.Fantasy);
    }

    /// <summary>
    /// The journal as saved: each known role with its shown flag and page, each known culture
    /// with its flag, and every achievement begun or shown with its progress (in Index).
    /// </summary>
    static SaveData.SDNote MakeNote(Handbook book)
    {
        SaveData.SDNote note = new SaveData.SDNote();
        foreach (int id in book.RoleKnown)
        {
            RoleDisplayData.Data role = Singleton<RoleDisplayData>.GetInstance().GetRoleDisplayData(id);
            if (role != null)
                note.roleKonwn.Add(NewNote(id, role.Active, role.Index));
        }
        foreach (int id in book.CultureKnown)
        {
            CultureData.Data culture = Singleton<CultureData>.GetInstance().GetData(id);
            if (culture != null)
                note.cultureKnown.Add(NewNote(id, culture.Active, 0));
        }
        foreach (KeyValuePair<int, AchievementData.AchData> pair in Singleton<AchievementData>.GetInstance().Achievement)
        {
            if (pair.Value.Progress > 0 || pair.Value.Active)
                note.achievement.Add(NewNote(pair.Key, pair.Value.Active, pair.Value.Progress));
        }
        return note;
    }

    static SaveData.NoteInfo NewNote(int id, bool active, int index)
    {
        SaveData.NoteInfo info = new SaveData.NoteInfo();
        info.ID = id;
        info.Active = active;
        info.Index = index;
        return info;
    }

    /// <summary>
    /// The whole save of a slot, or null for a missing or broken file. A good header is kept, so
    /// the screens get the same SaveInfo until the slot is saved again.
    /// </summary>
    public static SaveData ReadFile(tagSL slot)
    {
        byte[] bytes = new CFile(GetSavePath(slot)).ReadBytesAll();
        if (bytes == null)
        {
            s_mapInfoCache.Remove(slot);
            return null;
        }

        SaveData data = new SaveData();
        CSerializer cs = new CSerializer();
        try
        {
            cs.BeginRead(bytes);
            data.Read(cs);
        }
        catch (Exception e)
        {
            Debug.LogWarning("SaveLoadManager: broken save " + GetSavePath(slot) + ": " + e.Message);
            s_mapInfoCache.Remove(slot);
            return null;
        }
        finally
        {
            cs.EndRead();
        }

        SaveInfo cached;
        if (s_mapInfoCache.TryGetValue(slot, out cached) && cached.SaveTime == data.Info.SaveTime)
            data.Info = cached;
        else
            s_mapInfoCache[slot] = data.Info;
        return data;
    }
}
