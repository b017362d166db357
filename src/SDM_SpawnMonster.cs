/*
 * Holds monster spawn records, each wrapping a GameObjSpawn.SpawnInfo. Records are either loaded
 * in bulk from the Spawn_Monster_Data config or built one at a time at runtime. ReadData rebuilds
 * the list, and GetDataByID then finds a record by its ID.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityUtility;

public class SD_Base
{

};

public class SDM_SpawnMonster
{
    public class SD_SpawnMonster : SD_Base
    {
		public int ID;
        public int SpawnPointId;
        public GameObjSpawn.SpawnInfo Info;
    };

    public List<SD_SpawnMonster> SDM_SpawnMonsterList = new List<SD_SpawnMonster>();
    /// <summary>
    /// Builds a standalone record with IDs of 0 and the PatrolRoute1 route name. The record is not
    /// added to SDM_SpawnMonsterList. Forward is the rotation applied to +Z, so a rotation of 90
    /// degrees about Y gives a forward of (1, 0, 0).
    /// </summary>
    public static SD_SpawnMonster CreateSpawnData(int monsterType, Vector3 pos, Quaternion rat, GameObjSpawn.SpawnType spawnType, ORG_TYPE orgType, string areaName,Role parentRole)
    {
        SD_SpawnMonster sd = new SD_SpawnMonster();
        sd.ID = 0;
        sd.SpawnPointId = 0;
        sd.Info = new GameObjSpawn.SpawnInfo();
        sd.Info.ID = 0;
        sd.Info.SType = spawnType;
        sd.Info.ObjectType = monsterType;
        sd.Info.orgType = orgType;
        sd.Info.position = pos;
        sd.Info.rotation = rat;
        sd.Info.partroName = "PatrolRoute1";
        sd.Info.forward = sd.Info.rotation * new Vector3(0f, 0f, 1f);
		sd.Info.areaName = areaName;
        sd.Info.parentRole = parentRole;
        return sd;
    }
    public SD_SpawnMonster GetDataByID(int dataID)
    {
        for (int i = 0; i < SDM_SpawnMonsterList.Count; ++i)
        {
            if (SDM_SpawnMonsterList[i].ID == dataID)
            {
                return SDM_SpawnMonsterList[i];
            }
        }
        return null;
    }

    /// <summary>
    /// 读取怪物数据
    /// </summary>
    public void ReadData()
    {
        // This config is one value per entry, not separator-split rows. Each record takes 12
        // consecutive entries in this order: ID, spawn point, spawn type, object type, position
        // x/y/z, Euler rotation x/y/z in degrees, org type and area name.
        List<string> tempMail = UtilityLoader.LoadConfText("conf/ScriptData/Spawn_Monster_Data"); 
        SDM_SpawnMonsterList.Clear();
        // The loop advances i itself, 12 entries per record. If the entry count is not a multiple
        // of 12, the last record reads past the end and throws.
        for (int i = 0; i < tempMail.Count; )
        {
            SD_SpawnMonster sd = new SD_SpawnMonster();
            sd.ID = Convert.ToInt32(tempMail[i]); i++;
            sd.SpawnPointId = Convert.ToInt32(tempMail[i]); i++;
            // Loaded records get Info.ID -1, while CreateSpawnData uses 0.
            sd.Info.ID = -1;
            sd.Info.SType = (GameObjSpawn.SpawnType)Convert.ToInt32(tempMail[i]); i++;
            sd.Info.ObjectType = Convert.ToInt32(tempMail[i]);
            sd.Info.partroName = "PatrolRoute1";
            i++;

            float x = 0.0f;
            float y = 0.0f;
            float z = 0.0f;

            // Convert.ToSingle parses with the current culture's decimal separator.
            x = Convert.ToSingle(tempMail[i]); i++;
            y = Convert.ToSingle(tempMail[i]); i++;
            z = Convert.ToSingle(tempMail[i]); i++;
            sd.Info.position = new Vector3(x, y, z);

            x = Convert.ToSingle(tempMail[i]); i++;
            y = Convert.ToSingle(tempMail[i]); i++;
            z = Convert.ToSingle(tempMail[i]); i++;
            sd.Info.rotation = Quaternion.Euler(new Vector3(x, y, z));
            sd.Info.orgType = (ORG_TYPE)Convert.ToInt32(tempMail[i]); i++;
            sd.Info.forward = sd.Info.rotation * new Vector3(0f, 0f, 1f);
			sd.Info.areaName = tempMail[i]; i++;
            SDM_SpawnMonsterList.Add(sd);
        }
    }

    
}
