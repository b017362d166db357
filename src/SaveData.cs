/*
 * Everything one save holds: its header (SaveInfo), the scene the player was in with the player's
 * position and facing, the hero's items (instance id and item kind), the game's saved int table
 * (GameData.HashTable), the saved states of every scene visited (per scene id, so a scene comes
 * back as it was left: its level components' states and its operables' records), and the journal
 * notes (known roles and cultures, achievement progress), the multiverse cooldowns and last portal
 * (MultiverseSpaceData), the finished help steps (HelpSaveData), the player's growth data
 * (RoleGrowDataSaveData), the player's attributes (by ATTRIBUTE_TYPE), talents
 * (AdeptTalentSaveData), brewing record (MixtureSmeltSaveData) and the ambience widgets played
 * (SDFantasyExecuteData); the snapshot classes go by their public fields in declaration order.
 * Write and Read give the binary form of a save file through CSerializer, in this order: version,
 * header, scene id, position, facing, items, int table, scenes, notes, multiverse, help, growth,
 * attributes, talents, brewing, widgets.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityUtility;

public class SaveData
{
    public const int VERSION = 6;

    // Kinds of operable records in a file: the base fields only, or a chest's or a herb's.
    const int OPERABLE_BASE = 0;
    const int OPERABLE_CHEST = 1;
    const int OPERABLE_HERBAL = 2;

    public class SDStageState
    {
        public int ID;
        public int State;
    }

    public class SDSceneDate
    {
        public int SceneID;
        public List<SDStageState> StageStateList = new List<SDStageState>();
        public List<OperableSaveDataBase> OperableList = new List<OperableSaveDataBase>();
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

    public class SDItem
    {
        public ulong ID;
        public ulong StaticID;
    }

    public SaveInfo Info = new SaveInfo();
    public int SceneID;
    public Vector3 PlayerPos;
    public float PlayerRotY;
    public List<SDItem> Items = new List<SDItem>();
    public Dictionary<int, int> Hash = new Dictionary<int, int>();
    public Dictionary<int, SDSceneDate> Scenes = new Dictionary<int, SDSceneDate>();
    public SDNote Note = new SDNote();
    public MultiverseSpaceData Multiverse = new MultiverseSpaceData();
    public HelpSaveData Help = new HelpSaveData();
    public RoleGrowDataSaveData RoleGrow = new RoleGrowDataSaveData();
    // The player's attributes, by ATTRIBUTE_TYPE.
    public List<float> Attributes = new List<float>();
    public AdeptTalentSaveData Adept = new AdeptTalentSaveData();
    public MixtureSmeltSaveData Mixture = new MixtureSmeltSaveData();
    public SDFantasyExecuteData Fantasy = new SDFantasyExecuteData();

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

        cs.Write(Items.Count);
        foreach (SDItem item in Items)
        {
            cs.Write((int)item.ID);
            cs.Write((int)item.StaticID);
        }

        cs.Write(Hash.Count);
        foreach (KeyValuePair<int, int> pair in Hash)
        {
            cs.Write(pair.Key);
            cs.Write(pair.Value);
        }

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
            cs.Write(scene.OperableList.Count);
            foreach (OperableSaveDataBase op in scene.OperableList)
                WriteOperable(cs, op);
        }

        WriteNotes(cs, Note.roleKonwn);
        WriteNotes(cs, Note.cultureKnown);
        WriteNotes(cs, Note.achievement);

        cs.Write(Multiverse.cdDatas.SimpleTime);
        cs.Write(Multiverse.cdDatas.HardTime);
        ModMultiverseSpace.LastEnterData last = Multiverse.lastDatas;
        cs.Write(last.mapID);
        cs.Write(new Vector3(last.atposX, last.atposY, last.atposZ));
        cs.Write(last.rotY);
        cs.Write(Help._helpGroup.Count);
        foreach (KeyValuePair<int, bool> pair in Help._helpGroup)
        {
            cs.Write(pair.Key);
            cs.Write(pair.Value);
        }
        WriteFields(cs, RoleGrow);
        cs.Write(Attributes.Count);
        foreach (float v in Attributes)
            cs.Write(v);
        WriteValue(cs, typeof(AdeptTalentSaveData), Adept);
        WriteValue(cs, typeof(MixtureSmeltSaveData), Mixture);
        WriteValue(cs, typeof(SDFantasyExecuteData), Fantasy);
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

        Items.Clear();
        int itemCount = ReadCount(cs);
        for (int i = 0; i < itemCount; i++)
        {
            SDItem item = new SDItem();
            item.ID = (ulong)cs.ReadInt32();
            item.StaticID = (ulong)cs.ReadInt32();
            Items.Add(item);
        }

        Hash.Clear();
        int hashCount = ReadCount(cs);
        for (int i = 0; i < hashCount; i++)
        {
            int key = cs.ReadInt32();
            Hash[key] = cs.ReadInt32();
        }

        Scenes.Clear();
        int sceneCount = ReadCount(cs);
        for (int i = 0; i < sceneCount; i++)
        {
            SDSceneDate scene = new SDSceneDate();
            scene.SceneID = cs.ReadInt32();
            int stateCount = ReadCount(cs);
            for (int j = 0; j < stateCount; j++)
            {
                SDStageState state = new SDStageState();
                state.ID = cs.ReadInt32();
                state.State = cs.ReadInt32();
                scene.StageStateList.Add(state);
            }
            int opCount = ReadCount(cs);
            for (int j = 0; j < opCount; j++)
                scene.OperableList.Add(ReadOperable(cs));
            Scenes[scene.SceneID] = scene;
        }

        Note = new SDNote();
        ReadNotes(cs, Note.roleKonwn);
        ReadNotes(cs, Note.cultureKnown);
        ReadNotes(cs, Note.achievement);

        Multiverse = new MultiverseSpaceData();
        Multiverse.cdDatas.SimpleTime = cs.ReadFloat();
        Multiverse.cdDatas.HardTime = cs.ReadFloat();
        string map = cs.ReadStr();
        Vector3 at = cs.ReadVector3();
        Multiverse.lastDatas.SetData(map, at.x, at.y, at.z, cs.ReadFloat());
        Help = new HelpSaveData();
        int helpCount = ReadCount(cs);
        for (int i = 0; i < helpCount; i++)
            Help._helpGroup[cs.ReadInt32()] = cs.ReadBool();
        RoleGrow = new RoleGrowDataSaveData();
        ReadFields(cs, RoleGrow);
        Attributes.Clear();
        int attributeCount = ReadCount(cs);
        for (int i = 0; i < attributeCount; i++)
            Attributes.Add(cs.ReadFloat());
        Adept = (AdeptTalentSaveData)ReadValue(cs, typeof(AdeptTalentSaveData));
        Mixture = (MixtureSmeltSaveData)ReadValue(cs, typeof(MixtureSmeltSaveData));
        Fantasy = (SDFantasyExecuteData)ReadValue(cs, typeof(SDFantasyExecuteData));
    }

    /// <summary>
    /// The public fields of a snapshot, in declaration order.
    /// </summary>
    static void WriteFields(CSerializer cs, object o)
    {
        foreach (FieldInfo f in o.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
            WriteValue(cs, f.FieldType, f.GetValue(o));
    }

    static void ReadFields(CSerializer cs, object o)
    {
        foreach (FieldInfo f in o.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
            f.SetValue(o, ReadValue(cs, f.FieldType));
    }

    /// <summary>
    /// One value of a snapshot: a bool, int, float, ulong, string or enum; a struct or a class by
    /// its public fields; an array, a list or a dictionary by its count and entries; an object
    /// field by the name of its value's type, then the value. A class, array, list, dictionary or
    /// object comes after whether it is there (null, or not [Serializable]).
    /// </summary>
    static void WriteValue(CSerializer cs, Type t, object v)
    {
        if (t == typeof(bool)) cs.Write((bool)v);
        else if (t == typeof(int)) cs.Write((int)v);
        else if (t == typeof(float)) cs.Write((float)v);
        else if (t == typeof(ulong)) cs.Write(v.ToString());
        else if (t == typeof(string)) cs.Write((string)v ?? string.Empty);
        else if (t.IsEnum) cs.Write(Convert.ToInt32(v));
        else if (t.IsValueType) WriteFields(cs, v);
        else
        {
            // Only [Serializable] values are kept; a scene object is saved as not there.
            bool there = v != null && v.GetType().IsSerializable;
            cs.Write(there);
            if (!there)
                return;
            if (t == typeof(object))
            {
                cs.Write(v.GetType().AssemblyQualifiedName);
                WriteValue(cs, v.GetType(), v);
            }
            else if (v is IDictionary)
            {
                Type[] kv = t.GetGenericArguments();
                cs.Write(((IDictionary)v).Count);
                foreach (DictionaryEntry e in (IDictionary)v)
                {
                    WriteValue(cs, kv[0], e.Key);
                    WriteValue(cs, kv[1], e.Value);
                }
            }
            else if (v is IList)
            {
                Type item = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                cs.Write(((IList)v).Count);
                foreach (object e in (IList)v)
                    WriteValue(cs, item, e);
            }
            else
                WriteFields(cs, v);
        }
    }

    static object ReadValue(CSerializer cs, Type t)
    {
        if (t == typeof(bool)) return cs.ReadBool();
        if (t == typeof(int)) return cs.ReadInt32();
        if (t == typeof(float)) return cs.ReadFloat();
        if (t == typeof(ulong)) return ulong.Parse(cs.ReadStr());
        if (t == typeof(string)) return cs.ReadStr();
        if (t.IsEnum) return Enum.ToObject(t, cs.ReadInt32());
        if (t.IsValueType)
        {
            object boxed = Activator.CreateInstance(t);
            ReadFields(cs, boxed);
            return boxed;
        }
        if (!cs.ReadBool())
            return null;
        if (t == typeof(object))
        {
            string name = cs.ReadStr();
            Type type = Type.GetType(name);
            if (type == null)
                throw new System.IO.InvalidDataException("value type " + name);
            return ReadValue(cs, type);
        }
        if (t.IsArray)
        {
            Array array = Array.CreateInstance(t.GetElementType(), ReadCount(cs));
            for (int i = 0; i < array.Length; i++)
                array.SetValue(ReadValue(cs, t.GetElementType()), i);
            return array;
        }
        object o = Activator.CreateInstance(t);
        if (o is IDictionary)
        {
            Type[] kv = t.GetGenericArguments();
            int count = ReadCount(cs);
            for (int i = 0; i < count; i++)
            {
                object key = ReadValue(cs, kv[0]);
                ((IDictionary)o)[key] = ReadValue(cs, kv[1]);
            }
        }
        else if (o is IList)
        {
            Type item = t.GetGenericArguments()[0];
            int count = ReadCount(cs);
            for (int i = 0; i < count; i++)
                ((IList)o).Add(ReadValue(cs, item));
        }
        else
            ReadFields(cs, o);
        return o;
    }

    /// <summary>
    /// A count read from the file; a negative one is a broken file.
    /// </summary>
    static int ReadCount(CSerializer cs)
    {
        int count = cs.ReadInt32();
        if (count < 0)
            throw new System.IO.InvalidDataException("negative count " + count);
        return count;
    }

    static void WriteOperable(CSerializer cs, OperableSaveDataBase op)
    {
        OperableChestSaveData chest = op as OperableChestSaveData;
        OperableHerbalSaveData herbal = op as OperableHerbalSaveData;
        cs.Write(chest != null ? OPERABLE_CHEST : herbal != null ? OPERABLE_HERBAL : OPERABLE_BASE);

        cs.Write(op.id);
        cs.Write((int)op.type);
        cs.Write(op.bState);
        cs.Write(op.index);
        cs.Write(op.useAble);

        if (chest != null)
            WriteOperableExtra(cs, chest._bState, chest.SpawnInfoId, chest._bAni, chest.DropItemIDList);
        else if (herbal != null)
            WriteOperableExtra(cs, herbal._bState, herbal.SpawnInfoId, herbal._bAni, herbal.DropItemIDList);
    }

    static void WriteOperableExtra(CSerializer cs, bool state, int spawnId, bool ani, List<int> drops)
    {
        cs.Write(state);
        cs.Write(spawnId);
        cs.Write(ani);
        cs.Write(drops.Count);
        foreach (int v in drops)
            cs.Write(v);
    }

    static OperableSaveDataBase ReadOperable(CSerializer cs)
    {
        int kind = cs.ReadInt32();
        OperableSaveDataBase op;
        if (kind == OPERABLE_CHEST)
            op = new OperableChestSaveData();
        else if (kind == OPERABLE_HERBAL)
            op = new OperableHerbalSaveData();
        else if (kind == OPERABLE_BASE)
            op = new OperableSaveDataBase();
        else
            throw new System.IO.InvalidDataException("operable kind " + kind);

        op.id = cs.ReadInt32();
        op.type = (OperableItemBase.OperableItemType)cs.ReadInt32();
        op.bState = cs.ReadBool();
        op.index = cs.ReadInt32();
        op.useAble = cs.ReadBool();

        OperableChestSaveData chest = op as OperableChestSaveData;
        OperableHerbalSaveData herbal = op as OperableHerbalSaveData;
        if (chest != null)
        {
            chest._bState = cs.ReadBool();
            chest.SpawnInfoId = cs.ReadInt32();
            chest._bAni = cs.ReadBool();
            ReadInts(cs, chest.DropItemIDList);
        }
        else if (herbal != null)
        {
            herbal._bState = cs.ReadBool();
            herbal.SpawnInfoId = cs.ReadInt32();
            herbal._bAni = cs.ReadBool();
            ReadInts(cs, herbal.DropItemIDList);
        }
        return op;
    }

    static void ReadInts(CSerializer cs, List<int> list)
    {
        list.Clear();
        int count = ReadCount(cs);
        for (int i = 0; i < count; i++)
            list.Add(cs.ReadInt32());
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
        int count = ReadCount(cs);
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
