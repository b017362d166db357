/*
 * Everything one save holds: its header (SaveInfo), the scene the player was in with the player's
 * position and facing, the saved states of the level components of every scene visited (per scene
 * id, so a scene comes back as it was left), and the journal notes (known roles and cultures,
 * achievement progress). Write and Read give the binary form of a save file through CSerializer,
 * in this order: version, header, scene id, position, facing, scenes, notes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityUtility;

public class SaveData
{
    public const int VERSION = 1;

    public class SDStageState
    {
        public int ID;
        public int State;
    }

    public class SDSceneDate
    {
        public int SceneID;
        public List<SDStageState> StageStateList = new List<SDStageState>();
    }

    public class NoteInfo
    {
        public int ID;
        public bool Active;
        public int Index;
    }

    public class SDNote
    {
        public List<NoteInfo> roleKonwn = new List<NoteInfo>();
        public List<NoteInfo> cultureKnown = new List<NoteInfo>();
        public List<NoteInfo> achievement = new List<NoteInfo>();
    }

    public SaveInfo Info = new SaveInfo();
    public int SceneID;
    public Vector3 PlayerPos;
    public float PlayerRotY;
    public Dictionary<int, SDSceneDate> Scenes = new Dictionary<int, SDSceneDate>();
    public SDNote Note = new SDNote();

    /// <summary>
    /// The record of one scene, made when it is first asked for.
    /// </summary>
    public SDSceneDate GetScene(int sceneId)
    {
        SDSceneDate scene;
        if (!Scenes.TryGetValue(sceneId, out scene))
        {
            scene = new SDSceneDate();
            scene.SceneID = sceneId;
            Scenes.Add(sceneId, scene);
        }
        return scene;
    }

    public void Write(CSerializer cs)
    {
        cs.Write(VERSION);
        cs.Write((int)Info.ShowIndex);
        cs.Write(Info.MapName);
        cs.Write(Info.SaveTime);

        cs.Write(SceneID);
        cs.Write(PlayerPos);
        cs.Write(PlayerRotY);

        cs.Write(Scenes.Count);
        foreach (SDSceneDate scene in Scenes.Values)
        {
            cs.Write(scene.SceneID);
            cs.Write(scene.StageStateList.Count);
            foreach (SDStageState state in scene.StageStateList)
            {
                cs.Write(state.ID);
                cs.Write(state.State);
            }
        }

        WriteNotes(cs, Note.roleKonwn);
        WriteNotes(cs, Note.cultureKnown);
        WriteNotes(cs, Note.achievement);
    }

    /// <summary>
    /// Throws (EndOfStreamException, InvalidDataException) on a cut or foreign file; the caller
    /// treats that as a broken save.
    /// </summary>
    public void Read(CSerializer cs)
    {
        int version = cs.ReadInt32();
        if (version != VERSION)
            throw new System.IO.InvalidDataException("save version " + version);

        Info = new SaveInfo();
        Info.ShowIndex = (SaveLoadManager.tagSL)cs.ReadInt32();
        Info.MapName = cs.ReadStr();
        Info.SaveTime = cs.ReadStr();

        SceneID = cs.ReadInt32();
        PlayerPos = cs.ReadVector3();
        PlayerRotY = cs.ReadFloat();

        Scenes.Clear();
        int sceneCount = cs.ReadInt32();
        for (int i = 0; i < sceneCount; i++)
        {
            SDSceneDate scene = new SDSceneDate();
            scene.SceneID = cs.ReadInt32();
            int stateCount = cs.ReadInt32();
            for (int j = 0; j < stateCount; j++)
            {
                SDStageState state = new SDStageState();
                state.ID = cs.ReadInt32();
                state.State = cs.ReadInt32();
                scene.StageStateList.Add(state);
            }
            Scenes[scene.SceneID] = scene;
        }

        Note = new SDNote();
        ReadNotes(cs, Note.roleKonwn);
        ReadNotes(cs, Note.cultureKnown);
        ReadNotes(cs, Note.achievement);
    }

    static void WriteNotes(CSerializer cs, List<NoteInfo> list)
    {
        cs.Write(list.Count);
        foreach (NoteInfo info in list)
        {
            cs.Write(info.ID);
            cs.Write(info.Active);
            cs.Write(info.Index);
        }
    }

    static void ReadNotes(CSerializer cs, List<NoteInfo> list)
    {
        list.Clear();
        int count = cs.ReadInt32();
        for (int i = 0; i < count; i++)
        {
            NoteInfo info = new NoteInfo();
            info.ID = cs.ReadInt32();
            info.Active = cs.ReadBool();
            info.Index = cs.ReadInt32();
            list.Add(info);
        }
    }
}
